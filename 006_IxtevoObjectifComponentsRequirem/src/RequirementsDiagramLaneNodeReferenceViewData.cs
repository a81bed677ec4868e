/*
 * Links a lane to one diagram node by the node's entity id plus a string intermediary id.
 * RequirementsDiagramLaneViewData holds a collection of these.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class RequirementsDiagramLaneNodeReferenceViewData : ViewData
	{
		[DataMember]
		public EntityId NodeId { get; set; }
		
		[DataMember]
		public string NodeReferenceIntermediaryId { get; set; }
	}
}
