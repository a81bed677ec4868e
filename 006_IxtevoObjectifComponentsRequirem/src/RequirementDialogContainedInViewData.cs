/*
 * Wraps the source requirement as a single child view; it is the counterpart of the contained view
 * data, which wraps a target requirement.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementDialogContainedInViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ReqDialogRequirementViewData SourceRequirement { get; set; }
    }
}
