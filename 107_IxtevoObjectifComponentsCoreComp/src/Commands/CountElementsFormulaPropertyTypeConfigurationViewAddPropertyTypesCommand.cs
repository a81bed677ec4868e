/*
 * Lets the user add property types to a count-elements formula configuration. It asks the formula
 * property type service which property types fit the configuration, turns them into a
 * name-selection dialog, and copies the chosen ones back into the configuration. QueryDialog
 * caches the service result in a field, and ProcessSelection looks each selected dialog item up in
 * that cache to get its enum values, so ProcessSelection depends on QueryDialog having run first
 * on the same instance. Execute and CanExecute both refuse to proceed while the configuration has
 * no stereo types.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands {
#pragma warning disable IDE1006, CS1591
    /// <summary>
    /// Generated command class from the class CountElementsFormulaPropertyTypeConfigurationView for the transfrom property PropertyTypesSelectionToPropertyTypes.
    /// </summary>
    [RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(300)]
    [RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public partial class CountElementsFormulaPropertyTypeConfigurationViewAddPropertyTypesCommand : RiaFramework.RiaViewModel.Commands.SelectFromDialogAndProcessCmd<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CountElementsFormulaPropertyTypeConfigurationViewModel, SelectEntityNamesDialogModel> {
        /// <summary>
        /// Service result from the last QueryDialog call, read by ProcessSelection to map selected
        /// items back to their full property type data; it stays null if the service returned a
        /// different type.
        /// </summary>
        private CountElementsPropertySelectPropertyTypeViewModel _selectPropertyDialog;

        protected override string ModelServiceId {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyTypeService"; }
        }

        /// <summary>
        /// Operation name paired with ModelServiceId in the ExecuteOperation call in QueryDialog.
        /// </summary>
        protected override string OperationId {
            get { return "QueryFilterPropertyTypesForCountElementsProperty"; }
        }

        /// <summary>
        /// Command interaction implementation.
        /// </summary>
        public override void Execute(global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel, object contextView) {
            // Same condition as CanExecute, repeated so that a direct Execute call with a null or
            // empty stereo type list also does nothing.
            if (contextViewModel.StereoTypes == null || !contextViewModel.StereoTypes.Any()) {
                return;
            }

            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Modify automatically generated command to first query for available property types and build the selection dialog with these data.
        /// </summary>
        public override SelectEntityNamesDialogModel QueryDialog(CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel) {

            // The configuration is passed both as context and as input; the as cast turns an
            // unexpected result type into null instead of an exception.
            _selectPropertyDialog = RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, Enumerable.Empty<RiaFramework.RiaViewModel.ViewModel>(), false) as CountElementsPropertySelectPropertyTypeViewModel;
            // No dialog is built, and the null field also makes a later ProcessSelection add
            // nothing.
            if (_selectPropertyDialog == null) { return null;}

            var selectEntityNamesDialog = new SelectEntityNamesDialogModel();
            selectEntityNamesDialog.InitNew(contextViewModel.EntityId);
            selectEntityNamesDialog.DialogTitleLocalizationKey = "CountElementsFormulaDialog_SelectPropertyTypes";

            // One entity-name item per queried property type, carrying its entity id and name;
            // ProcessSelection uses that id to find the property type again.
            foreach (var selectPropeprtyType in _selectPropertyDialog.PropertyTypes) {
                var item = selectEntityNamesDialog.CreateItemInEntityNames(true);
                item.Init(selectPropeprtyType.EntityId, ownerEntityId: null, parentViewModel: selectEntityNamesDialog);
                item.Name = selectPropeprtyType.Name;
            }

            return selectEntityNamesDialog;
        }

        /// <summary>
        /// Modify automatically generated command to require at least one stereo type.
        /// </summary>
        public override bool CanExecute(CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel) {
            // Adds the non-empty stereo type requirement on top of the base condition.
            return base.CanExecute(contextViewModel) && contextViewModel.StereoTypes != null && contextViewModel.StereoTypes.Any();
        }

        public override IEnumerable<RiaFramework.RiaViewModel.ViewModel> ProcessSelection(CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel, SelectEntityNamesDialogModel dialogModel) {

            // Without the cached query result, selections cannot be resolved to property types, so
            // nothing is added.
            if (_selectPropertyDialog == null) { return null; }

            foreach (var entityViewModel in dialogModel.GetSelectedChildren(true).OfType<EntityNameViewModel>()) {

                // Matching ignores the version part of the entity id, so an item still finds its
                // source if only the version differs.
                var selectPropertyType = _selectPropertyDialog.PropertyTypes.FirstOrDefault(p => p.EntityId.EqualsIgnoreVersion(entityViewModel.EntityId));
                // Items with no matching property type are skipped, and so are names already
                // listed: if "Priority" is present, selecting it again adds nothing.
                if (selectPropertyType != null && !contextViewModel.PropertyTypes.Any(p => p.Name == entityViewModel.Name)) {
                    var propertyType = contextViewModel.CreateItemInPropertyTypes(true);
                    propertyType.Name = selectPropertyType.Name;
                    // A new entry starts with no selected values and offers the enum values of the
                    // queried property type as its choices.
                    propertyType.SelectedValues = new List<string>();
                    propertyType.AvailableValues = selectPropertyType.EnumPropertyValues;
                }
            }

            return null;
        }
    }
#pragma warning restore IDE1006, CS1591
}
