/*
 * Shows one cluster host in four tabs: live status with Join, Leave, Restart and Refresh; editable
 * network and startup settings with Apply and Cancel; read-only licensing values; and a rolling
 * chart of the host's statistics. Host events subscribed in OnCreateControl call RefreshTabs,
 * which updates only the visible tab. The configuration controls are reloaded only while Apply is
 * disabled, so the user's pending edits are never overwritten. Apply copies the edited fields onto
 * an updatable copy of the host, checks each one, asks to confirm when a restart is needed, then
 * commits. A timer runs while this view is selected and appends samples to a DataTable bound to
 * the chart.
 */
using System;
using System.Drawing;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using Sydavan;
using Sydavan.AgentMgt;
using Sydavan.ClientMgt;
using Sydavan.Console;
using Sydavan.Console.Performance;

namespace Sydavan.Console.UserControls
{
	/// <summary>
	/// Detail tab showing the status, configuration, licensing and chart of a host.
	/// </summary>
	public class HostDetail : DetailTab
	{
		private System.Windows.Forms.TabControl tabHostDetail;
		private System.Windows.Forms.TabPage pageHostStatus;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label lblStatusVal;
		private System.Windows.Forms.GroupBox grpStats;
		private System.Windows.Forms.Label lblDeletesVal;
		private System.Windows.Forms.Label lblUpdatesVal;
		private System.Windows.Forms.Label lblReadsVal;
		private System.Windows.Forms.Label lblCreatesVal;
		private System.Windows.Forms.Label lblMemVal;
		private System.Windows.Forms.Label lblNumObjsVal;
		private System.Windows.Forms.Label lblNumObjs;
		private System.Windows.Forms.Label lblMem;
		private System.Windows.Forms.Label lblCreates;
		private System.Windows.Forms.Label lblReads;
		private System.Windows.Forms.Label lblUpdates;
		private System.Windows.Forms.Label lblDeletes;
		private System.Windows.Forms.Label lblMaxMem;
		private System.Windows.Forms.Label lblServerPort;
		private System.Windows.Forms.Label lblNetInterface;
		private System.Windows.Forms.Label lblSubnetMask;
		private System.Windows.Forms.Label lblLicenseKey;
		private System.Windows.Forms.RadioButton rbActivateManually;
		private System.Windows.Forms.RadioButton rbActivateOnStart;
		private System.Windows.Forms.Label lblManagementPort;
		private NumericTextBox txtMaxMem;
		private System.Windows.Forms.ComboBox cbNetInterface;
		private System.Windows.Forms.TextBox txtLicenseKey;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnJoin;
		private System.Windows.Forms.Button btnLeave;
		private System.Windows.Forms.Button btnRefresh;
		private System.Windows.Forms.Button btnRefreshConfig;
		private System.Windows.Forms.Label lblMulticastIP;
		private IPAddressBox ipMulticastAddress;
		private IPAddressBox ipSubnetMask;
		private System.Windows.Forms.Panel pnlSettings;
		private IPPortTextBox txtServerPort;
		private IPPortTextBox txtManagementPort;
		private System.Windows.Forms.Button btnRestart;
		private System.Windows.Forms.GroupBox gbStateServerService;
		private System.Windows.Forms.GroupBox gbActivationControl;
		private System.Windows.Forms.GroupBox gbAutoJoin;
		private System.Windows.Forms.Label lblGatewayIP;
		private Sydavan.Console.UserControls.IPPortTextBox txtGwPort;
		private IPAddressBox ipGatewayAddress;
		private System.Windows.Forms.GroupBox grpGeoServer;
		private System.Windows.Forms.TabPage pageHostConfig;
		private System.Windows.Forms.Label lblGatewayPort;
		private System.Windows.Forms.ComboBox cbGatewayBehavior;
		private System.Windows.Forms.Label lblGatewayConfig;
		private System.Windows.Forms.TabPage pageHostLicense;
		private System.Windows.Forms.Label lblServerVersion;
		private System.Windows.Forms.Label lblServerVersionVal;
		private System.Windows.Forms.GroupBox grpLicensing;
		private System.Windows.Forms.Label lblGeoLicensed;
		private System.Windows.Forms.Label lblGeoLicensedVal;
		private System.Windows.Forms.Label lblLicenseExpiration;
		private System.Windows.Forms.Label lblLicenseExpirationVal;
		private System.Windows.Forms.Label lblMaintenanceExpiration;
		private System.Windows.Forms.Label lblMaintenanceExpirationVal;
		private System.Windows.Forms.Label lblLicensed;
		private System.Windows.Forms.Label lblLicensedVal;
		private System.Windows.Forms.Label lblMaxHosts;
		private System.Windows.Forms.Label lblMaxHostsVal;
		private System.Windows.Forms.Label lblIntPort;
		private IPPortTextBox txtIntPort;
		private System.Windows.Forms.Label lblMaxRemCli;
		private System.Windows.Forms.Label lblMaxRemCliVal;
		private System.Windows.Forms.Label lblGridEdition;
		private System.Windows.Forms.Label lblGridEditionVal;
		private System.Windows.Forms.Label lblLargeMultiproc;
		private System.Windows.Forms.Label lblLargeMultiprocVal;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabPage pageHostChart;
        private CheckBox checkBoxUpdateRate;
        private CheckBox checkBoxCreateRate;
        private CheckBox checkBoxMemory;
        private CheckBox checkBoxNumObjects;
        private CheckBox checkBoxDeleteRate;
        private CheckBox checkBoxReadRate;
        private Panel panel1;
        private Label lblChartDelete;
        private Label lblChartUpdate;
        private Label lblChartRead;
        private Label lblChartCreate;
        private Label lblChartMemory;
        private Label lblChartNumObj;
        private Panel panel2;
        private Dundas.Charting.WinControl.Chart chart1;
        private Label lblManagementPack;
        private Label lblManagementPackVal;
        private System.Windows.Forms.Timer timer1;

		// The tab page selected last, shared by all host detail views.
		private static int _selectedTabPage;

		/// <summary>
		/// Host shown by this view. Event subscriptions, refreshes and the base values that Apply
		/// compares against all go through this object.
		/// </summary>
		private IHost _host;
		/// <summary>
		/// True while UpdateConfigTab writes host values into the controls. Control_Changed then
		/// ignores the change events this raises; without the flag, every reload would enable Apply
		/// and Cancel.
		/// </summary>
		private bool _loading;
		/// <summary>
		/// Set by Apply when the chosen interface differs from the host's current one.
		/// OnHostUnavailable then stays silent, because the old host object is expected to
		/// disappear once its address changes.
		/// </summary>
		private bool _changingIPAddress;
		/// <summary>
		/// Gates redrawing in timer1_Tick. OnSelected sets it true and OnUnselected sets it false,
		/// so samples are still collected while nothing is drawn.
		/// </summary>
		private bool _paintChart;
		/// <summary>
		/// Built lazily by SeriesConfigMap; use the property, not this field.
		/// </summary>
		private Dictionary<string, DataSeriesConfig> _seriesConfigMap;
		/// <summary>
		/// Built lazily by ChartDataSource: one double column per series and
		/// ChartUtilities.LengthOfRecordHistory rows.
		/// </summary>
		private DataTable _chartDataSource;
		/// <summary>
		/// Stays true until the first RefreshTabs. OnSelected uses it to force a first load when
		/// selecting the view raises no tab-change event.
		/// </summary>
		private bool _notRefreshed = true;

