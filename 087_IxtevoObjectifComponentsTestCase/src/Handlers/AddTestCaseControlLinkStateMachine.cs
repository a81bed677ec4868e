/*
 * Drives the interactive creation of control-flow edges between two test case nodes on use case
 * and requirement diagrams. CanHaveAsSourceNode and CanHaveAsTargetNodeForSourceNode decide which
 * nodes qualify. CreateEdge builds the control-flow semantic element for the chosen target,
 * attaches it to the temporary edge, sets up its labels and saves it under a busy cursor.
 * Temporary view models are cleared and the cursor reset even when saving throws. Create rights
 * for the control-flow type are checked in HasRightToCreateSemanticElement.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using System;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Handlers
{
	/// <summary>
	/// Registers the handler for the AdditionalEdges of the use case and requirements diagram
	/// window models.
	/// </summary>
	[AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalEdges")]
	[AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalEdges")]
	public class AddTestCaseControlLinkStateMachine : AddEdgeStateMachine<TestCaseControlLinkViewModel>
	{
		protected override void CreateEdge(GraphNodeViewModel targetNode)
		{
			TestCaseControlLinkSemanticViewModel testCaseControlFlow = new TestCaseControlLinkSemanticViewModel();
			// The element is initialised with the target node's semantic id.
			testCaseControlFlow.InitNew(targetNode.SemanticElementId);
			// The source test case becomes server and predecessor, and the target becomes client,
			// successor and parent successor. E.g. dragging from test case A to test case B
			// records A as the predecessor of B.
			testCaseControlFlow.ServerElementId = SourceNode.SemanticElementId;
			testCaseControlFlow.PredecessorTestCaseId = SourceNode.SemanticElementId;
			testCaseControlFlow.SuccessorTestCaseId = targetNode.SemanticElementId;
			testCaseControlFlow.ClientElementId = targetNode.SemanticElementId;
			testCaseControlFlow.ParentSuccessorTestCaseId = targetNode.SemanticElementId;
			testCaseControlFlow.Name = "";
			// The semantic element is attached to the temporary edge before its labels are
			// initialised and it is saved.
			TmpEdgeViewModel.TestCaseControlFlow = testCaseControlFlow;
			//set labels that should be shown initially
			TmpEdgeViewModel.IsSourceLabelVisible = true;
			TmpEdgeViewModel.IsTargetLabelVisible = true;
			TmpEdgeViewModel.IsEdgeLabelVisible = true;
			//initial label setup
			ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
			try
			{
				// The cursor override sits inside the try, so the finally resets it even if
				// setting it throws.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(TestCaseControlLinkViewModel));
				this.Save();
			}
			finally
			{
				// Temporary view models are cleared whether Save succeeds or throws.
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
		protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
		{
			// The runtime type's full name is compared exactly, so subclasses of
			// TestCaseNodeViewModel are not accepted as sources.
			string sourceClassName = sourceNode.GetType().FullName;
			bool canBeSource = false;
			if (sourceClassName.Equals("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseNodeViewModel"))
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
			// Targets must likewise be exactly TestCaseNodeViewModel; anything else is rejected at
			// once.
			canBeSource = targetClassName.Equals("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseNodeViewModel");
			if (!canBeSource)
			{
				return false;
			}
			// Rejects an edge from a node to itself; the true flag is passed to IsSameNode as
			// given.
			if (sourceNode.IsSameNode(targetNode, true))
			{
				return false;
			}
            // Rejects the pair when a simple control-link edge already joins the two nodes on this
            // diagram.
            if (ContextEdges.ExistsSimpleEdgeBetweenNodes<TestCaseControlLinkViewModel>(sourceNode, targetNode))
            {
                return false;
            }
            // Also rejects the pair when a control-flow relationship already joins them in the
            // model, checked against the diagram nodes and the potential-target cache.
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes<TestCaseControlLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
            {
                return false;
            }
			return canBeSource;
		}
		/// <summary>
		/// No join constraint applies to the edge ends.
		/// </summary>
		protected override EdgeJoinConstraintKind EdgeJoinConstraint { get { return EdgeJoinConstraintKind.NoConstraint; } }

		public AddTestCaseControlLinkStateMachine()
		{
		}


		public override bool HasRightToCreateSemanticElement()
		{
			// Checks workspace-menu rights to create the control-flow entity type or one of its
			// sub-stereotypes.
			return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow", null);
		}

	}
}
