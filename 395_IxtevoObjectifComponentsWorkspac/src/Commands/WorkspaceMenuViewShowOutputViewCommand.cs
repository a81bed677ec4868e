/*
 * Shows the output view from the workspace menu. Init builds a fresh output view model and calls
 * InitNew on it, and Execute opens it in the output pane. Each run creates a new view model, and
 * neither the menu view model nor the view is used to build it.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(600)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class WorkspaceMenuViewShowOutputViewCommand : ProceedToNextViewCmd<WorkspaceMenuViewModel, OutputViewModel>
	{
		public OutputViewModel Init(WorkspaceMenuViewModel contextViewModel, object contextView)
		{
			var outputView = new OutputViewModel();
			outputView.InitNew();
			return outputView;
		}

		public override void Execute(WorkspaceMenuViewModel contextViewModel, object contextView)
		{
			var outputView = Init(contextViewModel, contextView);
			WpfViewService.PaneService.OpenOutputPane(outputView, false);
		}
	}
}
