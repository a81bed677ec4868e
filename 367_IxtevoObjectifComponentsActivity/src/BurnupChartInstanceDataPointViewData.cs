/*
 * One dated burnup sample with completed and planned workload as doubles. Both burnup pane classes
 * hold collections of these, and nothing here keeps completed at or below planned.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class BurnupChartInstanceDataPointViewData : ViewData
    {
        [DataMember]
        public double StoriesCompletedWorkload { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public double StoriesPlannedWorkload { get; set; }
    }
}
