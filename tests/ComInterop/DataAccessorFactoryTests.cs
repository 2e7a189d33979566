/*
 * Drives the COM data accessor factory as a late-bound COM client would: the factory is created by
 * ProgId through Interaction.CreateObject, and every method and property is reached by name
 * through CallByName. The tests check the factory's settings, the key each kind of accessor
 * displays, a full create, read, update, lock and delete cycle, the validation of variant keys,
 * and what a second accessor on the same session meets while the first holds the lock.
 */
using System;
using System.Reflection;
using Microsoft.VisualBasic;
using Sydavan.Client;
using Xunit;

namespace Sydavan.Tests.ComInterop
{
    /// <summary>A COM caller: CreateObject by ProgId, then only late-bound calls.</summary>
    [Collection("server")]
    public class DataAccessorFactoryTests
    {
        static object NewFactory() { return Interaction.CreateObject("Sydavan.ComInterop.DataAccessorFactory"); }
        static object Call(object o, string name, params object[] args) { return Interaction.CallByName(o, name, CallType.Method, args); }
        static object Get(object o, string name) { return Interaction.CallByName(o, name, CallType.Get); }
        /// <summary>
        /// The Guid's "N" format is 32 hex digits without dashes, so each call gets a fresh session
        /// id.
        /// </summary>
        static object ForNewSession(object factory) { return Call(factory, "GetDataAccessorForSessionID", Guid.NewGuid().ToString("N")); }

        /// <summary>The late binder hands the callee's exception on, wrapped or not.</summary>
        static Exception Fails(Func<object> call)
        {
            // Record.Exception returns null when the call doesn't throw, and the NotNull check
            // turns that into a failure.
            Exception e = Record.Exception(() => call());
            Assert.NotNull(e);
            // Only one level of TargetInvocationException is removed.
            return e is TargetInvocationException ? e.InnerException : e;
        }

        [Fact]
        public void FactoryPropertiesGetAndSet()
        {
            object f = NewFactory();
            // AppNameToId gives the same id for a name on any factory instance and a different id
            // for a different name.
            int id = (int)Call(f, "AppNameToId", "com tests");
            Assert.Equal(id, (int)Call(NewFactory(), "AppNameToId", "com tests"));
            Assert.NotEqual(id, (int)Call(f, "AppNameToId", "com tests 2"));
            Assert.Equal((int)StateServerKey.DefaultAppId, (int)Get(f, "DefaultAppId"));
            Assert.Equal(DataAccessor.InfiniteTimeout, (int)Get(f, "InfiniteTimeout"));
            // CallType.Let sets a property. The value set on one factory is read back from a new
            // one, so the setting isn't kept per instance, and the test sets it back to 0 at the
            // end.
            Interaction.CallByName(f, "ConcurrentRequests", CallType.Let, 7);
            Assert.Equal(7, (int)Get(NewFactory(), "ConcurrentRequests"));
            Interaction.CallByName(f, "ConcurrentRequests", CallType.Let, 0);
        }

        [Fact]
        public void EachFactoryMethodGivesAnAccessorShowingItsKey()
        {
            object f = NewFactory();
            Guid g = Guid.NewGuid();
            // The session accessor shows the id text as given, the Guid accessor shows the Guid's
            // default form, and the other two show the display string passed in.
            Assert.Equal("sess1on", Get(Call(f, "GetDataAccessorForSessionID", "sess1on"), "DisplayableKey"));
            Assert.Equal(g.ToString(), Get(Call(f, "GetDataAccessorForGuid", g), "DisplayableKey"));
            Assert.Equal("byte key", Get(Call(f, "GetDataAccessor", 0, new byte[16], "byte key"), "DisplayableKey"));
            Assert.Equal("variant key", Get(Call(f, "GetDataAccessorForVariantKey", 0, new int[16], "variant key"), "DisplayableKey"));
        }

