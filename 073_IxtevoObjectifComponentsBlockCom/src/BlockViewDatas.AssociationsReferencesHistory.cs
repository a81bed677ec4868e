/*
 * Defines the serializable data shapes for block diagrams: node geometry with stereotype data,
 * association and aggregation links, reference and part properties, diagram references, and
 * history dialogs. Every class derives from ViewData and holds only auto-properties marked
 * DataMember, all under one contract namespace, so each property travels under its own name.
 * Classes nest: a link view holds its semantic association and three label views, a dialog wrapper
 * holds its dialog data, and history dialogs hold collections of entry wrappers, with the
 * framework's child-view markers on the nesting properties. No class has behavior, validation or
 * shared state, so any consistency between fields is up to whoever fills them.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaDiagramEnums;
  using System.Runtime.Serialization;
  
  /// <summary>
  /// Holds a node's box and stereotype data with exactly the members of PartNodeSimpleViewData, so
  /// a change meant for both shapes has to be made in both classes.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class QuantityKindNodeSimpleViewData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    /// <summary>
    /// Under DataContract serialization each member is written under its property name, so renaming
    /// any property here changes the contract and breaks exchange with a side still using the old
    /// name.
    /// </summary>
    [DataMember]
    public long ZIndex { get; set; }

    [DataMember]
    public bool IsExpanded { get; set; }

    [DataMember]
    public double Width { get; set; }

    [DataMember]
    public double X { get; set; }

    [DataMember]
    public double Y { get; set; }

    [DataMember]
    public double Height { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    /// <summary>
    /// The id and StereoTypeName are both sent and nothing here ties them together, so a sender
    /// that changes the id must also refresh the name or the receiver gets a stale label.
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }

    /// <summary>
    /// Nullable, so "no custom color" travels as nil and reads back as null, distinct from a color
    /// value of 0; a plain long would turn the absent case into 0.
    /// </summary>
    [DataMember]
    public long? StereoTypeCustomColor { get; set; }
  }
  
  /// <summary>
  /// A lighter link shape than BlockAssociationLinkViewData: route, join kind and stereotype only,
  /// with no source or target node ids and no label data.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class BlockAggregationLinkSimpleViewData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    /// <summary>
    /// Waypoints are one string rather than a list; its format is set by the code that writes and
    /// parses it, and nothing here checks it.
    /// </summary>
    [DataMember]
    public string WaypointsAsString { get; set; }

    [DataMember]
    public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }
  }
  
  /// <summary>
  /// Lists a diagram's contents in three separate collections: typed part nodes, typed interface
  /// nodes, and an open extension collection.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class InternalBlockDiagramSimpleViewData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    /// <summary>
    /// Typed as ViewData so it can hold any subclass; ViewDataExtension attributes such as those on
    /// the reference classes below name a target type and a property like this one by string.
    /// Subclasses placed here must be known to the serializer, or serialization fails.
    /// </summary>
    [DataMember]
    [ViewDataChildViewExtensionCollection]
    public ViewDataCollection<ViewData> AdditionalChildren { get; set; }

    /// <summary>
    /// No collection here is initialized, and DataContractSerializer runs no constructors or
    /// initializers when it deserializes, so a collection that was not sent arrives as null and
    /// must be checked before iterating.
    /// </summary>
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<PartNodeSimpleViewData> SimplePartNodes { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<BlockInterfaceNodeSimpleViewData> SimpleBlockInterfaceNodes { get; set; }
  }
  
  /// <summary>
  /// The element type of InternalBlockDiagramSimpleViewData.SimplePartNodes.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class PartNodeSimpleViewData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public long ZIndex { get; set; }

    [DataMember]
    public bool IsExpanded { get; set; }

    [DataMember]
    public double Width { get; set; }

    [DataMember]
    public double X { get; set; }

    [DataMember]
    public double Y { get; set; }

    [DataMember]
    public double Height { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public long? StereoTypeCustomColor { get; set; }
  }
  
  /// <summary>
  /// The extension target is named by string, so the compiler does not check it; renaming or moving
  /// SystemPackageViewData or its AdditionalChildren property leaves this attribute naming
  /// something that no longer exists.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  [ViewDataExtension( "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren" )]
  public class BlockDiagramReferenceViewData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    /// <summary>
    /// The referenced diagram's id, which lets this entry be resolved to the diagram it stands for.
    /// </summary>
    [DataMember]
    public EntityId BlockDiagramId { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public string StereoTypeHierarchy { get; set; }
  }

  /// <summary>
  /// Mirrors BlockDiagramReferenceViewData with InternalBlockDiagramId in place of BlockDiagramId,
  /// and names the same extension target and property.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  [ViewDataExtension( "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren" )]
  public class InternalBlockDiagramReferenceViewData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId InternalBlockDiagramId { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public string StereoTypeHierarchy { get; set; }
  }

  /// <summary>
  /// In and Out are independent flags, so all four combinations can be sent, both false included;
  /// nothing here rules any of them out.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class BlockNodeFlowPropertyViewData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public bool In { get; set; }

    [DataMember]
    public bool Out { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public string TypeName { get; set; }

    [DataMember]
    public string StereoTypeHierarchy { get; set; }

    [DataMember]
    public EntityId TypeId { get; set; }
  }

  /// <summary>
  /// The two ends are described by parallel First and Second fields, so FirstBlockId belongs with
  /// FirstCardinality, FirstRoleName and FirstEndIsNavigable. Swapping ends means swapping every
  /// pair together, or the ends mix.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class BlockAssociationLinkSemanticViewData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    /// <summary>
    /// Cardinality is free text rather than a number pair, so a value such as "1..*" passes through
    /// unparsed and unchecked.
    /// </summary>
    [DataMember]
    public string FirstCardinality { get; set; }

    [DataMember]
    public string FirstRoleName { get; set; }

    [DataMember]
    public bool FirstEndIsNavigable { get; set; }

    [DataMember]
    public string SecondCardinality { get; set; }

    [DataMember]
    public string SecondRoleName { get; set; }

    [DataMember]
    public bool SecondEndIsNavigable { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId FirstBlockId { get; set; }

    [DataMember]
    public EntityId SecondBlockId { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public bool IsQueryOnly { get; set; }
  }
  
  /// <summary>
  /// Wraps a single BlockAssociationDialogData as its child view, so dialog code reaches the
  /// association fields through SemanticElement.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class BlockAssociationLinkDialogData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    [ViewDataChildView]
    public BlockAssociationDialogData SemanticElement { get; set; }
  }
  
  /// <summary>
  /// Repeats the end fields of BlockAssociationLinkSemanticViewData and adds block names, a
  /// description, an Element child and a layout string. It has no stereotype fields and no
  /// IsQueryOnly, so those values are not carried into the dialog.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class BlockAssociationDialogData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string FirstCardinality { get; set; }

    [DataMember]
    public string FirstRoleName { get; set; }

    [DataMember]
    public bool FirstEndIsNavigable { get; set; }

    [DataMember]
    public string SecondCardinality { get; set; }

    [DataMember]
    public string SecondRoleName { get; set; }

    [DataMember]
    public bool SecondEndIsNavigable { get; set; }

    [DataMember]
    public string FirstBlockName { get; set; }

    [DataMember]
    public string SecondBlockName { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public EntityId FirstBlockId { get; set; }

    [DataMember]
    public EntityId SecondBlockId { get; set; }

    [DataMember]
    [ViewDataChildView]
    public ElementViewData Element { get; set; }

    [DataMember]
    public string Description { get; set; }

    // The following properties are for layout information.

    [DataMember]
    public string TabPositionSettings { get; set; }
  }

  /// <summary>
  /// The full link shape: route and join kind, position and anchor for each of the three labels,
  /// node references, the semantic association, and three label child views.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class BlockAssociationLinkViewData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    /// <summary>
    /// Visibility is kept apart from position, so a hidden label's coordinates are still sent.
    /// </summary>
    [DataMember]
    public bool IsEdgeLabelVisible { get; set; }

    [DataMember]
    public bool IsSourceLabelVisible { get; set; }

    [DataMember]
    public bool IsTargetLabelVisible { get; set; }

    [DataMember]
    public string WaypointsAsString { get; set; }

    /// <summary>
    /// Each label's coordinates come as a pair of doubles and are read together with that label's
    /// LabelAnchorKind below.
    /// </summary>
    [DataMember]
    public double EdgeLabelX { get; set; }

    [DataMember]
    public double EdgeLabelY { get; set; }

    [DataMember]
    public double SourceLabelX { get; set; }

    [DataMember]
    public double SourceLabelY { get; set; }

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

    [DataMember]
    public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    /// <summary>
    /// Nodes are referenced twice, by EntityId here and by the separate intermediary string ids
    /// below; both forms are sent and nothing here keeps them in step.
    /// </summary>
    [DataMember]
    public EntityId SourceNodeId { get; set; }

    [DataMember]
    public EntityId TargetNodeId { get; set; }

    /// <summary>
    /// Carries the semantic association inside the presentation link, so one object graph holds
    /// both the drawing and the model data.
    /// </summary>
    [DataMember]
    [ViewDataChildView]
    public BlockAssociationLinkSemanticViewData BlockAssociation { get; set; }

    [DataMember]
    public string SourceNodeIntermediaryId { get; set; }

    [DataMember]
    public string TargetNodeIntermediaryId { get; set; }

    /// <summary>
    /// Separate child views for the labels, sent in addition to the label coordinates and
    /// visibility flags above.
    /// </summary>
    [DataMember]
    [ViewDataChildView]
    public LinkTargetLabelViewData LinkTargetLabelView { get; set; }

    [DataMember]
    [ViewDataChildView]
    public LinkSourceLabelViewData LinkSourceLabelView { get; set; }

    [DataMember]
    [ViewDataChildView]
    public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
  }
  
  /// <summary>
  /// A compact property shape with cardinality, description and stereotype, without type or initial
  /// values.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class ReferencePropertyViewData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Cardinality { get; set; }

    [DataMember]
    public string Description { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public string StereoTypeHierarchy { get; set; }
  }
  
  /// <summary>
  /// Adds type, query-only flag and initial values to the reference property data, for display
  /// inside a reference node.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class ReferenceNodeReferencePropertyViewData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Cardinality { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public bool IsQueryOnly { get; set; }

    [DataMember]
    public string TypeName { get; set; }

    [DataMember]
    public EntityId TypeId { get; set; }

    /// <summary>
    /// Its element type differs from the one in ReferencePropertyInitialValuesDialogData, so moving
    /// values between node and dialog needs a conversion from one type to the other.
    /// </summary>
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<InitialValuePropertyViewData> InitialValueProperties { get; set; }
  }

  /// <summary>
  /// The dialog form of a reference property: an Element child, type data, an aggregation flag and
  /// a layout string, but no initial values.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class ReferencePropertyDialogData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Cardinality { get; set; }

    [DataMember]
    public string Description { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    [ViewDataChildView]
    public ElementViewData Element { get; set; }
    
    [DataMember]
    public string TypeName { get; set; }
    
    [DataMember]
    public EntityId TypeId { get; set; }

    [DataMember]
    public bool IsAggregationReferenceProperty { get; set; }

    // The following property is for layout information.

    [DataMember]
    public string TabPositionSettings { get; set; }
  }
  
  /// <summary>
  /// A node box, one reference property as its child view, and three port collections.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class ReferenceNodeViewData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public long ZIndex { get; set; }

    [DataMember]
    public bool IsExpanded { get; set; }

    /// <summary>
    /// Compartment heights arrive as a single string; their count and format are set by the code
    /// that writes and reads it.
    /// </summary>
    [DataMember]
    public string RelativeCompartmentHeightsAsString { get; set; }

    [DataMember]
    public double Width { get; set; }

    [DataMember]
    public double X { get; set; }

    [DataMember]
    public double Y { get; set; }

    [DataMember]
    public double Height { get; set; }

    [DataMember]
    [ViewDataChildView]
    public ReferenceNodeReferencePropertyViewData ReferenceProperty { get; set; }

    [DataMember]
    public string IntermediaryId { get; set; }

    /// <summary>
    /// Standard, flow and general ports are kept in three separate collections, and adding an item
    /// to one does not add it to any other.
    /// </summary>
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<StandardPortPartNodeViewData> StandardPortPartNodes { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<FlowPortPartNodeViewData> FlowPortPartNodes { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<PortPartNodeViewData> PortPartNodes { get; set; }
  }

  /// <summary>
  /// Reference property data for display on a block node, carrying type and stereotype hierarchy
  /// but no initial values.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class BlockNodeReferencePropertyViewData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Cardinality { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public EntityId TypeId { get; set; }

    [DataMember]
    public string TypeName { get; set; }

    [DataMember]
    public string StereoTypeHierarchy { get; set; }
  }

  /// <summary>
  /// Holds nothing but the collection of initial-value rows shown by its dialog.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class ReferencePropertyInitialValuesDialogData
    : ViewData
  {
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<InitialValuesDialogInitialValuePropertyViewData> InitialValueProperties { get; set; }
  }
  
  /// <summary>
  /// Part property dialog data with both a typed Element child and an open AdditionalChildren
  /// extension collection.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class PartPropertyDialogData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string Cardinality { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public string TypeName { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId TypeId { get; set; }

    [DataMember]
    [ViewDataChildView]
    public ElementViewData Element { get; set; }

    [DataMember]
    public string Description { get; set; }

    [DataMember]
    [ViewDataChildViewExtensionCollection]
    public ViewDataCollection<ViewData> AdditionalChildren { get; set; }

    // The following property is for layout information.

    [DataMember]
    public string TabPositionSettings { get; set; }
  }
  
  /// <summary>
  /// Wraps one ElementHistoryEntryViewData. BlockHistoryEntryData has the same shape but is a
  /// separate contract type, so entries of one kind do not fit the other dialog's collection.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class BlockDiagramHistoryEntryData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    [ViewDataChildView]
    public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
  }
  
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class BlockDiagramHistoryDialogData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Name { get; set; }
    
    /// <summary>
    /// Entries are kept in the order of the collection as it was sent; nothing here sorts them.
    /// </summary>
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<BlockDiagramHistoryEntryData> HistoryEntries { get; set; }
  }
  
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class BlockHistoryEntryData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    [ViewDataChildView]
    public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
  }
  
  /// <summary>
  /// The block counterpart of BlockDiagramHistoryDialogData, with a name and a collection of
  /// BlockHistoryEntryData.
  /// </summary>
  [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas" )]
  public class BlockHistoryDialogData
    : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Name { get; set; }
    
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<BlockHistoryEntryData> HistoryEntries { get; set; }
  }
}
