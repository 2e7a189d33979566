using System;
using System.Windows.Forms;

namespace Sydavan.Console
{
	/// <summary>
	/// Shows the wait cursor from construction until Dispose, which puts back the cursors it found,
	/// so uses can nest. The control may be null (a tab that has no parent yet).
	/// </summary>
	public class WaitCursorManager : IDisposable
	{
		private readonly Control _control;
		private readonly Cursor _previous;
		private readonly Cursor _previousControl;

		public WaitCursorManager(Control control)
		{
			_control = control;
			_previous = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			if (_control != null)
			{
				_previousControl = _control.Cursor;
				_control.Cursor = Cursors.WaitCursor;
			}
		}

		public void Dispose()
		{
			if (_control != null && !_control.IsDisposed)
				_control.Cursor = _previousControl;
			Cursor.Current = _previous;
		}
	}
}
