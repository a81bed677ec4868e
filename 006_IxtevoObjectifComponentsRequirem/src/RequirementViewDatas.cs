using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// The DataContract namespace and member names form the wire contract. Changing either means
    /// existing serialized data no longer matches, and those members come back as their defaults.
    /// The two extensions add requirements to the lazily loaded "AdditionalChildren" of system
    /// packages and patterns, named by string, so they must track renames of those host types.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
    public class SystemRequirementViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the Name of SystemRequirementViewData.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeName of SystemRequirementViewData.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeId of SystemRequirementViewData.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the ElementLockId of SystemRequirementViewData.
        /// </summary>
        [DataMember]
        public EntityId ElementLockId { get; set; }

        /// <summary>
        /// Gets or sets the LockedByUserId of SystemRequirementViewData.
        /// </summary>
        [DataMember]
        public EntityId LockedByUserId { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeHierarchy of SystemRequirementViewData.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the CurrentElementStateView of SystemRequirementViewData.
        /// </summary>
        [DataMember]
        [ViewDataChildView]                
        public CurrentElementStateViewData CurrentElementStateView { get; set; }

        /// <summary>
        /// Gets or sets the AdditionalChildren of SystemRequirementViewData.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewExtensionCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }

        /// <summary>
        /// Gets or sets the Identifier of SystemRequirementViewData.
        /// </summary>
        [DataMember]
        public string Identifier { get; set; }
    }

    /// <summary>
    /// This is the semantic side of a derive relationship, where both ends are requirements. The
    /// names are carried next to the ids so they can be shown without loading either requirement.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class DerivedReqRshipViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the SourceRequirementName of DerivedReqRshipViewData.
        /// </summary>
        [DataMember]
        public string SourceRequirementName { get; set; }

        /// <summary>
        /// Gets or sets the TargetRequirementName of DerivedReqRshipViewData.
        /// </summary>
        [DataMember]
        public string TargetRequirementName { get; set; }

        /// <summary>
        /// Gets or sets the SourceRequirementId of DerivedReqRshipViewData.
        /// </summary>
        [DataMember]
        public EntityId SourceRequirementId { get; set; }

        /// <summary>
        /// Gets or sets the TargetRequirementId of DerivedReqRshipViewData.
        /// </summary>
        [DataMember]
        public EntityId TargetRequirementId { get; set; }

        /// <summary>
        /// Gets or sets the Name of DerivedReqRshipViewData.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeName of DerivedReqRshipViewData.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeId of DerivedReqRshipViewData.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the IsQueryOnly of DerivedReqRshipViewData.
        /// </summary>
        [DataMember]
        public bool IsQueryOnly { get; set; }
    }
    
    /// <summary>
    /// This holds the editable properties of a requirements diagram for its dialog.
    /// TabPositionSettings is an opaque string that is stored and returned unchanged here.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementsDiagramDialogData : ViewData 
    {
        /// <summary>
        /// Gets or sets the Name of RequirementsDiagramDialogData.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the DiagramDescription of RequirementsDiagramDialogData.
        /// </summary>
        [DataMember]
        public string DiagramDescription { get; set; }

        /// <summary>
        /// Gets or sets the TabPositionSettings of RequirementsDiagramDialogData.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// Gets or sets the DialogSettings of RequirementsDiagramDialogData.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }

        /// <summary>
        /// Gets or sets the DiagramContextId of RequirementsDiagramDialogData.
        /// </summary>
        [DataMember]
        public EntityId DiagramContextId { get; set; }

        /// <summary>
        /// Gets or sets the DiagramContextName of RequirementsDiagramDialogData.
        /// </summary>
        [DataMember]
        public string DiagramContextName { get; set; }

        /// <summary>
        /// Gets or sets the Element of RequirementsDiagramDialogData.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }
    }

    /// <summary>
    /// This is the tree-level entry for a requirements diagram. It attaches to the same package and
    /// pattern hosts as SystemRequirementViewData, and its extra children load lazily.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
    public class RequirementsDiagramViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the Name of RequirementsDiagramViewData.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeName of RequirementsDiagramViewData.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeId of RequirementsDiagramViewData.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeHierarchy of RequirementsDiagramViewData.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the AdditionalChildren of RequirementsDiagramViewData.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewExtensionCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }

        /// <summary>
        /// Gets or sets the CurrentElementStateView of RequirementsDiagramViewData.
        /// </summary>
        [DataMember]
        [ViewDataChildView]                
        public CurrentElementStateViewData CurrentElementStateView { get; set; }
    }
    
    /// <summary>
    /// This is the full content of one open requirements diagram. Derived, refines, contains and
    /// depends links are kept in separate typed collections. "AdditionalNodes" and
    /// "AdditionalEdges" hold node and edge types that other components plug in, so the diagram's
    /// consumers cannot assume every element is a requirement type. Any collection that is absent
    /// from the stream deserializes as null rather than empty.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementsDiagramWindowData : ViewData
    {
        /// <summary>
        /// Gets or sets the RequirementDerivedLinks of RequirementsDiagramWindowData.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementDerivedLinkViewData> RequirementDerivedLinks { get; set; }

        /// <summary>
        /// Gets or sets the RequirementNodes of RequirementsDiagramWindowData.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementNodeViewData> RequirementNodes { get; set; }

        /// <summary>
        /// Gets or sets the Name of RequirementsDiagramWindowData.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the RequirementRefinesLinks of RequirementsDiagramWindowData.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementRefinesLinkViewData> RequirementRefinesLinks { get; set; }

        /// <summary>
        /// Gets or sets the RequirementContainsLinks of RequirementsDiagramWindowData.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementContainsLinkViewData> RequirementContainsLinks { get; set; }

        /// <summary>
        /// The stereotype's display name, carried with StereoTypeId so it can be shown without
        /// looking it up.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// The stereotype applied to the diagram.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// The free-text description of the diagram. It is edited through
        /// RequirementsDiagramDialogData.DiagramDescription.
        /// </summary>
        [DataMember]
        public string DiagramDescription { get; set; }

        /// <summary>
        /// Gets or sets the AdditionalEdges of RequirementsDiagramWindowData.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalEdges { get; set; }


        /// <summary>
        /// Gets or sets the RequirementDependsLinks of RequirementsDiagramWindowData.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementDependsLinkViewData> RequirementDependsLinks { get; set; }

        /// <summary>
        /// Gets or sets the RequirementsDiagramRegions of RequirementsDiagramWindowData.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementsDiagramRegionViewData> RequirementsDiagramRegions { get; set; }

        /// <summary>
        /// Gets or sets the DiagramContextName of RequirementsDiagramWindowData.
        /// </summary>
        [DataMember]
        public string DiagramContextName { get; set; }

        /// <summary>
        /// Gets or sets the AdditionalNodes of RequirementsDiagramWindowData.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalNodes { get; set; }

        /// <summary>
        /// Gets or sets the DiagramContextId of RequirementsDiagramWindowData.
        /// </summary>
        [DataMember]
        public EntityId DiagramContextId { get; set; }

        /// <summary>
        /// Gets or sets the DiagramContextLabelPosition of RequirementsDiagramWindowData.
        /// </summary>
        [DataMember]
        public double DiagramContextLabelPosition { get; set; }

        /// <summary>
        /// Gets or sets the ChildRequirementDiagramNodes of RequirementsDiagramWindowData.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementDiagramNodeViewData> ChildRequirementDiagramNodes { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeHierarchy of RequirementsDiagramWindowData.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the RevisionDateTime of RequirementsDiagramWindowData.
        /// </summary>
        [DataMember]
        public DateTime RevisionDateTime { get; set; }
    }
    
    /// <summary>
    /// Requirement nodes can be hosted as extra nodes on class, block, internal block, use case and
    /// goal diagrams. Each extension names its host type and that host's collection property as
    /// plain strings, so nothing checks them at compile time. Renaming a host type, its namespace
    /// or its "AdditionalNodes" property silently drops requirement nodes from that diagram.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData", "AdditionalNodes")]
	public class RequirementNodeViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the ZIndex of RequirementNodeViewData.
        /// </summary>
        [DataMember]
        public long ZIndex { get; set; }

        /// <summary>
        /// Gets or sets the IsExpanded of RequirementNodeViewData.
        /// </summary>
        [DataMember]
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Gets or sets the RelativeCompartmentHeightsAsString of RequirementNodeViewData.
        /// </summary>
        [DataMember]
        public string RelativeCompartmentHeightsAsString { get; set; }

        /// <summary>
        /// Gets or sets the Width of RequirementNodeViewData.
        /// </summary>
        [DataMember]
        public double Width { get; set; }

        /// <summary>
        /// Gets or sets the X of RequirementNodeViewData.
        /// </summary>
        [DataMember]
        public double X { get; set; }

        /// <summary>
        /// Gets or sets the Y of RequirementNodeViewData.
        /// </summary>
        [DataMember]
        public double Y { get; set; }

        /// <summary>
        /// Gets or sets the Height of RequirementNodeViewData.
        /// </summary>
        [DataMember]
        public double Height { get; set; }

        /// <summary>
        /// Gets or sets the Requirement of RequirementNodeViewData.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public RequirementNodeRequirementViewData Requirement { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeName of RequirementNodeViewData.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeId of RequirementNodeViewData.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// The string form of an intermediary id that a link matches through its
        /// SourceNodeIntermediaryId or TargetNodeIntermediaryId. It is a string rather than an
        /// EntityId, so it is compared as text.
        /// </summary>
        [DataMember]
        public string IntermediaryId { get; set; }

		/// <summary>
		/// Gets or sets the StereoTypeCustomColor of RequirementNodeViewData.
		/// </summary>
		[DataMember]
		public long? StereoTypeCustomColor { get; set; }
	}
    
    /// <summary>
    /// Derived links are registered as extra edges on block diagrams only. Refines links have no
    /// such extension, so they appear only in a requirements diagram's own collection. The host
    /// type and "AdditionalEdges" are matched by string.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData", "AdditionalEdges")]
    public class RequirementDerivedLinkViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the IsEdgeLabelVisible of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public bool IsEdgeLabelVisible { get; set; }

        /// <summary>
        /// Gets or sets the IsSourceLabelVisible of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public bool IsSourceLabelVisible { get; set; }

        /// <summary>
        /// Gets or sets the IsTargetLabelVisible of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public bool IsTargetLabelVisible { get; set; }

        /// <summary>
        /// Gets or sets the WaypointsAsString of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public string WaypointsAsString { get; set; }

        /// <summary>
        /// Gets or sets the EdgeLabelX of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public double EdgeLabelX { get; set; }

        /// <summary>
        /// Gets or sets the EdgeLabelY of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public double EdgeLabelY { get; set; }

        /// <summary>
        /// Gets or sets the SourceLabelX of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public double SourceLabelX { get; set; }

        /// <summary>
        /// Gets or sets the SourceLabelY of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public double SourceLabelY { get; set; }

        /// <summary>
        /// Gets or sets the TargetLabelX of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public double TargetLabelX { get; set; }

        /// <summary>
        /// Gets or sets the TargetLabelY of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public double TargetLabelY { get; set; }

        /// <summary>
        /// Gets or sets the SourceLabelAnchor of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public LabelAnchorKind SourceLabelAnchor { get; set; }

        /// <summary>
        /// Gets or sets the TargetLabelAnchor of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public LabelAnchorKind TargetLabelAnchor { get; set; }

        /// <summary>
        /// Gets or sets the EdgeLabelAnchor of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public LabelAnchorKind EdgeLabelAnchor { get; set; }

        /// <summary>
        /// Gets or sets the CurrentEdgeJoinKind of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeId of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the SourceNodeId of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public EntityId SourceNodeId { get; set; }

        /// <summary>
        /// Gets or sets the TargetNodeId of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        public EntityId TargetNodeId { get; set; }

        /// <summary>
        /// Gets or sets the DerivedReqRship of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DerivedReqRshipViewData DerivedReqRship { get; set; }

        /// <summary>
        /// The stereotype's display name, carried with StereoTypeId.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// The string form of the source node's intermediary id. It pairs with
        /// RequirementNodeViewData.IntermediaryId and sits alongside SourceNodeId without replacing
        /// it.
        /// </summary>
        [DataMember]
        public string SourceNodeIntermediaryId { get; set; }

        /// <summary>
        /// The string form of the target node's intermediary id, paired with
        /// RequirementNodeViewData.IntermediaryId in the same way as the source.
        /// </summary>
        [DataMember]
        public string TargetNodeIntermediaryId { get; set; }

        /// <summary>
        /// Gets or sets the LinkEdgeLabelView of RequirementDerivedLinkViewData.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
    }
    
    /// <summary>
    /// This is the entry for a requirements diagram inside a package node's "AdditionalDiagrams",
    /// attached by a string-named extension. It carries only the name and stereotype data, not
    /// diagram content.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageNodePackageViewData", "AdditionalDiagrams")]
    public class PackageNodeRequirementsDiagramViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the Name of PackageNodeRequirementsDiagramViewData.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeName of PackageNodeRequirementsDiagramViewData.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }
        
        /// <summary>
        /// Gets or sets the StereoTypeId of PackageNodeRequirementsDiagramViewData.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeHierarchy of PackageNodeRequirementsDiagramViewData.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }

    /// <summary>
    /// This holds the layout of a refines link on a requirements diagram: label visibility, label
    /// offsets and anchors, waypoints and join style. It mirrors RequirementDerivedLinkViewData
    /// except for its semantic child, which may start from a non-requirement element.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementRefinesLinkViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the IsEdgeLabelVisible of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public bool IsEdgeLabelVisible { get; set; }

        /// <summary>
        /// Gets or sets the IsSourceLabelVisible of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public bool IsSourceLabelVisible { get; set; }

        /// <summary>
        /// Gets or sets the IsTargetLabelVisible of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public bool IsTargetLabelVisible { get; set; }

        /// <summary>
        /// Gets or sets the WaypointsAsString of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public string WaypointsAsString { get; set; }

        /// <summary>
        /// Gets or sets the EdgeLabelX of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public double EdgeLabelX { get; set; }

        /// <summary>
        /// Gets or sets the EdgeLabelY of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public double EdgeLabelY { get; set; }

        /// <summary>
        /// Gets or sets the SourceLabelX of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public double SourceLabelX { get; set; }

        /// <summary>
        /// Gets or sets the SourceLabelY of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public double SourceLabelY { get; set; }

        /// <summary>
        /// Gets or sets the TargetLabelX of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public double TargetLabelX { get; set; }

        /// <summary>
        /// Gets or sets the TargetLabelY of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public double TargetLabelY { get; set; }

        /// <summary>
        /// Gets or sets the SourceLabelAnchor of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public LabelAnchorKind SourceLabelAnchor { get; set; }

        /// <summary>
        /// Gets or sets the TargetLabelAnchor of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public LabelAnchorKind TargetLabelAnchor { get; set; }

        /// <summary>
        /// Gets or sets the EdgeLabelAnchor of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public LabelAnchorKind EdgeLabelAnchor { get; set; }

        /// <summary>
        /// Gets or sets the CurrentEdgeJoinKind of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

        /// <summary>
        /// Gets or sets the TargetNodeId of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public EntityId TargetNodeId { get; set; }

        /// <summary>
        /// Gets or sets the RefinesReqRship of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public RequirementRefinesLinkSingleSemanticViewData RefinesReqRship { get; set; }

        /// <summary>
        /// Gets or sets the SourceNodeId of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public EntityId SourceNodeId { get; set; }

        /// <summary>
        /// The stereotype's display name, carried with StereoTypeId.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeId of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// The string form of the source node's intermediary id, matched against
        /// RequirementNodeViewData.IntermediaryId as on derived links.
        /// </summary>
        [DataMember]
        public string SourceNodeIntermediaryId { get; set; }

        /// <summary>
        /// The string form of the target node's intermediary id, matched the same way as the
        /// source.
        /// </summary>
        [DataMember]
        public string TargetNodeIntermediaryId { get; set; }

        /// <summary>
        /// Gets or sets the LinkEdgeLabelView of RequirementRefinesLinkViewData.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
    }

    /// <summary>
    /// This is the semantic side of a refines link. Unlike DerivedReqRshipViewData, the source is
    /// any element ("SourceElement…") and only the target must be a requirement, so code that reads
    /// the source must not assume a requirement.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementRefinesLinkSingleSemanticViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the SourceElementName of RequirementRefinesLinkSingleSemanticViewData.
        /// </summary>
        [DataMember]
        public string SourceElementName { get; set; }

        /// <summary>
        /// Gets or sets the TargetRequirementName of RequirementRefinesLinkSingleSemanticViewData.
        /// </summary>
        [DataMember]
        public string TargetRequirementName { get; set; }

        /// <summary>
        /// Gets or sets the Name of RequirementRefinesLinkSingleSemanticViewData.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeName of RequirementRefinesLinkSingleSemanticViewData.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the SourceElementId of RequirementRefinesLinkSingleSemanticViewData.
        /// </summary>
        [DataMember]
        public EntityId SourceElementId { get; set; }

        /// <summary>
        /// Gets or sets the TargetRequirementId of RequirementRefinesLinkSingleSemanticViewData.
        /// </summary>
        [DataMember]
        public EntityId TargetRequirementId { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeId of RequirementRefinesLinkSingleSemanticViewData.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the IsQueryOnly of RequirementRefinesLinkSingleSemanticViewData.
        /// </summary>
        [DataMember]
        public bool IsQueryOnly { get; set; }
    }

    /// <summary>
    /// This holds the position, size and z-order of a requirement node for editing, together with
    /// the requirement's own dialog data.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementNodeDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the ZIndex of RequirementNodeDialogData.
        /// </summary>
        [DataMember]
        public long ZIndex { get; set; }

        /// <summary>
        /// Gets or sets the Width of RequirementNodeDialogData.
        /// </summary>
        [DataMember]
        public double Width { get; set; }

        /// <summary>
        /// Gets or sets the X of RequirementNodeDialogData.
        /// </summary>
        [DataMember]
        public double X { get; set; }

        /// <summary>
        /// Gets or sets the Y of RequirementNodeDialogData.
        /// </summary>
        [DataMember]
        public double Y { get; set; }

        /// <summary>
        /// Gets or sets the Height of RequirementNodeDialogData.
        /// </summary>
        [DataMember]
        public double Height { get; set; }

        /// <summary>
        /// Gets or sets the SemanticElement of RequirementNodeDialogData.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public RequirementDialogData SemanticElement { get; set; }
    }
}
