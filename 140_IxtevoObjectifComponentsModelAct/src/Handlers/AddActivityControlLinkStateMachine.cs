/*
 * Creates control-flow edges when the user draws a link in an activity diagram's
 * ActivityControlLinks collection. The overrides tell the base edge state machine which node types
 * may be source and target, require write access to the semantic elements at both ends, and impose
 * no join constraint. CreateEdge fills the temporary edge with a new semantic flow that links the
 * two elements, then saves it under a wait cursor. Creation is offered only when the workspace
 * menu grants the control-flow stereotype.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Handlers
{
	[AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "ActivityControlLinks")]
	public class AddActivityControlLinkStateMachine : AddEdgeStateMachine<ActivityControlLinkViewModel>
	{
		protected override void CreateEdge(GraphNodeViewModel targetNode)
		{
			// The semantic flow is initialised under the diagram's owner entity before its source
			// and target element ids are set. All three labels are made visible before the routing
			// strategy initialises them.
			base.TmpEdgeViewModel.ActivityFlow = new ActivityControlLinkSingleSemanticViewModel();
			base.TmpEdgeViewModel.ActivityFlow.InitNew(base.ParentDiagram.OwnerEntityId, base.TmpEdgeViewModel);
			base.TmpEdgeViewModel.ActivityFlow.TargetActivityElementId = targetNode.SemanticElementId;
			base.TmpEdgeViewModel.ActivityFlow.SourceActivityElementId = base.SourceNode.SemanticElementId;
			base.TmpEdgeViewModel.IsSourceLabelVisible = true;
			base.TmpEdgeViewModel.IsTargetLabelVisible = true;
			base.TmpEdgeViewModel.IsEdgeLabelVisible = true;
			base.ParentDiagram.RoutingStrategy.InitAllLabels(base.TmpEdgeViewModel);
			// The finally block clears the temporary view models and restores the cursor even when
			// Save throws, so a failed save leaves no stray temporary edge and no stuck wait
			// cursor.
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ActivityControlLinkViewModel));
				Save();
			}
			finally
			{
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
		/// <summary>
		/// Matching uses the exact full type name, so subclasses of these types are rejected. Six
		/// node kinds qualify, and final and flow-final nodes are among them.
		/// </summary>
		protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
		{
			string name = sourceNode.GetType().FullName;
			bool result = false;
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityActionNodeViewModel")
			{
				result = true;
			}
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityForkJoinNodeViewModel")
			{
				result = true;
			}
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDecisionNodeViewModel")
			{
				result = true;
			}
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityInitialNodeViewModel")
			{
				result = true;
			}
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityFinalNodeViewModel")
			{
				result = true;
			}
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityFlowFinalNodeViewModel")
			{
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Accepts the same six node types as targets whatever the source is. The source's type
		/// name is read but discarded, so any listed source may link to any listed target,
		/// including one of the same type.
		/// </summary>
		protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{
			string name = targetNode.GetType().FullName;
			_ = sourceNode.GetType().FullName;
			bool result = false;
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityActionNodeViewModel")
			{
				result = true;
			}
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityForkJoinNodeViewModel")
			{
				result = true;
			}
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDecisionNodeViewModel")
			{
				result = true;
			}
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityInitialNodeViewModel")
			{
				result = true;
			}
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityFinalNodeViewModel")
			{
				result = true;
			}
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityFlowFinalNodeViewModel")
			{
				result = true;
			}
			return result;
		}
		protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.None;
		protected override AccessKind GetSourceNodeSemanticElementRequiredAccessKind(GraphNodeViewModel sourceNode)
		{
			return AccessKind.Write;
		}
		protected override AccessKind GetTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode)
		{
			return AccessKind.Write;
		}
		/// <summary>
		/// The creation right depends on the control-flow stereotype in the workspace menu,
		/// separately from the write-access checks on the two nodes.
		/// </summary>
		public override bool HasRightToCreateSemanticElement()
		{
			return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("ModelActivityControlFlow");
		}
	}
}