		/// <summary>
		/// HostDetail constructor
		/// </summary>
		public HostDetail(IHost host) 
		{
			// Must run first, because every following line touches designer-created controls.
			InitializeComponent();

			_host = host;

            ReScale();

			// Set the currently selected tab
			tabHostDetail.SelectedIndex = _selectedTabPage;
			// Attached after the saved index is restored, so restoring it does not call
			// RefreshTabs while the object is still being built.
			tabHostDetail.SelectedIndexChanged += new EventHandler(tabHostDetail_SelectedIndexChanged);

            _notRefreshed = true;

			// Replaces the designer's placeholder texts so no sample values appear before the
			// configuration is loaded.
			lblMaintenanceExpirationVal.Text = string.Empty;
			lblLicenseExpirationVal.Text = string.Empty;
			lblLicensedVal.Text = string.Empty;
			lblMaxHostsVal.Text = string.Empty;
			lblServerVersionVal.Text = string.Empty;

			// Update the "Host Status" and "Host Config" tabs.
            UpdateStatus(host);

            // Set up the chart.
            ChartUtilities.InitializeDataBind(chart1, ChartDataSource, SeriesConfigMap);

            // Overrides the 2000 ms interval set in InitializeComponent.
            timer1.Interval = ChartUtilities.TimerInterval;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// A delegate built from the same method and target compares equal to the one added
				// in OnCreateControl, so these lines remove those handlers. OnHandleDestroyed may
				// already have removed them; removing again finds nothing to remove.
				_host.HostStatusChanged -= new HostChangedEventHandler(RefreshTabs);
				_host.HostParametersChanged -= new HostChangedEventHandler(RefreshTabs);
				_host.HostStatisticsChanged -= new HostChangedEventHandler(UpdateStatistics);
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			Dundas.Charting.WinControl.ChartArea chartArea1 = new Dundas.Charting.WinControl.ChartArea();
			Dundas.Charting.WinControl.Legend legend1 = new Dundas.Charting.WinControl.Legend();
			Dundas.Charting.WinControl.Title title1 = new Dundas.Charting.WinControl.Title();
			tabHostDetail = new TabControl();
			pageHostStatus = new TabPage();
			gbStateServerService = new GroupBox();
			btnRestart = new Button();
			gbActivationControl = new GroupBox();
			btnJoin = new Button();
			btnLeave = new Button();
			btnRefresh = new Button();
			grpStats = new GroupBox();
			lblNumObjs = new Label();
			lblNumObjsVal = new Label();
			lblMem = new Label();
			lblMemVal = new Label();
			lblCreates = new Label();
			lblCreatesVal = new Label();
			lblReads = new Label();
			lblReadsVal = new Label();
			lblUpdates = new Label();
			lblUpdatesVal = new Label();
			lblDeletes = new Label();
			lblDeletesVal = new Label();
			lblStatusVal = new Label();
			lblStatus = new Label();
			pageHostConfig = new TabPage();
			grpGeoServer = new GroupBox();
			lblGatewayConfig = new Label();
			cbGatewayBehavior = new ComboBox();
			lblGatewayPort = new Label();
			txtGwPort = new IPPortTextBox();
			ipGatewayAddress = new IPAddressBox();
			lblGatewayIP = new Label();
			pnlSettings = new Panel();
			lblIntPort = new Label();
			txtIntPort = new IPPortTextBox();
			lblLicenseKey = new Label();
			txtLicenseKey = new TextBox();
			lblNetInterface = new Label();
			cbNetInterface = new ComboBox();
			lblSubnetMask = new Label();
			ipSubnetMask = new IPAddressBox();
			lblMulticastIP = new Label();
			ipMulticastAddress = new IPAddressBox();
			lblManagementPort = new Label();
			txtManagementPort = new IPPortTextBox();
			lblServerPort = new Label();
			txtServerPort = new IPPortTextBox();
			lblMaxMem = new Label();
			txtMaxMem = new NumericTextBox();
			gbAutoJoin = new GroupBox();
			rbActivateManually = new RadioButton();
			rbActivateOnStart = new RadioButton();
			btnRefreshConfig = new Button();
			btnCancel = new Button();
			btnApply = new Button();
			pageHostLicense = new TabPage();
			lblServerVersion = new Label();
			lblServerVersionVal = new Label();
			grpLicensing = new GroupBox();
			lblGridEdition = new Label();
			lblGridEditionVal = new Label();
			lblLargeMultiproc = new Label();
			lblLargeMultiprocVal = new Label();
			lblMaxRemCli = new Label();
			lblMaxRemCliVal = new Label();
			lblGeoLicensed = new Label();
			lblGeoLicensedVal = new Label();
			lblLicenseExpiration = new Label();
			lblLicenseExpirationVal = new Label();
			lblMaintenanceExpiration = new Label();
			lblMaintenanceExpirationVal = new Label();
			lblLicensed = new Label();
			lblLicensedVal = new Label();
			lblMaxHosts = new Label();
			lblMaxHostsVal = new Label();
			pageHostChart = new TabPage();
			panel2 = new Panel();
			chart1 = new Dundas.Charting.WinControl.Chart();
			panel1 = new Panel();
			lblChartDelete = new Label();
			lblChartUpdate = new Label();
			lblChartRead = new Label();
			lblChartCreate = new Label();
			lblChartMemory = new Label();
			lblChartNumObj = new Label();
			checkBoxNumObjects = new CheckBox();
			checkBoxDeleteRate = new CheckBox();
			checkBoxMemory = new CheckBox();
			checkBoxUpdateRate = new CheckBox();
			checkBoxReadRate = new CheckBox();
			checkBoxCreateRate = new CheckBox();
			timer1 = new System.Windows.Forms.Timer(components);
			lblManagementPack = new Label();
			lblManagementPackVal = new Label();
			tabHostDetail.SuspendLayout();
			pageHostStatus.SuspendLayout();
			gbStateServerService.SuspendLayout();
			gbActivationControl.SuspendLayout();
			grpStats.SuspendLayout();
			pageHostConfig.SuspendLayout();
			grpGeoServer.SuspendLayout();
			pnlSettings.SuspendLayout();
			gbAutoJoin.SuspendLayout();
			pageHostLicense.SuspendLayout();
			grpLicensing.SuspendLayout();
			pageHostChart.SuspendLayout();
			panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(chart1)).BeginInit();
			panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabHostDetail
			// 
			tabHostDetail.CausesValidation = false;
			tabHostDetail.Controls.Add(pageHostStatus);
			tabHostDetail.Controls.Add(pageHostConfig);
			tabHostDetail.Controls.Add(pageHostLicense);
			tabHostDetail.Controls.Add(pageHostChart);
			tabHostDetail.Dock = DockStyle.Fill;
			tabHostDetail.Location = new Point(0, 0);
			tabHostDetail.Name = "tabHostDetail";
			tabHostDetail.SelectedIndex = 0;
			tabHostDetail.Size = new Size(600, 434);
			tabHostDetail.TabIndex = 0;
			tabHostDetail.Enter += new EventHandler(tabHostDetail_Enter);
			// 
			// pageHostStatus
			// 
			pageHostStatus.Controls.Add(gbStateServerService);
			pageHostStatus.Controls.Add(gbActivationControl);
			pageHostStatus.Controls.Add(btnRefresh);
			pageHostStatus.Controls.Add(grpStats);
			pageHostStatus.Controls.Add(lblStatusVal);
			pageHostStatus.Controls.Add(lblStatus);
			pageHostStatus.Location = new Point(4, 22);
			pageHostStatus.Name = "pageHostStatus";
			pageHostStatus.Size = new Size(592, 408);
			pageHostStatus.TabIndex = 0;
			pageHostStatus.Text = "Host Status";
			pageHostStatus.UseVisualStyleBackColor = true;
			// 
			// gbStateServerService
			// 
			gbStateServerService.Controls.Add(btnRestart);
			gbStateServerService.Location = new Point(16, 128);
			gbStateServerService.Name = "gbStateServerService";
			gbStateServerService.Size = new Size(200, 64);
			gbStateServerService.TabIndex = 9;
			gbStateServerService.TabStop = false;
			gbStateServerService.Text = "Service Control";
			// 
			// btnRestart
			// 
			btnRestart.Location = new Point(16, 24);
			btnRestart.Name = "btnRestart";
			btnRestart.Size = new Size(75, 28);
			btnRestart.TabIndex = 3;
			btnRestart.Text = "Restart";
			btnRestart.Click += new EventHandler(btnRestart_Click);
			// 
			// gbActivationControl
			// 
			gbActivationControl.Controls.Add(btnJoin);
			gbActivationControl.Controls.Add(btnLeave);
			gbActivationControl.Location = new Point(16, 48);
			gbActivationControl.Name = "gbActivationControl";
			gbActivationControl.Size = new Size(200, 72);
			gbActivationControl.TabIndex = 8;
			gbActivationControl.TabStop = false;
			gbActivationControl.Text = "Activation Control";
			// 
			// btnJoin
			// 
			btnJoin.Location = new Point(16, 24);
			btnJoin.Name = "btnJoin";
			btnJoin.Size = new Size(75, 28);
			btnJoin.TabIndex = 1;
			btnJoin.Text = "Join";
			btnJoin.Click += new EventHandler(btnJoin_Click);
			// 
			// btnLeave
			// 
			btnLeave.Location = new Point(112, 24);
			btnLeave.Name = "btnLeave";
			btnLeave.Size = new Size(75, 28);
			btnLeave.TabIndex = 2;
			btnLeave.Text = "Leave";
			btnLeave.Click += new EventHandler(btnLeave_Click);
			// 
			// btnRefresh
			// 
			btnRefresh.Location = new Point(16, 368);
			btnRefresh.Name = "btnRefresh";
			btnRefresh.Size = new Size(75, 28);
			btnRefresh.TabIndex = 4;
			btnRefresh.Text = "Refresh";
			btnRefresh.Click += new EventHandler(btnRefresh_Click);
			// 
			// grpStats
			// 
			grpStats.Controls.Add(lblNumObjs);
			grpStats.Controls.Add(lblNumObjsVal);
			grpStats.Controls.Add(lblMem);
			grpStats.Controls.Add(lblMemVal);
			grpStats.Controls.Add(lblCreates);
			grpStats.Controls.Add(lblCreatesVal);
			grpStats.Controls.Add(lblReads);
			grpStats.Controls.Add(lblReadsVal);
			grpStats.Controls.Add(lblUpdates);
			grpStats.Controls.Add(lblUpdatesVal);
			grpStats.Controls.Add(lblDeletes);
			grpStats.Controls.Add(lblDeletesVal);
			grpStats.Location = new Point(16, 200);
			grpStats.Name = "grpStats";
			grpStats.Size = new Size(200, 154);
			grpStats.TabIndex = 7;
			grpStats.TabStop = false;
			grpStats.Text = " Statistics ";
			// 
			// lblNumObjs
			// 
			lblNumObjs.Location = new Point(16, 24);
			lblNumObjs.Name = "lblNumObjs";
			lblNumObjs.Size = new Size(84, 16);
			lblNumObjs.TabIndex = 0;
			lblNumObjs.Text = "# Objects:";
			// 
			// lblNumObjsVal
			// 
			lblNumObjsVal.Location = new Point(112, 24);
			lblNumObjsVal.Name = "lblNumObjsVal";
			lblNumObjsVal.Size = new Size(72, 16);
			lblNumObjsVal.TabIndex = 6;
			lblNumObjsVal.Text = "555,555,555";
			// 
			// lblMem
			// 
			lblMem.Location = new Point(16, 44);
			lblMem.Name = "lblMem";
			lblMem.Size = new Size(84, 16);
			lblMem.TabIndex = 1;
			lblMem.Text = "Memory (KB):";
			// 
			// lblMemVal
			// 
			lblMemVal.Location = new Point(112, 44);
			lblMemVal.Name = "lblMemVal";
			lblMemVal.Size = new Size(72, 16);
			lblMemVal.TabIndex = 7;
			lblMemVal.Text = "4096";
			// 
			// lblCreates
			// 
			lblCreates.Location = new Point(16, 64);
			lblCreates.Name = "lblCreates";
			lblCreates.Size = new Size(84, 16);
			lblCreates.TabIndex = 2;
			lblCreates.Text = "Creates/sec:";
			// 
			// lblCreatesVal
			// 
			lblCreatesVal.Location = new Point(112, 64);
			lblCreatesVal.Name = "lblCreatesVal";
			lblCreatesVal.Size = new Size(72, 16);
			lblCreatesVal.TabIndex = 8;
			lblCreatesVal.Text = "100,000";
			// 
			// lblReads
			// 
			lblReads.Location = new Point(16, 84);
			lblReads.Name = "lblReads";
			lblReads.Size = new Size(84, 16);
			lblReads.TabIndex = 3;
			lblReads.Text = "Reads/sec:";
			// 
			// lblReadsVal
			// 
			lblReadsVal.Location = new Point(112, 84);
			lblReadsVal.Name = "lblReadsVal";
			lblReadsVal.Size = new Size(72, 16);
			lblReadsVal.TabIndex = 9;
			lblReadsVal.Text = "100,000";
			// 
			// lblUpdates
			// 
			lblUpdates.Location = new Point(16, 104);
			lblUpdates.Name = "lblUpdates";
			lblUpdates.Size = new Size(84, 16);
			lblUpdates.TabIndex = 4;
			lblUpdates.Text = "Updates/sec:";
			// 
			// lblUpdatesVal
			// 
			lblUpdatesVal.Location = new Point(112, 104);
			lblUpdatesVal.Name = "lblUpdatesVal";
			lblUpdatesVal.Size = new Size(72, 16);
			lblUpdatesVal.TabIndex = 10;
			lblUpdatesVal.Text = "100,000";
			// 
			// lblDeletes
			// 
			lblDeletes.Location = new Point(16, 124);
			lblDeletes.Name = "lblDeletes";
			lblDeletes.Size = new Size(84, 16);
			lblDeletes.TabIndex = 5;
			lblDeletes.Text = "Deletes/sec:";
			// 
			// lblDeletesVal
			// 
			lblDeletesVal.Location = new Point(112, 124);
			lblDeletesVal.Name = "lblDeletesVal";
			lblDeletesVal.Size = new Size(72, 16);
			lblDeletesVal.TabIndex = 11;
			lblDeletesVal.Text = "100,000";
			// 
			// lblStatusVal
			// 
			lblStatusVal.Location = new Point(72, 16);
			lblStatusVal.Name = "lblStatusVal";
			lblStatusVal.Size = new Size(144, 14);
			lblStatusVal.TabIndex = 1;
			// 
			// lblStatus
			// 
			lblStatus.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			lblStatus.Location = new Point(16, 16);
			lblStatus.Name = "lblStatus";
			lblStatus.Size = new Size(42, 14);
			lblStatus.TabIndex = 0;
			lblStatus.Text = "Status:";
			// 
			// pageHostConfig
			// 
			pageHostConfig.Controls.Add(grpGeoServer);
			pageHostConfig.Controls.Add(pnlSettings);
			pageHostConfig.Controls.Add(btnRefreshConfig);
			pageHostConfig.Controls.Add(btnCancel);
			pageHostConfig.Controls.Add(btnApply);
			pageHostConfig.Location = new Point(4, 22);
			pageHostConfig.Name = "pageHostConfig";
			pageHostConfig.Size = new Size(592, 408);
			pageHostConfig.TabIndex = 1;
			pageHostConfig.Text = "Host Configuration";
			pageHostConfig.UseVisualStyleBackColor = true;
			// 
			// grpGeoServer
			// 
			grpGeoServer.Controls.Add(lblGatewayConfig);
			grpGeoServer.Controls.Add(cbGatewayBehavior);
			grpGeoServer.Controls.Add(lblGatewayPort);
			grpGeoServer.Controls.Add(txtGwPort);
			grpGeoServer.Controls.Add(ipGatewayAddress);
			grpGeoServer.Controls.Add(lblGatewayIP);
			grpGeoServer.Location = new Point(24, 248);
			grpGeoServer.Name = "grpGeoServer";
			grpGeoServer.Size = new Size(280, 96);
			grpGeoServer.TabIndex = 1;
			grpGeoServer.TabStop = false;
			grpGeoServer.Text = " Gateway Information ";
			// 
			// lblGatewayConfig
			// 
			lblGatewayConfig.Location = new Point(16, 19);
			lblGatewayConfig.Name = "lblGatewayConfig";
			lblGatewayConfig.Size = new Size(112, 20);
			lblGatewayConfig.TabIndex = 0;
			lblGatewayConfig.Text = "Gateway Behavior:";
			lblGatewayConfig.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// cbGatewayBehavior
			// 
			cbGatewayBehavior.DropDownStyle = ComboBoxStyle.DropDownList;
			cbGatewayBehavior.Items.AddRange(new object[] {
				"Track host IP address",
				"Use static IP address",
				"Disable gateway"});
			cbGatewayBehavior.Location = new Point(128, 16);
			cbGatewayBehavior.Name = "cbGatewayBehavior";
			cbGatewayBehavior.Size = new Size(144, 21);
			cbGatewayBehavior.TabIndex = 1;
			cbGatewayBehavior.SelectedIndexChanged += new EventHandler(cbGatewayBehavior_SelectedIndexChanged);
			// 
			// lblGatewayPort
			// 
			lblGatewayPort.Location = new Point(16, 64);
			lblGatewayPort.Name = "lblGatewayPort";
			lblGatewayPort.Size = new Size(96, 20);
			lblGatewayPort.TabIndex = 4;
			lblGatewayPort.Text = "Gateway Port:";
			// 
			// txtGwPort
			// 
			txtGwPort.Location = new Point(128, 64);
			txtGwPort.MaxLength = 5;
			txtGwPort.MaxValue = 65535;
			txtGwPort.MinValue = 1;
			txtGwPort.Name = "txtGwPort";
			txtGwPort.Size = new Size(48, 20);
			txtGwPort.TabIndex = 5;
			txtGwPort.TextAlign = HorizontalAlignment.Right;
			txtGwPort.TextChanged += new EventHandler(Control_Changed);
			// 
			// ipGatewayAddress
			// 
			ipGatewayAddress.AllZerosErrResourceName = "ERR_INVALID_IP_ADDRESS";
			ipGatewayAddress.Location = new Point(128, 40);
			ipGatewayAddress.Name = "ipGatewayAddress";
			ipGatewayAddress.Size = new Size(140, 20);
			ipGatewayAddress.TabIndex = 3;
			ipGatewayAddress.ValidationErrResourceName = "ERR_INVALID_IP_ADDRESS";
			// 
			// lblGatewayIP
			// 
			lblGatewayIP.Location = new Point(16, 40);
			lblGatewayIP.Name = "lblGatewayIP";
			lblGatewayIP.Size = new Size(96, 20);
			lblGatewayIP.TabIndex = 2;
			lblGatewayIP.Text = "Gateway IP:";
			lblGatewayIP.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// pnlSettings
			// 
			pnlSettings.Controls.Add(lblIntPort);
			pnlSettings.Controls.Add(txtIntPort);
			pnlSettings.Controls.Add(lblLicenseKey);
			pnlSettings.Controls.Add(txtLicenseKey);
			pnlSettings.Controls.Add(lblNetInterface);
			pnlSettings.Controls.Add(cbNetInterface);
			pnlSettings.Controls.Add(lblSubnetMask);
			pnlSettings.Controls.Add(ipSubnetMask);
			pnlSettings.Controls.Add(lblMulticastIP);
			pnlSettings.Controls.Add(ipMulticastAddress);
			pnlSettings.Controls.Add(lblManagementPort);
			pnlSettings.Controls.Add(txtManagementPort);
			pnlSettings.Controls.Add(lblServerPort);
			pnlSettings.Controls.Add(txtServerPort);
			pnlSettings.Controls.Add(lblMaxMem);
			pnlSettings.Controls.Add(txtMaxMem);
			pnlSettings.Controls.Add(gbAutoJoin);
			pnlSettings.Location = new Point(8, 16);
			pnlSettings.Name = "pnlSettings";
			pnlSettings.Size = new Size(312, 240);
			pnlSettings.TabIndex = 0;
			// 
			// lblIntPort
			// 
			lblIntPort.Location = new Point(16, 152);
			lblIntPort.Name = "lblIntPort";
			lblIntPort.Size = new Size(112, 20);
			lblIntPort.TabIndex = 12;
			lblIntPort.Text = "Interconnect Port:";
			lblIntPort.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// txtIntPort
			// 
			txtIntPort.Location = new Point(144, 152);
			txtIntPort.MaxLength = 5;
			txtIntPort.MaxValue = 65535;
			txtIntPort.MinValue = 1;
			txtIntPort.Name = "txtIntPort";
			txtIntPort.Size = new Size(48, 20);
			txtIntPort.TabIndex = 13;
			txtIntPort.TextAlign = HorizontalAlignment.Right;
			txtIntPort.TextChanged += new EventHandler(Control_Changed);
			// 
			// lblLicenseKey
			// 
			lblLicenseKey.Location = new Point(16, 8);
			lblLicenseKey.Name = "lblLicenseKey";
			lblLicenseKey.Size = new Size(112, 20);
			lblLicenseKey.TabIndex = 0;
			lblLicenseKey.Text = "License Key:";
			lblLicenseKey.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// txtLicenseKey
			// 
			txtLicenseKey.Location = new Point(144, 8);
			txtLicenseKey.Name = "txtLicenseKey";
			txtLicenseKey.Size = new Size(152, 20);
			txtLicenseKey.TabIndex = 1;
			txtLicenseKey.TextChanged += new EventHandler(Control_Changed);
			// 
			// lblNetInterface
			// 
			lblNetInterface.Location = new Point(16, 32);
			lblNetInterface.Name = "lblNetInterface";
			lblNetInterface.Size = new Size(112, 21);
			lblNetInterface.TabIndex = 2;
			lblNetInterface.Text = "Net Interface:";
			lblNetInterface.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// cbNetInterface
			// 
			cbNetInterface.DropDownStyle = ComboBoxStyle.DropDownList;
			cbNetInterface.Location = new Point(144, 32);
			cbNetInterface.Name = "cbNetInterface";
			cbNetInterface.Size = new Size(152, 21);
			cbNetInterface.TabIndex = 3;
			cbNetInterface.SelectedIndexChanged += new EventHandler(Control_Changed);
			cbNetInterface.TextChanged += new EventHandler(Control_Changed);
			// 
			// lblSubnetMask
			// 
			lblSubnetMask.Location = new Point(16, 57);
			lblSubnetMask.Name = "lblSubnetMask";
			lblSubnetMask.Size = new Size(112, 20);
			lblSubnetMask.TabIndex = 4;
			lblSubnetMask.Text = "Subnet Mask:";
			lblSubnetMask.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// ipSubnetMask
			// 
			ipSubnetMask.AllZerosErrResourceName = "ERR_SUBMASK_ALL_ZEROS";
			ipSubnetMask.ForceImmediateValidation = true;
			ipSubnetMask.Location = new Point(144, 57);
			ipSubnetMask.Name = "ipSubnetMask";
			ipSubnetMask.Size = new Size(152, 20);
			ipSubnetMask.TabIndex = 5;
			ipSubnetMask.ValidationErrResourceName = "ERR_INVALID_SUBNET";
			ipSubnetMask.TextChanged += new EventHandler(Control_Changed);
			// 
			// lblMulticastIP
			// 
			lblMulticastIP.Location = new Point(16, 81);
			lblMulticastIP.Name = "lblMulticastIP";
			lblMulticastIP.Size = new Size(112, 20);
			lblMulticastIP.TabIndex = 6;
			lblMulticastIP.Text = "Multicast IP:";
			lblMulticastIP.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// ipMulticastAddress
			// 
			ipMulticastAddress.AllZerosErrResourceName = "ERR_DISCOVERY_IP_ALL_ZEROS";
			ipMulticastAddress.ForceImmediateValidation = true;
			ipMulticastAddress.Location = new Point(144, 81);
			ipMulticastAddress.Name = "ipMulticastAddress";
			ipMulticastAddress.Size = new Size(152, 20);
			ipMulticastAddress.TabIndex = 7;
			ipMulticastAddress.ValidationErrResourceName = "ERR_INVALID_IP_ADDRESS";
			ipMulticastAddress.TextChanged += new EventHandler(Control_Changed);
			// 
			// lblManagementPort
			// 
			lblManagementPort.Location = new Point(16, 105);
			lblManagementPort.Name = "lblManagementPort";
			lblManagementPort.Size = new Size(112, 20);
			lblManagementPort.TabIndex = 8;
			lblManagementPort.Text = "Management Port:";
			lblManagementPort.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// txtManagementPort
			// 
			txtManagementPort.Location = new Point(144, 105);
			txtManagementPort.MaxLength = 5;
			txtManagementPort.MaxValue = 65535;
			txtManagementPort.MinValue = 1;
			txtManagementPort.Name = "txtManagementPort";
			txtManagementPort.Size = new Size(48, 20);
			txtManagementPort.TabIndex = 9;
			txtManagementPort.TextAlign = HorizontalAlignment.Right;
			txtManagementPort.TextChanged += new EventHandler(Control_Changed);
			// 
			// lblServerPort
			// 
			lblServerPort.Location = new Point(16, 129);
			lblServerPort.Name = "lblServerPort";
			lblServerPort.Size = new Size(112, 20);
			lblServerPort.TabIndex = 10;
			lblServerPort.Text = "Server Port:";
			lblServerPort.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// txtServerPort
			// 
			txtServerPort.Location = new Point(144, 129);
			txtServerPort.MaxLength = 5;
			txtServerPort.MaxValue = 65535;
			txtServerPort.MinValue = 1;
			txtServerPort.Name = "txtServerPort";
			txtServerPort.Size = new Size(48, 20);
			txtServerPort.TabIndex = 11;
			txtServerPort.TextAlign = HorizontalAlignment.Right;
			txtServerPort.TextChanged += new EventHandler(Control_Changed);
			// 
			// lblMaxMem
			// 
			lblMaxMem.Enabled = false;
			lblMaxMem.Location = new Point(200, 104);
			lblMaxMem.Name = "lblMaxMem";
			lblMaxMem.Size = new Size(112, 20);
			lblMaxMem.TabIndex = 14;
			lblMaxMem.Text = "Max Memory (MB):";
			lblMaxMem.TextAlign = ContentAlignment.MiddleLeft;
			lblMaxMem.Visible = false;
			// 
			// txtMaxMem
			// 
			txtMaxMem.Enabled = false;
			txtMaxMem.Location = new Point(232, 128);
			txtMaxMem.MaxLength = 4;
			txtMaxMem.MaxValue = 4096;
			txtMaxMem.MinValue = 1;
			txtMaxMem.Name = "txtMaxMem";
			txtMaxMem.Size = new Size(48, 20);
			txtMaxMem.TabIndex = 15;
			txtMaxMem.TextAlign = HorizontalAlignment.Right;
			txtMaxMem.Visible = false;
			txtMaxMem.TextChanged += new EventHandler(Control_Changed);
			txtMaxMem.ValueOutOfRange += new ValueOutOfRangeHandler(txtMaxMem_ValueOutOfRange);
			// 
			// gbAutoJoin
			// 
			gbAutoJoin.Controls.Add(rbActivateManually);
			gbAutoJoin.Controls.Add(rbActivateOnStart);
			gbAutoJoin.Location = new Point(16, 184);
			gbAutoJoin.Name = "gbAutoJoin";
			gbAutoJoin.Size = new Size(280, 44);
			gbAutoJoin.TabIndex = 16;
			gbAutoJoin.TabStop = false;
			gbAutoJoin.Text = "Activation Behavior at Service Startup";
			// 
			// rbActivateManually
			// 
			rbActivateManually.Location = new Point(152, 17);
			rbActivateManually.Name = "rbActivateManually";
			rbActivateManually.Size = new Size(120, 20);
			rbActivateManually.TabIndex = 1;
			rbActivateManually.Text = "Join Manually";
			rbActivateManually.CheckedChanged += new EventHandler(Control_Changed);
			// 
			// rbActivateOnStart
			// 
			rbActivateOnStart.Location = new Point(24, 17);
			rbActivateOnStart.Name = "rbActivateOnStart";
			rbActivateOnStart.Size = new Size(120, 20);
			rbActivateOnStart.TabIndex = 0;
			rbActivateOnStart.Text = "Join on Start";
			rbActivateOnStart.CheckedChanged += new EventHandler(Control_Changed);
			// 
			// btnRefreshConfig
			// 
			btnRefreshConfig.CausesValidation = false;
			btnRefreshConfig.Location = new Point(216, 352);
			btnRefreshConfig.Name = "btnRefreshConfig";
			btnRefreshConfig.Size = new Size(80, 28);
			btnRefreshConfig.TabIndex = 4;
			btnRefreshConfig.Text = "Refresh";
			btnRefreshConfig.Click += new EventHandler(btnRefreshConfig_Click);
			// 
			// btnCancel
			// 
			btnCancel.CausesValidation = false;
			btnCancel.Enabled = false;
			btnCancel.Location = new Point(120, 352);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(80, 28);
			btnCancel.TabIndex = 3;
			btnCancel.Text = "Cancel";
			btnCancel.Click += new EventHandler(btnCancel_Click);
			// 
			// btnApply
			// 
			btnApply.Enabled = false;
			btnApply.Location = new Point(24, 352);
			btnApply.Name = "btnApply";
			btnApply.Size = new Size(80, 28);
			btnApply.TabIndex = 2;
			btnApply.Text = "Apply";
			btnApply.Click += new EventHandler(btnApply_Click);
			// 
			// pageHostLicense
			// 
			pageHostLicense.Controls.Add(lblServerVersion);
			pageHostLicense.Controls.Add(lblServerVersionVal);
			pageHostLicense.Controls.Add(grpLicensing);
			pageHostLicense.Location = new Point(4, 22);
			pageHostLicense.Name = "pageHostLicense";
			pageHostLicense.Size = new Size(592, 408);
			pageHostLicense.TabIndex = 2;
			pageHostLicense.Text = "Host Licensing";
			pageHostLicense.UseVisualStyleBackColor = true;
			// 
			// lblServerVersion
			// 
			lblServerVersion.Location = new Point(32, 224);
			lblServerVersion.Name = "lblServerVersion";
			lblServerVersion.Size = new Size(124, 16);
			lblServerVersion.TabIndex = 9;
			lblServerVersion.Text = "Server Version:";
			// 
			// lblServerVersionVal
			// 
			lblServerVersionVal.Location = new Point(168, 224);
			lblServerVersionVal.Name = "lblServerVersionVal";
			lblServerVersionVal.Size = new Size(74, 16);
			lblServerVersionVal.TabIndex = 10;
			lblServerVersionVal.Text = "1.6.6";
			// 
			// grpLicensing
			// 
			grpLicensing.Controls.Add(lblManagementPack);
			grpLicensing.Controls.Add(lblManagementPackVal);
			grpLicensing.Controls.Add(lblGridEdition);
			grpLicensing.Controls.Add(lblGridEditionVal);
			grpLicensing.Controls.Add(lblLargeMultiproc);
			grpLicensing.Controls.Add(lblLargeMultiprocVal);
			grpLicensing.Controls.Add(lblMaxRemCli);
			grpLicensing.Controls.Add(lblMaxRemCliVal);
			grpLicensing.Controls.Add(lblGeoLicensed);
			grpLicensing.Controls.Add(lblGeoLicensedVal);
			grpLicensing.Controls.Add(lblLicenseExpiration);
			grpLicensing.Controls.Add(lblLicenseExpirationVal);
			grpLicensing.Controls.Add(lblMaintenanceExpiration);
			grpLicensing.Controls.Add(lblMaintenanceExpirationVal);
			grpLicensing.Controls.Add(lblLicensed);
			grpLicensing.Controls.Add(lblLicensedVal);
			grpLicensing.Controls.Add(lblMaxHosts);
			grpLicensing.Controls.Add(lblMaxHostsVal);
			grpLicensing.Location = new Point(16, 16);
			grpLicensing.Name = "grpLicensing";
			grpLicensing.Size = new Size(320, 196);
			grpLicensing.TabIndex = 8;
			grpLicensing.TabStop = false;
			grpLicensing.Text = " Licensing ";
			// 
			// lblGridEdition
			// 
			lblGridEdition.Location = new Point(16, 156);
			lblGridEdition.Name = "lblGridEdition";
			lblGridEdition.Size = new Size(144, 16);
			lblGridEdition.TabIndex = 14;
			lblGridEdition.Text = "Grid Computing Edition:";
			// 
			// lblGridEditionVal
			// 
			lblGridEditionVal.Location = new Point(168, 156);
			lblGridEditionVal.Name = "lblGridEditionVal";
			lblGridEditionVal.Size = new Size(114, 16);
			lblGridEditionVal.TabIndex = 15;
			lblGridEditionVal.Text = "Disabled";
			// 
			// lblLargeMultiproc
			// 
			lblLargeMultiproc.Location = new Point(16, 137);
			lblLargeMultiproc.Name = "lblLargeMultiproc";
			lblLargeMultiproc.Size = new Size(144, 16);
			lblLargeMultiproc.TabIndex = 12;
			lblLargeMultiproc.Text = "Large Multiproc Support:";
			// 
			// lblLargeMultiprocVal
			// 
			lblLargeMultiprocVal.Location = new Point(168, 137);
			lblLargeMultiprocVal.Name = "lblLargeMultiprocVal";
			lblLargeMultiprocVal.Size = new Size(114, 16);
			lblLargeMultiprocVal.TabIndex = 13;
			lblLargeMultiprocVal.Text = "Disabled";
			// 
			// lblMaxRemCli
			// 
			lblMaxRemCli.Location = new Point(16, 118);
			lblMaxRemCli.Name = "lblMaxRemCli";
			lblMaxRemCli.Size = new Size(124, 16);
			lblMaxRemCli.TabIndex = 10;
			lblMaxRemCli.Text = "Max # Remote Clients:";
			// 
			// lblMaxRemCliVal
			// 
			lblMaxRemCliVal.Location = new Point(168, 118);
			lblMaxRemCliVal.Name = "lblMaxRemCliVal";
			lblMaxRemCliVal.Size = new Size(114, 16);
			lblMaxRemCliVal.TabIndex = 11;
			lblMaxRemCliVal.Text = "32";
			// 
			// lblGeoLicensed
			// 
			lblGeoLicensed.Location = new Point(16, 80);
			lblGeoLicensed.Name = "lblGeoLicensed";
			lblGeoLicensed.Size = new Size(124, 16);
			lblGeoLicensed.TabIndex = 8;
			lblGeoLicensed.Text = "GeoServer License:";
			// 
			// lblGeoLicensedVal
			// 
			lblGeoLicensedVal.Location = new Point(168, 80);
			lblGeoLicensedVal.Name = "lblGeoLicensedVal";
			lblGeoLicensedVal.Size = new Size(74, 16);
			lblGeoLicensedVal.TabIndex = 9;
			lblGeoLicensedVal.Text = "N/A";
			// 
			// lblLicenseExpiration
			// 
			lblLicenseExpiration.Location = new Point(16, 23);
			lblLicenseExpiration.Name = "lblLicenseExpiration";
			lblLicenseExpiration.Size = new Size(124, 16);
			lblLicenseExpiration.TabIndex = 0;
			lblLicenseExpiration.Text = "License Expiration:";
			// 
			// lblLicenseExpirationVal
			// 
			lblLicenseExpirationVal.Location = new Point(168, 23);
			lblLicenseExpirationVal.Name = "lblLicenseExpirationVal";
			lblLicenseExpirationVal.Size = new Size(74, 16);
			lblLicenseExpirationVal.TabIndex = 1;
			lblLicenseExpirationVal.Text = "12-22-2002";
			// 
			// lblMaintenanceExpiration
			// 
			lblMaintenanceExpiration.Location = new Point(16, 42);
			lblMaintenanceExpiration.Name = "lblMaintenanceExpiration";
			lblMaintenanceExpiration.Size = new Size(124, 16);
			lblMaintenanceExpiration.TabIndex = 2;
			lblMaintenanceExpiration.Text = "Maint. Expiration Date:";
			// 
			// lblMaintenanceExpirationVal
			// 
			lblMaintenanceExpirationVal.Location = new Point(168, 42);
			lblMaintenanceExpirationVal.Name = "lblMaintenanceExpirationVal";
			lblMaintenanceExpirationVal.Size = new Size(74, 16);
			lblMaintenanceExpirationVal.TabIndex = 3;
			lblMaintenanceExpirationVal.Text = "12-22-2002";
			// 
			// lblLicensed
			// 
			lblLicensed.Location = new Point(16, 61);
			lblLicensed.Name = "lblLicensed";
			lblLicensed.Size = new Size(124, 16);
			lblLicensed.TabIndex = 4;
			lblLicensed.Text = "Licensed Version:";
			// 
			// lblLicensedVal
			// 
			lblLicensedVal.Location = new Point(168, 61);
			lblLicensedVal.Name = "lblLicensedVal";
			lblLicensedVal.Size = new Size(74, 16);
			lblLicensedVal.TabIndex = 5;
			lblLicensedVal.Text = "1.5.5";
			// 
			// lblMaxHosts
			// 
			lblMaxHosts.Location = new Point(16, 99);
			lblMaxHosts.Name = "lblMaxHosts";
			lblMaxHosts.Size = new Size(124, 16);
			lblMaxHosts.TabIndex = 6;
			lblMaxHosts.Text = "Max # Hosts:";
			// 
			// lblMaxHostsVal
			// 
			lblMaxHostsVal.Location = new Point(168, 99);
			lblMaxHostsVal.Name = "lblMaxHostsVal";
			lblMaxHostsVal.Size = new Size(114, 16);
			lblMaxHostsVal.TabIndex = 7;
			lblMaxHostsVal.Text = "32";
			// 
			// pageHostChart
			// 
			pageHostChart.Controls.Add(panel2);
			pageHostChart.Controls.Add(panel1);
			pageHostChart.Location = new Point(4, 22);
			pageHostChart.Name = "pageHostChart";
			pageHostChart.Size = new Size(592, 408);
			pageHostChart.TabIndex = 3;
			pageHostChart.Text = "Host Chart";
			pageHostChart.UseVisualStyleBackColor = true;
			// 
			// panel2
			// 
			panel2.Controls.Add(chart1);
			panel2.Dock = DockStyle.Fill;
			panel2.Location = new Point(0, 0);
			panel2.Name = "panel2";
			panel2.Size = new Size(592, 327);
			panel2.TabIndex = 10;
			// 
			// chart1
			// 
			chart1.AlwaysRecreateHotregions = true;
			chart1.AntiAliasing = Dundas.Charting.WinControl.AntiAliasing.Text;
			chart1.BorderLineColor = Color.Black;
			chart1.BorderSkin.FrameBackGradientEndColor = Color.White;
			chartArea1.AxisX.MajorTickMark.Style = Dundas.Charting.WinControl.TickMarkStyle.None;
			chartArea1.AxisX.Margin = false;
			chartArea1.BackColor = Color.Silver;
			chartArea1.BorderStyle = Dundas.Charting.WinControl.ChartDashStyle.Solid;
			chartArea1.Name = "Default";
			chart1.ChartAreas.Add(chartArea1);
			chart1.Dock = DockStyle.Fill;
			legend1.BackColor = Color.White;
			legend1.BorderColor = Color.Black;
			legend1.Docking = Dundas.Charting.WinControl.LegendDocking.Bottom;
			legend1.Enabled = false;
			legend1.Name = "Default";
			chart1.Legends.Add(legend1);
			chart1.Location = new Point(0, 0);
			chart1.Name = "chart1";
			chart1.Palette = Dundas.Charting.WinControl.ChartColorPalette.Excel;
			chart1.Size = new Size(592, 327);
			chart1.TabIndex = 2;
			chart1.Text = "chart1";
			title1.Name = "Title1";
			chart1.Titles.Add(title1);
			// 
			// panel1
			// 
			panel1.Controls.Add(lblChartDelete);
			panel1.Controls.Add(lblChartUpdate);
			panel1.Controls.Add(lblChartRead);
			panel1.Controls.Add(lblChartCreate);
			panel1.Controls.Add(lblChartMemory);
			panel1.Controls.Add(lblChartNumObj);
			panel1.Controls.Add(checkBoxNumObjects);
			panel1.Controls.Add(checkBoxDeleteRate);
			panel1.Controls.Add(checkBoxMemory);
			panel1.Controls.Add(checkBoxUpdateRate);
			panel1.Controls.Add(checkBoxReadRate);
			panel1.Controls.Add(checkBoxCreateRate);
			panel1.Dock = DockStyle.Bottom;
			panel1.Location = new Point(0, 327);
			panel1.Name = "panel1";
			panel1.Size = new Size(592, 81);
			panel1.TabIndex = 9;
			panel1.Paint += new PaintEventHandler(OnPaint);
			// 
			// lblChartDelete
			// 
			lblChartDelete.AutoSize = true;
			lblChartDelete.Location = new Point(522, 55);
			lblChartDelete.Name = "lblChartDelete";
			lblChartDelete.Size = new Size(13, 13);
			lblChartDelete.TabIndex = 14;
			lblChartDelete.Text = "0";
			// 
			// lblChartUpdate
			// 
			lblChartUpdate.AutoSize = true;
			lblChartUpdate.Location = new Point(522, 18);
			lblChartUpdate.Name = "lblChartUpdate";
			lblChartUpdate.Size = new Size(13, 13);
			lblChartUpdate.TabIndex = 13;
			lblChartUpdate.Text = "0";
			// 
			// lblChartRead
			// 
			lblChartRead.AutoSize = true;
			lblChartRead.Location = new Point(332, 55);
			lblChartRead.Name = "lblChartRead";
			lblChartRead.Size = new Size(13, 13);
			lblChartRead.TabIndex = 12;
			lblChartRead.Text = "0";
			// 
			// lblChartCreate
			// 
			lblChartCreate.AutoSize = true;
			lblChartCreate.Location = new Point(332, 18);
			lblChartCreate.Name = "lblChartCreate";
			lblChartCreate.Size = new Size(13, 13);
			lblChartCreate.TabIndex = 11;
			lblChartCreate.Text = "0";
			// 
			// lblChartMemory
			// 
			lblChartMemory.AutoSize = true;
			lblChartMemory.Location = new Point(155, 55);
			lblChartMemory.Name = "lblChartMemory";
			lblChartMemory.Size = new Size(13, 13);
			lblChartMemory.TabIndex = 10;
			lblChartMemory.Text = "0";
			// 
			// lblChartNumObj
			// 
			lblChartNumObj.AutoSize = true;
			lblChartNumObj.Location = new Point(155, 18);
			lblChartNumObj.Name = "lblChartNumObj";
			lblChartNumObj.Size = new Size(13, 13);
			lblChartNumObj.TabIndex = 9;
			lblChartNumObj.Text = "0";
			// 
			// checkBoxNumObjects
			// 
			checkBoxNumObjects.AutoSize = true;
			checkBoxNumObjects.BackColor = Color.Transparent;
			checkBoxNumObjects.Location = new Point(13, 16);
			checkBoxNumObjects.Name = "checkBoxNumObjects";
			checkBoxNumObjects.Size = new Size(117, 17);
			checkBoxNumObjects.TabIndex = 7;
			checkBoxNumObjects.Text = "Number of Objects:";
			checkBoxNumObjects.UseVisualStyleBackColor = false;
			checkBoxNumObjects.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
			// 
			// checkBoxDeleteRate
			// 
			checkBoxDeleteRate.AutoSize = true;
			checkBoxDeleteRate.BackColor = Color.Transparent;
			checkBoxDeleteRate.Checked = true;
			checkBoxDeleteRate.CheckState = CheckState.Checked;
			checkBoxDeleteRate.Location = new Point(404, 53);
			checkBoxDeleteRate.Name = "checkBoxDeleteRate";
			checkBoxDeleteRate.Size = new Size(87, 17);
			checkBoxDeleteRate.TabIndex = 6;
			checkBoxDeleteRate.Text = "Deletes/sec:";
			checkBoxDeleteRate.UseVisualStyleBackColor = false;
			checkBoxDeleteRate.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
			// 
			// checkBoxMemory
			// 
			checkBoxMemory.AutoSize = true;
			checkBoxMemory.BackColor = Color.Transparent;
			checkBoxMemory.Location = new Point(13, 53);
			checkBoxMemory.Name = "checkBoxMemory";
			checkBoxMemory.Size = new Size(89, 17);
			checkBoxMemory.TabIndex = 8;
			checkBoxMemory.Text = "Memory (KB):";
			checkBoxMemory.UseVisualStyleBackColor = false;
			checkBoxMemory.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
			// 
			// checkBoxUpdateRate
			// 
			checkBoxUpdateRate.AutoSize = true;
			checkBoxUpdateRate.BackColor = Color.Transparent;
			checkBoxUpdateRate.Checked = true;
			checkBoxUpdateRate.CheckState = CheckState.Checked;
			checkBoxUpdateRate.Location = new Point(404, 16);
			checkBoxUpdateRate.Name = "checkBoxUpdateRate";
			checkBoxUpdateRate.Size = new Size(91, 17);
			checkBoxUpdateRate.TabIndex = 4;
			checkBoxUpdateRate.Text = "Updates/sec:";
			checkBoxUpdateRate.UseVisualStyleBackColor = false;
			checkBoxUpdateRate.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
			// 
			// checkBoxReadRate
			// 
			checkBoxReadRate.AutoSize = true;
			checkBoxReadRate.BackColor = Color.Transparent;
			checkBoxReadRate.Checked = true;
			checkBoxReadRate.CheckState = CheckState.Checked;
			checkBoxReadRate.Location = new Point(216, 53);
			checkBoxReadRate.Name = "checkBoxReadRate";
			checkBoxReadRate.Size = new Size(82, 17);
			checkBoxReadRate.TabIndex = 5;
			checkBoxReadRate.Text = "Reads/sec:";
			checkBoxReadRate.UseVisualStyleBackColor = false;
			checkBoxReadRate.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
			// 
			// checkBoxCreateRate
			// 
			checkBoxCreateRate.AutoSize = true;
			checkBoxCreateRate.BackColor = Color.Transparent;
			checkBoxCreateRate.Checked = true;
			checkBoxCreateRate.CheckState = CheckState.Checked;
			checkBoxCreateRate.Location = new Point(216, 16);
			checkBoxCreateRate.Name = "checkBoxCreateRate";
			checkBoxCreateRate.Size = new Size(87, 17);
			checkBoxCreateRate.TabIndex = 3;
			checkBoxCreateRate.Text = "Creates/sec:";
			checkBoxCreateRate.UseVisualStyleBackColor = false;
			checkBoxCreateRate.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
			// 
			// timer1
			// 
			timer1.Interval = 2000;
			timer1.Tick += new EventHandler(timer1_Tick);
			// 
			// lblManagementPack
			// 
			lblManagementPack.Location = new Point(16, 175);
			lblManagementPack.Name = "lblManagementPack";
			lblManagementPack.Size = new Size(144, 16);
			lblManagementPack.TabIndex = 16;
			lblManagementPack.Text = "Management Pack:";
			// 
			// lblManagementPackVal
			// 
			lblManagementPackVal.Location = new Point(168, 175);
			lblManagementPackVal.Name = "lblManagementPackVal";
			lblManagementPackVal.Size = new Size(114, 16);
			lblManagementPackVal.TabIndex = 17;
			lblManagementPackVal.Text = "Disabled";
			// 
			// HostDetail
			// 
			this.Controls.Add(tabHostDetail);
			this.Name = "HostDetail";
			this.Size = new Size(600, 434);
			tabHostDetail.ResumeLayout(false);
			pageHostStatus.ResumeLayout(false);
			gbStateServerService.ResumeLayout(false);
			gbActivationControl.ResumeLayout(false);
			grpStats.ResumeLayout(false);
			pageHostConfig.ResumeLayout(false);
			grpGeoServer.ResumeLayout(false);
			grpGeoServer.PerformLayout();
			pnlSettings.ResumeLayout(false);
			pnlSettings.PerformLayout();
			gbAutoJoin.ResumeLayout(false);
			pageHostLicense.ResumeLayout(false);
			grpLicensing.ResumeLayout(false);
			pageHostChart.ResumeLayout(false);
			panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(chart1)).EndInit();
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Read by timer1_Tick to decide whether to redraw; toggled by OnSelected and OnUnselected.
		/// </summary>
		public bool PaintChart
		{
			get { return _paintChart; }
			set { _paintChart = value; }
		}

