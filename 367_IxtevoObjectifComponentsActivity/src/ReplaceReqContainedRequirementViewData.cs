/*
 * Models a tree of requirements. Each node carries a name, a planned workload, its current state's
 * icon, name and identifier, and relative and total realized relative workloads.
 * ContainedRequirements nests further nodes of the same type to any depth.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.PackageComponent;
    using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ReplaceReqContainedRequirementViewData : ViewData
	{
		[DataMember]
		public long PlannedWorkload { get; set; }
		
		[DataMember]
		public string Name { get; set; }
		
		/// <summary>
		/// This collection refers to the class itself. Without reference preservation, a node
		/// reached twice is written twice, and a cycle makes serialization fail.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ReplaceReqContainedRequirementViewData> ContainedRequirements { get; set; }
		
		/// <summary>
		/// Serialized as base64 text, which grows the icon's bytes by about a third.
		/// </summary>
		[DataMember]
		public byte[] CurrentStateIcon { get; set; }
		
		[DataMember]
		public string CurrentStateName { get; set; }
		
		[DataMember]
		public EntityId CurrentStateId { get; set; }
		
		[DataMember]
		public double TotalRealizedRelativeWorkload { get; set; }
		
		[DataMember]
		public double RelativeWorkload { get; set; }
    }
}
