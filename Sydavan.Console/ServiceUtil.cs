/*
 * Detects the local server process by name and starts the Windows service if that service is not
 * already running.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;

namespace Sydavan.Console
{
	public class ServiceUtil
	{
		private ServiceUtil()
		{
		}

        public static bool IsLocalServiceRunning()
        {
            try
            {
                Process[] listOfSvrs = Process.GetProcessesByName("sydavan_svr");
                return listOfSvrs.Length > 0;
            }
            catch {
                // If the process list cannot be read, the server is reported as running.
                return true;
            }
        }

        public static void StartService()
        {
            using (ServiceController serviceCtrl = new ServiceController("AldaTor StateServer"))
            {
                if (serviceCtrl.Status != ServiceControllerStatus.Running)
                {
                    try
                    {
                        serviceCtrl.Start();
                        // Waits at most 15 seconds. A failed start or a timeout is ignored, so
                        // callers learn nothing about the outcome from this method.
                        serviceCtrl.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 15));
                    }
                    catch (Exception) { };
                }
            }
        }
	}
}
