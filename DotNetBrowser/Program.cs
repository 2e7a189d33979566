using System;
namespace DotNetBrowser
{
	internal static class Program
	{
		private static bool launchSuppressed;
		[STAThread]
		private static void Main(string[] args)
		{
			if (args.Length > 0)
			{
				// The reset check runs before the launch flag check, so a reset switch and a
				// launch switch are recognised independently, each case-insensitively through
				// ToUpper.
				if (args[0].ToUpper() == ResourceStrings.Lookup(1170718519) || args[0].ToUpper() == ResourceStrings.Lookup(1170718522))
				{
					Config.Reset();
				}
			}
			if (args.Length > 0 && (args[0].ToUpper() == ResourceStrings.Lookup(1170718509) || args[0].ToUpper() == ResourceStrings.Lookup(1170718491)))
			{
				launchSuppressed = true;
			}
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
			System.Windows.Forms.Application.Run(new HostForm());
		}
		/// <summary>
		/// HostForm reads this flag after startup, and it stays false unless the first argument
		/// matched.
		/// </summary>
		public static bool IsLaunchSuppressed()
		{
			return launchSuppressed;
		}
	}
}
