/*
 * Detail tab for a remote client's gateway settings, working on one IRemoteStore passed to the
 * constructor. It shows the store's connection status and management port, lists its gateways, and
 * lets the user add, remove, populate and refresh them. Each add or remove changes the store's
 * Gateways collection and then rebuilds the list from the store rather than editing rows directly.
 * The store's status-change event is hooked in OnCreateControl and removed when the handle is
 * destroyed or on dispose, and each event reruns UpdateStatus.
 */
using System;
using System.Net;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics.CodeAnalysis;

using Sydavan.ClientMgt;

namespace Sydavan.Console.UserControls
{
    public class RemoteClientDetail : Sydavan.Console.UserControls.DetailTab
    {
        private Container components = null;
        private Button btnRefresh;
        private System.Windows.Forms.GroupBox grpGatewayList;
        private Button btnPopulate;
        private Button btnRemove;
        /// <summary>
        /// Rows mirror the store's gateways; each row's text and first subitem are parsed back into
        /// an IP and port when removing.
        /// </summary>
        private System.Windows.Forms.ListView lvGateways;
        private System.Windows.Forms.GroupBox grpAddGateway;
        private IPPortTextBox txtSvrPort;
        private Button btnAdd;
        private Label lblServerPort;
        private IPAddressBox ipGateway;
        private Label lblGatewayIP;
        private Label lblMgtPort;
        private Label lblStatus;
        private Label lblStatusVal;
        private Label lblManagementPort;
        private Label lblMgtPortVal;
        private IPPortTextBox txtMgtPort;
        private Button btnClear;
        private System.Windows.Forms.ColumnHeader colIP;
        private System.Windows.Forms.ColumnHeader colSvrPort;
        /// <summary>
        /// Store that every button and list reads from and writes to; it is supplied once by the
        /// constructor.
        /// </summary>
        private IRemoteStore _remClientConfig;

        public RemoteClientDetail(IRemoteStore remClientConfig)
        {
            InitializeComponent();

            _remClientConfig = remClientConfig;

            ReScale();

            // Both value labels start empty in place of the designer's "N/A"; UpdateStatus then
            // fills them from the store.
            lblStatusVal.Text = string.Empty;
            lblMgtPortVal.Text = string.Empty;
            // Status is shown at once because the change event is only hooked later, in
            // OnCreateControl.
            UpdateStatus(remClientConfig);
        }

