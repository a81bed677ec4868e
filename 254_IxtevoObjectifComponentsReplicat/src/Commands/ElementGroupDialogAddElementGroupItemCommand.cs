/*
 * Lets the user pick elements in a browser dialog and adds each picked element as a new item of
 * the element group being edited. GetInputViewModel and GetFilters shape the browser query named
 * by ModelServiceId and OperationId, SetupDialog prepares the opened dialog, and ProcessSelection
 * turns the chosen elements into group items. The group's criteria are used at every stage: they
 * feed the stereotype filter and the dialog's valid stereotypes, and they drive the check that
 * rejects the whole selection if any element matches none of them. The first selected element is
 * saved under SETTING_KEY, and GetInputViewModel passes that same key to the browser input as the
 * setting to preload from.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

using LocalizationService = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService;

using CoreViewModels = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using BrowserService = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.BrowserService;
using SelectElementSettingsService = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.SelectElementSettingsService;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ElementGroupDialogAddElementGroupItemCommand : SelectFromDialogAndProcessCmd<ElementGroupDialogModel, CoreViewModels.SelectElementGroupItemsDialogModel>
    {
        /// <summary>
        /// Shared by SaveSettings, which stores the last picked element under this key, and
        /// GetInputViewModel, which hands the key to the browser input.
        /// </summary>
        private const string SETTING_KEY = "ElementGroupDialogAddElementGroupItemSetting";

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForSelectElementGroupItems";

        protected override void SetupDialog(ElementGroupDialogModel contextViewModel, CoreViewModels.SelectElementGroupItemsDialogModel dialogModel)
        {
            // Expands the preloaded entity's children only when one is set.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }

            // Each criterion's stereotype name is registered as valid on the dialog; with no
            // criteria no stereotype is added.
            foreach (ElementGroupCriterionViewModel criterion in contextViewModel.ElementGroupCriteria)
            {
                dialogModel.AddValidStereotype(criterion.StereoTypeName);
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(ElementGroupDialogModel contextViewModel, CoreViewModels.SelectElementGroupItemsDialogModel dialogModel)
        {
            // An empty selection returns null, which skips both item creation and SaveSettings.
            if (!dialogModel.SelectedElements.Any())
            {
                return null;
            }
            // Materialized once, so the same snapshot is validated, turned into items and used for
            // the saved setting.
            var selectedElements = dialogModel.SelectedElements.ToList();
            var selectedElementsWithInvalidStereotype = new List<ViewModel>();

            try
            {
                // With no criteria the validation loop is skipped and every element is accepted.
                if (contextViewModel.ElementGroupCriteria.Any())
                {
                    foreach (ViewModel selectedViewModel in selectedElements)
                    {
                        // The selected view models are read by reflection, so each must expose
                        // StereoTypeId, StereoTypeHierarchy, StereoTypeName and Name. A missing
                        // property, a null hierarchy or a null name throws NullReferenceException,
                        // which the catch below absorbs.
                        EntityId selectedStereoTypeId = (EntityId)selectedViewModel.GetType().GetProperty("StereoTypeId").GetValue(selectedViewModel, null);
                        // The hierarchy is a '|'-separated list of stereotype names; for example
                        // "A|B" yields the two names A and B to match against the criteria.
                        string[] selectedStereoTypeHierarchy = ((string)selectedViewModel.GetType().GetProperty("StereoTypeHierarchy").GetValue(selectedViewModel, null)).Split('|');

                        // An element is invalid only if no criterion matches it, either by equal
                        // stereotype id or by the criterion's name appearing in the element's
                        // hierarchy. Matching a single criterion is enough.
                        if (contextViewModel.ElementGroupCriteria.All(criterion => criterion.StereoTypeId != selectedStereoTypeId && !selectedStereoTypeHierarchy.Contains(criterion.StereoTypeName)))
                        {
                            selectedElementsWithInvalidStereotype.Add(selectedViewModel);
                        }
                    }
                }

                // One invalid element rejects the whole selection, so no items are created and no
                // setting is saved.
                if (selectedElementsWithInvalidStereotype.Any())
                {
                    ShowInvalidSelectionMessageBox(selectedElementsWithInvalidStereotype.Select(item => item.GetType().GetProperty("Name").GetValue(item, null).ToString()));
                    return Enumerable.Empty<ViewModel>();
                }

                foreach (ViewModel selectedViewModel in selectedElements)
                {
                    // Each element gets a fresh item whose fields are copied from the selected
                    // view model. GroupItemTargetId points back at the picked entity, and
                    // GetFilters uses it on the next opening to hide elements that are already
                    // assigned.
                    ElementGroupItemViewModel newItemView = contextViewModel.CreateItemInGroupItems(true);
                    newItemView.Name = selectedViewModel.GetType().GetProperty("Name").GetValue(selectedViewModel, null).ToString();
                    newItemView.StereoTypeName = selectedViewModel.GetType().GetProperty("StereoTypeName").GetValue(selectedViewModel, null).ToString();
                    newItemView.StereoTypeId = (EntityId)selectedViewModel.GetType().GetProperty("StereoTypeId").GetValue(selectedViewModel, null);
                    newItemView.GroupItemTargetId = selectedViewModel.EntityId;
                    newItemView.StereoTypeHierarchy = (string)selectedViewModel.GetType().GetProperty("StereoTypeHierarchy").GetValue(selectedViewModel, null);
                }
            }
            catch (System.NullReferenceException)
            {
            }

            // Reached after a successful add or after a NullReferenceException stopped processing.
            // Only the first selected element is saved.
            SaveSettings(selectedElements.FirstOrDefault());
            // Returns an empty sequence rather than the created items.
            return Enumerable.Empty<ViewModel>();
        }

        private static void ShowInvalidSelectionMessageBox(IEnumerable<string> invalidElementNames)
        {
            // Materialized so that the count and the take below do not rerun the caller's
            // reflection query.
            invalidElementNames = invalidElementNames.ToList();
            string invalidElementsList;

            // More than three names shows only the first three followed by an ellipsis. For
            // example, names A to E give "A', 'B', 'C', …". Three or fewer names are all joined,
            // and a closing quote is appended.
            if (invalidElementNames.Count() > 3)
            {
                invalidElementsList = String.Join("', '", invalidElementNames.Take(3));
                invalidElementsList += "', …";
            }
            else
            {
                invalidElementsList = String.Join("', '", invalidElementNames);
                invalidElementsList += "'";
            }


            // The joined list fills the first placeholder of the localized message text.
            ViewModelService.ViewService.ShowErrorMessageBox(
                string.Format(LocalizationService.Localize("ElementGroup_AddElements_SelectedElementsDoNotSatisfyCriteriaMsgBoxContent"), invalidElementsList),
                LocalizationService.Localize("ElementGroup_AddElements_SelectedElementsDoNotSatisfyCriteriaMsgBoxCaption")
                );
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Skipped when there is no element or when the element has no parent view model.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }

        protected override ViewModel GetInputViewModel(ElementGroupDialogModel contextViewModel)
        {
            // The browser starts at the group's owner entity with its children loaded, and it
            // receives SETTING_KEY as the setting from which an entity to preload is read.
            var inputViewModel = new CoreViewModels.QueryBrowserInfoModel();
            inputViewModel.InitNew(null);

            inputViewModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            inputViewModel.EntityToPreloadSettingKey = SETTING_KEY;
            inputViewModel.LoadPreloadedEntityChildren = true;

            return inputViewModel;
        }

        /// <summary>
        /// Builds four filters from their predicates: elements whose hierarchy has a stereotype
        /// among the criteria; packages negated on ElementChildrenContainsAllIdsIn; elements that
        /// are neither excluded ids nor document template compositions; and no ElementGroupItem
        /// entities.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(ElementGroupDialogModel contextViewModel)
        {
            var groupCriteria = new List<string>();
            foreach (ElementGroupCriterionViewModel stereotypeItem in contextViewModel.ElementGroupCriteria)
            {
                groupCriteria.Add(stereotypeItem.StereoTypeName);
            }

            // Criterion names are comma-joined; for example, criteria A and B give the Param
            // "A,B". With no criteria the Param is empty.
            var groupCriteriaFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                    Param = string.Join(",", groupCriteria)
                }
            };

            // Remove current element group and all assigned group items
            var elementIds = contextViewModel.GroupItems.Select(view => view.GroupItemTargetId.Id).ToList();
            // A group with no Id yet contributes only its assigned items' target ids.
            if (contextViewModel.Id != null)
            {
                elementIds.Add(contextViewModel.Id);
            }
            // Ids are '|'-joined; for example, targets a and b plus group g give "a|b|g".
            var idsToRemove = string.Join("|", elementIds);
            // The package predicate gets the same ids prefixed by "*?", for example "*?a|b|g".
            var referenceParamToRemove = $"{"*"}?{idsToRemove}";
            var packageBySettingFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition
                {
                    PredicateType = "ElementChildrenContainsAllIdsIn",
                    Param = referenceParamToRemove,
                    Negate = true
                }
            };

            // Both sub-conditions are negated and ANDed, so an element passes only if its id is
            // not in the list and it is not a document template composition.
            var elementsBySettingCondition = new CombinedCondition();
            elementsBySettingCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                Param = idsToRemove,
                Negate = true
            });
            elementsBySettingCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplateComposition",
                Negate = true,
                CombinationOperatorToPreviousCondition = Operator.AND
            });

            var elementsBySettingFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = elementsBySettingCondition
            };


            // remove all elements of type ElementGroupItem as ElementGroupItems can not contain other ElementGroupItems.
            var elementGroupItemFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroupItem",
                CollectionName = "*",
                Condition = new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroupItem",
                    Negate = true
                }
            };


            return new List<Filter>
            {
                groupCriteriaFilter,
                packageBySettingFilter,
                elementsBySettingFilter,
                elementGroupItemFilter
            };
        }
    }
}
