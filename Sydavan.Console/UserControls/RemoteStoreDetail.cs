/*
 * Shows one remote store's replication status and request rate, and lets the user start, sync and
 * stop replication, test the store, edit its gateway list and pick whether replication starts
 * automatically. The constructor fills the labels from the store. Once the control is created, the
 * store's status and statistics change events both route to a private Refresh that redraws the
 * labels and button states. These handlers are removed again when the window handle is destroyed
 * and on Dispose. Gateway actions go through the store's Gateways collection and then rebuild the
 * list view from it. The sort state is static, so it is shared by every instance.
 */
namespace Sydavan.Console.UserControls
{
	using System;
	using System.Drawing;
	using System.Net;
	using System.Threading;
	using System.Windows.Forms;

	using Sydavan.ClientMgt;

	public class RemoteStoreDetail : DetailTab
	{
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label lblStatusVal;
		private System.Windows.Forms.Label lblRequests;
		private System.Windows.Forms.Label lblRequestsVal;
		#region Gateways
		private System.Windows.Forms.GroupBox grpGatewayList;
		private System.Windows.Forms.ListView lvGateways;
		private System.Windows.Forms.GroupBox grpAddGateway;
		private System.Windows.Forms.Label lblGatewayIP;
		private IPAddressBox ipGateway;
		private System.Windows.Forms.Label lblServerPort;
		#endregion
		#region Replication Control
		private System.Windows.Forms.GroupBox grpReplicationControl;
		#endregion
		private System.Windows.Forms.ColumnHeader colIP;
		private System.Windows.Forms.ColumnHeader colSvrPort;
		private IPPortTextBox txtSvrPort;
		private System.Windows.Forms.Button btnRefresh;
		private System.Windows.Forms.Button btnTest;
		private System.Windows.Forms.Button btnPopulate;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnStop;
		private System.Windows.Forms.Button btnSync;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rbManualRepl;
		private System.Windows.Forms.RadioButton rbAutoRepl;
		private System.Windows.Forms.Button btnClear;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The store this tab shows and drives. It is set once in the constructor and used by every
		/// handler, so it must not be null.
		/// </summary>
		private IRemoteStore _remStore;

		#region Constructors
		/// <summary>
		/// InitializeComponent must run first, because the label, list and button fields are null
		/// until it creates them. The sorter is built from the static sort state, so a new tab
		/// opens sorted the way the user last sorted any instance.
		/// </summary>
		public RemoteStoreDetail(IRemoteStore remStore)
		{
			this.InitializeComponent();
			_remStore = remStore;
			this.ReScale();
			#region Unknown Vals
			// Replaces the designer's "N/A" text. If the store's status matches none of the cases
			// in UpdateStatus, the status label stays empty.
			lblStatusVal.Text = String.Empty;
			lblRequestsVal.Text = String.Empty;			
			#endregion
			lvGateways.ListViewItemSorter = 
				new ListViewItemIPComparer(
				m_iListSortColumn, 
				m_ListSortOrder);
			UpdateStatistics(remStore);
			UpdateStatus(remStore);
		}
		#endregion
		#region Control Lifetime
		/// <summary>
		/// Both events go to the same Refresh, so a status change or a statistics change redraws
		/// both labels and the Start, Sync and Stop buttons together.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			_remStore.RemoteStoreStatisticsChanged += new 
				RemoteStoreChangedEventHandler(this.Refresh);
			_remStore.RemoteStoreStatusChanged += new 
				RemoteStoreChangedEventHandler(this.Refresh);
		}

