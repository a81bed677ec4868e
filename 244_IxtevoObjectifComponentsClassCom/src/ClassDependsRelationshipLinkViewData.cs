using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System.Linq;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the derived view data for ClassDependsRelationshipLink.
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class ClassDependsRelationshipLinkViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Return whether the edge label is currently visible.
		/// </summary>
		[DataMember]
		public bool IsEdgeLabelVisible { get; set; }
		
		/// <summary>
		/// Return whether the source node label is currently visible.
		/// </summary>
		[DataMember]
		public bool IsSourceLabelVisible { get; set; }
		
		/// <summary>
		/// Return whether the target node label is currently visible.
		/// </summary>
		[DataMember]
		public bool IsTargetLabelVisible { get; set; }
		
		/// <summary>
		/// Return the current waypoints as string (only used by PointModelTool).
		/// </summary>
		[DataMember]
		public string WaypointsAsString { get; set; }
		
		/// <summary>
		/// Return the X coordinate of the edge label in diagram coordinates.
		/// </summary>
		[DataMember]
		public double EdgeLabelX { get; set; }
		
		/// <summary>
		/// Return the Y coordinate of the  edge label in diagram coordinates.
		/// </summary>
		[DataMember]
		public double EdgeLabelY { get; set; }
		
		/// <summary>
		/// Return the X coordinate of the source label in diagram coordinates.
		/// </summary>
		[DataMember]
		public double SourceLabelX { get; set; }
		
		/// <summary>
		/// Return the Y coordinate of the  source label in diagram coordinates.
		/// </summary>
		[DataMember]
		public double SourceLabelY { get; set; }
		
		/// <summary>
		/// Return the X coordinate of the target label in diagram coordinates.
		/// </summary>
		[DataMember]
		public double TargetLabelX { get; set; }
		
		/// <summary>
		/// Return the Y coordinate of the  target label in diagram coordinates.
		/// </summary>
		[DataMember]
		public double TargetLabelY { get; set; }
		
		/// <summary>
		/// Returns the way the source label is anchored (i.e. aligned) at its attachment point
		/// on the diagram node. 
		/// </summary>
		[DataMember]
		public LabelAnchorKind SourceLabelAnchor { get; set; }
		
		/// <summary>
		/// Returns the way the target label is anchored (i.e. aligned) at its attachment point
		/// on the diagram node. 
		/// </summary>
		[DataMember]
		public LabelAnchorKind TargetLabelAnchor { get; set; }
		
		/// <summary>
		/// Returns the way the edge label is anchored (i.e. aligned) at its attachment point
		/// on the link. 
		/// </summary>
		[DataMember]
		public LabelAnchorKind EdgeLabelAnchor { get; set; }
		
		/// <summary>
		/// Return the CurrentEdgeJoinKind of this Edge.
		/// </summary>
		[DataMember]
		public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		
		/// <summary>
		/// Returns the name of the Stereotype (ourStereotypeName) for IntelliType.
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }
		
		/// <summary>
		/// Returns the Id of the Stereotype (ourStereotypeId).
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		
		/// <summary>
		/// Returns the Id of the current ClassNode that is source..
		/// </summary>
		[DataMember]
		public EntityId SourceNodeId { get; set; }
		
		/// <summary>
		/// Returns the Id of the current ClassNode that is target..
		/// </summary>
		[DataMember]
		public EntityId TargetNodeId { get; set; }
		
		/// <summary>
		/// Return the semantic.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ClassDependsRelationshipLinkSemanticViewData DependsRelationship { get; set; }
		
		/// <summary>
		/// Returns the IntermediaryID of the Node from which this  Link originates..
		/// </summary>
		[DataMember]
		public string SourceNodeIntermediaryId { get; set; }
		
		/// <summary>
		/// Returns the IntermediaryID of the Node which is the target of  this
		/// Link..
		/// </summary>
		[DataMember]
		public string TargetNodeIntermediaryId { get; set; }
		
		/// <summary>
		/// Return the View of the edge label of this link.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
	}
}
