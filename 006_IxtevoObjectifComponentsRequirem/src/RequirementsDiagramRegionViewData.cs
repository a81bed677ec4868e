/*
 * Display data for a requirements diagram region. It holds four double values X, Y, DX and DY, a
 * stereotype, a string intermediary id and its lanes, each of which in turn lists node references.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class RequirementsDiagramRegionViewData : ViewData
	{
		[DataMember]
		public double X { get; set; }
		[DataMember]
		public double Y { get; set; }
		[DataMember]
		public double DX { get; set; }
		[DataMember]
		public double DY { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<RequirementsDiagramLaneViewData> RequirementsDiagramLanes { get; set; }
		
		/// <summary>
		/// This is a plain string, unlike StereoTypeId, which is an EntityId.
		/// </summary>
		[DataMember]
		public string IntermediaryId { get; set; }
	}
}
