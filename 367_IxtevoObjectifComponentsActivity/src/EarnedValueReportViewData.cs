/*
 * Holds one earned value data point at ReportDateTime: the planned value, earned value, actual
 * cost, schedule and cost variances, and the schedule and cost performance indices.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	/// <summary>
	/// Represents an EarnedValue report. 
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class EarnedValueReportViewData : ViewData
	{
		[DataMember]
		public double PlannedValue { get; set; }

		/// <summary>
		/// Only PlannedValue and ReportDateTime are non-nullable, so a data point may carry a
		/// planned value with all the other figures missing.
		/// </summary>
		[DataMember]
		public double? EarnedValue { get; set; }

		[DataMember]
		public double? ActualCost { get; set; }
		
		[DataMember]
		public double? ScheduleVariance { get; set; }

		[DataMember]
		public double? CostVariance { get; set; }
		
		[DataMember]
		public double? SchedulePerformanceIndex { get; set; }
		
		[DataMember]
		public double? CostPerformanceIndex { get; set; }

		[DataMember]
		public DateTime ReportDateTime { get; set; }

	}
}
