/*
 * Deletes a VariationConfigurationViewModel, with IsConfirmEnabled off, by removing it from its
 * parent's ConsumedVariations.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(400)]
    [IsSessionContextIndependent]
    public class VariationConfigurationViewDeleteCommand : DeleteViewCmd<VariationConfigurationViewModel>
    {
        public override bool IsConfirmEnabled => false;

        /// <summary>
        /// The parent must be an ElementVariationConfigurationViewModel; otherwise the cast throws
        /// an InvalidCastException.
        /// </summary>
        public override void DeleteViewModel(VariationConfigurationViewModel contextViewModel, bool executeAsync)
        {
            ((ElementVariationConfigurationViewModel)contextViewModel.ParentViewModel).RemoveItemFromConsumedVariations(contextViewModel);
        }
    }
}
