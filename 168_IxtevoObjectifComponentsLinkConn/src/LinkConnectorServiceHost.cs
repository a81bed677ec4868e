/*
 * Publishes LinkConnectorService on a local named-pipe endpoint so other processes can reach this
 * running instance. Start probes up to three candidate addresses built from the assembly's
 * company, product name and major.minor version. It takes the first address where no running
 * service answers and opens a ServiceHost there. Stop and Dispose close that host, and calling
 * them again does nothing because the host field is cleared.
 */
using log4net;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Diagnostics;
using System.Reflection;
using System.ServiceModel;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices
{
    public class LinkConnectorServiceHost : IDisposable
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(LinkConnectorServiceHost));
        private LinkConnectorService _linkConnectorService;
        private ServiceHost _linkConnectorHost;
        private string _pipeName;

        public bool Start()
        {
            try
            {
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                string productName = fileVersionInfo.ProductName;

                // The search starts at index 0; when indexes 0, 1 and 2 are all answered by other
                // instances, false is returned and no host is opened.
                if (GetNextBaseAddress(fileVersionInfo, productName, 0, out Uri nextBaseAddress))
                {
                    // Create the Link Connector Service Host
                    _linkConnectorService = new LinkConnectorService();
                    // The host is built from the type, so WCF creates the serving instances itself
                    // according to the PerCall behaviour.
                    _linkConnectorHost = new ServiceHost(typeof(LinkConnectorService));
                    _linkConnectorHost.AddServiceEndpoint(typeof(Objectif.Components.LinkConnectorComponent.LinkConnectorBase.ILinkConnectorService), new NetNamedPipeBinding(), nextBaseAddress);
                    _linkConnectorHost.Open();

                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                // Failures while building or opening the host are recorded and logged, and Start
                // returns false instead of throwing.
                ErrorProvider.Instance.AddError(ex);
                _logger.Error(ex.Message, ex);
                return false;
            }
        }

        public void Stop()
        {
            // Skips when the host was never started or is already closed; the field is cleared
            // after Close even if Close throws.
            if (_linkConnectorHost != null && _linkConnectorHost.State != CommunicationState.Closed)
            {
                try
                {
                    _linkConnectorHost.Close();
                }
                catch (Exception ex)
                {
                    _logger.Error(ex.Message, ex);
                }
                _linkConnectorHost = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private bool GetNextBaseAddress(FileVersionInfo fileVersionInfo, string productName, int baseAdressIndex, out Uri nextBaseAddress)
        {
            // Probing is limited to indexes 0 to 2; past that no address is returned.
            if (baseAdressIndex < 3)
            {
                try
                {
                    nextBaseAddress = new Uri(string.Format(@"net.pipe://localhost/{0}/{1}/{2}.{3}/LinkConnectorService/{4}", fileVersionInfo.CompanyName, productName, fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart, baseAdressIndex));
                    var endPointAddress = new EndpointAddress(nextBaseAddress);
                    var channel = ChannelFactory<Objectif.Components.LinkConnectorComponent.LinkConnectorBase.ILinkConnectorService>.CreateChannel(new NetNamedPipeBinding(), endPointAddress);

                    // An answer means another instance already owns this address, so the next
                    // index is tried recursively; no answer means the address is free to use.
                    if (IsLinkConnectorServiceAvailable(channel))
                    {
                        return GetNextBaseAddress(fileVersionInfo, productName, ++baseAdressIndex, out nextBaseAddress);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    nextBaseAddress = null;
                    _logger.Error(ex.Message, ex);
                    return false;
                }
            }
            else
            {
                nextBaseAddress = null;
                return false;
            }
        }

        private bool IsLinkConnectorServiceAvailable(Objectif.Components.LinkConnectorComponent.LinkConnectorBase.ILinkConnectorService linkConnectorChannel)
        {
            if (linkConnectorChannel == null)
                return false;
            try
            {
                // Any communication failure, such as no listener on the pipe, is logged and counts
                // as the service not being available.
                return linkConnectorChannel.IsLinkConnectorServiceAvailable();
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                return false;
            }
        }
    }
}
