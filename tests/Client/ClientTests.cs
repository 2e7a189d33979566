using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Sydavan.Client;
using Sydavan.StateServer;
using Xunit;

namespace Sydavan.Tests.Client
{
    /// <summary>The client library's jobs, through CachedDataAccessor, against the stand-in server process.</summary>
    [Collection("server")]
    public class ClientTests
    {
        readonly ServerFixture _fixture;

        public ClientTests(ServerFixture fixture) { _fixture = fixture; }

        /// <summary>
        /// Direct handle to the server object for test-only hooks such as AdvanceClock and
        /// RegisterForEvents, which the client library does not offer.
        /// </summary>
        StateServerService Server { get { return _fixture.Server.Service; } }

        static string Unique() { return Guid.NewGuid().ToString(); }

        /// <summary>
        /// Random key bytes of the requested length; 16 and 32 are the lengths the byte-key
        /// constructor accepts.
        /// </summary>
        static byte[] Bytes(int n) { byte[] b = new byte[n]; new Random().NextBytes(b); return b; }

        /// <summary>
        /// One lock attempt with no wait, so a locked object fails at once with
        /// CachedObjectLockedException instead of after retries.
        /// </summary>
        static CachedDataAccessor Impatient(string key)
        {
            return new CachedDataAccessor(key) { MaxLockAttempts = 1, LockRetryInterval = 0 };
        }

        /// <summary>
        /// Only the value, the timeout, the absolute flag and the dependencies vary; every caller
        /// passes the same values for the other arguments.
        /// </summary>
        static void AddFor(CachedDataAccessor da, object value, TimeSpan timeout, bool absolute, params object[] dependencies)
        {
            da.Add(value, timeout, false, absolute, CachedObjectPriority.Normal, dependencies, true, false, false);
        }

        /// <summary>
        /// Polls up to 100 times at 100 ms, about ten seconds in all, then checks once more so that
        /// a condition that never holds fails the test.
        /// </summary>
        static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        [Fact]
        public void AddUnderEveryKindOfKey()
        {
            // Six accessors, covering string, Guid and byte-array keys, each under the default app
            // and under app 5.
            foreach (CachedDataAccessor da in new[] { new CachedDataAccessor(Unique()), new CachedDataAccessor(Unique(), 5),
                new CachedDataAccessor(Guid.NewGuid()), new CachedDataAccessor(Guid.NewGuid(), 5),
                new CachedDataAccessor(Bytes(16)), new CachedDataAccessor(Bytes(32), 5) })
            {
                da.Add("one", 10, false);
                // With true as the third argument the add replaces the existing object, so the
                // retrieve below gives "two"; with false, as two lines down, the add is refused.
                da.Add("two", 10, true);
                Assert.Equal("two", da.Retrieve(false));
                Assert.Throws<CachedObjectAlreadyExistsException>(() => da.Add("three", 10, false));
            }
            string key = Unique();
            CachedDataAccessor locked = new CachedDataAccessor(key);
            // Differs from an ordinary add only in the eighth argument, and the object comes out
            // locked, as the next line shows.
            locked.Add("v", TimeSpan.FromMinutes(10), false, false, CachedObjectPriority.Normal, null, true, true, false);
            Assert.Throws<CachedObjectLockedException>(() => Impatient(key).Retrieve(false));
            // Update releases the lock by default, which is why an impatient reader succeeds
            // afterwards.
            locked.Update("w");
            Assert.Equal("w", Impatient(key).Retrieve(false));
        }

        [Fact]
        public void ExpiredObjectsAreGone()
        {
            CachedDataAccessor sliding = new CachedDataAccessor(Unique(), 7);
            CachedDataAccessor absolute = new CachedDataAccessor(Unique(), 7);
            CachedDataAccessor dependent = new CachedDataAccessor(Unique(), 7);
            AddFor(sliding, "s", TimeSpan.FromSeconds(100), false);
            AddFor(absolute, "a", TimeSpan.FromSeconds(100), true);
            // The dependent has a zero timeout and is tied to absolute's key, so it can only leave
            // together with its parent.
            AddFor(dependent, "d", TimeSpan.Zero, false, absolute.Key);
            Server.AdvanceClock(TimeSpan.FromSeconds(60));
            // At 60 s both objects are readable, and this read restarts the sliding timeout, which
            // now runs out at 160 s.
            Assert.Equal("s", sliding.Retrieve(false));
            Assert.Equal("a", absolute.Retrieve(false));
            Server.AdvanceClock(TimeSpan.FromSeconds(60));
            Assert.Equal("s", sliding.Retrieve(false));
            // At 120 s the absolute object has passed its 100 s, and its dependent is removed with
            // it, while the sliding one, last read 60 s ago, survives and is read again.
            Assert.Null(absolute.Retrieve(false));
            Assert.False(dependent.ObjectExists());
            Server.AdvanceClock(TimeSpan.FromSeconds(101));
            // At 221 s the sliding object has gone 101 s without a read, one second past its
            // timeout.
            Assert.Null(sliding.Retrieve(false));
        }

