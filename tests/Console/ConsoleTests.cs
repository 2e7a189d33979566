/*
 * Drives the console end to end from inside xunit: each test starts a ConsoleApp, activates it,
 * and works its menus, panes, dialogs and tree nodes. ConsoleApp's helpers do the work: Do and Get
 * run code on the form, Until waits for a condition with a label, and Answer returns a shown
 * message's text. Tests share one server fixture through the "server" collection. Tests that
 * change server-wide state (host config, licensing, server address, remote-client mode) undo it in
 * a finally block, so later tests find the server as it was.
 */
using System;
using System.Windows.Forms;
using Sydavan.Client;
using Sydavan.ClientMgt;
using Sydavan.Console;
using Sydavan.Console.TreeNodes;
using Sydavan.Console.UserControls;
using Xunit;
using static Sydavan.Tests.Console.ConsoleApp;

namespace Sydavan.Tests.Console
{
    /// <summary>The console's jobs from frmMain.Main, through its own forms, menus and controls.</summary>
    [Collection("server")]
    public class ConsoleTests
    {
        /// <summary>
        /// Shared server from the "server" collection; tests reach its Service directly to set up
        /// or undo state that the console itself cannot change.
        /// </summary>
        readonly ServerFixture _fixture;

        /// <summary>
        /// xunit injects the collection's single fixture instance, so every test in this class
        /// talks to the same server.
        /// </summary>
        public ConsoleTests(ServerFixture fixture) { _fixture = fixture; }

        /// <summary>
        /// Stores the string "value" under a fresh key straight through the client library, not
        /// through the console. Tests use this to raise the object count by exactly one and then
        /// watch a pane show the change.
        /// </summary>
        static Guid AddObject()
        {
            Guid key = Guid.NewGuid();
            new CachedDataAccessor(key).Add("value", 10, false);
            return key;
        }

        /// <summary>
        /// Reads the text of the Label held in the named field of a pane or dialog; callers wrap it
        /// in app.Get when it must be read on the form's thread.
        /// </summary>
        static string Text(Control owner, string label) { return Field<Label>(owner, label).Text; }

        [Fact]
        public void Start_SplashTreeAndAutoRefresh()
        {
            // The splash field is checked before Activate and must be gone after it, so the splash
            // is tied to activation.
            using (ConsoleApp app = new ConsoleApp().Loaded())
            {
                Assert.NotNull(Field<SplashScreen>(app.Form, "splash"));
                app.Activate();
                app.Until(() => Field<SplashScreen>(app.Form, "splash") == null, "splash to close");
                Assert.Equal("Local Store", app.Node(n => n is StoreNode).Text);
                Assert.EndsWith(" (local)", app.Node(n => n is HostNode).Text);
                StoreDetail pane = Assert.IsType<StoreDetail>(app.Pane);
                Assert.NotNull(Field<System.Threading.Timer>(app.Form, "timer"));

                // The count is read before the object is added, and no refresh is clicked
                // afterwards. Only the form's timer can move the label from, say, 3 to 4, so this
                // step tests auto-refresh.
                int before = int.Parse(app.Get(() => Text(pane, "lblNumObjsVal")));
                AddObject();
                app.Until(() => int.Parse(app.Get(() => Text(pane, "lblNumObjsVal"))) == before + 1, "auto-refresh");
            }
        }
    
