/*
 * Holds the stored state of one time recording view, identified by ViewUuid: an interval start and
 * end and the first fully visible grid date. All three are nullable, so null marks a value that
 * was never stored.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class TimeRecordingInstanceSettingsViewData : ViewData
    {
        [DataMember]
        public string ViewUuid { get; set; }

        [DataMember]
        public DateTime? IntervalStartDate { get; set; }

        [DataMember]
        public DateTime? IntervalEndDate { get; set; }

        [DataMember]
        public DateTime? FirstFullyVisibleGridDate { get; set; }
    }
}
