/*
 * Holds the list of RemoteServiceEndpointAuthenticationViewData rows, each with its own IsSelected
 * flag. Nothing here limits how many rows may be selected at once.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class SelectRemoteServiceEndpointAuthenticationViewData : ViewData
    {
        [DataMember]
        public ViewDataCollection<RemoteServiceEndpointAuthenticationViewData> RemoteServiceEndpointAuthentications { get; set; }
    }
}
