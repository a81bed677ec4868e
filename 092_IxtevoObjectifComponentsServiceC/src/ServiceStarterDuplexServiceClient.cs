/*
 * Static client for the local service starter over a duplex named-pipe channel. It starts and
 * stops services, starts the Node.js hosts, starts and stops the SignalR server, and lists running
 * web services. The static constructor builds the pipe address from the company name and the
 * executing assembly's product name and version, then connects at once. Each operation probes the
 * shared channel with CheckConnection and reconnects if the probe fails, then calls the starter.
 * On CommunicationObjectFaultedException it reconnects once and retries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using FaultException = System.ServiceModel.FaultException;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using MSBuild = Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild;

using Binding = System.ServiceModel.Channels.Binding;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager
{
    internal static class ServiceStarterDuplexServiceClient
    {
        private static readonly log4net.ILog _logger;

        private static readonly string _productName;
        private static readonly Uri _serviceStarterServiceAddresss;
        private static readonly string _companyName;

        private static readonly FileVersionInfo _fileVersionInfo;

        private static readonly EndpointAddress _endpoint;

        /// <summary>
        /// Replaced by every Connect, so a reconnect changes the channel used by every later call
        /// from any caller.
        /// </summary>
        private static IServiceStarterDuplexService _serviceStarterServiceChannel;

        static ServiceStarterDuplexServiceClient()
        {
            _logger = log4net.LogManager.GetLogger(typeof(ServiceStarterDuplexServiceClient));

            _companyName = MSBuild.SETTINGS.COMPANY_NAME;
            _fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            _productName = _fileVersionInfo.ProductName;

            _serviceStarterServiceAddresss = new Uri(string.Format("net.pipe://localhost/{0}/{1}/{2}.{3}/ServiceStarter", _companyName, _productName, _fileVersionInfo.ProductMajorPart, _fileVersionInfo.ProductMinorPart));
            
            _endpoint = new EndpointAddress($"{_serviceStarterServiceAddresss}/PipeReverse");

            // Connecting here means any exception other than EndpointNotFoundException makes the
            // type unusable: every later access throws TypeInitializationException. A missing
            // endpoint only leaves the class unconnected until an operation reconnects.
            Connect();
        }

        /// <summary>
        /// Returns false only when the endpoint is not found; any other exception propagates to the
        /// caller.
        /// </summary>
        internal static bool Connect()
        {
            try
            {
                // All four timeouts are ten minutes, so a call to an unresponsive starter can
                // block that long.
                NetNamedPipeBinding binding = new NetNamedPipeBinding()
                {
                    ReceiveTimeout = new TimeSpan(0, 10, 0),
                    SendTimeout = new TimeSpan(0, 10, 0),
                    OpenTimeout = new TimeSpan(0, 10, 0),
                    CloseTimeout = new TimeSpan(0, 10, 0),
                };

                // Each connection gets a new callback object and channel factory. The field is
                // assigned before Subscribe, so if Subscribe fails it still holds the new,
                // unsubscribed channel.
                var channel = new DuplexChannelFactory<IServiceStarterDuplexService>(new ServiceStarterServiceCallback(), binding, _endpoint);
                _serviceStarterServiceChannel = channel.CreateChannel();
                _serviceStarterServiceChannel.Subscribe();

                return true;
            }
            catch (EndpointNotFoundException)
            {
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        internal static void StartService(string serviceIdentifier)
        {
            // Rejects a null or empty identifier before the channel is touched.
            if (string.IsNullOrEmpty(serviceIdentifier))
            {
                throw new ArgumentException("ServiceIdentifier must not be null or empty.");
            }

            try
            {
                // The result of Connect is not checked here. If the channel is still unusable, the
                // call below throws and the catch blocks handle it.
                if (!CheckConnection())
                {
                    Connect();
                }

                _logger.InfoFormat("StartService {0}.", serviceIdentifier);
                _serviceStarterServiceChannel.StartService(serviceIdentifier);
                _logger.InfoFormat("StartService {0} done.", serviceIdentifier);
            }
            catch (CommunicationObjectFaultedException)
            {
                // A faulted channel gets one reconnect and one retry. The retry is not inside the
                // try, so a second failure reaches the caller. If the reconnect finds no endpoint,
                // the original fault is rethrown.
                _logger.InfoFormat("Retry StartService {0}.", serviceIdentifier);
                if (Connect())
                {
                    _serviceStarterServiceChannel.StartService(serviceIdentifier);
                }
                else
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Only StartService logs other failures before rethrowing them; the other
                // operations let such exceptions propagate unlogged.
                _logger.Error(ex.Message, ex);
                throw;
            }
        }

        internal static void StopService(string serviceIdentifier)
        {
            if (string.IsNullOrEmpty(serviceIdentifier))
            {
                throw new ArgumentException("ServiceIdentifier must not be null or empty.");
            }

            try
            {
                if (!CheckConnection())
                {
                    Connect();
                }
                // Same probe, reconnect and single-retry handling as StartService, but without
                // logging.
                _serviceStarterServiceChannel.StopService(serviceIdentifier);
            }
            catch (CommunicationObjectFaultedException)
            {
                if (Connect())
                {
                    _serviceStarterServiceChannel.StopService(serviceIdentifier);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <returns>success</returns>
        internal static bool StartNodeJsForCollaboration(EndpointInformation endpointInformation)
        {
            if (endpointInformation == null)
            {
                throw new ArgumentException("EndpointInformation must not be null.");
            }

            try
            {
                if (!CheckConnection())
                {
                    Connect();
                }

                // Returns the starter's own success flag unchanged. A false result means the
                // starter reported failure, while transport problems surface as exceptions.
                return _serviceStarterServiceChannel.StartNodeJsForCollaboration(endpointInformation);
            }
            catch (CommunicationObjectFaultedException)
            {
                if (Connect())
                {
                    return _serviceStarterServiceChannel.StartNodeJsForCollaboration(endpointInformation);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <returns>success</returns>
        internal static bool StartNodeJsForExtensions(EndpointInformation endpointInformation)
        {
            if (endpointInformation == null)
            {
                throw new ArgumentException("EndpointInformation must not be null.");
            }

            try
            {
                if (!CheckConnection())
                {
                    Connect();
                }

                // Same validation, probe and single-retry handling as StartNodeJsForCollaboration,
                // returning the starter's success flag.
                return _serviceStarterServiceChannel.StartNodeJsForExtensions(endpointInformation);
            }
            catch (CommunicationObjectFaultedException)
            {
                if (Connect())
                {
                    return _serviceStarterServiceChannel.StartNodeJsForExtensions(endpointInformation);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <returns>success</returns>
        internal static bool StartSignalRServer(EndpointInformation endpointInformation)
        {
            if (endpointInformation == null)
            {
                throw new ArgumentException("EndpointInformation must not be null.");
            }

            try
            {
                if (!CheckConnection())
                {
                    Connect();
                }

                // Same handling as the Node.js methods; the boolean comes from the starter.
                return _serviceStarterServiceChannel.StartSignalRServer(endpointInformation);
            }
            catch (CommunicationObjectFaultedException)
            {
                if (Connect())
                {
                    return _serviceStarterServiceChannel.StartSignalRServer(endpointInformation);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <returns>success</returns>
        internal static bool StopSignalRServer(EndpointInformation endpointInformation)
        {
            if (endpointInformation == null)
            {
                throw new ArgumentException("EndpointInformation must not be null.");
            }

            try
            {
                if (!CheckConnection())
                {
                    Connect();
                }

                // Mirrors StartSignalRServer with the same probe, reconnect and one retry.
                return _serviceStarterServiceChannel.StopSignalRServer(endpointInformation);
            }
            catch (CommunicationObjectFaultedException)
            {
                if (Connect())
                {
                    return _serviceStarterServiceChannel.StopSignalRServer(endpointInformation);
                }
                else
                {
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Takes no argument, so there is no validation step. The result is whatever list the
        /// starter returns.
        /// </summary>
        internal static IEnumerable<string> GetRunningWebServices()
        {
            try
            {
                if (!CheckConnection())
                {
                    Connect();
                }

               return _serviceStarterServiceChannel.GetRunningWebServices();
            }
            catch (CommunicationObjectFaultedException)
            {
                if (Connect())
                {
                    return _serviceStarterServiceChannel.GetRunningWebServices();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Any exception counts as disconnected, including one from a channel that was never
        /// created. The probe itself is a call to the starter over the channel.
        /// </summary>
        private static bool CheckConnection()
        {
            try
            {
                return _serviceStarterServiceChannel.CheckConnection();
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
