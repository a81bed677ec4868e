/*
 * Probes local named-pipe endpoints for running desktop client instances of this product and
 * forwards link requests to the one chosen. TryConnectToAllReachableLinkConnectorServices comes
 * first: it stores the target endpoint address and version info, then collects each instance that
 * answers and reports a connection to that endpoint. The caller picks one with
 * SetLinkConnectorChannel, and window activation and link opening then go to that channel. Without
 * a chosen channel those calls return false or throw.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using System.ServiceModel;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector.ViewModels;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase;
using log4net;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector
{
    public class LinkConnectorServiceClient: ILinkConnectorService
    {
        /// <summary>
        /// Channel to the instance selected by the caller; null until SetLinkConnectorChannel runs.
        /// </summary>
        private ILinkConnectorService _linkConnectorChannel;
        private static readonly ILog _logger = LogManager.GetLogger(typeof(LinkConnectorServiceClient));
        private string _productName;
        private FileVersionInfo _fileVersionInfo;
        private string _endpointAdress;
        private ObservableCollection<ClientItemViewModel> _reachableLinkConnectorServices;

        /// <summary>
        /// Resets the collected list on each call and scans pipe indexes 0 through 2. Instances
        /// that do not answer are only logged, so true with an empty list means no reachable
        /// instance. False is returned only when setup before the scan throws.
        /// </summary>
        public bool TryConnectToAllReachableLinkConnectorServices(string endpointAdress, out ObservableCollection<ClientItemViewModel> clientItemViewModels)
        {
            try
            {
                _endpointAdress = endpointAdress;
                _reachableLinkConnectorServices = new ObservableCollection<ClientItemViewModel>();
                _fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                _productName = _fileVersionInfo.ProductName;

                GetAllReachableLinkConnectorChannels(0);
                  
                clientItemViewModels = _reachableLinkConnectorServices;
                return true;
            }
            catch (Exception e)
            {
                _logger.Error(e.Message, e);

                clientItemViewModels = null;

                return false;
            }
        }

        public void SetLinkConnectorChannel(ILinkConnectorService linkConnectorService)
        {
            _linkConnectorChannel = linkConnectorService;
        }

        public bool IsClientConnectedToEndpointAddress(string endpointAdress)
        {
            if (_linkConnectorChannel == null)
            {
                return false;
            }

            try
            {
                return _linkConnectorChannel.IsClientConnectedToEndpointAddress(endpointAdress);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message, e);
                return false;
            }
        }

        public bool TryOpenProductlineLink(ProductlineLink productlineLink)
        {
            return TryOpenProductlineLink(productlineLink, out _);
        }

        /// <summary>
        /// message stays empty on success and holds the exception text on failure.
        /// </summary>
        public bool TryOpenProductlineLink(ProductlineLink productlineLink, out string message)
        {
            message = string.Empty;

            try
            {
                OpenProductlineLink(productlineLink);
                return true;
            }
            catch (Exception e)
            {
                message = e.Message;
                _logger.Error(e.Message, e);

                return false;
            }
        }

        /// <summary>
        /// Checks that the chosen instance is connected to the link's endpoint before sending.
        /// IsClientConnectedToEndpointAddress turns pipe errors into false, so a broken channel
        /// surfaces as the second exception here.
        /// </summary>
        public void OpenProductlineLink(ProductlineLink productlineLink)
        {
            if (_linkConnectorChannel == null)
            {
                throw new Exception("Not connected to client.");
            }

            if (!IsClientConnectedToEndpointAddress(productlineLink.ServiceEndpointAddress))
            {
                throw new Exception("Client is not connected to ServiceEndpointAdress.");
            }

            _linkConnectorChannel.OpenProductlineLink(productlineLink);
        }

        public bool TryActivateClientWindow()
        {
            if (_linkConnectorChannel == null)
            {
                return false;
            }

            try
            {
                return _linkConnectorChannel.TryActivateClientWindow();
            }
            catch (Exception e)
            {
                _logger.Error(e.Message, e);

                return false;
            }
        }

        public bool IsLinkConnectorServiceAvailable()
        {
            throw new NotSupportedException();
        }

        public bool TryGetInstanceInfo(out string endpointBaseAdress, out string contextName, out string productName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Recursive scan in which index i maps to a localhost pipe path of company, product,
        /// major.minor, LinkConnectorService and i. Each call moves on to the next index and stops
        /// at 3, so at most three instances are found. An instance is kept only if it reports the
        /// service available and is connected to the stored endpoint; its instance info fills the
        /// list entry.
        /// </summary>
        private void GetAllReachableLinkConnectorChannels(int baseAdressIndize)
        {
            if (baseAdressIndize >= 3)
                return;
            
            try
            {
                var endpointAddress = new EndpointAddress(new Uri($"net.pipe://localhost/{_fileVersionInfo.CompanyName}/{_productName}/{_fileVersionInfo.ProductMajorPart}.{_fileVersionInfo.ProductMinorPart}/LinkConnectorService/{baseAdressIndize}"));
                // Creating the channel does not contact the pipe. The first call below is what
                // throws into the catch when nothing listens at this index.
                var linkConnectorChannel = ChannelFactory<ILinkConnectorService>.CreateChannel(new NetNamedPipeBinding(), endpointAddress);

                if (linkConnectorChannel != null 
                    && linkConnectorChannel.IsLinkConnectorServiceAvailable() 
                    && linkConnectorChannel.IsClientConnectedToEndpointAddress(_endpointAdress))
                {
                    linkConnectorChannel.TryGetInstanceInfo(out var endpointBaseAdress, out var contextName, out var productName);

                    var viewModel = new ClientItemViewModel(endpointBaseAdress, contextName, productName, linkConnectorChannel);
                    _reachableLinkConnectorServices.Add(viewModel);
                }
            }
            catch(Exception e)
            {
                _logger.Error(e.Message, e);
            }

            // The next index is tried even when this one threw.
            GetAllReachableLinkConnectorChannels(++baseAdressIndize);
        }
    }
}
