/*
 * Container sent to the presence recording view for one user. It holds the presence entries, the
 * calendars, the working days, the sender's current time and a read-only flag.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class EmployeePresenceRecordingViewData : ViewData
    {
        /// <summary>
        /// The three ViewDataCollection members are marked as child collections of this view data.
        /// None of them has an initializer, so each is null until assigned.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<EmployeePresenceEntryViewData> EmployeePresences { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<EmployeePresenceUserCalendarViewData> Calendars { get; set; }

        /// <summary>
        /// The reference "now" travels with the data rather than being read where it is shown.
        /// </summary>
        [DataMember]
        public DateTime CurrentTime { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<EmployeePresenceUserWorkingDayViewData> WorkingDays { get; set; }

        [DataMember]
        public string DatabaseUserFullName { get; set; }

        /// <summary>
        /// Set when the shown user's presence data is only to be viewed.
        /// </summary>
        [DataMember]
        public bool IsReadOnly { get; set; }
    }
}
