/*
 * Two serializable view data types for a requirement dialog, each holding one nested
 * ReqDialogRequirementViewData marked as a child view.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementDialogDependsOnViewData : ViewData
    {
        /// <summary>
        /// This property and SourceRequirement have the same type, so only the property name tells
        /// which end of the dependency the nested requirement is.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ReqDialogRequirementViewData TargetRequirement { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementDialogDependingViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ReqDialogRequirementViewData SourceRequirement { get; set; }
    }
}
