/*
 * Switches the backstage menu to its create submenu by assigning CreateMenu to ActiveMenu. Needs
 * Read access and has position value 0.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(0)]
	[CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Read)]
	public class BackstageMenuViewShowCreateMenuViewCommand : ViewModelCommand<BackstageMenuViewModel>
	{
		public override void Execute(BackstageMenuViewModel contextViewModel, object contextView)
		{
			contextViewModel.ActiveMenu = contextViewModel.CreateMenu;
		}
	}
}