        [Fact]
        public void RetrieveRetriesALockedObjectThenGivesUp()
        {
            string key = Unique();
            CachedDataAccessor owner = new CachedDataAccessor(key);
            owner.Add("v", 10, false);
            Assert.Null(new CachedDataAccessor(Unique()).Retrieve(false));
            // Retrieve(true) returns the value and takes the lock, so the other accessor meets a
            // locked object.
            Assert.Equal("v", owner.Retrieve(true));
            CachedDataAccessor other = new CachedDataAccessor(key) { MaxLockAttempts = 3, LockRetryInterval = 200 };
            Stopwatch sw = Stopwatch.StartNew();
            Assert.Throws<CachedObjectLockedException>(() => other.Retrieve(false));
            // The lower bound shows that the retries really waited for their interval rather than
            // failing at once.
            Assert.InRange(sw.ElapsedMilliseconds, 550, 5000);
            owner.ReleaseLock();
            Assert.Equal("v", other.Retrieve(false));
        }

        [Fact]
        public void UpdateNeedsTheLock()
        {
            string key = Unique();
            CachedDataAccessor da = new CachedDataAccessor(key);
            da.Add(1, 10, false);
            Assert.Throws<CachedObjectNotLockedException>(() => da.Update(2));
            da.AcquireLock();
            da.Update(2);
            // The update above released the lock, so a second update without relocking is refused.
            Assert.Throws<CachedObjectNotLockedException>(() => da.Update(3));
            Assert.Equal(2, da.Retrieve(true));
            // Passing false keeps the lock after the write, as the impatient reader then finds.
            da.Update(3, false);
            Assert.Throws<CachedObjectLockedException>(() => Impatient(key).Retrieve(false));
            da.Update(4);
            Assert.Equal(4, Impatient(key).Retrieve(false));
        }

        [Fact]
        public void RemoveAndObjectExists()
        {
            CachedDataAccessor da = new CachedDataAccessor(Unique());
            da.Add("v", 10, false);
            Assert.True(da.ObjectExists());
            da.Remove();
            Assert.False(da.ObjectExists());
            // Removing an object that is no longer there does not throw.
            da.Remove();
        }

        [Fact]
        public void LocksAndTimedOutLocks()
        {
            string key = Unique();
            CachedDataAccessor a = new CachedDataAccessor(key);
            CachedDataAccessor b = Impatient(key);
            a.Add("v", 10, false);
            a.AcquireLock();
            Assert.Throws<CachedObjectLockedException>(() => b.AcquireLock());
            a.ReleaseLock();
            b.AcquireLock();
            b.ReleaseLock();
            a.AcquireLock();
            // Moves the clock past the lock timeout, so a's lock lapses without being released.
            Server.AdvanceClock(TimeSpan.FromSeconds(CachedDataAccessor.LockTimeout + 1));
            Assert.NotNull(b.RetrieveMetadata(true));
            // b took the lapsed lock with its metadata read, so a's update now meets b's lock.
            Assert.Throws<CachedObjectLockedException>(() => a.Update("w"));
        }

