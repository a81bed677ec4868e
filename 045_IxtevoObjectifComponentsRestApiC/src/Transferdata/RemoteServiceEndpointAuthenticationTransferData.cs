/*
 * Carries the access token that Login stores on the endpoint authentication.
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Transferdata
{
    public class RemoteServiceEndpointAuthenticationTransferData
    {
        public string AccessToken { get; set; }
    }
}
