/*
 * Row for a remote service endpoint authentication offered for selection: name, stereotype
 * hierarchy, two URL strings and a selection flag.
 * SelectRemoteServiceEndpointAuthenticationViewData lists these rows, and the URLs are plain
 * strings not validated here.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class RemoteServiceEndpointAuthenticationViewData : ViewData
    {
        [DataMember]
        public bool IsSelected { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ServiceEndpointUrl { get; set; }

        [DataMember]
        public string ServiceUrl { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
