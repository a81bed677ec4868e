/*
 * Serves a local control endpoint that starts and stops service hosts and reports which web
 * services are running, delegating the work to ProductlineService. Starting checks database
 * compatibility first and throws with the returned message when it fails. Duplex clients register
 * their callback channels through Subscribe, and the static On* methods push start, stop and
 * exception events to every subscriber. Before each push, channels that are faulted, closing or
 * closed are removed, and only opened channels are notified, each inside its own try. Further
 * start and stop calls forward an endpoint description to ProductlineService or to a named service
 * extension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using log4net;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension;
using PlainObjectDataServices = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
    /// <summary>
    /// With ConcurrencyMode.Multiple calls may run in parallel, and the static subscriber list is
    /// shared by all instances, so every access to it locks the list.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    internal class ServiceStarterService : IServiceStarterDuplexService, IServiceStarterService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ServiceStarterService));
        /// <summary>
        /// Static, so subscriptions from any service instance are seen by the static notification
        /// methods.
        /// </summary>
        private static readonly List<IServiceStarterServiceCallback> _subscribers = new List<IServiceStarterServiceCallback>();

        public void StartService(string serviceIdentifier)
        {
            _logger.InfoFormat("StartService {0}.", serviceIdentifier);
            // Whitespace-only identifiers are rejected as well as null or empty ones.
            if (string.IsNullOrWhiteSpace(serviceIdentifier)) { throw new ArgumentNullException(); }

            string errorMessage;
            // A null result counts as incompatible, because GetValueOrDefault turns it into false.
            bool? dbCompatible = ProductlineService.CheckDbCompatibility(serviceIdentifier, out errorMessage);
            if (dbCompatible.GetValueOrDefault() == false)
            {
                throw new Exception(errorMessage);
            }
            ProductlineService.StartServiceHost(serviceIdentifier);
            _logger.InfoFormat("StartService {0} done.", serviceIdentifier);
        }

        public void StopService(string serviceIdentifier)
        {
            _logger.InfoFormat("StopService {0}.", serviceIdentifier);
            if (string.IsNullOrWhiteSpace(serviceIdentifier)) { throw new ArgumentNullException(); }

            ProductlineService.StopServiceHost(serviceIdentifier);
            _logger.InfoFormat("StopService {0} done.", serviceIdentifier);
        }

        public IEnumerable<string> GetRunningWebServices()
        {
            return ProductlineService.GetRunningWebServices();
        }

        /// <summary>
        /// Always returns true; a client learns that the endpoint is reachable when this call
        /// completes.
        /// </summary>
        public bool CheckConnection()
        {
            return true;
        }

        public bool Subscribe()
        {
            try
            {
                // Throws when there is no current operation context or callback channel; the catch
                // turns this into false.
                IServiceStarterServiceCallback callback = OperationContext.Current.GetCallbackChannel<IServiceStarterServiceCallback>();
                lock (_subscribers)
                {
                    // Checking Contains keeps a client that subscribes twice from being notified
                    // twice.
                    if (!_subscribers.Contains(callback))
                    {
                        _subscribers.Add(callback);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool Unsubscribe()
        {
            try
            {
                IServiceStarterServiceCallback callback = OperationContext.Current.GetCallbackChannel<IServiceStarterServiceCallback>();
                lock (_subscribers)
                {
                    if (_subscribers.Contains(callback))
                    {
                        _subscribers.Remove(callback);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike the stopped and exception notifications, this one also swallows failures from
        /// cleanup or the snapshot, not only from individual callbacks.
        /// </summary>
        public static void OnServiceStarted(string serviceIdentifier)
        {
            try
            {
                RemoveCallbacksOfClosedConnections();
                GetOpenSubscribers().ForEach(callback =>
                {
                    // Each subscriber has its own try, so one broken client does not stop the
                    // others from being notified.
                    try { callback.OnServiceStarted(serviceIdentifier); }
                    catch { /* There is not much we can do */ }
                });
            }
            catch
            {
                // Nothing to do here, callback is executed on host shutdown, so communication is bound to be broken due to closed comm channel
            }
        }

        public static void OnServiceStopped(string serviceIdentifier)
        {
            RemoveCallbacksOfClosedConnections();
            GetOpenSubscribers().ForEach(callback =>
            {
                try { callback.OnServiceStopped(serviceIdentifier); }
                catch { /* There is not much we can do */ }
            });
        }

        public static void OnServiceException(string serviceIdentifier, string exceptionMessage)
        {
            RemoveCallbacksOfClosedConnections();
            GetOpenSubscribers().ForEach(callback =>
            {
                try { callback.OnServiceException(serviceIdentifier, exceptionMessage); }
                catch { /* There is not much we can do */ }
            });
        }

        private static void RemoveCallbacksOfClosedConnections()
        {
            // Clean up callbacks from dead connections
            lock (_subscribers)
            {
                // Every subscriber is cast to ICommunicationObject, which the callback channel
                // object must implement.
                _subscribers.RemoveAll(cb =>
                {
                    ICommunicationObject commObject = (ICommunicationObject)cb;
                    return (commObject.State == CommunicationState.Faulted
                            || commObject.State == CommunicationState.Closing
                            || commObject.State == CommunicationState.Closed);
                });
            }
        }

        private static List<IServiceStarterServiceCallback> GetOpenSubscribers()
        {
            lock (_subscribers)
            {
                // Returns a copy taken under the lock, so callbacks run outside the lock while
                // other calls may change the list. Channels still being created or opened are
                // skipped but kept in the list.
                return _subscribers.Where(s => ((ICommunicationObject)s).State == CommunicationState.Opened).ToList();
            }
        }

        /// <summary>
        /// Returns the flag reported by ProductlineService, which tells whether a collaboration
        /// instance was added.
        /// </summary>
        public bool StartNodeJsForCollaboration(PlainObjectDataServices.EndpointInformation endpointInformation)
        {
            bool collaborationInstanceAdded;
            ProductlineService.StartNodeJsForCollaboration(endpointInformation, out collaborationInstanceAdded);
            return collaborationInstanceAdded;
        }

        public bool StartNodeJsForExtensions(PlainObjectDataServices.EndpointInformation endpointInformation)
        {
            bool extensionInstanceAdded;
            ProductlineService.StartObjectifExtensionService(endpointInformation, out extensionInstanceAdded);
            return extensionInstanceAdded;
        }

        public bool StartSignalRServer(PlainObjectDataServices.EndpointInformation endpointInformation)
        {
            // Blocks on Result until the named extension finishes starting. An exception from the
            // task surfaces here as an AggregateException.
            return ServiceExtensionManager.InvokeOnServiceStartUp(endpointInformation, "SignalRServiceStarterExtension").Result;
        }

        public bool StopSignalRServer(PlainObjectDataServices.EndpointInformation endpointInformation)
        {
            return ServiceExtensionManager.InvokeOnServiceStop(endpointInformation, "SignalRServiceStarterExtension").Result;
        }
    }
}
