using System;
using Sydavan.ClientMgt;
using System.Windows.Forms;

namespace Sydavan.Console
{
	/// <summary>
	/// Central handler that maps an exception type to the operator response; the order of the type
	/// checks decides which branch a subclass falls into.
	/// </summary>
	public class ExceptionHandler
	{
        /// <summary>
        /// Private constructor so the class is used only through its static method.
        /// </summary>
        private ExceptionHandler()
        {
        }

		public static void DispatchException(Exception ex)
		{
			// Losing the service connection is fatal: after the message the whole application
			// exits.
			if (ex is LocalSvcConnectionException)
			{
				MessageBox.Show(StringResources.CANNOT_CONNECT_TO_SERVICE,
                                StringResources.MAIN_WINDOW_TITLE,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				Application.Exit();
			}
			else if (ex is ClientManagementException)
			{
				// Generic management exception, probably caused by an illegal operation (such as
				// adding a duplicate name, or deleting an nonexistent variable.  Just show an error.
				MessageBox.Show(ex.Message, StringResources.MAIN_WINDOW_TITLE,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
            else if( ex is System.Threading.ThreadAbortException )
            {
                // The thread was deliberately canceled by the user, so
                // just drop through
            }
			else
			{
				// Unexpected exception.  Show detailed exception information.
				InternalErrorDialog dlg = new InternalErrorDialog(ex.ToString());
				// ShowDialog blocks until the operator closes the details, so Exit only runs
				// afterwards.
				dlg.ShowDialog();
				Application.Exit();
			}

		}

	}
}
