/*
 * Holds requirement workload data points per state as a child view collection. The collection
 * stays null until assigned.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class RequirementsWorkloadPerStateViewData
	: ViewData
{
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection
		<WorkloadPerStateDataPointData>
		RequirementWorkloadPerStateDataPoints
	{ get; set; }
}
