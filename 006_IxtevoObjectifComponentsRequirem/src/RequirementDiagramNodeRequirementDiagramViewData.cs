/*
 * Data contract for a node in a requirement diagram, carrying its name and its stereotype's name
 * and id. It holds no position or size.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class RequirementDiagramNodeRequirementDiagramViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	}
}
