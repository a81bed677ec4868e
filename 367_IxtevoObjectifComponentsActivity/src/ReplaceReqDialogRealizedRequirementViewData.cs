/*
 * Pairs a requirement identifier with a relative workload as a double, and no range for that value
 * is enforced here.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ReplaceReqDialogRealizedRequirementViewData : ViewData
	{
		[DataMember]
		public double RelativeWorkload { get; set; }
		
		[DataMember]
		public EntityId RequirementId { get; set; }
    }
}
