/*
 * Describes an activity tied to a requirement in a dialog: the activity's name, id, stereotype
 * name, stereotype id and hierarchy. It also carries client and server element ids and a separate
 * stereotype id.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementDialogRealizedByActivityViewData : ViewData
    {
        [DataMember]
        public EntityId ClientElementId { get; set; }

        [DataMember]
        public EntityId ServerElementId { get; set; }

        /// <summary>
        /// Distinct from ActivityStereoTypeId; both are carried and neither is derived from the
        /// other.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string ActivityName { get; set; }

        [DataMember]
        public string ActivityStereoTypeName { get; set; }

        [DataMember]
        public EntityId ActivityId { get; set; }

        [DataMember]
        public EntityId ActivityStereoTypeId { get; set; }

        [DataMember]
        public string ActivityStereoTypeHierarchy { get; set; }
    }
}
