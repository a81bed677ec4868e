/*
 * Moves from a project node in the workspace to the backstage menu. The command hands everything
 * to the ProceedToNextViewCmd base, whose target view model is BackstageMenuViewModel. It is bound
 * to the ProjectViewModel context, sits at position 100 and requires only list access. The Execute
 * override passes the context view model and view to the base unchanged and adds no step of its
 * own.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	/// <summary>
	/// Proceeds from a project node context to the backstage menu.
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandContextAttribute("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ProjectViewModel")]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(100)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.List)]
	public class ProjectViewCommandsShowBackstageMenuCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ProceedToNextViewCmd<Ixtevo.RiaFramework.RiaViewModel.ViewModel, BackstageMenuViewModel>
	{
		/// <summary>Executes the command.</summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
