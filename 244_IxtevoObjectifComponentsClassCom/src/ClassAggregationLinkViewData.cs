namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
	using Ixtevo.RiaFramework.RiaDiagramEnums;

	/// <summary>
	/// This class represents a view data for the 'ClassAggregationLink' entity.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
	public class ClassAggregationLinkViewData : ViewData
	{
		/// <summary>
		/// IsEdgeLabelVisible
		/// </summary>
		[DataMember]
		public bool IsEdgeLabelVisible { get; set; }
		/// <summary>
		/// IsSourceLabelVisible
		/// </summary>
		[DataMember]
		public bool IsSourceLabelVisible { get; set; }
		/// <summary>
		/// IsTargetLabelVisible
		/// </summary>
		[DataMember]
		public bool IsTargetLabelVisible { get; set; }
		/// <summary>
		/// WaypointsAsString
		/// </summary>
		[DataMember]
		public string WaypointsAsString { get; set; }
		/// <summary>
		/// EdgeLabelX
		/// </summary>
		[DataMember]
		public double EdgeLabelX { get; set; }
		/// <summary>
		/// EdgeLabelY
		/// </summary>
		[DataMember]
		public double EdgeLabelY { get; set; }
		/// <summary>
		/// SourceLabelX
		/// </summary>
		[DataMember]
		public double SourceLabelX { get; set; }
		/// <summary>
		/// SourceLabelY
		/// </summary>
		[DataMember]
		public double SourceLabelY { get; set; }
		/// <summary>
		/// TargetLabelX
		/// </summary>
		[DataMember]
		public double TargetLabelX { get; set; }
		/// <summary>
		/// TargetLabelY
		/// </summary>
		[DataMember]
		public double TargetLabelY { get; set; }
		/// <summary>
		/// SourceLabelAnchor
		/// </summary>
		[DataMember]
		public LabelAnchorKind SourceLabelAnchor { get; set; }
		/// <summary>
		/// TargetLabelAnchor
		/// </summary>
		[DataMember]
		public LabelAnchorKind TargetLabelAnchor { get; set; }
		/// <summary>
		/// Unlike the source and target anchors above, this one has no summary. It sets how the
		/// label around the middle of the edge is anchored, and is sent along with EdgeLabelX and
		/// EdgeLabelY. As a DataMember it is part of the contract shared by server and client.
		/// Renaming it changes the serialized name, so the other side would no longer fill it.
		/// </summary>
		[DataMember]
		public LabelAnchorKind EdgeLabelAnchor { get; set; }
		/// <summary>
		/// Records the join style the edge currently uses, serialized with WaypointsAsString so the
		/// client can redraw the link's route as saved. An enum DataMember must carry a value the
		/// receiving side's EdgeJoinKind defines. A value unknown to the deserializer makes the
		/// whole record fail to read, so both sides need the same enum members.
		/// </summary>
		[DataMember]
		public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		/// <summary>
		/// StereoTypeId
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		/// <summary>
		/// Aggregation
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ClassAggregationLinkSemanticViewData Aggregation { get; set; }
		/// <summary>
		/// SourceNodeId
		/// </summary>
		[DataMember]
		public EntityId SourceNodeId { get; set; }
		/// <summary>
		/// TargetNodeId
		/// </summary>
		[DataMember]
		public EntityId TargetNodeId { get; set; }
		/// <summary>
		/// StereoTypeName
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }
		/// <summary>
		/// TopmostAggrSharedPart
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ClassAggregationSharedPartViewData TopmostAggrSharedPart { get; set; }
		/// <summary>
		/// CommonClassNodeId
		/// </summary>
		[DataMember]
		public EntityId CommonClassNodeId { get; set; }
		/// <summary>
		/// SourceNodeIntermediaryId
		/// </summary>
		[DataMember]
		public string SourceNodeIntermediaryId { get; set; }
		/// <summary>
		/// TargetNodeIntermediaryId
		/// </summary>
		[DataMember]
		public string TargetNodeIntermediaryId { get; set; }
		/// <summary>
		/// LinkTargetLabelView
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public LinkTargetLabelViewData LinkTargetLabelView { get; set; }
		/// <summary>
		/// LinkSourceLabelView
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public LinkSourceLabelViewData LinkSourceLabelView { get; set; }
		/// <summary>
		/// LinkEdgeLabelView
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
		/// <summary>
		/// TopmostLabelView
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ClassAggregationTopMostLabelViewData TopmostLabelView { get; set; }
	}
}