        protected override void Dispose(bool disposing )
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The status handler is removed here as well as in OnHandleDestroyed, so a
                // disposed control gets no further status updates.
                _remClientConfig.RemoteStoreStatusChanged -= new RemoteStoreChangedEventHandler(Refresh);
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
            this.btnRefresh = new System.Windows.Forms.Button();
            this.grpGatewayList = new System.Windows.Forms.GroupBox();
            this.btnPopulate = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.lvGateways = new System.Windows.Forms.ListView();
            this.colIP = new System.Windows.Forms.ColumnHeader();
            this.colSvrPort = new System.Windows.Forms.ColumnHeader();
            this.grpAddGateway = new System.Windows.Forms.GroupBox();
            this.lblMgtPort = new System.Windows.Forms.Label();
            this.txtMgtPort = new Sydavan.Console.UserControls.IPPortTextBox();
            this.txtSvrPort = new Sydavan.Console.UserControls.IPPortTextBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.lblServerPort = new System.Windows.Forms.Label();
            this.ipGateway = new Sydavan.Console.UserControls.IPAddressBox();
            this.lblGatewayIP = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblStatusVal = new System.Windows.Forms.Label();
            this.lblManagementPort = new System.Windows.Forms.Label();
            this.lblMgtPortVal = new System.Windows.Forms.Label();
            this.btnClear = new System.Windows.Forms.Button();
            this.grpGatewayList.SuspendLayout();
            this.grpAddGateway.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(184, 120);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.TabIndex = 3;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // grpGatewayList
            // 
            this.grpGatewayList.Controls.Add(this.btnPopulate);
            this.grpGatewayList.Controls.Add(this.btnRemove);
            this.grpGatewayList.Controls.Add(this.lvGateways);
            this.grpGatewayList.Controls.Add(this.btnRefresh);
            this.grpGatewayList.Location = new System.Drawing.Point(32, 72);
            this.grpGatewayList.Name = "grpGatewayList";
            this.grpGatewayList.Size = new System.Drawing.Size(272, 160);
            this.grpGatewayList.TabIndex = 4;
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
            this.grpAddGateway.Controls.Add(this.lblMgtPort);
            this.grpAddGateway.Controls.Add(this.txtMgtPort);
            this.grpAddGateway.Controls.Add(this.txtSvrPort);
            this.grpAddGateway.Controls.Add(this.btnAdd);
            this.grpAddGateway.Controls.Add(this.lblServerPort);
            this.grpAddGateway.Controls.Add(this.ipGateway);
            this.grpAddGateway.Controls.Add(this.lblGatewayIP);
            this.grpAddGateway.Location = new System.Drawing.Point(32, 248);
            this.grpAddGateway.Name = "grpAddGateway";
            this.grpAddGateway.Size = new System.Drawing.Size(272, 128);
            this.grpAddGateway.TabIndex = 5;
            this.grpAddGateway.TabStop = false;
            this.grpAddGateway.Text = " Add New Gateway ";
            // 
            // lblMgtPort
            // 
            this.lblMgtPort.Location = new System.Drawing.Point(8, 24);
            this.lblMgtPort.Name = "lblMgtPort";
            this.lblMgtPort.Size = new System.Drawing.Size(104, 16);
            this.lblMgtPort.TabIndex = 0;
            this.lblMgtPort.Text = "Management Port:";
            // 
            // txtMgtPort
            // 
            this.txtMgtPort.Location = new System.Drawing.Point(112, 24);
            this.txtMgtPort.MaxLength = 5;
            this.txtMgtPort.MaxValue = 65535;
            this.txtMgtPort.MinValue = 1;
            this.txtMgtPort.Name = "txtMgtPort";
            this.txtMgtPort.Size = new System.Drawing.Size(48, 20);
            this.txtMgtPort.TabIndex = 1;
            this.txtMgtPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtSvrPort
            // 
            this.txtSvrPort.Location = new System.Drawing.Point(112, 72);
            this.txtSvrPort.MaxLength = 5;
            this.txtSvrPort.MaxValue = 65535;
            this.txtSvrPort.MinValue = 1;
            this.txtSvrPort.Name = "txtSvrPort";
            this.txtSvrPort.Size = new System.Drawing.Size(48, 20);
            this.txtSvrPort.TabIndex = 5;
            this.txtSvrPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(8, 96);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.TabIndex = 6;
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // lblServerPort
            // 
            this.lblServerPort.Location = new System.Drawing.Point(8, 72);
            this.lblServerPort.Name = "lblServerPort";
            this.lblServerPort.Size = new System.Drawing.Size(72, 16);
            this.lblServerPort.TabIndex = 4;
            this.lblServerPort.Text = "Server Port:";
            // 
            // ipGateway
            // 
            this.ipGateway.AllZerosErrResourceName = "ERR_INVALID_IP_ADDRESS";
            this.ipGateway.Location = new System.Drawing.Point(112, 48);
            this.ipGateway.Name = "ipGateway";
            this.ipGateway.Size = new System.Drawing.Size(144, 20);
            this.ipGateway.TabIndex = 3;
            this.ipGateway.ValidationErrResourceName = "ERR_INVALID_IP_ADDRESS";
            // 
            // lblGatewayIP
            // 
            this.lblGatewayIP.Location = new System.Drawing.Point(8, 48);
            this.lblGatewayIP.Name = "lblGatewayIP";
            this.lblGatewayIP.Size = new System.Drawing.Size(72, 16);
            this.lblGatewayIP.TabIndex = 2;
            this.lblGatewayIP.Text = "IP Address:";
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(32, 16);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(104, 16);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Connection Status:";
            // 
            // lblStatusVal
            // 
            this.lblStatusVal.Location = new System.Drawing.Point(144, 16);
            this.lblStatusVal.Name = "lblStatusVal";
            this.lblStatusVal.Size = new System.Drawing.Size(136, 16);
            this.lblStatusVal.TabIndex = 1;
            this.lblStatusVal.Text = "N/A";
            // 
            // lblManagementPort
            // 
            this.lblManagementPort.Location = new System.Drawing.Point(32, 40);
            this.lblManagementPort.Name = "lblManagementPort";
            this.lblManagementPort.Size = new System.Drawing.Size(104, 16);
            this.lblManagementPort.TabIndex = 2;
            this.lblManagementPort.Text = "Management Port:";
            // 
            // lblMgtPortVal
            // 
            this.lblMgtPortVal.Location = new System.Drawing.Point(144, 40);
            this.lblMgtPortVal.Name = "lblMgtPortVal";
            this.lblMgtPortVal.Size = new System.Drawing.Size(64, 16);
            this.lblMgtPortVal.TabIndex = 3;
            this.lblMgtPortVal.Text = "N/A";
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(96, 96);
            this.btnClear.Name = "btnClear";
            this.btnClear.TabIndex = 7;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // RemoteClientDetail
            // 
            this.Controls.Add(this.lblMgtPortVal);
            this.Controls.Add(this.lblManagementPort);
            this.Controls.Add(this.lblStatusVal);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.grpAddGateway);
            this.Controls.Add(this.grpGatewayList);
            this.Name = "RemoteClientDetail";
            this.Size = new System.Drawing.Size(1409, 651);
            this.grpGatewayList.ResumeLayout(false);
            this.grpAddGateway.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public override void AutoRefresh()
        {
            try
            {
                // The store is reloaded first so the count comparison uses fresh data; any
                // exception in this block is caught and ignored, which leaves the view as it was.
                _remClientConfig.Refresh();

                //repopulate the list view
                if (_remClientConfig.Gateways.Count != lvGateways.Items.Count)
                {
                    // The list is rebuilt only when the gateway count differs from the row count,
                    // e.g. 3 gateways against 2 rows; a swap that keeps the count the same is not
                    // shown until OnSelected or the Refresh button runs.
                    RefreshGatewayListView();
                }
            }
            catch
            {}
        }

