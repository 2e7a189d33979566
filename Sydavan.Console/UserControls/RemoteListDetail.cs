/*
 * Shows a tab that lists remote stores from an IRemoteStoreCollection and edits that list. Rows
 * are never edited directly. Collection events add or remove rows, and per-store events rewrite a
 * row's status, rate and sync cells. Every button forwards to the collection and relies on those
 * events to update the view. OnCreateControl must run before any rows appear, because it makes the
 * subscriptions; OnHandleDestroyed and Dispose take them back down. Each row is tied to its store
 * only by the store name in the first column.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

using Sydavan.ClientMgt;

namespace Sydavan.Console.UserControls
{
	public class RemoteListDetail : DetailTab
	{
		private ColumnHeader colRemStoreName;
		private ColumnHeader colRemStoreStatus;
		private ColumnHeader colRemStoreReqRate;
		private GroupBox grpAddRemStore;
		private Label lblName;
		private Label lblMgtPort;
		private Label lblGateway;
		private Label lblServerPort;
		private TextBox txtStoreName;
		private IPAddressBox ipGateway;
		private IPPortTextBox txtSvrPort;
		private IPPortTextBox txtMgtPort;
		private GroupBox grpReplicationControl;
		private Button btnRemove;
		private Button btnRefresh;
		private Button btnAdd;
		private Button btnStopAll;
		private Button btnSyncAll;
		private Button btnStartAll;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private ListView lvRemStores;
		private ColumnHeader colSync;
		/// <summary>
		/// Source of every row and the target of every button. Its events are what keep lvRemStores
		/// current.
		/// </summary>
		private IRemoteStoreCollection _remStoreColl;
		private Button btnClear;
		public RemoteListDetail(IRemoteStoreCollection remStoreColl)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			_remStoreColl = remStoreColl;
			this.ReScale();	
		}

		/// <summary>
		/// Subscribes first and then replays each existing store through the same added handler.
		/// That way, existing stores get the same row layout and per-store subscriptions as stores
		/// added later.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			_remStoreColl.RemoteStoreAdded += 
				new RemoteStoreChangedEventHandler(remStoreColl_RemoteStoreAdded);
			_remStoreColl.RemoteStoreRemoved +=
				new RemoteStoreChangedEventHandler(remStoreColl_RemoteStoreRemoved);
			
			// add the existing remote stores to the listview
			foreach( IRemoteStore rs in _remStoreColl )
			{
				remStoreColl_RemoteStoreAdded(rs);
			}			
		}
		
		/// <summary>
		/// The per-store loop mirrors the two subscriptions made in remStoreColl_RemoteStoreAdded,
		/// covering every store still in the collection.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			_remStoreColl.RemoteStoreAdded -= 
				new RemoteStoreChangedEventHandler(remStoreColl_RemoteStoreAdded);
			_remStoreColl.RemoteStoreRemoved -=
				new RemoteStoreChangedEventHandler(remStoreColl_RemoteStoreRemoved);
			foreach( IRemoteStore rs in _remStoreColl )
			{
				rs.RemoteStoreStatisticsChanged -= new RemoteStoreChangedEventHandler(remoteStore_RemoteStoreStatisticsChanged);
				rs.RemoteStoreStatusChanged -= new RemoteStoreChangedEventHandler(remoteStore_RemoteStoreStatusChanged);
			}
			
			base.OnHandleDestroyed (e);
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
				// The handlers on the individual stores are detached here as well.
				_remStoreColl.RemoteStoreAdded -= 
					new RemoteStoreChangedEventHandler(remStoreColl_RemoteStoreAdded);
				_remStoreColl.RemoteStoreRemoved -=
					new RemoteStoreChangedEventHandler(remStoreColl_RemoteStoreRemoved);		
				foreach( IRemoteStore rs in _remStoreColl )
				{
					rs.RemoteStoreStatisticsChanged -= new RemoteStoreChangedEventHandler(remoteStore_RemoteStoreStatisticsChanged);
					rs.RemoteStoreStatusChanged -= new RemoteStoreChangedEventHandler(remoteStore_RemoteStoreStatusChanged);
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lvRemStores = new System.Windows.Forms.ListView();
			this.colRemStoreName = new System.Windows.Forms.ColumnHeader();
			this.colRemStoreStatus = new System.Windows.Forms.ColumnHeader();
			this.colRemStoreReqRate = new System.Windows.Forms.ColumnHeader();
			this.colSync = new System.Windows.Forms.ColumnHeader();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.grpAddRemStore = new System.Windows.Forms.GroupBox();
			this.btnClear = new System.Windows.Forms.Button();
			this.txtSvrPort = new Sydavan.Console.UserControls.IPPortTextBox();
			this.txtMgtPort = new Sydavan.Console.UserControls.IPPortTextBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.txtStoreName = new System.Windows.Forms.TextBox();
			this.ipGateway = new Sydavan.Console.UserControls.IPAddressBox();
			this.lblServerPort = new System.Windows.Forms.Label();
			this.lblGateway = new System.Windows.Forms.Label();
			this.lblMgtPort = new System.Windows.Forms.Label();
			this.lblName = new System.Windows.Forms.Label();
			this.grpReplicationControl = new System.Windows.Forms.GroupBox();
			this.btnStopAll = new System.Windows.Forms.Button();
			this.btnSyncAll = new System.Windows.Forms.Button();
			this.btnStartAll = new System.Windows.Forms.Button();
			this.grpAddRemStore.SuspendLayout();
			this.grpReplicationControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// lvRemStores
			// 
			this.lvRemStores.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.colRemStoreName,
																						  this.colRemStoreStatus,
																						  this.colRemStoreReqRate,
																						  this.colSync});
			this.lvRemStores.FullRowSelect = true;
			this.lvRemStores.GridLines = true;
			this.lvRemStores.HideSelection = false;
			this.lvRemStores.Location = new System.Drawing.Point(32, 24);
			this.lvRemStores.MultiSelect = false;
			this.lvRemStores.Name = "lvRemStores";
			this.lvRemStores.Size = new System.Drawing.Size(312, 97);
			this.lvRemStores.TabIndex = 0;
			this.lvRemStores.UseCompatibleStateImageBehavior = false;
			this.lvRemStores.View = System.Windows.Forms.View.Details;
			this.lvRemStores.SelectedIndexChanged += new System.EventHandler(this.lvRemStores_SelectedIndexChanged);
			this.lvRemStores.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvRemStores_ColumnClick);
			// 
			// colRemStoreName
			// 
			this.colRemStoreName.Text = "Name";
			this.colRemStoreName.Width = 67;
			// 
			// colRemStoreStatus
			// 
			this.colRemStoreStatus.Text = "Replication Status";
			this.colRemStoreStatus.Width = 100;
			// 
			// colRemStoreReqRate
			// 
			this.colRemStoreReqRate.Text = "Request Rate";
			this.colRemStoreReqRate.Width = 79;
			// 
			// colSync
			// 
			this.colSync.Text = "Sync";
			this.colSync.Width = 62;
			// 
			// btnRemove
			// 
			this.btnRemove.Location = new System.Drawing.Point(48, 128);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(75, 23);
			this.btnRemove.TabIndex = 1;
			this.btnRemove.Text = "Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// btnRefresh
			// 
			this.btnRefresh.Location = new System.Drawing.Point(136, 128);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(75, 23);
			this.btnRefresh.TabIndex = 2;
			this.btnRefresh.Text = "Refresh";
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// grpAddRemStore
			// 
			this.grpAddRemStore.Controls.Add(this.btnClear);
			this.grpAddRemStore.Controls.Add(this.txtSvrPort);
			this.grpAddRemStore.Controls.Add(this.txtMgtPort);
			this.grpAddRemStore.Controls.Add(this.btnAdd);
			this.grpAddRemStore.Controls.Add(this.txtStoreName);
			this.grpAddRemStore.Controls.Add(this.ipGateway);
			this.grpAddRemStore.Controls.Add(this.lblServerPort);
			this.grpAddRemStore.Controls.Add(this.lblGateway);
			this.grpAddRemStore.Controls.Add(this.lblMgtPort);
			this.grpAddRemStore.Controls.Add(this.lblName);
			this.grpAddRemStore.Location = new System.Drawing.Point(32, 168);
			this.grpAddRemStore.Name = "grpAddRemStore";
			this.grpAddRemStore.Size = new System.Drawing.Size(296, 168);
			this.grpAddRemStore.TabIndex = 3;
			this.grpAddRemStore.TabStop = false;
			this.grpAddRemStore.Text = " Add Remote Store ";
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point(104, 128);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(75, 23);
			this.btnClear.TabIndex = 9;
			this.btnClear.Text = "Clear";
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// txtSvrPort
			// 
			this.txtSvrPort.Location = new System.Drawing.Point(120, 96);
			this.txtSvrPort.MaxLength = 5;
			this.txtSvrPort.MaxValue = 65535;
			this.txtSvrPort.MinValue = 1;
			this.txtSvrPort.Name = "txtSvrPort";
			this.txtSvrPort.Size = new System.Drawing.Size(48, 20);
			this.txtSvrPort.TabIndex = 7;
			this.txtSvrPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txtMgtPort
			// 
			this.txtMgtPort.Location = new System.Drawing.Point(120, 48);
			this.txtMgtPort.MaxLength = 5;
			this.txtMgtPort.MaxValue = 65535;
			this.txtMgtPort.MinValue = 1;
			this.txtMgtPort.Name = "txtMgtPort";
			this.txtMgtPort.Size = new System.Drawing.Size(48, 20);
			this.txtMgtPort.TabIndex = 3;
			this.txtMgtPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(16, 128);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(75, 23);
			this.btnAdd.TabIndex = 8;
			this.btnAdd.Text = "Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// txtStoreName
			// 
			this.txtStoreName.Location = new System.Drawing.Point(120, 24);
			this.txtStoreName.MaxLength = 79;
			this.txtStoreName.Name = "txtStoreName";
			this.txtStoreName.Size = new System.Drawing.Size(144, 20);
			this.txtStoreName.TabIndex = 1;
			this.txtStoreName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtStoreName_KeyPress);
			// 
			// ipGateway
			// 
			this.ipGateway.AllZerosErrResourceName = "ERR_INVALID_IP_ADDRESS";
			this.ipGateway.Location = new System.Drawing.Point(120, 72);
			this.ipGateway.Name = "ipGateway";
			this.ipGateway.Size = new System.Drawing.Size(144, 20);
			this.ipGateway.TabIndex = 5;
			this.ipGateway.ValidationErrResourceName = "ERR_INVALID_IP_ADDRESS";
			// 
			// lblServerPort
			// 
			this.lblServerPort.Location = new System.Drawing.Point(8, 96);
			this.lblServerPort.Name = "lblServerPort";
			this.lblServerPort.Size = new System.Drawing.Size(72, 16);
			this.lblServerPort.TabIndex = 6;
			this.lblServerPort.Text = "Server Port:";
			// 
			// lblGateway
			// 
			this.lblGateway.Location = new System.Drawing.Point(8, 72);
			this.lblGateway.Name = "lblGateway";
			this.lblGateway.Size = new System.Drawing.Size(72, 16);
			this.lblGateway.TabIndex = 4;
			this.lblGateway.Text = "Gateway IP:";
			// 
			// lblMgtPort
			// 
			this.lblMgtPort.Location = new System.Drawing.Point(8, 48);
			this.lblMgtPort.Name = "lblMgtPort";
			this.lblMgtPort.Size = new System.Drawing.Size(104, 16);
			this.lblMgtPort.TabIndex = 2;
			this.lblMgtPort.Text = "Management Port:";
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 24);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(40, 16);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "Name:";
			// 
			// grpReplicationControl
			// 
			this.grpReplicationControl.Controls.Add(this.btnStopAll);
			this.grpReplicationControl.Controls.Add(this.btnSyncAll);
			this.grpReplicationControl.Controls.Add(this.btnStartAll);
			this.grpReplicationControl.Location = new System.Drawing.Point(32, 352);
			this.grpReplicationControl.Name = "grpReplicationControl";
			this.grpReplicationControl.Size = new System.Drawing.Size(296, 64);
			this.grpReplicationControl.TabIndex = 4;
			this.grpReplicationControl.TabStop = false;
			this.grpReplicationControl.Text = " Replication Control ";
			// 
			// btnStopAll
			// 
			this.btnStopAll.Enabled = false;
			this.btnStopAll.Location = new System.Drawing.Point(192, 24);
			this.btnStopAll.Name = "btnStopAll";
			this.btnStopAll.Size = new System.Drawing.Size(75, 23);
			this.btnStopAll.TabIndex = 2;
			this.btnStopAll.Text = "Stop All";
			this.btnStopAll.Click += new System.EventHandler(this.btnStopAll_Click);
			// 
			// btnSyncAll
			// 
			this.btnSyncAll.Enabled = false;
			this.btnSyncAll.Location = new System.Drawing.Point(104, 24);
			this.btnSyncAll.Name = "btnSyncAll";
			this.btnSyncAll.Size = new System.Drawing.Size(75, 23);
			this.btnSyncAll.TabIndex = 1;
			this.btnSyncAll.Text = "Sync All";
			this.btnSyncAll.Click += new System.EventHandler(this.btnSyncAll_Click);
			// 
			// btnStartAll
			// 
			this.btnStartAll.Enabled = false;
			this.btnStartAll.Location = new System.Drawing.Point(16, 24);
			this.btnStartAll.Name = "btnStartAll";
			this.btnStartAll.Size = new System.Drawing.Size(75, 23);
			this.btnStartAll.TabIndex = 0;
			this.btnStartAll.Text = "Start All";
			this.btnStartAll.Click += new System.EventHandler(this.btnStartAll_Click);
			// 
			// RemoteListDetail
			// 
			this.Controls.Add(this.grpReplicationControl);
			this.Controls.Add(this.grpAddRemStore);
			this.Controls.Add(this.btnRefresh);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.lvRemStores);
			this.Name = "RemoteListDetail";
			this.Size = new System.Drawing.Size(1409, 651);
			this.grpAddRemStore.ResumeLayout(false);
			this.grpAddRemStore.PerformLayout();
			this.grpReplicationControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Refreshes the collection, then passes nulls to the selection handler purely to reset the
		/// Remove button. That handler ignores its sender and arguments.
		/// </summary>
		public override void OnSelected()
		{
			_remStoreColl.Refresh();
			lvRemStores_SelectedIndexChanged(null,null);
		}

		/// <summary>
		/// Failures are swallowed so that a periodic refresh never raises a dialog. The Refresh
		/// button, by contrast, sends its errors to ExceptionHandler.
		/// </summary>
		public override void AutoRefresh()
		{
			try
			{
				_remStoreColl.Refresh();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Don't allow spaces and commas in the textbox
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtStoreName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// A typed space or comma is dropped before it reaches the box. Tab is not checked
			// here.
			if( e.KeyChar == ' ' ||
				e.KeyChar == ',' )
			{
				e.Handled = true;
				return;
			}

			if( Char.IsControl(e.KeyChar) )
			{
				// Character 0x16 is the Ctrl+V key char. The whole paste is rejected if the
				// clipboard text holds a space, comma or tab, so pasting "east,1" inserts nothing.
				// btnAdd_Click checks the same three characters again.
				if( e.KeyChar == '\x16' )
				{
					IDataObject data = Clipboard.GetDataObject();					
					if( data.GetDataPresent(DataFormats.Text) )
					{
						string s = (string)data.GetData(DataFormats.Text);
						if( s.IndexOfAny(new char[]{' ',',','\t'}) > -1 )
						{
							e.Handled = true;
						}
					}
				}
			}
		}

		#region Helpers 
		/// <summary>
		/// Performs a linear scan that compares the store name with each row's first-column text.
		/// The first match wins, and null means the store has no row.
		/// </summary>
		private ListViewItem FindListViewItem(IRemoteStore remStore)
		{
			foreach( ListViewItem lvi in lvRemStores.Items )
			{
				if( lvi.Text == remStore.Name )
				{
					return lvi;
				}
			}

			return null;
		}

		#endregion	
		#region Event Handlers
		/// <summary>
		/// Builds the cells in column order: Name, Replication Status, Request Rate, Sync. The
		/// update handlers write SubItems[1] to [3] by index, so this order must stay in step with
		/// the columns. Sync shows "Pending" only for a started store that is syncing. The bulk
		/// buttons are enabled once at least one row exists.
		/// </summary>
		private void remStoreColl_RemoteStoreAdded(IRemoteStore remoteStore)
		{
			ListViewItem lvi = new ListViewItem(remoteStore.Name);
			lvi.SubItems.Add(remoteStore.Status.ToString());
			lvi.SubItems.Add(remoteStore.RequestRate.ToString());

			if( remoteStore.Status == StoreStatus.Started )
			{
				if( remoteStore.Syncing )
				{
					lvi.SubItems.Add("Pending");
				}
				else
				{
					lvi.SubItems.Add(string.Empty);				
				}
			}
			else
			{
				lvi.SubItems.Add(string.Empty);				
			}

			lvRemStores.Items.Add(lvi);

			btnStartAll.Enabled = true;
			btnStopAll.Enabled = true;
			btnSyncAll.Enabled = true;

			remoteStore.RemoteStoreStatisticsChanged += new RemoteStoreChangedEventHandler(remoteStore_RemoteStoreStatisticsChanged);
			remoteStore.RemoteStoreStatusChanged += new RemoteStoreChangedEventHandler(remoteStore_RemoteStoreStatusChanged);
		}

		/// <summary>
		/// Unsubscribes before looking for the row, so a store with no row still loses its
		/// handlers. The bulk buttons are disabled only if the collection reports Count 0 while
		/// this event runs.
		/// </summary>
		private void remStoreColl_RemoteStoreRemoved(IRemoteStore remoteStore)
		{
			remoteStore.RemoteStoreStatisticsChanged -= new RemoteStoreChangedEventHandler(remoteStore_RemoteStoreStatisticsChanged);
			remoteStore.RemoteStoreStatusChanged -= new RemoteStoreChangedEventHandler(remoteStore_RemoteStoreStatusChanged);

			ListViewItem lvi = FindListViewItem(remoteStore);
			if( lvi == null )
			{
				return;
			}

			lvi.Remove();

			if( _remStoreColl.Count == 0)
			{
				btnStartAll.Enabled = false;
				btnStopAll.Enabled = false;
				btnSyncAll.Enabled = false;
			}

		}

		/// <summary>
		/// Rewrites the rate and Sync cells using the same "Pending" rule as
		/// remStoreColl_RemoteStoreAdded.
		/// </summary>
		private void remoteStore_RemoteStoreStatisticsChanged(IRemoteStore remoteStore)
		{
			ListViewItem lvi = FindListViewItem(remoteStore);
			if( lvi == null )
			{
				return;
			}
			lvi.SubItems[2].Text = remoteStore.RequestRate.ToString();

			if( remoteStore.Status == StoreStatus.Started )
			{
				if( remoteStore.Syncing )
				{
					lvi.SubItems[3].Text = "Pending";
				}
				else
				{
					lvi.SubItems[3].Text = string.Empty;				
				}
			}
			else
			{
				lvi.SubItems[3].Text = string.Empty;				
			}
		}

		/// <summary>
		/// Only the status cell changes here. The Sync cell follows a status change only on the
		/// next statistics event.
		/// </summary>
		private void remoteStore_RemoteStoreStatusChanged(IRemoteStore remoteStore)
		{
			ListViewItem lvi = FindListViewItem(remoteStore);
			if( lvi == null )
			{
				return;
			}
			lvi.SubItems[1].Text = remoteStore.Status.ToString();
		}

		/// <summary>
		/// Only asks the collection to remove the store by its row text. The row itself disappears
		/// when RemoteStoreRemoved fires. The wait cursor stays on while the confirmation dialog is
		/// open.
		/// </summary>
		private void btnRemove_Click(object sender, EventArgs e)
		{
			if( lvRemStores.SelectedItems.Count == 0 )
			{
				return;
			}

			try
			{
				using( new WaitCursorManager(this.Parent) )
				{
					ListViewItem lvi = lvRemStores.SelectedItems[0];

					string message = string.Format(StringResources.PROMPT_FOR_REMOVE_REMOTE,lvi.Text);

					// Warn user about removing store
					DialogResult dr = MessageBox.Show(message,
														StringResources.MAIN_WINDOW_TITLE,
														MessageBoxButtons.YesNo,
														MessageBoxIcon.Question);

					if( dr == DialogResult.Yes )
					{
						_remStoreColl.Remove(lvi.Text);
					}
				}			
			}
			catch( Exception ex )
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
			try
			{
				using( new WaitCursorManager(this.Parent) )
				{
					_remStoreColl.Refresh();
				}
			}
			catch( Exception ex )
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		/// <summary>
		/// Checks the fields in order: name, gateway, management port, then server port. The first
		/// failure shows a message, focuses that field and adds nothing. On success, the gateway is
		/// built from the IP address and server port, and the management port is passed to Add on
		/// its own. The fields are cleared only if Add returns normally, so input is kept for
		/// correction after any exception. The new row comes from the RemoteStoreAdded event.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			try
			{
				using( new WaitCursorManager(this.Parent) )
				{
					if( txtStoreName.Text.Length==0 ||
						txtStoreName.Text.Length>79 ||
						txtStoreName.Text.IndexOfAny(new char[]{' ',',','\t'}) > -1 )
					{
						MessageBox.Show(StringResources.ERR_INVALID_REMOTE_STORE_NAME,
							StringResources.MAIN_WINDOW_TITLE,
							MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						txtStoreName.Focus();
					}
					else if( !ipGateway.IsValid )
					{
						MessageBox.Show(StringResources.ERR_INVALID_IP_ADDRESS,
							StringResources.MAIN_WINDOW_TITLE,
							MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						ipGateway.Focus();
					}
					else if( !txtMgtPort.IsValid )
					{
						MessageBox.Show(StringResources.ERR_INVALID_PORT,
							StringResources.MAIN_WINDOW_TITLE,
							MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						txtMgtPort.Focus();
					}
					else if( !txtSvrPort.IsValid)
					{
						MessageBox.Show(StringResources.ERR_INVALID_PORT,
							StringResources.MAIN_WINDOW_TITLE,
							MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						txtSvrPort.Focus();
					}
					else
					{
						IGateway gw = new Gateway(ipGateway.Value,txtSvrPort.Value);
						_remStoreColl.Add(txtStoreName.Text,txtMgtPort.Value,gw);

						// Clear
						txtStoreName.Text = string.Empty;
						txtMgtPort.Text = string.Empty;
						txtSvrPort.Text = string.Empty;
						ipGateway.Text = string.Empty;

					}
				} // using wait cursor
				return;
			}
			catch(LocalSvcConnectionException)
			{
				// Losing the local service connection ends the application: it shows a warning,
				// calls Application.Exit, then aborts the current thread.
				MessageBox.Show(StringResources.CANNOT_CONNECT_TO_SERVICE,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,MessageBoxIcon.Warning);
				Application.Exit();
				Thread.CurrentThread.Abort();
			}
			catch(CantCompleteCommandException ex)
			{
				MessageBox.Show(ex.Message,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
			catch(CantWriteException)
			{
				MessageBox.Show(StringResources.ERR_CANT_WRITE_REMOTE_INFO,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
			catch(GeoServerNotLicensedException ex)
			{
				MessageBox.Show(ex.Message,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
			catch(RemoteStoreAlreadyExistsException ex)
			{
				MessageBox.Show(ex.Message,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
			catch(CliMgtParameterException ex)
			{
				// Maps each rejected parameter to a message and the field to correct. For
				// RemStoreExists, the exception's own text is used. Unrecognised values are
				// formatted into ERR_INTERNAL_ERROR together with the parameter value.
				string s = null;
				switch(ex.BadParameter)
				{
					case BadParameterErrorValues.BadRemStoreGatewayPort:
						s = StringResources.ERR_INVALID_PORT;
						txtSvrPort.Focus();
						txtSvrPort.SelectAll();
						break;
					case BadParameterErrorValues.BadRemStoreMgtPort:
						s = StringResources.ERR_INVALID_PORT;
						txtMgtPort.Focus();
						txtMgtPort.SelectAll();
						break;
					case BadParameterErrorValues.RemStorePortsIdentical:
						s = StringResources.ERR_PORTS_MUST_BE_DIFFERENT;
						txtMgtPort.Focus();						
						break;
					case BadParameterErrorValues.BadRemStoreName:
						s = StringResources.ERR_INVALID_REMOTE_STORE_NAME;
						txtStoreName.Focus();
						txtStoreName.SelectAll();
						break;
					case BadParameterErrorValues.RemStoreExists:
						s = ex.Message;
						txtStoreName.Focus();
						txtStoreName.SelectAll();
						break;
					// gateway issues
					case BadParameterErrorValues.BadRemStoreGatewayAddress:
						s = StringResources.ERR_INVALID_IP_ADDRESS;
						ipGateway.Focus();
						break;
					case BadParameterErrorValues.RemStoreGatewayExists:
						s = StringResources.ERR_DUPLICATE_GATEWAY_ACROSS_STORES;
						ipGateway.Focus();
						break;
					case BadParameterErrorValues.TooManyRemStores:
						s = StringResources.ERR_TOO_MANY_REMSTORES;
						ipGateway.Focus();
						break;
					default:
						s = string.Format(StringResources.ERR_INTERNAL_ERROR,ex.BadParameter);
						break;
				}

				MessageBox.Show(s,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
			catch(Exception ex)
			{
				// Any other exception shows its full text in a dialog and then exits the
				// application.
				InternalErrorDialog dlg = new InternalErrorDialog(ex.ToString());
				dlg.ShowDialog();
				Application.Exit();
			}
		}

		/// <summary>
		/// The bulk actions leave the rows alone. Any visible change arrives through each store's
		/// status and statistics events.
		/// </summary>
		private void btnStartAll_Click(object sender, System.EventArgs e)
		{
			try
			{
				using( new WaitCursorManager(this.Parent) )
				{
					_remStoreColl.StartAll();
				}
			}
			catch( Exception ex )
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		private void btnSyncAll_Click(object sender, System.EventArgs e)
		{
			try
			{
				using( new WaitCursorManager(this.Parent) )
				{
					_remStoreColl.SyncAll();
				}
			}
			catch( Exception ex )
			{
				ExceptionHandler.DispatchException(ex);
			}
		}

		private void btnStopAll_Click(object sender, System.EventArgs e)
		{
			try
			{
				using( new WaitCursorManager(this.Parent) )
				{
					_remStoreColl.StopAll();
				}
			}
			catch( Exception ex )
			{
				ExceptionHandler.DispatchException(ex);
			}
		}
		

		#endregion

		/// <summary>
		/// Performs the same four-field reset as a successful add.
		/// </summary>
		private void btnClear_Click(object sender, System.EventArgs e)
		{
			txtStoreName.Text = string.Empty;
			txtMgtPort.Text = string.Empty;
			txtSvrPort.Text = string.Empty;
			ipGateway.Text = string.Empty;
		}

		/// <summary>
		/// Remove is enabled exactly when a row is selected, since MultiSelect is off and at most
		/// one row can be.
		/// </summary>
		private void lvRemStores_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( lvRemStores.SelectedItems.Count == 0 )
			{
				btnRemove.Enabled = false;
				return;
			}

			btnRemove.Enabled = true;
		}


		/// <summary>
		/// These are static, so the last sort column and order are shared by every instance of this
		/// control.
		/// </summary>
		private static int _listSortColumn = 0;
		private static SortOrder _listSortOrder = SortOrder.Ascending;

		/// <summary>
		/// Clicking the current column again flips its order, and a different column always starts
		/// ascending. For example, clicking column 1, then column 1, then column 2 gives Ascending,
		/// Descending, Ascending.
		/// </summary>
		private void lvRemStores_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			if (e.Column == _listSortColumn) 
			{
				if( _listSortOrder == SortOrder.Ascending )
				{
					_listSortOrder = SortOrder.Descending;
				}
				else
				{
					_listSortOrder = SortOrder.Ascending;			
				}
			} 
			else 
			{
				_listSortOrder = SortOrder.Ascending;				
			}

			_listSortColumn = e.Column;

			// Assigning a new sorter makes the ListView re-sort immediately with the new column
			// and order.
			lvRemStores.ListViewItemSorter = new ListViewItemComparer(_listSortColumn,_listSortOrder);
		}
		/// <summary>
		/// Column 2 (Request Rate) is compared numerically; every other column uses string.Compare.
		/// Descending order negates the text result, while the numeric path swaps its operands
		/// instead.
		/// </summary>
		class ListViewItemComparer : IComparer 
		{		
			private int _col;
			private SortOrder _order = SortOrder.Ascending;

			public ListViewItemComparer( int column,SortOrder order) 
			{
				_col = column;
				_order = order;
			}

			public int Compare(object x, object y) 
			{
				if( _col == 2)
					return IntComparer(((ListViewItem)x).SubItems[_col].Text,((ListViewItem)y).SubItems[_col].Text);

				int returnVal = 0;
				returnVal = string.Compare(((ListViewItem)x).SubItems[_col].Text,
					((ListViewItem)y).SubItems[_col].Text);

				if( _order == SortOrder.Descending )
					returnVal = -returnVal;

				return returnVal;
			}
			/// <summary>
			/// Int32.Parse throws on bad text, and the catch keeps whatever was already parsed.
			/// "abc" against "5" gives 0 against 0, because s2 is never parsed. "5" against "abc"
			/// gives 5 against 0.
			/// </summary>
			private int IntComparer(string s1,string s2)
			{
				int i1 = 0;
				int i2 = 0;
				try
				{
					if( s1!=null && s1.Length>0 )
					{
						i1 = Int32.Parse(s1);
					}
					if( s2!=null && s2.Length>0 )
					{
						i2 = Int32.Parse(s2);
					}
				}
				catch
				{				
				}
				if( _order == SortOrder.Descending )
					return i2 - i1;
				return i1 - i2;		
			}

		}// compare
	}// end remoteliustdetail
}
