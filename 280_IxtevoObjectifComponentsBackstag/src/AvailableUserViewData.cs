/*
 * Describes a user offered for selection. It pairs a database user's login and EntityId with the
 * user's display name, the project-admin flag and the parent organization's name and EntityId.
 * Every property is a DataMember, so all six are serialized.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class AvailableUserViewData : ViewData
    {
        [DataMember]
        public bool IsProjectAdmin { get; set; }

        [DataMember]
        public string DatabaseUserLogin { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId DatabaseUserId { get; set; }

        [DataMember]
        public string ParentOrganizationName { get; set; }

        [DataMember]
        public EntityId ParentOrganizationId { get; set; }
    }
}
