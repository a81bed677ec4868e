/*
 * Holds one entry of a requirement dialog's derived-from list, wrapping the other requirement as a
 * child view.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementDialogDerivedFromViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ReqDialogRequirementViewData TargetRequirement { get; set; }
    }
}
