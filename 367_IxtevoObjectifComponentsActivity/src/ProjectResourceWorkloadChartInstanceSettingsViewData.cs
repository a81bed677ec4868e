/*
 * Holds the stored horizontal window state of one project resource workload chart, identified by
 * ViewUuid, as a position and a scale kept as doubles.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectResourceWorkloadChartInstanceSettingsViewData : ViewData
    {
        [DataMember]
        public string ViewUuid { get; set; }

        [DataMember]
        public double WindowPositionHorizontal { get; set; }

        [DataMember]
        public double WindowScaleHorizontal { get; set; }
    }
}
