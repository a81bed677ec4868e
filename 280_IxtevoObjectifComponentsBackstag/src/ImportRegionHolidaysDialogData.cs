/*
 * Dialog payload for importing region holidays. It holds the chosen holidays, the target projects,
 * and a flag for copying them into user calendars as well.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ImportRegionHolidaysDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<WorkingDayViewData> SelectedHolidays { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectProjectsProjectViewData> Projects { get; set; }

        /// <summary>
        /// When true, the holidays also go to user calendars, not only to the listed projects.
        /// </summary>
        [DataMember]
        public bool ImportHolidaysToUserCalendars { get; set; }
    }
}