        [Fact]
        public void StoreMenu_RefreshClearTestJoinLeaveRestartAutoRefresh()
        {
            using (ConsoleApp app = new ConsoleApp().Loaded())
            {
                app.Activate();
                StoreDetail pane = Assert.IsType<StoreDetail>(app.Pane);
                // The host node's IHost is read once here; the leave, join and restart steps below
                // wait on this same object's Status.
                IHost host = Field<IHost>(app.Node(n => n is HostNode), "_host");
                Guid key = AddObject();
                // Each menu click goes through ConsoleApp.Click, so both refresh commands must run
                // without a dialog.
                app.Click("mnuRefreshHostList");
                app.Click("mnuRefreshStoreInfo");
                // Waits for any non-zero count, because other tests may have left objects in the
                // store as well as the one just added.
                app.Until(() => app.Get(() => Text(pane, "lblNumObjsVal")) != "0", "store info");

                app.Click("mnuClearAllObjects");
                // Clearing asks first; Answer checks the prompt text and replies Yes, and only
                // then does the clear go ahead.
                Assert.Equal(Res("PROMPT_FOR_CLEAR"), app.Answer(DialogResult.Yes));
                // The object's absence is checked through a new accessor for the same key, apart
                // from the pane, before the pane's count is expected to reach "0".
                app.Until(() => new CachedDataAccessor(key).Retrieve(false) == null, "objects to go");
                app.Click("mnuRefreshStoreInfo");
                app.Until(() => app.Get(() => Text(pane, "lblNumObjsVal")) == "0", "cleared store");

                app.Click("mnuTestStore");
                Assert.Equal(Res("TEST_STORE_SUCCEEDED"), app.Answer());
                app.Click("mnuLeaveAll");
                Assert.Equal(Res("PROMPT_FOR_LEAVE_ALL"), app.Answer(DialogResult.Yes));
                // Leave All stops the host, and Join All must bring it back to Running before
                // Restart All is tried, so all three run against a live host.
                app.Until(() => host.Status == HostStatus.Stopped, "hosts to leave");
                app.Click("mnuJoinAll");
                app.Until(() => host.Status == HostStatus.Running, "hosts to join");
                app.Click("mnuRestartAll");
                Assert.Equal(Res("PROMPT_FOR_RESTART_ALL"), app.Answer(DialogResult.Yes));
                app.Until(() => host.Status == HostStatus.Running, "hosts to restart");

                StatusBar status = Field<StatusBar>(app.Form, "statusBar1");
                // The first click turns auto-refresh off: the timer field becomes null and the
                // first status-bar panel says so. The second click turns it back on, leaving the
                // form as it started.
                app.Click("mnuAutoRefresh");
                app.Until(() => Field<object>(app.Form, "timer") == null, "auto-refresh off");
                Assert.Equal(Res("STATUS_AUTO_REFRESH_DISABLED"), app.Get(() => status.Panels[0].Text));
                app.Click("mnuAutoRefresh");
                app.Until(() => Field<object>(app.Form, "timer") != null, "auto-refresh on");
                Assert.Equal(Res("STATUS_AUTO_REFRESH_ENABLED"), app.Get(() => status.Panels[0].Text));
            }
        }
    
        /// <summary>
        /// Finds the first host node, hands back its IHost through host, selects the node and
        /// checks that the detail pane became a HostDetail. Tests that only need the pane switch
        /// pass a variable they then ignore.
        /// </summary>
        static HostDetail SelectHost(ConsoleApp app, out IHost host)
        {
            TreeNode node = app.Node(n => n is HostNode);
            host = Field<IHost>(node, "_host");
            app.Select(node);
            return Assert.IsType<HostDetail>(app.Pane);
        }

        /// <summary>
        /// Switches tabs through ConsoleApp.Do, so the change runs on the form's thread like a user
        /// click.
        /// </summary>
        static void Tab(ConsoleApp app, Control pane, string tabControl, int page)
        {
            app.Do(() => Field<TabControl>(pane, tabControl).SelectedIndex = page);
        }

        [Fact]
        public void Host_MenuStatusStatisticsLicensingChart()
        {
            using (ConsoleApp app = new ConsoleApp().Loaded())
            {
                app.Activate();
                IHost host;
                HostDetail pane = SelectHost(app, out host);
                MenuItem joinLeave = Field<MenuItem>(app.Form, "mnuJoinLeaveStore");
                // The Join/Leave item's caption is read after the host menu pops up. It reads
                // "leave" while the host runs and "join" after it stops, so it must be checked
                // after each popup.
                app.Popup("mnuHost");
                Assert.Equal(Res("MNU_LEAVE_STORE"), joinLeave.Text);
                app.Click("mnuJoinLeaveStore");
                app.Until(() => host.Status == HostStatus.Stopped, "host to leave");
                app.Popup("mnuHost");
                Assert.Equal(Res("MNU_JOIN_STORE"), joinLeave.Text);
                app.Click("mnuJoinLeaveStore");
                app.Until(() => host.Status == HostStatus.Running, "host to join");
                app.Click("mnuRefreshHostInfo");
                app.Click("mnuRestartService");

                Tab(app, pane, "tabHostDetail", 0);
                // The same leave and join now go through the pane's buttons on tab 0, checked by
                // the status label text rather than by host.Status.
                app.Click(pane, "btnLeave");
                app.Until(() => app.Get(() => Text(pane, "lblStatusVal")) == "Inactive", "Leave");
                app.Click(pane, "btnJoin");
                app.Until(() => app.Get(() => Text(pane, "lblStatusVal")) == "Active", "Join");
                app.Click(pane, "btnRestart");
                // The count is read after the restart click and before AddObject. A value of 5
                // must therefore show as "6" once Refresh is clicked.
                int before = int.Parse(app.Get(() => Text(pane, "lblNumObjsVal")));
                AddObject();
                app.Click(pane, "btnRefresh");
                app.Until(() => app.Get(() => Text(pane, "lblNumObjsVal")) == (before + 1).ToString(), "statistics");

                Tab(app, pane, "tabHostDetail", 2);
                // With the default licence, the licensing tab (index 2) shows geo support as
                // "Disabled" and no expiry date. The server version label must match what the host
                // reports.
                Assert.Equal("Disabled", app.Get(() => Text(pane, "lblGeoLicensedVal")));
                Assert.Equal(Res("NO_LICENSE_EXPIRATION"), app.Get(() => Text(pane, "lblLicenseExpirationVal")));
                Assert.Equal(host.ServerVersion.ToString(), app.Get(() => Text(pane, "lblServerVersionVal")));

                Tab(app, pane, "tabHostDetail", 3);
                // The chart field is read once and its "Number of Objects" series is then polled
                // through app.Get.
                Dundas.Charting.WinControl.Chart chart = Field<Dundas.Charting.WinControl.Chart>(pane, "chart1");
                // The 2 s chart timer samples the statistics into the last of 100 points.
                app.Until(() => app.Get(() => chart.Series["Number of Objects"].Points.Count == 100
                    && chart.Series["Number of Objects"].Points[99].YValues[0] == before + 1), "chart");
            }
        }

