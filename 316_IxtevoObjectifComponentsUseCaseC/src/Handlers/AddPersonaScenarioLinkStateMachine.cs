/*
 * Lets the user draw a link from a persona node to a persona scenario node on the use case diagram
 * and saves it as a relationship. The framework filters candidates with CanHaveAsSourceNode and
 * CanHaveAsTargetNodeForSourceNode while the user drags. It then calls CreateEdge, which fills the
 * shared temporary edge view model with a new semantic element, saves it and clears the temporary
 * state. HasRightToCreateSemanticElement gates creation on workspace access.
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
    /// Binds this handler by name to the use case diagram window model type and the
    /// PersonaScenarioLinks key.
    /// </summary>
    [AddEdgeHandlerDiagramContext(
        "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel",
        "PersonaScenarioLinks"
        )]
    public class AddPersonaScenarioLinkStateMachine : AddEdgeStateMachine<PersonaScenarioLinkViewModel>
    {
        protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.None;

        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            var semanticEdge = new PersonaScenarioLinkSemanticViewModel();
            semanticEdge.InitNew(SourceNode.SemanticElementId);
            // The source persona's semantic id is used both to initialise the new element and as
            // its source; the target node supplies the persona scenario id.
            semanticEdge.SourcePersonaId = SourceNode.SemanticElementId;
            semanticEdge.TargetPersonaScenarioId = targetNode.SemanticElementId;

            // The relationship is created with an empty name.
            semanticEdge.Name = "";

            TmpEdgeViewModel.SemanticElement = semanticEdge;
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;

            // Called after the visibility flags are set, so all three labels are routed.
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(PersonaScenarioLinkViewModel));
                Save();
            }
            finally
            {
                // Runs in finally, so a failing Save still clears the temporary edge and restores
                // the cursor.
                ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            var sourceType = sourceNode.GetType().FullName;

            var allow = false;

            if (sourceType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaNodeViewModel") allow = true;
            if (sourceType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaScenarioNodeViewModel") allow = true;

            // This resets a persona scenario node to false, so only a PersonaNodeViewModel source
            // returns true.
            if (sourceType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaScenarioNodeViewModel") allow = false;

            return allow;
        }

        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            var targetType = targetNode.GetType().FullName;
            var sourceType = sourceNode.GetType().FullName;

            var allow = false;
            if (targetType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaNodeViewModel") allow = true;
            if (targetType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaScenarioNodeViewModel") allow = true;

            // Only a persona scenario node target passes this check. A source can only be a
            // persona node, so the source and target never have the same exact type and cannot be
            // the same node; unlike the specialize link, no separate loop check is made.
            if (targetType != "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaScenarioNodeViewModel") return false;


            //Avoid duplicate connections
            if (ContextEdges.ExistsSimpleEdgeBetweenNodes<PersonaScenarioLinkViewModel>(sourceNode, targetNode)) return false;
            //Avoid join of same relationship type from source to target
            //Avoid join
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes<PersonaScenarioLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache)) return false;

            // Also reached as false when an edge of this type or the same semantic relationship
            // already joins the two nodes, because both checks return early.
            return allow;
        }

        public override bool HasRightToCreateSemanticElement()
        {
            // Grants creation only when the workspace allows the relationship type or one of its
            // sub-stereotypes.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioRshp");
        }
    }
}
