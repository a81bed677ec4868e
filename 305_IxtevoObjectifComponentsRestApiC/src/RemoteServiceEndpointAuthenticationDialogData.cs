/*
 * Holds the fields of a dialog for authenticating against a service endpoint: endpoint URL, name,
 * service URL, client id and client secret. All of them are plain strings sent as data contract
 * members.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class RemoteServiceEndpointAuthenticationDialogData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Properties

        [DataMember] public string ServiceEndpointUrl { get; set; }

        [DataMember] public string Name { get; set; }

        [DataMember] public string ServiceUrl { get; set; }

        [DataMember] public string ClientId { get; set; }

        [DataMember] public string ClientSecret { get; set; }

        #endregion Properties
    }
}
