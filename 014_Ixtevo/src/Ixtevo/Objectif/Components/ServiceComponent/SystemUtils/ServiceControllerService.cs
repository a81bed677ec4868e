/*
 * Looks up Windows services by name and starts or stops them, waiting for the target state.
 * GetService matches the service name case-insensitively among all installed services. The start
 * and stop helpers come in name-based and extension-method forms. Each first checks the current
 * state through IsServiceRunning and leaves a service that is already in the target state alone.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace Ixtevo.Objectif.Components.ServiceComponent.SystemUtils
{
    public static class ServiceControllerService
    {
        public static ServiceController GetService(string serviceName)
        {
            // Returns null when no service has that name, and display names are not searched.
            return ServiceController.GetServices().FirstOrDefault((ServiceController service) => string.Equals(service.ServiceName, serviceName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Polls up to 31 times at 100 ms intervals, about 3.1 seconds, refreshing the cached
        /// status each time and stopping early at Running or Stopped. A pending service thus gets
        /// time to settle before the answer. Any other final status, such as Paused, counts as not
        /// running.
        /// </summary>
        public static bool IsServiceRunning(this ServiceController serviceController)
        {
            if (serviceController == null)
            {
                return false;
            }
            for (byte b = 0; b <= 30; b += 1)
            {
                Thread.Sleep(100);
                // Status is cached by ServiceController, so it is refreshed before each check.
                serviceController.Refresh();
                if (serviceController.Status == ServiceControllerStatus.Running || serviceController.Status == ServiceControllerStatus.Stopped)
                {
                    break;
                }
            }
            return serviceController.Status == ServiceControllerStatus.Running;
        }

        public static bool IsServiceInstalled(string serviceName)
        {
            return ServiceControllerService.GetService(serviceName) != null;
        }

        public static void StartService(string serviceName)
        {
            ServiceController service = ServiceControllerService.GetService(serviceName);
            if (service == null)
            {
                return;
            }
            // Uses the polling check above, so a service still starting when the poll ends counts
            // as not running and Start is called.
            if (ServiceControllerService.IsServiceRunning(service))
            {
                return;
            }
            service.Start();
            // WaitForStatus without a timeout blocks until Running is reached.
            service.WaitForStatus(ServiceControllerStatus.Running);
        }

        public static void StopService(string serviceName)
        {
            ServiceController service = ServiceControllerService.GetService(serviceName);
            if (service == null)
            {
                return;
            }
            // A service still pending after the poll counts as not running and is not stopped.
            if (!ServiceControllerService.IsServiceRunning(service))
            {
                return;
            }
            service.Stop();
            service.WaitForStatus(ServiceControllerStatus.Stopped);
        }

        /// <summary>
        /// Follows the same flow as the name-based overloads for a controller already in hand, and
        /// a null controller is ignored.
        /// </summary>
        public static void StartService(this ServiceController serviceController)
        {
            if (serviceController == null)
            {
                return;
            }
            if (serviceController.IsServiceRunning())
            {
                return;
            }
            serviceController.Start();
            serviceController.WaitForStatus(ServiceControllerStatus.Running);
        }

        public static void StopService(this ServiceController serviceController)
        {
            if (serviceController == null)
            {
                return;
            }
            if (!serviceController.IsServiceRunning())
            {
                return;
            }
            serviceController.Stop();
            serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
        }
    }
}
