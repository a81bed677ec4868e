/*
 * Carries one day's figures: a date plus available and total planned working time as doubles. It
 * is the element type of WorkloadsPerDay in the resource-assignment tree nodes.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityResourceWorkloadPerDayViewData : ViewData
    {
        [DataMember] public DateTime Date { get; set; }

        [DataMember] public double AvailableWorkingTime { get; set; }

        [DataMember] public double TotalPlannedWorkingTime { get; set; }
    }
}
