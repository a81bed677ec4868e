/*
 * Holds one dated sample of earned-value figures as a serializable record, and the earned-value
 * pane carries a collection of these. Every figure is a double with no range check, so the sender
 * decides the units and scale.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Only DataMember properties are serialized. Within this class the elements are written in
    /// alphabetical order, because no member sets an Order.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class AgileEarnedValueDataPointData : ViewData
    {
        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public double PlannedValue { get; set; }

        [DataMember]
        public double EarnedValue { get; set; }

        [DataMember]
        public double ScheduledPerformanceIndex { get; set; }

        [DataMember]
        public double EstimatedCompletion { get; set; }

        [DataMember]
        public double StoriesCompletedWorkload { get; set; }

        [DataMember]
        public double EstimateAtComplete { get; set; }

        [DataMember]
        public double StoriesPlannedWorkload { get; set; }

        [DataMember]
        public double CostPerformanceIndex { get; set; }

        [DataMember]
        public double ActualValue { get; set; }
    }
}
