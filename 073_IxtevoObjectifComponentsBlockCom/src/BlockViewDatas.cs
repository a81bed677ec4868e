using System;

using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;




namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    /// <summary>
    /// DataContract for the BlockNodeDialog  in the view layer.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockNodeDialogData : ViewData
    {
        /// <summary>
        /// Returns or sets the ZIndex as int64
        /// </summary>
        [DataMember]
        public Int64 ZIndex { get; set; }

        /// <summary>
        /// Returns or sets the Width
        /// </summary>
        [DataMember]
        public Double Width { get; set; }

        /// <summary>
        /// Returns or sets the X
        /// </summary>
        [DataMember]
        public Double X { get; set; }

        /// <summary>
        /// Returns or sets the Y
        /// </summary>
        [DataMember]
        public Double Y { get; set; }

        /// <summary>
        /// Returns or sets the Height
        /// </summary>
        [DataMember]
        public Double Height { get; set; }


        /// <summary>
        /// Returns or sets the SemanticElement
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public BlockDialogData SemanticElement { get; set; }


    }








    /// <summary>
    /// DataContract for the BlockView  in the view layer.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
    public class BlockViewData : ViewData
    {
        /// <summary>
        /// Returns or sets the Name as string
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Returns or sets the StereoTypeName as string
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Returns or sets the StereoTypeId as EntityId
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }


        /// <summary>
        /// Returns or sets the StandardPort(s)
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<StandardPortViewData> StandardPorts { get; set; }

        /// <summary>
        /// Returns or sets the InternalBlockDiagram(s)
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<InternalBlockDiagramViewData> InternalBlockDiagrams { get; set; }

        /// <summary>
        /// Returns or sets the FlowPorts
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<FlowPortViewData> FlowPorts { get; set; }

        /// <summary>
        /// Returns or sets the ValueProperty(s)
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ValuePropertyViewData> ValueProperties { get; set; }

        /// <summary>
        /// Returns or sets the Part(s)
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<BlockAggregationViewData> Parts { get; set; }

        /// <summary>
        /// Returns or sets the GeneralisationSet(s)
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<GeneralisationSetViewData> GeneralisationSets { get; set; }

        /// <summary>
        /// Returns or sets the FlowProperty(s)
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<FlowPropertyViewData> FlowProperties { get; set; }

        /// <summary>
        /// Returns or sets the ReferenceProperties
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ReferencePropertyViewData> ReferenceProperties { get; set; }


        /// <summary>
        /// Returns or sets the StereoTypeHierarchy as string
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }


        /// <summary>
        /// Returns or sets the CurrentElementStateView
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }


        /// <summary>
        /// Returns or sets the CustomElement(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CustomElementViewData> CustomElements { get; set; }

        /// <summary>
        /// Returns or sets the Port(s)
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<PortViewData> Ports { get; set; }

        /// <summary>
        /// Returns or sets the AdditionalChildren
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewExtensionCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }


        /// <summary>
        /// Returns or sets the BlockOperation(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockOperationViewData> BlockOperations { get; set; }
    }

    /// <summary>
    /// DataContract for the BlockDiagram  in the view layer.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
    public class BlockDiagramViewData : ViewData
    {
        /// <summary>
        /// Returns or sets the Name as string
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Returns or sets the StereoTypeName as string
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Returns or sets the StereoTypeId as EntityId
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Returns or sets the StereoTypeHierarchy as string
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }


        /// <summary>
        /// Returns or sets the AdditionalChildren
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewExtensionCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }


        /// <summary>
        /// Returns or sets the CurrentElementStateView
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }
    }

    /// <summary>
    /// DataContract for the BlockDialog  in the view layer.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockDialogData : ViewData
    {
        /// <summary>
        /// Returns or sets the Name as string
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Returns or sets the IsEncapsulated as boolean
        /// </summary>
        [DataMember]
        public Boolean IsEncapsulated { get; set; }

        /// <summary>
        /// Returns or sets the Description as string
        /// </summary>
        [DataMember]
        public string Description { get; set; }


        /// <summary>
        /// Returns or sets the AdditionalChildren
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalChildren { get; set; }

        /// <summary>
        /// Returns or sets the TabPositionSettings
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }


        /// <summary>
        /// Returns or sets the Element
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }

        /// <summary>
        /// Returns or sets the Identifier
        /// </summary>
        [DataMember]
        public string Identifier { get; set; }

        /// <summary>
        /// Returns or sets the SourceCodeDirectoryName as string
        /// </summary>
        [DataMember]
        public string SourceCodeDirectoryName { get; set; }

        /// <summary>
        /// Returns or sets the SourceCodeDirectoryId as EntityId
        /// </summary>
        [DataMember]
        public EntityId SourceCodeDirectoryId { get; set; }


        /// <summary>
        /// Returns or sets the ActivityActionDerivedBlockRshp(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityActionDerivedBlockRshpViewData> ChildActivityActionDerivedBlockRshps { get; set; }

        /// <summary>
        /// Returns or sets the DialogSettings
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }



    }

    /// <summary>
    /// DataContract for the BlockDiagramWindow  in the view layer.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockDiagramWindowData : ViewData
    {
        /// <summary>
        /// Returns or sets the Name as string
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Returns or sets the StereoTypeName as string
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Returns or sets the StereoTypeId as EntityId
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }


        /// <summary>
        /// Returns or sets the BlockNode(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockNodeViewData> BlockNodes { get; set; }

        /// <summary>
        /// Returns or sets the BlockAggregationLink(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockAggregationLinkViewData> BlockAggregationLinks { get; set; }

        /// <summary>
        /// Returns or sets the BlockInterfaceNode(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockInterfaceNodeViewData> BlockInterfaceNodes { get; set; }

        /// <summary>
        /// Returns or sets the StandardPortRealizesLink(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<StandardPortRealizesLinkViewData> StandardPortRealizesLinks { get; set; }

        /// <summary>
        /// Returns or sets the StandardPortUsesLink(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<StandardPortUsesLinkViewData> StandardPortUsesLinks { get; set; }

        /// <summary>
        /// Returns or sets the UnitNode(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<UnitNodeViewData> UnitNodes { get; set; }

        /// <summary>
        /// Returns or sets the QuantityKindNode(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<QuantityKindNodeViewData> QuantityKindNodes { get; set; }

        /// <summary>
        /// Returns or sets the ValueTypeNode(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockValueTypeNodeViewData> ValueTypeNodes { get; set; }

        /// <summary>
        /// Returns or sets the FlowSpecificationNode(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<FlowSpecificationNodeViewData> FlowSpecificationNodes { get; set; }

        /// <summary>
        /// Returns or sets the GeneralisationRelationshipLink(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GeneralisationRelationshipLinkViewData> GeneralisationRelationshipLinks { get; set; }

        /// <summary>
        /// Returns or sets the SignalNode(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SignalNodeViewData> SignalNodes { get; set; }



        /// <summary>
        /// Returns or sets the AdditionalNodes
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalNodes { get; set; }

        /// <summary>
        /// Returns or sets the AdditionalEdges
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalEdges { get; set; }

        /// <summary>
        /// Returns or sets the DiagramDescription as string
        /// </summary>
        [DataMember]
        public string DiagramDescription { get; set; }

        /// <summary>
        /// Returns or sets the BlockAssociationLink(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockAssociationLinkViewData> BlockAssociationLinks { get; set; }

        /// <summary>
        /// Returns or sets the ItemFlowRelationshipLink(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ItemFlowLinkViewData> ItemFlowRelationshipLinks { get; set; }

        /// <summary>
        /// Returns or sets the BlockDiagramRegion(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockDiagramRegionViewData> BlockDiagramRegions { get; set; }

        /// <summary>
        /// Returns or sets the PackageName as string
        /// </summary>
        [DataMember]
        public string PackageName { get; set; }

        /// <summary>
        /// Returns or sets the PackageId as EntityId
        /// </summary>
        [DataMember]
        public EntityId PackageId { get; set; }

        /// <summary>
        /// Returns or sets the DiagramContextName as string
        /// </summary>
        [DataMember]
        public string DiagramContextName { get; set; }

        /// <summary>
        /// Returns or sets the DiagramContextId as EntityId
        /// </summary>
        [DataMember]
        public EntityId DiagramContextId { get; set; }

        /// <summary>
        /// Returns or sets the DiagramContextLabelPosition
        /// </summary>
        [DataMember]
        public double DiagramContextLabelPosition { get; set; }


        /// <summary>
        /// Returns or sets the RequirementBlockDiagramNode(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementBlockDiagramNodeViewData> ChildReqBlockDiagramNodes { get; set; }

        /// <summary>
        /// Returns or sets the RequirementInternalBlockDiagramNode(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementInternalBlockDiagramNodeViewData> ChildReqInternalBlockDiagramNodes { get; set; }

        /// <summary>
        /// Returns or sets the StereoTypeHierarchy as string
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Returns or sets the RevisionDateTime as DateTime
        /// </summary>
        [DataMember]
        public DateTime RevisionDateTime { get; set; }
    }

    /// <summary>
    /// DataContract for the BlockNode  in the view layer.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockNodeViewData : ViewData
    {
        /// <summary>
        /// Returns or sets the ZIndex as int64
        /// </summary>
        [DataMember]
        public Int64 ZIndex { get; set; }

        /// <summary>
        /// Returns or sets the RelativeCompartmentHeightsAsString as string
        /// </summary>
        [DataMember]
        public string RelativeCompartmentHeightsAsString { get; set; }

        /// <summary>
        /// Returns or sets the Width
        /// </summary>
        [DataMember]
        public Double Width { get; set; }

        /// <summary>
        /// Returns or sets the X
        /// </summary>
        [DataMember]
        public Double X { get; set; }

        /// <summary>
        /// Returns or sets the Y
        /// </summary>
        [DataMember]
        public Double Y { get; set; }

        /// <summary>
        /// Returns or sets the Height
        /// </summary>
        [DataMember]
        public Double Height { get; set; }


        /// <summary>
        /// Returns or sets the Block
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public BlockNodeBlockViewData Block { get; set; }

        /// <summary>
        /// Returns or sets the IsExpanded as boolean
        /// </summary>
        [DataMember]
        public Boolean IsExpanded { get; set; }

        /// <summary>
        /// Returns or sets the IntermediaryId as string
        /// </summary>
        [DataMember]
        public string IntermediaryId { get; set; }


        /// <summary>
        /// Returns or sets the StandardPortNode(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<StandardPortNodeViewData> StandardPortNodes { get; set; }

        /// <summary>
        /// Returns or sets the FlowPortNode(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<FlowPortNodeViewData> FlowPortNodes { get; set; }

        /// <summary>
        /// Returns or sets the GeneralisationSetNode(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GeneralisationSetNodeViewData> GeneralisationSetNodes { get; set; }

        /// <summary>
        /// Returns or sets the PortNode(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PortNodeViewData> PortNodes { get; set; }


        /// <summary>
        /// Returns or sets the BlockAggregationCompartment
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public BlockNodeBlockAggregationCompartmentViewData BlockAggregationCompartment { get; set; }

        /// <summary>
        /// Returns or sets the ReferencePropertyCompartment
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public BlockNodeReferencePropertyCompartmentViewData ReferencePropertyCompartment { get; set; }

        /// <summary>
        /// Returns or sets the StandardPortCompartment
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public BlockNodeStandardPortCompartmentViewData StandardPortCompartment { get; set; }

        /// <summary>
        /// Returns or sets the ValuePropertyCompartment
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public BlockNodeValuePropertyCompartmentViewData ValuePropertyCompartment { get; set; }

        /// <summary>
        /// Returns or sets the FlowPortCompartment
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public BlockNodeFlowPortCompartmentViewData FlowPortCompartment { get; set; }

        /// <summary>
        /// Returns or sets the CustomElementCompartment
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public BlockNodeCustomElementCompartmentViewData CustomElementCompartment { get; set; }

        /// <summary>
        /// Returns or sets the FlowPropertyCompartment
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public BlockNodeFlowPropertyCompartmentViewData FlowPropertyCompartment { get; set; }

        /// <summary>
        /// Returns or sets the PortCompartment
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public BlockNodePortCompartmentViewData PortCompartment { get; set; }

        /// <summary>
        /// Returns or sets the BlockOperationCompartment
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public BlockNodeBlockOperationCompartmentViewData BlockOperationCompartment { get; set; }
        /// <summary>
        /// Returns or sets the NumberOfVisibleCompartments as int64
        /// </summary>
        [DataMember]
        public Int64 NumberOfVisibleCompartments { get; set; }
    }

    /// <summary>
    /// DataContract for the BlockDiagramDialog  in the view layer.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockDiagramDialogData : ViewData
    {
        /// <summary>
        /// Returns or sets the Name as string
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Returns or sets the Description as string
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Returns or sets the DiagramDescription as string
        /// </summary>
        [DataMember]
        public string DiagramDescription { get; set; }

        /// <summary>
        /// Returns or sets the TabPositionSettings
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }


        /// <summary>
        /// Returns or sets the DialogSettings
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }

        /// <summary>
        /// Returns or sets the DiagramContextId as EntityId
        /// </summary>
        [DataMember]
        public EntityId DiagramContextId { get; set; }

        /// <summary>
        /// Returns or sets the DiagramContextName as string
        /// </summary>
        [DataMember]
        public string DiagramContextName { get; set; }

        /// <summary>
        /// Returns or sets the Element
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }
    }


    /// <summary>
    /// DataContract for the BlockNodeBlock  in the view layer.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockNodeBlockViewData : ViewData
    {
        /// <summary>
        /// Returns or sets the IsEncapsulated as boolean
        /// </summary>
        [DataMember]
        public Boolean IsEncapsulated { get; set; }




        /// <summary>
        /// Returns or sets the Name as string
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Returns or sets the StereoTypeName as string
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Returns or sets the StereoTypeId as EntityId
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Returns or sets the IsQueryOnly as boolean
        /// </summary>
        [DataMember]
        public Boolean IsQueryOnly { get; set; }


        /// <summary>
        /// Returns or sets the Part(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockNodeBlockAggregationViewData> Parts { get; set; }

        /// <summary>
        /// Returns or sets the StandardPort(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockNodeStandardPortViewData> StandardPorts { get; set; }

        /// <summary>
        /// Returns or sets the ValueProperty(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockNodeValuePropertyViewData> ValueProperties { get; set; }

        /// <summary>
        /// Returns or sets the FlowPort(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockNodeFlowPortViewData> FlowPorts { get; set; }

        /// <summary>
        /// Returns or sets the InternalBlockDiagram(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockNodeInternalBlockDiagramViewData> InternalBlockDiagrams { get; set; }

        /// <summary>
        /// Returns or sets the FlowProperty(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockNodeFlowPropertyViewData> FlowProperties { get; set; }

        /// <summary>
        /// Returns or sets the ReferenceProperty(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockNodeReferencePropertyViewData> ReferenceProperties { get; set; }

        /// <summary>
        /// Returns or sets the CurrentStateIcon as byte[]
        /// </summary>
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        /// <summary>
        /// Returns or sets the CurrentStateName as string
        /// </summary>
        [DataMember]
        public string CurrentStateName { get; set; }

        /// <summary>
        /// Returns or sets the CurrentStateId as EntityId
        /// </summary>
        [DataMember]
        public EntityId CurrentStateId { get; set; }

        /// <summary>
        /// Returns or sets the Port(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockNodePortViewData> Ports { get; set; }

        /// <summary>
        /// Returns or sets the BlockOperation(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockNodeBlockOperationViewData> BlockOperations { get; set; }

        /// <summary>
        /// Returns or sets the CustomElement(s)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockNodeCustomElementViewData> CustomElements { get; set; }

        /// <summary>
        /// Returns or sets the StereoTypeCustomColor as Int64?
        /// </summary>
        [DataMember]
        public Int64? StereoTypeCustomColor { get; set; }
    }

    /// <summary>
    /// DataContract for the InternalBlockDiagramDialog  in the view layer.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class InternalBlockDiagramDialogData : ViewData
    {
        /// <summary>
        /// Returns or sets the Name as string
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Returns or sets the Description as string
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Returns or sets the DiagramDescription as string
        /// </summary>
        [DataMember]
        public string DiagramDescription { get; set; }

        /// <summary>
        /// Returns or sets the TabPositionSettings
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }


        /// <summary>
        /// Returns or sets the Element
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }
    }

    /// <summary>
    /// DataContract for the StandardPortNodeStandardPort  in the view layer.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class StandardPortNodeStandardPortViewData : ViewData
    {
        /// <summary>
        /// Returns or sets the Name as string
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Returns or sets the StereoTypeName as string
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Returns or sets the StereoTypeId as EntityId
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Returns or sets the IsQueryOnly as boolean
        /// </summary>
        [DataMember]
        public Boolean IsQueryOnly { get; set; }
    }
}
