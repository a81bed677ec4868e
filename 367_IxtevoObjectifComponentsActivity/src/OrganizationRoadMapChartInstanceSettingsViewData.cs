/*
 * Holds the stored scroll state of one organization road map chart, identified by ViewUuid, as a
 * position and a scale kept as doubles.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class OrganizationRoadMapChartInstanceSettingsViewData : ViewData
    {
        [DataMember]
        public string ViewUuid { get; set; }

        [DataMember]
        public double ScrollPosition { get; set; }

        [DataMember]
        public double ScrollScale { get; set; }
    }
}
