using System;
using System.ServiceProcess;

namespace GARTENIX.TestAutomation.Server
{
    /// <summary>
    /// Class used to manage Windows Services
    /// </summary>
    public class WindowsService
    {
        //Waits for 30 seconds
        private static TimeSpan serviceWaitTimeout = TimeSpan.FromSeconds(30);

        private WindowsService() { }

        /// <summary>
        /// Starts a Windows Service on a particular machine
        /// </summary>
        public static void Start(string machineName, string serviceName)
        {
            using (ServiceController serviceController = new ServiceController(serviceName, machineName))
            {
                serviceController.Start();
                serviceController.WaitForStatus(ServiceControllerStatus.Running, serviceWaitTimeout);
            }
        }

        /// <summary>
        /// Stops a Windows Service on a particular machine
        /// </summary>
        /// <param name="machineName">The computer that the Windows Service is running on</param>
        /// <param name="serviceName">The name of the service as defined in services.msc</param>
        public static void Stop(string machineName, string serviceName)
        {
            using (ServiceController serviceController = new ServiceController(serviceName, machineName))
            {
                serviceController.Stop();
                serviceController.WaitForStatus(ServiceControllerStatus.Stopped, serviceWaitTimeout);
            }
        }

        public static void Restart(string machineName, string serviceName)
        {

            //restart the Service
            ServiceController serviceController = new ServiceController(serviceName, machineName);
            try
            {
                if (serviceController.CanStop)
                {
                    serviceController.Stop();
                    serviceController.WaitForStatus(ServiceControllerStatus.Stopped, serviceWaitTimeout);
                }
                serviceController.Start();
                serviceController.WaitForStatus(ServiceControllerStatus.Running, serviceWaitTimeout);
            }
            finally
            {
                if (serviceController != null)
                {
                    serviceController.Dispose();
                }
            }
        }


        public static ServiceControllerStatus GetStatus(string machineName, string serviceName)
        {
            using (ServiceController serviceController = new ServiceController(serviceName, machineName))
            {
                return serviceController.Status;
            }
        }
    }
}
