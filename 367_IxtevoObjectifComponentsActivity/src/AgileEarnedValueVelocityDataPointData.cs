/*
 * Pairs a date with a velocity as one serializable sample, and the earned-value pane holds a
 * collection of these next to its MaxValueVelocity.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class AgileEarnedValueVelocityDataPointData : ViewData
    {
        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public double Velocity { get; set; }
    }
}