        [Fact]
        public void MetadataReadAndWritten()
        {
            CachedDataAccessor parent = new CachedDataAccessor(Unique());
            parent.Add("p", 10, false);
            CachedDataAccessor da = new CachedDataAccessor(Unique());
            // The seventh argument, false here, reads back as IsReplicationAllowed false; the
            // fourth, true, reads back as an absolute timeout.
            da.Add(new byte[100], TimeSpan.FromMinutes(5), false, true, CachedObjectPriority.Low, new object[] { parent.Key }, false, false, false);
            ObjectMetadata m = da.RetrieveMetadata(false);
            Assert.Equal(TimeSpan.FromMinutes(5), m.TimeoutTimeSpan);
            Assert.True(m.IsAbsoluteTimeout);
            Assert.Equal(ObjectPreemptionPriority.Low, m.PreemptionPriority);
            Assert.False(m.IsReplicationAllowed);
            Assert.Equal(parent.Key.ToByteArray(), m.Parents[0].ToByteArray());
            // The size counts the stored, serialized form, so it is the 100 bytes plus some
            // overhead.
            Assert.InRange(m.ObjectSize, 100, 200);
            m = da.RetrieveMetadata(true);
            m.TimeoutTimeSpan = TimeSpan.FromMinutes(7);
            m.IsReplicationAllowed = true;
            da.UpdateMetadata(m, true);
            m = da.RetrieveMetadata(false);
            Assert.Equal(TimeSpan.FromMinutes(7), m.TimeoutTimeSpan);
            Assert.True(m.IsReplicationAllowed);
            // A key that was never stored gives null metadata rather than an exception.
            Assert.Null(new CachedDataAccessor(Unique()).RetrieveMetadata(false));
        }

        [Fact]
        public void RemovingAParentRemovesItsDependents()
        {
            CachedDataAccessor parent = new CachedDataAccessor(Unique(), 9);
            CachedDataAccessor child = new CachedDataAccessor(Unique(), 9);
            CachedDataAccessor grandchild = new CachedDataAccessor(Unique(), 9);
            AddFor(parent, "p", TimeSpan.Zero, false);
            AddFor(child, "c", TimeSpan.Zero, false, parent.Key);
            AddFor(grandchild, "g", TimeSpan.Zero, false, child.Key);
            // Removal follows the dependencies two levels deep, from the parent to the child and
            // from the child to the grandchild.
            parent.Remove();
            Assert.False(child.ObjectExists());
            Assert.False(grandchild.ObjectExists());
            // The array holds only nulls, yet the exact exception is ArgumentException rather than
            // the ArgumentNullException that a null element gives, so the count is checked before
            // the elements.
            Assert.Throws<ArgumentException>(() => child.Add("c", 10, false, false, CachedObjectPriority.Normal,
                new object[CachedDataAccessor.MaxDependencies + 1]));
        }

        [Fact]
        public void RegisterAndClear()
        {
            try
            {
                // Registering a name also makes its id the default, as the next assertion shows
                // for an accessor made without an id; the finally block puts the default back to
                // 0.
                uint id = CachedDataAccessor.RegisterAppName("ClientTests.Clear");
                CachedDataAccessor inDefault = new CachedDataAccessor(Unique());
                CachedDataAccessor byName = new CachedDataAccessor(Unique(), id);
                CachedDataAccessor byId = new CachedDataAccessor(Unique(), 11);
                CachedDataAccessor other = new CachedDataAccessor(Unique(), 12);
                CachedDataAccessor.RegisterAppId(12);
                Assert.Equal(id, inDefault.Key.AppId);
                inDefault.Add(1, 10, false);
                // Without an argument only the default app's objects are cleared.
                CachedDataAccessor.ClearObjects();
                Assert.False(inDefault.ObjectExists());
                byName.Add(1, 10, false);
                CachedDataAccessor.ClearObjects("ClientTests.Clear");
                Assert.False(byName.ObjectExists());
                byId.Add(1, 10, false);
                other.Add(1, 10, false);
                CachedDataAccessor.ClearObjects(11u);
                Assert.False(byId.ObjectExists());
                // Clearing app 11 leaves app 12's object in place; only ClearAllObjects reaches
                // it.
                Assert.True(other.ObjectExists());
                CachedDataAccessor.ClearAllObjects();
                Assert.False(other.ObjectExists());
            }
            finally
            {
                StateServerKey.DefaultAppId = 0;
            }
        }

        /// <summary>
        /// Reduces each key to "appId/keyString" in a set, so the assertions do not depend on the
        /// order of the results.
        /// </summary>
        static HashSet<string> Keys(QueryResult result)
        {
            HashSet<string> keys = new HashSet<string>();
            foreach (StateServerKey k in (StateServerKeyList)result)
                keys.Add(k.AppId + "/" + k.GetKeyString());
            return keys;
        }

