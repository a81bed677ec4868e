/*
 * Refreshes a project users view model while the mouse cursor shows a wait state. The command sits
 * at position 1000 and needs only read access. The cursor override is tied to the
 * ProjectUsersViewModel type.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	/// <summary>Command to refresh the list of project users.</summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(1000)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
	public class ProjectUsersViewRefreshCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectUsersViewModel>
	{
		public override void Execute(global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectUsersViewModel contextViewModel, object contextView)
		{
			// The override is set before the try block and undone in the finally block, so a
			// refresh that throws still gets the normal cursor back instead of leaving the wait
			// cursor on screen.
			global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(global::Ixtevo.RiaFramework.RiaViewModel.CursorState.Wait, typeof(global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectUsersViewModel));
			try
			{
				global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.RefreshViewModel(contextViewModel, 1, true);
			}
			finally
			{
				global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