        [Fact]
        public void HostConfiguration_ApplyCancelAndItsChecks()
        {
            using (ConsoleApp app = new ConsoleApp().Loaded())
            {
                app.Activate();
                IHost host;
                HostDetail pane = SelectHost(app, out host);
                // Configuration edits are tested with the host left, and every check below runs
                // while it is NotActive.
                Tab(app, pane, "tabHostDetail", 0);
                app.Click(pane, "btnLeave");
                app.Until(() => host.Status == HostStatus.NotActive, "host to leave");
                Tab(app, pane, "tabHostDetail", 1);
                IPPortTextBox server = Field<IPPortTextBox>(pane, "txtServerPort"), interconnect = Field<IPPortTextBox>(pane, "txtIntPort");
                // The host's current server port is kept so the Cancel check and the final loop
                // can put it back.
                uint port = host.ServerPort;

                // Copying the management port into the server port makes two ports equal, so Apply
                // refuses with the different-ports message.
                app.Do(() => server.Text = Field<IPPortTextBox>(pane, "txtManagementPort").Text);
                app.Click(pane, "btnApply");
                Assert.Equal(Res("ERR_PORTS_MUST_BE_DIFFERENT"), app.Answer());
                app.Click(pane, "btnCancel");
                // Cancel throws the edit away, so the server-port box shows the host's stored port
                // again.
                app.Until(() => app.Get(() => server.Text) == port.ToString(), "Cancel");
                app.Do(() => interconnect.Text = "");
                app.Click(pane, "btnApply");
                Assert.Equal(Res("ERR_INVALID_PORT"), app.Answer());
                // Refresh reloads the config, which refills the blanked interconnect port; only
                // the bad licence key is then left to trigger its own error.
                app.Click(pane, "btnRefreshConfig");
                app.Do(() => Field<TextBox>(pane, "txtLicenseKey").Text = "NOT-A-KEY");
                app.Click(pane, "btnApply");
                Assert.Equal(Res("ERR_INVALID_LICENSE_KEY"), app.Answer());

                // Every accepted Apply shows this restart warning, built from the restart message
                // with the local-host warning put into its placeholder.
                string restart = string.Format(Res("CHANGES_REQUIRE_RESTART"), Res("RESTART_LOCAL_HOST_WARNING"));
                // Moves the server port up by ten and then back. With port 9000 the host first
                // reports 9010 and then 9000, so the host ends with its original port.
                foreach (uint p in new[] { port + 10, port })
                {
                    app.Click(pane, "btnRefreshConfig");
                    app.Do(() => server.Text = p.ToString());
                    app.Click(pane, "btnApply");
                    Assert.Equal(restart, app.Answer());
                    app.Until(() => host.ServerPort == p, "Apply");
                }
                // Values the updatable copy takes but the host refuses on Update.
                foreach (string[] bad in new[] { new[] { "ipSubnetMask", "255.0.255.0", "ERR_INVALID_SUBNET" }, new[] { "ipMulticastAddress", "10.0.0.1", "ERR_INVALID_IP_ADDRESS" } })
                {
                    app.Click(pane, "btnRefreshConfig");
                    app.Do(() => Field<IPAddressBox>(pane, bad[0]).Text = bad[1]);
                    app.Click(pane, "btnApply");
                    Assert.Equal(restart, app.Answer());
                    Assert.Equal(Res(bad[2]), app.Answer());
                }

                // The subnet edit is left pending while the fixture joins the host behind the
                // console's back, so Apply finds the host no longer inactive.
                app.Click(pane, "btnRefreshConfig");
                app.Do(() => Field<IPAddressBox>(pane, "ipSubnetMask").Text = "255.255.0.0");
                _fixture.Server.Service.JoinHost(host.Address);
                app.Until(() => host.Status == HostStatus.Active, "host to join");
                app.Click(pane, "btnApply");
                Assert.Equal(Res("ERR_HOST_NO_LONGER_INACTIVE"), app.Answer());
                // After the refusal the pending edit is gone, and the box shows the host's stored
                // mask again.
                app.Until(() => app.Get(() => Field<IPAddressBox>(pane, "ipSubnetMask").Text) == "255.255.255.0", "edits discarded");
            }
        }

