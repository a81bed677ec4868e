using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the derived view data for ClassAggregationUniquePart.
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class ClassAggregationUniquePartViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Return the waypoints of aggregation
		/// </summary>
		[DataMember]
		public string WaypointsAsString { get; set; }
		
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
		/// Return the stereotype id.
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		
		/// <summary>
		/// Return the id of a ClassNodeClassViewData to which the following parts of this aggregation are not linked graphically 
		/// </summary>
		[DataMember]
		public EntityId UniqueNodeId { get; set; }
		
		/// <summary>
		/// Return the semantic.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ClassAggregationLinkSemanticViewData Aggregation { get; set; }
		
		/// <summary>
		/// Return the View of the edge label of this link.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public UniqueEdgeLabelViewData UniqueEdgeLabelView { get; set; }
	}
}
