/*
 * Lets the user pick variations in a browser dialog and adds each one as a consumed-variation
 * entry on an ElementVariationConfigurationViewModel. QueryDialog collects the input model,
 * filters and refresh list from the overrides below, runs the browser service operation and then
 * configures the returned dialog. ProcessSelection turns the accepted picks into
 * VariationConfigurationViewModel items. The first pick is saved under the key from SettingKey,
 * which is the same key GetInputViewModel passes to the browser.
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
    public class ElementVariationConfigurationViewAssignVariationCommand : SelectFromDialogAndProcessCmd<ElementVariationConfigurationViewModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// The key is built from the runtime type name of the top-most view model, so each
        /// top-level view has its own entry. For example, a top-most type named FooView gives
        /// FooViewAddElementVariationConfigurationSetting.
        /// </summary>
        private string SettingKey(ElementVariationConfigurationViewModel contextViewModel)
        {
            return contextViewModel.TopMostViewModel.GetType().Name + "AddElementVariationConfigurationSetting";
        }

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectElements";

        public override SelectElementsDialogModel QueryDialog(ElementVariationConfigurationViewModel contextViewModel)
        {
            // Create the parameters needed
            IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
            IEnumerable<Filter> filters = GetFilters(contextViewModel);
            IEnumerable<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

            // Holds an entity id: the context's own, else its parent's, else the parent's owner.
            // When EntityId is null, the parent view model must be set.
            var activeViewModel = contextViewModel.EntityId ?? contextViewModel.ParentViewModel.EntityId ?? contextViewModel.ParentViewModel.OwnerEntityId;

            // Execute the operation to query the dialog
            SelectElementsDialogModel queriedDialog = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(ModelServiceId,
                OperationId, contextViewModel, activeViewModel, inputViewModels, filters, viewModelsToRefresh);

            // If SetupDialog throws, the dialog already returned by the service is disposed before
            // the exception is rethrown, so a half-configured dialog is never handed back.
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
        /// Asks the browser to preload the context's owner entity together with its children. It
        /// also passes the same setting key that SaveSettings writes under.
        /// </summary>
        protected override ViewModel GetInputViewModel(ElementVariationConfigurationViewModel contextViewModel)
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

        protected override IEnumerable<Filter> GetFilters(ElementVariationConfigurationViewModel contextViewModel)
        {
            //Filter by existing child
            List<string> existingVariationId = contextViewModel.ConsumedVariations.Select(view => view.VariationId.Id).ToList();

            // Consumed variation ids are joined with a pipe. For example, ids a and b give a|b,
            // and the package parameter becomes Variation?a|b. With no consumed variations, these
            // are an empty string and Variation? respectively.
            string idsToFilterOut = string.Join("|", existingVariationId);

            //Contextual filters
            string filter = $"{@"Variation"}?{idsToFilterOut}";
            //First contextual filter: packages
            Filter contextFilterNodeLikePackage = new()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
            };
            // For package nodes, the AnyElementInHierarchyHasStereotype check for Variation is
            // joined by AND with a negated ElementChildrenContainsAllIdsIn check on the parameter
            // built above. Each sub-condition names its operator to the one before it; the first
            // sets none.
            CombinedCondition combinedCondition = new();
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

            Filter contextFilterNodeLikeOther = new()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };
            // For every other collection, three IsOfType checks for IPackage, VariationPoint and
            // Variation are joined by OR. They are then joined by AND with a negated
            // ElementHasIdIn on the bare pipe-joined ids, which have no Variation? prefix. This
            // filter comes first in the returned array.
            CombinedCondition combinedCondition1 = new();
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
        /// Expands the browser at the preloaded entity only when the dialog has one. Only
        /// VariationViewModel, matched by its full type name, is accepted as a pick.
        /// </summary>
        protected override void SetupDialog(ElementVariationConfigurationViewModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }

            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.VariationComponent.VariationViewModels.VariationViewModel");
        }

        /// <summary>
        /// Returns null on every path; the method's effects are the new entries on contextViewModel
        /// and the saved setting. An empty selection exits before either happens.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(ElementVariationConfigurationViewModel contextViewModel, SelectElementsDialogModel dialogModel)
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
                // Only picks whose runtime type full name matches VariationViewModel exactly get
                // here. Each gets a new consumed entry holding its entity id, its Name and its
                // parent's Name, both read by reflection, so the pick and its parent must expose a
                // non-null Name property. UpdateConsumedVariations runs after every added entry.
                VariationConfigurationViewModel viewModel = contextViewModel.CreateItemInConsumedVariations(true);
                viewModel.VariationId = selectedViewModel.EntityId;
                viewModel.SetVariationName(selectedViewModel.GetType().GetProperty("Name").GetValue(selectedViewModel, null).ToString());
                viewModel.VariationPointName = selectedViewModel.ParentViewModel.GetType().GetProperty("Name").GetValue(selectedViewModel.ParentViewModel, null).ToString();
                contextViewModel.UpdateConsumedVariations();
            }

            // variations is a lazy query, so FirstOrDefault runs the type filter again. A
            // selection with no variation gives null, and nothing is saved.
            SaveSettings(variations.FirstOrDefault(), SettingKey(contextViewModel));
            return null;
        }

        /// <summary>
        /// Saves only when a variation was picked and it has a parent view model.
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
