using System;
namespace DotNetBrowser
{
	internal static class Program
	{
		private static bool debugMode;
		[STAThread]
		private static void Main(string[] args)
		{
			if (args.Length > 0)
			{
				// The reset check runs before the debug flag check, so a reset switch and a
				// debug switch are recognised independently, each case-insensitively through
				// ToUpper.
				if (args[0].ToUpper() == ResourceStrings.Lookup(1170718519) || args[0].ToUpper() == ResourceStrings.Lookup(1170718522))
				{
					Config.Reset();
				}
			}
			if (args.Length > 0 && (args[0].ToUpper() == ResourceStrings.Lookup(1170718509) || args[0].ToUpper() == ResourceStrings.Lookup(1170718491)))
			{
				debugMode = true;
			}
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
			System.Windows.Forms.Application.Run(new HostForm());
		}
		/// <summary>
		/// SessionStateViewer reads this flag to show an exception in full rather than its message,
		/// and it stays false unless the first argument matched.
		/// </summary>
		public static bool IsDebugMode()
		{
			return debugMode;
		}
	}
}
