/*
 * Lets the user draw a link from a persona scenario node to a use case node on the use case
 * diagram and stores it as a new relationship. While the user drags, the framework filters
 * candidate nodes with CanHaveAsSourceNode and CanHaveAsTargetNodeForSourceNode. It then calls
 * CreateEdge for the chosen target, which attaches a new semantic element to the shared temporary
 * edge view model and saves it. HasRightToCreateSemanticElement decides from workspace access
 * whether the user may create the relationship at all.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers
{
    /// <summary>
    /// Binds this handler by name to the use case diagram window model type and to the
    /// PersonaScenSpecializeUseCaseLinks key.
    /// </summary>
    [AddEdgeHandlerDiagramContext(
        "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel",
        "PersonaScenSpecializeUseCaseLinks"
        )]
    public class AddPersonaScenSpecializeUseCaseLinkStateMachine : AddEdgeStateMachine<PersonaScenSpecializeUseCaseLinkViewModel>
    {
        protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.None;

        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            var semanticEdge = new PersonaScenSpecializeUseCaseLinkSemanticViewModel();
            // The new semantic element is initialised with the source node's semantic id, which is
            // also stored as its source; the target node's semantic id becomes its target.
            semanticEdge.InitNew(SourceNode.SemanticElementId);
            semanticEdge.SourcePersonaScenarioId = SourceNode.SemanticElementId;
            semanticEdge.TargetUseCaseId = targetNode.SemanticElementId;

            // A new relationship starts with an empty name rather than a generated one.
            semanticEdge.Name = "";

            TmpEdgeViewModel.SemanticElement = semanticEdge;
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;

            // Runs after the three visibility flags are set, so the routing strategy lays out all
            // three labels.
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(PersonaScenSpecializeUseCaseLinkViewModel));
                // Save works on TmpEdgeViewModel, so the semantic element must be attached before
                // this call.
                Save();
            }
            finally
            {
                // Sits in the finally block, so the temporary view models are cleared and the busy
                // cursor is reset even when Save throws.
                ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            // Types are compared by exact full name, so a subclass of an allowed node type does
            // not match.
            var sourceType = sourceNode.GetType().FullName;

            var allow = false;

            if (sourceType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel") allow = true;
            if (sourceType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaScenarioNodeViewModel") allow = true;

            if (sourceType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel") allow = false;

            // A use case node is first set to true and then reset to false, so only a
            // PersonaScenarioNodeViewModel source returns true.
            return allow;
        }

        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            var targetType = targetNode.GetType().FullName;
            var sourceType = sourceNode.GetType().FullName;

            var allow = false;
            if (targetType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel") allow = true;
            if (targetType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaScenarioNodeViewModel") allow = true;

            // Only a use case node target gets past this point; a persona scenario target sets
            // allow to true above but still returns false here.
            if (targetType != "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel") return false;

            // dont allow loops
            if ((sourceNode.EntityId.EqualsIgnoreVersion(targetNode.EntityId)) ||
                (sourceNode.SemanticElementId.EqualsIgnoreVersion(targetNode.SemanticElementId)))
                allow = false;

            //Avoid duplicate connections
            if (ContextEdges.ExistsSimpleEdgeBetweenNodes<PersonaScenSpecializeUseCaseLinkViewModel>(sourceNode, targetNode)) return false;
            //Avoid join of same relationship type from source to target
            //Avoid join
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes<PersonaScenSpecializeUseCaseLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache)) return false;

            // Returns false when source and target share an entity id or semantic id (ignoring
            // version), and also when this diagram already has a link of this type or the same
            // semantic relationship between the pair.
            return allow;
        }

        public override bool HasRightToCreateSemanticElement()
        {
            // Checks workspace access for the relationship type or any of its sub-stereotypes by
            // full type name.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp");
        }
    }
}
