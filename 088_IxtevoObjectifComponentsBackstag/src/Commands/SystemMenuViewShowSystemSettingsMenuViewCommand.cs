/*
 * Switches the backstage menu to the system settings submenu. The system menu's parent is cast to
 * BackstageMenuViewModel, so the cast throws if the parent is of another type.
 */
using JetBrains.Annotations;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SystemMenuViewShowSystemSettingsMenuViewCommand : ViewModelCommand<SystemMenuViewModel>
    {
        public override void Execute([NotNull] SystemMenuViewModel contextViewModel, object contextView)
        {
           ((BackstageMenuViewModel)contextViewModel.ParentViewModel).ActiveMenu = contextViewModel.SystemSettingsMenu;
        }
    }
}
