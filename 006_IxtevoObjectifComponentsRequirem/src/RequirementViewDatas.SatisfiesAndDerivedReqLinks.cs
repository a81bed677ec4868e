using System.Linq;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
  /// <summary>
  /// Is used to show the satisfies relationship in the requirement tree.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
  public class RequirementNodeRequirementViewData : ViewData
  {
    /// <summary>
    /// The name of the requirement.
    /// </summary>
    [DataMember]
    public string RequirementName { get; set; }
    /// <summary>
    /// The name of the requirement's stereotype.
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }
    /// <summary>
    /// The id of the requirement's stereotype.
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }

    //**************** SysML attributes of Requirement ****************

    /// <summary>
    /// Transfers RequirementData Identifier (DiagramAndTree Re-Implement into this module)
    /// </summary>
    [DataMember]
    public string Identifier { get; set; }

    /// <summary>
    /// Whether or not this data exists entirely only for the purpose of query selection
    /// </summary>
    [DataMember]
    public bool IsQueryOnly { get; set; }

    /// <summary>
    /// The SatisfiesReqRship for the generation of trace element constraints
    /// </summary>
    [DataMember]
    [ViewDataChildViewCollectionAttribute]
    public ViewDataCollection<RequirementSatisfiedByViewData> SatisfiesReqRships { get; set; }
    
    /// <summary>
    /// The content of Requirement
    /// </summary>
    [DataMember]
    public string Content { get; set; }

    /// <summary>
    /// The Current State Icon of Requirement
    /// </summary>
    [DataMember]
    public byte[] CurrentStateIcon { get; set; }

    /// <summary>
    /// The Current State Name of Requirement
    /// </summary>
    [DataMember]
    public string CurrentStateName { get; set; }

    /// <summary>
    /// The Current State Id of Requirement
    /// </summary>
    [DataMember]
    public EntityId CurrentStateId { get; set; }
  }

  /// <summary>
  /// This class is used to transmit the semantic data of a Satisfies Relationship to the client
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
  public class BlockDiagramSatisfiesReqLinkSemanticViewData : ViewData
  {
    /// <summary>
    /// The name of a satisfies relationship
    /// </summary>
    [DataMember]
    public string Name { get; set; }

    /// <summary>
    /// The name of the stereotype of a satisfies relationship
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }

    /// <summary>
    /// The server element Id of the semantic element. This is used to select the correct semantic element
    /// on the server as ViewDatas are also used by queries with potentially no server element available.
    /// </summary>
    [DataMember]
    public EntityId ElementId { get; set; }

    /// <summary>
    /// The Id of the source requirement of this satisfies relationship
    /// </summary>
    [DataMember]
    public EntityId RequirementId { get; set; }

    /// <summary>
    /// The Id of the stereotype of a satisfies relationship
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }

    /// <summary>
    /// Whether or not this data exists entirely only for the purpose of query selection
    /// </summary>
    [DataMember]
    public bool IsQueryOnly { get; set; }
  }

  /// <summary>
  /// This class is used to transmit visual data for satisfies relationships to the client.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
  [ViewDataExtension( "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData", "AdditionalEdges" )]
  public class BlockDiagramSatisfiesReqLinkViewData : ViewData
  {
    /// <summary>
    /// Defaults to false when the sender omits it, because a data contract member missing from the
    /// stream keeps its type default. In that case the edge label arrives hidden.
    /// </summary>
    [DataMember]
    public bool IsEdgeLabelVisible { get; set; }

    /// <summary>
    /// Controls the label at the source end. Its position comes from SourceLabelX/SourceLabelY and
    /// SourceLabelAnchor.
    /// </summary>
    [DataMember]
    public bool IsSourceLabelVisible { get; set; }
    /// <summary>
    /// Controls the label at the target end. Its position comes from TargetLabelX/TargetLabelY and
    /// TargetLabelAnchor.
    /// </summary>
    [DataMember]
    public bool IsTargetLabelVisible { get; set; }
    /// <summary>
    /// Identifier of user created waypoints of a connection
    /// </summary>
    [DataMember]
    public string WaypointsAsString { get; set; }

    /// <summary>
    /// Coordinates of the edge label
    /// </summary>
    [DataMember]
    public double EdgeLabelX { get; set; }
    /// <summary>
    /// Pairs with EdgeLabelX. An unset double arrives as 0, so an unset label position reads as the
    /// origin rather than as missing.
    /// </summary>
    [DataMember]
    public double EdgeLabelY { get; set; }
    /// <summary>
    /// X coordinate of the source label. Like the other coordinates, it is 0 when not set.
    /// </summary>
    [DataMember]
    public double SourceLabelX { get; set; }
    /// <summary>
    /// Pairs with SourceLabelX.
    /// </summary>
    [DataMember]
    public double SourceLabelY { get; set; }
    /// <summary>
    /// Coordinates of the target label of a connection
    /// </summary>
    [DataMember]
    public double TargetLabelX { get; set; }
    /// <summary>
    /// Pairs with TargetLabelX.
    /// </summary>
    [DataMember]
    public double TargetLabelY { get; set; }
    /// <summary>
    /// In what direction from the connection the label should be position
    /// </summary>
    [DataMember]
    public LabelAnchorKind SourceLabelAnchor { get; set; }
    /// <summary>
    /// Anchor for the target label, read together with TargetLabelX/TargetLabelY.
    /// </summary>
    [DataMember]
    public LabelAnchorKind TargetLabelAnchor { get; set; }
    /// <summary>
    /// Anchor for the edge label, read together with EdgeLabelX/EdgeLabelY. An unset enum arrives
    /// as its zero value.
    /// </summary>
    [DataMember]
    public LabelAnchorKind EdgeLabelAnchor { get; set; }
    /// <summary>
    /// User created preference for default orthogonality styles
    /// </summary>
    [DataMember]
    public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
    /// <summary>
    /// The name of a satisfies relationships' stereotype
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }
    /// <summary>
    /// The server element Id of the stereotype.
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }
    /// <summary>
    /// Target node for rendering on client
    /// </summary>
    [DataMember]
    public EntityId TargetNodeId { get; set; }
    /// <summary>
    /// Source node for rendering on client
    /// </summary>
    [DataMember]
    public EntityId SourceNodeId { get; set; }

    /// <summary>
    /// The semantic data transporter for the Satisfies Relationship
    /// </summary>
    [DataMember]
    [ViewDataChildView]
    public BlockDiagramSatisfiesReqLinkSemanticViewData SatisfiesReqRship { get; set; }

    /// <summary>
    /// Unlike SourceNodeId, this is a plain string rather than an EntityId, so it travels as text
    /// and is null when never set. Its member name is also its data contract name, so renaming the
    /// property changes the wire contract for both server and client.
    /// </summary>
    [DataMember]
    public string SourceNodeIntermediaryId { get; set; }

    /// <summary>
    /// The target counterpart of SourceNodeIntermediaryId. Keep the two in step, since both ends of
    /// the edge are described the same way.
    /// </summary>
    [DataMember]
    public string TargetNodeIntermediaryId { get; set; }

    /// <summary>
    /// The NestedDictionary of edge labels
    /// </summary>
    [DataMember]
    [ViewDataChildView]
    public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
  }

  /// <summary>
  /// Transmits the "requirement side" Satisfies Relationship data over to the client
  /// as a part of the cartesian query
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
  public class RequirementSatisfiedByViewData : ViewData
  {
    /// <summary>
    /// The name of the semantic client element
    /// </summary>
    [DataMember]
    public string Name { get; set; }

    /// <summary>
    /// The stereotype name of the semantic client element
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }

    /// <summary>
    /// The Id of the semantic client element
    /// </summary>
    [DataMember]
    public EntityId ElementId { get; set; }

    /// <summary>
    /// The Id of the semantic client element stereotype
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; } 
    
    /// <summary>
    /// A string that documents the stereotype hierarchy of the client element's stereotype. Used in queries.
    /// </summary>
    [DataMember]
    public string StereoTypeHierarchy { get; set; }
  }

  /// <summary>
  /// This class is used to transmit the semantic data of a Satisfies Relationship to the client
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
  public class InternalBlockDiagramSatisfiesReqLinkSemanticViewData : ViewData
  {
    /// <summary>
    /// The name of a satisfies relationship
    /// </summary>
    [DataMember]
    public string Name { get; set; }

    /// <summary>
    /// The name of the stereotype of a satisfies relationship
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }

    /// <summary>
    /// The server element Id of the semantic element. This is used to select the correct semantic element
    /// on the server as ViewDatas are also used by queries with potentially no server element available.
    /// </summary>
    [DataMember]
    public EntityId ElementId { get; set; }

    /// <summary>
    /// The Id of the source requirement of this satisfies relationship
    /// </summary>
    [DataMember]
    public EntityId RequirementId { get; set; }

    /// <summary>
    /// The Id of the stereotype of a satisfies relationship
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }

    /// <summary>
    /// Whether or not this data exists entirely only for the purpose of query selection
    /// </summary>
    [DataMember]
    public bool IsQueryOnly { get; set; }
  }

  /// <summary>
  /// This class is used to transmit visual data for satisfies relationships to the client.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
  [ViewDataExtension( "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData", "AdditionalEdges" )]
  public class InternalBlockDiagramSatisfiesReqLinkViewData : ViewData
  {
    /// <summary>
    /// This internal block diagram link carries only an edge label. There are no source or target
    /// label flags, coordinates or anchors here, unlike BlockDiagramSatisfiesReqLinkViewData.
    /// </summary>
    [DataMember]
    public bool IsEdgeLabelVisible { get; set; }

    /// <summary>
    /// Identifier of user created waypoints of a connection
    /// </summary>
    [DataMember]
    public string WaypointsAsString { get; set; }

    /// <summary>
    /// Coordinates of the edge label
    /// </summary>
    [DataMember]
    public double EdgeLabelX { get; set; }

    /// <summary>
    /// Pairs with EdgeLabelX. It is 0 when not set.
    /// </summary>
    [DataMember]
    public double EdgeLabelY { get; set; }

    /// <summary>
    /// In what direction from the connection the label should be position
    /// </summary>
    [DataMember]
    public LabelAnchorKind EdgeLabelAnchor { get; set; }

    /// <summary>
    /// User created preference for default orthogonality styles
    /// </summary>
    [DataMember]
    public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

    /// <summary>
    /// The name of a satisfies relationships' stereotype
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }

    /// <summary>
    /// Source node for rendering on client
    /// </summary>
    [DataMember]
    public EntityId SourceNodeId { get; set; }

    /// <summary>
    /// Target node for rendering on client
    /// </summary>
    [DataMember]
    public EntityId TargetNodeId { get; set; }

    /// <summary>
    /// The server element Id of the stereotype.
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }

    /// <summary>
    /// The semantic data transporter for the Satisfies Relationship
    /// </summary>
    [DataMember]
    [ViewDataChildView]
    public InternalBlockDiagramSatisfiesReqLinkSemanticViewData SatisfiesReqRship { get; set; }

    /// <summary>
    /// Same role as in the block diagram link; this is a string that stays null unless the server
    /// fills it. The name is part of the data contract because no explicit Name is given in the
    /// attribute.
    /// </summary>
    [DataMember]
    public string SourceNodeIntermediaryId { get; set; }

    /// <summary>
    /// Target counterpart of SourceNodeIntermediaryId. Changes to one should be mirrored in the
    /// other and in the other link view data types that carry the pair.
    /// </summary>
    [DataMember]
    public string TargetNodeIntermediaryId { get; set; }

    /// <summary>
    /// The NestedDictionary of edge labels
    /// </summary>
    [DataMember]
    [ViewDataChildView]
    public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
  }

  /// <summary>
  /// This class is used to transmit the semantic data of a Satisfies Relationship to the client
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
  public class UseCaseDiagramSatisfiesReqLinkSemanticViewData : ViewData
  {
    /// <summary>
    /// The name of a satisfies relationship
    /// </summary>
    [DataMember]
    public string Name { get; set; }

    /// <summary>
    /// The name of the stereotype of a satisfies relationship
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }

    /// <summary>
    /// The server element Id of the semantic element. This is used to select the correct semantic element
    /// on the server as ViewDatas are also used by queries with potentially no server element available.
    /// </summary>
    [DataMember]
    public EntityId ElementId { get; set; }

    /// <summary>
    /// The Id of the source requirement of this satisfies relationship
    /// </summary>
    [DataMember]
    public EntityId RequirementId { get; set; }

    /// <summary>
    /// The Id of the stereotype of a satisfies relationship
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }

    /// <summary>
    /// Whether or not this data exists entirely only for the purpose of query selection
    /// </summary>
    [DataMember]
    public bool IsQueryOnly { get; set; }
  }

  /// <summary>
  /// This class is used to transmit visual data for satisfies relationships to the client.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
  [ViewDataExtension( "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData", "AdditionalEdges" )]
  public class UseCaseDiagramSatisfiesReqLinkViewData : ViewData
  {
    /// <summary>
    /// Defaults to false when omitted from the stream, so the edge label is then hidden.
    /// </summary>
    [DataMember]
    public bool IsEdgeLabelVisible { get; set; }

    /// <summary>
    /// Visibility of the source end label, which is positioned by SourceLabelX/SourceLabelY and
    /// SourceLabelAnchor.
    /// </summary>
    [DataMember]
    public bool IsSourceLabelVisible { get; set; }
    /// <summary>
    /// Visibility of the target end label, which is positioned by TargetLabelX/TargetLabelY and
    /// TargetLabelAnchor.
    /// </summary>
    [DataMember]
    public bool IsTargetLabelVisible { get; set; }
    /// <summary>
    /// Identifier of user created waypoints of a connection
    /// </summary>
    [DataMember]
    public string WaypointsAsString { get; set; }

    /// <summary>
    /// Coordinates of the edge label
    /// </summary>
    [DataMember]
    public double EdgeLabelX { get; set; }
    /// <summary>
    /// Pairs with EdgeLabelX. It is 0 when not set.
    /// </summary>
    [DataMember]
    public double EdgeLabelY { get; set; }
    /// <summary>
    /// X coordinate of the source label. It is 0 when not set.
    /// </summary>
    [DataMember]
    public double SourceLabelX { get; set; }
    /// <summary>
    /// Pairs with SourceLabelX.
    /// </summary>
    [DataMember]
    public double SourceLabelY { get; set; }
    /// <summary>
    /// Coordinates of the target label of a connection
    /// </summary>
    [DataMember]
    public double TargetLabelX { get; set; }
    /// <summary>
    /// Pairs with TargetLabelX.
    /// </summary>
    [DataMember]
    public double TargetLabelY { get; set; }
    /// <summary>
    /// In what direction from the connection the label should be position
    /// </summary>
    [DataMember]
    public LabelAnchorKind SourceLabelAnchor { get; set; }
    /// <summary>
    /// Anchor for the target label. An unset enum arrives as its zero value.
    /// </summary>
    [DataMember]
    public LabelAnchorKind TargetLabelAnchor { get; set; }
    /// <summary>
    /// Anchor for the edge label, used with EdgeLabelX/EdgeLabelY.
    /// </summary>
    [DataMember]
    public LabelAnchorKind EdgeLabelAnchor { get; set; }
    /// <summary>
    /// User created preference for default orthogonality styles
    /// </summary>
    [DataMember]
    public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
    /// <summary>
    /// The name of a satisfies relationships' stereotype
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }
    /// <summary>
    /// The server element Id of the stereotype.
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }
    /// <summary>
    /// Target node for rendering on client
    /// </summary>
    [DataMember]
    public EntityId TargetNodeId { get; set; }
    /// <summary>
    /// Source node for rendering on client
    /// </summary>
    [DataMember]
    public EntityId SourceNodeId { get; set; }

    /// <summary>
    /// The semantic data transporter for the Satisfies Relationship
    /// </summary>
    [DataMember]
    [ViewDataChildView]
    public UseCaseDiagramSatisfiesReqLinkSemanticViewData SatisfiesReqRship { get; set; }

    /// <summary>
    /// Same role as the equally named member on the block diagram links. It is a string, not an
    /// EntityId, and is null when unset.
    /// </summary>
    [DataMember]
    public string SourceNodeIntermediaryId { get; set; }

    /// <summary>
    /// Target counterpart of SourceNodeIntermediaryId for this use case link.
    /// </summary>
    [DataMember]
    public string TargetNodeIntermediaryId { get; set; }

    /// <summary>
    /// The NestedDictionary of edge labels
    /// </summary>
    [DataMember]
    [ViewDataChildView]
    public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
  }

  /// <summary>
  /// This class is used to transmit the semantic data of a Goal's Derived Requirement Relationship
  /// to the client.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
  public class GoalDerivedReqLinkSemanticViewData : ViewData
  {
    /// <summary>
    /// The name of a Goal's Derived Requirement relationship
    /// </summary>
    [DataMember]
    public string Name { get; set; }

    /// <summary>
    /// The name of the stereotype of a Goal's Derived Requirement relationship
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }

    /// <summary>
    /// The Id of the requirement connected to this Goal's Derived Requirement relationship
    /// </summary>
    [DataMember]
    public EntityId RequirementId { get; set; }

    /// <summary>
    /// The server element Id of the semantic element. This is used to select the correct semantic element
    /// on the server as ViewDatas are also used by queries with potentially no server element available.
    /// </summary>
    [DataMember]
    public EntityId ServerElementId { get; set; }

    /// <summary>
    /// The Id of the stereotype of a Goal's Derived Requirement relationship
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }

    /// <summary>
    /// Whether or not this data exists entirely only for the purpose of query selection
    /// </summary>
    [DataMember]
    public bool IsQueryOnly { get; set; }
  }

  /// <summary>
  /// This class is used to transmit visual data for Goal's Derived Requirement relationships to the client.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
  [ViewDataExtension( "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData", "AdditionalEdges" )]
  public class GoalDerivedReqLinkViewData : ViewData
  {
    /// <summary>
    /// Defaults to false when omitted from the stream, so the edge label is then hidden.
    /// </summary>
    [DataMember]
    public bool IsEdgeLabelVisible { get; set; }

    /// <summary>
    /// Visibility of the source end label, positioned by SourceLabelX/SourceLabelY and
    /// SourceLabelAnchor.
    /// </summary>
    [DataMember]
    public bool IsSourceLabelVisible { get; set; }
    /// <summary>
    /// Visibility of the target end label, positioned by TargetLabelX/TargetLabelY and
    /// TargetLabelAnchor.
    /// </summary>
    [DataMember]
    public bool IsTargetLabelVisible { get; set; }

    /// <summary>
    /// Identifier of user created waypoints of a connection
    /// </summary>
    [DataMember]
    public string WaypointsAsString { get; set; }

    /// <summary>
    /// Coordinates of the edge label
    /// </summary>
    [DataMember]
    public double EdgeLabelX { get; set; }

    /// <summary>
    /// Pairs with EdgeLabelX. It is 0 when not set.
    /// </summary>
    [DataMember]
    public double EdgeLabelY { get; set; }
    /// <summary>
    /// X coordinate of the source label. It is 0 when not set.
    /// </summary>
    [DataMember]
    public double SourceLabelX { get; set; }
    /// <summary>
    /// Pairs with SourceLabelX.
    /// </summary>
    [DataMember]
    public double SourceLabelY { get; set; }

    /// <summary>
    /// Coordinates of the target label of a connection
    /// </summary>
    [DataMember]
    public double TargetLabelX { get; set; }

    /// <summary>
    /// Pairs with TargetLabelX.
    /// </summary>
    [DataMember]
    public double TargetLabelY { get; set; }

    /// <summary>
    /// In what direction from the connection the label should be position
    /// </summary>
    [DataMember]
    public LabelAnchorKind SourceLabelAnchor { get; set; }

    /// <summary>
    /// Anchor for the target label. An unset enum arrives as its zero value.
    /// </summary>
    [DataMember]
    public LabelAnchorKind TargetLabelAnchor { get; set; }

    /// <summary>
    /// Anchor for the edge label, used with EdgeLabelX/EdgeLabelY.
    /// </summary>
    [DataMember]
    public LabelAnchorKind EdgeLabelAnchor { get; set; }

    /// <summary>
    /// User created preference for default orthogonality styles
    /// </summary>
    [DataMember]
    public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

    /// <summary>
    /// The name of a Goal's Derived Requirement relationships' stereotype
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }

    /// <summary>
    /// The server element Id of the stereotype.
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }

    /// <summary>
    /// Source node for rendering on client
    /// </summary>
    [DataMember]
    public EntityId SourceNodeId { get; set; }

    /// <summary>
    /// Target node for rendering on client
    /// </summary>
    [DataMember]
    public EntityId TargetNodeId { get; set; }

    /// <summary>
    /// The semantic data transporter for the Goal's Derived Requirement relationship
    /// </summary>
    [DataMember]
    [ViewDataChildView]
    public GoalDerivedReqLinkSemanticViewData GoalDeriveReqRshp { get; set; }

    /// <summary>
    /// Same role as on the satisfies links. It is a string, not an EntityId, and is null when
    /// unset.
    /// </summary>
    [DataMember]
    public string SourceNodeIntermediaryId { get; set; }

    /// <summary>
    /// Target counterpart of SourceNodeIntermediaryId for the goal derived requirement link.
    /// </summary>
    [DataMember]
    public string TargetNodeIntermediaryId { get; set; }

    /// <summary>
    /// The NestedDictionary of edge labels
    /// </summary>
    [DataMember]
    [ViewDataChildView]
    public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
  }

  /// <summary>
  /// This class is used to transmit the visual data of a satisfies Relationship to the client when
  /// the diagram is not in internal block view.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
  [ViewDataExtension( "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramSimpleViewData", "AdditionalChildren" )]
  public class BlockDiagramSatisfiesReqLinkSimpleViewData : ViewData
  {
    /// <summary>
    /// Identifier of user created waypoints of a connection
    /// </summary>
    [DataMember]
    public string WaypointsAsString { get; set; }

    /// <summary>
    /// User created preference for default orthogonality styles
    /// </summary>
    [DataMember]
    public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
    /// <summary>
    /// The name of the stereotype of the satisfies relationship
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }
    /// <summary>
    /// The Id of the Stereotype of the satisfies relationship
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }
  }

  /// <summary>
  /// This class is used to transmit the visual data of a satisfies Relationship to the client in
  /// the simple view of an internal block diagram.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
  [ViewDataExtension( "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramSimpleViewData", "AdditionalChildren" )]
  public class InternalBlockDiagramSatisfiesReqLinkSimpleViewData : ViewData
  {
    /// <summary>
    /// Identifier of user created waypoints of a connection
    /// </summary>
    [DataMember]
    public string WaypointsAsString { get; set; }

    /// <summary>
    /// User created preference for default orthogonality styles
    /// </summary>
    [DataMember]
    public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
    /// <summary>
    /// The name of the stereotype of the satisfies relationship
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }
    /// <summary>
    /// The Id of the Stereotype of the satisfies relationship
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }
  }

  /// <summary>
  /// This class is used to transmit the semantic data of a Derived Requirement Relationship to the client
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
  public class UseCaseDerivedReqLinkSemanticViewData : ViewData
  {
    /// <summary>
    /// The name of a Derived Requirement relationship
    /// </summary>
    [DataMember]
    public string Name { get; set; }

    /// <summary>
    /// The name of the stereotype of a Derived Requirement relationship
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }

    /// <summary>
    /// The Id of the requirement connected to this Derived Requirement relationship
    /// </summary>
    [DataMember]
    public EntityId RequirementId { get; set; }

    /// <summary>
    /// The server element Id of the semantic element. This is used to select the correct semantic element
    /// on the server as ViewDatas are also used by queries with potentially no server element available.
    /// </summary>
    [DataMember]
    public EntityId ServerElementId { get; set; }

    /// <summary>
    /// The Id of the stereotype of a Derived Requirement relationship
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }

    /// <summary>
    /// Whether or not this data exists entirely only for the purpose of query selection
    /// </summary>
    [DataMember]
    public bool IsQueryOnly { get; set; }
  }

  /// <summary>
  /// This class is used to transmit visual data for a UseCase's Derived Requirement relationships to the client.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
  [ViewDataExtension( "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData", "AdditionalEdges" )]
  public class UseCaseDerivedReqLinkViewData : ViewData
  {
    /// <summary>
    /// Defaults to false when omitted from the stream, so the edge label is then hidden.
    /// </summary>
    [DataMember]
    public bool IsEdgeLabelVisible { get; set; }

    /// <summary>
    /// Visibility of the source end label, positioned by SourceLabelX/SourceLabelY and
    /// SourceLabelAnchor.
    /// </summary>
    [DataMember]
    public bool IsSourceLabelVisible { get; set; }
    /// <summary>
    /// Visibility of the target end label, positioned by TargetLabelX/TargetLabelY and
    /// TargetLabelAnchor.
    /// </summary>
    [DataMember]
    public bool IsTargetLabelVisible { get; set; }

    /// <summary>
    /// Identifier of user created waypoints of a connection
    /// </summary>
    [DataMember]
    public string WaypointsAsString { get; set; }

    /// <summary>
    /// Coordinates of the edge label
    /// </summary>
    [DataMember]
    public double EdgeLabelX { get; set; }

    /// <summary>
    /// Pairs with EdgeLabelX. It is 0 when not set.
    /// </summary>
    [DataMember]
    public double EdgeLabelY { get; set; }
    /// <summary>
    /// X coordinate of the source label. It is 0 when not set.
    /// </summary>
    [DataMember]
    public double SourceLabelX { get; set; }
    /// <summary>
    /// Pairs with SourceLabelX.
    /// </summary>
    [DataMember]
    public double SourceLabelY { get; set; }

    /// <summary>
    /// Coordinates of the target label of a connection
    /// </summary>
    [DataMember]
    public double TargetLabelX { get; set; }

    /// <summary>
    /// Pairs with TargetLabelX.
    /// </summary>
    [DataMember]
    public double TargetLabelY { get; set; }

    /// <summary>
    /// In what direction from the connection the label should be position
    /// </summary>
    [DataMember]
    public LabelAnchorKind SourceLabelAnchor { get; set; }

    /// <summary>
    /// Anchor for the target label. An unset enum arrives as its zero value.
    /// </summary>
    [DataMember]
    public LabelAnchorKind TargetLabelAnchor { get; set; }

    /// <summary>
    /// Anchor for the edge label, used with EdgeLabelX/EdgeLabelY.
    /// </summary>
    [DataMember]
    public LabelAnchorKind EdgeLabelAnchor { get; set; }

    /// <summary>
    /// User created preference for default orthogonality styles
    /// </summary>
    [DataMember]
    public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

    /// <summary>
    /// The name of a UseCase's Derived Requirement relationships' stereotype
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }

    /// <summary>
    /// Source node for rendering on client
    /// </summary>
    [DataMember]
    public EntityId SourceNodeId { get; set; }

    /// <summary>
    /// Target node for rendering on client
    /// </summary>
    [DataMember]
    public EntityId TargetNodeId { get; set; }

    /// <summary>
    /// The server element Id of the stereotype.
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }

    /// <summary>
    /// The semantic data transporter for the UseCase's Derived Requirement relationship
    /// </summary>
    [DataMember]
    [ViewDataChildView]
    public UseCaseDerivedReqLinkSemanticViewData UseCaseDerivedReqRshp { get; set; }

    /// <summary>
    /// Same role as on the other link view data types. It is a string and is null when unset.
    /// </summary>
    [DataMember]
    public string SourceNodeIntermediaryId { get; set; }

    /// <summary>
    /// Target counterpart of SourceNodeIntermediaryId for the use case derived requirement link.
    /// </summary>
    [DataMember]
    public string TargetNodeIntermediaryId { get; set; }

    /// <summary>
    /// The NestedDictionary of edge labels
    /// </summary>
    [DataMember]
    [ViewDataChildView]
    public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
  }

  /// <summary>
  /// Transmits the "UseCase side" Derived Relationship data over to the client
  /// as a part of the cartesian query
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
  public class DerivedByUseCaseViewData : ViewData
  {
    /// <summary>
    /// The name of the UseCase that derived this requirement
    /// </summary>
    [DataMember]
    public string UseCaseName { get; set; }

    /// <summary>
    /// The server element Id of the UseCase that derived this requirement.
    /// </summary>
    [DataMember]
    public EntityId UseCaseId { get; set; }

    /// <summary>
    /// The Id of the requirement that was derived by the use case
    /// </summary>
    [DataMember]
    public EntityId ClientElementId { get; set; }

    /// <summary>
    /// The stereotype name of the UseCase that derived this requirement
    /// </summary>
    [DataMember]
    public string UseCaseStereoTypeName { get; set; }

    /// <summary>
    /// The server element Id of the UseCase stereotype that derived this requirement.
    /// </summary>
    [DataMember]
    public EntityId UseCaseStereoTypeId { get; set; }

    /// <summary>
    /// A string that documents the stereotype hierarchy of the UseCase's stereotype. Used in queries.
    /// </summary>
    [DataMember]
    public string UseCaseStereoTypeHierarchy { get; set; }
  }
}
