/*
 * One calendar of a user, valid between optional dates, with an available working time, its unit
 * and the weekdays that count as working days.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class EmployeePresenceUserCalendarViewData : ViewData
    {
        [DataMember]
        public TimeUnit AvailableWorkingTimeUnit { get; set; }

        [DataMember]
        public CalendarType CalendarType { get; set; }

        /// <summary>
        /// A bare number whose meaning depends on AvailableWorkingTimeUnit. Read the two together.
        /// </summary>
        [DataMember]
        public long AvailableWorkingTime { get; set; }

        /// <summary>
        /// Either bound may be null, since both are nullable DateTime.
        /// </summary>
        [DataMember]
        public DateTime? ValidFromDate { get; set; }

        [DataMember]
        public DateTime? ValidToDate { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<EmployeePresenceUserWorkingWeekdayViewData> WorkingWeekdays { get; set; }
    }
}