        [Fact]
        public void JoinWithoutNetInterface_IsRefused()
        {
            // Keeps the real config and makes a copy whose interface is the loopback address.
            Sydavan.StateServer.HostConfig config = _fixture.Server.Service.GetHost().Config, loopback = config.Copy();
            loopback.NetInterface = System.Net.IPAddress.Parse("127.0.0.1");
            // UpdateHost is called with the interface the host has now, followed by the new
            // config; the finally block below therefore passes the loopback address to put the
            // original back.
            _fixture.Server.Service.UpdateHost(config.NetInterface, loopback);
            try
            {
                // Leaves the host only if it is joined, so both join attempts below start from a
                // stopped host.
                if (_fixture.Server.Service.GetHost().Joined)
                    _fixture.Server.Service.LeaveHost(loopback.NetInterface);
                using (ConsoleApp app = new ConsoleApp().Loaded())
                {
                    app.Activate();
                    IHost host;
                    HostDetail pane = SelectHost(app, out host);
                    Tab(app, pane, "tabHostDetail", 0);
                    app.Click(pane, "btnJoin");
                    // The Join button and the host menu's Join item must both refuse with the same
                    // message, and the host must still be Stopped afterwards.
                    Assert.Equal(Res("ERR_NO_HOST_INTERFACE_SELECTED"), app.Answer());
                    app.Popup("mnuHost");
                    app.Click("mnuJoinLeaveStore");
                    Assert.Equal(Res("ERR_NO_HOST_INTERFACE_SELECTED"), app.Answer());
                    Assert.Equal(HostStatus.Stopped, host.Status);
                }
            }
            finally
            {
                // Puts the original config back, then restarts the host under its original
                // interface, so later tests find it running as before.
                _fixture.Server.Service.UpdateHost(loopback.NetInterface, config);
                _fixture.Server.Service.RestartHost(config.NetInterface);
            }
        }
    
