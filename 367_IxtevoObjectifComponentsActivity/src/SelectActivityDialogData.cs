/*
 * Carries the activities offered in a select-activity dialog as a child collection of
 * PatternActivityViewData, whose own children can nest further.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class SelectActivityDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PatternActivityViewData> Activities { get; set; }
    }
}
