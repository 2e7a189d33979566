/*
 * Runs the console's main window: a navigation tree on the left whose selected node supplies the
 * detail tab shown on the right, plus menus and a right-click menu that act on the selected store,
 * host, remote store or client. Main parses the command line, installs process-wide exception
 * handlers and runs the form over a new Store. Load builds the tree, subscribes to store events
 * and starts a thread-pool timer whose ticks refresh the right pane, the remote lists and the
 * backup/restore state. Popup handlers set which menu items are enabled from the selected node's
 * status, and click handlers read the selected node again to act on it. Closing stops the timer,
 * removes the event subscriptions and saves the window geometry.
 */
using System;
using System.IO;
using System.Drawing;
using System.Net;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

using Sydavan;
using Sydavan.ClientMgt;
using Sydavan.Console.TreeNodes;
using Sydavan.Console.UserControls;

namespace Sydavan.Console
{
	/// <summary>
	/// One instance is expected per process: the constructor records it in mainForm, which the
	/// static SelectNode uses to reach the tree and store.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form, ICustomEventDispatch
	{
		/// <summary>
		/// Refresh interval (in seconds)
		/// </summary>
		private const int REFRESH_INTERVAL = 2;

		/// <summary>
		/// Marker string written to statusBar1.Tag each time the auto-refresh menu item is toggled.
		/// </summary>
		private const string autoRefresh = "Auto-Refresh";
		/// <summary>
		/// Set by Main when a -i or /i argument is seen; read on the form's first activation to
		/// open the local host's configuration tab.
		/// </summary>
		private static bool m_bInstallMode;

		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.MenuItem mnuStore;
		private System.Windows.Forms.MenuItem mnuHost;

		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.Panel pnlTitle;
		private System.Windows.Forms.Panel pnlDetail;
		private System.Windows.Forms.TreeView treeNav;
		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.MenuItem mnuAutoRefresh;
		private System.Windows.Forms.StatusBarPanel statusAutoRefresh;
		private System.Windows.Forms.MenuItem mnuClearAllObjects;
		private System.Windows.Forms.MenuItem mnuRefreshHostList;
		private System.Windows.Forms.MenuItem mnuRefreshStoreInfo;
		private System.Windows.Forms.MenuItem mnuRefreshHostInfo;
		private System.Windows.Forms.MenuItem mnuJoinLeaveStore;
		private System.Windows.Forms.Label lblRightPane;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnuHelpContents;
		private System.Windows.Forms.MenuItem mnuHelpIndex;
		private System.Windows.Forms.MenuItem mnuRestartService;
		private ToolTip toolTip;
		private ImageList treeViewImageList;
		private IContainer components;
		private SplashScreen	splash;
		private MenuItem menuItem2;
		private MenuItem menuItem5;
		private MenuItem mnuJoinAll;
		private MenuItem mnuLeaveAll;
		private MenuItem mnuRestartAll;
		private MenuItem mnuTestStore;
		private MenuItem menuItem3;
		private MenuItem mnuRemote;
		private MenuItem mnuSite;
		private MenuItem menuItem9;
		private MenuItem menuItem15;
		private MenuItem mnuRefreshRemoteList;
		private MenuItem mnuStartAllRemote;
		private MenuItem mnuSyncAllRemote;
		private MenuItem mnuStopAllRemote;
		private MenuItem mnuStartRemote;
		private MenuItem mnuSyncRemote;
		private MenuItem mnuStopRemote;
		private MenuItem mnuTestRemote;
		private MenuItem mnuRemoveRemote;
		private MenuItem mnuRemoteClient;
		private MenuItem mnuRefreshRemoteClient;
		private MenuItem mnuPopulateRemoteClient;
		/// <summary>
		/// Becomes true on the first Activated event, so the splash teardown and start-up prompts
		/// in frmMain_Activated run only once.
		/// </summary>
		private bool m_bFormLoaded = false;

		
		private Sydavan.ClientMgt.IStore store;
		private SydavanRoot _root;


		/// <summary>
		/// The most recently constructed form; lets the static SelectNode reach instance state.
		/// </summary>
		private static frmMain mainForm;
		private Config _config;
		/// <summary>
		/// Node whose detail tab was last selected; AfterSelect calls OnUnselected on its tab
		/// before selecting the new one.
		/// </summary>
		private ConsoleNode m_currentNode = null;
		private Sydavan.Console.TreeNodes.StoreNode _localStoreNode;
		private Sydavan.Console.TreeNodes.RemoteListNode _remStoresNode;
		private Sydavan.Console.TreeNodes.RemoteClientNode _remClientNode;
		/// <summary>
		/// Win32 system-command message and its close code; WndProc uses them to detect a close
		/// requested from the title bar or system menu.
		/// </summary>
		private static readonly int SC_CLOSE = 0xF060;
		private static readonly int WM_SYSCOMMAND = 0x0112;

		/// <summary>
		/// Thread-pool timer that drives OnTimerTick every REFRESH_INTERVAL seconds; set to null
		/// when auto-refresh is turned off or the local host becomes unavailable.
		/// </summary>
		private System.Threading.Timer timer;
		/// <summary>
		/// Number of timer callbacks currently inside OnTimerTick, changed only through
		/// Interlocked; a tick that finds it above one returns at once.
		/// </summary>
		private int activeThreads;

		/// <summary>
		/// The store is passed in so Load can show a splash screen only for the concrete Store
		/// type; the instance is also published in mainForm for SelectNode.
		/// </summary>
		public frmMain(Sydavan.ClientMgt.IStore store)
		{
			InitializeComponent();

			this.Text = StringResources.MAIN_WINDOW_TITLE;
			this.store = store;
			mainForm = this;
			_root = new SydavanRoot();
			
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.mnuMain = new System.Windows.Forms.MainMenu(this.components);
            this.mnuFile = new System.Windows.Forms.MenuItem();
            this.mnuExit = new System.Windows.Forms.MenuItem();
            this.mnuStore = new System.Windows.Forms.MenuItem();
            this.mnuRefreshHostList = new System.Windows.Forms.MenuItem();
            this.mnuRefreshStoreInfo = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.mnuClearAllObjects = new System.Windows.Forms.MenuItem();
            this.mnuTestStore = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.mnuJoinAll = new System.Windows.Forms.MenuItem();
            this.mnuLeaveAll = new System.Windows.Forms.MenuItem();
            this.mnuRestartAll = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.mnuAutoRefresh = new System.Windows.Forms.MenuItem();
            this.mnuHost = new System.Windows.Forms.MenuItem();
            this.mnuRefreshHostInfo = new System.Windows.Forms.MenuItem();
            this.mnuJoinLeaveStore = new System.Windows.Forms.MenuItem();
            this.mnuRestartService = new System.Windows.Forms.MenuItem();
            this.mnuRemote = new System.Windows.Forms.MenuItem();
            this.mnuRefreshRemoteList = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.mnuStartAllRemote = new System.Windows.Forms.MenuItem();
            this.mnuSyncAllRemote = new System.Windows.Forms.MenuItem();
            this.mnuStopAllRemote = new System.Windows.Forms.MenuItem();
            this.mnuSite = new System.Windows.Forms.MenuItem();
            this.mnuStartRemote = new System.Windows.Forms.MenuItem();
            this.mnuSyncRemote = new System.Windows.Forms.MenuItem();
            this.mnuStopRemote = new System.Windows.Forms.MenuItem();
            this.menuItem15 = new System.Windows.Forms.MenuItem();
            this.mnuTestRemote = new System.Windows.Forms.MenuItem();
            this.mnuRemoveRemote = new System.Windows.Forms.MenuItem();
            this.mnuRemoteClient = new System.Windows.Forms.MenuItem();
            this.mnuRefreshRemoteClient = new System.Windows.Forms.MenuItem();
            this.mnuPopulateRemoteClient = new System.Windows.Forms.MenuItem();
            this.mnuHelp = new System.Windows.Forms.MenuItem();
            this.mnuHelpContents = new System.Windows.Forms.MenuItem();
            this.mnuHelpIndex = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mnuAbout = new System.Windows.Forms.MenuItem();
            this.treeNav = new System.Windows.Forms.TreeView();
            this.treeViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblRightPane = new System.Windows.Forms.Label();
            this.pnlDetail = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.statusAutoRefresh = new System.Windows.Forms.StatusBarPanel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.statusAutoRefresh)).BeginInit();
            this.SuspendLayout();
            // 
            // mnuMain
            // 
            this.mnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuFile,
            this.mnuStore,
            this.mnuHost,
            this.mnuRemote,
            this.mnuSite,
            this.mnuRemoteClient,
            this.mnuHelp});
            // 
            // mnuFile
            // 
            this.mnuFile.Index = 0;
            this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuExit});
            this.mnuFile.Text = "&File";
            // 
            // mnuExit
            // 
            this.mnuExit.Index = 0;
            this.mnuExit.Text = "E&xit";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // mnuStore
            // 
            this.mnuStore.Index = 1;
            this.mnuStore.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuRefreshHostList,
            this.mnuRefreshStoreInfo,
            this.menuItem3,
            this.mnuClearAllObjects,
            this.mnuTestStore,
            this.menuItem2,
            this.mnuJoinAll,
            this.mnuLeaveAll,
            this.mnuRestartAll,
            this.menuItem5,
            this.mnuAutoRefresh});
            this.mnuStore.Text = "&Store";
            this.mnuStore.Popup += new System.EventHandler(this.mnuStore_Popup);
            // 
            // mnuRefreshHostList
            // 
            this.mnuRefreshHostList.Index = 0;
            this.mnuRefreshHostList.Text = "Refresh &Host List";
            this.mnuRefreshHostList.Click += new System.EventHandler(this.mnuRefreshHostList_Click);
            // 
            // mnuRefreshStoreInfo
            // 
            this.mnuRefreshStoreInfo.Index = 1;
            this.mnuRefreshStoreInfo.Shortcut = System.Windows.Forms.Shortcut.F5;
            this.mnuRefreshStoreInfo.Text = "Refresh &Store Info";
            this.mnuRefreshStoreInfo.Click += new System.EventHandler(this.mnuRefreshStoreInfo_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.Text = "-";
            // 
            // mnuClearAllObjects
            // 
            this.mnuClearAllObjects.Index = 3;
            this.mnuClearAllObjects.Text = "&Clear Store";
            this.mnuClearAllObjects.Click += new System.EventHandler(this.mnuClearAllObjects_Click);
            // 
            // mnuTestStore
            // 
            this.mnuTestStore.Index = 4;
            this.mnuTestStore.Text = "&Test Store";
            this.mnuTestStore.Click += new System.EventHandler(this.mnuTestStore_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 5;
            this.menuItem2.Text = "-";
            // 
            // mnuJoinAll
            // 
            this.mnuJoinAll.Index = 6;
            this.mnuJoinAll.Text = "&Join All Hosts";
            this.mnuJoinAll.Click += new System.EventHandler(this.mnuJoinAll_Click);
            // 
            // mnuLeaveAll
            // 
            this.mnuLeaveAll.Index = 7;
            this.mnuLeaveAll.Text = "&Leave All Hosts";
            this.mnuLeaveAll.Click += new System.EventHandler(this.mnuLeaveAll_Click);
            // 
            // mnuRestartAll
            // 
            this.mnuRestartAll.Index = 8;
            this.mnuRestartAll.Text = "R&estart All Hosts";
            this.mnuRestartAll.Click += new System.EventHandler(this.mnuRestartAll_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 9;
            this.menuItem5.Text = "-";
            // 
            // mnuAutoRefresh
            // 
            this.mnuAutoRefresh.Checked = true;
            this.mnuAutoRefresh.Index = 10;
            this.mnuAutoRefresh.Text = "Auto-&Refresh";
            this.mnuAutoRefresh.Click += new System.EventHandler(this.mnuAutoRefresh_Click);
            // 
            // mnuHost
            // 
            this.mnuHost.Index = 2;
            this.mnuHost.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuRefreshHostInfo,
            this.mnuJoinLeaveStore,
            this.mnuRestartService});
            this.mnuHost.Text = "H&ost";
            this.mnuHost.Popup += new System.EventHandler(this.mnuHost_Popup);
            // 
            // mnuRefreshHostInfo
            // 
            this.mnuRefreshHostInfo.Index = 0;
            this.mnuRefreshHostInfo.Text = "&Refresh Host Info";
            this.mnuRefreshHostInfo.Click += new System.EventHandler(this.mnuRefreshHostInfo_Click);
            // 
            // mnuJoinLeaveStore
            // 
            this.mnuJoinLeaveStore.Index = 1;
            this.mnuJoinLeaveStore.Text = "&Join Store";
            this.mnuJoinLeaveStore.Click += new System.EventHandler(this.mnuJoinLeaveStore_Click);
            // 
            // mnuRestartService
            // 
            this.mnuRestartService.Index = 2;
            this.mnuRestartService.Text = "R&estart Service";
            this.mnuRestartService.Click += new System.EventHandler(this.mnuRestartService_Click);
            // 
            // mnuRemote
            // 
            this.mnuRemote.Index = 3;
            this.mnuRemote.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuRefreshRemoteList,
            this.menuItem9,
            this.mnuStartAllRemote,
            this.mnuSyncAllRemote,
            this.mnuStopAllRemote});
            this.mnuRemote.Text = "&Remote";
            this.mnuRemote.Visible = false;
            this.mnuRemote.Popup += new System.EventHandler(this.mnuRemote_Popup);
            // 
            // mnuRefreshRemoteList
            // 
            this.mnuRefreshRemoteList.Index = 0;
            this.mnuRefreshRemoteList.Text = "&Refresh Remote Store List";
            this.mnuRefreshRemoteList.Click += new System.EventHandler(this.mnuRefreshRemoteList_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 1;
            this.menuItem9.Text = "-";
            // 
            // mnuStartAllRemote
            // 
            this.mnuStartAllRemote.Index = 2;
            this.mnuStartAllRemote.Text = "&Start Replicating All Remote Stores";
            this.mnuStartAllRemote.Click += new System.EventHandler(this.mnuStartAllRemote_Click);
            // 
            // mnuSyncAllRemote
            // 
            this.mnuSyncAllRemote.Index = 3;
            this.mnuSyncAllRemote.Text = "S&ync All Remote Stores";
            this.mnuSyncAllRemote.Click += new System.EventHandler(this.mnuSyncAllRemote_Click);
            // 
            // mnuStopAllRemote
            // 
            this.mnuStopAllRemote.Index = 4;
            this.mnuStopAllRemote.Text = "S&top Replicating All Remote Stores";
            this.mnuStopAllRemote.Click += new System.EventHandler(this.mnuStopAllRemote_Click);
            // 
            // mnuSite
            // 
            this.mnuSite.Index = 4;
            this.mnuSite.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuStartRemote,
            this.mnuSyncRemote,
            this.mnuStopRemote,
            this.menuItem15,
            this.mnuTestRemote,
            this.mnuRemoveRemote});
            this.mnuSite.Text = "S&ite";
            this.mnuSite.Visible = false;
            this.mnuSite.Popup += new System.EventHandler(this.mnuSite_Popup);
            // 
            // mnuStartRemote
            // 
            this.mnuStartRemote.Index = 0;
            this.mnuStartRemote.Text = "&Start Replication";
            this.mnuStartRemote.Click += new System.EventHandler(this.mnuStartRemote_Click);
            // 
            // mnuSyncRemote
            // 
            this.mnuSyncRemote.Index = 1;
            this.mnuSyncRemote.Text = "S&ynchronize && Start Replication";
            this.mnuSyncRemote.Click += new System.EventHandler(this.mnuSyncRemote_Click);
            // 
            // mnuStopRemote
            // 
            this.mnuStopRemote.Index = 2;
            this.mnuStopRemote.Text = "Sto&p Replication";
            this.mnuStopRemote.Click += new System.EventHandler(this.mnuStopRemote_Click);
            // 
            // menuItem15
            // 
            this.menuItem15.Index = 3;
            this.menuItem15.Text = "-";
            // 
            // mnuTestRemote
            // 
            this.mnuTestRemote.Index = 4;
            this.mnuTestRemote.Text = "&Test Remote Store";
            this.mnuTestRemote.Click += new System.EventHandler(this.mnuTestRemote_Click);
            // 
            // mnuRemoveRemote
            // 
            this.mnuRemoveRemote.Index = 5;
            this.mnuRemoveRemote.Text = "&Remove Remote Store";
            this.mnuRemoveRemote.Click += new System.EventHandler(this.mnuRemoveRemote_Click);
            // 
            // mnuRemoteClient
            // 
            this.mnuRemoteClient.Index = 5;
            this.mnuRemoteClient.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuRefreshRemoteClient,
            this.mnuPopulateRemoteClient});
            this.mnuRemoteClient.Text = "&Client";
            this.mnuRemoteClient.Visible = false;
            this.mnuRemoteClient.Popup += new System.EventHandler(this.mnuRemoteClient_Popup);
            // 
            // mnuRefreshRemoteClient
            // 
            this.mnuRefreshRemoteClient.Index = 0;
            this.mnuRefreshRemoteClient.Text = "&Refresh";
            this.mnuRefreshRemoteClient.Click += new System.EventHandler(this.mnuRefreshRemoteClient_Click);
            // 
            // mnuPopulateRemoteClient
            // 
            this.mnuPopulateRemoteClient.Index = 1;
            this.mnuPopulateRemoteClient.Text = "&Populate";
            this.mnuPopulateRemoteClient.Click += new System.EventHandler(this.mnuPopulateRemoteClient_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.Index = 6;
            this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuHelpContents,
            this.mnuHelpIndex,
            this.menuItem1,
            this.mnuAbout});
            this.mnuHelp.Text = "&Help";
            // 
            // mnuHelpContents
            // 
            this.mnuHelpContents.Index = 0;
            this.mnuHelpContents.Shortcut = System.Windows.Forms.Shortcut.F1;
            this.mnuHelpContents.Text = "&Contents...";
            this.mnuHelpContents.Click += new System.EventHandler(this.mnuHelpContents_Click);
            // 
            // mnuHelpIndex
            // 
            this.mnuHelpIndex.Index = 1;
            this.mnuHelpIndex.Text = "&Index...";
            this.mnuHelpIndex.Click += new System.EventHandler(this.mnuHelpIndex_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 2;
            this.menuItem1.Text = "-";
            // 
            // mnuAbout
            // 
            this.mnuAbout.Index = 3;
            this.mnuAbout.Text = "&About StateServer Console";
            this.mnuAbout.Click += new System.EventHandler(this.menuAbout_Click);
            // 
            // treeNav
            // 
            this.treeNav.Dock = System.Windows.Forms.DockStyle.Left;
            this.treeNav.HideSelection = false;
            this.treeNav.ImageIndex = 0;
            this.treeNav.ImageList = this.treeViewImageList;
            this.treeNav.ItemHeight = 18;
            this.treeNav.Location = new System.Drawing.Point(0, 0);
            this.treeNav.Name = "treeNav";
            this.treeNav.SelectedImageIndex = 0;
            this.treeNav.Size = new System.Drawing.Size(160, 522);
            this.treeNav.TabIndex = 0;
            this.treeNav.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeNav_MouseUp);
            this.treeNav.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeNav_AfterSelect);
            this.treeNav.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeNav_MouseMove);
            // 
            // treeViewImageList
            // 
            this.treeViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeViewImageList.ImageStream")));
            this.treeViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.treeViewImageList.Images.SetKeyName(0, "");
            this.treeViewImageList.Images.SetKeyName(1, "");
            this.treeViewImageList.Images.SetKeyName(2, "");
            this.treeViewImageList.Images.SetKeyName(3, "");
            this.treeViewImageList.Images.SetKeyName(4, "");
            this.treeViewImageList.Images.SetKeyName(5, "");
            this.treeViewImageList.Images.SetKeyName(6, "");
            // 
            // pnlTitle
            // 
            this.pnlTitle.Controls.Add(this.lblRightPane);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitle.Location = new System.Drawing.Point(163, 0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new System.Drawing.Size(529, 32);
            this.pnlTitle.TabIndex = 2;
            // 
            // lblRightPane
            // 
            this.lblRightPane.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRightPane.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblRightPane.Location = new System.Drawing.Point(0, 0);
            this.lblRightPane.Name = "lblRightPane";
            this.lblRightPane.Size = new System.Drawing.Size(529, 32);
            this.lblRightPane.TabIndex = 0;
            this.lblRightPane.Text = "Title";
            this.lblRightPane.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlDetail
            // 
            this.pnlDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDetail.Location = new System.Drawing.Point(163, 32);
            this.pnlDetail.Name = "pnlDetail";
            this.pnlDetail.Size = new System.Drawing.Size(529, 490);
            this.pnlDetail.TabIndex = 3;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(160, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 522);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 522);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusAutoRefresh});
            this.statusBar1.ShowPanels = true;
            this.statusBar1.Size = new System.Drawing.Size(692, 23);
            this.statusBar1.TabIndex = 4;
            this.statusBar1.Text = "statusBar1";
            // 
            // statusAutoRefresh
            // 
            this.statusAutoRefresh.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusAutoRefresh.Name = "statusAutoRefresh";
            this.statusAutoRefresh.Width = 675;
            // 
            // frmMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(692, 545);
            this.Controls.Add(this.pnlDetail);
            this.Controls.Add(this.pnlTitle);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.treeNav);
            this.Controls.Add(this.statusBar1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mnuMain;
            this.Name = "frmMain";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Activated += new System.EventHandler(this.frmMain_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
            this.pnlTitle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.statusAutoRefresh)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
            Application.EnableVisualStyles();

			//Parse command-line args
			char[] parameterChars = new char[] { '-', '/' };
			for(int i=0; i < args.Length; i++)
			{
				string arg = args[i];
				// IndexOfAny over just the first character returns 0 only when the argument begins
				// with '-' or '/'.
				if(arg.IndexOfAny(parameterChars, 0, 1)==0)
				{
					// The rest of the argument is compared in lower case: "/I" and "-i" both give
					// "i" and turn on install mode, while other switches and arguments without a
					// prefix are ignored.
					switch(arg.Substring(1).ToLower())
					{
						case "i":
							m_bInstallMode = true;
							break;
						default:
							break;

					}
				}
			}
			
			try
			{
				// Handlers are attached before the form is created, so exceptions on the UI thread
				// and on other threads both reach ExceptionHandler.
				AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
				Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
				Application.Run(new frmMain(new Sydavan.ClientMgt.Store()));
			}
			catch (ThreadAbortException)
			{
				// Cancels a thread abort that reaches Main so the application can end through
				// Application.Exit.
				System.Threading.Thread.ResetAbort();
				Application.Exit();
			}
			catch(Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
				Application.Exit();
			}
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{		
			// Names the UI thread only if it has no name yet, because a thread's name can be set
			// only once.
			if (System.Threading.Thread.CurrentThread.Name == null)
			{
				System.Threading.Thread.CurrentThread.Name = "Main UI Thread";
			}

			// initialized stays false only if an exception other than ClientManagementException
			// leaves the try; the finally block then disposes the splash before that exception
			// leaves Load.
			bool	initialized = false;
			Assembly assem = Assembly.GetExecutingAssembly();
  
			// Only the concrete Store gets a splash screen; with any other IStore splash stays
			// null, which later code checks for.
			if (store is Sydavan.ClientMgt.Store) 
			{
				splash = new SplashScreen(
					 assem.GetManifestResourceStream("Sydavan.Console.Icons.splash.jpg"));
			}

			try 
			{
				//ensure handle has been created so that 
				//Invoke can work from background threads
				treeNav.CreateControl();

				// These subscriptions are removed in frmMain_Closing.
				store.LocalHostAvailabilityChanged += new LocalHostAvailabilityChangedHandler(store_LocalHostAvailabilityChanged);
				store.BackRest.BackRestChanged += new BackRestChangedEventHandler(BackRest_BackRestChanged);
				store.BackRest.BackRestComplete += new BackRestCompleteEventHandler(BackRest_BackRestComplete);

				// The third argument tells the store node whether a remote client configuration
				// exists.
				_localStoreNode = new Sydavan.Console.TreeNodes.StoreNode(store, treeNav, (_root.RemoteClientConfig != null));
				treeNav.Nodes.Add(_localStoreNode);
				store.Refresh();
				store.Hosts.Refresh();
				_localStoreNode.Expand();

				// The menu item starts checked in InitializeComponent, so by default the store's
				// auto-refresh is on and the timer first fires REFRESH_INTERVAL seconds after Load
				// (2 s), then every 2 s.
				if (mnuAutoRefresh.Checked)
				{
					store.AutoRefresh = true;
					timer = new System.Threading.Timer(new TimerCallback(this.OnTimerTick),
						null, new TimeSpan(0, 0, REFRESH_INTERVAL), new TimeSpan(0, 0, REFRESH_INTERVAL));
				}

				//Show remote store list if GeoServer is licensed
				CheckForGeoServerLicense();

				// With a remote client configuration, the client node is appended after the local
				// store node (and after the remote list node, if CheckForGeoServerLicense added
				// one), and the Client menu is shown.
				if (_root.RemoteClientConfig != null)
				{
					_remClientNode = new RemoteClientNode(_root.RemoteClientConfig, treeNav);
					_remClientNode.RemoteClientConfig.Refresh();
					treeNav.Nodes.Add(_remClientNode);
					mnuRemoteClient.Visible = true;
				}			

				initialized = true;

			}
			catch (ClientManagementException cex) 
			{
				// A management failure is reported rather than rethrown; the splash is disposed
				// first, and initialized is set so Load goes on to restore the window dimensions.
				if (splash != null) 
				{
					splash.Dispose();
					splash = null;
				}

				ExceptionHandler.DispatchException(cex);
				initialized = true;

			}
			finally 
			{
				if (!initialized && splash != null) 
				{
					splash.Dispose();
					splash = null;
				}
			}

			//Restore last window dimensions
			_config = Config.Load();
			// The saved size is applied only when both width and height are smaller than the
			// primary screen; e.g. a saved 2000 x 900 on a 1920 x 1080 screen keeps the designer
			// size.
			if(_config.WindowWidth < Screen.PrimaryScreen.Bounds.Width)
			{
				if(_config.WindowHeight < Screen.PrimaryScreen.Bounds.Height)
				{
					this.Width = _config.WindowWidth;
					this.Height = _config.WindowHeight;
				}
			}

			// The saved tree width is restored only if it fits inside the current form width.
			if(_config.TreeWidth < this.Width)
			{
				treeNav.Width = _config.TreeWidth;
			}
			// Any saved state other than Maximized, including Minimized, opens as Normal.
			if (_config.WindowState == FormWindowState.Maximized)
				this.WindowState = FormWindowState.Maximized;
			else
				this.WindowState = FormWindowState.Normal;

		}

		/// <summary>
		/// Reports exceptions from the UI thread that reached Application.ThreadException.
		/// </summary>
		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{		
			ExceptionHandler.DispatchException(e.Exception);
		}

		/// <summary>
		/// ExceptionObject need not be an Exception; only Exception instances are dispatched.
		/// </summary>
		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			if(e.ExceptionObject is Exception)
			{
				ExceptionHandler.DispatchException((Exception)e.ExceptionObject);
			}
		}
		/// <summary>
		/// Hands the form font and scale factors to DetailTab before the base class scales the
		/// controls.
		/// </summary>
		protected override void ScaleCore(float dx, float dy)
		{
			DetailTab.SetScaleInfo(this.Font, dx, dy);
			base.ScaleCore (dx, dy);
		}

		/// <summary>
		/// Acts only on the first activation. A stopped remote client takes precedence: its node is
		/// selected, the user is prompted, and install-mode handling is skipped by the early
		/// return.
		/// </summary>
		private void frmMain_Activated(object sender, System.EventArgs e)
		{
			if (!m_bFormLoaded) 
			{
				if (splash != null) 
				{
					splash.Dispose();
					splash = null;
				}

				m_bFormLoaded = true;

				if (_remClientNode != null &&
					_remClientNode.RemoteClientConfig.Status == StoreStatus.Stopped) {
					treeNav.SelectedNode = _remClientNode;
					MessageBox.Show(StringResources.PROMPT_FOR_REMCLIENT_CONFIG, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
					this.Focus();
					return;
				}

				//Check to see if application is to start in "Install Mode"
				if(m_bInstallMode)
				{
					// Selecting the host fires AfterSelect, which puts that node's detail tab into
					// pnlDetail; the cast below relies on that tab being a HostDetail.
					HostNode host = _localStoreNode.LocalHost;
					if(host != null)
					{
						treeNav.SelectedNode = host;
						HostDetail hostDetail = (HostDetail)pnlDetail.Controls[0];
						hostDetail.SelectConfigTab();
						MessageBox.Show(StringResources.PROMPT_FOR_CONFIG, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
						this.Focus();
					}
					else
					{
						MessageBox.Show(StringResources.ERR_NO_LOCAL_HOST, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
		}

		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing can be cancelled only while this process is driving a backup or restore;
			// answering No (the default button) keeps the form open and skips all cleanup below.
			if (store.BackRest.IsProcessDrivingCurrentBackRest)
			{
				DialogResult dr = MessageBox.Show(StringResources.WARN_BACKUP_RUNNING, 
					"Backup/Restore", 
					MessageBoxButtons.YesNo, 
					MessageBoxIcon.Warning,
					MessageBoxDefaultButton.Button2);

				if (dr == DialogResult.No)
				{
					e.Cancel = true;
					return;
				}
			}


			if (timer != null) 
			{
				timer.Dispose();
				timer = null;
			}

			if (store != null) 
			{
				// Removing a subscription with new delegates works because delegates to the same
				// method on the same instance compare equal to the ones added in Load.
				store.LocalHostAvailabilityChanged -= 
					new LocalHostAvailabilityChangedHandler(store_LocalHostAvailabilityChanged);
				store.BackRest.BackRestChanged -= new BackRestChangedEventHandler(BackRest_BackRestChanged);
				store.BackRest.BackRestComplete -= new BackRestCompleteEventHandler(BackRest_BackRestComplete);
			}

			if (_localStoreNode != null) 
			{
				_localStoreNode.Dispose();
			}

			//Save window dimensions
			if(_config != null)
			{
				// Size and tree width are recorded only from the Normal state; Maximized records
				// just the state, and Minimized changes nothing before Save writes the
				// configuration back.
				if(WindowState == FormWindowState.Normal)
				{
					_config.WindowWidth = this.Width;
					_config.WindowHeight = Height;
					_config.TreeWidth = treeNav.Width;
					_config.WindowState = this.WindowState;
				}
				else if (WindowState == FormWindowState.Maximized)
				{
					_config.WindowState = this.WindowState;
				}
				_config.Save();
			}
		}

		/// <summary>
		/// Puts the newly selected node's title and detail tab in the right pane, then, under a
		/// wait cursor, tells the previous tab it was unselected and the new one it was selected.
		/// If either call throws, the exception is dispatched and m_currentNode is not updated.
		/// </summary>
		private void treeNav_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{					
			ConsoleNode current = (ConsoleNode)e.Node;
			lblRightPane.Text = current.TitleText;
			pnlDetail.Controls.Clear();
			pnlDetail.Controls.Add(current.DetailTab);

			try 
			{
				using ( new WaitCursorManager(this) ) 
				{
					if ( m_currentNode != null ) 
					{
						m_currentNode.DetailTab.OnUnselected();
					}
					current.DetailTab.OnSelected();
					current.DetailTab.Dock = DockStyle.Fill;
					m_currentNode = current;
				}
			} 
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		/// <summary>
		/// Clears the selection, then refreshes the host list asynchronously; ContinueSelectNode
		/// receives the text prefix through the async state and selects the first node whose text
		/// starts with it.
		/// </summary>
		internal static void SelectNode(string nodeTextStart)
		{
			mainForm.treeNav.SelectedNode = null;
			mainForm.store.Hosts.BeginRefresh(new AsyncCallback(mainForm.ContinueSelectNode), nodeTextStart);
		}

		private void ContinueSelectNode(IAsyncResult ar)
		{
			store.Hosts.EndRefresh(ar);
			string nodeTextStart = (string) ar.AsyncState;
	
			TreeNode newNode = FindNode(treeNav.Nodes, nodeTextStart);
		
			if(newNode == null)  //host no longer exists so select local host node
				newNode = _localStoreNode.LocalHost;

			if(newNode != null)
			{
				//NOTE:  Changing the selected node in the tree causes tree to repaint and
				//treeNav_AfterSelect to be called which resets right-hand pane with a new
				//DetailTab that contains the selected tab
				treeNav.SelectedNode = newNode;
			}
		}

		/// <summary>
		/// Depth-first search in tree order: each node is tested before its children, and the first
		/// match wins. StartsWith here is case-sensitive, so "Host" matches "Host A" but not "host
		/// A".
		/// </summary>
		private static TreeNode FindNode(TreeNodeCollection collection, string nodeTextStart)
		{
			foreach(TreeNode node in collection)
			{
				if (node.Text.StartsWith(nodeTextStart)) 
				{
					return node;
				}
				TreeNode child = FindNode(node.Nodes, nodeTextStart);
				if (child != null) 
				{
					return child;
				}
			}
			return null;
		}

		/// <summary>
		/// Guards against overlapping ticks: if a tick is still running, the next one raises
		/// activeThreads to 2 and returns, and its finally block brings the count back to 1, so
		/// every increment is matched by one decrement.
		/// </summary>
		private void OnTimerTick(object ignored) 
		{
			// Any exception from a tick is discarded so that it does not escape the timer
			// callback.
			try 
			{
				if (Interlocked.Increment(ref activeThreads) > 1) 
				{
					return;
				}

				AutoRefreshRightPane();

				if (_remStoresNode != null)
				{
					_remStoresNode.RemoteStores.Refresh();
				}

				if (_remClientNode != null)
				{
					_remClientNode.RemoteClientConfig.Refresh();
				}

				// Backup/restore state is refreshed when a remote client configuration exists and
				// the store is Running, or, without one, when the first local host in the list is
				// Running; in every other case the status text is cleared.
				bool doBackrestRefresh = false;

				if (_root.RemoteClientConfig != null)
				{
					if (store.Status == StoreStatus.Running)
						doBackrestRefresh = true;
				} 
				else 
				{
					// The loop stops at the first local host whatever its status.
					foreach(Sydavan.ClientMgt.Host host in store.Hosts ) 
					{
						if (host.IsLocal)
						{
							if (host.Status != HostStatus.Running) 
							{
								break;
							}
							doBackrestRefresh = true;
							break;
						}
					}
				}

				if (doBackrestRefresh)
				{
					store.BackRest.Refresh();
				}
				else
				{
					statusBar1.Panels[0].Text = String.Empty;
				}
			} 
			catch {} 
			finally 
			{
				Interlocked.Decrement(ref activeThreads);
			}
		}

		/// <summary>
		/// Refreshes all pages of the right pane's tab; does nothing when the pane holds no
		/// DetailTab.
		/// </summary>
		private void RefreshRightPane()
		{
			DetailTab tab = this.DetailTab;
			if(tab != null) 
			{
				tab.RefreshTabs();
			}
		}

		private void AutoRefreshRightPane()
		{
			// The timer calls this on a pool thread; the panel's tab is read and refreshed on the UI thread.
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(AutoRefreshRightPane));
				return;
			}
			DetailTab tab = this.DetailTab;
			if ( tab != null ) 
			{
				tab.AutoRefresh();
			}
		}
		

		/// <summary>
		/// The right pane's first control cast to DetailTab, or null when that control is of
		/// another type.
		/// </summary>
		private DetailTab DetailTab 
		{
			get 
			{
				return pnlDetail.Controls[0] as DetailTab;
			}
		}


		/// <summary>
		/// Called by the store when local host availability changes: unavailability stops the
		/// refresh timer and shows a status message; availability clears the message and restarts
		/// the timer only if auto-refresh is checked.
		/// </summary>
		private void store_LocalHostAvailabilityChanged(bool isUnavailable)
		{

			if (isUnavailable) 
			{
				if (timer != null) 
				{	
					timer.Dispose();
					timer = null;
				}
				statusBar1.Panels[0].Text = StringResources.STATUS_CANT_CONNECT_LOCAL;
			}
			else
			{
				// A timer that still runs is kept, not replaced.
				if( mnuAutoRefresh.Checked && timer == null )
				{
					timer = new System.Threading.Timer(new TimerCallback(this.OnTimerTick),
						null, new TimeSpan(0, 0, REFRESH_INTERVAL), new TimeSpan(0, 0, REFRESH_INTERVAL));
				}
				statusBar1.Panels[0].Text = String.Empty;
			}
		}

		/// <summary>
		/// Mirrors the backup/restore status in the first status panel; statuses other than the
		/// three listed leave the text as it was.
		/// </summary>
		private void BackRest_BackRestChanged(BackupRestore backrest)
		{
			switch (backrest.Status)
			{
				case BackRestStatus.Backup:
					statusBar1.Panels[0].Text = "Backup in progress.";
					break;
				case BackRestStatus.Restore:
					statusBar1.Panels[0].Text = "Restore in progress.";
					break;
				case BackRestStatus.Idle:
					statusBar1.Panels[0].Text = String.Empty;
					break;
			}

		}

		/// <summary>
		/// Shows the run summary in a modal dialog when a backup or restore finishes.
		/// </summary>
		private void BackRest_BackRestComplete(BackupRestore backrest)
		{
			MessageBox.Show(backrest.LastRunSummary, "Backup/Restore", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		
		/// <summary>
		/// The tooltip is reset only when the pointer enters a different node; moving within one
		/// node keeps it, and leaving all nodes clears lastToolTipNode so entering the same node
		/// again shows it again. Every tree node is assumed to be a ConsoleNode.
		/// </summary>
		private void treeNav_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ConsoleNode node = (ConsoleNode) treeNav.GetNodeAt(e.X, e.Y);
			if(node == null)
			{
				lastToolTipNode = null;
				return;
			}

			if(node == lastToolTipNode)
				return;

			toolTip.Active = false;
			lastToolTipNode = node;
			toolTip.SetToolTip(treeNav, node.ToolTipText);
			toolTip.Active = true;
		}

		private TreeNode lastToolTipNode;
		
		/// <summary>
		/// On right-click, selects the node under the pointer, runs the matching menu's popup
		/// handler so item states follow that node, and shows a context menu merged from that
		/// top-level menu. The type tests run in order, so a node takes the first branch it
		/// matches.
		/// </summary>
		private void treeNav_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				TreeNode node = treeNav.GetNodeAt(e.X, e.Y);
				if(node == null)
					return;

				//Let user know which node the right click was on
				treeNav.SelectedNode = node;

				ContextMenu conMenu = new ContextMenu();
				if(node is HostNode)
				{
					mnuHost_Popup(this, EventArgs.Empty);
					conMenu.MergeMenu(mnuHost);						
				}
				else if(node is StoreNode)
				{
					mnuStore_Popup(this, EventArgs.Empty);
					conMenu.MergeMenu(mnuStore);
				}
				else if(node is RemoteListNode)
				{
					mnuRemote_Popup(this, EventArgs.Empty);
					conMenu.MergeMenu(mnuRemote);
				}
				else if(node is RemoteStoreNode)
				{
					mnuSite_Popup(this, EventArgs.Empty);
					conMenu.MergeMenu(mnuSite);					
				}
				else if(node is RemoteClientNode)
				{
					conMenu.MergeMenu(mnuRemoteClient);
				}

				conMenu.Show(treeNav, new Point(e.X, e.Y));
			}
		}


		#region Popup Menu Event Handlers

		/// <summary>
		/// Enables the three host items only when a host node is selected. Join/Leave reads Leave
		/// for a running host and Join for a stopped one; any other status disables it.
		/// mnuJoinLeaveStore_Click relies on this text to decide what to do.
		/// </summary>
		private void mnuHost_Popup(object sender, EventArgs e)
		{
			if(treeNav.SelectedNode is HostNode)
			{
				this.mnuRefreshHostInfo.Enabled = true;
				this.mnuJoinLeaveStore.Enabled = true;
				this.mnuRestartService.Enabled = true;

				HostNode host = (HostNode) treeNav.SelectedNode;

				switch (host.Host.Status)
				{
					case HostStatus.Running:
						mnuJoinLeaveStore.Text = StringResources.MNU_LEAVE_STORE;
						break;
					case HostStatus.Stopped:
						mnuJoinLeaveStore.Text = StringResources.MNU_JOIN_STORE;
						break;
					default:
						mnuJoinLeaveStore.Enabled = false;
						break;
				}
			}
			else
			{
				this.mnuRefreshHostInfo.Enabled = false;
				this.mnuJoinLeaveStore.Enabled = false;
				this.mnuRestartService.Enabled = false;
			}
		}

		/// <summary>
		/// Join all, leave all and clear are disabled while the store is Unavailable; if the
		/// selection is not a store node, these items keep their previous state.
		/// </summary>
		private void mnuStore_Popup(object sender, EventArgs e)
		{
			if(treeNav.SelectedNode is StoreNode)
			{
				if (store.Status == StoreStatus.Unavailable)
				{
					mnuJoinAll.Enabled = false;
					mnuLeaveAll.Enabled = false;
					mnuClearAllObjects.Enabled = false;
				}
				else
				{
					mnuJoinAll.Enabled = true;
					mnuLeaveAll.Enabled = true;
					mnuClearAllObjects.Enabled = true;
				}
			}
		}
		
		/// <summary>
		/// The all-stores replication items are enabled only when the remote list node has at least
		/// one child.
		/// </summary>
		private void mnuRemote_Popup(object sender, EventArgs e)
		{
			if(_remStoresNode.Nodes.Count > 0)
			{
				mnuStartAllRemote.Enabled = true;
				mnuStopAllRemote.Enabled = true;
				mnuSyncAllRemote.Enabled = true;
			}
			else
			{
				mnuStartAllRemote.Enabled = false;
				mnuStopAllRemote.Enabled = false;
				mnuSyncAllRemote.Enabled = false;
			}
		}

		/// <summary>
		/// Sets the site items from the selected remote store's status, then disables start, sync
		/// and stop whenever the local store is not Running; e.g. a Stopped remote store with a
		/// local store that is not running leaves only Test and Remove enabled. Other statuses keep
		/// the previous states before that check.
		/// </summary>
		private void mnuSite_Popup(object sender, EventArgs e)
		{
			if(treeNav.SelectedNode is RemoteStoreNode)
			{
				RemoteStoreNode rs = treeNav.SelectedNode as RemoteStoreNode;

				switch(rs.RemoteStore.Status) 
				{
					case StoreStatus.Running:	//start disabled, sync disabled, stop enabled, test enabled, remove enabled
						mnuStartRemote.Enabled = false;
						mnuSyncRemote.Enabled = false;
						mnuStopRemote.Enabled = true;
						mnuTestRemote.Enabled = true;
						mnuRemoveRemote.Enabled = true;
						break;

					case StoreStatus.Stopped:	//start enabled, sync enabled, stop disabled, test enabled, remove enabled
						mnuStartRemote.Enabled = true;
						mnuSyncRemote.Enabled = true;
						mnuStopRemote.Enabled = false;
						mnuTestRemote.Enabled = true;
						mnuRemoveRemote.Enabled = true;
						break;

					case StoreStatus.Unknown: //start disabled, sync disabled, stop enabled, test disabled, remove disabled
						mnuStartRemote.Enabled = false;
						mnuSyncRemote.Enabled = false;
						mnuStopRemote.Enabled = true;
						mnuTestRemote.Enabled = false;
						mnuRemoveRemote.Enabled = false;
						break;
				}
				if(store.Status != StoreStatus.Running)
				{
					mnuStartRemote.Enabled = false;
					mnuSyncRemote.Enabled = false;
					mnuStopRemote.Enabled = false;					
				}
			}
			else
			{
				mnuStartRemote.Enabled = false;
				mnuSyncRemote.Enabled = false;
				mnuStopRemote.Enabled = false;
				mnuTestRemote.Enabled = false;
				mnuRemoveRemote.Enabled = false;				
			}
		}

		/// <summary>
		/// Populate is enabled only while the remote client configuration is Running; without a
		/// configuration nothing changes.
		/// </summary>
		private void mnuRemoteClient_Popup(object sender, EventArgs e)
		{
			if (_root.RemoteClientConfig != null) 
			{
                if (_root.RemoteClientConfig.Status == StoreStatus.Running) 
				{
					mnuPopulateRemoteClient.Enabled = true;
				} 
				else 
				{
					mnuPopulateRemoteClient.Enabled = false;
				}
			}
		}
		#endregion

		#region Menu Event Handlers
		/// <summary>
		/// Toggles the check, passes it to the store, and either starts a new timer or disposes the
		/// current one; the status panel reports the new state.
		/// </summary>
		private void mnuAutoRefresh_Click(object sender, System.EventArgs e)
		{
			mnuAutoRefresh.Checked = !mnuAutoRefresh.Checked;
			store.AutoRefresh = mnuAutoRefresh.Checked;
			if(mnuAutoRefresh.Checked)
			{
				statusBar1.Tag = autoRefresh;
				statusBar1.Panels[0].Text =  StringResources.STATUS_AUTO_REFRESH_ENABLED;
				timer = new System.Threading.Timer(new TimerCallback(this.OnTimerTick),
					null, new TimeSpan(0, 0, REFRESH_INTERVAL), new TimeSpan(0, 0, REFRESH_INTERVAL));
			}
			else
			{
				if(timer != null)
				{
					timer.Dispose();
					timer = null;
				}
				statusBar1.Tag = autoRefresh;
				statusBar1.Panels[0].Text =  StringResources.STATUS_AUTO_REFRESH_DISABLED;
			}
		}

		/// <summary>
		/// Validation is turned off on the focused control first so that its Validating handler
		/// does not run and block Close.
		/// </summary>
		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			TurnOffValidation();
			this.Close();
		}

		/// <summary>
		/// Clears all objects only after a Yes answer; failures are dispatched rather than thrown.
		/// </summary>
		private void mnuClearAllObjects_Click(object sender, System.EventArgs e)
		{
			DialogResult doIt = MessageBox.Show(StringResources.PROMPT_FOR_CLEAR, 
				StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

			if(doIt == DialogResult.Yes)
			{
				try
				{
					using(new WaitCursorManager(this))
					{
						store.ClearAllObjects();
					}
				}
				catch(Exception ex)
				{
					ExceptionHandler.DispatchException(ex);
				}
			}
		}

		private void mnuTestStore_Click(object sender, EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					store.TestStore();
					MessageBox.Show(StringResources.TEST_STORE_SUCCEEDED, 
						StringResources.MAIN_WINDOW_TITLE, 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Information);
				}
			}
			catch(Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}

		}

		/// <summary>
		/// Starts every host without confirmation, unlike leave-all and restart-all, which ask
		/// first.
		/// </summary>
		private void mnuJoinAll_Click(object sender, System.EventArgs e)
		{
			store.StartAllHosts();
		}

		private void mnuLeaveAll_Click(object sender, System.EventArgs e)
		{
			DialogResult doIt = MessageBox.Show(StringResources.PROMPT_FOR_LEAVE_ALL, 
				StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

			if(doIt == DialogResult.Yes)
			{
				store.StopAllHosts();
			}
		}

		private void mnuRestartAll_Click(object sender, System.EventArgs e)
		{
			DialogResult doIt = MessageBox.Show(StringResources.PROMPT_FOR_RESTART_ALL, 
				StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

			if(doIt == DialogResult.Yes)
			{
				store.RestartAllHosts();
			}
		}

		private void mnuRefreshHostList_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					store.Hosts.Refresh();
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		

		/// <summary>
		/// Bound to F5: the right pane's current tab runs AutoRefresh under a wait cursor.
		/// </summary>
		private void mnuRefreshStoreInfo_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					DetailTab.AutoRefresh();
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		private void mnuJoinLeaveStore_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					HostNode host = treeNav.SelectedNode as HostNode;
					if(host != null)
					{
						if(mnuJoinLeaveStore.Text == StringResources.MNU_LEAVE_STORE)
							host.Host.Stop();
						else
						{
							IPAddress address = host.Host.Address;
							IPAddress loopback = IPAddress.Parse("127.0.0.1");
							if(address.Equals(loopback))
							{
								System.Windows.Forms.MessageBox.Show(
									StringResources.ERR_NO_HOST_INTERFACE_SELECTED,
									StringResources.MAIN_WINDOW_TITLE, 
									MessageBoxButtons.OK, 
									MessageBoxIcon.Information);

								return;
							}
								
							host.Host.Start();
						}
						
					}
				}

			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		/// <summary>
		/// Refreshes the selected host; mnuHost_Popup enables this item only for host nodes, and
		/// any exception is dispatched.
		/// </summary>
		private void mnuRefreshHostInfo_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					HostNode host = treeNav.SelectedNode as HostNode;
					host.Host.Refresh();

				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		private void mnuRestartService_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					HostNode host = treeNav.SelectedNode as HostNode;
					host.Host.RestartService();
				}

			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		/// <summary>
		/// This handler and the three after it act on _root.RemoteStores as a whole, each under a
		/// wait cursor with errors dispatched.
		/// </summary>
		private void mnuRefreshRemoteList_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					_root.RemoteStores.Refresh();
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}
		
		private void mnuStartAllRemote_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					_root.RemoteStores.StartAll();
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		private void mnuSyncAllRemote_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					_root.RemoteStores.SyncAll();
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}
		
		private void mnuStopAllRemote_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					_root.RemoteStores.StopAll();
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		/// <summary>
		/// This handler and the ones after it up to removal act on the selected remote store node
		/// and do nothing when another kind of node is selected.
		/// </summary>
		private void mnuStartRemote_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					RemoteStoreNode remote = treeNav.SelectedNode as RemoteStoreNode;
					if(remote != null)
					{
						remote.RemoteStore.Start();
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		private void mnuSyncRemote_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					RemoteStoreNode remote = treeNav.SelectedNode as RemoteStoreNode;
					if(remote != null)
					{
						remote.RemoteStore.Sync();
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}
		
		private void mnuStopRemote_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					RemoteStoreNode remote = treeNav.SelectedNode as RemoteStoreNode;
					if(remote != null)
					{
						remote.RemoteStore.Stop();
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		private void mnuTestRemote_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					RemoteStoreNode remote = treeNav.SelectedNode as RemoteStoreNode;
					if(remote != null)
					{
						remote.RemoteStore.Test();
						MessageBox.Show(StringResources.TEST_REMOTE_STORE_SUCCEEDED, 
							StringResources.MAIN_WINDOW_TITLE, 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Information);
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		/// <summary>
		/// Removes the remote store from _root.RemoteStores by its name, after the user confirms a
		/// prompt that shows the node's text.
		/// </summary>
		private void mnuRemoveRemote_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					RemoteStoreNode remote = treeNav.SelectedNode as RemoteStoreNode;
					if(remote != null)
					{
						DialogResult userChoice = MessageBox.Show(
							string.Format(StringResources.PROMPT_FOR_REMOVE_REMOTE, remote.Text),
							StringResources.MAIN_WINDOW_TITLE,
							MessageBoxButtons.YesNo,
							MessageBoxIcon.Question);
						if(userChoice == DialogResult.Yes)
						{
							_root.RemoteStores.Remove(remote.RemoteStore.Name);
						}
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}		
		}			

		/// <summary>
		/// Refreshes the client configuration, then its gateway list.
		/// </summary>
		private void mnuRefreshRemoteClient_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					_root.RemoteClientConfig.Refresh();
					_root.RemoteClientConfig.Gateways.Refresh();
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		/// <summary>
		/// Populates the gateways, then refreshes the list so the client view shows the result.
		/// </summary>
		private void mnuPopulateRemoteClient_Click(object sender, System.EventArgs e)
		{
			try
			{
				using(new WaitCursorManager(this))
				{
					_root.RemoteClientConfig.Gateways.Populate();
					_root.RemoteClientConfig.Gateways.Refresh();
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			AboutBox about = new AboutBox();
			about.ShowDialog(this);
		}

		/// <summary>
		/// If HelpPath throws because the file cannot be opened, or the help viewer fails, the
		/// error text is shown in a dialog.
		/// </summary>
		private void mnuHelpContents_Click(object sender, System.EventArgs e)
		{
			try
			{
				Help.ShowHelp(this, HelpPath);
			}
			catch(Exception oops)
			{
				MessageBox.Show(
					string.Format(StringResources.ERR_CANT_LAUNCH_HELP, oops.Message),
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
			}
		}

		private void mnuHelpIndex_Click(object sender, System.EventArgs e)
		{
			try
			{
				Help.ShowHelpIndex(this, HelpPath);
			}
			catch(Exception oops)
			{
				MessageBox.Show(
					string.Format(StringResources.ERR_CANT_LAUNCH_HELP, oops.Message),
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Builds the path next to the executable and opens and closes the file once; a missing or
		/// unreadable file makes this getter throw, which the help handlers catch.
		/// </summary>
		private string HelpPath
		{
			get
			{
				// look for the help file in the exe directory
				string helpPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), "sydavan_help.chm");
				using(System.IO.File.OpenRead(helpPath))
				{}
				return helpPath;
			}
		}

		#endregion

		#region Window Message Hook
		/// <summary>
		/// A close from the title bar or system menu arrives as WM_SYSCOMMAND with SC_CLOSE;
		/// validation is turned off before the base handler processes the message and closes the
		/// form.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			if(m.Msg == WM_SYSCOMMAND && (int)m.WParam == SC_CLOSE)
			{
				TurnOffValidation();
			}
			base.WndProc(ref m);
		}
		#endregion

		#region Validation Help
		/// <summary>
		/// Clears CausesValidation on the control with keyboard focus and on its container, so that
		/// leaving them during close triggers no validation; does nothing when focus is not on a
		/// Windows Forms control.
		/// </summary>
		private static void TurnOffValidation()
		{
			Control focus = GetFocusedControl();
			if(focus != null)
			{
				focus.CausesValidation = false;
				Control container = focus.GetContainerControl() as Control;
				if(container != null)
				{
					container.CausesValidation = false;
				}
			}
		}

		/// <summary>
		/// Uses the Win32 GetFocus call, which returns the focused window of the calling thread's
		/// message queue, and maps that handle to a Control; FromHandle yields null for handles
		/// that no Windows Forms control owns.
		/// </summary>
		private static Control GetFocusedControl()
		{
			Control FocussedControl = null; // Returned value is null if no control found.
			// Get the handle to the UI thread's Focused window.
			IntPtr focusHwnd = GetFocus();
			// If call is successful.
			if (focusHwnd != IntPtr.Zero)
			{
				// Gets a C# Control object that may be a
				// constituent of this process.
				FocussedControl = Control.FromHandle(focusHwnd);
			}
			return FocussedControl;
		}

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr GetFocus();

		#endregion

        /// <summary>
        /// Keeps the remote store list node in step with the license: when licensed and absent, it
        /// is inserted at index 1, after the local store node, and the Remote and Site menus are
        /// shown; when unlicensed and present, it is removed and disposed and the menus are hidden.
        /// In the other two cases nothing changes, so repeated calls leave the tree as it is.
        /// </summary>
        public void CheckForGeoServerLicense()
        {
            if (_root.IsGeosLicensed && _remStoresNode == null)
            {
                _remStoresNode = new Sydavan.Console.TreeNodes.RemoteListNode(_root, treeNav);
                treeNav.Nodes.Insert(1, _remStoresNode);
                _remStoresNode.Expand();
                mnuRemote.Visible = true;
                mnuSite.Visible = true;
            }
            else if (!_root.IsGeosLicensed && _remStoresNode != null)
            {
                _remStoresNode.Remove();
                _remStoresNode.Dispose();
                _remStoresNode = null;
                mnuRemote.Visible = false;
                mnuSite.Visible = false;
            }
        }
	}
}
