/*
 * One recorded presence span for a day, with start and end times, a break, the worked time, the
 * available time and a note.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class EmployeePresenceEntryViewData : ViewData
    {
        [DataMember]
        public DateTime TimeFrom { get; set; }

        [DataMember]
        public DateTime TimeTo { get; set; }

        /// <summary>
        /// ActualWorkingTime, Break and AvailableWorkingTime are plain long counts. This type
        /// attaches no unit to them, unlike the calendar's AvailableWorkingTimeUnit.
        /// </summary>
        [DataMember]
        public long ActualWorkingTime { get; set; }

        [DataMember]
        public long Break { get; set; }

        /// <summary>
        /// The day is stored apart from TimeFrom and TimeTo, which are full DateTime values
        /// themselves.
        /// </summary>
        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public long AvailableWorkingTime { get; set; }
    }
}