		/// <summary>
		/// Removing with a new delegate works because delegates compare equal by target and method.
		/// Unhooking here as well as in Dispose stops the store calling into a control whose window
		/// is gone.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			_remStore.RemoteStoreStatisticsChanged -= new 
				RemoteStoreChangedEventHandler(this.Refresh);
			_remStore.RemoteStoreStatusChanged -= new 
				RemoteStoreChangedEventHandler(this.Refresh);
			base.OnHandleDestroyed (e);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				_remStore.RemoteStoreStatisticsChanged -= new 
					RemoteStoreChangedEventHandler(this.Refresh);
				_remStore.RemoteStoreStatusChanged -= new 
					RemoteStoreChangedEventHandler(this.Refresh);						
			}
			base.Dispose( disposing );
		}

		#region Designer-generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblStatus = new System.Windows.Forms.Label();
			this.lblStatusVal = new System.Windows.Forms.Label();
			this.lblRequests = new System.Windows.Forms.Label();
			this.lblRequestsVal = new System.Windows.Forms.Label();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.btnTest = new System.Windows.Forms.Button();
			this.grpGatewayList = new System.Windows.Forms.GroupBox();
			this.btnPopulate = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.lvGateways = new System.Windows.Forms.ListView();
			this.colIP = new System.Windows.Forms.ColumnHeader();
			this.colSvrPort = new System.Windows.Forms.ColumnHeader();
			this.grpAddGateway = new System.Windows.Forms.GroupBox();
			this.txtSvrPort = new Sydavan.Console.UserControls.IPPortTextBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.lblServerPort = new System.Windows.Forms.Label();
			this.ipGateway = new Sydavan.Console.UserControls.IPAddressBox();
			this.lblGatewayIP = new System.Windows.Forms.Label();
			this.grpReplicationControl = new System.Windows.Forms.GroupBox();
			this.btnStop = new System.Windows.Forms.Button();
			this.btnSync = new System.Windows.Forms.Button();
			this.btnStart = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbManualRepl = new System.Windows.Forms.RadioButton();
			this.rbAutoRepl = new System.Windows.Forms.RadioButton();
			this.btnClear = new System.Windows.Forms.Button();
			this.grpGatewayList.SuspendLayout();
			this.grpAddGateway.SuspendLayout();
			this.grpReplicationControl.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(32, 16);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(104, 16);
			this.lblStatus.TabIndex = 0;
			this.lblStatus.Text = "Replication Status:";
			// 
			// lblStatusVal
			// 
			this.lblStatusVal.Location = new System.Drawing.Point(144, 16);
			this.lblStatusVal.Name = "lblStatusVal";
			this.lblStatusVal.Size = new System.Drawing.Size(64, 16);
			this.lblStatusVal.TabIndex = 1;
			this.lblStatusVal.Text = "N/A";
			// 
			// lblRequests
			// 
			this.lblRequests.Location = new System.Drawing.Point(32, 40);
			this.lblRequests.Name = "lblRequests";
			this.lblRequests.Size = new System.Drawing.Size(80, 16);
			this.lblRequests.TabIndex = 3;
			this.lblRequests.Text = "Request Rate:";
			// 
			// lblRequestsVal
			// 
			this.lblRequestsVal.Location = new System.Drawing.Point(144, 40);
			this.lblRequestsVal.Name = "lblRequestsVal";
			this.lblRequestsVal.Size = new System.Drawing.Size(64, 16);
			this.lblRequestsVal.TabIndex = 4;
			this.lblRequestsVal.Text = "N/A";
			// 
			// btnRefresh
			// 
			this.btnRefresh.Location = new System.Drawing.Point(216, 8);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.TabIndex = 2;
			this.btnRefresh.Text = "Refresh";
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// btnTest
			// 
			this.btnTest.Location = new System.Drawing.Point(216, 40);
			this.btnTest.Name = "btnTest";
			this.btnTest.TabIndex = 5;
			this.btnTest.Text = "Test";
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// grpGatewayList
			// 
			this.grpGatewayList.Controls.Add(this.btnPopulate);
			this.grpGatewayList.Controls.Add(this.btnRemove);
			this.grpGatewayList.Controls.Add(this.lvGateways);
			this.grpGatewayList.Location = new System.Drawing.Point(32, 152);
			this.grpGatewayList.Name = "grpGatewayList";
			this.grpGatewayList.Size = new System.Drawing.Size(272, 160);
			this.grpGatewayList.TabIndex = 7;
			this.grpGatewayList.TabStop = false;
			this.grpGatewayList.Text = " Gateways ";
			// 
			// btnPopulate
			// 
			this.btnPopulate.Location = new System.Drawing.Point(96, 120);
			this.btnPopulate.Name = "btnPopulate";
			this.btnPopulate.TabIndex = 2;
			this.btnPopulate.Text = "Populate";
			this.btnPopulate.Click += new System.EventHandler(this.btnPopulate_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Location = new System.Drawing.Point(8, 120);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.TabIndex = 1;
			this.btnRemove.Text = "Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// lvGateways
			// 
			this.lvGateways.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.colIP,
																						  this.colSvrPort});
			this.lvGateways.FullRowSelect = true;
			this.lvGateways.GridLines = true;
			this.lvGateways.HideSelection = false;
			this.lvGateways.Location = new System.Drawing.Point(8, 24);
			this.lvGateways.Name = "lvGateways";
			this.lvGateways.Size = new System.Drawing.Size(256, 88);
			this.lvGateways.TabIndex = 0;
			this.lvGateways.View = System.Windows.Forms.View.Details;
			this.lvGateways.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvGateways_ColumnClick);
			this.lvGateways.SelectedIndexChanged += new System.EventHandler(this.lvGateways_SelectedIndexChanged);
			// 
			// colIP
			// 
			this.colIP.Text = "IP Address";
			this.colIP.Width = 87;
			// 
			// colSvrPort
			// 
			this.colSvrPort.Text = "Server Port";
			this.colSvrPort.Width = 79;
			// 
			// grpAddGateway
			// 
			this.grpAddGateway.Controls.Add(this.btnClear);
			this.grpAddGateway.Controls.Add(this.txtSvrPort);
			this.grpAddGateway.Controls.Add(this.btnAdd);
			this.grpAddGateway.Controls.Add(this.lblServerPort);
			this.grpAddGateway.Controls.Add(this.ipGateway);
			this.grpAddGateway.Controls.Add(this.lblGatewayIP);
			this.grpAddGateway.Location = new System.Drawing.Point(32, 328);
			this.grpAddGateway.Name = "grpAddGateway";
			this.grpAddGateway.Size = new System.Drawing.Size(272, 104);
			this.grpAddGateway.TabIndex = 8;
			this.grpAddGateway.TabStop = false;
			this.grpAddGateway.Text = " Add New Gateway ";
			// 
			// txtSvrPort
			// 
			this.txtSvrPort.Location = new System.Drawing.Point(88, 48);
			this.txtSvrPort.MaxLength = 5;
			this.txtSvrPort.MaxValue = 65535;
			this.txtSvrPort.MinValue = 1;
			this.txtSvrPort.Name = "txtSvrPort";
			this.txtSvrPort.Size = new System.Drawing.Size(48, 20);
			this.txtSvrPort.TabIndex = 3;
			this.txtSvrPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(8, 72);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.TabIndex = 4;
			this.btnAdd.Text = "Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// lblServerPort
			// 
			this.lblServerPort.Location = new System.Drawing.Point(8, 48);
			this.lblServerPort.Name = "lblServerPort";
			this.lblServerPort.Size = new System.Drawing.Size(72, 16);
			this.lblServerPort.TabIndex = 2;
			this.lblServerPort.Text = "Server Port:";
			// 
			// ipGateway
			// 
			this.ipGateway.AllZerosErrResourceName = "ERR_INVALID_IP_ADDRESS";
			this.ipGateway.Location = new System.Drawing.Point(88, 24);
			this.ipGateway.Name = "ipGateway";
			this.ipGateway.Size = new System.Drawing.Size(144, 20);
			this.ipGateway.TabIndex = 1;
			this.ipGateway.ValidationErrResourceName = "ERR_INVALID_IP_ADDRESS";
			// 
			// lblGatewayIP
			// 
			this.lblGatewayIP.Location = new System.Drawing.Point(8, 24);
			this.lblGatewayIP.Name = "lblGatewayIP";
			this.lblGatewayIP.Size = new System.Drawing.Size(72, 16);
			this.lblGatewayIP.TabIndex = 0;
			this.lblGatewayIP.Text = "IP Address:";
			// 
			// grpReplicationControl
			// 
			this.grpReplicationControl.Controls.Add(this.btnStop);
			this.grpReplicationControl.Controls.Add(this.btnSync);
			this.grpReplicationControl.Controls.Add(this.btnStart);
			this.grpReplicationControl.Location = new System.Drawing.Point(32, 72);
			this.grpReplicationControl.Name = "grpReplicationControl";
			this.grpReplicationControl.Size = new System.Drawing.Size(272, 64);
			this.grpReplicationControl.TabIndex = 6;
			this.grpReplicationControl.TabStop = false;
			this.grpReplicationControl.Text = " Replication Control ";
			// 
			// btnStop
			// 
			this.btnStop.Location = new System.Drawing.Point(184, 24);
			this.btnStop.Name = "btnStop";
			this.btnStop.TabIndex = 2;
			this.btnStop.Text = "Stop";
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			// 
			// btnSync
			// 
			this.btnSync.Location = new System.Drawing.Point(96, 24);
			this.btnSync.Name = "btnSync";
			this.btnSync.TabIndex = 1;
			this.btnSync.Text = "Sync";
			this.btnSync.Click += new System.EventHandler(this.btnSync_Click);
			// 
			// btnStart
			// 
			this.btnStart.Location = new System.Drawing.Point(8, 24);
			this.btnStart.Name = "btnStart";
			this.btnStart.TabIndex = 0;
			this.btnStart.Text = "Start";
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rbManualRepl);
			this.groupBox1.Controls.Add(this.rbAutoRepl);
			this.groupBox1.Location = new System.Drawing.Point(32, 448);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(272, 48);
			this.groupBox1.TabIndex = 10;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Replication Behavior at Local Store Startup";
			// 
			// rbManualRepl
			// 
			this.rbManualRepl.Location = new System.Drawing.Point(144, 22);
			this.rbManualRepl.Name = "rbManualRepl";
			this.rbManualRepl.Size = new System.Drawing.Size(104, 16);
			this.rbManualRepl.TabIndex = 1;
			this.rbManualRepl.Text = "Start Manually";
			// 
			// rbAutoRepl
			// 
			this.rbAutoRepl.Location = new System.Drawing.Point(8, 22);
			this.rbAutoRepl.Name = "rbAutoRepl";
			this.rbAutoRepl.Size = new System.Drawing.Size(120, 16);
			this.rbAutoRepl.TabIndex = 0;
			this.rbAutoRepl.Text = "Start Automatically";
			this.rbAutoRepl.CheckedChanged += new System.EventHandler(this.StartupBehavior_Changed);
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point(96, 72);
			this.btnClear.Name = "btnClear";
			this.btnClear.TabIndex = 5;
			this.btnClear.Text = "Clear";
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// RemoteStoreDetail
			// 
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.grpReplicationControl);
			this.Controls.Add(this.grpAddGateway);
			this.Controls.Add(this.grpGatewayList);
			this.Controls.Add(this.btnTest);
			this.Controls.Add(this.btnRefresh);
			this.Controls.Add(this.lblRequestsVal);
			this.Controls.Add(this.lblRequests);
			this.Controls.Add(this.lblStatusVal);
			this.Controls.Add(this.lblStatus);
			this.Name = "RemoteStoreDetail";
			this.Size = new System.Drawing.Size(1409, 651);
			this.grpGatewayList.ResumeLayout(false);
			this.grpAddGateway.ResumeLayout(false);
			this.grpReplicationControl.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
		#region DetailTab Members
		/// <summary>
		/// Reloads the store, the gateway rows and the radio buttons. It then runs the selection
		/// handler directly, which ignores its arguments, so the Remove button matches the rebuilt
		/// list's selection.
		/// </summary>
		public override void OnSelected()
		{
			_remStore.Refresh();
			RefreshGatewayListView();
			RefreshStartupBehavior();
			this.lvGateways_SelectedIndexChanged(null, null);
		}

		/// <summary>
		/// Matches the RemoteStoreChangedEventHandler signature, so the store's events can call it
		/// with the store that changed.
		/// </summary>
		private void Refresh(IRemoteStore remStore)
		{
			this.UpdateStatus(remStore);
			this.UpdateStatistics(remStore);
		}

		/// <summary>
		/// Active and Unknown both allow only Stop; Inactive allows Start and Sync. A status not
		/// listed leaves the text and buttons unchanged.
		/// </summary>
		private void UpdateStatus(IRemoteStore remStore)
		{
			switch (remStore.Status)
			{
				case StoreStatus.Active:
					lblStatusVal.Text = "Active";
					this.btnStart.Enabled = false;
					this.btnSync.Enabled = false;
					this.btnStop.Enabled = true;
					break;
				case StoreStatus.Inactive:
					lblStatusVal.Text = "Inactive";
					this.btnStart.Enabled = true;
					this.btnSync.Enabled = true;
					this.btnStop.Enabled = false;
					break;			
				case StoreStatus.Unknown:
					lblStatusVal.Text = "Unknown";
					this.btnStart.Enabled = false;
					this.btnSync.Enabled = false;
					this.btnStop.Enabled = true;
					break;		
			}
		}

		private void UpdateStatistics(IRemoteStore remStore)
		{
			// An Unknown status shows "n/a" instead of a rate; any other status shows RequestRate
			// through ToString.
			if (remStore.Status == StoreStatus.Unknown)
			{
				lblRequestsVal.Text = "n/a";
				return;
			}
			lblRequestsVal.Text = _remStore.RequestRate.ToString();
		}

		/// <summary>
		/// Any exception is discarded, so a failed periodic refresh shows no message and leaves the
		/// labels as they were.
		/// </summary>
		public override void AutoRefresh()
		{
			try
			{
				_remStore.Refresh();
			}
			catch
			{
			}
		}
		#endregion
		#region Instance Helpers
		/// <summary>
		/// Uses the gateways already held by the store and does not call Gateways.Refresh. The IP
		/// text and port subitem are parsed back by btnRemove_Click, so they must stay readable by
		/// IPAddress.Parse and Int32.Parse.
		/// </summary>
		private void RefreshGatewayListView()
		{
			this.lvGateways.Items.Clear();
			foreach (IGateway gw in _remStore.Gateways)
			{
				ListViewItem item = new ListViewItem(gw.IPAddress.ToString());
				item.SubItems.Add(gw.Port.ToString());
				lvGateways.Items.Add(item);
			}
		}

		/// <summary>
		/// Changing rbAutoRepl.Checked here fires StartupBehavior_Changed, which writes the same
		/// AutoStart value back to the store.
		/// </summary>
		private void RefreshStartupBehavior()
		{
			if (_remStore.AutoStart)
			{
				rbAutoRepl.Checked = true;
				rbManualRepl.Checked = false;
			}
			else
			{
				rbManualRepl.Checked = true;
				rbAutoRepl.Checked = false;
			}
		}
		#endregion
		#region Event Handlers
		#region Gateway List
		/// <summary>
		/// Static, so the sort column and order persist across instances and are reused by the
		/// constructor.
		/// </summary>
		private static int m_iListSortColumn = 0;
		private static SortOrder m_ListSortOrder = SortOrder.Ascending;

		/// <summary>
		/// A click on the current column flips the order; a click on another column sorts it
		/// ascending. For example, with column 0 ascending, clicking 0 gives descending and
		/// clicking 1 gives ascending on column 1. Assigning a new sorter makes the list re-sort.
		/// </summary>
		private void lvGateways_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			if (e.Column == m_iListSortColumn)
			{
				if (m_ListSortOrder == SortOrder.Ascending)
					m_ListSortOrder = SortOrder.Descending;
				else
					m_ListSortOrder = SortOrder.Ascending;
			}
			else
			{
				m_ListSortOrder = SortOrder.Ascending;
			}
			m_iListSortColumn = e.Column;
			lvGateways.ListViewItemSorter = 
				new ListViewItemIPComparer(
				m_iListSortColumn, 
				m_ListSortOrder);
		}
		#endregion
		#region Buttons
		#region Refresh
		/// <summary>
		/// Unlike OnSelected, this also refreshes the Gateways collection before rebuilding the
		/// rows. Exceptions are not caught here.
		/// </summary>
		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
			using (new WaitCursorManager(this))
			{
				_remStore.Refresh();
				_remStore.Gateways.Refresh();
				RefreshGatewayListView();
				RefreshStartupBehavior();
			}
		}		
		#endregion
		#region Test
		/// <summary>
		/// A CantCompleteCommandException counts as a failed test and shows a warning. Any other
		/// exception goes to ExceptionHandler.
		/// </summary>
		private void btnTest_Click(object sender, System.EventArgs e)
		{
			using (new WaitCursorManager(this))
			{
				try
				{
					_remStore.Test();
					MessageBox.Show(
						StringResources.TEST_REMOTE_STORE_SUCCEEDED,
						StringResources.MAIN_WINDOW_TITLE,
						MessageBoxButtons.OK,
						MessageBoxIcon.Asterisk);
				}
				catch (CantCompleteCommandException)
				{
					MessageBox.Show(
						StringResources.WARN_TEST_REMOTE_STORE_FAILED,
						StringResources.MAIN_WINDOW_TITLE,
						MessageBoxButtons.OK,
						MessageBoxIcon.Asterisk);
				}
				catch (System.Exception eX)
				{
					ExceptionHandler.DispatchException(eX);
				}
			}
		}
		#endregion
		#region Start
		/// <summary>
		/// Labels and buttons are not updated here. They change only when Refresh runs from a store
		/// event or a later refresh.
		/// </summary>
		private void btnStart_Click(object sender, System.EventArgs e)
		{
			try
			{
				using (new WaitCursorManager(this.Parent))
				{
					_remStore.Start();
				}
			}
			catch (System.Exception eX)
			{
				ExceptionHandler.DispatchException(eX);
			}
		}
		#endregion
		#region Sync
		private void btnSync_Click(object sender, System.EventArgs e)
		{
			try
			{
				using (new WaitCursorManager(this.Parent))
				{
					_remStore.Sync();
				}
			}
			catch (System.Exception eX)
			{
				ExceptionHandler.DispatchException(eX);
			}
		}
		#endregion
		#region Stop
		private void btnStop_Click(object sender, System.EventArgs e)
		{
			try
			{
				using (new WaitCursorManager(this.Parent))
				{
					_remStore.Stop();
				}
			}
			catch (System.Exception eX)
			{
				ExceptionHandler.DispatchException(eX);
			}
		}
		#endregion
		#region Remove
		/// <summary>
		/// Each selected row is parsed back into an address and port and removed. If one removal
		/// throws, the remaining selected rows are skipped, and the matching handler shows a
		/// message.
		/// </summary>
		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			try
			{
				using (new WaitCursorManager(this.Parent))
				{
					foreach (ListViewItem item in lvGateways.SelectedItems)
					{
						IPAddress addr = IPAddress.Parse(item.Text);
						int port = Int32.Parse(item.SubItems[1].Text);
						_remStore.Gateways.Remove(addr, port);
					}
				}
			}
			catch (LocalSvcConnectionException)
			{
				MessageBox.Show(
					StringResources.CANNOT_CONNECT_TO_SERVICE,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
				Application.Exit();
				// Aborting the current thread raises ThreadAbortException, so the list rebuild
				// below never runs on this path.
				Thread.CurrentThread.Abort();
				
			}
			catch (CantCompleteCommandException ex)
			{
				MessageBox.Show(
					ex.Message,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
			}
			catch (GeoServerNotLicensedException ex)
			{
				MessageBox.Show(
					ex.Message, 
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
			}
			catch (RemoteStoreNotFoundException ex)
			{
				MessageBox.Show(
					ex.Message,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
			}
			catch (CantWriteException)
			{
				MessageBox.Show(
					StringResources.ERR_CANT_WRITE_REMOTE_INFO,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
			}
			catch (CantRemoveGatewayException ex)
			{
				MessageBox.Show(
					ex.Message,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
			}
			catch (CliMgtParameterException ex)
			{
				// A duplicate gateway gets its own message and focuses the IP box. Any other bad
				// parameter is formatted into the internal error message.
				string msg = null;
				BadParameterErrorValues errVal = ex.BadParameter;

				switch (errVal)
				{
						#region Gateway Already Added 
					case BadParameterErrorValues.GatewayIPAndPortAlreadyAdded:
						msg = StringResources.ERR_DUPLICATE_GATEWAY;
						this.ipGateway.Focus();
						break;
					default:
						msg = String.Format(StringResources.ERR_INTERNAL_ERROR, ex.BadParameter);
						break;
						#endregion
				}
				MessageBox.Show(
					msg,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
			}
			catch (System.Exception ex)
			{
				InternalErrorDialog dlg = new InternalErrorDialog(ex.ToString());
				dlg.ShowDialog();
				Application.Exit();
			}
			// Runs after handled errors too, so the rows show whatever the store still holds after
			// a partial removal.
			RefreshGatewayListView();
		}
		#endregion
		#region Populate
		/// <summary>
		/// Whether or not Populate fails, the Refresh handler then reloads the store, the gateway
		/// collection, the rows and the radio buttons.
		/// </summary>
		private void btnPopulate_Click(object sender, System.EventArgs e)
		{
			try
			{
				using (new WaitCursorManager(this.Parent))
				{
					_remStore.Gateways.Populate();
				}
			}
			catch (System.Exception eX)
			{
				ExceptionHandler.DispatchException(eX);
			}
			btnRefresh_Click(null, null);
		}
		#endregion
		#region Add
		/// <summary>
		/// Both fields are checked before the store is called. An invalid field shows a message and
		/// takes focus, and nothing is added.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			try
			{
				using (new WaitCursorManager(this.Parent))
				{
					#region Validation
					if (!ipGateway.IsValid)
					{
						MessageBox.Show(
							StringResources.ERR_INVALID_IP_ADDRESS,
							StringResources.MAIN_WINDOW_TITLE,
							MessageBoxButtons.OK,
							MessageBoxIcon.Asterisk);
						ipGateway.Focus();
					}
					else if (!txtSvrPort.IsValid)
					{
						MessageBox.Show(
							StringResources.ERR_INVALID_PORT,
							StringResources.MAIN_WINDOW_TITLE,
							MessageBoxButtons.OK,
							MessageBoxIcon.Asterisk);
						txtSvrPort.Focus();
					}
					#endregion
					else
					{
						// txtSvrPort is set to accept 1 through 65535. The store may still reject
						// the values; those cases are mapped in the CliMgtParameterException
						// handler below.
						_remStore.Gateways.Add(ipGateway.Value, txtSvrPort.Value);
					}
				}
			}
			catch (LocalSvcConnectionException)
			{
				MessageBox.Show(
					StringResources.CANNOT_CONNECT_TO_SERVICE,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
				Application.Exit();
				Thread.CurrentThread.Abort();
				
			}
			catch (CantCompleteCommandException ex)
			{
				MessageBox.Show(
					ex.Message,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
			}
			catch (GeoServerNotLicensedException ex)
			{
				MessageBox.Show(
					ex.Message, 
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
			}
			catch (RemoteStoreNotFoundException ex)
			{
				MessageBox.Show(
					ex.Message,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
			}
			catch (CantWriteException)
			{
				MessageBox.Show(
					StringResources.ERR_CANT_WRITE_REMOTE_INFO,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
			}
			catch (CliMgtParameterException ex)
			{
				string msg = null;
				BadParameterErrorValues errVal = ex.BadParameter;

				switch (errVal)
				{
						#region Invalid Port Value
					// Port errors focus the port box and select its text so the user can retype
					// it. IP and duplicate errors focus the address box instead.
					case BadParameterErrorValues.InvalidPortValue:
						msg = StringResources.ERR_INVALID_PORT;
						this.txtSvrPort.Focus();
						this.txtSvrPort.SelectAll();
						break;
						#endregion
						#region Bad DB Port Value
					case BadParameterErrorValues.BadDbGatewayPort:
						msg = StringResources.ERR_GATEWAY_PORT_IN_USE;
						this.txtSvrPort.Focus();
						this.txtSvrPort.SelectAll();
						break;
						#endregion	
						#region Gateway Already Added 
					case BadParameterErrorValues.GatewayIPAndPortAlreadyAdded:
						msg = StringResources.ERR_DUPLICATE_GATEWAY;
						this.ipGateway.Focus();
						break;
						#endregion
						#region Invalid IP Address
					case BadParameterErrorValues.InvalidIPAddress:
						msg = StringResources.ERR_INVALID_IP_ADDRESS;
						this.ipGateway.Focus();
						break;
						#endregion
						#region Too many Gateways
					case BadParameterErrorValues.TooManyGateways:
						msg = StringResources.ERR_TOO_MANY_GATEWAYS;
						break;
						#endregion
						#region Internal Error
					// BadGatewayIPAddress has no message of its own and is reported as an internal
					// error with its value.
					case BadParameterErrorValues.BadGatewayIPAddress:
					default:
						msg = String.Format(StringResources.ERR_INTERNAL_ERROR, ex.BadParameter);
						break;
						#endregion
				}
				MessageBox.Show(
					msg,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
			}
			catch (System.Exception ex)
			{
				InternalErrorDialog dlg = new InternalErrorDialog(ex.ToString());
				dlg.ShowDialog();
				Application.Exit();
			}
			// Rebuilding clears the selection, so the new row is not selected.
			RefreshGatewayListView();
		}
		#endregion
		#region Clear
		/// <summary>
		/// Clears only the entry fields; the gateway list and the store are not changed.
		/// </summary>
		private void btnClear_Click(object sender, System.EventArgs e)
		{
			this.ipGateway.Text = String.Empty;
			this.txtSvrPort.Text = String.Empty;
		}
		#endregion
		#endregion
		#region Startup Behaviors
		/// <summary>
		/// Only rbAutoRepl is wired to this handler. The two buttons share groupBox1, so checking
		/// Start Manually unchecks Start Automatically, which fires it and sets AutoStart to false.
		/// </summary>
		private void StartupBehavior_Changed(object sender, System.EventArgs e)
		{
			try
			{
				if (rbAutoRepl.Checked)
				{
					_remStore.AutoStart = true;
				}
				else
				{
					_remStore.AutoStart = false;
				}
			}
			catch (System.Exception eX)
			{
				ExceptionHandler.DispatchException(eX);
			}
		}
		#endregion
		#region lvGateways
		/// <summary>
		/// Remove is enabled only while at least one row is selected.
		/// </summary>
		private void lvGateways_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (lvGateways.SelectedItems.Count == 0)
			{
				this.btnRemove.Enabled = false;
			}
			else
			{
				this.btnRemove.Enabled = true;
			}
		}
		#endregion
		#endregion
	}

	#region ValueOutOfRangeEventArgs Declaration
	/// <summary>
	/// Carries a rejected integer and a Handled flag that starts false, so a handler can mark the
	/// value as dealt with. Nothing in this file raises it.
	/// </summary>
	public class ValueOutOfRangeEventArgs : System.EventArgs
	{
		private int _invalidValue;
		private bool _handled;
		#region Properties
		public int InvalidValue
		{
			get
			{
				return _invalidValue;
			}
		}
		public bool Handled
		{
			get
			{
				return _handled;
			}
			set
			{
				_handled = value;
			}
		}
		#endregion
		#region Constructors
		public ValueOutOfRangeEventArgs(int invalidValue)
		{
			_invalidValue = invalidValue;
			_handled = false;
		}
		#endregion
	}
	#endregion
}