        static string TempDir()
        {
            // A fresh directory under the temp path, named from a hyphen-free Guid, so backups
            // from different tests or runs never mix.
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "console-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A restore file that the restore blocks on until the test writes it.</summary>
        static string Fifo(string dir, string id)
        {
            // Uses the "<id>_1.bak" name, following the "<id>_*.bak" pattern that a backup is
            // shown writing below.
            string path = System.IO.Path.Combine(dir, id + "_1.bak");
            // mkfifo makes a named pipe at that path. A reader that opens it blocks until a writer
            // opens the other end, which holds the restore in progress for as long as the test
            // needs.
            System.Diagnostics.Process.Start("mkfifo", path).WaitForExit();
            return path;
        }

        /// <summary>
        /// Opens the restore dialog from the pane and, in one Do on the form's thread, sets the id
        /// and custom-location fields before starting it. Callers then read or answer the result.
        /// </summary>
        static void Restore(ConsoleApp app, StoreDetail pane, string dir, string id)
        {
            app.Click(pane, "btnRestore");
            frmRestore restore = app.Dialog<frmRestore>();
            app.Do(() =>
            {
                Field<TextBox>(restore, "txtBackupId").Text = id;
                Field<RadioButton>(restore, "rbCustomLocation").Checked = true;
                Field<TextBox>(restore, "txtCustomPath").Text = dir;
            });
            app.Click(restore, "btnStartRestore");
        }

        [Fact]
        public void StoreDetail_HostsChartBackupRestoreCancel()
        {
            string dir = TempDir();
            using (ConsoleApp app = new ConsoleApp().Loaded())
            {
                app.Activate();
                StoreDetail pane = Assert.IsType<StoreDetail>(app.Pane);
                Guid key = AddObject();
                app.Click(pane, "btnRefresh");
                // Both labels are read inside one Get, so status and host count come from the same
                // moment: active with one host.
                app.Until(() => app.Get(() => Text(pane, "lblStatusVal")) == "Active" && Text(pane, "lblNumHostsVal") == "1", "status");

                Tab(app, pane, "tabStoreDetail", 1);
                ListView hosts = Field<ListView>(pane, "lvHosts");
                Assert.EndsWith(" (local)", app.Get(() => hosts.Items[0].Text));
                foreach (SortOrder order in new[] { SortOrder.Ascending, SortOrder.Descending })
                {
                    // OnColumnClick is protected, so it is called through reflection with column
                    // 2. The first call sorts ascending and the second descending, and both use
                    // the IP comparer.
                    app.Do(() => typeof(ListView).GetMethod("OnColumnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(hosts, new object[] { new ColumnClickEventArgs(2) }));
                    Assert.Equal(order, Field<SortOrder>(pane, "m_ListSortOrder"));
                    Assert.Equal("ListViewItemIPComparer", app.Get(() => hosts.ListViewItemSorter.GetType().Name));
                }

                Tab(app, pane, "tabStoreDetail", 2);
                Dundas.Charting.WinControl.Chart chart = Field<Dundas.Charting.WinControl.Chart>(pane, "chart1");
                // The pane's current count is taken as text and compared with the chart's newest
                // of its 100 points, written as a string.
                string count = app.Get(() => Text(pane, "lblNumObjsVal"));
                app.Until(() => app.Get(() => chart.Series["Number of Objects"].Points.Count == 100
                    && chart.Series["Number of Objects"].Points[99].YValues[0].ToString() == count), "chart");

                Tab(app, pane, "tabStoreDetail", 3);
                app.Click(pane, "btnBackup");
                frmBackup backup = app.Dialog<frmBackup>();
                app.Do(() =>
                {
                    Field<TextBox>(backup, "txtBackupId").Text = "one";
                    Field<RadioButton>(backup, "rbCustomLocation").Checked = true;
                    Field<TextBox>(backup, "txtCustomPath").Text = dir;
                });
                app.Click(backup, "btnStartBackup");
                // Any non-empty message is accepted as the backup's completion notice, and the
                // directory must then hold at least one file for id "one".
                Assert.NotEmpty(app.Answer());
                Assert.NotEmpty(System.IO.Directory.GetFiles(dir, "one_*.bak"));

                // The store is cleared through the fixture, not the console. Getting "value" back
                // through the key then shows the restore from "one" put the object back.
                _fixture.Server.Service.ClearAllObjects();
                Restore(app, pane, dir, "one");
                Assert.NotEmpty(app.Answer());
                Assert.Equal("value", new CachedDataAccessor(key).Retrieve(false));

                // Backup "two" is a pipe, so this restore blocks reading it and stays "in
                // progress" while Cancel is clicked.
                string fifo = Fifo(dir, "two");
                Restore(app, pane, dir, "two");
                app.Until(() => app.Get(() => Text(pane, "lblBackRestStatusVal")) == "Restore in progress", "restore to run");
                app.Click(pane, "btnCancelBackRest");
                // The empty Do comes between the cancel click and opening the pipe, so the cancel
                // request goes through the form before the restore can read its file.
                app.Do(() => { });
                // Opening and closing the write end gives the blocked reader end-of-file, which
                // lets the restore finish and report that it was cancelled.
                using (System.IO.File.OpenWrite(fifo)) { }
                Assert.Contains("cancelled", app.Answer());
                app.Until(() => app.Get(() => Text(pane, "lblBackRestStatusVal")) == "Inactive", "restore to end");

                // A disposed detail is no longer called by its store's hosts.
                IHost local = null;
                // Keeps the last host in the store's host list and disposes the pane, both on the
                // form's thread, so the host's event can be checked afterwards.
                app.Do(() => { foreach (IHost h in Field<IStore>(pane, "_store").Hosts) local = h; pane.Dispose(); });
                // A null delegate means no subscribers, which is why an empty array stands in for
                // its invocation list.
                Delegate handlers = Field<Delegate>(local, "HostStatisticsChanged");
                Assert.DoesNotContain(pane, handlers == null ? new object[0] : Array.ConvertAll(handlers.GetInvocationList(), d => d.Target));
            }
        }

        [Fact]
        public void BackupAndRestoreDialogs_CheckTheirInput()
        {
            using (ConsoleApp app = new ConsoleApp().Loaded())
            {
                app.Activate();
                StoreDetail pane = Assert.IsType<StoreDetail>(app.Pane);
                Tab(app, pane, "tabStoreDetail", 3);
                app.Click(pane, "btnBackup");
                frmBackup backup = app.Dialog<frmBackup>();
                // Custom location with an empty path is refused before any backup starts.
                app.Do(() => Field<RadioButton>(backup, "rbCustomLocation").Checked = true);
                app.Do(() => Field<TextBox>(backup, "txtCustomPath").Text = "");
                app.Click(backup, "btnStartBackup");
                Assert.Equal(Res("ERR_NO_BACKUP_PATH"), app.Answer());
                app.Do(() => Field<TextBox>(backup, "txtCustomPath").Text = TempDir());
                // With a path set, the id "bad_id" still draws a message, and the dialog stays
                // open, so it has to be closed with Cancel.
                app.Do(() => Field<TextBox>(backup, "txtBackupId").Text = "bad_id");
                app.Click(backup, "btnStartBackup");
                Assert.NotEmpty(app.Answer());
                Assert.True(app.Get(() => backup.Visible));
                app.Close(backup, DialogResult.Cancel);

                app.Click(pane, "btnRestore");
                frmRestore restore = app.Dialog<frmRestore>();
                // The restore dialog checks an empty id first. With an id given, an empty custom
                // path gets the same no-path message as the backup dialog.
                app.Do(() => Field<TextBox>(restore, "txtBackupId").Text = "");
                app.Click(restore, "btnStartRestore");
                Assert.Equal(Res("ERR_NO_RESTORE_ID"), app.Answer());
                app.Do(() => Field<TextBox>(restore, "txtBackupId").Text = "missing");
                app.Do(() => Field<RadioButton>(restore, "rbCustomLocation").Checked = true);
                app.Do(() => Field<TextBox>(restore, "txtCustomPath").Text = "");
                app.Click(restore, "btnStartRestore");
                Assert.Equal(Res("ERR_NO_BACKUP_PATH"), app.Answer());
                app.Close(restore, DialogResult.Cancel);
            }
        }
    
        [Fact]
        public void RemoteStores_BehindTheGeoServerGate()
        {
            using (ConsoleApp app = new ConsoleApp().Loaded())
            {
                // Without a geo licence the remote-stores node is missing and its menu hidden,
                // checked before the licence is turned on.
                Assert.Null(app.Node(n => n is RemoteListNode));
                Assert.False(app.Get(() => Field<MenuItem>(app.Form, "mnuRemote").Visible));
            }
            // The licence flag is read when the console loads, so a new ConsoleApp is started
            // after setting it; the finally block turns it off again.
            _fixture.Server.Service.SetLicensedForTest(true, false);
            try
            {
                using (ConsoleApp app = new ConsoleApp().Loaded())
                {
                    app.Activate();
                    Assert.True(app.Get(() => Field<MenuItem>(app.Form, "mnuRemote").Visible));
                    app.Select(app.Node(n => n is RemoteListNode));
                    RemoteListDetail list = Assert.IsType<RemoteListDetail>(app.Pane);
                    // A name with a space is refused before any gateway field matters.
                    app.Do(() => Field<TextBox>(list, "txtStoreName").Text = "bad name");
                    app.Click(list, "btnAdd");
                    Assert.Equal(Res("ERR_INVALID_REMOTE_STORE_NAME"), app.Answer());
                    app.Do(() =>
                    {
                        Field<TextBox>(list, "txtStoreName").Text = "site1";
                        Field<IPAddressBox>(list, "ipGateway").Text = "127.0.0.1";
                        Field<IPPortTextBox>(list, "txtMgtPort").Text = "7000";
                        // The remote store points at this same fixture server through loopback, so
                        // start, stop, sync and test all have a live store to reach.
                        Field<IPPortTextBox>(list, "txtSvrPort").Text = _fixture.Server.Port.ToString();
                    });
                    app.Click(list, "btnAdd");
                    app.Until(() => app.Node(n => n is RemoteStoreNode) != null, "site node");
                    TreeNode siteNode = app.Node(n => n is RemoteStoreNode);
                    IRemoteStore site = Field<IRemoteStore>(siteNode, "_remStore");
                    // Adding the site both puts a node in the tree and gives the list view exactly
                    // one row.
                    Assert.Equal(1, app.Get(() => Field<ListView>(list, "lvRemStores").Items.Count));

                    app.Popup("mnuRemote");
                    // Enabled is read after the popup, when the menu has been brought up to date
                    // for the current selection.
                    Assert.True(Field<MenuItem>(app.Form, "mnuStartAllRemote").Enabled);
                    app.Click("mnuRefreshRemoteList");
                    app.Click("mnuStartAllRemote");
                    app.Until(() => site.Status == StoreStatus.Running, "Start All");
                    app.Click("mnuStopAllRemote");
                    app.Until(() => site.Status == StoreStatus.Stopped, "Stop All");
                    app.Click("mnuSyncAllRemote");
                    app.Until(() => site.Status == StoreStatus.Running, "Sync All");
                    app.Click(list, "btnStopAll");
                    app.Until(() => site.Status == StoreStatus.Stopped, "Stop All button");

                    app.Select(siteNode);
                    RemoteStoreDetail detail = Assert.IsType<RemoteStoreDetail>(app.Pane);
                    app.Click(detail, "btnTest");
                    Assert.Equal(Res("TEST_REMOTE_STORE_SUCCEEDED"), app.Answer());
                    app.Click(detail, "btnStart");
                    app.Until(() => app.Get(() => Text(detail, "lblStatusVal")) == "Active", "Start");
                    app.Click(detail, "btnStop");
                    app.Until(() => app.Get(() => Text(detail, "lblStatusVal")) == "Inactive", "Stop");
                    app.Do(() =>
                    {
                        Field<IPAddressBox>(detail, "ipGateway").Text = "127.0.0.1";
                        Field<IPPortTextBox>(detail, "txtSvrPort").Text = "1";
                    });
                    app.Click(detail, "btnAdd");
                    ListView gateways = Field<ListView>(detail, "lvGateways");
                    app.Until(() => app.Get(() => gateways.Items.Count) == 2, "gateway");
                    // Selects only the gateway whose second column is "1", the port just added, so
                    // Remove takes that row and leaves the original one.
                    app.Do(() => { foreach (ListViewItem item in gateways.Items) item.Selected = item.SubItems[1].Text == "1"; });
                    app.Click(detail, "btnRemove");
                    app.Until(() => app.Get(() => gateways.Items.Count) == 1, "gateway removed");
                    // Ticking the auto option must reach the remote store object at once, without
                    // any Apply.
                    app.Do(() => Field<RadioButton>(detail, "rbAutoRepl").Checked = true);
                    Assert.True(site.AutoStart);

                    app.Popup("mnuSite");
                    Assert.True(Field<MenuItem>(app.Form, "mnuStartRemote").Enabled);
                    app.Click("mnuSyncRemote");
                    app.Until(() => site.Status == StoreStatus.Running, "Site Sync");
                    app.Click("mnuStopRemote");
                    app.Until(() => site.Status == StoreStatus.Stopped, "Site Stop");
                    app.Click("mnuStartRemote");
                    app.Until(() => site.Status == StoreStatus.Running, "Site Start");
                    app.Click("mnuTestRemote");
                    Assert.Equal(Res("TEST_REMOTE_STORE_SUCCEEDED"), app.Answer());
                    app.Click("mnuRemoveRemote");
                    // The removal prompt has the site name put into its placeholder, and answering
                    // Yes removes the node.
                    Assert.Equal(string.Format(Res("PROMPT_FOR_REMOVE_REMOTE"), "site1"), app.Answer(DialogResult.Yes));
                    app.Until(() => app.Node(n => n is RemoteStoreNode) == null, "site removed");
                }
            }
            finally { _fixture.Server.Service.SetLicensedForTest(false, false); }
        }
    
        [Fact]
        public void RemoteClient_ConfigurationNodeTabAndMenu()
        {
            // A second server started in remote-client mode; Use points the console at it, and the
            // finally block points it back at the fixture server before this process is disposed.
            using (ServerProcess client = new ServerProcess("--remote-client"))
            {
                client.Use();
                try
                {
                    using (ConsoleApp app = new ConsoleApp().Loaded())
                    {
                        Assert.True(app.Get(() => Field<MenuItem>(app.Form, "mnuRemoteClient").Visible));
                        // A remote client's host node lacks the " (local)" suffix, and its menu is
                        // visible even before activation.
                        Assert.DoesNotContain(" (local)", app.Node(n => n is HostNode).Text);
                        app.Activate();
                        Assert.Equal(Res("PROMPT_FOR_REMCLIENT_CONFIG"), app.Answer());
                        RemoteClientDetail pane = Assert.IsType<RemoteClientDetail>(app.Pane);
                        Assert.Equal("Not configured", app.Get(() => Text(pane, "lblStatusVal")));

                        // After Clear, a missing management port is reported, not an internal error.
                        string mgtPort = app.Get(() => Field<TextBox>(pane, "txtMgtPort").Text);
                        // Clear empties the management port, so the first Add with gateway and
                        // server port set must report an invalid port.
                        app.Click(pane, "btnClear");
                        app.Do(() =>
                        {
                            Field<IPAddressBox>(pane, "ipGateway").Text = "127.0.0.1";
                            Field<IPPortTextBox>(pane, "txtSvrPort").Text = client.Port.ToString();
                        });
                        app.Click(pane, "btnAdd");
                        Assert.Equal(Res("ERR_INVALID_PORT"), app.Answer());
                        app.Do(() =>
                        {
                            Field<TextBox>(pane, "txtMgtPort").Text = mgtPort;
                            // Putting the same port in both fields makes the ports equal, and Add
                            // refuses with the different-ports message.
                            Field<IPPortTextBox>(pane, "txtSvrPort").Text = mgtPort;
                        });
                        app.Click(pane, "btnAdd");
                        Assert.Equal(Res("ERR_PORTS_MUST_BE_DIFFERENT"), app.Answer());
                        app.Do(() => Field<IPPortTextBox>(pane, "txtSvrPort").Text = client.Port.ToString());
                        app.Click(pane, "btnAdd");
                        app.Until(() => app.Get(() => Text(pane, "lblStatusVal")) == "Connected", "gateway added");

                        app.Popup("mnuRemoteClient");
                        Assert.True(Field<MenuItem>(app.Form, "mnuPopulateRemoteClient").Enabled);
                        app.Click("mnuPopulateRemoteClient");
                        app.Click("mnuRefreshRemoteClient");
                        ListView gateways = Field<ListView>(pane, "lvGateways");
                        app.Click(pane, "btnRefresh");
                        // Populate adds gateways beyond the one entered by hand; the list must
                        // show two after a refresh.
                        app.Until(() => app.Get(() => gateways.Items.Count) == 2, "populated gateways");
                        // Selects only the hand-entered loopback gateway, so Remove drops it and
                        // one populated gateway is left.
                        app.Do(() => { foreach (ListViewItem item in gateways.Items) item.Selected = item.Text == "127.0.0.1"; });
                        app.Click(pane, "btnRemove");
                        app.Click(pane, "btnRefresh");
                        app.Until(() => app.Get(() => gateways.Items.Count) == 1, "gateway removed");
                    }
                }
                finally { _fixture.Server.Use(); }
            }
        }
    
        [Fact]
        public void InstallMode_OpensTheLocalHostConfiguration()
        {
            // "-i" makes activation prompt for configuration and open the host pane on its
            // configuration tab, index 1.
            using (ConsoleApp app = new ConsoleApp("-i").Loaded())
            {
                app.Activate();
                Assert.Equal(Res("PROMPT_FOR_CONFIG"), app.Answer());
                HostDetail pane = Assert.IsType<HostDetail>(app.Pane);
                Assert.Equal(1, app.Get(() => Field<TabControl>(pane, "tabHostDetail").SelectedIndex));
            }
        }

        [Fact]
        public void NoServer_CannotConnectAndExits()
        {
            // Port 1 on localhost gives the console nothing to connect to; the finally block hands
            // the connection back to the fixture server.
            Environment.SetEnvironmentVariable("SYDAVAN_SERVER", "localhost:1");
            try
            {
                // Loaded is not called here, because the console shows its cannot-connect message
                // and exits instead of finishing loading.
                using (ConsoleApp app = new ConsoleApp())
                {
                    Assert.Equal(Res("CANNOT_CONNECT_TO_SERVICE"), app.Answer());
                    app.Until(() => !app.Running, "exit");
                }
            }
            finally { _fixture.Server.Use(); }
        }

        [Fact]
        public void HelpAboutAndExit_AskingWhileARestoreRuns()
        {
            // The "three" pipe is made before the console starts, so the restore below blocks on
            // it until the test writes.
            string dir = TempDir(), fifo = Fifo(dir, "three");
            using (ConsoleApp app = new ConsoleApp().Loaded())
            {
                app.Activate();
                // The help error is formatted with an empty argument, and the real message is only
                // checked to start with that text.
                string noHelp = string.Format(Res("ERR_CANT_LAUNCH_HELP"), "");
                app.Click("mnuHelpContents");
                Assert.StartsWith(noHelp, app.Answer());
                app.Click("mnuHelpIndex");
                Assert.StartsWith(noHelp, app.Answer());
                app.Click("mnuAbout");
                AboutBox about = app.Dialog<AboutBox>();
                Assert.Equal(Res("ABOUT_BOX_TEXT"), app.Get(() => Text(about, "lblAbout")));
                app.Close(about, DialogResult.OK);

                StoreDetail pane = Assert.IsType<StoreDetail>(app.Pane);
                Tab(app, pane, "tabStoreDetail", 3);
                Restore(app, pane, dir, "three");
                app.Until(() => app.Get(() => Text(pane, "lblBackRestStatusVal")) == "Restore in progress", "restore to run");
                app.Click("mnuExit");
                // Exit during a restore warns first; answering No must leave the main form open.
                Assert.Equal(Res("WARN_BACKUP_RUNNING"), app.Answer(DialogResult.No));
                Assert.True(app.Get(() => app.Form.Visible));
                // Releasing the pipe lets the restore end with its own message; once the status
                // returns to "Inactive", Exit no longer warns and the app stops.
                using (System.IO.File.OpenWrite(fifo)) { }
                Assert.NotEmpty(app.Answer());
                app.Until(() => app.Get(() => Text(pane, "lblBackRestStatusVal")) == "Inactive", "restore to end");
                IHost host;
                SelectHost(app, out host);
                app.Click("mnuExit");
                app.Until(() => !app.Running, "exit");
            }
        }

        [Fact]
        public void UnexpectedError_InternalErrorDialogThenExit()
        {
            using (ConsoleApp app = new ConsoleApp().Loaded())
            {
                app.Activate();
                // Emptying the detail panel makes the next store refresh throw
                // ArgumentOutOfRangeException, which the console shows in its internal error
                // dialog; OK on that dialog ends the app.
                app.Do(() => Field<Panel>(app.Form, "pnlDetail").Controls.Clear());
                app.Click("mnuRefreshStoreInfo");
                InternalErrorDialog error = app.Dialog<InternalErrorDialog>();
                Assert.Contains("ArgumentOutOfRangeException", app.Get(() => Field<RichTextBox>(error, "tbErrorDetails").Text));
                app.Click(error, "btnOK");
                app.Until(() => !app.Running, "exit");
            }
        }
    }
}
