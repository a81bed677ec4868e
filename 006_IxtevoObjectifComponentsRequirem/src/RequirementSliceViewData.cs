/*
 * A requirement slice: its name, planned workload, current state id and icon, and stereotype
 * hierarchy. It also holds its use case story relationships and test cases typed only as the base
 * ViewData.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementSliceViewData : ViewData
    {
        [DataMember]
        public long PlannedWorkload { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SliceUseCaseStoryViewData> UseCaseSliceStoryRshps { get; set; }

        /// <summary>
        /// Uses the extension-collection attribute with the base ViewData element type, so any
        /// ViewData subtype can be held.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> TestCases { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