        public override void OnSelected()
        {
            // Unlike AutoRefresh, selection always reloads the store and rebuilds the list.
            _remClientConfig.Refresh();

            RefreshGatewayListView();

            // Clearing the list also clears its selection, so this call with null arguments
            // disables the Remove button.
            lvGateways_SelectedIndexChanged(null, null);
            // Pre-fills the add form: the management port comes from the store, and the server
            // port from the first gateway when there is one.
            txtMgtPort.Text = _remClientConfig.ManagementPort.ToString();
            if (_remClientConfig.Gateways.Count > 0)
                txtSvrPort.Text = _remClientConfig.Gateways[0].Port.ToString();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // The hook is placed here rather than in the constructor, so events reach this handler
            // only after the control has been created.
            _remClientConfig.RemoteStoreStatusChanged += new RemoteStoreChangedEventHandler(Refresh);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
        	_remClientConfig.RemoteStoreStatusChanged -= new RemoteStoreChangedEventHandler(Refresh);

            base.OnHandleDestroyed(e);
        }


        // event handlers

        private void Refresh(IRemoteStore remClientConfig)
        {
            // The status-change handler shares UpdateStatus with the constructor, so both paths
            // show status and port the same way.
            UpdateStatus(remClientConfig);
        }

        private void UpdateStatus(IRemoteStore remClientConfig)
        {
            // Populate is enabled only when Connected, while Refresh and Add stay enabled in all
            // three listed states; a status outside these cases leaves the label and buttons
            // unchanged.
            switch (remClientConfig.Status)
            {
                case StoreStatus.Connected:
                    lblStatusVal.Text = "Connected";
                    btnPopulate.Enabled = true;
                    btnRefresh.Enabled = true;
                    btnAdd.Enabled = true;
                    break;
                case StoreStatus.NotConfigured:
                    lblStatusVal.Text = "Not configured";
                    btnPopulate.Enabled = false;
                    btnRefresh.Enabled = true;
                    btnAdd.Enabled = true;
                    break;
                case StoreStatus.Disconnected:
                    lblStatusVal.Text = "Unable to connect";
                    btnPopulate.Enabled = false;
                    btnRefresh.Enabled = true;
                    btnAdd.Enabled = true;
                    break;
            }

            // The management port label is updated whatever the status.
            lblMgtPortVal.Text = remClientConfig.ManagementPort.ToString();

            // Parent is null until the control is placed in a container; after that, the
            // grandparent is cast to frmMain, and any other type makes the cast throw
            // InvalidCastException.
            if (this.Parent != null)
            {
                frmMain f = (frmMain)this.Parent.Parent;
                f.CheckForGeoServerLicense();
            }

        }

