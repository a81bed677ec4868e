/*
 * Limits a Gantt view export to a time range. Both ends are nullable, so either bound can be sent
 * as null to mean not set.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class GanttViewExportSettingsData : ViewData
    {
        [DataMember]
        public DateTime? TimeRangeStart { get; set; }

        [DataMember]
        public DateTime? TimeRangeEnd { get; set; }
    }
}
