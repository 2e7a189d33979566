using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Sydavan.Console.UserControls
{
	/// <summary>
	/// Text box for a whole number from MinValue to MaxValue; only digits can be typed. Leaving it
	/// with a number out of range raises ValueOutOfRange, and unless a handler sets Handled the box
	/// shows its own message.
	/// </summary>
	public class NumericTextBox : TextBox
	{
		private int _minValue = 0;
		private int _maxValue = int.MaxValue;
		private bool _forceImmediateValidation = false;

		public event ValueOutOfRangeHandler ValueOutOfRange;

		[Category("Behavior"), DefaultValue(0)]
		public int MinValue
		{
			get { return _minValue; }
			set { _minValue = value; }
		}

		[Category("Behavior"), DefaultValue(int.MaxValue)]
		public int MaxValue
		{
			get { return _maxValue; }
			set { _maxValue = value; }
		}

		/// <summary>
		/// When true, the user cannot leave the box while it holds an invalid (or no) value.
		/// </summary>
		[Category("Behavior"), DefaultValue(false)]
		public bool ForceImmediateValidation
		{
			get { return _forceImmediateValidation; }
			set { _forceImmediateValidation = value; }
		}

		/// <summary>
		/// Throws FormatException when the text is empty or not a number.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Value
		{
			get { return int.Parse(Text); }
			set { Text = value.ToString(); }
		}

		public bool IsValid
		{
			get
			{
				int value;
				return int.TryParse(Text, out value) && value >= _minValue && value <= _maxValue;
			}
		}

		protected virtual void OnValueOutOfRange(ValueOutOfRangeEventArgs e)
		{
			if (ValueOutOfRange != null)
				ValueOutOfRange(this, e);
			if (!e.Handled)
			{
				MessageBox.Show(string.Format("Please enter a number from {0} to {1}.", _minValue, _maxValue),
					StringResources.MAIN_WINDOW_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				Focus();
				SelectAll();
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Control characters (backspace, copy, paste) pass.
			if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
				e.Handled = true;
			base.OnKeyPress(e);
		}

		protected override void OnValidating(CancelEventArgs e)
		{
			base.OnValidating(e);
			int value;
			if (int.TryParse(Text, out value) && (value < _minValue || value > _maxValue))
			{
				OnValueOutOfRange(new ValueOutOfRangeEventArgs(value));
				e.Cancel = true;
			}
			else if (_forceImmediateValidation && !IsValid)
			{
				e.Cancel = true;
			}
		}
	}

	/// <summary>
	/// A NumericTextBox for an IP port: up to five digits, 1 to 65535.
	/// </summary>
	public class IPPortTextBox : NumericTextBox
	{
		public IPPortTextBox()
		{
			MaxLength = 5;
			MinValue = 1;
			MaxValue = 65535;
		}
	}
}
