using System;
using System.Reflection;
using Microsoft.VisualBasic;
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
        static byte[] Key(byte b) { byte[] k = new byte[16]; k[0] = b; return k; }

        [Fact]
        public void FactoryPropertiesGetAndSet()
        {
            object f = NewFactory();
            int id = (int)Call(f, "AppNameToId", "com tests");
            Assert.Equal(id, (int)Call(f, "AppNameToId", "com tests"));
            Assert.NotEqual(id, (int)Call(f, "AppNameToId", "com tests 2"));
            Assert.IsType<int>(Get(f, "DefaultAppId"));
            Assert.IsType<int>(Get(f, "InfiniteTimeout"));
            Interaction.CallByName(f, "ConcurrentRequests", CallType.Let, 7);
            Assert.Equal(7, (int)Get(NewFactory(), "ConcurrentRequests"));
        }

        [Fact]
        public void EachFactoryMethodGivesAnAccessorShowingItsKey()
        {
            object f = NewFactory();
            Guid g = Guid.NewGuid();
            byte[] key = Key(1);
            Assert.Contains("sess1on", (string)Get(Call(f, "GetDataAccessorForSessionID", "sess1on"), "DisplayableKey"));
            Assert.Contains(g.ToString(), (string)Get(Call(f, "GetDataAccessorForGuid", g), "DisplayableKey"));
            Assert.Contains("byte key", (string)Get(Call(f, "GetDataAccessor", 0, key, "byte key"), "DisplayableKey"));
            Assert.Contains("variant key", (string)Get(Call(f, "GetDataAccessorForVariantKey", 0, new int[16], "variant key"), "DisplayableKey"));
        }

        [Fact]
        public void AccessorCreatesReadsUpdatesLocksAndDeletes()
        {
            object f = NewFactory();
            object a = Call(f, "GetDataAccessorForSessionID", Guid.NewGuid().ToString("N"));
            Call(a, "Create", 5, new byte[] { 1, 2, 3, 4 }, 1, 2, true);
            Assert.True((bool)Get(a, "IsLocked"));
            Call(a, "Update", new byte[] { 7, 8, 9 }, 0, 3, true);
            Assert.False((bool)Get(a, "IsLocked"));
            Assert.Equal(new byte[] { 7, 8, 9 }, (byte[])Call(a, "Read"));
            object rr = Call(a, "ReadWithOptions", 0);
            Assert.Equal("Success", Get(rr, "Status").ToString());
            Assert.Equal(new byte[] { 7, 8, 9 }, (byte[])Get(rr, "Bytes"));
            Assert.Equal("Success", Call(a, "AcquireOrUpdateLock", false).ToString());
            Assert.True((bool)Get(a, "IsLocked"));
            Call(a, "ReleaseLock");
            Assert.False((bool)Get(a, "IsLocked"));
            Interaction.CallByName(a, "LockWhenReading", CallType.Let, true);
            Assert.True((bool)Get(a, "LockWhenReading"));
            Call(a, "Read");
            Assert.True((bool)Get(a, "IsLocked"));
            Call(a, "Delete");
            Assert.False((bool)Get(a, "IsLocked"));
            Assert.Equal("NotFound", Get(Call(a, "ReadWithOptions", 0), "Status").ToString());
        }

        [Fact]
        public void VariantKeyIsChecked()
        {
            object f = NewFactory();
            Assert.IsType<ArgumentNullException>(Fails(f, null));
            Assert.Contains("must be an array", Fails(f, 5).Message);
            Assert.Contains("single-dimensioned", Fails(f, new int[2, 2]).Message);
            Assert.Contains("index 1 ", Fails(f, new int[] { 1, 300 }).Message);
            Assert.NotNull(Call(f, "GetDataAccessorForVariantKey", 0, new int[] { 1, 255 }, "ok"));
        }

        static Exception Fails(object factory, object key)
        {
            TargetInvocationException e = Assert.Throws<TargetInvocationException>(() => Call(factory, "GetDataAccessorForVariantKey", 0, key, "v"));
            return e.InnerException;
        }
    }
}
