/*
 * One remote service authentication entry, with its Name, ServiceUrl, ClientId and a separate Url.
 * Unlike the endpoint authentication dialog data, it includes no client secret.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class RemoteServiceAuthenticationViewData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember] public string Name { get; set; }

        [DataMember] public string ServiceUrl { get; set; }

        [DataMember] public string ClientId { get; set; }

        [DataMember] public string Url { get; set; }

        #endregion Properties
    }
}