        [Fact]
        public void QueriesListTheKeysOfOneAppOrAll()
        {
            uint named;
            // DefaultAppId is reset whatever the registration did, so the accessor for d keys
            // under app 0, as the assertions below expect.
            try { named = CachedDataAccessor.RegisterAppName("ClientTests.Query", false); }
            finally { StateServerKey.DefaultAppId = 0; }
            string a = Unique(), b = Unique(), c = Unique(), d = Unique();
            new CachedDataAccessor(a, 21).Add(1, 10, false);
            new CachedDataAccessor(b, 22).Add(1, 10, false);
            new CachedDataAccessor(c, named).Add(1, 10, false);
            new CachedDataAccessor(d).Add(1, 10, false);
            Assert.Equal(new HashSet<string> { "21/" + a }, Keys(CachedDataAccessor.QueryEx(21, null)));
            Assert.Equal(new HashSet<string> { named + "/" + c }, Keys(CachedDataAccessor.QueryEx("ClientTests.Query", null)));
            // A query without an app id covers the default app only, so app 21's key is absent.
            Assert.Contains("0/" + d, Keys(CachedDataAccessor.QueryEx(null)));
            Assert.DoesNotContain("21/" + a, Keys(CachedDataAccessor.QueryEx(null)));
            // Superset rather than Equal, because objects of other tests sharing the server may
            // also be listed.
            Assert.Superset(new HashSet<string> { "21/" + a, "22/" + b, named + "/" + c, "0/" + d }, Keys(CachedDataAccessor.QueryAllEx(null)));
            Assert.Equal(new HashSet<string> { "22/" + b }, Keys(CachedDataAccessor.Query(22, null)));
            Assert.Equal(new HashSet<string> { named + "/" + c }, Keys(CachedDataAccessor.Query("ClientTests.Query", null)));
            Assert.Contains("0/" + d, Keys(CachedDataAccessor.Query((IndexCollection)null)));
            Assert.Contains("22/" + b, Keys(CachedDataAccessor.QueryAll(null)));
        }

        [Fact]
        public void ExpiryRaisesTheEventAndFollowsTheDisposition()
        {
            // A concurrent dictionary, because the handler is read here through WaitFor while the
            // event comes in asynchronously.
            ConcurrentDictionary<string, CachedObjectEventCode> seen = new ConcurrentDictionary<string, CachedObjectEventCode>();
            CachedObjExpiredEventHandler handler = (sender, e) =>
            {
                seen[e.Key.GetKeyString()] = e.CachedObjectEventCode;
                // The key prefix picks the disposition: keys starting with "save" are kept and all
                // others removed.
                e.CachedObjectDisposition = e.Key.GetKeyString().StartsWith("save") ? CachedObjectDisposition.Save : CachedObjectDisposition.Remove;
            };
            CachedDataAccessor.CachedObjExpired += handler;
            try
            {
                uint id = CachedDataAccessor.RegisterAppName("ClientTests.Expiry");
                // The accessors below name the app id explicitly, so the default is put back to 0
                // at once.
                StateServerKey.DefaultAppId = 0;
                CachedDataAccessor remove = new CachedDataAccessor("remove" + Unique(), id);
                CachedDataAccessor save = new CachedDataAccessor("save" + Unique(), id);
                AddFor(remove, "r", TimeSpan.FromSeconds(30), false);
                AddFor(save, "s", TimeSpan.FromSeconds(30), false);
                // 31 s is one second past both 30 s timeouts.
                Server.AdvanceClock(TimeSpan.FromSeconds(31));
                WaitFor(() => seen.ContainsKey(remove.Key.GetKeyString()) && seen.ContainsKey(save.Key.GetKeyString()));
                Assert.Equal(CachedObjectEventCode.ObjectTimeout, seen[remove.Key.GetKeyString()]);
                WaitFor(() => !remove.ObjectExists());
                // The object whose handler chose Save is still there after its expiry.
                Assert.True(save.ObjectExists());
            }
            finally
            {
                CachedDataAccessor.CachedObjExpired -= handler;
                StateServerKey.DefaultAppId = 0;
            }
        }

        [Fact]
        public void ExpiriesOfAGoneEventOwnerAreRemoved()
        {
            // Plays a process that registered the app for events and exited: the owner never polls.
            uint id = Server.AppNameToId("ClientTests.GoneOwner");
            // A fresh unique string stands for an owner that registered for events and never polls
            // for them.
            Server.RegisterForEvents(id, Unique());
            CachedDataAccessor pending = new CachedDataAccessor(Unique(), id);
            CachedDataAccessor dependent = new CachedDataAccessor(Unique(), id);
            CachedDataAccessor later = new CachedDataAccessor(Unique(), id);
            AddFor(pending, "p", TimeSpan.FromSeconds(30), false);
            AddFor(dependent, "d", TimeSpan.Zero, false, pending.Key);
            AddFor(later, "l", TimeSpan.FromSeconds(90), false);
            Server.AdvanceClock(TimeSpan.FromSeconds(31));
            // Right after the expiry the object is still there, held back for its event owner.
            Assert.True(pending.ObjectExists());
            WaitFor(() => !pending.ObjectExists());
            // The dependent goes together with the object it depends on.
            Assert.False(dependent.ObjectExists());
            Server.AdvanceClock(TimeSpan.FromSeconds(60));
            // At 91 s in all the 90 s object has expired too and is removed in the same way.
            Assert.False(later.ObjectExists());
        }

