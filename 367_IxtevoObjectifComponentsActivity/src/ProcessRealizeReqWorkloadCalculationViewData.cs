/*
 * Wraps a collection of relationship records between activities and realized requirements, so a
 * workload calculation receives them as one serializable object.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.PackageComponent;
    using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;


	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ProcessRealizeReqWorkloadCalculationViewData : ViewData
	{
		/// <summary>
		/// Left null unless set, and an element missing on deserialization also leaves it null
		/// rather than empty.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ActivityRealizeReqRshipViewData> ActivityRealizeReqRships { get; set; }
	}
}
