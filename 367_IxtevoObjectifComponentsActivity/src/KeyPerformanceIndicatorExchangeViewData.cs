/*
 * One dated record of earned-value key figures, kept in two forms. The workload form holds planned
 * and earned value, schedule and workload performance indexes, completion estimates, and actual
 * and story workloads. The cost form holds the Costs-suffixed counterparts plus a costs
 * performance index. Every value is a plain Double set by the caller.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class KeyPerformanceIndicatorExchangeViewData
	: ViewData
{
	[DataMember]
	public Double PlannedValue
	{ get; set; }

	[DataMember]
	public Double EarnedValue
	{ get; set; }

	[DataMember]
	public Double StoriesCompletedWorkload
	{ get; set; }

	/// <summary>
	/// Stored as given, like its Costs counterpart; this class does not compute it from
	/// PlannedValue and EarnedValue.
	/// </summary>
	[DataMember]
	public Double ScheduledPerformanceIndex
	{ get; set; }

	[DataMember]
	public DateTime Date
	{ get; set; }

	[DataMember]
	public Double EstimatedCompletion
	{ get; set; }

	[DataMember]
	public Double EstimateAtComplete
	{ get; set; }

	[DataMember]
	public Double WorkloadPerformanceIndex
	{ get; set; }

	[DataMember]
	public Double ActualWorkload
	{ get; set; }

	[DataMember]
	public Double StoriesPlannedWorkload
	{ get; set; }

	[DataMember]
	public Double PlannedValueCosts
	{ get; set; }

	[DataMember]
	public Double EarnedValueCosts
	{ get; set; }

	[DataMember]
	public Double ScheduledPerformanceIndexCosts
	{ get; set; }

	[DataMember]
	public Double EstimatedCompletionCosts
	{ get; set; }

	[DataMember]
	public Double EstimateAtCompleteCosts
	{ get; set; }

	[DataMember]
	public Double ActualCosts
	{ get; set; }

	[DataMember]
	public Double CostsPerformanceIndex
	{ get; set; }
}
