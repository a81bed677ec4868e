/*
 * Dialog data whose only member is a child-view collection of WorkingDayViewData entries,
 * serialized as one DataMember.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class YearlyHolidaysImportDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<WorkingDayViewData> AllICalImportWorkingDays { get; set; }
    }
}
