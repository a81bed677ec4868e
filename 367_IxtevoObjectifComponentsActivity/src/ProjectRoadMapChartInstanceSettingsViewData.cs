/*
 * Serializable view state of a road map chart: scroll position and scale as doubles, and a view id
 * kept as a string rather than a Guid.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectRoadMapChartInstanceSettingsViewData : ViewData
    {
        [DataMember]
        public double ScrollPosition { get; set; }
        [DataMember]
        public string ViewUuid { get; set; }
        [DataMember]
        public double ScrollScale { get; set; }
    }
}
