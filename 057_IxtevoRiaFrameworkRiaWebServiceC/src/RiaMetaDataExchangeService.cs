/*
 * Asks a server for its version through a metadata exchange service under a given base address,
 * over a basic HTTP binding. A new channel is created per call, and any failure yields false
 * instead of an exception.
 */
using System;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System.ServiceModel;

namespace Ixtevo.RiaFramework.RiaWebServiceClient
{
    public class RiaMetaDataExchangeService : IRiaMetaDataExchangeService
    {
        private string _endpointAdress;

        public RiaMetaDataExchangeService(string endpointAdress)
        {
            _endpointAdress = endpointAdress;
        }

        #region IRiaMetaDataExchangeService Members

        public bool TryGetServerVersion(out Version serverVersion)
        {
            serverVersion = null;

            IRiaMetaDataExchangeService metaDataExchangeService = null;
            try
            {
                var endpointAdress = new EndpointAddress(string.Format("{0}/MetaDataExchangeService", _endpointAdress));
                var channelFactory = new ChannelFactory<IRiaMetaDataExchangeService>(new BasicHttpBinding(), endpointAdress);
                metaDataExchangeService = channelFactory.CreateChannel();
                metaDataExchangeService.TryGetServerVersion(out serverVersion);
                ((ICommunicationObject)metaDataExchangeService).Close();
            }
            catch
            {
                try
                {
                    // Abort, not Close, ends a failed channel, and errors from aborting are
                    // ignored.
                    if (metaDataExchangeService != null) ((ICommunicationObject)metaDataExchangeService).Abort();
                }
                catch
                {
                }
            }
            // The remote call's own boolean result is discarded; success means only that a version
            // was returned.
            return serverVersion != null;
        }

        #endregion
    }
}
