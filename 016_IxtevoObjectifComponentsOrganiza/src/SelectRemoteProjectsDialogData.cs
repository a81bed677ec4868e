/*
 * Remote project selection dialog payload with two nested parts: a list of endpoint
 * authentications and a list of available remote projects, each wrapped in its own view data.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class SelectRemoteProjectsDialogData : ViewData
    {
        [DataMember]
        public SelectRemoteServiceEndpointAuthenticationViewData SelectRemoteServiceEndpointAuthenticationView { get; set; }

        [DataMember]
        public SelectRemoteProjectsViewData SelectRemoteProjectsView { get; set; }
    }
}