		/// <summary>
		/// Each key is both a chart series name and a DataTable column name. Each entry ties a
		/// series to its colour, its Statistics label on the status tab, its value label under the
		/// chart and its visibility check box.
		/// </summary>
		private Dictionary<string, DataSeriesConfig> SeriesConfigMap
		{
			get
			{
				if (_seriesConfigMap == null)
				{
					_seriesConfigMap = new Dictionary<string, DataSeriesConfig>();
					_seriesConfigMap.Add("Number of Objects", new DataSeriesConfig("Number of Objects", Color.Purple, false, lblNumObjsVal, lblChartNumObj, checkBoxNumObjects));
					_seriesConfigMap.Add("Memory (KB)", new DataSeriesConfig("Memory (KB)", Color.OrangeRed, false, lblMemVal, lblChartMemory, checkBoxMemory));
					_seriesConfigMap.Add("Creates/sec", new DataSeriesConfig("Creates/sec", Color.Green, true, lblCreatesVal, lblChartCreate, checkBoxCreateRate));
					_seriesConfigMap.Add("Reads/sec", new DataSeriesConfig("Reads/sec", Color.Navy, true, lblReadsVal, lblChartRead, checkBoxReadRate));
					_seriesConfigMap.Add("Updates/sec", new DataSeriesConfig("Updates/sec", Color.RoyalBlue, true, lblUpdatesVal, lblChartUpdate, checkBoxUpdateRate));
					_seriesConfigMap.Add("Deletes/sec", new DataSeriesConfig("Deletes/sec", Color.Turquoise, true, lblDeletesVal, lblChartDelete, checkBoxDeleteRate));
				}
				return _seriesConfigMap;
			}
		}

