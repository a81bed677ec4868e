/*
 * Lets the user assign variations to a target-and-stereo-type selection dialog by picking them in
 * an element browser. GetInputViewModel builds a browser query that starts at the owner entity and
 * at a remembered entity stored under a key derived from the top-most view model's type.
 * GetFilters limits the browser to packages, variation points and variations, and excludes what is
 * already assigned. QueryDialog runs the browser operation on a simple element view model of the
 * entity, after which SetupDialog expands the preloaded entry and accepts only variation view
 * models. ProcessSelection copies each chosen variation's id and names by reflection, updates the
 * context, and saves the first chosen variation under the same key that GetInputViewModel passes
 * as EntityToPreloadSettingKey.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands {
#pragma warning disable IDE1006, CS1591
    /// <summary>
    /// Generated command class from the class SelectTargetAndStereoTypeDialog for the function AssignVariationFunction.
    /// </summary>
    [RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(2400)]
    [RiaFramework.RiaViewModel.Commands.IsSessionContextIndependentAttribute]
    [RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public partial class SelectTargetAndStereoTypeDialogAssignVariationCommand : RiaFramework.RiaViewModel.Commands.SelectFromDialogAndProcessCmd<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SelectTargetAndStereoTypeDialogModel, SelectElementsDialogModel> {
        protected override string ModelServiceId {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId {
            // Operation name paired with ModelServiceId in the ExecuteOperation call in
            // QueryDialog.
            get { return "QueryBrowserForSelectElements"; }
        }

        /// <summary>
        /// Access information:
        /// class=SelectTargetAndStereoTypeDialogModel
        /// function=AssignVariationFunction
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(SelectTargetAndStereoTypeDialogModel contextViewModel, SelectElementsDialogModel dialogModel) {

            // With an empty selection nothing is added, UpdateVariations is not called and no
            // setting is saved.
            if (dialogModel.SelectedElements.Count() < 1) {
                return null;
            }

            // Variations are recognized by comparing the runtime type's full name as a string, and
            // every other selected element is ignored; the query is lazy and is evaluated again by
            // FirstOrDefault below.
            IEnumerable<ViewModel> selectedVariationViewModel = dialogModel.SelectedElements.Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.VariationComponent.VariationViewModels.VariationViewModel");
            foreach (ViewModel selectedViewModel in selectedVariationViewModel)
            {
                SelectTargetDialogVariationViewModel variation = contextViewModel.CreateItemInVariations(true);
                variation.VariationId = selectedViewModel.EntityId;
                // The name is read by reflection, so a selected object without a Name property, or
                // with a null Name, makes this line throw.
                variation.Name = selectedViewModel.GetType().GetProperty("Name").GetValue(selectedViewModel, null).ToString();

                // The variation point name comes from the parent view model's Name, so this
                // requires the selected variation to have a parent.
                variation.VariationPointName = selectedViewModel.ParentViewModel.GetType().GetProperty("Name").GetValue(selectedViewModel.ParentViewModel, null).ToString();
                variation.StereoTypeName = selectedViewModel.GetType().GetProperty("StereoTypeName").GetValue(selectedViewModel, null).ToString();
            }

            // Called once, after all variations have been added.
            contextViewModel.UpdateVariations();

            // If only packages or variation points were selected, FirstOrDefault returns null;
            // nothing is added and SaveSettings skips the save.
            SaveSettings(selectedVariationViewModel.FirstOrDefault(), SettingKey(contextViewModel));

            return null;
        }

        private string SettingKey(SelectTargetAndStereoTypeDialogModel contextViewModel) {
            // The top-most view model's type name plus a fixed suffix; for example, a type named
            // ProjectViewModel gives "ProjectViewModelAssignVariation". The same key is used for
            // saving and for preloading.
            return contextViewModel.TopMostViewModel.GetType().Name + "AssignVariation";
        }

        private void SaveSettings(ViewModel selectedViewModel, string settingKey) {
            // Saving needs a parent view model as well as the selection itself; otherwise nothing
            // is stored.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null) {
                SelectElementSettingsService.SaveAsync(selectedViewModel, settingKey);
            }
        }

        protected override IEnumerable<Filter> GetFilters(SelectTargetAndStereoTypeDialogModel contextViewModel) {

            // Ids of the variations already assigned; for example, ids a and b give the preload
            // parameter "a|b" and the variation parameter "Variation?a|b".
            List<string> variationIds = contextViewModel.Variations.Select(view => view.VariationId.Id).ToList();
            string variationPreloadParam = string.Join("|", variationIds);
            string variationParam = "Variation" + "?" + variationPreloadParam;

            // Packages are kept when the AnyElementInHierarchyHasStereotype predicate holds for
            // "Variation" and the negated ElementChildrenContainsAllIdsIn predicate holds for the
            // assigned ids.
            var packageCondition = new CombinedCondition();
            packageCondition.AddSubCondition(new PredicateCondition {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "Variation"
            });
            packageCondition.AddSubCondition(new PredicateCondition {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = variationParam,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });
            var packageFilter = new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", CollectionName = "Packages", Condition = packageCondition };
            
            // Element types are chained as IPackage OR VariationPoint OR Variation, followed by a
            // negated ElementHasIdIn on the assigned ids joined with AND, each condition linked to
            // the previous one by its operator.
            var validElementCondition = new CombinedCondition();
            validElementCondition.AddSubCondition(new PredicateCondition {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            validElementCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.VariationPoint",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            validElementCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Variation",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            validElementCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                Param = variationPreloadParam,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });
            var validFilter = new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*", Condition = validElementCondition };
            // Both filters are returned, the element filter first and the package filter second.
            return new[] { validFilter, packageFilter };
        }

        protected override void SetupDialog(SelectTargetAndStereoTypeDialogModel contextViewModel, SelectElementsDialogModel dialogModel) {

            // The browser is expanded only when the query produced a preloaded entity.
            if (dialogModel.PreloadedEntityId != null) {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }
            // Only this type is accepted as a valid choice; it is the same full type name that
            // ProcessSelection filters on.
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.VariationComponent.VariationViewModels.VariationViewModel");
        }

        protected override ViewModel GetInputViewModel(SelectTargetAndStereoTypeDialogModel contextViewModel) {
            var inputModel = new QueryBrowserInfoModel();
            inputModel.InitNew();
            // The browser starts at the owner entity and loads its children. The setting key lets
            // the query prefer the entity saved by the last assignment.
            inputModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            inputModel.EntityToPreloadSettingKey = SettingKey(contextViewModel);
            inputModel.LoadPreloadedEntityChildren = true;
            return inputModel;
        }

        /// <summary>
        /// Command interaction implementation.
        /// </summary>
        public override void Execute(global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SelectTargetAndStereoTypeDialogModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Overridden to query the dialog with a simple element view model of the context entity.
        /// </summary>
        public override SelectElementsDialogModel QueryDialog(SelectTargetAndStereoTypeDialogModel contextViewModel) {
            IEnumerable<ViewModel> inputViewmodels = GetInputViewModels(contextViewModel);
            IEnumerable<Filter> filters = GetFilters(contextViewModel);
            IEnumerable<ViewModel> refreshViewmodels = GetViewModelsToRefresh(contextViewModel);

            SimpleElementViewModel viewModelToSelectionDialog = new SimpleElementViewModel();
            // Uses the dialog's own entity id, falling back to the owner entity id when that is
            // null.
            viewModelToSelectionDialog.Init((contextViewModel.EntityId ?? contextViewModel.OwnerEntityId), null);

            // A direct cast, so an unexpected result type throws InvalidCastException instead of
            // yielding null.
            SelectElementsDialogModel selectElementmodel = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, viewModelToSelectionDialog, inputViewmodels, filters, refreshViewmodels, false);

            // If SetupDialog throws, the dialog is disposed through OnDisposeDialog and the
            // exception is rethrown, so a half-prepared dialog is never returned.
            try {
                SetupDialog(contextViewModel, selectElementmodel);

                return selectElementmodel;
            }
            catch {
                OnDisposeDialog(selectElementmodel);
                throw;
            }
        }
    }
#pragma warning restore IDE1006, CS1591
}
