/*
 * Shows an error report in a fixed-size form that opens collapsed, with only the message, icon and
 * buttons visible. The Details button switches the form between two heights worked out in the
 * constructor, uncovering the read-only details box. Clicking the e-mail address in the message
 * builds a mailto URL from the details text and passes it to the shell. Every way of closing the
 * form, including OK, ends with Application.Exit, and the applicationExitRequested flag stops a
 * second Exit call.
 */
namespace Sydavan.Console
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Resources;
    using System.Text.RegularExpressions;
    using System.Diagnostics;
    using System.Web;
    using System.Text;
    using System.Threading;

    using Msgs = Sydavan.Console.StringResources;

    /// <summary>
    /// This dialog opens whenever the app throws an internal exception.
    /// It will give the user the option to continue, email us, 
    /// or exit the app.
    /// Closing this dialog will always exit the app
    /// because we don't want to leave the app in an unknown state,
    /// and this class overrides OnClosed to call Application.Exit.
    /// </summary>
    public class InternalErrorDialog : Form
    {
        private Button btnDetails;
        private Button btnOK;
        private LinkLabel linkLabel;
        private RichTextBox tbErrorDetails;
        private PictureBox pictureBox1;
        /// <summary>
        /// Require disposal
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Set before any Exit call so that OnClosed, which runs while Exit closes the form,
        /// doesn't call Exit again.
        /// </summary>
        private bool applicationExitRequested = false;
        private bool isExpanded = false;
        private int expandedHeight;
        private int unexpandedHeight;

        public InternalErrorDialog(string errorDetails)
        {
            InitializeComponent();
            this.tbErrorDetails.Text = errorDetails;
            // The designer size includes the details box, so the full height must be saved before
            // it is shrunk.
            expandedHeight = Height;
            // Window chrome (Height minus client height) plus the box's Top gives a client area
            // that ends where the details box begins; for example, a box Top of 168 leaves a
            // client area 168 pixels tall.
            unexpandedHeight = Height - ClientRectangle.Height + tbErrorDetails.Top;
            Height = unexpandedHeight;

            //Set the proper embedded link for email
            Match match = System.Text.RegularExpressions.Regex.Match(linkLabel.Text, @"\w+@(\w+.)+(com|net|org|example)");
            if (match.Success)
            {
                // The designer sets LinkArea to (0, 0), so if no address matches, nothing in the
                // label can be clicked.
                linkLabel.LinkArea = new LinkArea(match.Index, match.Length);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support 
        /// Contains Designer generated code.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InternalErrorDialog));
            this.btnDetails = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tbErrorDetails = new System.Windows.Forms.RichTextBox();
            this.linkLabel = new System.Windows.Forms.LinkLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // btnDetails
            // 
            this.btnDetails.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnDetails.Location = new System.Drawing.Point(356, 128);
            this.btnDetails.Name = "btnDetails";
            this.btnDetails.TabIndex = 2;
            this.btnDetails.Text = "Details >>";
            this.btnDetails.Click += new System.EventHandler(this.btnDetails_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.Location = new System.Drawing.Point(444, 128);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tbErrorDetails
            // 
            this.tbErrorDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbErrorDetails.BackColor = System.Drawing.SystemColors.Control;
            this.tbErrorDetails.Location = new System.Drawing.Point(8, 168);
            this.tbErrorDetails.Name = "tbErrorDetails";
            this.tbErrorDetails.ReadOnly = true;
            this.tbErrorDetails.Size = new System.Drawing.Size(513, 336);
            this.tbErrorDetails.TabIndex = 3;
            this.tbErrorDetails.Text = "";
            // 
            // linkLabel
            // 
            this.linkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.linkLabel.Location = new System.Drawing.Point(96, 10);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Size = new System.Drawing.Size(420, 102);
            this.linkLabel.TabIndex = 4;
            this.linkLabel.Text = "An unexpected internal error has occured. We would appreciate it if you would let" +
                " us know about this issue. \r\n\r\nPlease send an email to support@vendor" +
                ".example with the details of the error (click Details below) and any additional inf" +
                "ormation that might help us reproduce and corect the problem. \r\n\r\nWe apologize" +
                " for the inconvenience and thank you in advance for your patience.";
            this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(8, 8);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(80, 48);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // 
            // InternalErrorDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(530, 511);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.linkLabel);
            this.Controls.Add(this.tbErrorDetails);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnDetails);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InternalErrorDialog";
            this.Text = "Internal Error";
            this.ResumeLayout(false);

        }

        #endregion

        private void linkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            string body = tbErrorDetails.Text;
            // Whole lines are kept while the running length plus the next line stays under 1200.
            // For example, with 500-character lines the result is 1002 characters (two lines plus
            // their newlines). If the first line alone is 1200 characters or more, the body
            // becomes empty.
            if (body.Length > 1200) //The last trailing URL charachters will be truncated.
            {
                string[] lines = Regex.Split(body, @"\r?\n");
                StringBuilder truncatedBody = new StringBuilder(1200);
                for (int i = 0; (i < lines.Length) && (truncatedBody.Length + lines[i].Length < 1200); ++i)
                {
                    truncatedBody.Append(lines[i]).Append("\n");
                }
                body = truncatedBody.ToString();
            }

            // Line breaks become %0D%0A and ampersands become %26, so the whole text stays one
            // body value and can't start another query parameter.
            body = Regex.Replace(HttpUtility.UrlPathEncode(body), @"\r?\n", "%0D%0A").Replace("&", "%26");
            string command = string.Format("mailto:{0}?subject={1}&body={2}", "support@vendor.example", "Internal Console Error", body);
            try
            {
                // Any failure to open a mail handler is caught and shown as a warning, so it
                // doesn't reach the caller.
                Process.Start(command);
            }
            catch
            {
                MessageBox.Show(Msgs.ERR_CANT_EMAIL, Msgs.MAIN_WINDOW_TITLE,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnDetails_Click(object sender, System.EventArgs e)
        {
            if (isExpanded)
            {
                Height = unexpandedHeight;
                isExpanded = false;
                btnDetails.Text = "Details >>";
            }
            else
            {
                Height = expandedHeight;
                isExpanded = true;
                btnDetails.Text = "Details <<";
            }
        }

        /// <summary>
        /// Setting the flag first keeps OnClosed from calling Exit again. The thread that handled
        /// the click is then aborted, so nothing runs after the click handler.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            applicationExitRequested = true;
            Application.Exit();
            System.Threading.Thread.CurrentThread.Abort();
        }

        /// <summary>
        /// Closing by any other route, such as the title-bar close box, also exits the application.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (!applicationExitRequested)
            {
                applicationExitRequested = true;
                Application.Exit();
            }
            base.OnClosed(e);
        }
    }
}
