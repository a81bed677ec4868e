/*
 * Dialog data whose only member is a SatisfiesReqRshipDialogData child view, exposed as
 * SemanticElement.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class UseCaseSatisfiesReqLinkDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public SatisfiesReqRshipDialogData SemanticElement { get; set; }
    }
}
