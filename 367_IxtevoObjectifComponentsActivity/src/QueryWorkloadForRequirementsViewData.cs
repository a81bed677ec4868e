/*
 * Carries one workload figure as a long. Fractions cannot be represented here, unlike the double
 * workloads in the per-state samples.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class QueryWorkloadForRequirementsViewData : ViewData
	{
		[DataMember]
		public long Workload { get; set; }
    }
}
