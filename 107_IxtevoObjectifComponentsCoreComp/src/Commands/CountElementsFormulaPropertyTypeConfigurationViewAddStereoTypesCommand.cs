/*
 * Lets the user add stereo types to a count-elements formula configuration, picked from a dialog
 * that the browser service builds. ProcessSelection adds each selected stereo type whose name is
 * not yet listed, marks it as hierarchical, and then sorts the list. Unlike the commands for
 * states and property types, this one has no guard on existing stereo types, so it stays available
 * while that list is empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands {
#pragma warning disable IDE1006, CS1591
    /// <summary>
    /// Generated command class from the class CountElementsFormulaPropertyTypeConfigurationView for the transfrom property StereoTypesSelectionToStereoTypes.
    /// </summary>
    [RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(100)]
    [RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public partial class CountElementsFormulaPropertyTypeConfigurationViewAddStereoTypesCommand : RiaFramework.RiaViewModel.Commands.SelectFromDialogAndProcessCmd<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CountElementsFormulaPropertyTypeConfigurationViewModel, SelectStereoTypesDialogModel> {
        protected override string ModelServiceId {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId {
            get { return "QueryBrowserForSelectStereoTypes"; }
        }

        /// <summary>
        /// Access information:
        /// class=CountElementsFormulaPropertyTypeConfigurationViewModel
        /// function=AddStereoTypesFunction
        ///  .
        /// </summary>
        public override IEnumerable<RiaFramework.RiaViewModel.ViewModel> ProcessSelection(global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel, SelectStereoTypesDialogModel dialogModel) {

            // Only SystemStereoTypeSimpleViewModel entries among the selected children are taken.
            foreach (SystemStereoTypeSimpleViewModel selectedStereoType in dialogModel.GetSelectedChildren(true).OfType< SystemStereoTypeSimpleViewModel>()) {
                // Names are compared exactly, so a stereo type that is already listed under the
                // same name is skipped.
                if (!contextViewModel.StereoTypes.Any(s => s.Name == selectedStereoType.Name)) {
                    CountElementsConfigurationStereoTypeViewModel stereoType = contextViewModel.CreateItemInStereoTypes(localInitialization: true);
                    stereoType.Name = selectedStereoType.Name;
                    // Newly added stereo types default to hierarchical.
                    stereoType.Hierarchical = true;
                }
            }
            // Sorting runs once after all additions, even when nothing was added.
            contextViewModel.SortStereoTypes();

            return null;
        }

        public override SelectStereoTypesDialogModel QueryDialog(global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel) {
            // The configuration is passed both as context and as input; any result that is not a
            // SelectStereoTypesDialogModel becomes null.
            return RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, Enumerable.Empty<RiaFramework.RiaViewModel.ViewModel>(), false) as SelectStereoTypesDialogModel;
        }

        /// <summary>
        /// Command interaction implementation.
        /// </summary>
        public override void Execute(global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel, object contextView) {
            // Only delegates to the base; unlike the sibling commands, there is no stereo type
            // check here.
            base.Execute(contextViewModel, contextView);
        }
    }
#pragma warning restore IDE1006, CS1591
}
