/*
 * Handles drawing a new extends relationship between two class nodes of the class diagram. Both
 * ends are admitted only when their runtime type is exactly the class node view model. When the
 * drop lands, CreateEdge puts a new extends semantic element on the temporary edge, with the
 * dragged-from class as the extending class and the drop target as the extended class. It then
 * shows the end labels but hides the edge label, initialises the labels and saves. A finally block
 * always clears the temporary view models and resets the wait cursor. Creation also depends on the
 * workspace menu granting access to the concrete extends relationship type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Handlers
{
    /// <summary>
    /// The window model and the ClassExtendsRelationshipLinks collection are bound by string, so a
    /// renamed type or collection only shows up at run time.
    /// </summary>
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "ClassExtendsRelationshipLinks")]
    public class AddClassDiagramClassExtendsRelationshipLinkStateMachine : AddEdgeStateMachine<ClassDiagramClassExtendsRelationshipLinkViewModel>
    {
        /// <inheritdoc />
        protected override EdgeJoinConstraintKind EdgeJoinConstraint
        {
            get
            {
                return EdgeJoinConstraintKind.Any;
            }
        }

        /// <inheritdoc />
        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            // The semantic element is set through the typed ClassExtendsRelationship property,
            // whereas the depends handler assigns SemanticElement.
            TmpEdgeViewModel.ClassExtendsRelationship = new ClassDiagramClassExtendsRelationshipLinkSemanticViewModel();
            // The new relationship is seeded with the source node's semantic id before its ends
            // are assigned.
            TmpEdgeViewModel.ClassExtendsRelationship.InitNew(SourceNode.SemanticElementId);
            // The node the drag starts from is the extending class and the drop target is the
            // extended class, following the visual direction of the drag.
            TmpEdgeViewModel.ClassExtendsRelationship.ExtendedClassId = targetNode.SemanticElementId;
            TmpEdgeViewModel.ClassExtendsRelationship.ExtendingClassId = SourceNode.SemanticElementId;
            // No extension point is chosen when the link is drawn, so it starts as null.
            TmpEdgeViewModel.ClassExtendsRelationship.ClassExtensionPointId = null;

            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            // Unlike the depends link, the middle label stays hidden while the source and target
            // labels are shown, and this is set before InitAllLabels runs.
            TmpEdgeViewModel.IsEdgeLabelVisible = false;
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
            try
            {
                // The wait cursor is forced, keyed to the extends link view model type, while Save
                // runs.
                ViewModelService.CursorService.StronglyOverrideCursor(Ixtevo.RiaFramework.RiaViewModel.CursorState.Wait, typeof(ClassDiagramClassExtendsRelationshipLinkViewModel));
                Save();
            }
            finally
            {
                // Explicitely clear the temporary viewmodels
                ClearTempViewModels();
                // Being in finally, the cursor is restored even if Save throws, and only after the
                // temporary view models are cleared.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <inheritdoc />
        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            string sourceNodeTypeId = sourceNode.GetType().FullName;

            // Create nur für folgende Quellen zulässig
            bool canHaveAsSourceNode = false;
            // The exact full type name is compared, so a derived node type does not qualify as a
            // source.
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
            // The source type is read but not used in the decision, and any class node target is
            // accepted.
            if (targetNodeTypeId == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramClassNodeViewModel")
            {
                canHaveAsTargetNodeForSource = true;
            }

            return canHaveAsTargetNodeForSource;
        }

        /// <inheritdoc />
        public override bool HasRightToCreateSemanticElement()
        {
            // The concrete ClassExtendsRelationship entity type name is checked here, not an
            // interface name, and no stereotype is passed.
            return
                   ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.ClassExtendsRelationship", null)
                ;
        }
    }
}
