using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Sydavan.Console.UserControls
{
	/// <summary>
	/// IP Address Box control.
	/// </summary>
	public class IPAddressBox : UserControl
	{
		/// <summary>
		/// IPAddressComponent
		/// </summary>
		private class IPAddressComponent : NumericTextBox
		{

			/// <summary>
			/// Ctor
			/// </summary>
			public IPAddressComponent()
			{
				// Each field holds one octet, at most three digits in the range 0..255.
				this.MaxLength = 3;
				this.MinValue = 0;
				this.MaxValue = 0xFF;
			}

			/// <summary>
			/// respond to out of range values.
			/// </summary>
			/// <param name="e"></param>
			protected override void OnValueOutOfRange(ValueOutOfRangeEventArgs e)
			{
				// The message comes from the parent, so a field only works when it sits directly
				// inside an IPAddressBox.
				MessageBox.Show(
					((IPAddressBox)(this.Parent)).ValidationErrMsg,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
				// The field is focused and fully selected again so the user can retype the octet
				// at once.
				this.Focus(); // re-focus
				this.SelectAll(); // select everything in the text box
				e.Handled = true; // we don't want the base class to raise an error message.
				base.OnValueOutOfRange(e);
			}

			/// <summary>
			/// When the user enters the field, select all text in that field.
			/// </summary>
			/// <param name="e"></param>
			protected override void OnEnter(EventArgs e)
			{
				base.OnEnter (e);
				this.SelectAll();
			}

			/// <summary>
			/// Respond to text changed events from components.  Raise the parent text changed event when any
			/// of the components raise a text changed event.
			/// </summary>
			/// <param name="e"></param>
			protected override void OnTextChanged(EventArgs e)
			{
				// Relaying to the parent lets TextChanged listeners on the box see edits in any
				// field. Setting Value therefore raises it up to four times.
				base.OnTextChanged (e);

				// notify the parent control
				((IPAddressBox)(this.Parent)).OnTextChanged(e);
			}

			/// <summary>
			/// Handle key press events.
			/// </summary>
			/// <param name="e"></param>
			protected override void OnKeyPress(KeyPressEventArgs e)
			{
				if ( !e.Handled )
				{
					if ( ". :-".IndexOf(e.KeyChar) >= 0 )
					{
						Control next_control = this.Parent.GetNextControl(this, true);
						if (null != next_control)
							next_control.Focus();
						e.Handled = true;
					}
					else if ( 0x16 == e.KeyChar )
					{
						// paste
						if ( 0 == this.SelectionLength )
						{
							// Ctrl+V with no selection replaces the whole address. If the
							// clipboard text is not an address, InvalidIPAddress is swallowed and
							// e.Handled stays false.
							IDataObject iData = Clipboard.GetDataObject();
							if ( iData.GetDataPresent(DataFormats.Text) )
							{
								string contents = (string)iData.GetData(DataFormats.Text);
								try
								{
									((IPAddressBox)this.Parent).Text = contents;
									e.Handled = true;
								}
								catch(InvalidIPAddress)
								{}
							}
						}
					}
					else if ( 0x03 == e.KeyChar )
					{
						// copy
						if ( 0 == this.SelectionLength )
						{
							// Ctrl+C with no selection copies the full dotted address rather than
							// this one field.
							Clipboard.SetDataObject(this.Parent.Text, true);
							e.Handled = true;
						}
					}
				}
				base.OnKeyPress (e);
			}
		}

		#region Components
		private IPAddressComponent txtA;
		private IPAddressComponent txtB;
		private IPAddressComponent txtC;
		private IPAddressComponent txtD;
		#endregion
		private bool _forceImmediateValidation = false;
		private System.ComponentModel.Container components = null;
		private string _validationErrResourceName = "ERR_INVALID_IP_ADDRESS";
		private string _allZerosErrResourceName = "ERR_INVALID_IP_ADDRESS";

		/// <summary>
		/// Ctor
		/// </summary>
		public IPAddressBox()
		{
			InitializeComponent();
			txtA.ForceImmediateValidation = this.ForceImmediateValidation;
			txtB.ForceImmediateValidation = this.ForceImmediateValidation;
			txtC.ForceImmediateValidation = this.ForceImmediateValidation;
			txtD.ForceImmediateValidation = this.ForceImmediateValidation;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
				/// <summary>
				/// Required method for Designer support - do not modify
				/// the contents of this method with the code editor.
				/// </summary>
		private void InitializeComponent()
		{
			this.txtA = new Sydavan.Console.UserControls.IPAddressBox.IPAddressComponent();
			this.txtB = new Sydavan.Console.UserControls.IPAddressBox.IPAddressComponent();
			this.txtC = new Sydavan.Console.UserControls.IPAddressBox.IPAddressComponent();
			this.txtD = new Sydavan.Console.UserControls.IPAddressBox.IPAddressComponent();
			this.SuspendLayout();
			// 
			// txtA
			// 
			this.txtA.Location = new System.Drawing.Point(0, 0);
			this.txtA.Name = "txtA";
			this.txtA.Size = new System.Drawing.Size(32, 20);
			this.txtA.TabIndex = 1;
			this.txtA.Text = "";
			// 
			// txtB
			// 
			this.txtB.Location = new System.Drawing.Point(36, 0);
			this.txtB.Name = "txtB";
			this.txtB.Size = new System.Drawing.Size(32, 20);
			this.txtB.TabIndex = 2;
			this.txtB.Text = "";
			// 
			// txtC
			// 
			this.txtC.Location = new System.Drawing.Point(72, 0);
			this.txtC.Name = "txtC";
			this.txtC.Size = new System.Drawing.Size(32, 20);
			this.txtC.TabIndex = 3;
			this.txtC.Text = "";
			// 
			// txtD
			// 
			this.txtD.Location = new System.Drawing.Point(108, 0);
			this.txtD.Name = "txtD";
			this.txtD.Size = new System.Drawing.Size(32, 20);
			this.txtD.TabIndex = 4;
			this.txtD.Text = "";
			// 
			// IPAddressBox
			// 
			this.Controls.Add(this.txtA);
			this.Controls.Add(this.txtB);
			this.Controls.Add(this.txtC);
			this.Controls.Add(this.txtD);
			this.Name = "IPAddressBox";
			this.Size = new System.Drawing.Size(140, 20);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The resource name of the string used in the error message when a validation occurs
		/// when the control each of the controls are not filled in and another control gets focus.
		/// </summary>
		[Browsable(true), Category("Behavior"), Description(@"The name of the resource in ""Sydavan.Console.StringResources"" containing the validation error string for invalid component values."), DefaultValue("")]
		public string ValidationErrResourceName
		{
			get
			{
				return _validationErrResourceName;
			}
			set
			{
				_validationErrResourceName = value;
			}
		}

		/// <summary>
		/// The resource name of the string used in the error message when a validation occurs
		/// when the control each of the controls are not filled in and another control gets focus.
		/// </summary>
		[Browsable(true), Category("Behavior"), Description(@"The name of the resource in ""Sydavan.Console.StringResources"" containing the validation error string for all zero component values."), DefaultValue("")]
		public string AllZerosErrResourceName
		{
			get
			{
				return _allZerosErrResourceName;
			}
			set
			{
				_allZerosErrResourceName = value;
			}
		}

		private string AllZerosErrMsg
		{
			get
			{
				return GetString(this.AllZerosErrResourceName);
			}
		}

		private string ValidationErrMsg
		{
			get
			{
				return GetString(this.ValidationErrResourceName);
			}
		}

		private string GetString(string resName)
		{
			// A null or unknown resource name falls back to the generic invalid-address message.
			if ( null == resName )
				resName = "ERR_INVALID_IP_ADDRESS";

			string str = StringResources.GetString(
				resName);

			if ( null == str )
				str = StringResources.GetString("ERR_INVALID_IP_ADDRESS");

			return str;
		}

		/// <summary>
		/// Get/Set the value of the IP Address.
		/// </summary>
		[Description("The IP Address as a text string."), DefaultValue("")]
		public override string Text
		{
			get
			{
				// check for all zeros and return an "empty" ip address.
				string result = this.txtA.Text + "." + this.txtB.Text + "." + this.txtC.Text + "." + this.txtD.Text;
				if ( result == "0.0.0.0" )
					return "";
				return result;
			}
			set
			{
				if ( 0 == value.Length )
				{
					this.txtA.Text = this.txtB.Text = this.txtC.Text = this.txtD.Text = "";
					return;
				}

				bool is_match = Regex.IsMatch(value, @"^\d{1,3}(\.\d{1,3}){3}$"); /* 'optional whitespace' might be nice but is probably unecessary */

				if ( is_match )
				{
					try
					{
						this.Value = IPAddress.Parse(value);
					}
					catch(Exception ex)
					{
						throw new InvalidIPAddress(value, this.ValidationErrMsg, ex);
					}
				}
				else
				{
					throw new InvalidIPAddress(value, this.ValidationErrMsg);
				}
			}
		}

		/// <summary>
		/// Get/Set the value of the IP Address.
		/// </summary>
		[Description("The IPAddress value."), Category("Appearance"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Net.IPAddress Value
		{
			get
			{
				try
				{
					return System.Net.IPAddress.Parse(this.Text);
				}
				catch(Exception ex)
				{
					throw new InvalidIPAddress(
						this.Text,
						this.ValidationErrMsg,
						ex);
				}
			}
			set
			{
				if ( null != value )
				{
					byte [] components = value.GetAddressBytes();
					txtA.Text = components[0].ToString();
					txtB.Text = components[1].ToString();
					txtC.Text = components[2].ToString();
					txtD.Text = components[3].ToString();
				}
				else
				{
					txtA.Text = string.Empty;
					txtB.Text = string.Empty;
					txtC.Text = string.Empty;
					txtD.Text = string.Empty;
				}
			}
		}

		/// <summary>
		/// respond to size changed events.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			int spacing = 4;

			// Four boxes share the width minus three 4-pixel gaps. A width of 140 gives (140-12)/4
			// = 32, placing the boxes at 0, 36, 72 and 108.
			int boxSize = (this.Width - 3*spacing) / 4;
			// Very narrow widths still leave each box at least 4 pixels wide instead of zero or
			// negative.
			if ( boxSize < spacing ) boxSize = spacing;

			int pos = 0;
			// This assumes the children are exactly the four fields, laid out left to right in
			// collection order.
			foreach(TextBox ctl in this.Controls)
			{
				ctl.Location = new Point(pos, 0);
				ctl.Height = this.Height;
				ctl.Width = boxSize;
				pos += spacing + boxSize;
			}
			this.Invalidate();
		}

		/// <summary>
		/// container ordains my size
		/// </summary>
		/// <param name="levent"></param>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			// Height is pinned to a field's height at run time but left free in the designer.
			if(!DesignMode)
				this.Height = txtA.Height;
			base.OnLayout (levent);
		}

		/// <summary>
		/// Respond to "leave control" events to ensure the ip address entry is valid (or empty.)
		/// </summary>
		/// <param name="e"></param>
		protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
			base.OnValidating (e);

			// A blank or all-zero address blocks leaving the control only when
			// ForceImmediateValidation is set. Focus then returns to the first field.
			if ( !e.Cancel && 0 == this.Text.Length && this.ForceImmediateValidation )
			{
				MessageBox.Show(
					this.AllZerosErrMsg,
					StringResources.MAIN_WINDOW_TITLE,
					MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk);

				txtA.Focus();
				e.Cancel = true;
				return;
			}
		}

		/// <summary>
		/// Set to true if you would like this to be immediately required.
		/// </summary>
		[Browsable(true), Category("Behavior"), Description("Determines whether the user can leave the control if it contains an invalid value."), DefaultValue(false)]
		public bool ForceImmediateValidation
		{
			get
			{
				return this._forceImmediateValidation;
			}
			set
			{
				this._forceImmediateValidation = value;
			}
		}

		/// <summary>
		/// Returns true if the value is valid.
		/// </summary>
		public bool IsValid
		{
			get
			{
				// All four fields must be in range, and the address must not be blank or 0.0.0.0.
				if ( this.txtA.IsValid && this.txtB.IsValid && this.txtC.IsValid && this.txtD.IsValid && this.Text.Length > 0)
					return true;
				return false;
			}
		}
	}
}
