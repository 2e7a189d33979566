/*
 * Exercises the client management API against the shared server: each test builds a Store, finds
 * its one local host through the HostAdded event of a hosts refresh, and checks how commands,
 * refreshes and configuration updates show up as status values, events and exceptions. Tests that
 * point SYDAVAN_SERVER at an unreachable port call the fixture server's Use in a finally block,
 * because the environment variable is process-wide and outlives a failed assertion.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Sydavan.ClientMgt;
using Xunit;

namespace Sydavan.Tests.ClientMgt
{
    /// <summary>
    /// Being in the "server" collection makes xUnit run these tests one at a time with the other
    /// classes of that collection and pass the shared ServerFixture to the constructor.
    /// </summary>
    [Collection("server")]
    public class HostTests
    {
        readonly ServerFixture _fixture;

        public HostTests(ServerFixture fixture) { _fixture = fixture; }

        /// <summary>
        /// Subscribes before calling Refresh, so every host reported by that refresh is captured.
        /// Assert.Single fails unless exactly one host was added, and that host is returned.
        /// </summary>
        static IHost LocalHost(IStore store)
        {
            List<IHost> added = new List<IHost>();
            store.Hosts.HostAdded += h => added.Add(h);
            store.Hosts.Refresh();
            return Assert.Single(added);
        }

        [Fact]
        public void Connect_NeedsARunningService()
        {
            // A newly built Store reports Unknown until something refreshes it, while the root
            // hands out a local store as long as the server can be reached.
            Assert.Equal(StoreStatus.Unknown, new Store().Status);
            Assert.NotNull(new SydavanRoot().LocalStore);
            // Port 1 on localhost is an address with no service behind it, so both constructors,
            // which read this variable, must fail with a connection exception.
            Environment.SetEnvironmentVariable("SYDAVAN_SERVER", "localhost:1");
            try
            {
                Assert.Throws<LocalSvcConnectionException>(() => new Store());
                Assert.Throws<LocalSvcConnectionException>(() => new SydavanRoot());
            }
            finally { _fixture.Server.Use(); }
        }

        [Fact]
        public void Hosts_JoinLeaveRestartAndAsyncRefresh()
        {
            Store store = new Store();
            IHost host = LocalHost(store);
            Assert.True(host.IsLocal);
            Assert.Equal(HostStatus.Active, host.Status);
            List<HostStatus> seen = new List<HostStatus>();
            host.HostStatusChanged += h => seen.Add(h.Status);

            // The second Stop fails because the host is already inactive, and the failed call
            // raises no event, so seen holds exactly four transitions: from Stop, Start, Stop and
            // RestartService.
            host.Stop();
            Assert.Throws<CantCompleteCommandException>(() => host.Stop());
            host.Start();
            host.Stop();
            host.RestartService();
            Assert.Equal(new[] { HostStatus.Inactive, HostStatus.Active, HostStatus.Inactive, HostStatus.Active }, seen.ToArray());

            object state = new object();
            IAsyncResult callbackResult = null;
            // BeginRefresh follows the Begin/End async pattern: EndRefresh waits for completion,
            // and AsyncState hands back the object passed in.
            IAsyncResult ar = host.BeginRefresh(r => callbackResult = r, state);
            host.EndRefresh(ar);
            Assert.Same(state, ar.AsyncState);
            // A collection-level async refresh without a callback must neither add a second host
            // nor replace the existing object, so the same IHost stays at index 0.
            store.Hosts.EndRefresh(store.Hosts.BeginRefresh(null, null));
            Assert.Equal(1, store.Hosts.Count);
            Assert.Same(host, store.Hosts[0]);
            // The callback may run on another thread after EndRefresh returns, so the test polls
            // up to 50 × 20 ms, about one second, before comparing it.
            for (int i = 0; i < 50 && callbackResult == null; i++) Thread.Sleep(20);
            Assert.Same(ar, callbackResult);
        }

        /// <summary>A subscriber on another thread: events reach it only through its Invoke.</summary>
        class UiThread : ICustomEventDispatch
        {
            /// <summary>
            /// Holds the first argument of each call marshalled through Invoke, so the test can
            /// check the order of events.
            /// </summary>
            public readonly List<object> Invoked = new List<object>();
            public int Handled;
            /// <summary>
            /// Always answering true makes the store send every event through Invoke instead of
            /// calling the handler directly.
            /// </summary>
            public bool InvokeRequired { get { return true; } }
            /// <summary>
            /// Runs the handler synchronously through DynamicInvoke and returns its result, so
            /// Handled grows once per dispatched event.
            /// </summary>
            public object Invoke(Delegate method, object[] args) { Invoked.Add(args[0]); return method.DynamicInvoke(args); }
            public void OnStatus(IStore store) { Handled++; }
            public void OnAvailability(bool isUnavailable) { Handled++; }
        }

        [Fact]
        public void LostService_IsReportedThroughEventsAndEndRefresh()
        {
            Store store = new Store();
            UiThread ui = new UiThread();
            store.StoreStatusChanged += ui.OnStatus;
            store.LocalHostAvailabilityChanged += ui.OnAvailability;
            store.Refresh();
            Environment.SetEnvironmentVariable("SYDAVAN_SERVER", "localhost:1");
            try
            {
                store.Refresh();
                Assert.Equal(StoreStatus.Unavailable, store.Status);
                // Over a dead connection, the BeginRefresh/EndRefresh pair raises the same
                // connection exception that the constructors throw.
                Assert.Throws<LocalSvcConnectionException>(() => store.Hosts.EndRefresh(store.Hosts.BeginRefresh(null, null)));
            }
            finally { _fixture.Server.Use(); }
            store.Refresh();
            Assert.Equal(StoreStatus.Active, store.Status);
            // Expected order: the first Refresh raises a status event; losing the service raises
            // availability true, then status; getting it back raises availability false, then
            // status. That is five events, each passing through Invoke.
            Assert.Equal(new object[] { store, true, store, false, store }, ui.Invoked);
            Assert.Equal(5, ui.Handled);
        }

        [Fact]
        public void HostConfiguration_UpdateRefusalsAndNewAddress()
        {
            Store store = new Store();
            IHost host = LocalHost(store);
            int changed = 0;
            host.HostParametersChanged += h => changed++;
            // Changes go through an updatable copy. The original host shows the new value only
            // after Update and a Refresh, which raise HostParametersChanged exactly once.
            IHost copy = host.GetUpdatableCopy();
            copy.MaxStoreMemory = 2048;
            copy.Update();
            host.Refresh();
            Assert.Equal(2048u, host.MaxStoreMemory);
            Assert.Equal(1, changed);
            // Setting a property on the live host instead of on a copy is refused.
            Assert.Throws<CantCompleteCommandException>(() => host.MaxStoreMemory = 1);

            // Using the management port's value as the server port is rejected with the
            // PortsMustBeDifferent code.
            copy.ServerPort = copy.ManagementPort;
            Assert.Equal(BadParameterErrorValues.PortsMustBeDifferent, Assert.Throws<CliMgtParameterException>(() => copy.Update()).BadParameter);
            // A fresh copy is taken so that the bad port left in the old copy doesn't mask the
            // licence key error.
            copy = host.GetUpdatableCopy();
            copy.LicenseKey = "ABCD-EFGH-IJKL-MNOP";
            CliMgtParameterException e = Assert.Throws<CliMgtParameterException>(() => copy.Update());
            Assert.Equal(BadParameterErrorValues.LicenseKey, e.BadParameter);
            Assert.False(string.IsNullOrEmpty(e.Message));
            // Without a valid licence both feature flags are false, and reading the expiration
            // date throws instead of returning a default.
            Assert.False(host.GeoServerLicensed || host.ManagementPackEnabled);
            Assert.Throws<NullDateException>(() => host.LicenseExpirationDate);

            IPAddress old = host.Address;
            IPAddress other = Array.Find(host.Interfaces, a => !a.Equals(old));
            Assert.NotNull(other); // the stand-in offers loopback and this machine's addresses
            List<string> events = new List<string>();
            // Changing the network interface makes the host come back under its new address: a
            // hosts refresh reports removal of the old one before addition of the new one. The
            // asserts compare each host's string form with the address text.
            store.Hosts.HostRemoved += h => events.Add("-" + h);
            store.Hosts.HostAdded += h => events.Add("+" + h);
            copy = host.GetUpdatableCopy();
            copy.NetInterface = other;
            copy.Update();
            store.Hosts.Refresh();
            Assert.Equal(new[] { "-" + old, "+" + other }, events);
            // The copy comes from the new host object at index 0. It sets the old interface back
            // and sets the memory limit to 1024 before the test ends.
            copy = store.Hosts[0].GetUpdatableCopy();
            copy.NetInterface = old;
            copy.MaxStoreMemory = 1024;
            copy.Update();
        }
    }
}