        private void RefreshGatewayListView()
        {
            // Rows are rebuilt from scratch on each call: column one holds the gateway's IP text
            // and column two its port, the same text btnRemove_Click parses back.
            lvGateways.Items.Clear();

            foreach (IGateway gateway in _remClientConfig.Gateways)
            {
                ListViewItem item = new ListViewItem(gateway.IPAddress.ToString());
                item.SubItems.Add(gateway.Port.ToString());
                lvGateways.Items.Add(item);

            }
        }

        private void lvGateways_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Remove is enabled only while at least one row is selected.
            if (lvGateways.SelectedItems.Count == 0)
            {
                btnRemove.Enabled = false;
                return;
            }

            btnRemove.Enabled = true;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1306:SetLocaleForDataTypes",                   
                   Justification = "CultruleInfo is not applicable to these data types.")]     
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            int mgtPort;

            try
            {
                // The WaitCursorManager is disposed on every exit from this block, including the
                // early returns and exceptions.
                using (new WaitCursorManager(this.Parent))
                {
                    // Checks run in this order: IP, server port, ports differ, management port.
                    // The first failure shows a message, focuses the field and returns without
                    // touching the store.
                    if (!ipGateway.IsValid)
                    {
                        MessageBox.Show(StringResources.ERR_INVALID_IP_ADDRESS, StringResources.MAIN_WINDOW_TITLE, 
                                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        ipGateway.Focus();
                        return;
                    }
                    else if (!txtSvrPort.IsValid)
                    {
                        MessageBox.Show(StringResources.ERR_INVALID_PORT, StringResources.MAIN_WINDOW_TITLE, 
                                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        txtSvrPort.Focus();
                        txtSvrPort.SelectAll();
                        return;
                    
                    }
                    else if (txtSvrPort.Text == txtMgtPort.Text)
                    {
                        // The two ports are compared as raw text, before the management port
                        // itself has been validated.
                        MessageBox.Show(StringResources.ERR_PORTS_MUST_BE_DIFFERENT, StringResources.MAIN_WINDOW_TITLE, 
                                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        txtSvrPort.Focus();
                        txtSvrPort.SelectAll();
                        return;
                    }

                    else if (!txtMgtPort.IsValid)
                    {
                        MessageBox.Show(StringResources.ERR_INVALID_PORT, StringResources.MAIN_WINDOW_TITLE, 
                                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        txtMgtPort.Focus();
                        txtMgtPort.SelectAll();
                        return;
                    }

                    // The management port is parsed before anything is added; it was checked above.
                    mgtPort = Int32.Parse(txtMgtPort.Text);


                    // The gateway is added before the management port is written, so if Add
                    // throws, the port is not written. The IP field is cleared only after both
                    // succeed, which leaves the user's input in place on error.
                    _remClientConfig.Gateways.Add(ipGateway.Value, txtSvrPort.Value);

                    _remClientConfig.ManagementPort = mgtPort;
                    ipGateway.Text = string.Empty;
                }
            }
            catch (CantCompleteCommandException ex)
            {
                MessageBox.Show(ex.Message, StringResources.MAIN_WINDOW_TITLE, 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (GeoServerNotLicensedException ex)
            {
                MessageBox.Show(ex.Message, StringResources.MAIN_WINDOW_TITLE, 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (CantWriteException)
            {
                MessageBox.Show(StringResources.ERR_CANT_WRITE_REMOTE_INFO, StringResources.MAIN_WINDOW_TITLE, 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (CliMgtParameterException ex)
            {
                // Each bad-parameter code picks a message and focuses the field it concerns;
                // GATEWAY_COUNT_EXCEEDED focuses nothing, and any other code is shown through the
                // internal error format with the code's value.
                string msg = null;
                switch (ex.BadParameter)
                {
                    case BadParameterErrorValues.BAD_PORT:
                        msg = StringResources.ERR_INVALID_PORT;
                        txtSvrPort.Focus();
                        txtSvrPort.SelectAll();
                        break;
                    case BadParameterErrorValues.PORT_IN_USE:
                        msg = StringResources.ERR_GATEWAY_PORT_IN_USE;
                        txtSvrPort.Focus();
                        txtSvrPort.SelectAll();
                        break;
                    case BadParameterErrorValues.DUPLICATE_GATEWAY:
                        msg = StringResources.ERR_DUPLICATE_GATEWAY;
                        ipGateway.Focus();
                        break;
                    case BadParameterErrorValues.BAD_IPADDRESS:
                        msg = StringResources.ERR_INVALID_IP_ADDRESS;
                        ipGateway.Focus();
                        break;
                    case BadParameterErrorValues.GATEWAY_COUNT_EXCEEDED:
                        msg = StringResources.ERR_TOO_MANY_GATEWAYS;
                        break;
                    default:
                        msg = string.Format(StringResources.ERR_INTERNAL_ERROR, ex.BadParameter);
                        break;
                }

                MessageBox.Show(msg, StringResources.MAIN_WINDOW_TITLE, 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                // Any other exception shows the internal error dialog and then exits the
                // application.
                new InternalErrorDialog(ex.ToString()).ShowDialog();
                Application.Exit();
            }

            
            // The list is rebuilt after success or a handled error; an early return from a failed
            // check skips this line.
            RefreshGatewayListView();

        }

        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            try
            {
                using (new WaitCursorManager(this.Parent))
                {
                    // iterate through the select gateway list and remove them
                    foreach (ListViewItem item in lvGateways.SelectedItems)
                    {
                        // Each selected row's IP and port are parsed back from the text written by
                        // RefreshGatewayListView, and that pair is removed from the store. An
                        // exception stops the loop, so rows handled before it stay removed.
                        IPAddress IP = IPAddress.Parse(item.Text);
                        int port = Int32.Parse(item.SubItems[1].Text);

                        _remClientConfig.Gateways.Remove(IP, port);
                    }
                }
            }
            catch (CantCompleteCommandException ex)
            {
                MessageBox.Show(ex.Message, StringResources.MAIN_WINDOW_TITLE, 
                                 MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (GeoServerNotLicensedException ex)
            {
                MessageBox.Show(ex.Message, StringResources.MAIN_WINDOW_TITLE, 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (CantWriteException)
            {
                MessageBox.Show(StringResources.ERR_CANT_WRITE_REMOTE_INFO, StringResources.MAIN_WINDOW_TITLE, 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (CantRemoveGatewayException ex)
            {
                MessageBox.Show(ex.Message, StringResources.MAIN_WINDOW_TITLE, 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (CliMgtParameterException ex)
            {
                // Only DUPLICATE_GATEWAY gets its own message here; any other code uses the
                // internal error format.
                string msg = null;
                switch (ex.BadParameter)
                {
                    case BadParameterErrorValues.DUPLICATE_GATEWAY:
                        msg = StringResources.ERR_DUPLICATE_GATEWAY;
                        ipGateway.Focus();
                        break;
                    default:
                        msg = string.Format(StringResources.ERR_INTERNAL_ERROR, ex.BadParameter);
                        break;
                }

                MessageBox.Show(msg, StringResources.MAIN_WINDOW_TITLE, 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                new InternalErrorDialog(ex.ToString()).ShowDialog();
                Application.Exit();
            }

            // The list is rebuilt after a handled error too, so gateways removed before a failure
            // drop out of view.
            RefreshGatewayListView();
        }

        private void btnRefresh_Click(object sender, System.EventArgs e)
        {
            using (new WaitCursorManager(this))
            {
                // Reloads the store and then its gateway collection before rebuilding the rows;
                // btnPopulate_Click reuses this handler with null arguments.
                _remClientConfig.Refresh();
                _remClientConfig.Gateways.Refresh();

                RefreshGatewayListView();
            }
        }

        private void btnPopulate_Click(object sender, System.EventArgs e)
        {
            try
            {
                using (new WaitCursorManager(this.Parent))
                {
                    // Errors from Populate go to ExceptionHandler, and the refresh below runs
                    // either way.
                    _remClientConfig.Gateways.Populate();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.DispatchException(ex);
            }

            btnRefresh_Click(null, null);
        }

        private void btnClear_Click(object sender, System.EventArgs e)
        {        	
        	// Only the add form's fields are cleared; the store and the list are left untouched.
        	ipGateway.Text = string.Empty;
            txtMgtPort.Text = string.Empty;
            txtSvrPort.Text = string.Empty;
        }

    }
}
