/*
 * Forwards start, stop and running-web-service queries over a local named pipe to the service
 * starter host, through one static client. The static constructor builds the endpoint and makes a
 * first channel before any member runs. Each operation probes the shared channel with
 * CheckConnection and reconnects if the probe fails. If the channel is faulted, the operation
 * reconnects and retries the call once before giving up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Reflection;

using log4net;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer;
using Constants = Ixtevo.Objectif.Components.UtilsComponent.Constants;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager
{
    internal static class ServiceStarterServiceClient
    {
        #region Private Members

        private static readonly ILog _logger = LogManager.GetLogger(typeof(ServiceStarterServiceClient));
        private static readonly string _productName;
        private static readonly Uri _serviceStarterServiceAddresss;
        private static readonly string _companyName;
        private static readonly FileVersionInfo _fileVersionInfo;
        private static readonly EndpointAddress _endpoint;
        /// <summary>
        /// Shared by every operation and replaced by each successful Connect call; it stays null
        /// until a Connect call succeeds.
        /// </summary>
        private static IServiceStarterService _serviceStarterServiceChannel;

        #endregion Private Members

        #region Constructor

        /// <summary>
        /// The pipe address depends on company name, product name and product major.minor of this
        /// assembly, so it only matches a host built with the same values; e.g. major 5, minor 2
        /// gives ".../5.2/ServiceStarter", whose "Pipe" endpoint this client calls.
        /// </summary>
        static ServiceStarterServiceClient()
        {
            _companyName = Constants.MSBuild.SETTINGS.COMPANY_NAME;
            _fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            _productName = _fileVersionInfo.ProductName;
            _serviceStarterServiceAddresss = new Uri($"net.pipe://localhost/{_companyName}/{_productName}/{_fileVersionInfo.ProductMajorPart}.{_fileVersionInfo.ProductMinorPart}/ServiceStarter");
            _endpoint = new EndpointAddress($"{_serviceStarterServiceAddresss}/Pipe");
            Connect();
        }

        #endregion Constructor

        #region Internal Methods

        /// <summary>
        /// Builds a new factory and channel on every call and stores the channel for the other
        /// methods. Returns false only on EndpointNotFoundException, which leaves the previous
        /// channel in place, and lets any other exception through.
        /// </summary>
        internal static bool Connect()
        {
            try
            {
                // All four timeouts are ten minutes (0 h, 10 min, 0 s), so a stalled call on this
                // pipe can wait that long before it times out.
                var binding = new NetNamedPipeBinding
                              {
                                  ReceiveTimeout = new TimeSpan( 0, 10, 0 ),
                                  SendTimeout = new TimeSpan( 0, 10, 0 ),
                                  OpenTimeout = new TimeSpan( 0, 10, 0 ),
                                  CloseTimeout = new TimeSpan( 0, 10, 0 ),
                              };

                var channelFactory = new ChannelFactory<IServiceStarterService>( binding, _endpoint );
                _serviceStarterServiceChannel = channelFactory.CreateChannel();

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
            if ( string.IsNullOrEmpty( serviceIdentifier ) )
            {
                throw new ArgumentException( "ServiceIdentifier must not be null or empty." );
            }

            try
            {
                // A failed probe triggers one reconnect whose result is ignored; the call below
                // then runs on whatever channel is stored.
                if ( !CheckConnection() )
                {
                    Connect();
                }

                _logger.InfoFormat( "StartService {0}.", serviceIdentifier );
                _serviceStarterServiceChannel.StartService( serviceIdentifier );
                _logger.InfoFormat( "StartService {0} done.", serviceIdentifier );
            }
            catch (CommunicationObjectFaultedException)
            {
                // Only a faulted channel gets this single retry on a new channel. An exception
                // from the retry leaves the method directly, because an exception thrown inside a
                // catch clause is not handled by the sibling catch below.
                _logger.InfoFormat("Retry StartService {0}.", serviceIdentifier);

                if (Connect())
                {
                    _serviceStarterServiceChannel.StartService(serviceIdentifier);
                }
                else
                {
                    // Rethrows the original faulted-channel exception when reconnecting found no
                    // endpoint.
                    throw;
                }
            }
            catch ( Exception ex )
            {
                // Every other failure is logged together with the exception object and then
                // rethrown unchanged.
                _logger.Error( ex.Message, ex );

                throw;
            }
        }

        /// <summary>
        /// Follows the same probe, reconnect and single-retry steps as StartService, but writes no
        /// log entries.
        /// </summary>
        internal static void StopService(string serviceIdentifier)
        {
            if ( string.IsNullOrEmpty( serviceIdentifier ) )
            {
                throw new ArgumentException( "ServiceIdentifier must not be null or empty." );
            }

            try
            {
                if ( !CheckConnection() )
                {
                    Connect();
                }

                _serviceStarterServiceChannel.StopService(serviceIdentifier);
            }
            catch(CommunicationObjectFaultedException)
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

        /// <summary>
        /// Returns the host's list as received; a faulted channel gets one reconnect and retry, as
        /// in the other operations.
        /// </summary>
        internal static IEnumerable<string> GetRunningWebServices()
        {
            try
            {
                if ( !CheckConnection() )
                {
                    Connect();
                }

                return _serviceStarterServiceChannel.GetRunningWebServices();
            }
            catch(CommunicationObjectFaultedException)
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

        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// Asks the host to answer over the current channel. Any exception, including one from a
        /// null or faulted channel, counts as not connected.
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

        #endregion
    }
}
