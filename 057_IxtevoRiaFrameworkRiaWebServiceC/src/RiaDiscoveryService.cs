/*
 * Implements the discovery contract on the client side by forwarding the call to a remote
 * discovery service over a basic HTTP binding and reporting whether usable endpoint data came
 * back. Each call builds a new channel factory and channel for the address given to the
 * constructor, and any failure is swallowed and becomes a false result.
 */
using System;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Ixtevo.RiaFramework.RiaWebServiceClient
{
    public class RiaDiscoveryService : IRiaDiscoveryService
    {
        private string _discoveryServiceAdress;

        public RiaDiscoveryService(string discoveryServiceAdress)
        {
            _discoveryServiceAdress = discoveryServiceAdress;
        }

        #region IRiaDiscoveryService Members

        public bool TryGetEndpointInformation(out Version serverVersion, out string serviceIdentifier, out string baseAddress, out bool windowsAuthentication, out bool userNameAuthentication)
        {
            // The out values are set first so they have defined defaults if the remote call throws
            // before filling them.
            serverVersion = null;
            serviceIdentifier = null;
            baseAddress = null;
            windowsAuthentication = false;
            userNameAuthentication = false;

            IRiaDiscoveryService discoveryService = null;
            try
            {
                var endpointAdress = new EndpointAddress(_discoveryServiceAdress);
                var channelFactory = new ChannelFactory<IRiaDiscoveryService>(new BasicHttpBinding(), endpointAdress);
                discoveryService = channelFactory.CreateChannel();
                discoveryService.TryGetEndpointInformation(out serverVersion, out serviceIdentifier, out baseAddress, out windowsAuthentication, out userNameAuthentication);
                ((ICommunicationObject)discoveryService).Close();
            }
            catch
            {
                try
                {
                    // A channel that failed is aborted rather than closed, and any error from the
                    // abort is also swallowed.
                    if (discoveryService != null) ((ICommunicationObject)discoveryService).Abort();
                }
                catch
                {
                }
            }
            // Success needs a version plus a non-empty identifier and base address; the
            // authentication flags are not checked. If only Close threw, the values already
            // received still count.
            return !(serverVersion == null || String.IsNullOrEmpty(serviceIdentifier) || String.IsNullOrEmpty(baseAddress));
        }

        #endregion
    }
}
