using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands {
#pragma warning disable IDE1006, CS1591
    /// <summary>
    /// Generated command class from the class SelectTargetDialogVariationView for the delete property Variation.
    /// </summary>
    [CommandPositionAttribute(400)]
    public partial class SelectTargetDialogVariationViewDeleteVariationCommand : DeleteViewCmd<SelectTargetDialogVariationViewModel> {

        /// <summary>
        /// Access information:
        /// class=SelectTargetDialogVariationViewModel
        /// property=Variation
        ///  .
        /// </summary>
        public override void Execute(global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SelectTargetDialogVariationViewModel contextViewModel, object contextView) {
            ((SelectTargetAndStereoTypeDialogModel)contextViewModel.ParentViewModel).RemoveItemFromVariations(contextViewModel);
        }
    }
#pragma warning restore IDE1006, CS1591
}
