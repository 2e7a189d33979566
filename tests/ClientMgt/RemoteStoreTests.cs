/*
 * Tests remote store management through SydavanRoot. The geo server feature refuses Add until the
 * fixture's service is marked licensed; after that, remote stores are added, started, stopped,
 * tested, given gateways and removed, with each step checked through events and exception types. A
 * second test starts its own server process with --remote-client, points the client at it through
 * Use, checks the remote client configuration, and switches back to the shared server in a finally
 * block before the process is disposed.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Sydavan.ClientMgt;
using Xunit;

namespace Sydavan.Tests.ClientMgt
{
    [Collection("server")]
    public class RemoteStoreTests
    {
        readonly ServerFixture _fixture;

        public RemoteStoreTests(ServerFixture fixture) { _fixture = fixture; }

        /// <summary>
        /// Parsed on each access, so each caller gets its own IPAddress object.
        /// </summary>
        static IPAddress Loopback { get { return IPAddress.Parse("127.0.0.1"); } }

        [Fact]
        public void RemoteStores_GatedByGeoServerLicence()
        {
            SydavanRoot root = new SydavanRoot();
            IRemoteStoreCollection sites = root.RemoteStores;
            Gateway gateway = new Gateway(Loopback, _fixture.Server.Port);
            Assert.False(root.IsGeosLicensed);
            // Without the licence, Add fails before any remote store is created.
            Assert.Throws<GeoServerNotLicensedException>(() => sites.Add("site1", 7000, gateway));

            // The licence is switched on for the rest of the test, and the finally block sets both
            // flags back to false so later tests see the service unlicensed.
            _fixture.Server.Service.SetLicensedForTest(true, false);
            try
            {
                List<IRemoteStore> added = new List<IRemoteStore>(), removed = new List<IRemoteStore>();
                sites.RemoteStoreAdded += r => added.Add(r);
                sites.RemoteStoreRemoved += r => removed.Add(r);
                sites.Add("site1", 7000, gateway);
                IRemoteStore site = Assert.Single(added);
                Assert.Equal("site1", site.Name);
                // A second Add with the same name is refused even though its gateway is valid.
                Assert.Throws<RemoteStoreAlreadyExistsException>(() => sites.Add("site1", 7000, gateway));
                // A name containing a space is rejected with the BadRemStoreName code.
                Assert.Equal(BadParameterErrorValues.BadRemStoreName,
                    Assert.Throws<CliMgtParameterException>(() => sites.Add("bad name", 7000, new Gateway(Loopback, 2))).BadParameter);

                List<StoreStatus> statuses = new List<StoreStatus>();
                int statistics = 0;
                site.RemoteStoreStatusChanged += r => statuses.Add(r.Status);
                site.RemoteStoreStatisticsChanged += r => statistics++;
                // Start, StartAll and Sync each show up as Running, and Stop and StopAll each as
                // Stopped, giving six alternating entries. Sync here takes the stopped site back
                // to Running.
                site.Start();
                site.Stop();
                sites.StartAll();
                sites.StopAll();
                site.Sync();
                site.Stop();
                Assert.Equal(new[] { StoreStatus.Running, StoreStatus.Stopped, StoreStatus.Running, StoreStatus.Stopped, StoreStatus.Running, StoreStatus.Stopped }, statuses.ToArray());
                Assert.True(statistics > 0);
                site.AutoStart = true;
                Assert.True(site.AutoStart);

                // Test succeeds while a gateway to the live server exists. Once port 1 is added
                // and the live gateway removed, only the unreachable gateway remains: Test then
                // fails, and removing that last gateway is refused.
                site.Test();
                site.Gateways.Add(Loopback, 1);
                site.Gateways.Remove(Loopback, _fixture.Server.Port);
                Assert.Throws<CantCompleteCommandException>(() => site.Test());
                Assert.Throws<CantRemoveGatewayException>(() => site.Gateways.Remove(Loopback, 1));
                site.Gateways.Add(Loopback, _fixture.Server.Port);
                // After the live gateway is re-added and Populate runs, the collection holds three
                // gateways, including the port 1 gateway that was never removed.
                site.Gateways.Populate();
                Assert.Equal(3, site.Gateways.Count);

                sites.Remove("site1");
                // Removal by name raises RemoteStoreRemoved with the same object that
                // RemoteStoreAdded handed out.
                Assert.Same(site, Assert.Single(removed));
                Assert.Equal(0, sites.Count);
            }
            finally { _fixture.Server.Service.SetLicensedForTest(false, false); }
        }

        [Fact]
        public void RemoteClientConfig_OnlyWhenStartedAsRemoteClient()
        {
            // Against the shared server there is no remote client configuration. It appears only
            // on a server started with --remote-client.
            Assert.Null(new SydavanRoot().RemoteClientConfig);
            using (ServerProcess client = new ServerProcess("--remote-client"))
            {
                client.Use();
                try
                {
                    IRemoteStore config = new SydavanRoot().RemoteClientConfig;
                    // Over the gateway and port changes below, the configuration moves from
                    // NotConfigured to Disconnected and then Connected, and only those two changes
                    // raise events.
                    Assert.Equal(StoreStatus.NotConfigured, config.Status);
                    List<StoreStatus> statuses = new List<StoreStatus>();
                    config.RemoteStoreStatusChanged += r => statuses.Add(r.Status);
                    config.Gateways.Add(Loopback, 1);
                    config.Gateways.Add(Loopback, client.Port);
                    // The configuration's own management port can't also serve as a gateway port.
                    Assert.Equal(BadParameterErrorValues.PORT_IN_USE,
                        Assert.Throws<CliMgtParameterException>(() => config.Gateways.Add(Loopback, config.ManagementPort)).BadParameter);
                    config.ManagementPort = 9000;
                    Assert.Equal(9000, config.ManagementPort);
                    config.Gateways.Remove(Loopback, 1);
                    config.Gateways.Populate();
                    Assert.Equal(new[] { StoreStatus.Disconnected, StoreStatus.Connected }, statuses.ToArray());
                    IHostCollection hosts = new SydavanRoot().LocalStore.Hosts;
                    hosts.Refresh();
                    // Seen from the remote client, the store's first host is not local, and its
                    // address paired with the client process's port must appear among the
                    // gateways.
                    Assert.False(hosts[0].IsLocal);
                    List<string> gateways = new List<string>();
                    foreach (IGateway g in config.Gateways) gateways.Add(g.IPAddress + ":" + g.Port);
                    Assert.Contains(hosts[0].Address + ":" + client.Port, gateways);
                }
                finally { _fixture.Server.Use(); }
            }
        }
    }
}
