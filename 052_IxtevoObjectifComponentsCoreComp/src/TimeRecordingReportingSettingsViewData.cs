using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.Services.DataContracts;
using Ixtevo.RiaFramework.AccessScopes;
using Ixtevo.RiaFramework.Filters;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// Single switch for time recording reporting.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class TimeRecordingReportingSettingsViewData : ViewData
    {
        [DataMember]
        public bool IsTimeRecordingReportingEnabled { get; set; }
    }
}
