namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas {
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    
    /// <summary>
    /// Dialog payload for a standard port node. It pairs the node's geometry with the port's
    /// editable fields in SemanticElement. The contract namespace and the class name make up the
    /// serialized type name, so renaming either breaks any peer still using the old name.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class StandardPortNodeDialogData : ViewData {
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ZIndex&quot;.
        /// </summary>
        [DataMember()]
        public long ZIndex {
            // None of these members sets a Name or an Order. The wire name is therefore the
            // property name, and renaming a property drops its value for peers using the old name.
            // DataContractSerializer writes base-class members first, then these in alphabetical
            // order, whatever their order in the source.
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Width&quot;.
        /// </summary>
        [DataMember()]
        public double Width {
            // Width, X, Y and Height are plain doubles. When absent from the payload they
            // deserialize as 0, so a zero size cannot be told apart from a missing value.
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;X&quot;.
        /// </summary>
        [DataMember()]
        public double X {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Y&quot;.
        /// </summary>
        [DataMember()]
        public double Y {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Height&quot;.
        /// </summary>
        [DataMember()]
        public double Height {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view &quot;SemanticElement&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public StandardPortDialogData SemanticElement {
            // A reference-typed child view. It stays null unless the sender fills it, so readers
            // must handle null.
            get;
            set;
        }
    }
    
    /// <summary>
    /// Editable fields of a standard port. Element and DialogSettings come from the core
    /// component's contract namespace, not this one.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class StandardPortDialogData : ViewData {
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Name&quot;.
        /// </summary>
        [DataMember()]
        public string Name {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view &quot;Element&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Description&quot;.
        /// </summary>
        [DataMember()]
        public string Description {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;TabPositionSettings&quot;.
        /// </summary>
        [DataMember()]
        public string TabPositionSettings {
            // TabPositionSettings is kept as an opaque string. Nothing here parses or validates
            // it.
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view &quot;DialogSettings&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData DialogSettings {
            get;
            set;
        }
    }
    
    /// <summary>
    /// A standard port as shown on a diagram: its name plus its stereotype's name, id and
    /// hierarchy. No geometry is carried here.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class StandardPortViewData : ViewData {
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Name&quot;.
        /// </summary>
        [DataMember()]
        public string Name {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeName&quot;.
        /// </summary>
        [DataMember()]
        public string StereoTypeName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId StereoTypeId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeHierarchy&quot;.
        /// </summary>
        [DataMember()]
        public string StereoTypeHierarchy {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Window payload for a whole internal block diagram. Each node and link kind has its own typed
    /// collection. Any collection left unset is null after deserialization, not empty.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class InternalBlockDiagramWindowData : ViewData {
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Name&quot;.
        /// </summary>
        [DataMember()]
        public string Name {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeName&quot;.
        /// </summary>
        [DataMember()]
        public string StereoTypeName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId StereoTypeId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;PartNodes&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<PartNodeViewData> PartNodes {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;StandardPortNodes&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<StandardPortNodeViewData> StandardPortNodes {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;ConnectorRelationshipLinks&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<ConnectorRelationshipLinkViewData> ConnectorRelationshipLinks {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;FlowPortNodes&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<FlowPortNodeViewData> FlowPortNodes {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;BlockInterfaceNodes&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<BlockInterfaceNodeViewData> BlockInterfaceNodes {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;StandardPortRealizesLinks&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<StandardPortRealizesLinkViewData> StandardPortRealizesLinks {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;StandardPortUsesLinks&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<StandardPortUsesLinkViewData> StandardPortUsesLinks {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;GeneralisationRelationshipLinks&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<GeneralisationRelationshipLinkViewData> GeneralisationRelationshipLinks {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the lazy view collection &quot;AdditionalNodes&quot;.
        /// </summary>
        [DataMember()]
        [LazyViewDataChildViewExtensionCollection()]
        public LazyViewDataCollection<ViewData> AdditionalNodes {
            // AdditionalNodes and AdditionalEdges are lazy, untyped collections marked as
            // extension points. Items of any ViewData type can arrive here, so readers must not
            // assume a concrete type.
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the lazy view collection &quot;AdditionalEdges&quot;.
        /// </summary>
        [DataMember()]
        [LazyViewDataChildViewExtensionCollection()]
        public LazyViewDataCollection<ViewData> AdditionalEdges {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;DiagramDescription&quot;.
        /// </summary>
        [DataMember()]
        public string DiagramDescription {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;ReferenceNodes&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<ReferenceNodeViewData> ReferenceNodes {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;PortNodes&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<PortNodeViewData> PortNodes {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;ItemFlowRelationshipLinks&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<ItemFlowLinkViewData> ItemFlowRelationshipLinks {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;ChildReqBlockDiagramNodes&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<RequirementBlockDiagramNodeViewData> ChildReqBlockDiagramNodes {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;ChildReqInternalBlockDiagramNodes&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<RequirementInternalBlockDiagramNodeViewData> ChildReqInternalBlockDiagramNodes {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeHierarchy&quot;.
        /// </summary>
        [DataMember()]
        public string StereoTypeHierarchy {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;RevisionDateTime&quot;.
        /// </summary>
        [DataMember()]
        public System.DateTime RevisionDateTime {
            // RevisionDateTime is a non-nullable DateTime. If it is never set, it serializes as
            // DateTime.MinValue rather than being omitted.
            get;
            set;
        }
    }
    
    /// <summary>
    /// Diagram node for a standard port. It carries the same geometry as
    /// StandardPortNodeDialogData, plus compartment heights and an intermediary id. Keep the shared
    /// member names identical so both shapes map from the same node.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class StandardPortNodeViewData : ViewData {
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ZIndex&quot;.
        /// </summary>
        [DataMember()]
        public long ZIndex {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;RelativeCompartmentHeightsAsString&quot;.
        /// </summary>
        [DataMember()]
        public string RelativeCompartmentHeightsAsString {
            // RelativeCompartmentHeightsAsString is an opaque string. Its format is not defined or
            // checked in this file.
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Width&quot;.
        /// </summary>
        [DataMember()]
        public double Width {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;X&quot;.
        /// </summary>
        [DataMember()]
        public double X {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Y&quot;.
        /// </summary>
        [DataMember()]
        public double Y {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Height&quot;.
        /// </summary>
        [DataMember()]
        public double Height {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view &quot;StandardPort&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public StandardPortNodeStandardPortViewData StandardPort {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;IntermediaryId&quot;.
        /// </summary>
        [DataMember()]
        public string IntermediaryId {
            // IntermediaryId is a plain string, unlike the EntityId identifiers elsewhere in this
            // file. Links refer to it through SourceNodeIntermediaryId and
            // TargetNodeIntermediaryId.
            get;
            set;
        }
    }
    
    /// <summary>
    /// Summary view of an internal block diagram, with stereotype data, an element-state child and
    /// lazy extension children. It has no node or link collections; those are in
    /// InternalBlockDiagramWindowData.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class InternalBlockDiagramViewData : ViewData {
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Name&quot;.
        /// </summary>
        [DataMember()]
        public string Name {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeName&quot;.
        /// </summary>
        [DataMember()]
        public string StereoTypeName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId StereoTypeId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeHierarchy&quot;.
        /// </summary>
        [DataMember()]
        public string StereoTypeHierarchy {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the lazy view collection &quot;AdditionalChildren&quot;.
        /// </summary>
        [DataMember()]
        [LazyViewDataChildViewExtensionCollection()]
        public LazyViewDataCollection<ViewData> AdditionalChildren {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view &quot;CurrentElementStateView&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData CurrentElementStateView {
            get;
            set;
        }
    }
    
    /// <summary>
    /// A dialog wrapper around an aggregation link. Its only member is the semantic dialog data.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockAggregationLinkDialogData : ViewData {
        
        /// <summary>
        /// Gets or sets the child view &quot;SemanticElement&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public BlockAggregationDialogData SemanticElement {
            get;
            set;
        }
    }
    
    /// <summary>
    /// The semantic aggregation as shown on a link. Its cardinalities are strings and are not
    /// validated here. IsComposition, IsQueryOnly and ContainerIsNavigable default to false when
    /// absent.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockAggregationLinkSemanticViewData : ViewData {
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ContainerRoleName&quot;.
        /// </summary>
        [DataMember()]
        public string ContainerRoleName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ContainerCardinality&quot;.
        /// </summary>
        [DataMember()]
        public string ContainerCardinality {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;PartRoleName&quot;.
        /// </summary>
        [DataMember()]
        public string PartRoleName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;PartCardinality&quot;.
        /// </summary>
        [DataMember()]
        public string PartCardinality {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;IsComposition&quot;.
        /// </summary>
        [DataMember()]
        public bool IsComposition {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Name&quot;.
        /// </summary>
        [DataMember()]
        public string Name {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeName&quot;.
        /// </summary>
        [DataMember()]
        public string StereoTypeName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ContainerId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId ContainerId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;PartId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId PartId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId StereoTypeId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;IsQueryOnly&quot;.
        /// </summary>
        [DataMember()]
        public bool IsQueryOnly {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ContainerIsNavigable&quot;.
        /// </summary>
        [DataMember()]
        public bool ContainerIsNavigable {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Editable aggregation fields. ContainerId and PartId are kept separate from ContainerBlockId
    /// and PartBlockId, so each pair must be set on its own. AdditionalChildren here is an eager
    /// extension collection, not a lazy one.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockAggregationDialogData : ViewData {
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ContainerRoleName&quot;.
        /// </summary>
        [DataMember()]
        public string ContainerRoleName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ContainerCardinality&quot;.
        /// </summary>
        [DataMember()]
        public string ContainerCardinality {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;PartRoleName&quot;.
        /// </summary>
        [DataMember()]
        public string PartRoleName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;PartCardinality&quot;.
        /// </summary>
        [DataMember()]
        public string PartCardinality {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;IsComposition&quot;.
        /// </summary>
        [DataMember()]
        public bool IsComposition {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Name&quot;.
        /// </summary>
        [DataMember()]
        public string Name {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view &quot;Element&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Description&quot;.
        /// </summary>
        [DataMember()]
        public string Description {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ContainerIsNavigable&quot;.
        /// </summary>
        [DataMember()]
        public bool ContainerIsNavigable {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ContainerId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId ContainerId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;PartId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId PartId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ContainerBlockName&quot;.
        /// </summary>
        [DataMember()]
        public string ContainerBlockName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;AdditionalChildren&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewExtensionCollection()]
        public ViewDataCollection<ViewData> AdditionalChildren {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;PartBlockName&quot;.
        /// </summary>
        [DataMember()]
        public string PartBlockName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;TabPositionSettings&quot;.
        /// </summary>
        [DataMember()]
        public string TabPositionSettings {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ContainerBlockId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId ContainerBlockId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;PartBlockId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId PartBlockId {
            get;
            set;
        }
    }
    
    /// <summary>
    /// An aggregation link drawn on a diagram. Label positions, anchors, waypoints and endpoint ids
    /// travel together. SourceNodeId and TargetNodeId are EntityIds, while their intermediary
    /// counterparts are strings.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockAggregationLinkViewData : ViewData {
        
        /// <summary>
        /// Gets or sets the schema property value &quot;IsEdgeLabelVisible&quot;.
        /// </summary>
        [DataMember()]
        public bool IsEdgeLabelVisible {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;IsSourceLabelVisible&quot;.
        /// </summary>
        [DataMember()]
        public bool IsSourceLabelVisible {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;IsTargetLabelVisible&quot;.
        /// </summary>
        [DataMember()]
        public bool IsTargetLabelVisible {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;WaypointsAsString&quot;.
        /// </summary>
        [DataMember()]
        public string WaypointsAsString {
            // WaypointsAsString is an opaque string. Its format is not defined or checked in this
            // file.
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;EdgeLabelX&quot;.
        /// </summary>
        [DataMember()]
        public double EdgeLabelX {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;EdgeLabelY&quot;.
        /// </summary>
        [DataMember()]
        public double EdgeLabelY {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;SourceLabelX&quot;.
        /// </summary>
        [DataMember()]
        public double SourceLabelX {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;SourceLabelY&quot;.
        /// </summary>
        [DataMember()]
        public double SourceLabelY {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;TargetLabelX&quot;.
        /// </summary>
        [DataMember()]
        public double TargetLabelX {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;TargetLabelY&quot;.
        /// </summary>
        [DataMember()]
        public double TargetLabelY {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;SourceLabelAnchor&quot;.
        /// </summary>
        [DataMember()]
        public LabelAnchorKind SourceLabelAnchor {
            // The enum-typed anchors and the join kind serialize by member name under
            // DataContractSerializer. Renaming an enum member breaks payloads that are already
            // stored or in flight.
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;TargetLabelAnchor&quot;.
        /// </summary>
        [DataMember()]
        public LabelAnchorKind TargetLabelAnchor {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;EdgeLabelAnchor&quot;.
        /// </summary>
        [DataMember()]
        public LabelAnchorKind EdgeLabelAnchor {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;CurrentEdgeJoinKind&quot;.
        /// </summary>
        [DataMember()]
        public EdgeJoinKind CurrentEdgeJoinKind {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;TargetNodeId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId TargetNodeId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;SourceNodeId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId SourceNodeId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeName&quot;.
        /// </summary>
        [DataMember()]
        public string StereoTypeName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId StereoTypeId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view &quot;BlockAggregation&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public BlockAggregationLinkSemanticViewData BlockAggregation {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;SourceNodeIntermediaryId&quot;.
        /// </summary>
        [DataMember()]
        public string SourceNodeIntermediaryId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;TargetNodeIntermediaryId&quot;.
        /// </summary>
        [DataMember()]
        public string TargetNodeIntermediaryId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;SemanticElementId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId SemanticElementId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view &quot;LinkTargetLabelView&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkTargetLabelViewData LinkTargetLabelView {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view &quot;LinkSourceLabelView&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkSourceLabelViewData LinkSourceLabelView {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view &quot;LinkEdgeLabelView&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData LinkEdgeLabelView {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Dialog payload for an interface node, with the same geometry members as the other node
    /// dialogs.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockInterfaceNodeDialogData : ViewData {
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ZIndex&quot;.
        /// </summary>
        [DataMember()]
        public long ZIndex {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Width&quot;.
        /// </summary>
        [DataMember()]
        public double Width {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;X&quot;.
        /// </summary>
        [DataMember()]
        public double X {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Y&quot;.
        /// </summary>
        [DataMember()]
        public double Y {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Height&quot;.
        /// </summary>
        [DataMember()]
        public double Height {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view &quot;SemanticElement&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public BlockInterfaceDialogData SemanticElement {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Editable interface fields. Element is typed as ElementStateViewData here, whereas the port
    /// and aggregation dialogs use ElementViewData.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockInterfaceDialogData : ViewData {
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Name&quot;.
        /// </summary>
        [DataMember()]
        public string Name {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Description&quot;.
        /// </summary>
        [DataMember()]
        public string Description {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;TabPositionSettings&quot;.
        /// </summary>
        [DataMember()]
        public string TabPositionSettings {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view &quot;Element&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData Element {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Identifier&quot;.
        /// </summary>
        [DataMember()]
        public string Identifier {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view &quot;DialogSettings&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData DialogSettings {
            get;
            set;
        }
    }
    
    /// <summary>
    /// An interface as shown inside a node, including its current state and operations.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockInterfaceNodeBlockInterfaceViewData : ViewData {
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Name&quot;.
        /// </summary>
        [DataMember()]
        public string Name {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeName&quot;.
        /// </summary>
        [DataMember()]
        public string StereoTypeName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId StereoTypeId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;IsQueryOnly&quot;.
        /// </summary>
        [DataMember()]
        public bool IsQueryOnly {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;CurrentStateIcon&quot;.
        /// </summary>
        [DataMember()]
        public byte[] CurrentStateIcon {
            // CurrentStateIcon is raw bytes and is sent as base64 by DataContractSerializer. It is
            // null when no icon is set.
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;CurrentStateName&quot;.
        /// </summary>
        [DataMember()]
        public string CurrentStateName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;CurrentStateId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId CurrentStateId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;Operations&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<BlockInterfaceNodeBlockInterfaceOperationViewData> Operations {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeCustomColor&quot;.
        /// </summary>
        [DataMember()]
        public Nullable<long> StereoTypeCustomColor {
            // StereoTypeCustomColor is nullable, so null means no value was sent, which is
            // distinct from 0.
            get;
            set;
        }
    }
    
    /// <summary>
    /// Registers this type as an extension child of the two named view datas. Both attributes
    /// target "AdditionalChildren"; the split literal is concatenated at compile time into the same
    /// string. The names are matched as strings, so renaming the targets or their property silently
    /// breaks the link.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildr" +
        "en")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
    public class BlockInterfaceViewData : ViewData {
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Name&quot;.
        /// </summary>
        [DataMember()]
        public string Name {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeName&quot;.
        /// </summary>
        [DataMember()]
        public string StereoTypeName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId StereoTypeId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeHierarchy&quot;.
        /// </summary>
        [DataMember()]
        public string StereoTypeHierarchy {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view &quot;CurrentElementStateView&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData CurrentElementStateView {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view collection &quot;Operations&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<BlockInterfaceOperationViewData> Operations {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Diagram node for an interface. Unlike the port node it has IsExpanded, which defaults to
    /// false when absent.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockInterfaceNodeViewData : ViewData {
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ZIndex&quot;.
        /// </summary>
        [DataMember()]
        public long ZIndex {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;IsExpanded&quot;.
        /// </summary>
        [DataMember()]
        public bool IsExpanded {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;RelativeCompartmentHeightsAsString&quot;.
        /// </summary>
        [DataMember()]
        public string RelativeCompartmentHeightsAsString {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Width&quot;.
        /// </summary>
        [DataMember()]
        public double Width {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;X&quot;.
        /// </summary>
        [DataMember()]
        public double X {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Y&quot;.
        /// </summary>
        [DataMember()]
        public double Y {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Height&quot;.
        /// </summary>
        [DataMember()]
        public double Height {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the child view &quot;BlockInterface&quot;.
        /// </summary>
        [DataMember()]
        [ViewDataChildView()]
        public BlockInterfaceNodeBlockInterfaceViewData BlockInterface {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;IntermediaryId&quot;.
        /// </summary>
        [DataMember()]
        public string IntermediaryId {
            get;
            set;
        }
    }
    
    /// <summary>
    /// The semantic side of a port's realizes link, identified by ClientElementId and
    /// ServerElementId. Both are EntityIds and must refer to existing elements for the link to be
    /// resolvable.
    /// </summary>
    [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class StandardPortRealizesLinkSemanticViewData : ViewData {
        
        /// <summary>
        /// Gets or sets the schema property value &quot;Name&quot;.
        /// </summary>
        [DataMember()]
        public string Name {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeName&quot;.
        /// </summary>
        [DataMember()]
        public string StereoTypeName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;StereoTypeId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId StereoTypeId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;IsQueryOnly&quot;.
        /// </summary>
        [DataMember()]
        public bool IsQueryOnly {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ClientElementId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId ClientElementId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the schema property value &quot;ServerElementId&quot;.
        /// </summary>
        [DataMember()]
        public EntityId ServerElementId {
            get;
            set;
        }
    }
}