		/// <summary>
		/// Columns come from the series map keys, so the table and the chart series always share
		/// names. Built on first use, which happens in the constructor's InitializeDataBind call.
		/// </summary>
		private DataTable ChartDataSource
		{
			get
			{
				if (_chartDataSource == null)
				{
					_chartDataSource = new DataTable();
					foreach (string seriesName in SeriesConfigMap.Keys)
					{
						_chartDataSource.Columns.Add(seriesName, typeof(double));
					}
					// Runs after the field is assigned, so the ChartDataSource reads inside
					// InitializeChartData return this table and do not rebuild it.
					InitializeChartData();
				}
				return _chartDataSource;
			}
		}

		// Fill the chart history with zeroes.
		private void InitializeChartData()
		{
			// Clear removes the rows but keeps the columns. With a history length of 60, for
			// example, this leaves 60 rows of six zeroes, so the chart always spans the full
			// history window.
			ChartDataSource.Clear();
			for (int i = 0; i < ChartUtilities.LengthOfRecordHistory; i++)
			{
				DataRow row = ChartDataSource.NewRow();
				foreach (string seriesName in SeriesConfigMap.Keys)
				{
					row[seriesName] = 0;
				}
				ChartDataSource.Rows.Add(row);
			}
		}

		/// <summary>
		/// Saves the index in the static field so the next host opened in this view starts on the
		/// same tab. It then loads the newly shown tab.
		/// </summary>
		private void tabHostDetail_SelectedIndexChanged(object sender, EventArgs e)
		{
			_selectedTabPage = tabHostDetail.SelectedIndex;
			RefreshTabs(_host);
		}

