/*
 * Backstage menu command that closes the whole application. It needs only Read access, has
 * position value 500, and ignores both its context view model and its view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(500)]
	[CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Read)]
	public class BackstageMenuViewExitCommand : ViewModelCommand<BackstageMenuViewModel>
	{
		public override void Execute(BackstageMenuViewModel contextViewModel, object contextView)
		{
			WpfViewService.ApplicationService.CloseApplication();
		}
	}
}