        [Fact]
        public void AccessorCreatesReadsUpdatesLocksAndDeletes()
        {
            object a = ForNewSession(NewFactory());
            // The 1 and 2 arguments pick an offset and a count of the byte array: Read returns {2,
            // 3}. The final true leaves the object locked.
            Call(a, "Create", 5, new byte[] { 1, 2, 3, 4 }, 1, 2, true);
            Assert.True((bool)Get(a, "IsLocked"));
            Assert.Equal(new byte[] { 2, 3 }, (byte[])Call(a, "Read"));
            // This update stores all three bytes from offset 0, and afterwards the accessor no
            // longer holds the lock.
            Call(a, "Update", new byte[] { 7, 8, 9 }, 0, 3, true);
            Assert.False((bool)Get(a, "IsLocked"));
            // ReadWithOptions returns a result object with Status and Bytes instead of the plain
            // byte array.
            object rr = Call(a, "ReadWithOptions", (int)ReadOptions.RetrieveObject);
            Assert.Equal(StateServerResult.Success, Get(rr, "Status"));
            Assert.Equal(new byte[] { 7, 8, 9 }, (byte[])Get(rr, "Bytes"));
            Assert.Equal(StateServerResult.Success, Call(a, "AcquireOrUpdateLock", false));
            Assert.True((bool)Get(a, "IsLocked"));
            Call(a, "ReleaseLock");
            Assert.False((bool)Get(a, "IsLocked"));
            // With LockWhenReading set, a plain Read also takes the lock.
            Interaction.CallByName(a, "LockWhenReading", CallType.Let, true);
            Assert.True((bool)Get(a, "LockWhenReading"));
            Call(a, "Read");
            Assert.True((bool)Get(a, "IsLocked"));
            // Delete releases the lock. A later ReadWithOptions reports NotFound through its
            // Status instead of throwing.
            Call(a, "Delete");
            Assert.False((bool)Get(a, "IsLocked"));
            Assert.Equal(StateServerResult.NotFound, Get(Call(a, "ReadWithOptions", 0), "Status"));
        }

        [Fact]
        public void VariantKeyIsChecked()
        {
            object f = NewFactory();
            // Builds a deferred factory call for each key, so Fails can observe the exception.
            Func<object, Func<object>> forKey = k => () => Call(f, "GetDataAccessorForVariantKey", 0, k, "v");
            // Null, a scalar, a two-dimensional array, and an element of 300 at index 1 each fail,
            // the last three with messages that name the problem.
            Assert.IsType<ArgumentNullException>(Fails(forKey(null)));
            Assert.Contains("must be an array", Fails(forKey(5)).Message);
            Assert.Contains("single-dimensioned", Fails(forKey(new int[2, 2])).Message);
            Assert.Contains("index 1 ", Fails(forKey(new int[] { 1, 300 })).Message);
            // A 16-element array with 255 at index 0 is accepted, so 255 lies inside the allowed
            // element range.
            int[] key = new int[16];
            key[0] = 255;
            Assert.Equal("v", Get(forKey(key)(), "DisplayableKey"));
        }

        [Fact]
        public void AnotherCallerMeetsTheLockAndTheExistingObject()
        {
            object f = NewFactory();
            string sessionId = Guid.NewGuid().ToString("N");
            // Both accessors use one session id, so they share one stored object.
            object a = Call(f, "GetDataAccessorForSessionID", sessionId), b = Call(f, "GetDataAccessorForSessionID", sessionId);
            // Before anything is created, Read on the second accessor throws
            // ObjectNotFoundException.
            Assert.IsType<ObjectNotFoundException>(Fails(() => Call(b, "Read")));
            Call(a, "Create", 5, new byte[] { 1 }, 0, 1, true);
            // While the first accessor holds the lock, AcquireOrUpdateLock reports Locked as a
            // return value, whereas Read throws ObjectLockedException.
            Assert.Equal(StateServerResult.Locked, Call(b, "AcquireOrUpdateLock", false));
            Assert.IsType<ObjectLockedException>(Fails(() => Call(b, "Read")));
            // Creating an object that already exists throws the general StateServerException, with
            // ObjectAlreadyExists as its status code.
            StateServerException e = Assert.IsType<StateServerException>(Fails(() => Call(b, "Create", 5, new byte[] { 1 }, 0, 1, false)));
            Assert.Equal(StateServerResult.ObjectAlreadyExists, e.StatusCode);
        }
    }
}
