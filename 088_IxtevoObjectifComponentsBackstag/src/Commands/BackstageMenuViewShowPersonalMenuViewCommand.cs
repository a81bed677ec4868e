/*
 * Switches the backstage menu to its personal submenu by assigning the context view model's
 * PersonalMenu to its ActiveMenu; the command uses no input beyond that view model.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class BackstageMenuViewShowPersonalMenuViewCommand : ViewModelCommand<BackstageMenuViewModel>
    {
        public override void Execute(BackstageMenuViewModel contextViewModel, object contextView)
        {
            contextViewModel.ActiveMenu = contextViewModel.PersonalMenu;
        }
    }
}
