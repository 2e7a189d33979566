/*
 * Tests SessionAccessor against the shared server, using a fresh session id in each test so that
 * no test sees another's data. Each test drives accessors in the order a request would. It reads
 * first, then calls Create when the session is missing or Update when it exists, may call Delete,
 * and lets Dispose run at the end of a using block. The cases are read-back of the stored bytes,
 * lock contention between two accessors on one id, release of the lock on dispose, the cached
 * dictionary validity check, deletion, and two accessors racing to create.
 */
using System;
using System.Collections;
using Sydavan.Client;
using Xunit;

namespace Sydavan.Tests.Web
{
    /// <summary>SessionAccessor as StateModule drives it per request (Read, Create or Update, Delete, Dispose).</summary>
    [Collection("server")]
    public class SessionAccessorTests
    {
        // What StateModule reads with for a handler that may write the session.
        const ReadOptions Acquire = ReadOptions.CachedObjectValidityCheck | ReadOptions.ReloadExpiredSessions | ReadOptions.Writable;

        /// <summary>
        /// Takes the first 24 of the 32 hex digits of a new GUID.
        /// </summary>
        static string NewSessionId() { return Guid.NewGuid().ToString("N").Substring(0, 24); }

        /// <summary>Like MemoryStream.GetBuffer(): longer than the data.</summary>
        static byte[] Buffer(params byte[] data) { byte[] b = new byte[256]; data.CopyTo(b, 0); return b; }

        static void Create(SessionAccessor sa, IDictionary session, params byte[] data)
        {
            CreateInfo ci = new CreateInfo(20);
            ci.PreemptionPriority = ObjectPreemptionPriority.Standard;
            // The dictionary passed here is the object a later read returns as CachedObject.
            sa.Create(ci, session, Buffer(data), 0, data.Length, false);
        }

        static string NewSession(IDictionary session, params byte[] data)
        {
            string id = NewSessionId();
            using (SessionAccessor sa = new SessionAccessor(id, false))
            {
                // Create follows a NotFound read, as it would for a session that does not exist
                // yet.
                Assert.Equal(StateServerResult.NotFound, sa.Read(Acquire).Status);
                Create(sa, session, data);
            }
            return id;
        }

        [Fact]
        public void NewSessionIsCreatedAndReadBack()
        {
            string id = NewSession(new Hashtable(), 1, 2, 3);
            using (SessionAccessor sa = new SessionAccessor(id, false))
            {
                ReadResult rr = sa.Read(Acquire);
                Assert.Equal(StateServerResult.Success, rr.Status);
                // The size is the count given to Create (3), not the 256-byte buffer length.
                Assert.Equal(3, rr.ByteStreamSize);
                Assert.Equal(new byte[] { 1, 2, 3 }, rr.Bytes);
            }
        }

        [Fact]
        public void SecondRequestSeesLockedUntilTheFirstReleases()
        {
            string id = NewSession(new Hashtable(), 1);
            using (SessionAccessor first = new SessionAccessor(id, false))
            using (SessionAccessor second = new SessionAccessor(id, false))
            {
                Assert.Equal(StateServerResult.Success, first.Read(Acquire).Status);
                // The first accessor still holds the writable lock from its read.
                Assert.Equal(StateServerResult.Locked, second.Read(Acquire).Status);
                // The final true releases the lock, so the second accessor's next read succeeds
                // and returns the new byte 9.
                first.Update(new Hashtable(), Buffer(9), 0, 1, true);
                Assert.Equal(new byte[] { 9 }, second.Read(Acquire).Bytes);
            }
        }

        [Fact]
        public void DisposeReleasesTheLockOfAnUnchangedSession()
        {
            string id = NewSession(new Hashtable(), 1);
            using (SessionAccessor first = new SessionAccessor(id, false))
                Assert.Equal(StateServerResult.Success, first.Read(Acquire).Status);
            using (SessionAccessor second = new SessionAccessor(id, false))
                Assert.Equal(StateServerResult.Success, second.Read(Acquire).Status);
        }

        [Fact]
        public void CachedDictionaryIsValidUntilTheStoredBytesChange()
        {
            Hashtable session = new Hashtable { { "a", 1 } };
            string id = NewSession(session, 1);
            using (SessionAccessor sa = new SessionAccessor(id, false))
            {
                ReadResult rr = sa.Read(Acquire);
                Assert.True(rr.IsCachedObjectValid);
                // Same instance, not a copy: the dictionary from Create comes back as long as the
                // stored bytes are unchanged.
                Assert.Same(session, rr.CachedObject);
            }
            // A COM caller's accessor for the same session id writes other bytes.
            DataAccessor other = new DataAccessor(id);
            other.AcquireOrUpdateLock(true);
            other.Update(new byte[] { 2 }, 0, 1, true);
            using (SessionAccessor sa = new SessionAccessor(id, false))
            {
                ReadResult rr = sa.Read(Acquire);
                Assert.False(rr.IsCachedObjectValid);
                Assert.Equal(new byte[] { 2 }, rr.Bytes);
            }
        }

        [Fact]
        public void AbandonedSessionIsDeleted()
        {
            string id = NewSession(new Hashtable(), 1);
            using (SessionAccessor sa = new SessionAccessor(id, false))
            {
                sa.Read(Acquire);
                // Delete follows a writable read, and the next read of the id gives NotFound.
                sa.Delete();
            }
            using (SessionAccessor sa = new SessionAccessor(id, false))
                Assert.Equal(StateServerResult.NotFound, sa.Read(Acquire).Status);
        }

        [Fact]
        public void RacingCreateGivesCollisionWhileObjectPending()
        {
            string id = NewSessionId();
            using (SessionAccessor first = new SessionAccessor(id, false))
            using (SessionAccessor second = new SessionAccessor(id, false))
            {
                Assert.Equal(StateServerResult.NotFound, first.Read(Acquire).Status);
                // Both reads miss, so both accessors go on to create, as two concurrent first
                // requests would.
                Assert.Equal(StateServerResult.NotFound, second.Read(Acquire).Status);
                Create(first, new Hashtable(), 1);
                // The first Create already stored an object under the id, so the second throws
                // with CollisionWhileObjectPending.
                StateServerException e = Assert.Throws<StateServerException>(() => Create(second, new Hashtable(), 2));
                Assert.Equal(StateServerResult.CollisionWhileObjectPending, e.StatusCode);
                // After the collision the losing accessor can still Update, and the first accessor
                // then reads its byte 2.
                second.Update(new Hashtable(), Buffer(2), 0, 1, true);
                Assert.Equal(new byte[] { 2 }, first.Read(Acquire).Bytes);
            }
        }
    }
}
