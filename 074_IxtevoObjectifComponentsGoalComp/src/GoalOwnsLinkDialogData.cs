/*
 * Wraps a single GoalOwnsRelationshipDialogData under the member name SemanticElement, the same
 * name that StakeholderNodeDialogData uses for its nested dialog data.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalOwnsLinkDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public GoalOwnsRelationshipDialogData SemanticElement { get; set; }
    }
}
