/*
 * Switches the backstage menu to its system menu by assigning SystemMenu to ActiveMenu. The
 * command needs only read access and sits at position 700.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class BackstageMenuViewShowSystemMenuViewCommand : ViewModelCommand<BackstageMenuViewModel>
    {
        public override void Execute(BackstageMenuViewModel contextViewModel, object contextView)
        {
            contextViewModel.ActiveMenu = contextViewModel.SystemMenu;
        }
    }
}
