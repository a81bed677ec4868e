/*
 * Row data for a requirement shown in a requirement dialog. It holds the identifier, name,
 * stereotype, and current state with its icon, plus a fixed flag. It also carries the
 * requirement's own and accumulated workload and a count of contained requirements.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class ReqDialogRequirementViewData : ViewData
    {
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public long PlannedWorkload { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public string CurrentStateName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public bool IsFixed { get; set; }

        /// <summary>
        /// Kept separate from PlannedWorkload; nothing here computes it from the contained
        /// requirements, so whoever fills this object must supply it.
        /// </summary>
        [DataMember]
        public long AccumulatedPlannedWorkload { get; set; }

        [DataMember]
        public long ContainedReqsCount { get; set; }
    }
}
