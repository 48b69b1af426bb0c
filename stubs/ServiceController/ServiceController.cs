// Stand-in for the Windows service manager, used in place of the package
// System.ServiceProcess.ServiceController off Windows (where that package only throws).
// It holds one in-process table of services keyed by machine and service name: every pair
// exists, and a service never touched is Stopped. Nothing real is started or stopped.
using System.Collections.Generic;
using System.Threading;

namespace System.ServiceProcess
{
    /// <summary>
    /// The states a service can be in
    /// </summary>
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7,
    }

    /// <summary>
    /// Thrown when WaitForStatus does not see the status asked for within its timeout
    /// </summary>
    public class TimeoutException : SystemException
    {
        public TimeoutException(string message) : base(message) { }
    }

    /// <summary>
    /// A named service on a named machine
    /// </summary>
    public class ServiceController : IDisposable
    {
        private static readonly Dictionary<string, ServiceControllerStatus> _services = new Dictionary<string, ServiceControllerStatus>();

        private readonly string _key;

        public ServiceController(string name, string machineName)
        {
            _key = machineName + "\\" + name;
        }

        /// <summary>
        /// The current status of the service
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                lock (_services)
                {
                    ServiceControllerStatus status;
                    return _services.TryGetValue(_key, out status) ? status : ServiceControllerStatus.Stopped;
                }
            }
        }

        /// <summary>
        /// True while the service is running
        /// </summary>
        public bool CanStop
        {
            get { return Status == ServiceControllerStatus.Running; }
        }

        /// <summary>
        /// Starts a stopped service; starting one that is not stopped is an InvalidOperationException
        /// </summary>
        public void Start()
        {
            Change(ServiceControllerStatus.Stopped, ServiceControllerStatus.Running, "start");
        }

        /// <summary>
        /// Stops a running service; stopping one that is not running is an InvalidOperationException
        /// </summary>
        public void Stop()
        {
            Change(ServiceControllerStatus.Running, ServiceControllerStatus.Stopped, "stop");
        }

        /// <summary>
        /// Returns once the service has the status given, or throws TimeoutException when the timeout has passed
        /// </summary>
        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime deadline = DateTime.UtcNow + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow >= deadline)
                {
                    throw new TimeoutException("Service " + _key + " did not reach " + desiredStatus + " in time");
                }
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
        }

        private void Change(ServiceControllerStatus from, ServiceControllerStatus to, string action)
        {
            lock (_services)
            {
                if (Status != from)
                {
                    throw new InvalidOperationException("Cannot " + action + " service " + _key + ": it is " + Status);
                }
                _services[_key] = to;
            }
        }
    }
}
