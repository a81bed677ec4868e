/*
 * Drives the interactive creation of links from a test case node to a use case node on use case
 * diagrams. CanHaveAsSourceNode accepts only test case nodes. CanHaveAsTargetNodeForSourceNode
 * accepts only use case nodes that are a different entity and are not yet reached from the source
 * by this relationship. CreateEdge attaches a new verify-use-case semantic element to the
 * temporary edge, shows all its labels and saves it under a busy cursor. Temporary view models are
 * cleared and the cursor reset on every exit.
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
	/// Registers the handler only for the AdditionalEdges of the use case diagram window model.
	/// </summary>
	[AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalEdges")]
	public class AddTestCaseVerifyUseCaseLinkStateMachine : AddEdgeStateMachine<TestCaseVerifyUseCaseLinkViewModel>
	{
		protected override void CreateEdge(GraphNodeViewModel targetNode)
		{
			TestCaseVerifyUseCaseLinkSemanticViewModel testCaseVerifyUseCaseLink = new TestCaseVerifyUseCaseLinkSemanticViewModel();
			// The element is initialised with the source test case's semantic id.
			testCaseVerifyUseCaseLink.InitNew(SourceNode.SemanticElementId);
			// The test case is the source and the use case the server. E.g. dragging from test
			// case T to use case U records T as SourceTestCaseId and U as ServerElementId.
			testCaseVerifyUseCaseLink.SourceTestCaseId = SourceNode.SemanticElementId;
			testCaseVerifyUseCaseLink.ServerElementId = targetNode.SemanticElementId;
			testCaseVerifyUseCaseLink.Name = "";
			TmpEdgeViewModel.SemanticElement = testCaseVerifyUseCaseLink;
			//set labels that should be shown initially
			TmpEdgeViewModel.IsSourceLabelVisible = true;
			TmpEdgeViewModel.IsTargetLabelVisible = true;
			TmpEdgeViewModel.IsEdgeLabelVisible = true;
			//initial label setup
			ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
			try
			{
				// The override is set inside the try so that the finally resets it in every case.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(TestCaseVerifyUseCaseLinkViewModel));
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
			if (sourceClassName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel")
			{
				canBeSource = true;
			}
			if (sourceClassName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel")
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
			// Only an exact UseCaseDiagramUseCaseNodeViewModel passes as a target.
			if (targetClassName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel")
			{
				canBeSource = true;
			}
			if (!canBeSource)
			{
				return false;
			}
			// Ids are compared ignoring version, so two versions of one entity count as the same
			// node.
			if (sourceNode.EntityId.EqualsIgnoreVersion(targetNode.EntityId))
			{
				return false;
			}
            // Rejects a use case already reached from this source by a verify-use-case
            // relationship, using the diagram nodes and the potential-target cache.
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipToTargetNode<TestCaseVerifyUseCaseLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
            {
                return false;
            }
			return canBeSource;
		}
		/// <summary>
		/// No join constraint applies to the edge ends.
		/// </summary>
		protected override EdgeJoinConstraintKind EdgeJoinConstraint { get { return EdgeJoinConstraintKind.NoConstraint; } }

		public AddTestCaseVerifyUseCaseLinkStateMachine()
		{
		}


		public override bool HasRightToCreateSemanticElement()
		{
			// Checks workspace-menu rights to create the verify-use-case relationship type or one
			// of its sub-stereotypes.
			return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp", null);
		}

	}
}
