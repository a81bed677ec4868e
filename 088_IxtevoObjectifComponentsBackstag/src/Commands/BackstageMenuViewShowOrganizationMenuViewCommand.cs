/*
 * Switches the backstage menu to its organization submenu by assigning OrganizationMenu to
 * ActiveMenu. Needs Read access and has position value 100.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(100)]
	[CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Read)]
	public class BackstageMenuViewShowOrganizationMenuViewCommand : ViewModelCommand<BackstageMenuViewModel>
	{
		public override void Execute(BackstageMenuViewModel contextViewModel, object contextView)
		{
			contextViewModel.ActiveMenu = contextViewModel.OrganizationMenu;
		}
	}
}
