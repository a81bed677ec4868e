/*
 * Switches the backstage menu to its project submenu by assigning ProjectMenu to ActiveMenu. Needs
 * Read access and has position value 200.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(200)]
	[CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Read)]
	public class BackstageMenuViewShowProjectMenuViewCommand : ViewModelCommand<BackstageMenuViewModel>
	{
		public override void Execute(BackstageMenuViewModel contextViewModel, object contextView)
		{
			contextViewModel.ActiveMenu = contextViewModel.ProjectMenu;
		}

		/// <summary>
		/// Enabled only when ProjectMenu exists and is not pending deletion. A null ProjectMenu
		/// disables the command instead of throwing.
		/// </summary>
		public override bool CanExecute(BackstageMenuViewModel contextViewModel)
		{
			if (contextViewModel.ProjectMenu != null)
			{
				return !contextViewModel.ProjectMenu.IsDeletePending;
			}
			return false;
		}
	}
}
