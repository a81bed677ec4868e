/*
 * Switches the backstage menu to the organization settings menu by setting the parent's
 * ActiveMenu. The parent must be a BackstageMenuViewModel, or the cast throws.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class OrganizationMenuViewShowOrganizationSettingsMenuViewCommand : ViewModelCommand<OrganizationMenuViewModel>
    {
        public override void Execute(OrganizationMenuViewModel contextViewModel, object contextView)
        {
	        ((BackstageMenuViewModel)contextViewModel.ParentViewModel).ActiveMenu = contextViewModel.OrganizationSettingsMenu;
        }

	    public override bool CanExecute(OrganizationMenuViewModel contextViewModel)
	    {
		    // The command is disabled while the organization has a pending delete.
		    return contextViewModel.IsDeletePending == false;
	    }
    }
}