		public override void OnUnselected()
		{
            // Stops drawing and sampling while another view is shown.
            PaintChart = false;

            timer1.Enabled = false;
		}

		public override void OnSelected()
		{
            // Zeroes the history each time the view is selected, so samples from an earlier visit
            // are not joined to new ones.
            InitializeChartData();

            PaintChart = true;

            timer1.Enabled = true;

			// Re-enable the Refresh button on the Configuration tab.
			btnRefreshConfig.Enabled = true;

			// Asks for fresh data; the host's change events then update the tabs through
			// RefreshTabs.
			_host.Refresh();

			// Another host's view may have changed the shared index since this one was last shown;
			// switch to that tab so every host opens on the same tab.
			if (_selectedTabPage != tabHostDetail.SelectedIndex)
			{
				tabHostDetail.SelectedIndex = _selectedTabPage;
				RefreshTabs(_host);
			}
            else
            {
                // On first display the index already matches, so no SelectedIndexChanged fires;
                // without this the tabs would keep the designer's placeholder values.
                if (_notRefreshed)
                    RefreshTabs(_host);
            }
		}

        public void SelectConfigTab()
        {
            // Index 1 is the Host Configuration page. Setting the index raises
            // SelectedIndexChanged, which saves the index and loads the page.
            tabHostDetail.SelectedIndex = 1;
        }

