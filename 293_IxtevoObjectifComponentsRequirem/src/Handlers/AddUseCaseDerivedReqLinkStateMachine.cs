/*
 * Lets the user draw a use-case-derived requirement link between a requirement node and a use case
 * node on the use case diagram, with its attribute naming the "AdditionalEdges" context. The
 * CanHave overrides accept a requirement node as the start and a use case node as the end.
 * CreateEdge stores both semantic ids in a UseCaseDerivedReqLinkSemanticViewModel on the temporary
 * edge and saves it, and HasRightToCreateSemanticElement checks workspace access to that
 * relationship type.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
    [AddEdgeHandlerDiagramContext(
        "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel",
        "AdditionalEdges")]
    public class AddUseCaseDerivedReqLinkStateMachine : AddEdgeStateMachine<UseCaseDerivedReqLinkViewModel>
	{
        protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.None;

		protected override void CreateEdge(GraphNodeViewModel targetNode)
		{
			var semElem = new UseCaseDerivedReqLinkSemanticViewModel();
			semElem.InitNew(SourceNode.SemanticElementId);
			// The target's id becomes ServerElementId and SourceNode's id becomes RequirementId.
			// No swap is made, so the requirement has to be the node the link starts from.
			semElem.ServerElementId = targetNode.SemanticElementId;
			semElem.RequirementId = SourceNode.SemanticElementId;
			semElem.Name = string.Empty;
			TmpEdgeViewModel.SemanticElement = semElem;
			// All three labels are shown before InitAllLabels places them on the temporary edge.
			TmpEdgeViewModel.IsSourceLabelVisible = true;
			TmpEdgeViewModel.IsTargetLabelVisible = true;
			TmpEdgeViewModel.IsEdgeLabelVisible = true;
			ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

			// Cleanup and the cursor reset sit in finally, so they run even when Save throws.
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(
					RiaFramework.RiaViewModel.CursorState.New,
					typeof(UseCaseDerivedReqLinkViewModel));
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

			// The checks run in order and the last match wins: the use case node type is set to
			// true and then to false, so only the exact requirement node type returns true.
			string graphNodeType = sourceNode.GetType().FullName;

			bool result = false;

			if (graphNodeType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel")
				result = true;

			if (graphNodeType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel")
				result = false;
			
			if (graphNodeType == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
				result = true;

			return result;
		}

        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{

			string targetGraphNodeType = targetNode.GetType().FullName;

			string sourceGraphNodeType = sourceNode.GetType().FullName;

			bool result = false;

			// A target passes only if its exact type is the use case diagram's use case node and
			// ContextEdges hold no edge with a semantic relationship to it from this source; these
			// are the only two checks.
			if (targetGraphNodeType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel")
				result = true;

			if (!result) return false;

			if (ContextEdges.ContainsEdgeWithSemanticRelationshipToTargetNode(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
			{
				return false;
			}

            return result;
        }

        public override bool HasRightToCreateSemanticElement() 
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp", null);
        } 
	}
}
