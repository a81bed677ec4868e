/*
 * Wraps the target requirement as a single child view; both wrappers reuse
 * ReqDialogRequirementViewData for the requirement's fields.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementDialogContainedViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ReqDialogRequirementViewData TargetRequirement { get; set; }
    }
}