		public override void AutoRefresh()
		{
			// Get most recent info about this host.
			// Ignore exceptions that would show up when refreshing
			// this tab right before the host leaves a cluster.
			try
			{
			    // Hosts in Unknown status are not refreshed. Any exception from Refresh is
			    // discarded, so a periodic refresh never shows an error.
			    if (_host.Status != HostStatus.Unknown)
    				_host.Refresh();
			}
			catch
			{
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			// Subscribes only once the control exists, so events cannot reach a control without a
			// window; status and parameter changes redraw the visible tab, statistics changes only
			// update the numbers.
			_host.HostStatusChanged += new HostChangedEventHandler(RefreshTabs);
			_host.HostParametersChanged += new HostChangedEventHandler(RefreshTabs);
			_host.HostStatisticsChanged += new HostChangedEventHandler(UpdateStatistics);
		}
	
		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Unsubscribes when the window goes away so the host object does not keep this control
			// alive or call into a destroyed control.
			_host.HostStatusChanged -= new HostChangedEventHandler(RefreshTabs);
			_host.HostParametersChanged -= new HostChangedEventHandler(RefreshTabs);
			_host.HostStatisticsChanged -= new HostChangedEventHandler(UpdateStatistics);

			base.OnHandleDestroyed (e);
		}

		private void RefreshTabs(IHost host)
		{
            // Any refresh, even one that changes no controls, counts as the first load for
            // OnSelected.
            _notRefreshed = false;

			// Tab 0 is status, tab 3 is the chart and also updates the status labels, and tabs 1
			// and 2 both go through UpdateConfigTab. The last branch is skipped while Apply is
			// enabled so unsaved edits stay in place.
			if (tabHostDetail.SelectedIndex == 0)
			{
				UpdateStatusTab(host);
			}
            else if (tabHostDetail.SelectedIndex == 3)
            {
                UpdateStatusTab(host);

                // Recomputes the axis range before rebinding so the current rows fit the chart.
                ChartUtilities.SetChartRange(chart1);
                chart1.DataBind();
            }
			else if (!btnApply.Enabled) 
			{
                UpdateConfigTab(host);
			}
		}

        private void UpdateStatusTab(IHost host)
        {
            // Display latest status info
            UpdateStatus(host);
        }

		/// <summary>
		/// Join is enabled only for NotActive and Leave only for Active. Every other listed status
		/// disables both. A status not listed here leaves the label and buttons as they were.
		/// </summary>
		private void UpdateStatus(IHost host)
		{
			switch (host.Status) 
			{
				case HostStatus.Active:
					lblStatusVal.Text = "Active";
					btnLeave.Enabled = true;
					btnJoin.Enabled = false;
					break;
				case HostStatus.NotActive:
					lblStatusVal.Text = "Inactive";
					btnLeave.Enabled = false;
					btnJoin.Enabled = true;
					break;
				case HostStatus.Isolated:
					lblStatusVal.Text = "Isolated";
					btnLeave.Enabled = false;
					btnJoin.Enabled = false;
					break;
				case HostStatus.Joining:
					lblStatusVal.Text = "Joining";
					btnLeave.Enabled = false;
					btnJoin.Enabled = false;
					break;
				case HostStatus.Leaving:
					lblStatusVal.Text = "Leaving";
					btnLeave.Enabled = false;
					btnJoin.Enabled = false;
					break;
				case HostStatus.Unknown:
					lblStatusVal.Text = "Unknown";
					btnLeave.Enabled = false;
					btnJoin.Enabled = false;
					break;
				case HostStatus.ActiveNotReady:
					lblStatusVal.Text = "Active (Not Ready)";
					btnLeave.Enabled = false;
					btnJoin.Enabled = false;
					break;
			}

			// Display latest stats
			UpdateStatistics(host);
		}

		/// <summary>
		/// Unknown status shows "n/a" in all six labels. Otherwise the numbers are written with
		/// plain ToString, without the thousands separators of the designer placeholders.
		/// </summary>
		private void UpdateStatistics(IHost host)
		{
			if (host.Status == HostStatus.Unknown) 
			{
				lblNumObjsVal.Text = "n/a";
				lblMemVal.Text = "n/a";
				lblCreatesVal.Text = "n/a";
				lblReadsVal.Text = "n/a";
				lblUpdatesVal.Text = "n/a";
				lblDeletesVal.Text = "n/a";
			}
			else 
			{
				lblNumObjsVal.Text = _host.ObjectCount.ToString();
				lblMemVal.Text = _host.ObjectMemoryKBytes.ToString();
				lblCreatesVal.Text = _host.CreatesPerSecond.ToString();
				lblReadsVal.Text = _host.ReadsPerSecond.ToString();
				lblUpdatesVal.Text = _host.UpdatesPerSecond.ToString();
				lblDeletesVal.Text = _host.DeletesPerSecond.ToString();
			}
		}

		private void UpdateConfigTab(IHost host)
		{
			// If we don't have network address info, refresh host so we can get it.
			if (host.Interfaces.Length == 0 && host.Status != HostStatus.Unknown) 
			{
				// A host with no known interfaces cannot fill the interface list, so it is
				// refreshed first. A failed refresh is ignored and the page loads with what is
				// known.
				try 
				{
					host.Refresh();
				}
				catch 
				{
				}
			}

			// If there's no info on the host, disable 'update-able' user controls.
			// Otherwise, enable 'update-able' user controls.
			if (host.Status == HostStatus.Unknown) 
			{
				// Unknown status: the editable areas are disabled and the licensing labels are
				// blanked, so no old values remain visible.
				pnlSettings.Enabled = false;
				grpLicensing.Enabled = false;
				grpGeoServer.Enabled = false;
				btnApply.Enabled = false;
				btnCancel.Enabled = false;
				btnRefresh.Enabled = true;

				lblMaintenanceExpirationVal.Text = string.Empty;
				lblLicenseExpirationVal.Text = string.Empty;
				lblLicensedVal.Text = string.Empty;
				lblGeoLicensedVal.Text = string.Empty;
				lblMaxHostsVal.Text = string.Empty;
				lblMaxRemCliVal.Text = string.Empty;
				lblLargeMultiprocVal.Text = string.Empty;
				lblGridEditionVal.Text = string.Empty;
				lblManagementPackVal.Text = string.Empty;
			}
			else
			{
				// Known status: the group boxes are re-enabled, and UpdateEditableControls then
				// decides which fields inside them can be edited.
				pnlSettings.Enabled = true;
				grpLicensing.Enabled = true;
				grpGeoServer.Enabled = true;

				// Don't need to be disabling controls, don't want to fire events
				// that will mess up the 'apply' and 'cancel' buttons (change status).
				_loading = true; 

				// Display latest configuration info
				txtLicenseKey.Text = host.LicenseKey;
				// May show a warning and leave the list unchanged if no interface matches (see
				// PopulateNetInterfaceDropdown).
				PopulateNetInterfaceDropdown(host);
				ipSubnetMask.Value = host.SubnetMask;
				ipMulticastAddress.Value = host.MulticastIP;
				txtManagementPort.Text = host.ManagementPort.ToString();
				txtServerPort.Text = host.ServerPort.ToString();
				txtIntPort.Text = host.InterconnectPort.ToString();
				txtMaxMem.Text = host.MaxStoreMemory.ToString();
				rbActivateOnStart.Checked = host.AutoJoin;
				rbActivateManually.Checked = !host.AutoJoin;

				// Display GeoServer licensing info
				if (host.GeoServerLicensed)
					lblGeoLicensedVal.Text = "Enabled";
				else
					lblGeoLicensedVal.Text = "Disabled";

				if (host.GatewayAddress == null)
				{
					cbGatewayBehavior.SelectedIndex = 2;
				}
				else
				{
					if (host.GatewayAddress.Equals(IPAddress.Parse("255.255.255.255")))
					{
						cbGatewayBehavior.SelectedIndex = 0;
						ipGatewayAddress.Value = _host.Address;
					}
					else
					{
						cbGatewayBehavior.SelectedIndex = 1;
						ipGatewayAddress.Value = host.GatewayAddress;
					}

					// The port is loaded only when a gateway is set; for a disabled gateway the
					// handler call below clears the port box.
					txtGwPort.Value = (int)host.GatewayPort;
				}
					
				// Called directly so the gateway fields are enabled to match the new index; its
				// Control_Changed call does nothing because _loading is still true.
				cbGatewayBehavior_SelectedIndexChanged(null, null);

				// Display maintenance, license, and max host number
				try 
				{
					// Format prints month-day-year without leading zeros. A NullDateException
					// means no date is set and a resource text is shown; any other failure warns
					// the user and blanks the label.
					lblMaintenanceExpirationVal.Text = host.MaintenanceExpirationDate.ToString("M-d-yyyy");
				}
				catch (NullDateException) 
				{
					lblMaintenanceExpirationVal.Text = StringResources.NO_MAINTENANCE_EXPIRATION;
				}
				catch 
				{
					// the format of maintenance expiration date is invalid.
					MessageBox.Show(StringResources.ERR_BAD_MAINTENANCE_EXPIRATION_DATE, 
						StringResources.MAIN_WINDOW_TITLE, 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Warning);
					lblMaintenanceExpirationVal.Text = string.Empty;
				}

				try 
				{
					lblLicenseExpirationVal.Text = host.LicenseExpirationDate.ToString("M-d-yyyy");
				}
				catch (NullDateException) 
				{
					lblLicenseExpirationVal.Text = StringResources.NO_LICENSE_EXPIRATION;
				}
				catch 
				{
					//  the format of license expiration date is invalid.
					MessageBox.Show(StringResources.ERR_BAD_LICENSE_EXPIRATION_DATE, 
						StringResources.MAIN_WINDOW_TITLE, 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Warning);
					lblLicenseExpirationVal.Text = string.Empty;
				}

				// Only the exact value 64 is shown as "(as licensed)"; any other limit is shown as
				// a number.
				lblLicensedVal.Text = host.LicensedVersion.ToString();
				// We don't distinguish between the larger license types in the interface.
				// Instead, we'll just omit the number of hosts when they have an
				// unlimited number of hosts, and show the number of hosts when the
				// limit is anything other than unlimited.
				if (host.MaxLicensedHost == 64)
					lblMaxHostsVal.Text = "(as licensed)";
				else
					lblMaxHostsVal.Text = host.MaxLicensedHost.ToString();

				// Only the exact value 100000 is shown as "(as licensed)"; any other number is
				// printed.
				if (host.MaxLicensedRemCli == 100000)
					lblMaxRemCliVal.Text = "(as licensed)";
				else
					lblMaxRemCliVal.Text = host.MaxLicensedRemCli.ToString();

				if (host.LargeMultiProcLicensed)
					lblLargeMultiprocVal.Text = "Enabled";
				else
					lblLargeMultiprocVal.Text = "Disabled";

				if (host.GridComputingLicensed)
					lblGridEditionVal.Text = "Enabled";
				else
					lblGridEditionVal.Text = "Disabled";

				if (host.ManagementPackEnabled)
					lblManagementPackVal.Text = "Enabled";
				else
					lblManagementPackVal.Text = "Disabled";

				// The server version label is filled only here, so it stays blank until a
				// configuration load succeeds.
				lblServerVersionVal.Text = host.ServerVersion.ToString();

				// Restore 'update-able' controls by status.
				UpdateEditableControls(host.Status);

				// Done loading - changes from here on were made by the user.
				_loading = false;
			}
		}

		/// <summary>
		/// Restore 'update-able' controls by status
		/// </summary>
		/// <remarks>
		/// Don't enable when Apply button is visible to user - tell user no changes allowed
		/// till current changes are cleared.
		/// 
		/// Network settings are editable only while the host is not active.
		/// </remarks>
		private void UpdateEditableControls(HostStatus status)
		{
			// don't enable when Apply button is visible to user - tell user no changes allowed
			// till current changes are cleared.
			if (btnApply.Enabled)
				return;

			// Only a NotActive host allows network, port and license changes, which matches the
			// check in btnApply_Click. The join-at-startup choice stays editable in every status.
			// This runs only from UpdateConfigTab while _loading is true, so the handler call
			// below cannot enable Apply.
			if (status == HostStatus.NotActive) 
			{
				txtLicenseKey.Enabled = true;
				cbNetInterface.Enabled = true;
				ipSubnetMask.Enabled = true;
				txtServerPort.Enabled = true;
				txtManagementPort.Enabled = true;
				txtIntPort.Enabled = true;
				ipMulticastAddress.Enabled = true;
				rbActivateManually.Enabled = true;
				rbActivateOnStart.Enabled = true;

				// Lets the gateway behaviour decide whether the address and port boxes are
				// editable, instead of enabling them here.
				cbGatewayBehavior_SelectedIndexChanged(null, null);
			}
			else 
			{
				txtLicenseKey.Enabled = false;
				cbNetInterface.Enabled = false;
				ipSubnetMask.Enabled = false;
				txtServerPort.Enabled = false;
				txtManagementPort.Enabled = false;
				txtIntPort.Enabled = false;
				ipMulticastAddress.Enabled = false;
				rbActivateManually.Enabled = true;
				rbActivateOnStart.Enabled = true;

				// For a host that is not NotActive, all gateway fields are locked whatever the
				// behaviour is.
				cbGatewayBehavior.Enabled = false;
				ipGatewayAddress.Enabled = false;
				txtGwPort.Enabled = false;
			}

			// Sets the gateway combo box for both branches above.
			if (status == HostStatus.NotActive)
				cbGatewayBehavior.Enabled = true;
			else
				cbGatewayBehavior.Enabled = false;
		}

