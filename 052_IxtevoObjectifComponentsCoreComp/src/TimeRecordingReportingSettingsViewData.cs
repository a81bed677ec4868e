/*
 * Carries a single switch that turns time recording reporting on or off, serialized as ViewData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class TimeRecordingReportingSettingsViewData : ViewData
    {
        [DataMember]
        public bool IsTimeRecordingReportingEnabled { get; set; }
    }
}
