/*
 * Removes one included functional scope from the configuration window that owns it by asking the
 * composition entry's parent view model to drop it. When the parent is not a
 * FunctionalScopeConfigurationWindowModel, the command does nothing.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FunctionalScopeCompositionViewRemoveCommand : ViewModelCommand<FunctionalScopeCompositionViewModel>
    {
        public override void Execute( FunctionalScopeCompositionViewModel contextViewModel, object contextView )
        {
            var config = contextViewModel.ParentViewModel as FunctionalScopeConfigurationWindowModel;
            if (config == null)
            {
                return;
            }
            config.RemoveItemFromIncludedFunctionalScopes(contextViewModel);
        }
    }
}
