/*
 * Lets the user pick variations in a browser dialog and adds each one as an assigned-variation
 * entry on an ElementVariationViewModel. QueryDialog wraps the context's entity id in a
 * SimpleElementViewModel and runs the browser service operation with the input model, filters and
 * refresh list from the overrides below. It then configures the returned dialog. ProcessSelection
 * creates VariationAssetViewModel items from the accepted picks and stores the first pick under
 * the key from SettingKey, which GetInputViewModel also hands to the browser.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(200)]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ElementVariationViewAssignVariationCommand : SelectFromDialogAndProcessCmd<ElementVariationViewModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// The key is the runtime type name of the top-most view model plus a fixed suffix, so each
        /// top-level view keeps a separate entry. For example, FooView gives
        /// FooViewAddElementVariationSetting, which differs from the configuration command's key.
        /// </summary>
        private string SettingKey(ElementVariationViewModel contextViewModel)
        {
            return contextViewModel.TopMostViewModel.GetType().Name + "AddElementVariationSetting";
        }

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectElements";

        public override SelectElementsDialogModel QueryDialog(ElementVariationViewModel contextViewModel)
        {
            // Create the parameters needed
            IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
            IEnumerable<Filter> filters = GetFilters(contextViewModel);
            IEnumerable<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

            // The first operation argument is a new SimpleElementViewModel initialised with the
            // context's EntityId, or with OwnerEntityId when EntityId is null. The context view
            // model itself is not passed to the operation.
            var activeViewModel = new SimpleElementViewModel();
            activeViewModel.Init(contextViewModel.EntityId ?? contextViewModel.OwnerEntityId);

            // Execute the operation to query the dialog
            SelectElementsDialogModel queriedDialog = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(ModelServiceId,
               OperationId, activeViewModel, inputViewModels, filters, viewModelsToRefresh);

            // If SetupDialog fails, the dialog from the service is disposed and the exception is
            // rethrown, so the caller never receives a partly configured dialog.
            try
            {
                // Setup the dialog properties
                SetupDialog(contextViewModel, queriedDialog);
                return queriedDialog;
            }
            catch
            {
                OnDisposeDialog(queriedDialog);
                throw;
            }
        }

        /// <summary>
        /// The picker preloads the context's owner entity with its children and receives the
        /// setting key that SaveSettings uses.
        /// </summary>
        protected override ViewModel GetInputViewModel(ElementVariationViewModel contextViewModel)
        {
            // Create the input viewmodel for the service operation
            // The input what will be displayed in the picker
            var inputViewModel = new QueryBrowserInfoModel();
            inputViewModel.InitNew();

            //Unit of compilation
            inputViewModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            inputViewModel.EntityToPreloadSettingKey = SettingKey(contextViewModel);
            inputViewModel.LoadPreloadedEntityChildren = true;

            return inputViewModel;
        }

        protected override IEnumerable<Filter> GetFilters(ElementVariationViewModel contextViewModel)
        {
            //Filter by existing child
            List<string> existingVariationId = contextViewModel.AssignedVariations.Select(view => view.VariationId.Id).ToList();
            // The ids of AssignedVariations are joined with a pipe. For example, ids x, y and z
            // give x|y|z and the parameter Variation?x|y|z below. With no assignments, these are
            // an empty string and Variation?.
            string idsToFilterOut = string.Join("|", existingVariationId);

            //Contextual filters
            string filter = $"{@"Variation"}?{idsToFilterOut}";
            //First contextual filter: packages
            Filter contextFilterNodeLikePackage = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
            };
            // For package nodes, the hierarchy check for the Variation stereotype is joined by AND
            // with a negated ElementChildrenContainsAllIdsIn check on that parameter.
            CombinedCondition combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "Variation"
            });
            combinedCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = filter,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });
            contextFilterNodeLikePackage.Condition = combinedCondition;

            Filter contextFilterNodeLikeOther = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };
            // For all other collections, a node of type IPackage, VariationPoint or Variation
            // (joined by OR) is combined by AND with a negated ElementHasIdIn on the plain id
            // list. This filter comes before the package filter in the returned array.
            CombinedCondition combinedCondition1 = new CombinedCondition();
            combinedCondition1.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            combinedCondition1.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.VariationPoint",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            combinedCondition1.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Variation",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            combinedCondition1.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                Param = $"{idsToFilterOut}",
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });
            contextFilterNodeLikeOther.Condition = combinedCondition1;

            // Create an array with the filter objects
            return new[] { contextFilterNodeLikeOther, contextFilterNodeLikePackage };
        }

        /// <summary>
        /// Expands the browser to the preloaded entity if the dialog has one. Only
        /// VariationViewModel, identified by its full type name, is registered as a valid pick.
        /// </summary>
        protected override void SetupDialog(ElementVariationViewModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }

            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.VariationComponent.VariationViewModels.VariationViewModel");
        }

        /// <summary>
        /// Always returns null. An empty selection returns before any entry is created or any
        /// setting is saved.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(ElementVariationViewModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            if (dialogModel.SelectedElements.Count() < 1)
            {
                return null;
            }

            // Select only variations
            IEnumerable<ViewModel> variations = dialogModel.SelectedElements.Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.VariationComponent.VariationViewModels.VariationViewModel");

            // For each selected viewmodel, instatiate a new ViewModel and add it to the view
            foreach (ViewModel selectedViewModel in variations)
            {
                // Only picks whose runtime type full name equals VariationViewModel exactly reach
                // this loop. Each new assigned entry gets the pick's entity id plus the Name of
                // the pick and of its parent, both read by reflection, so both must have a
                // non-null Name property. UpdateAssignedVariations follows every addition.
                VariationAssetViewModel viewModel = contextViewModel.CreateItemInAssignedVariations(true);
                viewModel.VariationId = selectedViewModel.EntityId;
                viewModel.SetVariationName(selectedViewModel.GetType().GetProperty("Name").GetValue(selectedViewModel, null).ToString());
                viewModel.VariationPointName = selectedViewModel.ParentViewModel.GetType().GetProperty("Name").GetValue(selectedViewModel.ParentViewModel, null).ToString();
                contextViewModel.UpdateAssignedVariations();
            }

            // FirstOrDefault re-runs the lazy type filter. If no pick was a variation, it yields
            // null and SaveSettings does nothing.
            SaveSettings(variations.FirstOrDefault(), SettingKey(contextViewModel));
            return null;
        }

        /// <summary>
        /// Writes the setting only for a non-null pick that has a parent view model.
        /// </summary>
        private void SaveSettings(ViewModel selectedViewModel, string settingKey)
        {
            if (selectedViewModel is not null && selectedViewModel.ParentViewModel is not null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, settingKey);
            }
        }
    }
}
