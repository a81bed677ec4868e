/*
 * Dialog data for a requirements diagram region, holding four double values named X, Y, DX and DY
 * and dialog data for each of its lanes.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class RequirementsDiagramRegionDialogData : ViewData
	{
		[DataMember]
		public double X { get; set; }
		[DataMember]
		public double Y { get; set; }
		[DataMember]
		public double DX { get; set; }
		[DataMember]
		public double DY { get; set; }
		
		/// <summary>
		/// This collection uses the lane dialog type rather than RequirementsDiagramLaneViewData,
		/// so each lane carries the dialog fields.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<RequirementsDiagramLaneDialogData> RequirementsDiagramLanes { get; set; }
	}
}
