/*
 * Asks the metadata exchange service at the given endpoint for its server version, creating a new
 * RiaMetaDataExchangeService on each call and returning its result as it is.
 */
using Ixtevo.RiaFramework.RiaWebServiceClient;
using System;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase
{
    public static class ServerMetaDataExchangeClient
    {
        public static bool TryGetServerVersion(string serviceEndpointAdress, out Version serverVersion)
        {
            RiaMetaDataExchangeService service = new RiaMetaDataExchangeService(serviceEndpointAdress);
            return service.TryGetServerVersion(out serverVersion);
        }
    }
}
