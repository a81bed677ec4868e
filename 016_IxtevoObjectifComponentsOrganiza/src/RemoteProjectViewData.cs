/*
 * Reference to a remote project, identified by a Guid rather than an EntityId, together with the
 * EntityId and name of a service authentication. ProjectDialogData.RemoteProjectReferences lists
 * these.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class RemoteProjectViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid RemoteProjectUuid { get; set; }

        [DataMember]
        public EntityId ServiceAuthenticationId { get; set; }

        [DataMember]
        public string ServiceAuthenticationName { get; set; }
    }
}
