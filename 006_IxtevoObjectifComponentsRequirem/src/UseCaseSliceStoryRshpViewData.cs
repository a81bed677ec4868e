/*
 * Relationship wrapper holding one RequirementSliceViewData as a child view. The ViewDataExtension
 * attribute names the type UseCaseSliceStoryViewData with the string "UseCaseSlices".
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseSliceStoryViewData", "UseCaseSlices")]
    public class UseCaseSliceStoryRshpViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public RequirementSliceViewData Requirement { get; set; }
    }
}
