/*
 * Handles drawing an item-flow link between two nodes in block and internal block diagrams. A node
 * is accepted as an end by its exact runtime type name. Ports and port parts must also point the
 * right way: out, or in when conjugated, for the source; in, or out when conjugated, for the
 * target. A link whose ends share an entity or semantic element is refused. Once the target is
 * picked, CreateEdge resolves each end to an element id: the port id for port parts, the type id
 * for parts and references, otherwise the node's own semantic element. It then attaches an
 * ItemFlowLinkSemanticViewModel to the temporary edge and saves it. Temporary state and the cursor
 * are cleared whether or not the save succeeds.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    /// <summary>
    /// One attribute per window model, so the handler serves both the block diagram and the
    /// internal block diagram.
    /// </summary>
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "ItemFlowRelationshipLinks")]
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "ItemFlowRelationshipLinks")]
    public class AddItemFlowLinkStateMachine : AddEdgeStateMachine<ItemFlowLinkViewModel>
    {
        /// <summary>
        /// Both ends of the link must be nodes.
        /// </summary>
        protected override EdgeJoinConstraintKind EdgeJoinConstraint
        {
            get
            {
                return EdgeJoinConstraintKind.NodeToNode;
            }
        }

        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            // Null means no node-specific mapping applied; the fallbacks further down then use the
            // node's SemanticElementId.
            EntityId serverElementId = null;
            EntityId clientElementId = null;

            // These checks are separate ifs rather than else-ifs, so if a node matched more than
            // one, the last match would win.
            if (targetNode is PortPartNodeViewModel castedTargetNodePortPart)
            {
                serverElementId = castedTargetNodePortPart.PortPart.PortId;
            }
            if (targetNode is PartNodeViewModel castedTargetNodePart)
            {
                serverElementId = castedTargetNodePart.Part.TypeId;
            }
            if (targetNode is ReferenceNodeViewModel castedTargetNodeReference)
            {
                serverElementId = castedTargetNodeReference.ReferenceProperty.TypeId;
            }

            if (SourceNode is PortPartNodeViewModel castedSourceNodePortPart)
            {
                clientElementId = castedSourceNodePortPart.PortPart.PortId;
            }
            if (SourceNode is PartNodeViewModel castedSourceNodePart)
            {
                clientElementId = castedSourceNodePart.Part.TypeId;
            }
            if (SourceNode is ReferenceNodeViewModel castedSourceNodeReference)
            {
                clientElementId = castedSourceNodeReference.ReferenceProperty.TypeId;
            }

            // InitNew receives the same client id that is assigned below, falling back to the
            // source node's semantic element.
            var itemFlow = new ItemFlowLinkSemanticViewModel();
            itemFlow.InitNew(clientElementId ?? 
                                    SourceNode.SemanticElementId);

            // For example, a part node as target links to the part's type (Part.TypeId), not to
            // the part node's own semantic element.
            itemFlow.ServerElementId = serverElementId ?? targetNode.SemanticElementId;
            itemFlow.ClientElementId = clientElementId ?? SourceNode.SemanticElementId;
            itemFlow.Name = string.Empty;
            TmpEdgeViewModel.SemanticElement = itemFlow;

            // Label visibility is set before InitAllLabels so the routing strategy lays out all
            // three labels.
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            // The finally block clears the temporary view models and restores the cursor even if
            // Save throws.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.New, typeof(ItemFlowLinkViewModel));
                Save();
            }
            finally
            {
                ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            // These comparisons use the full type name, so they match only those exact classes and
            // not subclasses; the "is" checks below do match subclasses.
            var sourceNodeType = sourceNode.GetType().FullName;
            
            bool canConnect = false;
            // The direction flags start as true so that only port and port part nodes can fail the
            // direction test.
            bool coherentPortDirection = true;
            bool coherentPortPartDirection = true;
            
            if (sourceNodeType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockNodeViewModel")
            {
                canConnect = true;
            }
            if (sourceNode is PortNodeViewModel portNodeSource)
            {
                PortNodePortViewModel port = portNodeSource.Port;
                // Conjugation flips direction. An out port that is not conjugated passes, and so
                // does a conjugated in port. A non-conjugated in port fails.
                coherentPortDirection = (port.Out && !port.IsConjugated) || (port.In && port.IsConjugated);
                //is out and it is port
            }
            if (sourceNode is PortPartNodeViewModel portPartNodeSource)
            {
                PortPartNodePortPartViewModel portPart = portPartNodeSource.PortPart;
                coherentPortPartDirection = (portPart.PortOut && !portPart.PortIsConjugated) || (portPart.PortIn && portPart.PortIsConjugated);
                //is out and it is port
            }
            if (sourceNodeType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.PartNodeViewModel")
            {
                canConnect = true;
            }
            if (sourceNodeType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.ReferenceNodeViewModel")
            {
                canConnect = true;
            }
            // A port node is accepted as source only when its direction check passed.
            if (sourceNodeType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.PortNodeViewModel" && coherentPortDirection)
            {
                canConnect = true;
            }
            if (sourceNodeType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.PortPartNodeViewModel" && coherentPortPartDirection)
            {
                canConnect = true;
            }

            return canConnect;
        }

        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode,
                                                                 GraphNodeViewModel targetNode)
        {
           // Mirrors the source rules with the directions reversed: the target must accept flow
           // in, either as an in port or as a conjugated out port.
           var targetNodeType = targetNode.GetType().FullName;

            bool canConnect = false;
            bool coherentPortDirection = true;
            bool coherentPortPartDirection = true;

            if (targetNodeType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockNodeViewModel")
            {
                canConnect = true;
            }
            if (targetNode is PortNodeViewModel portNodeTarget)
            {
                PortNodePortViewModel port = portNodeTarget.Port;
                coherentPortDirection = (port.In && !port.IsConjugated) || (port.Out && port.IsConjugated);
                //is in and it is port
            }
            if (targetNode is PortPartNodeViewModel portPartNodeTarget)
            {
                PortPartNodePortPartViewModel portPart = portPartNodeTarget.PortPart;
                coherentPortPartDirection = (portPart.PortIn && !portPart.PortIsConjugated) || (portPart.PortOut && portPart.PortIsConjugated);
            }
            if (targetNodeType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.ReferenceNodeViewModel")
            {
                canConnect = true;
            }
            if (targetNodeType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.PartNodeViewModel")
            {
                canConnect = true;
            }
            if (targetNodeType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.PortNodeViewModel" && coherentPortDirection)
            {
                canConnect = true;
            }
            if (targetNodeType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.PortPartNodeViewModel" && coherentPortPartDirection)
            {
                canConnect = true;
            }
            // Versions are ignored when comparing ids. A link between the same entity, or two
            // nodes showing the same semantic element, is refused even when canConnect is true.
            bool isSourceNodesEqual = sourceNode.EntityId.EqualsIgnoreVersion(targetNode.EntityId) ||
                                        sourceNode.SemanticElementId.EqualsIgnoreVersion(targetNode.SemanticElementId);
            if (isSourceNodesEqual)
            {
                return false;
            }
            return canConnect;
        }

        /// <summary>
        /// Uses the same node-to-element mapping as CreateEdge; other node types fall back to the
        /// base behaviour.
        /// </summary>
        protected override EntityId GetNodeSemanticElementEntityId(GraphNodeViewModel potentialNode)
        {
            if (potentialNode is PartNodeViewModel castedPotentialNode)
            {
                return castedPotentialNode.Part.TypeId;
            }
            if (potentialNode is ReferenceNodeViewModel castedReferenceNodeViewModel)
            {
                return castedReferenceNodeViewModel.ReferenceProperty.TypeId;
            }
            if (potentialNode is PortPartNodeViewModel castedPortPartNodeViewModel)
            {
                return castedPortPartNodeViewModel.PortPart.PortId;
            }
            return base.GetNodeSemanticElementEntityId(potentialNode);
        }

        /// <summary>
        /// The null argument is passed as given to the workspace menu's access check for the item
        /// flow relationship type.
        /// </summary>
        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship", null);
        }
    }
}