		/// <summary>
		/// Find the index of the network interface associated with the subnet mask
		/// of the current host.  An alternative to this method would be to use the
		/// address itself, but we could get into a weird situation if we ever made
		/// it possible for the host to be discovered via a gateway which presents a
		/// different address to remote hosts.
		/// 
		/// In that case, it might be best to compare subnet addresses, because at
		/// least on the local side of the network, we would have our actual, non-
		/// gateway-presented network address, and could construct the subnet address
		/// for comparison.  Once you have the net interface index, you can just
		/// get the specific IP address out of there.
		/// </summary>
		/// <param name="host">Host for which we need to display network interface choices</param>

		private void PopulateNetInterfaceDropdown(IHost host)
		{
			IPAddress [] addresses = host.Interfaces;
			long subnet = host.SubnetMask.Address;
			long addr = host.Address.Address;
			IPAddress current = new IPAddress(addr & subnet);
			int idxSelected = Array.IndexOf(addresses, current);

			// If we couldn't match net interface by subnet mask, at least make the same
			// interface as the host's IP address be selected.  Since we have a "bind to all" option
			// which is not actually an interface, we could have a situation where the host is
			// configured with that option.
			if (idxSelected < 0)
				idxSelected = Array.IndexOf(addresses, host.Address);

			// With no match by network address or by host address, the list is left unchanged and
			// the user is warned; a later Apply reads whatever item the list still holds.
			if (idxSelected < 0)
			{
				string msg = String.Format(StringResources.ERR_NETWORK_INTERFACE_NOT_FOUND, host.Address.ToString());
				MessageBox.Show(msg, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
				
			// Reset the interface combo box
			ArrayList lst = new ArrayList();
			foreach (IPAddress ip in addresses)
			{
				lst.Add(new IPDisplay(ip));
			}
			
			// Replacing the DataSource rebuilds the list with IPDisplay wrappers. Apply and
			// DoChangesRequireRestart cast SelectedValue back through IPDisplay to get the
			// address.
			cbNetInterface.DataSource = lst;
			cbNetInterface.SelectedIndex = idxSelected;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Drops pending edits and reloads the configuration from the host.
			Cancel();
		}

		private void btnJoin_Click(object sender, EventArgs e)
		{
			// Prevent joining with our local loopback address.

			IPAddress addrThis;
			// The host's address is compared with loopback first; joining with it is refused with
			// a message and Start is never called.
			IPAddress addrLocal = IPAddress.Parse("127.0.0.1");

			addrThis = _host.Address;
			if (addrThis.Equals(addrLocal))
			{
				MessageBox.Show(StringResources.ERR_NO_HOST_INTERFACE_SELECTED, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			try
			{
				// The wait cursor is applied to the parent and cleared on dispose, even if Start
				// throws; the failure is then passed to ExceptionHandler.
				using (new WaitCursorManager(this.Parent))
				{
					_host.Start();
				}
			}
			catch(Exception caught)
			{
				ExceptionHandler.DispatchException(caught);
			}
		}

		private void btnLeave_Click(object sender, EventArgs e)
		{
			try
			{
				// The host's resulting status change comes back through HostStatusChanged, which
				// updates the buttons.
				using (new WaitCursorManager(this.Parent))
				{
					_host.Stop();
				}
			}
			catch(Exception caught)
			{
				ExceptionHandler.DispatchException(caught);
			}
		}

		private void btnRestart_Click(object sender, EventArgs e)
		{
			try
			{
				using (new WaitCursorManager(this.Parent))
				{
					// Errors from the restart call are passed to ExceptionHandler instead of being
					// thrown.
					_host.RestartService();
				}
			}
			catch(Exception caught)
			{
				ExceptionHandler.DispatchException(caught);
			}
		}

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			try
			{
				using (new WaitCursorManager(this.Parent))
				{
					// Only asks for new data; the tabs update when the host raises its change
					// events.
					_host.Refresh();
				}
			}
			catch(Exception caught)
			{
				ExceptionHandler.DispatchException(caught);
			}
		}

		private void btnRefreshConfig_Click(object sender, EventArgs e)
		{
			try
			{
				using (new WaitCursorManager(this.Parent))
				{
					// clear any pending changes
					btnApply.Enabled = false;
					// Apply is disabled before RefreshTabs so its config branch runs and reloads
					// the fields, which discards the user's edits.
					btnCancel.Enabled = false;

					// Refreshes the host, then redraws at once instead of waiting for the host's
					// events.
					_host.Refresh();
					RefreshTabs(_host);
				}
			}
			catch(Exception caught)
			{
				ExceptionHandler.DispatchException(caught);
			}
	    }

		private void Cancel()
		{
			// Disabling Apply first is what lets RefreshTabs reload the configuration tab over the
			// edited values.
			btnApply.Enabled = false;
			btnCancel.Enabled = false;
			RefreshTabs(_host);
		}

		private void btnApply_Click(object sender, EventArgs e)
		{
			IPAddress addrLocal = IPAddress.Parse("127.0.0.1");
            // Gives focus to each direct child in turn and validates, so the validating handlers
            // of the edit boxes run before anything is read. The first failure ends Apply with the
            // edits still in place.
            foreach (Control control in Controls)
            {
                control.Focus();
                if (!Validate())
                    return;
            }

		    // Network changes are allowed only while the host is NotActive. If its status changed
		    // after editing began, the edits are dropped instead of applied.
		    if (HasIPInfoChanged && _host.Status != HostStatus.NotActive) 
            {
		        MessageBox.Show(StringResources.ERR_HOST_NO_LONGER_INACTIVE, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				Cancel();
				return;
			}

            // Worked out before any value is copied, by comparing the live host with the controls.
            bool restartRequired = DoChangesRequireRestart;
			IPAddress oldAddr = _host.NetInterface;

			// Edits go onto a copy; the live host is left as it was until Update succeeds. Each
			// setter below that throws shows a message, moves focus to its field and returns
			// without updating.
			IHost updater = _host.GetUpdatableCopy();
			try 
			{
				updater.LicenseKey = txtLicenseKey.Text;
			}
			catch 
			{
				// Put up an error, and focus
				MessageBox.Show(StringResources.ERR_INVALID_LICENSE_KEY, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				txtLicenseKey.Focus();
				txtLicenseKey.SelectAll();
				return;
			}
			IPAddress addr;
			try 
			{
				addr = (IPAddress)(IPDisplay)cbNetInterface.SelectedValue;
				// A loopback selection is not assigned, so the copy keeps its current interface.
				if (!(addr.Equals(addrLocal)))
					updater.NetInterface = addr;
			}
			catch 
			{
				// Put up an error, and focus
				MessageBox.Show(StringResources.ERR_INVALID_IP_ADDRESS, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				// Rebuilds the interface list from the copy, whose interfaces are the host's.
				PopulateNetInterfaceDropdown(updater);
				cbNetInterface.Focus();
				return;
			}

			try 
			{
				updater.SubnetMask = ipSubnetMask.Value;
			}
			catch 
			{
				// Put up an error, and focus
				MessageBox.Show(StringResources.ERR_INVALID_SUBNET, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				ipSubnetMask.Focus();
				return;
			}

			try 
			{
				updater.MulticastIP = ipMulticastAddress.Value;
			}
			catch 
			{
				// Put up an error, and focus
				MessageBox.Show(StringResources.ERR_INVALID_IP_ADDRESS, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				// The field is reset from the copy's value after a rejected setter, so the box
				// shows a value the copy accepts.
				ipMulticastAddress.Value = updater.MulticastIP;
				ipMulticastAddress.Focus();
				return;
			}

			try 
			{
				updater.ManagementPort = (uint)txtManagementPort.Value;
			}
			catch 
			{
				// Put up an error, and focus
				MessageBox.Show(StringResources.ERR_INVALID_PORT, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				txtManagementPort.Value = (int)updater.ManagementPort;
				txtManagementPort.Focus();
				txtManagementPort.SelectAll();
				return;
			}

			try 
			{
				updater.ServerPort = (uint)txtServerPort.Value;
			}
			catch 
			{
				// Put up an error, and focus
				MessageBox.Show(StringResources.ERR_INVALID_PORT, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				txtServerPort.Value = (int)updater.ServerPort;
				txtServerPort.Focus();
				txtServerPort.SelectAll();
				return;
			}
			
			try 
			{
				updater.InterconnectPort = (uint)txtIntPort.Value;
			}
			catch 
			{
				// Put up an error, and focus
				MessageBox.Show(StringResources.ERR_INVALID_PORT, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				txtIntPort.Value = (int)updater.InterconnectPort;
				txtIntPort.Focus();
				txtIntPort.SelectAll();
				return;
			}
			
			//  validate the input field values.
			if (updater.ManagementPort == updater.ServerPort || updater.ManagementPort == updater.InterconnectPort || updater.ServerPort == updater.InterconnectPort) 
			{
				// Put up an error, and focus
				MessageBox.Show(StringResources.ERR_PORTS_MUST_BE_DIFFERENT, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				// If the management port differs from the host's stored one, focus goes there;
				// otherwise focus goes to the server port.
				uint lastChanged = updater.ManagementPort;
				if (_host.ManagementPort != lastChanged) 
				{
					txtManagementPort.Focus();
					txtManagementPort.SelectAll();
				}
				else 
				{
					txtServerPort.Focus();
					txtServerPort.SelectAll();
				}
				return;
			}

			try 
			{
				updater.MaxStoreMemory = (uint)txtMaxMem.Value;
			}
			catch 
			{
				// Put up an error, and focus
				MessageBox.Show(StringResources.ERR_INVALID_MEMORY, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				txtMaxMem.Value = (int)updater.MaxStoreMemory;
				txtMaxMem.Focus();
				txtMaxMem.SelectAll();
				return;
			}

			updater.AutoJoin = rbActivateOnStart.Checked;
			
			if (cbGatewayBehavior.SelectedIndex == 1 ) // Static IP address
			{
				try
				{
					updater.GatewayAddress = ipGatewayAddress.Value;
				}
				catch
				{
					// Put up an error, and focus
					MessageBox.Show(StringResources.ERR_INVALID_IP_ADDRESS, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
					ipGatewayAddress.Value = updater.GatewayAddress;
					ipGatewayAddress.Focus();
					return;
				}
			}
			else if (cbGatewayBehavior.SelectedIndex == 0)  // Track host IP
				updater.GatewayAddress = IPAddress.Parse("255.255.255.255");
			else if (cbGatewayBehavior.SelectedIndex == 2) // Disable gateway
				updater.GatewayAddress = null;

			try
			{
				// A gateway that is active takes its port from the box. A disabled gateway stores
				// the server port, since the port box is empty then.
				if (cbGatewayBehavior.SelectedIndex == 0 || cbGatewayBehavior.SelectedIndex == 1 ) 
				{
					updater.GatewayPort = (uint)txtGwPort.Value;
				}
				else
				{
					updater.GatewayPort = updater.ServerPort;
				}
			}
			catch
			{
				// Put up an error, and focus
				MessageBox.Show(StringResources.ERR_INVALID_PORT, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				txtGwPort.Value = (int)updater.GatewayPort;
				txtGwPort.Focus();
				txtGwPort.SelectAll();
				return;
			}

				// Warn the user that the change won't take affect until they restart SYDAVAN.
			if (restartRequired) 
			{
				// The restart message adds the local-host warning only when the copy reports
				// IsLocal. Choosing Cancel discards every edit through Cancel().
				DialogResult rslt = MessageBox.Show(
					string.Format(StringResources.CHANGES_REQUIRE_RESTART,
					updater.IsLocal ? StringResources.RESTART_LOCAL_HOST_WARNING : string.Empty), 
					StringResources.MAIN_WINDOW_TITLE, 
					MessageBoxButtons.OKCancel, 
					MessageBoxIcon.Question);
				if (rslt == DialogResult.Cancel) 
				{
					Cancel();
					return;
				}
				btnApply.Focus();
			}

			// Perform the update
			using (WaitCursorManager mgr = new WaitCursorManager(this.Parent)) 
			{
				frmMain main;
				try 
				{
					// The buttons are disabled before Update so the reload that the update
					// triggers is allowed to overwrite the fields.
					btnCancel.Enabled = false;
					btnApply.Enabled = false;

					// Compares the interfaces before Update; OnHostUnavailable reads this flag.
					_changingIPAddress = (!updater.NetInterface.Equals(_host.NetInterface));
					updater.Update();

					if (_changingIPAddress) 
					{
						btnRefreshConfig.Enabled = false;
						// When the address changes, this host's tree node is selected by the new
						// address text, and Refresh on the configuration tab stays disabled until
						// OnSelected enables it again.
						frmMain.SelectNode(updater.NetInterface.ToString());
					} 
					else 
					{
						// Refresh the host in the background.
						_host.BeginRefresh(new AsyncCallback(RefreshCallback), _host);
					}

				}
				catch (LocalSvcConnectionException) 
				{
					// Losing the local service is treated as fatal: after the message the
					// application exits.
					MessageBox.Show(StringResources.CANNOT_CONNECT_TO_SERVICE, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					Application.Exit();
					System.Threading.Thread.CurrentThread.Abort();
				}
				catch (RemoteHostConnectionException exc) 
				{
					MessageBox.Show(exc.Message, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				catch (CantCompleteCommandException exc) 
				{
					MessageBox.Show(exc.Message, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				catch (CliMgtParameterException exc) 
				{
					// Maps the parameter the server rejected to a message and moves focus to the
					// matching field. Gateway errors show the server's own message text.
					string msg;
					switch (exc.BadParameter) 
					{
						case BadParameterErrorValues.MgtServerIP:
							msg = StringResources.ERR_INVALID_IP_ADDRESS;
							cbNetInterface.Focus();
							break;

						case BadParameterErrorValues.DiscoveryIP:
							msg = StringResources.ERR_INVALID_IP_ADDRESS;
							ipMulticastAddress.Focus();
							break;

						case BadParameterErrorValues.ManagementPort:
							msg = StringResources.ERR_INVALID_PORT;
							txtManagementPort.Focus();
							txtManagementPort.SelectAll();
							break;

						case BadParameterErrorValues.LicenseKey:
							msg = StringResources.ERR_INVALID_LICENSE_KEY;
							txtLicenseKey.Focus();
							txtLicenseKey.SelectAll();
							break;

						case BadParameterErrorValues.InitialStoreReservedSize:
							msg = StringResources.ERR_INVALID_MEMORY;
							txtMaxMem.Focus();
							txtMaxMem.SelectAll();
							break;

						case BadParameterErrorValues.SubnetMask:
							msg = StringResources.ERR_INVALID_SUBNET;
							ipSubnetMask.Focus();
							break;

						case BadParameterErrorValues.ServerPort:
							msg = StringResources.ERR_INVALID_PORT;
							txtServerPort.Focus();
							txtServerPort.SelectAll();
							break;

						case BadParameterErrorValues.InterconnectPort:
							msg = StringResources.ERR_INVALID_PORT;
							txtIntPort.Focus();
							txtIntPort.SelectAll();
							break;

						case BadParameterErrorValues.PortsMustBeDifferent:
							msg = StringResources.ERR_PORTS_MUST_BE_DIFFERENT;
							txtServerPort.Focus();
							txtServerPort.SelectAll();
							break;

						case BadParameterErrorValues.SubnetAddressAllZero:
							msg = StringResources.ERR_SUBMASK_ALL_ZEROS;
							ipSubnetMask.Focus();
							break;

						case BadParameterErrorValues.MulticastIPAllZero:
							msg = StringResources.ERR_DISCOVERY_IP_ALL_ZEROS;
							ipMulticastAddress.Focus();
							break;

						case BadParameterErrorValues.GatewayIP:
							msg = exc.Message;
							ipGatewayAddress.Focus();
							break;

						case BadParameterErrorValues.GatewayPort:
							msg = exc.Message;
							txtGwPort.Focus();
							txtGwPort.SelectAll();
							break;

						default:
							// An unlisted parameter shows the internal error text formatted with
							// the parameter value.
							msg = string.Format(StringResources.ERR_INTERNAL_ERROR, exc.BadParameter);
							break;
					}

					MessageBox.Show(msg, StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				catch (Exception ex) 
				{
					// Any other exception shows the full exception text in a dialog and then exits
					// the application.
					InternalErrorDialog dlg = new InternalErrorDialog(ex.ToString());
					dlg.ShowDialog();
					Application.Exit();
				}

				// Redo the GeoServer license check.
				main = (frmMain)Parent.Parent;
				// Runs after every outcome, including handled failures. The cast expects this
				// control to sit two levels below the main window.
				main.CheckForGeoServerLicense();
			}
		}

		private bool DoChangesRequireRestart
		{
			get
			{
                // Read while Apply runs, before the copy is changed, so the values from the
                // controls are compared with the live host.
                IPAddress nic = (IPAddress) (IPDisplay) cbNetInterface.SelectedValue;

				// Need to prompt for restart if the IP address or IP port or subnet mask has changed.
				return !(_host.NetInterface.Equals(nic) && _host.SubnetMask.Equals(ipSubnetMask.Value) &&
					_host.MulticastIP.Equals(ipMulticastAddress.Value) &&
					_host.ManagementPort.ToString() == txtManagementPort.Text && _host.ServerPort.ToString() == txtServerPort.Text && _host.InterconnectPort.ToString() == txtIntPort.Text);
			}
		}

		/// <summary>
		/// Returns the same value as DoChangesRequireRestart; Apply uses it to block network edits
		/// once the host is no longer NotActive.
		/// </summary>
		private bool HasIPInfoChanged
		{
			get
			{
				// Need to prompt for restart if the IP address or IP port or subnet mask has changed.
				return DoChangesRequireRestart;
			}
		}
		
		private void Control_Changed(object sender, EventArgs e)
		{
			// Programmatic loads are ignored; any other change marks the page as edited, which
			// also stops RefreshTabs from reloading the configuration tab.
			if (_loading)
				return;

			btnApply.Enabled = true;
			btnCancel.Enabled = true;
		}
		
		private void cbGatewayBehavior_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index 0 locks the address box and uses the host's address. Index 1 allows a typed
			// address. In both, an address box whose text is exactly "..." is filled from the host
			// address and an empty port box from the server port. Index 2 clears and locks both
			// boxes.
			switch (cbGatewayBehavior.SelectedIndex)
			{
				case 0: // Track host IP address
					ipGatewayAddress.Enabled = false;
					txtGwPort.Enabled = true;
					if (ipGatewayAddress.Text == "...")
						ipGatewayAddress.Value = _host.Address;
					if (txtGwPort.Text == String.Empty)
						txtGwPort.Value = (int)_host.ServerPort;
					break;

				case 1: // Use static IP address
					ipGatewayAddress.Enabled = true;
					txtGwPort.Enabled = true;
					if (ipGatewayAddress.Text == "...")
						ipGatewayAddress.Value = _host.Address;
					if (txtGwPort.Text == String.Empty)
						txtGwPort.Value = (int)_host.ServerPort;
					break;

				case 2: // Disable gateway
					ipGatewayAddress.Enabled = false;
					txtGwPort.Enabled = false;
					ipGatewayAddress.Value = null;
					txtGwPort.Text = "";
					break;
			}

			// A behaviour change made by the user enables Apply and Cancel; during a load the call
			// does nothing.
			Control_Changed(null, null);
		}
	    
		/// <summary>
		/// Static, so it needs no reference to this control; the host arrives in AsyncState.
		/// Exceptions from EndRefresh are discarded because there is no UI context here to report
		/// them.
		/// </summary>
		private static void RefreshCallback(IAsyncResult ar)
		{
			try 
			{
				IHost host = (IHost)ar.AsyncState;
				host.EndRefresh(ar);
			}
			catch (Exception) 
			{
				// We can't stop it

			}
		}

		private void txtMaxMem_ValueOutOfRange(object sender, ValueOutOfRangeEventArgs args)
		{
			// Setting Handled stops the error from appearing again while the bad value is cleared,
			// and focus returns to the box so it can be corrected.
			MessageBox.Show(StringResources.ERR_INVALID_MEMORY, 
							StringResources.MAIN_WINDOW_TITLE, 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Information);

			// Set this flag so that clearing the erroneous value doesn't pop the error box up again.
			args.Handled = true;

			txtMaxMem.Focus();
			txtMaxMem.SelectAll();
		}

		// We treat this separate from disabling buttons so that
		// the act of setting buttons from enabled to disabled (clicking them)
		// won't cause double error messages.
		public override void OnHostUnavailable()
		{
			// If the IP is changing, we know that any notification about this host's unavaialbility
			// is resulting from obsolescence of the object, rather than obsolescence of its content.
			if (_changingIPAddress)
				return;

			// The message depends on where the user is: the configuration tab with pending edits,
			// the configuration tab without edits, or any other tab.
			if (tabHostDetail.SelectedIndex == 1)
			{
				if (btnApply.Enabled) 
				{
					MessageBox.Show(
						StringResources.WARN_HOST_FOR_MODIFIED_CONFIG_TAB_UNAVAILABLE,
						StringResources.MAIN_WINDOW_TITLE,
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
				}
				else
				{
					MessageBox.Show(
						StringResources.WARN_HOST_FOR_UNMODIFIED_CONFIG_TAB_UNAVAILABLE,
						StringResources.MAIN_WINDOW_TITLE,
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
				}
			}
			else
			{
				MessageBox.Show(
					StringResources.WARN_HOST_FOR_STATUS_TAB_UNAVAILABLE,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
			}
		}

        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // Counts ticks in progress; only a tick that finds no other one running does any
                // work, and the finally block always decrements, so a skipped tick leaves the
                // count as it was.
                if (System.Threading.Interlocked.Increment(ref m_activeThreads) <= 1)
                {
                    // Get the data.
                    ChartUtilities.UpdateMetrics(SeriesConfigMap, ChartDataSource);

                    // Update the chart only if will be displayed
                    if (tabHostDetail.SelectedIndex == 3 && PaintChart)
                    {
                        // Update data on current host
                        IList<string> updatedSeries = ChartUtilities.UpdateDisplayLabels(SeriesConfigMap);

                        // The range is set before DataBind so the new rows are drawn on the right
                        // scale.
                        ChartUtilities.SetChartRange(chart1);
                        
                        chart1.DataBind();

                        // Invalidate all the changed controls
                        this.panel1.SuspendLayout();
                        
                        // Only the value labels whose text changed are repainted; layout of the
                        // panel is suspended while this happens.
                        foreach (string s in updatedSeries)
                        {
                            SeriesConfigMap[s].DisplayControl.Invalidate();
                        }
                        
                        this.panel1.ResumeLayout();
                    }
                }
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref m_activeThreads);
            }
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            // The panel's Paint event draws each series' legend line beside its check box.
            ChartUtilities.PaintLegendLines(e.Graphics, SeriesConfigMap);
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Update the check box status.
            DataSeriesConfig dsc = ChartUtilities.GetDataSeriesConfigByCheckBox((CheckBox)sender, SeriesConfigMap);
            if (dsc != null)
            {
                // Shows or hides the series with the same name as the check box's entry; a check
                // box with no entry in the map changes nothing.
                chart1.Series[dsc.SeriesName].Enabled = ((CheckBox)sender).Checked;

                // Recomputes the axis range after the set of visible series changes, then
                // repaints.
                ChartUtilities.SetChartRange(chart1);
               
                chart1.Invalidate();
            }
        }

        private void tabHostDetail_Enter(object sender, EventArgs e)
        {
            // Repaints the chart when focus enters the tabs while the chart page is the saved tab.
            if (_selectedTabPage == 3)
            {
                chart1.Invalidate();
            }
        }
	}

}
