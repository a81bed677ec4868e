/*
 * Deletes a VariationAssetViewModel, with IsConfirmEnabled off, by removing it from its parent's
 * AssignedVariations.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(300)]
    [IsSessionContextIndependent]
    public class VariationAssetViewDeleteCommand : DeleteViewCmd<VariationAssetViewModel>
    {
        public override bool IsConfirmEnabled => false;

        /// <summary>
        /// The parent must be an ElementVariationViewModel; otherwise the cast throws an
        /// InvalidCastException.
        /// </summary>
        public override void DeleteViewModel(VariationAssetViewModel contextViewModel, bool executeAsync)
        {
            ((ElementVariationViewModel)contextViewModel.ParentViewModel).RemoveItemFromAssignedVariations(contextViewModel);
        }
    }
}
