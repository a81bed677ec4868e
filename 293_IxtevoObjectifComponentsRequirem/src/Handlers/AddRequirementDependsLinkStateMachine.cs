/*
 * Lets the user draw a depends link from one requirement node to another. Its two attributes name
 * the requirements diagram with "RequirementDependsLinks" and the block diagram with
 * "AdditionalEdges". The CanHave overrides admit only the exact requirement node type at both
 * ends. CreateEdge wraps the two node ids in a RequirementDependsLinkSemanticViewModel on the
 * temporary edge and saves it, and HasRightToCreateSemanticElement checks workspace access to the
 * depends relationship type.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
	[AddEdgeHandlerDiagramContext(
		"Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel",
		"RequirementDependsLinks")]
	[AddEdgeHandlerDiagramContext(
		"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel",
		"AdditionalEdges")]
	public class AddRequirementDependsLinkStateMachine : AddEdgeStateMachine<RequirementDependsLinkViewModel>
	{
        protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.None;

		protected override void CreateEdge(GraphNodeViewModel targetNode)
		{
			var semElem = new RequirementDependsLinkSemanticViewModel();
			semElem.InitNew(SourceNode.SemanticElementId);
			// No swap is made here, so the client is always SourceNode and the server is always
			// the target passed in.
			semElem.ClientId = SourceNode.SemanticElementId;
			semElem.ServerId = targetNode.SemanticElementId;
			semElem.Name = "";
			TmpEdgeViewModel.SemanticElement = semElem;
			// Only the edge's own label is shown; both end labels stay hidden when InitAllLabels
			// lays out the temporary edge.
			TmpEdgeViewModel.IsSourceLabelVisible = false;
			TmpEdgeViewModel.IsTargetLabelVisible = false;
			TmpEdgeViewModel.IsEdgeLabelVisible = true;
			ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

			// The finally block clears the temporary view models and resets the cursor whether or
			// not Save throws.
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(
					RiaFramework.RiaViewModel.CursorState.New,
					typeof(RequirementDependsLinkViewModel));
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
			// This is an exact full-name comparison: the requirement node type itself is accepted,
			// but a subclass of it is not.
			string graphNodeType = sourceNode.GetType().FullName;
			
			bool result = false;

			if (graphNodeType == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
				result = true;

			return result;
		}

        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{
			string targetGraphNodeType = targetNode.GetType().FullName;

			string sourceGraphNodeType = sourceNode.GetType().FullName;

			// The target must also be a requirement node by exact type, must differ from the
			// source, and must not already share a semantic relationship with it in ContextEdges;
			// any failed check returns false.
			if (targetGraphNodeType != "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
				return false;

			if (sourceNode.IsSameNode(targetNode, true))
			{
				return false;
			}

			if (ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
			{
				return false;
			}

			return true;
		}

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship", null);
        }
	}
}
