/*
 * Drives the interactive creation of links from a test case node to a requirement node on
 * requirement and use case diagrams. CanHaveAsSourceNode accepts only test case nodes.
 * CanHaveAsTargetNodeForSourceNode accepts only requirement nodes that differ from the source and
 * are not yet reached from it by this relationship. CreateEdge puts a new verify-requirement
 * semantic element on the temporary edge, shows all its labels and saves it under a busy cursor.
 * Temporary view models are cleared and the cursor reset on every exit.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Handlers
{
	/// <summary>
	/// Registers the handler for the AdditionalEdges of the requirements and use case diagram
	/// window models.
	/// </summary>
	[AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalEdges")]
	[AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalEdges")]
	public class AddTestCaseVerifyReqLinkStateMachine : AddEdgeStateMachine<TestCaseVerifyReqLinkViewModel>
	{
		protected override void CreateEdge(GraphNodeViewModel targetNode)
		{
			TestCaseVerifyReqLinkSemanticViewModel testCaseVerifyReqLink = new TestCaseVerifyReqLinkSemanticViewModel();
			// The element is initialised with the source test case's semantic id.
			testCaseVerifyReqLink.InitNew(SourceNode.SemanticElementId);
			// The test case is the source and the requirement the server. E.g. dragging from test
			// case T to requirement R records T as SourceTestCaseId and R as ServerElementId.
			testCaseVerifyReqLink.SourceTestCaseId = SourceNode.SemanticElementId;
			testCaseVerifyReqLink.ServerElementId = targetNode.SemanticElementId;
			testCaseVerifyReqLink.Name = "";
			TmpEdgeViewModel.SemanticElement = testCaseVerifyReqLink;
			//set labels that should be shown initially
			TmpEdgeViewModel.IsSourceLabelVisible = true;
			TmpEdgeViewModel.IsTargetLabelVisible = true;
			TmpEdgeViewModel.IsEdgeLabelVisible = true;
			//initial label setup
			ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
			try
			{
				// The cursor override is inside the try, so the finally always resets it once the
				// try is entered.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(TestCaseVerifyReqLinkViewModel));
				this.Save();
			}
			finally
			{
				// Temporary view models are cleared even when Save throws.
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
		protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
		{
			// Exact full-name comparison, so subclasses do not match.
			string sourceClassName = sourceNode.GetType().FullName;
			bool canBeSource = false;
			if (sourceClassName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
			{
				canBeSource = true;
			}
			if (sourceClassName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
			{
				canBeSource = false;
			}
			// Only an exact TestCaseNodeViewModel leaves this method returning true.
			if (sourceClassName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseNodeViewModel")
			{
				canBeSource = true;
			}
			return canBeSource;
		}
		protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{
			string targetClassName = targetNode.GetType().FullName;
			string sourceClassName = sourceNode.GetType().FullName;
			bool canBeSource = false;
			// Only an exact RequirementNodeViewModel passes as a target.
			if (targetClassName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
			{
				canBeSource = true;
			}
			if (!canBeSource)
			{
				return false;
			}
			// Entity ids are compared ignoring version, so two versions of one entity count as the
			// same node.
			if (sourceNode.EntityId.EqualsIgnoreVersion(targetNode.EntityId))
			{
				return false;
			}
            // Rejects a requirement already reached from this source by a verify-requirement
            // relationship, using the diagram nodes and the potential-target cache.
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipToTargetNode<TestCaseVerifyReqLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
            {
                return false;
            }
			return canBeSource;
		}
		/// <summary>
		/// No join constraint applies to the edge ends.
		/// </summary>
		protected override EdgeJoinConstraintKind EdgeJoinConstraint { get { return EdgeJoinConstraintKind.NoConstraint; } }

		public AddTestCaseVerifyReqLinkStateMachine()
		{
		}


		public override bool HasRightToCreateSemanticElement()
		{
			// Checks workspace-menu rights to create the verify-requirement relationship type or
			// one of its sub-stereotypes.
			return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp", null);
		}

	}
}
