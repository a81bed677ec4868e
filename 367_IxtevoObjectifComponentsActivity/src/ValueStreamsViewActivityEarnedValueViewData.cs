/*
 * Serializable earned value figures for one activity in the value streams view: planned, earned
 * and actual values, schedule and cost performance indexes, currency, an earned value kind as a
 * long and two completion estimates.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ValueStreamsViewActivityEarnedValueViewData : ViewData
    {        
        [DataMember]
        public Double   PlannedValue { get; set; }
        [DataMember]
        public Double   EarnedValue { get; set; }
        [DataMember]
        public Double   ActualValue { get; set; }
        [DataMember]
        public Double   ScheduledPerformanceIndex { get; set; }
        [DataMember]
        public Double   CostPerformanceIndex { get; set; }
        [DataMember]
        public String   CurrencyUnit { get; set; }
        /// <summary>
        /// A plain Int64, like EarnedValueKind in the chart dialog and pane data, rather than a
        /// typed enum.
        /// </summary>
        [DataMember]
        public Int64    EarnedValueKind { get; set; }
        [DataMember]
        public Double   EstimatedCompletion { get; set; }
        [DataMember]
        public Double   EstimateAtComplete { get; set; }
    }
}
