/*
 * Lets the user add state names to a count-elements formula configuration. QueryDialog asks the
 * formula property type service for the available states, expects a ready-made entity-name dialog,
 * and only sets its title. ProcessSelection then copies each chosen name into the configuration's
 * States list unless a state with that name is already there. Execute and CanExecute both block
 * the command while the configuration has no stereo types.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands {
#pragma warning disable IDE1006, CS1591
    /// <summary>
    /// Generated command class from the class CountElementsFormulaPropertyTypeConfigurationView for the transfrom property StatesSelectionToStateNames.
    /// </summary>
    [RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(200)]
    [RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public partial class CountElementsFormulaPropertyTypeConfigurationViewAddStatesCommand : RiaFramework.RiaViewModel.Commands.SelectFromDialogAndProcessCmd<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CountElementsFormulaPropertyTypeConfigurationViewModel, SelectEntityNamesDialogModel> {
        protected override string ModelServiceId {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyTypeService"; }
        }

        protected override string OperationId {
            // Operation name paired with ModelServiceId in the ExecuteOperation call in
            // QueryDialog.
            get { return "QueryAvailableStatesForCountElementsProperty"; }
        }

        /// <summary>
        /// Access information:
        /// class=CountElementsFormulaPropertyTypeConfigurationViewModel
        /// function=AddStatesFunction
        ///  .
        /// </summary>
        public override IEnumerable<RiaFramework.RiaViewModel.ViewModel> ProcessSelection(global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel, SelectEntityNamesDialogModel dialogModel) {

            // Only EntityNameViewModel entries among the selected children are taken; other
            // selected types are ignored.
            foreach (EntityNameViewModel selectedState in dialogModel.GetSelectedChildren(true).OfType<EntityNameViewModel>()) {
                // The duplicate check is an exact string comparison, so "Open" and "open" would
                // both be added, while a second "Open" would not.
                if (!contextViewModel.States.Any(s => s.Name == selectedState.Name)) {
                    CountElementsConfigurationStateViewModel state = contextViewModel.CreateItemInStates(localInitialization: true);
                    state.Name = selectedState.Name;
                }
            }

            return null;
        }

        /// <summary>
        /// Command interaction implementation.
        /// </summary>
        public override void Execute(global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel, object contextView) {
            // Same condition as CanExecute, repeated so that a direct Execute call does nothing
            // without stereo types.
            if (contextViewModel.StereoTypes == null || !contextViewModel.StereoTypes.Any()) {
                return;
            }

            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Modify automatically generated command.
        /// </summary>
        public override SelectEntityNamesDialogModel QueryDialog(CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel) {
            // The as cast yields null for any other result type; the method then returns null and
            // sets no title.
            var dialogModel = RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, Enumerable.Empty<RiaFramework.RiaViewModel.ViewModel>(), false) as SelectEntityNamesDialogModel;
            if (dialogModel != null) {
                dialogModel.DialogTitleLocalizationKey = "CountElementsFormulaDialog_SelectStates";
            }
            return dialogModel;
        }

        /// <summary>
        /// Modify automatically generated command.
        /// </summary>
        public override bool CanExecute(global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel) {
            // Adds the non-empty stereo type requirement on top of the base condition.
            return base.CanExecute(contextViewModel) && contextViewModel.StereoTypes != null && contextViewModel.StereoTypes.Any();
        }
    }
#pragma warning restore IDE1006, CS1591
}
