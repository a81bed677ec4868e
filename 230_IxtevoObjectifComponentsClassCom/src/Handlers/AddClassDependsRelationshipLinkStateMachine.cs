/*
 * Handles drawing a new depends link between two class nodes of the class diagram. The source and
 * target checks admit only class nodes, matched by exact runtime type name. Once a target is
 * chosen, CreateEdge builds a fresh semantic element with the drag source as client and the drop
 * target as server, makes all three labels visible, initialises them through the routing strategy
 * and saves. The temporary view models are cleared and the wait cursor is reset in a finally
 * block, so both happen whether or not the save succeeds. Creation is offered only when the
 * workspace menu grants the right to create the depends relationship type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Handlers
{
    /// <summary>
    /// The window model type and the ClassDependsLinks collection are named by string, so renaming
    /// either is not caught by the compiler.
    /// </summary>
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "ClassDependsLinks")]
    public class AddClassDependsRelationshipLinkStateMachine : AddEdgeStateMachine<ClassDependsRelationshipLinkViewModel>
    {
        /// <inheritdoc />
        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            var semanticElement = new ClassDependsRelationshipLinkSemanticViewModel();
            // InitNew is seeded with the source node's semantic id before the two relationship
            // ends are filled in.
            semanticElement.InitNew(SourceNode.SemanticElementId);
            // Dragging from class A to class B makes B the server and A the client.
            semanticElement.ServerElementId = targetNode.SemanticElementId;
            semanticElement.ClientElementId = SourceNode.SemanticElementId;
            // The relationship name starts as an empty string rather than null.
            semanticElement.DependsRelationshipName = string.Empty;
            TmpEdgeViewModel.SemanticElement = semanticElement;

            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;
            // The visibility flags are set before InitAllLabels is called, so all three labels of
            // a depends link are visible when their labels are initialised.
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
            try
            {
                // The wait cursor is forced for the duration of the save and keyed to the depends
                // link view model type.
                ViewModelService.CursorService.StronglyOverrideCursor(Ixtevo.RiaFramework.RiaViewModel.CursorState.Wait, typeof(ClassDependsRelationshipLinkViewModel));
                Save();
            }
            finally
            {
                    // Explicitely clear the temporary viewmodels
                    ClearTempViewModels();
                    // Runs after the temporary view models are cleared, and because it sits in
                    // finally, an exception from Save still restores the cursor.
                    ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <inheritdoc />
        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            // This compares the full runtime type name exactly, so a subclass of the class node
            // view model would be rejected as a source.
            string sourceNodeTypeId = sourceNode.GetType().FullName;

            // Create nur für folgende Quellen zulässig
            bool canHaveAsSourceNode = false;
            if (sourceNodeTypeId == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramClassNodeViewModel")
            {
                canHaveAsSourceNode = true;
            }

            return canHaveAsSourceNode;
        }

        /// <inheritdoc />
        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            string targetNodeTypeId = targetNode.GetType().FullName;
            string sourceNodeTypeId = sourceNode.GetType().FullName;

            // Create nur für folgende Ziele zulässig
            bool canHaveAsTargetNodeForSource = false;
            // Only the target's runtime type decides the result, and only a class node, matched by
            // exact full name, is accepted.
            if (targetNodeTypeId == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramClassNodeViewModel")
            {
                canHaveAsTargetNodeForSource = true;
            }

            return canHaveAsTargetNodeForSource;
        }

        /// <inheritdoc />
        protected override EdgeJoinConstraintKind EdgeJoinConstraint
        {
            get
            {
                return EdgeJoinConstraintKind.Any;
            }
        }

        /// <inheritdoc />
        public override bool HasRightToCreateSemanticElement()
        {
            // The right is checked by the interface type name of the depends relationship, with
            // null passed as the stereotype argument.
            return
                   ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship", null)
                ;
        }
    }
}
