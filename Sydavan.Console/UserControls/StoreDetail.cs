/*
 * Shows one store's status, statistics, hosts, a live metrics chart and backup/restore state on
 * four tabs, kept current by store, host and backup events. Handlers are subscribed once the
 * control is created, then called directly so the labels and host list show current values at
 * once. They are removed when the handle is destroyed and again on dispose. While the tab is
 * selected, a timer pushes metrics into a fixed-length history table bound to the chart, and draws
 * only when the chart page is showing. The selected page and the host-list sort column and order
 * are static, so every instance shares and restores them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Sydavan.ClientMgt;
using Sydavan.Console.Performance;

namespace Sydavan.Console.UserControls
{
    public class StoreDetail : DetailTab
    {
        /// <summary>
        /// Static, so the host-list sort survives from one StoreDetail to the next; the constructor
        /// and the column-click handler both build the sorter from these two fields.
        /// </summary>
        private static int m_iListSortColumn = 0;
        private static SortOrder m_ListSortOrder = SortOrder.Ascending;
        /// <summary>
        /// Also static. AutoRefresh and the timer read it to learn which page is showing: 1 is the
        /// hosts page and 2 the chart page.
        /// </summary>
        private static int m_iSelectedTabPage = 0;

        /// <summary>
        /// Built lazily by SeriesConfigMap; holds one entry per charted metric.
        /// </summary>
        private Dictionary<string, DataSeriesConfig> m_seriesConfigMap;

        private TabControl tabStoreDetail;
        private TabPage pageStoreStatus;
        private TabPage pageStoreHosts;
        private TabPage pageStoreChart;
        private Label lblNumObjs;
        private Label lblMem;
        private Label lblCreates;
        private Label lblReads;
        private Label lblUpdates;
        private Label lblDeletes;
        private GroupBox grpStats;
        private Label lblNumObjsVal;
        private Label lblMemVal;
        private Label lblCreatesVal;
        private Label lblReadsVal;
        private Label lblUpdatesVal;
        private Label lblDeletesVal;
        private Label lblStatusVal;
        private Label lblStatus;
        private Label lblNumHosts;
        private Label lblNumHostsVal;
        private ListView lvHosts;
        private ColumnHeader colHostIP;
        private ColumnHeader colMem;
        private ColumnHeader colNumObjs;
        private ColumnHeader colCreates;
        private ColumnHeader colReads;
        private ColumnHeader colUpdates;
        private ColumnHeader colDeletes;
        private Button btnRefresh;
        private Timer timer1;
        private Panel panel1;
        private Label lblChartDelete;
        private Label lblChartUpdate;
        private Label lblChartRead;
        private Label lblChartCreate;
        private Label lblChartMemory;
        private Label lblChartNumObj;
        private CheckBox checkBoxNumObjects;
        private CheckBox checkBoxDeleteRate;
        private CheckBox checkBoxMemory;
        private CheckBox checkBoxUpdateRate;
        private CheckBox checkBoxReadRate;
        private CheckBox checkBoxCreateRate;
        private Panel panel2;
        private Chart chart1;
        private TabPage pageBackupRestore;
        private Label lblBackRestStatus;
        private Label lblBackRestStatusVal;
        private Label lblBackRestPath;
        private Label lblBackRestPathVal;
        private Label lblBackRestId;
        private Label lblBackRestIdVal;
        private GroupBox groupBox1;
        private Label lblBackRestObjSucc;
        private Label lblBackRestObjSuccVal;
        private Label lblBackRestObjFail;
        private Label lblBackRestObjFailVal;
        private Label lblBackRestObjSkip;
        private Label lblBackRestObjSkipVal;
        private GroupBox groupBox2;
        private Label lblBackRestFileSucc;
        private Label lblBackRestFileSuccVal;
        private Label lblBackRestFileFail;
        private Label lblBackRestFileFailVal;
        private GroupBox groupBox3;
        private Button btnCancelBackRest;
        private Button btnRestore;
        private Button btnBackup;
        private System.ComponentModel.IContainer components;

        private IStore _store;
        /// <summary>
        /// Decides whether the backup buttons depend on the store being active or on the local host
        /// being active, and whether host rows get the local tag.
        /// </summary>
        private bool _isRemClientMode;
        private bool _paintChart;
        /// <summary>
        /// Chart history; built lazily by ChartDataSource with one double column per series name.
        /// </summary>
        private DataTable _chartDataSource;

        public StoreDetail(IStore store, bool isRemClientMode)
        {
            InitializeComponent();

            _store = store;
            _isRemClientMode = isRemClientMode;

            ReScale();

            // Restores the page shared by all instances before the change handler is attached, so
            // this assignment does not rebind a chart that is not yet initialised.
            tabStoreDetail.SelectedIndex = m_iSelectedTabPage;
            tabStoreDetail.SelectedIndexChanged += new EventHandler(tabStoreDetail_SelectedIndexChanged);

            lvHosts.ListViewItemSorter = new ListViewItemIPComparer(m_iListSortColumn, m_ListSortOrder);
            // The ChartDataSource and SeriesConfigMap getters build the history table and series
            // map here on first use, before the chart is bound to them.
            ChartUtilities.InitializeDataBind(chart1, ChartDataSource, SeriesConfigMap);
            timer1.Interval = ChartUtilities.TimerInterval;
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Handlers are attached here rather than in the constructor, and then called directly
            // so that values already present on the store appear without waiting for an event.
            _store.StoreStatusChanged += new StoreChangedEventHandler(store_StoreStatusChanged);
            _store.StoreStatisticsChanged += new StoreChangedEventHandler(store_StoreStatisticsChanged);

            _store.Hosts.HostAdded += new HostChangedEventHandler(Hosts_HostAdded);
            _store.Hosts.HostRemoved += new HostChangedEventHandler(Hosts_HostRemoved);

            _store.BackRest.BackRestChanged += new BackRestChangedEventHandler(backRest_BackRestChanged);

            store_StoreStatusChanged(_store);
            store_StoreStatisticsChanged(_store);

            // Replaying HostAdded for hosts that already exist adds their rows and subscribes to
            // each host's statistics.
            foreach (IHost host in _store.Hosts)
            {
                Hosts_HostAdded(host);
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Removing a freshly created delegate works because delegates are compared by target
            // and method, so it matches the instance added earlier.
            _store.StoreStatusChanged -= new StoreChangedEventHandler(store_StoreStatusChanged);
            _store.StoreStatisticsChanged -= new StoreChangedEventHandler(store_StoreStatisticsChanged);

            _store.Hosts.HostAdded -= new HostChangedEventHandler(Hosts_HostAdded);
            _store.Hosts.HostRemoved -= new HostChangedEventHandler(Hosts_HostRemoved);
            _store.BackRest.BackRestChanged -= new BackRestChangedEventHandler(backRest_BackRestChanged);
            foreach (IHost host in _store.Hosts)
                host.HostStatisticsChanged -= new HostChangedEventHandler(host_HostStatisticsChanged);

            base.OnHandleDestroyed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // Repeats the unsubscription done when the handle is destroyed, for a control
                // disposed without that path having run.
                _store.StoreStatusChanged -= new StoreChangedEventHandler(store_StoreStatusChanged);
                _store.StoreStatisticsChanged -= new StoreChangedEventHandler(store_StoreStatisticsChanged);

                _store.Hosts.HostAdded -= new HostChangedEventHandler(Hosts_HostAdded);
                _store.Hosts.HostRemoved -= new HostChangedEventHandler(Hosts_HostRemoved);

                _store.BackRest.BackRestChanged -= new BackRestChangedEventHandler(backRest_BackRestChanged);
                foreach (IHost host in _store.Hosts)
                    host.HostStatisticsChanged -= new HostChangedEventHandler(host_HostStatisticsChanged);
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
            this.components = new System.ComponentModel.Container();
            Dundas.Charting.WinControl.ChartArea chartArea1 = new Dundas.Charting.WinControl.ChartArea();
            Dundas.Charting.WinControl.Legend legend1 = new Dundas.Charting.WinControl.Legend();
            Dundas.Charting.WinControl.Title title1 = new Dundas.Charting.WinControl.Title();
            this.tabStoreDetail = new System.Windows.Forms.TabControl();
            this.pageStoreStatus = new System.Windows.Forms.TabPage();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.lblNumHostsVal = new System.Windows.Forms.Label();
            this.lblNumHosts = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblStatusVal = new System.Windows.Forms.Label();
            this.grpStats = new System.Windows.Forms.GroupBox();
            this.lblNumObjs = new System.Windows.Forms.Label();
            this.lblNumObjsVal = new System.Windows.Forms.Label();
            this.lblMem = new System.Windows.Forms.Label();
            this.lblMemVal = new System.Windows.Forms.Label();
            this.lblCreates = new System.Windows.Forms.Label();
            this.lblCreatesVal = new System.Windows.Forms.Label();
            this.lblReads = new System.Windows.Forms.Label();
            this.lblReadsVal = new System.Windows.Forms.Label();
            this.lblUpdates = new System.Windows.Forms.Label();
            this.lblUpdatesVal = new System.Windows.Forms.Label();
            this.lblDeletes = new System.Windows.Forms.Label();
            this.lblDeletesVal = new System.Windows.Forms.Label();
            this.pageStoreHosts = new System.Windows.Forms.TabPage();
            this.lvHosts = new System.Windows.Forms.ListView();
            this.colHostIP = new System.Windows.Forms.ColumnHeader();
            this.colMem = new System.Windows.Forms.ColumnHeader();
            this.colNumObjs = new System.Windows.Forms.ColumnHeader();
            this.colCreates = new System.Windows.Forms.ColumnHeader();
            this.colReads = new System.Windows.Forms.ColumnHeader();
            this.colUpdates = new System.Windows.Forms.ColumnHeader();
            this.colDeletes = new System.Windows.Forms.ColumnHeader();
            this.pageStoreChart = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.chart1 = new Dundas.Charting.WinControl.Chart();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblChartDelete = new System.Windows.Forms.Label();
            this.lblChartUpdate = new System.Windows.Forms.Label();
            this.lblChartRead = new System.Windows.Forms.Label();
            this.lblChartCreate = new System.Windows.Forms.Label();
            this.lblChartMemory = new System.Windows.Forms.Label();
            this.lblChartNumObj = new System.Windows.Forms.Label();
            this.checkBoxNumObjects = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteRate = new System.Windows.Forms.CheckBox();
            this.checkBoxMemory = new System.Windows.Forms.CheckBox();
            this.checkBoxUpdateRate = new System.Windows.Forms.CheckBox();
            this.checkBoxReadRate = new System.Windows.Forms.CheckBox();
            this.checkBoxCreateRate = new System.Windows.Forms.CheckBox();
            this.pageBackupRestore = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btnCancelBackRest = new System.Windows.Forms.Button();
            this.btnRestore = new System.Windows.Forms.Button();
            this.btnBackup = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblBackRestFileSucc = new System.Windows.Forms.Label();
            this.lblBackRestFileSuccVal = new System.Windows.Forms.Label();
            this.lblBackRestFileFail = new System.Windows.Forms.Label();
            this.lblBackRestFileFailVal = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblBackRestObjSucc = new System.Windows.Forms.Label();
            this.lblBackRestObjSuccVal = new System.Windows.Forms.Label();
            this.lblBackRestObjFail = new System.Windows.Forms.Label();
            this.lblBackRestObjFailVal = new System.Windows.Forms.Label();
            this.lblBackRestObjSkip = new System.Windows.Forms.Label();
            this.lblBackRestObjSkipVal = new System.Windows.Forms.Label();
            this.lblBackRestPath = new System.Windows.Forms.Label();
            this.lblBackRestPathVal = new System.Windows.Forms.Label();
            this.lblBackRestId = new System.Windows.Forms.Label();
            this.lblBackRestIdVal = new System.Windows.Forms.Label();
            this.lblBackRestStatus = new System.Windows.Forms.Label();
            this.lblBackRestStatusVal = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.tabStoreDetail.SuspendLayout();
            this.pageStoreStatus.SuspendLayout();
            this.grpStats.SuspendLayout();
            this.pageStoreHosts.SuspendLayout();
            this.pageStoreChart.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.panel1.SuspendLayout();
            this.pageBackupRestore.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabStoreDetail
            // 
            this.tabStoreDetail.Controls.Add(this.pageStoreStatus);
            this.tabStoreDetail.Controls.Add(this.pageStoreHosts);
            this.tabStoreDetail.Controls.Add(this.pageStoreChart);
            this.tabStoreDetail.Controls.Add(this.pageBackupRestore);
            this.tabStoreDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabStoreDetail.Location = new System.Drawing.Point(0, 0);
            this.tabStoreDetail.Name = "tabStoreDetail";
            this.tabStoreDetail.SelectedIndex = 0;
            this.tabStoreDetail.Size = new System.Drawing.Size(779, 571);
            this.tabStoreDetail.TabIndex = 0;
            this.tabStoreDetail.Enter += new System.EventHandler(this.tabStoreDetail_Enter);
            // 
            // pageStoreStatus
            // 
            this.pageStoreStatus.Controls.Add(this.btnRefresh);
            this.pageStoreStatus.Controls.Add(this.lblNumHostsVal);
            this.pageStoreStatus.Controls.Add(this.lblNumHosts);
            this.pageStoreStatus.Controls.Add(this.lblStatus);
            this.pageStoreStatus.Controls.Add(this.lblStatusVal);
            this.pageStoreStatus.Controls.Add(this.grpStats);
            this.pageStoreStatus.Location = new System.Drawing.Point(4, 22);
            this.pageStoreStatus.Name = "pageStoreStatus";
            this.pageStoreStatus.Size = new System.Drawing.Size(771, 545);
            this.pageStoreStatus.TabIndex = 0;
            this.pageStoreStatus.Text = "Store Status";
            this.pageStoreStatus.UseVisualStyleBackColor = true;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(32, 240);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(75, 28);
            this.btnRefresh.TabIndex = 11;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // lblNumHostsVal
            // 
            this.lblNumHostsVal.Location = new System.Drawing.Point(136, 40);
            this.lblNumHostsVal.Name = "lblNumHostsVal";
            this.lblNumHostsVal.Size = new System.Drawing.Size(94, 16);
            this.lblNumHostsVal.TabIndex = 10;
            this.lblNumHostsVal.Text = "8";
            // 
            // lblNumHosts
            // 
            this.lblNumHosts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNumHosts.Location = new System.Drawing.Point(32, 40);
            this.lblNumHosts.Name = "lblNumHosts";
            this.lblNumHosts.Size = new System.Drawing.Size(96, 16);
            this.lblNumHosts.TabIndex = 9;
            this.lblNumHosts.Text = "# active hosts:";
            // 
            // lblStatus
            // 
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.Location = new System.Drawing.Point(32, 16);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(48, 16);
            this.lblStatus.TabIndex = 8;
            this.lblStatus.Text = "Status:";
            // 
            // lblStatusVal
            // 
            this.lblStatusVal.Location = new System.Drawing.Point(136, 16);
            this.lblStatusVal.Name = "lblStatusVal";
            this.lblStatusVal.Size = new System.Drawing.Size(118, 16);
            this.lblStatusVal.TabIndex = 7;
            this.lblStatusVal.Text = "Inactive";
            // 
            // grpStats
            // 
            this.grpStats.Controls.Add(this.lblNumObjs);
            this.grpStats.Controls.Add(this.lblNumObjsVal);
            this.grpStats.Controls.Add(this.lblMem);
            this.grpStats.Controls.Add(this.lblMemVal);
            this.grpStats.Controls.Add(this.lblCreates);
            this.grpStats.Controls.Add(this.lblCreatesVal);
            this.grpStats.Controls.Add(this.lblReads);
            this.grpStats.Controls.Add(this.lblReadsVal);
            this.grpStats.Controls.Add(this.lblUpdates);
            this.grpStats.Controls.Add(this.lblUpdatesVal);
            this.grpStats.Controls.Add(this.lblDeletes);
            this.grpStats.Controls.Add(this.lblDeletesVal);
            this.grpStats.Location = new System.Drawing.Point(32, 72);
            this.grpStats.Name = "grpStats";
            this.grpStats.Size = new System.Drawing.Size(192, 154);
            this.grpStats.TabIndex = 6;
            this.grpStats.TabStop = false;
            this.grpStats.Text = " Statistics ";
            // 
            // lblNumObjs
            // 
            this.lblNumObjs.Location = new System.Drawing.Point(16, 24);
            this.lblNumObjs.Name = "lblNumObjs";
            this.lblNumObjs.Size = new System.Drawing.Size(84, 16);
            this.lblNumObjs.TabIndex = 0;
            this.lblNumObjs.Text = "# Objects:";
            // 
            // lblNumObjsVal
            // 
            this.lblNumObjsVal.Location = new System.Drawing.Point(112, 24);
            this.lblNumObjsVal.Name = "lblNumObjsVal";
            this.lblNumObjsVal.Size = new System.Drawing.Size(72, 16);
            this.lblNumObjsVal.TabIndex = 6;
            this.lblNumObjsVal.Text = "555,555,555";
            // 
            // lblMem
            // 
            this.lblMem.Location = new System.Drawing.Point(16, 44);
            this.lblMem.Name = "lblMem";
            this.lblMem.Size = new System.Drawing.Size(84, 16);
            this.lblMem.TabIndex = 1;
            this.lblMem.Text = "Memory (KB):";
            // 
            // lblMemVal
            // 
            this.lblMemVal.Location = new System.Drawing.Point(112, 44);
            this.lblMemVal.Name = "lblMemVal";
            this.lblMemVal.Size = new System.Drawing.Size(72, 16);
            this.lblMemVal.TabIndex = 7;
            this.lblMemVal.Text = "4096";
            // 
            // lblCreates
            // 
            this.lblCreates.Location = new System.Drawing.Point(16, 64);
            this.lblCreates.Name = "lblCreates";
            this.lblCreates.Size = new System.Drawing.Size(84, 16);
            this.lblCreates.TabIndex = 2;
            this.lblCreates.Text = "Creates/sec:";
            // 
            // lblCreatesVal
            // 
            this.lblCreatesVal.Location = new System.Drawing.Point(112, 64);
            this.lblCreatesVal.Name = "lblCreatesVal";
            this.lblCreatesVal.Size = new System.Drawing.Size(72, 16);
            this.lblCreatesVal.TabIndex = 8;
            this.lblCreatesVal.Text = "100,000";
            // 
            // lblReads
            // 
            this.lblReads.Location = new System.Drawing.Point(16, 84);
            this.lblReads.Name = "lblReads";
            this.lblReads.Size = new System.Drawing.Size(84, 16);
            this.lblReads.TabIndex = 3;
            this.lblReads.Text = "Reads/sec:";
            // 
            // lblReadsVal
            // 
            this.lblReadsVal.Location = new System.Drawing.Point(112, 84);
            this.lblReadsVal.Name = "lblReadsVal";
            this.lblReadsVal.Size = new System.Drawing.Size(72, 16);
            this.lblReadsVal.TabIndex = 9;
            this.lblReadsVal.Text = "100,000";
            // 
            // lblUpdates
            // 
            this.lblUpdates.Location = new System.Drawing.Point(16, 104);
            this.lblUpdates.Name = "lblUpdates";
            this.lblUpdates.Size = new System.Drawing.Size(84, 16);
            this.lblUpdates.TabIndex = 4;
            this.lblUpdates.Text = "Updates/sec:";
            // 
            // lblUpdatesVal
            // 
            this.lblUpdatesVal.Location = new System.Drawing.Point(112, 104);
            this.lblUpdatesVal.Name = "lblUpdatesVal";
            this.lblUpdatesVal.Size = new System.Drawing.Size(72, 16);
            this.lblUpdatesVal.TabIndex = 10;
            this.lblUpdatesVal.Text = "100,000";
            // 
            // lblDeletes
            // 
            this.lblDeletes.Location = new System.Drawing.Point(16, 124);
            this.lblDeletes.Name = "lblDeletes";
            this.lblDeletes.Size = new System.Drawing.Size(84, 16);
            this.lblDeletes.TabIndex = 5;
            this.lblDeletes.Text = "Deletes/sec:";
            // 
            // lblDeletesVal
            // 
            this.lblDeletesVal.Location = new System.Drawing.Point(112, 124);
            this.lblDeletesVal.Name = "lblDeletesVal";
            this.lblDeletesVal.Size = new System.Drawing.Size(72, 16);
            this.lblDeletesVal.TabIndex = 11;
            this.lblDeletesVal.Text = "100,000";
            // 
            // pageStoreHosts
            // 
            this.pageStoreHosts.Controls.Add(this.lvHosts);
            this.pageStoreHosts.Location = new System.Drawing.Point(4, 22);
            this.pageStoreHosts.Name = "pageStoreHosts";
            this.pageStoreHosts.Padding = new System.Windows.Forms.Padding(16);
            this.pageStoreHosts.Size = new System.Drawing.Size(771, 545);
            this.pageStoreHosts.TabIndex = 1;
            this.pageStoreHosts.Text = "Store Hosts";
            this.pageStoreHosts.UseVisualStyleBackColor = true;
            this.pageStoreHosts.Resize += new System.EventHandler(this.pageStoreHosts_Resize);
            // 
            // lvHosts
            // 
            this.lvHosts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colHostIP,
            this.colMem,
            this.colNumObjs,
            this.colCreates,
            this.colReads,
            this.colUpdates,
            this.colDeletes});
            this.lvHosts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvHosts.FullRowSelect = true;
            this.lvHosts.GridLines = true;
            this.lvHosts.Location = new System.Drawing.Point(16, 16);
            this.lvHosts.MultiSelect = false;
            this.lvHosts.Name = "lvHosts";
            this.lvHosts.Size = new System.Drawing.Size(739, 513);
            this.lvHosts.TabIndex = 0;
            this.lvHosts.UseCompatibleStateImageBehavior = false;
            this.lvHosts.View = System.Windows.Forms.View.Details;
            this.lvHosts.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvHosts_ColumnClick);
            // 
            // colHostIP
            // 
            this.colHostIP.Text = "Host IP";
            // 
            // colMem
            // 
            this.colMem.Text = "Mem (KB)";
            // 
            // colNumObjs
            // 
            this.colNumObjs.Text = "# Obj";
            // 
            // colCreates
            // 
            this.colCreates.Text = "Cr/s";
            // 
            // colReads
            // 
            this.colReads.Text = "Rd/s";
            // 
            // colUpdates
            // 
            this.colUpdates.Text = "Upd/s";
            // 
            // colDeletes
            // 
            this.colDeletes.Text = "Del/s";
            // 
            // pageStoreChart
            // 
            this.pageStoreChart.Controls.Add(this.panel2);
            this.pageStoreChart.Controls.Add(this.panel1);
            this.pageStoreChart.Location = new System.Drawing.Point(4, 22);
            this.pageStoreChart.Name = "pageStoreChart";
            this.pageStoreChart.Size = new System.Drawing.Size(771, 545);
            this.pageStoreChart.TabIndex = 2;
            this.pageStoreChart.Text = "Store Chart";
            this.pageStoreChart.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.chart1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(771, 464);
            this.panel2.TabIndex = 11;
            // 
            // chart1
            // 
            this.chart1.AlwaysRecreateHotregions = true;
            this.chart1.AntiAliasing = Dundas.Charting.WinControl.AntiAliasing.Text;
            this.chart1.BorderLineColor = System.Drawing.Color.Black;
            this.chart1.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.White;
            chartArea1.AxisX.MajorTickMark.Style = Dundas.Charting.WinControl.TickMarkStyle.None;
            chartArea1.AxisX.Margin = false;
            chartArea1.BackColor = System.Drawing.Color.Silver;
            chartArea1.BorderStyle = Dundas.Charting.WinControl.ChartDashStyle.Solid;
            chartArea1.Name = "Default";
            this.chart1.ChartAreas.Add(chartArea1);
            this.chart1.Dock = System.Windows.Forms.DockStyle.Fill;
            legend1.BackColor = System.Drawing.Color.White;
            legend1.BorderColor = System.Drawing.Color.Black;
            legend1.Docking = Dundas.Charting.WinControl.LegendDocking.Bottom;
            legend1.Enabled = false;
            legend1.Name = "Default";
            this.chart1.Legends.Add(legend1);
            this.chart1.Location = new System.Drawing.Point(0, 0);
            this.chart1.Name = "chart1";
            this.chart1.Palette = Dundas.Charting.WinControl.ChartColorPalette.Excel;
            this.chart1.Size = new System.Drawing.Size(771, 464);
            this.chart1.TabIndex = 1;
            this.chart1.Text = "chart1";
            title1.Name = "Title1";
            this.chart1.Titles.Add(title1);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblChartDelete);
            this.panel1.Controls.Add(this.lblChartUpdate);
            this.panel1.Controls.Add(this.lblChartRead);
            this.panel1.Controls.Add(this.lblChartCreate);
            this.panel1.Controls.Add(this.lblChartMemory);
            this.panel1.Controls.Add(this.lblChartNumObj);
            this.panel1.Controls.Add(this.checkBoxNumObjects);
            this.panel1.Controls.Add(this.checkBoxDeleteRate);
            this.panel1.Controls.Add(this.checkBoxMemory);
            this.panel1.Controls.Add(this.checkBoxUpdateRate);
            this.panel1.Controls.Add(this.checkBoxReadRate);
            this.panel1.Controls.Add(this.checkBoxCreateRate);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 464);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(771, 81);
            this.panel1.TabIndex = 10;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            // 
            // lblChartDelete
            // 
            this.lblChartDelete.AutoSize = true;
            this.lblChartDelete.Location = new System.Drawing.Point(522, 55);
            this.lblChartDelete.Name = "lblChartDelete";
            this.lblChartDelete.Size = new System.Drawing.Size(13, 13);
            this.lblChartDelete.TabIndex = 14;
            this.lblChartDelete.Text = "0";
            // 
            // lblChartUpdate
            // 
            this.lblChartUpdate.AutoSize = true;
            this.lblChartUpdate.Location = new System.Drawing.Point(522, 18);
            this.lblChartUpdate.Name = "lblChartUpdate";
            this.lblChartUpdate.Size = new System.Drawing.Size(13, 13);
            this.lblChartUpdate.TabIndex = 13;
            this.lblChartUpdate.Text = "0";
            // 
            // lblChartRead
            // 
            this.lblChartRead.AutoSize = true;
            this.lblChartRead.Location = new System.Drawing.Point(332, 55);
            this.lblChartRead.Name = "lblChartRead";
            this.lblChartRead.Size = new System.Drawing.Size(13, 13);
            this.lblChartRead.TabIndex = 12;
            this.lblChartRead.Text = "0";
            // 
            // lblChartCreate
            // 
            this.lblChartCreate.AutoSize = true;
            this.lblChartCreate.Location = new System.Drawing.Point(332, 18);
            this.lblChartCreate.Name = "lblChartCreate";
            this.lblChartCreate.Size = new System.Drawing.Size(13, 13);
            this.lblChartCreate.TabIndex = 11;
            this.lblChartCreate.Text = "0";
            // 
            // lblChartMemory
            // 
            this.lblChartMemory.AutoSize = true;
            this.lblChartMemory.Location = new System.Drawing.Point(155, 55);
            this.lblChartMemory.Name = "lblChartMemory";
            this.lblChartMemory.Size = new System.Drawing.Size(13, 13);
            this.lblChartMemory.TabIndex = 10;
            this.lblChartMemory.Text = "0";
            // 
            // lblChartNumObj
            // 
            this.lblChartNumObj.AutoSize = true;
            this.lblChartNumObj.Location = new System.Drawing.Point(155, 18);
            this.lblChartNumObj.Name = "lblChartNumObj";
            this.lblChartNumObj.Size = new System.Drawing.Size(13, 13);
            this.lblChartNumObj.TabIndex = 9;
            this.lblChartNumObj.Text = "0";
            // 
            // checkBoxNumObjects
            // 
            this.checkBoxNumObjects.AutoSize = true;
            this.checkBoxNumObjects.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxNumObjects.Location = new System.Drawing.Point(13, 16);
            this.checkBoxNumObjects.Name = "checkBoxNumObjects";
            this.checkBoxNumObjects.Size = new System.Drawing.Size(120, 17);
            this.checkBoxNumObjects.TabIndex = 7;
            this.checkBoxNumObjects.Text = "Number of Objects: ";
            this.checkBoxNumObjects.UseVisualStyleBackColor = false;
            this.checkBoxNumObjects.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // checkBoxDeleteRate
            // 
            this.checkBoxDeleteRate.AutoSize = true;
            this.checkBoxDeleteRate.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxDeleteRate.Checked = true;
            this.checkBoxDeleteRate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDeleteRate.Location = new System.Drawing.Point(404, 53);
            this.checkBoxDeleteRate.Name = "checkBoxDeleteRate";
            this.checkBoxDeleteRate.Size = new System.Drawing.Size(90, 17);
            this.checkBoxDeleteRate.TabIndex = 6;
            this.checkBoxDeleteRate.Text = "Deletes/sec: ";
            this.checkBoxDeleteRate.UseVisualStyleBackColor = false;
            this.checkBoxDeleteRate.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // checkBoxMemory
            // 
            this.checkBoxMemory.AutoSize = true;
            this.checkBoxMemory.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxMemory.Location = new System.Drawing.Point(13, 53);
            this.checkBoxMemory.Name = "checkBoxMemory";
            this.checkBoxMemory.Size = new System.Drawing.Size(92, 17);
            this.checkBoxMemory.TabIndex = 8;
            this.checkBoxMemory.Text = "Memory (KB): ";
            this.checkBoxMemory.UseVisualStyleBackColor = false;
            this.checkBoxMemory.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // checkBoxUpdateRate
            // 
            this.checkBoxUpdateRate.AutoSize = true;
            this.checkBoxUpdateRate.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxUpdateRate.Checked = true;
            this.checkBoxUpdateRate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUpdateRate.Location = new System.Drawing.Point(404, 16);
            this.checkBoxUpdateRate.Name = "checkBoxUpdateRate";
            this.checkBoxUpdateRate.Size = new System.Drawing.Size(94, 17);
            this.checkBoxUpdateRate.TabIndex = 4;
            this.checkBoxUpdateRate.Text = "Updates/sec: ";
            this.checkBoxUpdateRate.UseVisualStyleBackColor = false;
            this.checkBoxUpdateRate.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // checkBoxReadRate
            // 
            this.checkBoxReadRate.AutoSize = true;
            this.checkBoxReadRate.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxReadRate.Checked = true;
            this.checkBoxReadRate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxReadRate.Location = new System.Drawing.Point(216, 53);
            this.checkBoxReadRate.Name = "checkBoxReadRate";
            this.checkBoxReadRate.Size = new System.Drawing.Size(85, 17);
            this.checkBoxReadRate.TabIndex = 5;
            this.checkBoxReadRate.Text = "Reads/sec: ";
            this.checkBoxReadRate.UseVisualStyleBackColor = false;
            this.checkBoxReadRate.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // checkBoxCreateRate
            // 
            this.checkBoxCreateRate.AutoSize = true;
            this.checkBoxCreateRate.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxCreateRate.Checked = true;
            this.checkBoxCreateRate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCreateRate.Location = new System.Drawing.Point(216, 16);
            this.checkBoxCreateRate.Name = "checkBoxCreateRate";
            this.checkBoxCreateRate.Size = new System.Drawing.Size(90, 17);
            this.checkBoxCreateRate.TabIndex = 3;
            this.checkBoxCreateRate.Text = "Creates/sec: ";
            this.checkBoxCreateRate.UseVisualStyleBackColor = false;
            this.checkBoxCreateRate.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // pageBackupRestore
            // 
            this.pageBackupRestore.Controls.Add(this.groupBox3);
            this.pageBackupRestore.Controls.Add(this.groupBox2);
            this.pageBackupRestore.Controls.Add(this.groupBox1);
            this.pageBackupRestore.Controls.Add(this.lblBackRestPath);
            this.pageBackupRestore.Controls.Add(this.lblBackRestPathVal);
            this.pageBackupRestore.Controls.Add(this.lblBackRestId);
            this.pageBackupRestore.Controls.Add(this.lblBackRestIdVal);
            this.pageBackupRestore.Controls.Add(this.lblBackRestStatus);
            this.pageBackupRestore.Controls.Add(this.lblBackRestStatusVal);
            this.pageBackupRestore.Location = new System.Drawing.Point(4, 22);
            this.pageBackupRestore.Name = "pageBackupRestore";
            this.pageBackupRestore.Padding = new System.Windows.Forms.Padding(3);
            this.pageBackupRestore.Size = new System.Drawing.Size(771, 545);
            this.pageBackupRestore.TabIndex = 3;
            this.pageBackupRestore.Text = "Backup/Restore";
            this.pageBackupRestore.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnCancelBackRest);
            this.groupBox3.Controls.Add(this.btnRestore);
            this.groupBox3.Controls.Add(this.btnBackup);
            this.groupBox3.Location = new System.Drawing.Point(35, 303);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(262, 67);
            this.groupBox3.TabIndex = 17;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = " Control ";
            // 
            // btnCancelBackRest
            // 
            this.btnCancelBackRest.Location = new System.Drawing.Point(174, 24);
            this.btnCancelBackRest.Name = "btnCancelBackRest";
            this.btnCancelBackRest.Size = new System.Drawing.Size(75, 27);
            this.btnCancelBackRest.TabIndex = 14;
            this.btnCancelBackRest.Text = "&Cancel";
            this.btnCancelBackRest.Click += new System.EventHandler(this.btnCancelBackRest_Click);
            // 
            // btnRestore
            // 
            this.btnRestore.Location = new System.Drawing.Point(93, 24);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(75, 27);
            this.btnRestore.TabIndex = 13;
            this.btnRestore.Text = "&Restore...";
            this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
            // 
            // btnBackup
            // 
            this.btnBackup.Location = new System.Drawing.Point(12, 24);
            this.btnBackup.Name = "btnBackup";
            this.btnBackup.Size = new System.Drawing.Size(75, 27);
            this.btnBackup.TabIndex = 12;
            this.btnBackup.Text = "&Backup...";
            this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lblBackRestFileSucc);
            this.groupBox2.Controls.Add(this.lblBackRestFileSuccVal);
            this.groupBox2.Controls.Add(this.lblBackRestFileFail);
            this.groupBox2.Controls.Add(this.lblBackRestFileFailVal);
            this.groupBox2.Location = new System.Drawing.Point(35, 209);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(262, 77);
            this.groupBox2.TabIndex = 16;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = " File Statistics ";
            // 
            // lblBackRestFileSucc
            // 
            this.lblBackRestFileSucc.Location = new System.Drawing.Point(16, 25);
            this.lblBackRestFileSucc.Name = "lblBackRestFileSucc";
            this.lblBackRestFileSucc.Size = new System.Drawing.Size(84, 16);
            this.lblBackRestFileSucc.TabIndex = 1;
            this.lblBackRestFileSucc.Text = "Successful:";
            // 
            // lblBackRestFileSuccVal
            // 
            this.lblBackRestFileSuccVal.Location = new System.Drawing.Point(112, 25);
            this.lblBackRestFileSuccVal.Name = "lblBackRestFileSuccVal";
            this.lblBackRestFileSuccVal.Size = new System.Drawing.Size(72, 16);
            this.lblBackRestFileSuccVal.TabIndex = 7;
            this.lblBackRestFileSuccVal.Text = "4096";
            // 
            // lblBackRestFileFail
            // 
            this.lblBackRestFileFail.Location = new System.Drawing.Point(16, 45);
            this.lblBackRestFileFail.Name = "lblBackRestFileFail";
            this.lblBackRestFileFail.Size = new System.Drawing.Size(84, 16);
            this.lblBackRestFileFail.TabIndex = 2;
            this.lblBackRestFileFail.Text = "Failed:";
            // 
            // lblBackRestFileFailVal
            // 
            this.lblBackRestFileFailVal.Location = new System.Drawing.Point(112, 45);
            this.lblBackRestFileFailVal.Name = "lblBackRestFileFailVal";
            this.lblBackRestFileFailVal.Size = new System.Drawing.Size(72, 16);
            this.lblBackRestFileFailVal.TabIndex = 8;
            this.lblBackRestFileFailVal.Text = "100,000";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblBackRestObjSucc);
            this.groupBox1.Controls.Add(this.lblBackRestObjSuccVal);
            this.groupBox1.Controls.Add(this.lblBackRestObjFail);
            this.groupBox1.Controls.Add(this.lblBackRestObjFailVal);
            this.groupBox1.Controls.Add(this.lblBackRestObjSkip);
            this.groupBox1.Controls.Add(this.lblBackRestObjSkipVal);
            this.groupBox1.Location = new System.Drawing.Point(35, 94);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(262, 100);
            this.groupBox1.TabIndex = 15;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Object Statistics ";
            // 
            // lblBackRestObjSucc
            // 
            this.lblBackRestObjSucc.Location = new System.Drawing.Point(16, 25);
            this.lblBackRestObjSucc.Name = "lblBackRestObjSucc";
            this.lblBackRestObjSucc.Size = new System.Drawing.Size(84, 16);
            this.lblBackRestObjSucc.TabIndex = 1;
            this.lblBackRestObjSucc.Text = "Successful:";
            // 
            // lblBackRestObjSuccVal
            // 
            this.lblBackRestObjSuccVal.Location = new System.Drawing.Point(112, 25);
            this.lblBackRestObjSuccVal.Name = "lblBackRestObjSuccVal";
            this.lblBackRestObjSuccVal.Size = new System.Drawing.Size(72, 16);
            this.lblBackRestObjSuccVal.TabIndex = 7;
            this.lblBackRestObjSuccVal.Text = "4096";
            // 
            // lblBackRestObjFail
            // 
            this.lblBackRestObjFail.Location = new System.Drawing.Point(16, 45);
            this.lblBackRestObjFail.Name = "lblBackRestObjFail";
            this.lblBackRestObjFail.Size = new System.Drawing.Size(84, 16);
            this.lblBackRestObjFail.TabIndex = 2;
            this.lblBackRestObjFail.Text = "Failed:";
            // 
            // lblBackRestObjFailVal
            // 
            this.lblBackRestObjFailVal.Location = new System.Drawing.Point(112, 45);
            this.lblBackRestObjFailVal.Name = "lblBackRestObjFailVal";
            this.lblBackRestObjFailVal.Size = new System.Drawing.Size(72, 16);
            this.lblBackRestObjFailVal.TabIndex = 8;
            this.lblBackRestObjFailVal.Text = "100,000";
            // 
            // lblBackRestObjSkip
            // 
            this.lblBackRestObjSkip.Location = new System.Drawing.Point(16, 65);
            this.lblBackRestObjSkip.Name = "lblBackRestObjSkip";
            this.lblBackRestObjSkip.Size = new System.Drawing.Size(84, 16);
            this.lblBackRestObjSkip.TabIndex = 3;
            this.lblBackRestObjSkip.Text = "Skipped:";
            // 
            // lblBackRestObjSkipVal
            // 
            this.lblBackRestObjSkipVal.Location = new System.Drawing.Point(112, 65);
            this.lblBackRestObjSkipVal.Name = "lblBackRestObjSkipVal";
            this.lblBackRestObjSkipVal.Size = new System.Drawing.Size(72, 16);
            this.lblBackRestObjSkipVal.TabIndex = 9;
            this.lblBackRestObjSkipVal.Text = "100,000";
            // 
            // lblBackRestPath
            // 
            this.lblBackRestPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBackRestPath.Location = new System.Drawing.Point(32, 64);
            this.lblBackRestPath.Name = "lblBackRestPath";
            this.lblBackRestPath.Size = new System.Drawing.Size(78, 16);
            this.lblBackRestPath.TabIndex = 14;
            this.lblBackRestPath.Text = "File Path:";
            // 
            // lblBackRestPathVal
            // 
            this.lblBackRestPathVal.Location = new System.Drawing.Point(136, 64);
            this.lblBackRestPathVal.Name = "lblBackRestPathVal";
            this.lblBackRestPathVal.Size = new System.Drawing.Size(118, 16);
            this.lblBackRestPathVal.TabIndex = 13;
            this.lblBackRestPathVal.Text = "<none>";
            // 
            // lblBackRestId
            // 
            this.lblBackRestId.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBackRestId.Location = new System.Drawing.Point(32, 40);
            this.lblBackRestId.Name = "lblBackRestId";
            this.lblBackRestId.Size = new System.Drawing.Size(48, 16);
            this.lblBackRestId.TabIndex = 12;
            this.lblBackRestId.Text = "ID:";
            // 
            // lblBackRestIdVal
            // 
            this.lblBackRestIdVal.Location = new System.Drawing.Point(136, 40);
            this.lblBackRestIdVal.Name = "lblBackRestIdVal";
            this.lblBackRestIdVal.Size = new System.Drawing.Size(118, 16);
            this.lblBackRestIdVal.TabIndex = 11;
            this.lblBackRestIdVal.Text = "<none>";
            // 
            // lblBackRestStatus
            // 
            this.lblBackRestStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBackRestStatus.Location = new System.Drawing.Point(32, 16);
            this.lblBackRestStatus.Name = "lblBackRestStatus";
            this.lblBackRestStatus.Size = new System.Drawing.Size(48, 16);
            this.lblBackRestStatus.TabIndex = 10;
            this.lblBackRestStatus.Text = "Status:";
            // 
            // lblBackRestStatusVal
            // 
            this.lblBackRestStatusVal.Location = new System.Drawing.Point(136, 16);
            this.lblBackRestStatusVal.Name = "lblBackRestStatusVal";
            this.lblBackRestStatusVal.Size = new System.Drawing.Size(118, 16);
            this.lblBackRestStatusVal.TabIndex = 9;
            // 
            // timer1
            // 
            this.timer1.Interval = 2000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // StoreDetail
            // 
            this.Controls.Add(this.tabStoreDetail);
            this.Name = "StoreDetail";
            this.Size = new System.Drawing.Size(779, 571);
            this.tabStoreDetail.ResumeLayout(false);
            this.pageStoreStatus.ResumeLayout(false);
            this.grpStats.ResumeLayout(false);
            this.pageStoreHosts.ResumeLayout(false);
            this.pageStoreChart.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pageBackupRestore.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion


        /// <summary>
        /// Turned on by OnSelected and off by OnUnselected; the timer draws the chart only while it
        /// is true.
        /// </summary>
        public bool PaintChart
        {
            get { return _paintChart; }
            set { _paintChart = value; }
        }

        /// <summary>
        /// Each entry ties a series name to its colour, its value label on the status page, its
        /// label beside the chart and its checkbox. The third argument is false for the two totals
        /// and true for the four per-second rates.
        /// </summary>
        private Dictionary<string, DataSeriesConfig> SeriesConfigMap
        {
            get
            {
                if (m_seriesConfigMap == null)
                {
                    m_seriesConfigMap = new Dictionary<string, DataSeriesConfig>();

                    m_seriesConfigMap.Add("Number of Objects", new DataSeriesConfig("Number of Objects", Color.Purple, false, lblNumObjsVal, 
                     lblChartNumObj, checkBoxNumObjects ));
                    m_seriesConfigMap.Add("Memory (KB)", new DataSeriesConfig("Memory (KB)", Color.OrangeRed, false, lblMemVal, 
                     lblChartMemory, checkBoxMemory));
                    m_seriesConfigMap.Add("Creates/sec", new DataSeriesConfig("Creates/sec", Color.Green, true, lblCreatesVal, 
                     lblChartCreate, checkBoxCreateRate));
                    m_seriesConfigMap.Add("Reads/sec", new DataSeriesConfig("Reads/sec", Color.Navy, true, lblReadsVal, 
                     lblChartRead, checkBoxReadRate));
                    m_seriesConfigMap.Add("Updates/sec", new DataSeriesConfig("Updates/sec", Color.RoyalBlue, true, lblUpdatesVal, 
                     lblChartUpdate, checkBoxUpdateRate));
                    m_seriesConfigMap.Add("Deletes/sec", new DataSeriesConfig("Deletes/sec", Color.Turquoise, true, lblDeletesVal, 
                     lblChartDelete , checkBoxDeleteRate));
                }

                return m_seriesConfigMap;
            }
        }

        private DataTable ChartDataSource
        {
            get
            {
                // The field is assigned before InitializeChartData runs, so that method's own call
                // to this getter finds it non-null and does not recurse.
                if (_chartDataSource == null)
                {
                    _chartDataSource = new DataTable();
                    foreach (string key in SeriesConfigMap.Keys)
                    {
                        _chartDataSource.Columns.Add(key, typeof(double));
                    }

                    InitializeChartData();
                }

                return _chartDataSource;
            }
        }

        /// <summary>
        /// Resets the history to LengthOfRecordHistory rows of zeros in every column. With a
        /// history length of 3, the table ends up with three rows of six zeros, whatever it held
        /// before.
        /// </summary>
        private void InitializeChartData()
        {
            ChartDataSource.Clear();
            for (int i = 0; i < ChartUtilities.LengthOfRecordHistory; ++i)
            {
                DataRow row = _chartDataSource.NewRow();
                
                foreach (string key in SeriesConfigMap.Keys)
                {
                    row[key] = 0;
                }
                _chartDataSource.Rows.Add(row);
            }
        }

        public override void OnUnselected()
        {
            PaintChart = false;
            timer1.Enabled = false;
        }

        /// <summary>
        /// Each selection starts a fresh all-zero history, so the chart never shows data from the
        /// time the tab was hidden.
        /// </summary>
        public override void OnSelected()
        {
            PaintChart = true;
            InitializeChartData();
            timer1.Enabled = true;
            _store.Refresh();
        }

        /// <summary>
        /// A store whose status is Unknown is not refreshed. Hosts are refreshed only while the
        /// hosts page is the shared selected page, and they are skipped when their own status is
        /// Unknown.
        /// </summary>
        public override void AutoRefresh()
        {
            if (_store.Status != StoreStatus.Unknown)
            {
                _store.Refresh();
            }

            if (m_iSelectedTabPage == 1)    // Hosts
            {
                foreach (Host host in _store.Hosts)
                {
                    // An exception from one host is swallowed, so the remaining hosts are still
                    // refreshed.
                    try
                    {
                        if (host.Status != HostStatus.Unknown)
                        {
                            host.Refresh();
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void store_StoreStatusChanged(IStore store)
        {
            UpdateStatus(store.Status);
        }

        /// <summary>
        /// Fills the status-page value labels; these same labels are the value labels registered in
        /// SeriesConfigMap.
        /// </summary>
        private void store_StoreStatisticsChanged(IStore store)
        {
            lblNumObjsVal.Text = store.ObjectCount.ToString();
            lblMemVal.Text = store.ObjectMemoryKBytes.ToString();
            lblCreatesVal.Text = store.CreatesPerSecond.ToString();
            lblReadsVal.Text = store.ReadsPerSecond.ToString();
            lblUpdatesVal.Text = store.UpdatesPerSecond.ToString();
            lblDeletesVal.Text = store.DeletesPerSecond.ToString();
        }

        private void backRest_BackRestChanged(BackupRestore backrest)
        {
            // Idle enables Backup and Restore and disables Cancel; a running backup or restore
            // does the reverse. Any other status throws before the labels below are touched.
            switch (backrest.Status)
            {
            case BackRestStatus.Inactive:
                lblBackRestStatusVal.Text = "Inactive";
                btnBackup.Enabled = true;
                btnRestore.Enabled = true;
                btnCancelBackRest.Enabled = false;
                break;
            case BackRestStatus.Backup:
                lblBackRestStatusVal.Text = "Backup in progress";
                btnBackup.Enabled = false;
                btnRestore.Enabled = false;
                btnCancelBackRest.Enabled = true;
                break;
            case BackRestStatus.Restore:
                lblBackRestStatusVal.Text = "Restore in progress";
                btnBackup.Enabled = false;
                btnRestore.Enabled = false;
                btnCancelBackRest.Enabled = true;
                break;
            default:
                throw new NotImplementedException("Unknown backup/restore status encounterd");
            }
            lblBackRestIdVal.Text = backrest.ID;
            lblBackRestPathVal.Text = backrest.DirectoryPath;

            lblBackRestObjSuccVal.Text = backrest.SuccessfulObjCount.ToString();
            lblBackRestObjFailVal.Text = backrest.FailedObjCount.ToString();
            lblBackRestObjSkipVal.Text = backrest.SkippedObjCount.ToString();

            lblBackRestFileSuccVal.Text = backrest.SuccessfulFileCount.ToString();
            lblBackRestFileFailVal.Text = backrest.FailedFileCount.ToString();
        }

        /// <summary>
        /// In remote mode only an Active store counts as connected, so ReadOnly or NotReady stores
        /// count as not connected. In local mode the host list is refreshed and the first local
        /// host decides: connected only if that host is Active. With no local host the result is
        /// false.
        /// </summary>
        private bool CanBackRestConnect()
        {
            bool connected = false;

            if (_isRemClientMode)
            {
                if (_store.Status == StoreStatus.Active)
                {
                    connected = true;
                }
            }
            else
            {
                _store.Hosts.Refresh();

                // In LocalClient mode we only connect locally
                foreach (IHost host in _store.Hosts)
                {
                    if (host.IsLocal)
                    {
                        if (host.Status == HostStatus.Active)
                        {
                            connected = true;
                        }
                        // Stops at the first local host, whatever its status, so later hosts are
                        // never examined.
                        break;
                    }
                }
            }
            return connected;
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            using (new WaitCursorManager(this))
            {
                _store.Refresh();
            }
        }

        /// <summary>
        /// The active-host count is written first and then replaced by "Unknown" when the status is
        /// Unknown. A status with no case leaves the previous text.
        /// </summary>
        private void UpdateStatus(StoreStatus status)
        {
            lblNumHostsVal.Text = _store.ActiveHostCount.ToString();

            switch (status)
            {
            case StoreStatus.Active:
                lblStatusVal.Text = "Active";
                break;
            case StoreStatus.Inactive:
                lblStatusVal.Text = "Inactive";
                break;
            case StoreStatus.ReadOnly:
                lblStatusVal.Text = "Read only";
                break;
            case StoreStatus.Unknown:
                lblStatusVal.Text = "Unknown";
                lblNumHostsVal.Text = "Unknown";
                break;
            case StoreStatus.NotReady:
                lblStatusVal.Text = "Active (Not Ready)";
                break;
            }

            // With no connection, all three backup buttons are disabled and the backup labels are
            // blanked or zeroed. Otherwise the current backup state is applied through the change
            // handler, which throws on an unrecognised status.
            if (!CanBackRestConnect())
            {
                btnBackup.Enabled = false;
                btnRestore.Enabled = false;
                btnCancelBackRest.Enabled = false;

                lblBackRestStatusVal.Text = String.Empty;
                lblBackRestIdVal.Text = String.Empty;
                lblBackRestPathVal.Text = String.Empty;

                lblBackRestObjSuccVal.Text = "0";
                lblBackRestObjFailVal.Text = "0";
                lblBackRestObjSkipVal.Text = "0";

                lblBackRestFileSuccVal.Text = "0";
                lblBackRestFileFailVal.Text = "0";
            }
            else
            {
                backRest_BackRestChanged(_store.BackRest);
            }
        }

        private void Hosts_HostAdded(IHost host)
        {
            ListViewItem item = new ListViewItem();

            // FindListViewItem rebuilds this exact text to locate the row, so both places must add
            // the local tag under the same condition.
            item.Text = host.ToString() + (host.IsLocal && !_isRemClientMode ? StringResources.LOCAL_TAG : string.Empty);

            // Sub-items follow the column order: memory, objects, creates, reads, updates,
            // deletes. The statistics handler writes to them by index 1 through 6, so the two must
            // stay in step.
            item.SubItems.Add(host.ObjectMemoryKBytes.ToString());
            item.SubItems.Add(host.ObjectCount.ToString());
            item.SubItems.Add(host.CreatesPerSecond.ToString());
            item.SubItems.Add(host.ReadsPerSecond.ToString());
            item.SubItems.Add(host.UpdatesPerSecond.ToString());
            item.SubItems.Add(host.DeletesPerSecond.ToString());

            lvHosts.Items.Add(item);
            // The subscription is made per host; it is removed with the host, and from every host
            // when the handle goes away or the control is disposed.
            host.HostStatisticsChanged += new HostChangedEventHandler(host_HostStatisticsChanged);
        }

        private void Hosts_HostRemoved(IHost host)
        {
            // Unsubscribes even when no row is found, so a host that never got a row still leaves
            // no handler behind.
            host.HostStatisticsChanged -= new HostChangedEventHandler(host_HostStatisticsChanged);
            ListViewItem item = FindListViewItem(host);
            if (item == null)
            {
                return;
            }

            item.Remove();
        }

        private void host_HostStatisticsChanged(IHost host)
        {
            ListViewItem item = FindListViewItem(host);
            if (item == null)
            {
                return;
            }

            // Index 1 is memory and index 2 is the object count; this is the reverse of the order
            // on the status page.
            item.SubItems[1].Text = host.ObjectMemoryKBytes.ToString();
            item.SubItems[2].Text = host.ObjectCount.ToString();
            item.SubItems[3].Text = host.CreatesPerSecond.ToString();
            item.SubItems[4].Text = host.ReadsPerSecond.ToString();
            item.SubItems[5].Text = host.UpdatesPerSecond.ToString();
            item.SubItems[6].Text = host.DeletesPerSecond.ToString();
        }

        /// <summary>
        /// Linear search by display text; when two rows share the same text, the first one is
        /// returned.
        /// </summary>
        private ListViewItem FindListViewItem(IHost host)
        {
            string hostItemName = host.ToString();

            if (host.IsLocal && !_isRemClientMode)
            {
                hostItemName += StringResources.LOCAL_TAG;
            }

            foreach (ListViewItem item in lvHosts.Items)
            {
                if (item.Text == hostItemName)
                {
                    return item;
                }
            }

            return null;
        }

        private void pageStoreHosts_Resize(object sender, EventArgs e)
        {
            Size formSize = this.Size;

            // An empty control size means there is nothing to lay out yet.
            if (formSize.IsEmpty)
            {
                return;
            }

            float firstColWidth = 0;
            int numColWidth = 0;

            using (Graphics g = this.CreateGraphics())
            {
                // The minimum width of each numeric column is the width of a four-character sample
                // string.
                numColWidth = (int)Math.Ceiling(g.MeasureString("5555", lvHosts.Font).Width);

                SizeF firstColHeaderSize = g.MeasureString(colHostIP.Text, lvHosts.Font);   // Set first column width

                // The first column gets the larger of its header width plus 6 and an equal share
                // of the client width. It is then widened to fit the longest host text, measured
                // in the control's font.
                firstColWidth = Math.Max(firstColHeaderSize.Width + 6,
                    (float)lvHosts.ClientSize.Width / (float)lvHosts.Columns.Count);                 

                foreach (ListViewItem host in lvHosts.Items) // Set first column width
                {
                    float newWidth = g.MeasureString(host.Text, this.Font).Width;

                    if (newWidth > firstColWidth)
                    {
                        firstColWidth = newWidth;
                    }
                }
            }

            colHostIP.Width = (int)Math.Ceiling(firstColWidth);

            // The rest of the width is split evenly over the other columns, and integer-division
            // leftovers go to the last one. Example: with 7 columns and a client width of 705, the
            // first column gets ceil(100.7) = 101. The remaining 604 gives 604 / 6 = 100, so
            // columns 1 to 5 get 100 each and the last gets 104.
            int remainingPixels = lvHosts.ClientSize.Width - colHostIP.Width;

            int columnPixels = remainingPixels / (lvHosts.Columns.Count - 1);

            if (columnPixels < numColWidth)
            {
                columnPixels = numColWidth;
            }

            for (int col = 1; col < lvHosts.Columns.Count - 1; ++col)   // Set other column widths
            {
                lvHosts.Columns[col].Width = columnPixels;
                remainingPixels -= columnPixels;
            }

            // Make last column fill remainder
            lvHosts.Columns[lvHosts.Columns.Count - 1].Width = remainingPixels;
        }

        private void tabStoreDetail_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stored statically, so AutoRefresh, the timer and the next StoreDetail instance all
            // see this page choice.
            m_iSelectedTabPage = tabStoreDetail.SelectedIndex;

            // While the chart page is hidden the timer does not rebind, so opening that page
            // rebinds the chart to the history gathered in the meantime.
            if (m_iSelectedTabPage == 2)
            {
                ChartUtilities.SetChartRange(chart1);
                chart1.DataBind();
            }
        }

        private void lvHosts_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking the current sort column flips the order; clicking a different column starts
            // it ascending.
            if (e.Column == m_iListSortColumn)
            {
                if (m_ListSortOrder == SortOrder.Ascending)
                {
                    m_ListSortOrder = SortOrder.Descending;
                }
                else
                {
                    m_ListSortOrder = SortOrder.Ascending;
                }
            }
            else
            {
                m_ListSortOrder = SortOrder.Ascending;
            }
            m_iListSortColumn = e.Column;
            // Assigning a new sorter makes the list re-sort at once.
            lvHosts.ListViewItemSorter = new ListViewItemIPComparer(m_iListSortColumn, m_ListSortOrder);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // The shared counter lets only one tick do the work at a time; a tick that finds
                // another still running skips it. The finally block decrements in both cases, so
                // the counter returns to its earlier value.
                if (System.Threading.Interlocked.Increment(ref m_activeThreads) <= 1)
                {
                    // Metrics are recorded on every tick, whatever page is showing, so the history
                    // keeps filling while the chart is not visible.
                    ChartUtilities.UpdateMetrics(SeriesConfigMap, ChartDataSource);

                    if (m_iSelectedTabPage == 2 && PaintChart)
                    {
                        // Returns the keys of the series whose labels changed, so only those
                        // labels are invalidated below.
                        List<string> updatedSeries = ChartUtilities.UpdateDisplayLabels(SeriesConfigMap);
                        ChartUtilities.SetChartRange(chart1);
                        chart1.DataBind();
                        // Only legend labels whose text changed are repainted,
                        // with the panel's layout suspended while they are invalidated.
                        this.panel1.SuspendLayout();
                        foreach (string key in updatedSeries)
                        {
                            SeriesConfigMap[key].DisplayControl.Invalidate();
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

        /// <summary>
        /// Handles the legend panel's Paint event and draws the series lines beside the labels.
        /// </summary>
        private void OnPaint(object sender, PaintEventArgs e)
        {
            ChartUtilities.PaintLegendLines(e.Graphics, SeriesConfigMap);
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // A checkbox that belongs to no series is ignored. Otherwise the series is shown or
            // hidden, and the range is recomputed because the set of visible series has changed.
            DataSeriesConfig seriesConfig = ChartUtilities.GetDataSeriesConfigByCheckBox((CheckBox)sender, SeriesConfigMap);
            if (seriesConfig != null)
            {
                chart1.Series[seriesConfig.SeriesName].Enabled = ((CheckBox)sender).Checked;
                ChartUtilities.SetChartRange(chart1);
                chart1.Invalidate();
            }
        }

        private void tabStoreDetail_Enter(object sender, EventArgs e)
        {
            // Repaints the chart when focus enters the tabs while the chart page is showing.
            if (m_iSelectedTabPage == 2)
            {
                chart1.Invalidate();
            }
        }

        private void btnBackup_Click(object sender, EventArgs e)
        {
            StringCollection appNames = null;

            try
            {
                // If the application names cannot be read, a message is shown and an empty
                // collection is used, so the backup dialog still opens.
                appNames = _store.GetAppNames();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(StringResources.ERR_CANT_GET_APP_NAMES, ex.Message),
                    "Backup/Restore", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                appNames = new StringCollection();
            }

            using (frmBackup dlg = new frmBackup(_store.BackRest, appNames))
                dlg.ShowDialog();
        }

        private void btnRestore_Click(object sender, EventArgs e)
        {
            using (frmRestore dlg = new frmRestore(_store.BackRest))
                dlg.ShowDialog();
        }

        private void btnCancelBackRest_Click(object sender, EventArgs e)
        {
            try
            {
                // A failure to cancel is reported in a message box and goes no further.
                _store.BackRest.CancelBackupOrRestore();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to cancel backup/restore: " + ex.Message,
                    "Cancelling Backup/Restore", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
