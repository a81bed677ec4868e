/*
 * Lets the user pick elements to add to an element group, where the context is either an
 * ElementGroupViewModel or an ElementGroupDialogModel. BuildSelectElementsDialog builds filters
 * that hide the group's current items and the group itself, then asks a browser service for a
 * selection dialog model. AddElementGroupItem shows that dialog and handles the chosen elements in
 * one of two ways. For a dialog model it checks stereotype criteria locally and creates group
 * items. For a view model it calls a replication service operation and reads rejected names from
 * the failure message; any rejected names are shown in an error box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    class ElementGroupService
    {
        /// <summary>
        /// Service and operation ids passed to ExecuteOperation when the context is an
        /// ElementGroupViewModel.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService";
        private const string OperationId = "CheckNewReferencesForElementGroup";

        /// <summary>
        /// Collects the target ids of the existing group items and throws ArgumentException for any
        /// other context type, so callers must pass one of the two group models.
        /// </summary>
        private static SelectElementsAndActivitiesDialogModel BuildSelectElementsDialog(ViewModel contextViewModel, params Filter[] filters)
        {
            List<ViewModel> selectedElements = new List<ViewModel>();
            List<string> existingElementGroupItemIds;

            if (contextViewModel is ElementGroupViewModel)
            {
                existingElementGroupItemIds = ((ElementGroupViewModel)contextViewModel).GroupItems.Select(view => view.GroupItemTargetId.Id).ToList();
            }
            else if (contextViewModel is ElementGroupDialogModel)
            {
                existingElementGroupItemIds = ((ElementGroupDialogModel)contextViewModel).GroupItems.Select(view => view.GroupItemTargetId.Id).ToList();
            }
            else
            {
                throw new ArgumentException("contextViewModel must be ElementGroupViewModel or ElementGroupDialogModel", "contextViewModel");
            }

            // Adding the group's own id keeps the group from being offered as one of its own
            // items; a new group with a null id skips this.
            if (contextViewModel.Id != null)
            {
                existingElementGroupItemIds.Add(contextViewModel.Id);
            }

            // For ids a and b this gives "a|b" for the element filter and "*?a|b" for the package
            // filter; an empty group yields "" and "*?".
            string idConcatenated = String.Join("|", existingElementGroupItemIds);
            string idConcatenatedNegated = String.Format("{0}?{1}", "*", idConcatenated);

            // Keeps only packages for which the ElementChildrenContainsAllIdsIn predicate with the
            // prefixed id list does not hold.
            Filter packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition
                {
                    PredicateType = "ElementChildrenContainsAllIdsIn",
                    Param = idConcatenatedNegated,
                    Negate = true
                }
            };

            // Keeps elements whose id is not in the list AND that are not
            // DocumentTemplateComposition instances; both sub-conditions are negated.
            Filter elementFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new CombinedCondition()
                    .AddSubCondition(new PredicateCondition
                    {
                        PredicateType = "ElementHasIdIn",
                        Param = idConcatenated,
                        Negate = true
                    })
                    .AddSubCondition(new PredicateCondition
                    {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplateComposition",
                        Negate = true,
                        CombinationOperatorToPreviousCondition = Operator.AND
                    })
            };

            // Hides ElementGroupItem entities themselves from the browser.
            Filter elementGroupItemFilter = new Filter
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

            // Caller-supplied filters come first, followed by the three built here.
            IList<Filter> combinedFilters = new List<Filter>(filters.Concat(new[] { packageFilter, elementFilter, elementGroupItemFilter}));

            // Passes an empty list as the initial selection and casts the returned object to the
            // dialog model type.
            return (SelectElementsAndActivitiesDialogModel)ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService",
                "QueryBrowserForSelectElementsAndActivities",
                contextViewModel, contextViewModel, combinedFilters,
                selectedElements, false, null);
        }

        /// <summary>
        /// Public entry point; repeats the type check before any dialog is built.
        /// </summary>
        public static void AddElementGroupItem(ViewModel contextViewModel, object contextView, params Filter[] filters)
        {
            if (!(contextViewModel is ElementGroupViewModel) && !(contextViewModel is ElementGroupDialogModel))
            {
                throw new ArgumentException("contextViewModel must be ElementGroupViewModel or ElementGroupDialogModel", "contextViewModel");
            }

            // The same dialog model is reused on every pass of the loop below.
            SelectElementsAndActivitiesDialogModel dialogModel = BuildSelectElementsDialog(contextViewModel, filters);
            IEnumerable<string> selectedElementsWithInvalidStereoType;

            do
            {
                // Reset on each pass so names from an earlier pass cannot keep the loop running.
                // The loop repeats only if the callback has already set a non-empty list by the
                // time ShowDialog returns.
                selectedElementsWithInvalidStereoType = new List<string>();

                ViewModelService.ViewService.ShowDialog(dialogModel, contextView, contextViewModel, delegate (DialogResult result)
                {
                    // The dialog model leaves the factory first, whatever the result, including
                    // cancel.
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

                    // Cancel or an empty selection leaves the list empty, which ends the loop.
                    if (result != DialogResult.OK)
                    {
                        return;
                    }

                    if (!dialogModel.SelectedElements.Any())
                    {
                        return;
                    }

                    if (contextViewModel is ElementGroupDialogModel)
                    {
                        selectedElementsWithInvalidStereoType = TryAddItemToElementGroupDialog((ElementGroupDialogModel)contextViewModel, dialogModel.SelectedElements);
                    }
                    else if (contextViewModel is ElementGroupViewModel)
                    {
                        try
                        {
                            // On success nothing is read back; the service receives the group, the
                            // selection and an empty list.
                            ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, dialogModel.SelectedElements, new List<ViewModel>(), false, null);
                        }
                        catch (Exception exception)
                        {
                            // Only failures with this message prefix count as criteria violations;
                            // any other exception is rethrown. For a message of the prefix
                            // followed by " A,B ", the remainder is trimmed and split into "A" and
                            // "B".
                            if (exception.Message.StartsWith("_MESSAGE_|ElementGroup_Exception_SelectedElementsDoNotSatisfyCriteria|"))
                            {
                                selectedElementsWithInvalidStereoType = exception.Message.Substring("_MESSAGE_|ElementGroup_Exception_SelectedElementsDoNotSatisfyCriteria|".Length).Trim().Split(',');
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }

                    if (selectedElementsWithInvalidStereoType.Any())
                    {
                        ShowInvalidSelectionMessageBox(selectedElementsWithInvalidStereoType);
                    }
                });
            } while (selectedElementsWithInvalidStereoType.Any());
        }

        /// <summary>
        /// All-or-nothing: returns the names of every item that fails the group's criteria and adds
        /// nothing, or adds all items and returns an empty sequence.
        /// </summary>
        private static IEnumerable<string> TryAddItemToElementGroupDialog(ElementGroupDialogModel targetElementGroup, IEnumerable<ViewModel> itemsToAdd)
        {
            // Materialized so that both loops below see the same items.
            itemsToAdd = itemsToAdd.ToList();
            IList<ViewModel> invalidItems = new List<ViewModel>();

            try
            {
                // A group with no criteria accepts every item.
                if (targetElementGroup.ElementGroupCriteria.Any())
                {
                    foreach (ViewModel item in itemsToAdd)
                    {
                        // Reads properties by name through reflection, so each selected view model
                        // must expose StereoTypeId and StereoTypeHierarchy.
                        EntityId selectedStereoTypeId = (EntityId)item.GetType().GetProperty("StereoTypeId").GetValue(item, null);
                        string[] selectedStereoTypeHierarchy = ((string)item.GetType().GetProperty("StereoTypeHierarchy").GetValue(item, null)).Split('|');

                        // An item is invalid only when no criterion matches it, either by equal
                        // stereotype id or by the criterion's name appearing in the hierarchy. For
                        // example, hierarchy "Base|Derived" passes a criterion named "Base".
                        if (targetElementGroup.ElementGroupCriteria.All(criterion => criterion.StereoTypeId != selectedStereoTypeId &&
                            !selectedStereoTypeHierarchy.Contains(criterion.StereoTypeName)))
                        {
                            invalidItems.Add(item);
                        }
                    }
                }

                if (invalidItems.Any())
                {
                    // The names are produced lazily by Select, so the Name properties are read
                    // when the caller enumerates them.
                    return invalidItems.Select(item => item.GetType().GetProperty("Name").GetValue(item, null).ToString());
                }

                // Reached only when every item passed, so the group gets either all of the items
                // or none.
                foreach (ViewModel item in itemsToAdd)
                {
                    // Each new item is created locally in the dialog, as the dialog's own add command does.
                    var groupItem = targetElementGroup.CreateItemInGroupItems(localInitialization: true);

                    groupItem.Name = item.GetType().GetProperty("Name").GetValue(item, null).ToString();
                    groupItem.StereoTypeName = item.GetType().GetProperty("StereoTypeName").GetValue(item, null).ToString();
                    groupItem.StereoTypeId = (EntityId)item.GetType().GetProperty("StereoTypeId").GetValue(item, null);
                    groupItem.GroupItemTargetId = item.EntityId;
                    groupItem.StereoTypeHierarchy = (string)item.GetType().GetProperty("StereoTypeHierarchy").GetValue(item, null);
                }
            }
            catch (NullReferenceException)
            {
                throw;
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Names are joined with "', '" and closed with a quote, so the text has no opening quote
        /// before the first name.
        /// </summary>
        private static void ShowInvalidSelectionMessageBox(IEnumerable<string> invalidElementNames)
        {
            invalidElementNames = invalidElementNames.ToList();
            string names;

            // More than three names are cut to three. For A, B, C, D, E this gives "A', 'B', 'C',
            // ...", while A and B give "A', 'B'".
            if (invalidElementNames.Count() > 3)
            {
                names = String.Join("', '", invalidElementNames.Take(3));
                names += "', ...";
            }
            else
            {
                names = String.Join("', '", invalidElementNames);
                names += "'";
            }

            // The localized content is expected to contain a {0} placeholder for the joined names;
            // the caption is localized separately.
            ViewModelService.ViewService.ShowErrorMessageBox(
                String.Format(LocalizationService.Localize("ElementGroup_AddElements_SelectedElementsDoNotSatisfyCriteriaMsgBoxContent"), names),
                LocalizationService.Localize("ElementGroup_AddElements_SelectedElementsDoNotSatisfyCriteriaMsgBoxCaption"),
                null);
        }
    }
}
