/*
 * Lets the user pick elements to add to an element group. It builds a browser dialog through the
 * browser service, shows it, and passes the chosen elements to the replication service's
 * CheckNewReferencesForElementGroup operation for the group. Execute runs QueryDialog, ShowDialog
 * and ProcessSelection in that order, and always ends by removing the dialog model from the view
 * model factory. The group is always resolved from DevianceContextEntityId rather than from the
 * passed view model. SaveSettings stores the first picked element under the same key that the
 * browser input model is given to preload from.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(1200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ElementGroupCommandsAddElementGroupItemCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Key shared by GetInputViewModel, which hands it to the browser as
        /// EntityToPreloadSettingKey, and SaveSettings, which stores the first selected element
        /// under it.
        /// </summary>
        private const string SETTING_KEY = "ElementGroupDialogAddElementGroupItemSetting";
        private const string ReplicationModelServiceId = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService";
        private const string NewElementOperationId = "CheckNewReferencesForElementGroup";

        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        private const string OperationId = "QueryBrowserForSelectElementGroupItems";

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // A null dialog means no ElementGroupViewModel was found for DevianceContextEntityId;
            // nothing was created, so there is nothing to dispose.
            SelectElementGroupItemsDialogModel dialogModel = this.QueryDialog(contextViewModel);
            if (dialogModel == null) return;

            try
            {
                // The selection is processed only when ShowDialog returns true; on any other
                // outcome the dialog is still disposed in the finally block.
                if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
                    this.ProcessSelection(contextViewModel, dialogModel);
            }
            finally
            {
                this.OnDisposeDialog(dialogModel);
            }
        }

        /// <summary>
        /// Wraps the single browser input model in a sequence, the form in which it is passed to
        /// ExecuteOperation.
        /// </summary>
        IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            yield return GetInputViewModel(contextViewModel);
        }

        public void OnDisposeDialog(SelectElementGroupItemsDialogModel dialogModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

        public SelectElementGroupItemsDialogModel QueryDialog(ViewModel contextViewModel)
        {
            // The group comes from DevianceContextEntityId, not from contextViewModel, so the same
            // group feeds the input model, the filters and the dialog.
            var contextEntity = ViewModelService.QueryViewModel<ElementGroupViewModel>(DevianceContextEntityId);
            if (contextEntity == null) return null;

            var inputViewModels = GetInputViewModels(contextEntity);
            var filters = this.GetFilters(contextEntity);
            var selection = Enumerable.Empty<ViewModel>();
            // The browser operation receives the group, the preload input model, the four filters
            // and an empty initial selection; its result is cast directly, so any other return
            // type throws InvalidCastException.
            var dialogModel = (SelectElementGroupItemsDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextEntity, inputViewModels, filters, selection, false);

            try
            {
                this.SetupDialog(contextEntity, dialogModel);
                return dialogModel;
            }
            catch
            {
                // If setup fails the caller never gets the dialog, so it is removed from the
                // factory here before the exception is rethrown.
                OnDisposeDialog(dialogModel);
                throw;
            }
        }

        void SetupDialog(ViewModel contextViewModel, SelectElementGroupItemsDialogModel dialogModel)
        {
            // The browser tree is expanded to that entity's children only when the browser
            // reported an entity to preload.
            if (dialogModel.PreloadedEntityId != null)
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
        }

        public IEnumerable<ViewModel> ProcessSelection(ViewModel contextViewModel, SelectElementGroupItemsDialogModel dialogModel)
        {
            // Returns an empty sequence when the group cannot be found and null when nothing was
            // selected; Execute ignores the returned value.
            var contextEntity = ViewModelService.QueryViewModel<ElementGroupViewModel>(DevianceContextEntityId);
            if (contextEntity == null) return Enumerable.Empty<ViewModel>();

            if (!dialogModel.SelectedElements.Any())
                return null;

            // Materialised once so the same list goes to the replication operation and to
            // SaveSettings.
            var selectedViewModels = dialogModel.SelectedElements.ToList();

            try
            {
                // The operation receives the group, the selected elements and an empty list; a
                // rejected selection comes back as an exception whose message carries the prefix
                // checked below.
                ViewModelService.ExecuteOperation(ReplicationModelServiceId, NewElementOperationId, contextEntity, selectedViewModels, new List<ViewModel>(), false);
            }
            catch (Exception exc)
            {
                // Example: the prefix followed by " Pump1,Valve2" becomes ["Pump1", "Valve2"];
                // Trim acts on the whole remainder, so spaces after commas stay on the names.
                // Other exceptions are rethrown, while this one is shown to the user and execution
                // continues to SaveSettings.
                if (exc.Message.StartsWith("_MESSAGE_|ElementGroup_Exception_SelectedElementsDoNotSatisfyCriteria|"))
                {
                    ShowInvalidSelectionMessageBox(
                        exc.Message.Substring("_MESSAGE_|ElementGroup_Exception_SelectedElementsDoNotSatisfyCriteria|".Length)
                            .Trim()
                            .Split(','));
                }
                else
                {
                    throw;
                }
            }

            // Runs after an accepted selection and after a rejected one alike; only the first
            // selected element is stored.
            SaveSettings(selectedViewModels.FirstOrDefault());
            return Enumerable.Empty<ViewModel>();
        }

        /// <summary>
        /// Lists at most three names, joined by "', '" and closed with a quote or "', …". Example:
        /// A, B, C, D gives "A', 'B', 'C', …" and A, B gives "A', 'B'".
        /// </summary>
        static void ShowInvalidSelectionMessageBox(IEnumerable<string> invalidElementNames)
        {
            invalidElementNames = invalidElementNames.ToList();


                string elementNameList;
                if (invalidElementNames.Count() > 3)
                {
                    elementNameList = String.Join("', '", invalidElementNames.Take(3));
                    elementNameList += "', …";
                }
                else
                {
                    elementNameList = String.Join("', '", invalidElementNames);
                    elementNameList += "'";
                }

                ViewModelService.ViewService.ShowErrorMessageBox(
                    string.Format(
                        LocalizationService.Localize(
                            "ElementGroup_AddElements_SelectedElementsDoNotSatisfyCriteriaMsgBoxContent"),
                        elementNameList),
                    LocalizationService.Localize(
                        "ElementGroup_AddElements_SelectedElementsDoNotSatisfyCriteriaMsgBoxCaption"));
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // An element without a parent view model is not saved.
            if (selectedViewModel == null || selectedViewModel.ParentViewModel == null)
                return;

            SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
        }

        private ViewModel GetInputViewModel(ViewModel contextViewModel)
        {
            // Input model for the browser: it preloads the group's owner entity, names the
            // settings key to preload from and asks for that entity's children to be loaded.
            var inputViewModel = new QueryBrowserInfoModel();
            inputViewModel.InitNew();
            inputViewModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            inputViewModel.EntityToPreloadSettingKey = SETTING_KEY;
            inputViewModel.LoadPreloadedEntityChildren = true;

            return inputViewModel;
        }

        private IEnumerable<Filter> GetFilters(ViewModel contextViewModel)
        {
            // Keeps IElement entries for which AnyElementInHierarchySatisfiesElementGroupCriteria
            // holds for this group, whose id is sent as its XML text.
            var elementFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition =
                    new PredicateCondition
                    {
                        PredicateType = "AnyElementInHierarchySatisfiesElementGroupCriteria",
                        Param = contextViewModel.EntityId.ToXmlElement().ToString()
                    }
            };

            // Collects the target ids of the group's current items plus the group's own id.
            // Example: items targeting a and b in group g give idString "a|b|g" and
            // combinedTopIdString "*?a|b|g".
            var bottomIdList = new List<string>();
            if (contextViewModel is ElementGroupViewModel)
                bottomIdList = ((ElementGroupViewModel)contextViewModel).GroupItems.Select(view => view.GroupItemTargetId.Id).ToList();

            // A group without an Id adds nothing here, so with no items idString is empty.
            if (contextViewModel.Id != null)
                bottomIdList.Add(contextViewModel.Id);

            var idString = String.Join("|", bottomIdList);
            var combinedTopIdString = String.Format("{0}?{1}", "*", idString);

            // Negated ElementChildrenContainsAllIdsIn over the Packages collection of IPackage
            // entries, using the "*?"-prefixed id list built above.
            var removeCircularPackageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition
                {
                    Param = combinedTopIdString,
                    PredicateType = "ElementChildrenContainsAllIdsIn",
                    Negate = true
                }
            };

            // Both sub-conditions are negated and joined with AND, so an element passes only when
            // neither ElementHasIdIn for idString nor IsOfType DocumentTemplateComposition holds.
            var removeCircularElementCondition = new CombinedCondition();
            removeCircularElementCondition.AddSubCondition(
                new PredicateCondition
                {
                    Param = idString,
                    PredicateType = "ElementHasIdIn",
                    Negate = true
                });
            removeCircularElementCondition.AddSubCondition(
                new PredicateCondition
                {
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplateComposition",
                    PredicateType = "IsOfType",
                    CombinationOperatorToPreviousCondition = Operator.AND,
                    Negate = true
                });

            var removeCircularElementFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = removeCircularElementCondition
            };

            // Negated IsOfType applied to ElementGroupItem entries themselves.
            var notThisFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroupItem",
                CollectionName = "*",
                Condition =
                    new PredicateCondition
                    {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroupItem",
                        Negate = true
                    }
            };

            return new List<Filter> { elementFilter, removeCircularPackageFilter, removeCircularElementFilter, notThisFilter };
        }
    }
}
