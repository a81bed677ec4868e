/*
 * Names one use case story by name, id and stereotype hierarchy; RequirementSliceViewData holds
 * these in its UseCaseSliceStoryRshps collection.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class SliceUseCaseStoryViewData : ViewData
    {
        [DataMember]
        public string UseCaseStoryName { get; set; }

        [DataMember]
        public EntityId UseCaseStoryId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
