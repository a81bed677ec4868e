using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the derived view data for ClassGeneralisationUniquePart.
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class ClassGeneralisationUniquePartViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Return the waypoints of this part as string.
		/// </summary>
		[DataMember]
		public string WaypointsAsString { get; set; }
		
		/// <summary>
		/// Returns the ID of the ClassNodeClass this part is connect to. 
		/// </summary>
		[DataMember]
		public EntityId UniqueNodeId { get; set; }
		
		/// <summary>
		/// Returns true if this edge label is currently visible.
		/// </summary>
		[DataMember]
		public bool IsUniqueLabelVisible { get; set; }
		
		/// <summary>
		/// Return the X coordinate of the edge label in diagram coordinates.
		/// </summary>
		[DataMember]
		public double UniqueLabelX { get; set; }
		
		/// <summary>
		/// Return the Y coordinate of the  edge label in diagram coordinates.
		/// </summary>
		[DataMember]
		public double UniqueLabelY { get; set; }
		
		/// <summary>
		/// Return the anchor point of this edge label. 
		/// </summary>
		[DataMember]
		public LabelAnchorKind UniqueLabelAnchor { get; set; }
		
		/// <summary>
		/// Returns the StereotypeId
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		
		/// <summary>
		/// Return the semantic.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ClassGeneralisationLinkSemanticViewData Generalisation { get; set; }
	}
}
