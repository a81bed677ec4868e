/*
 * Holds one entry of a requirement dialog's deriving list, wrapping the source requirement as a
 * child view.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementDialogDerivingViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ReqDialogRequirementViewData SourceRequirement { get; set; }
    }
}
