/*
 * Restarts, or reads the status of, the W3SVC service on a named machine by passing that fixed
 * service name to WindowsService.
 */
using System.ServiceProcess;

namespace GARTENIX.TestAutomation.Server
{
    public class IisHelper
    {
        private static readonly string serviceName = "W3SVC";
        private IisHelper() {}

        public static void Restart(string machineName)
        {
            WindowsService.Restart(machineName, serviceName);
        }

        public static ServiceControllerStatus GetStatus(string machineName)
        {
            return WindowsService.GetStatus(machineName, serviceName);
        }

    }
}