        [Fact]
        public void DeserializedCachingReturnsTheKeptCopy()
        {
            string key = Unique();
            CachedDataAccessor da = new CachedDataAccessor(key) { AllowDeserializedCaching = true };
            da.Add(new List<int> { 1 }, 10, false);
            object first = da.Retrieve(false);
            // With deserialized caching on, a second read returns the very same instance.
            Assert.Same(first, da.Retrieve(false));
            da.AcquireLock();
            da.Update(new List<int> { 2 });
            // The update produces a new copy, so the kept instance is not returned any more.
            Assert.Equal(2, ((List<int>)da.Retrieve(false))[0]);
            CachedDataAccessor plain = new CachedDataAccessor(key);
            // Without the option every read deserializes a new instance.
            Assert.NotSame(plain.Retrieve(false), plain.Retrieve(false));
        }

        [Fact]
        public void ArgumentErrors()
        {
            Assert.Throws<ArgumentNullException>(() => new CachedDataAccessor((string)null));
            Assert.Throws<ArgumentException>(() => new CachedDataAccessor(""));
            Assert.Contains("16 or 32", Assert.Throws<ArgumentException>(() => new CachedDataAccessor(new byte[15])).Message);
            // 0x10000000 is outside the range of app ids that is accepted.
            Assert.Throws<ArgumentOutOfRangeException>(() => new CachedDataAccessor("k", 0x10000000));
            Assert.Throws<ArgumentOutOfRangeException>(() => CachedDataAccessor.RegisterAppId(0x10000000));
            CachedDataAccessor da = new CachedDataAccessor(Unique());
            Assert.Throws<ArgumentNullException>(() => da.Add("v", 10, false, false, CachedObjectPriority.Normal, new object[] { null }));
            Assert.Throws<ArgumentOutOfRangeException>(() => da.LockRetryInterval = -1);
            Assert.Throws<ArgumentOutOfRangeException>(() => da.MaxLockAttempts = 0);
            // The refused add with a null dependency left nothing stored.
            Assert.False(da.ObjectExists());
        }

        [Fact]
        public void NoServerGivesStateServerUnavailable()
        {
            // Binding to port 0 obtains a free port; stopping the listener leaves nothing
            // listening there.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int closed = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            try
            {
                Environment.SetEnvironmentVariable("SYDAVAN_SERVER", "localhost:" + closed);
                CachedDataAccessor da = new CachedDataAccessor(Unique());
                Assert.Throws<StateServerUnavailableException>(() => da.Add("v", 10, false));
                Assert.Throws<StateServerUnavailableException>(() => da.Retrieve(false));
            }
            finally
            {
                _fixture.Server.Use();
            }
        }

        [Fact]
        public void LockedObjectsExistAndHoldOffWriters()
        {
            string key = Unique();
            CachedDataAccessor owner = new CachedDataAccessor(key);
            owner.Add("v", 10, false);
            owner.AcquireLock();
            CachedDataAccessor other = Impatient(key);
            Assert.True(other.ObjectExists());
            // Metadata can be read while the object is locked; the 10 given to Add reads back as
            // ten minutes, so the int overload counts minutes.
            Assert.Equal(TimeSpan.FromMinutes(10), other.RetrieveMetadata(false).TimeoutTimeSpan);
            // Even an add that would replace the object is refused while another accessor holds
            // the lock.
            Assert.Throws<CachedObjectLockedException>(() => other.Add("x", 10, true));
            Assert.Throws<CachedObjectLockedException>(() => other.Remove());
            // The lock holder itself may remove the locked object.
            owner.Remove();
            Assert.False(other.ObjectExists());
        }

        [Fact]
        public void SessionKeysAreRefused()
        {
            // A DataAccessor built from a string yields a session key here, and CachedDataAccessor
            // refuses such keys.
            Assert.Throws<NotSupportedException>(() => new CachedDataAccessor(new DataAccessor("session-id").Key));
        }
    }
}
