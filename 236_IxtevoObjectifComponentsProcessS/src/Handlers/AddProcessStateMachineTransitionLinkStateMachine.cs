/*
 * Creates transition links between nodes of the process state machine diagram. CanHaveAsSourceNode
 * and CanHaveAsTargetNodeForSourceNode decide which node kinds may start and end a transition.
 * CreateEdge builds the link's semantic element from the two nodes and saves it right away. It
 * then clears the temporary view models.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Handlers
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Handler;
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Linq;

    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineDiagramWindowModel", nameof(ProcessStateMachineDiagramWindowModel.StateMachineTransitionLinks))]
    public class AddProcessStateMachineTransitionLinkStateMachine : AddEdgeStateMachine<ProcessStateMachineTransitionLinkViewModel>
    {
        protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.Source;

        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            var semanticViewModel = new ProcessStateMachineTransitionLinkSemanticViewModel();
            semanticViewModel.InitNew((SourceNode.ParentDiagram as ProcessStateMachineDiagramWindowModel).OwnerEntityId);
            // Semantic element ids are used, not node ids, so the transition links the underlying
            // states.
            semanticViewModel.TargetStateId = targetNode.SemanticElementId;
            semanticViewModel.SourceStateId = SourceNode.SemanticElementId;
            semanticViewModel.TransitionTypeName = "";

            TmpEdgeViewModel.SemanticElement = semanticViewModel;
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;

            // Labels are made visible before the routing strategy initialises them.
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            // The wait cursor is forced for the length of the save. The finally block clears the
            // temporary edge and restores the cursor even if Save throws.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (ProcessStateMachineTransitionLinkViewModel));
                Save();
            }
            finally
            {
                ClearTempViewModels();

                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override
            bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            // Matching on the exact full type name admits only these four node classes, not their
            // subclasses; the is-checks below then narrow the set.
            var sourceNodeType = sourceNode.GetType()
                .FullName;
            bool canHaveAsSourceNode = false;
            if (sourceNodeType == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineInitialNodeViewModel")
            {
                canHaveAsSourceNode = true;
            }

            if (sourceNodeType ==
                "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineFinalNodeViewModel")
            {
                canHaveAsSourceNode = true;
            }

            if (sourceNodeType == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineStateNodeViewModel")
            {
                canHaveAsSourceNode = true;
            }

            if (sourceNodeType ==
                "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineAnyStateNodeViewModel")
            {
                canHaveAsSourceNode = true;
            }

            // An initial node may start only one transition: once any link in the diagram has it
            // as source, it is refused. For example, an initial node with one outgoing link
            // returns false.
            if (sourceNode is ProcessStateMachineInitialNodeViewModel &&
                (sourceNode.ParentDiagram as ProcessStateMachineDiagramWindowModel).StateMachineTransitionLinks.Any(t => t.SourceNodeId == sourceNode.EntityId))
            {
                canHaveAsSourceNode = false;
            }

            // Final nodes never start a transition, which overrides their allow-list entry.
            if (sourceNode is ProcessStateMachineFinalNodeViewModel)
            {
                canHaveAsSourceNode = false;
            }

            return canHaveAsSourceNode;
        }

        protected override
            bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            var targetNodeType = targetNode.GetType()
                .FullName;
            bool canHaveAsTargetNode = false;

            if (targetNodeType == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineInitialNodeViewModel")
            {
                canHaveAsTargetNode = true;
            }

            if (targetNodeType ==
                "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineFinalNodeViewModel")
            {
                canHaveAsTargetNode = true;
            }

            if (targetNodeType == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineStateNodeViewModel")
            {
                canHaveAsTargetNode = true;
            }

            if (targetNodeType ==
                "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineAnyStateNodeViewModel")
            {
                canHaveAsTargetNode = true;
            }

            // Initial nodes can never be a transition target.
            if (targetNode is ProcessStateMachineInitialNodeViewModel)
            {
                canHaveAsTargetNode = false;
            }

            // An any-state node is accepted as a target only when it is also the source, so the
            // only link into it is a self-loop. A link from a state node to an any-state node
            // returns false.
            if (targetNode is ProcessStateMachineAnyStateNodeViewModel &&
                sourceNode != targetNode)
            {
                canHaveAsTargetNode = false;
            }
            return canHaveAsTargetNode;
        }

        public override bool HasRightToCreateSemanticElement()
        {
            // Creation needs access to the ITransitionType entity type or a sub-stereotype of it.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType", null);
        }
    }
}
