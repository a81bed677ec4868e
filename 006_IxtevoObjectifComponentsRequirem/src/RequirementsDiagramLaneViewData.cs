/*
 * Display data for one lane of a requirements diagram. It holds a name, orientation, start and
 * width, a package and stereotype, and the node references collected under it.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaDiagramEnums;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class RequirementsDiagramLaneViewData : ViewData
	{
		[DataMember]
		public string PackageName { get; set; }
		[DataMember]
		public OrientationKind Orientation { get; set; }
		/// <summary>
		/// Start and Width are doubles with no initializer, so each is 0 when unset.
		/// </summary>
		[DataMember]
		public double Start { get; set; }
		[DataMember]
		public double Width { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId PackageId { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		
		/// <summary>
		/// The collection is null until assigned, and each entry pairs a node id with an
		/// intermediary id string.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<RequirementsDiagramLaneNodeReferenceViewData> LaneNodeReferences { get; set; }
	}
}
