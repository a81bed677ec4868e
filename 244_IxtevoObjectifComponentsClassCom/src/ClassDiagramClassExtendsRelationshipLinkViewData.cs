namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;


/// <summary>
/// Represents a class extends relationship link
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ClassComponent/ClassViewDatas")]
public class ClassDiagramClassExtendsRelationshipLinkViewData : ViewData
{
	#region Properties

	/// <summary>
	/// Defines whether the associated Label Edge is visible or not
	/// </summary>
	[DataMember]
	public bool IsEdgeLabelVisible { get; set; }

	/// <summary>
	/// Defines whether the associated source Label Edge is visible or not
	/// </summary>
	[DataMember]
	public bool IsSourceLabelVisible { get; set; }

	/// <summary>
	/// Defines whether the associated target Label Edge is visible or not
	/// </summary>
	[DataMember]
	public bool IsTargetLabelVisible { get; set; }

	/// <summary>
	/// Waypoints (String representation constructed from its x and y coordinate)
	/// </summary>
	[DataMember]
	public string WaypointsAsString { get; set; }

	/// <summary>
	/// X-Coordinate of the positioned edge label
	/// </summary>
	[DataMember]
	public double EdgeLabelX { get; set; }

	/// <summary>
	/// Y-coordinate of the positioned edge label; paired with EdgeLabelX and placed relative to
	/// EdgeLabelAnchor.
	/// </summary>
	[DataMember]
	public double EdgeLabelY { get; set; }

	/// <summary>
	/// X-coordinate of the source label, placed relative to SourceLabelAnchor.
	/// </summary>
	[DataMember]
	public double SourceLabelX { get; set; }

	[DataMember]
	public double SourceLabelY { get; set; }

	/// <summary>
	/// X-coordinate of the target label, placed relative to TargetLabelAnchor.
	/// </summary>
	[DataMember]
	public double TargetLabelX { get; set; }

	[DataMember]
	public double TargetLabelY { get; set; }

	[DataMember]
	public LabelAnchorKind SourceLabelAnchor { get; set; }
 
	[DataMember]
	public LabelAnchorKind TargetLabelAnchor { get; set; }

	[DataMember]
	public LabelAnchorKind EdgeLabelAnchor { get; set; }

	/// <summary>
	/// How the edge joins its nodes; sent alongside WaypointsAsString so the client can redraw the
	/// same route.
	/// </summary>
	[DataMember]
	public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

	[DataMember]
	public string StereoTypeName { get; set; }

	/// <summary>
	/// ViewData-Id of the source node
	/// </summary>
	[DataMember]
	public EntityId SourceNodeId { get; set; }

	/// <summary>
	/// ViewData-Id of the target node
	/// </summary>
	[DataMember]
	public EntityId TargetNodeId { get; set; }

	[DataMember]
	public EntityId StereoTypeId { get; set; }

	/// <summary>
	/// Semantic part of the link, serialized as a child view, so both class ids travel with the
	/// link.
	/// </summary>
	[DataMember,
 	ViewDataChildView]
	public ClassDiagramClassExtendsRelationshipLinkSemanticViewData ClassExtendsRelationship { get; set; }

	/// <summary>
	/// Intermediary id of the source node, kept as a string next to SourceNodeId.
	/// </summary>
	[DataMember]
	public string SourceNodeIntermediaryId { get; set; }

	[DataMember]
	public string TargetNodeIntermediaryId { get; set; }

	#endregion
}
}
