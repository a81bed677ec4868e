/*
 * Lets the user story board dialog pick its context activity from a browser dialog. SetupDialog,
 * GetInputViewModels and GetFilters prepare that dialog and its browser-service query: the
 * accepted view model types, a preloaded entity and the filters. They reuse the pattern filter and
 * preload id stored on the dialog model when these are set. ProcessSelection then writes the
 * chosen Activity's id and name back to the dialog model, clears them when nothing is selected,
 * and rejects any other selected entity type. ExpandSelectElementBrowserWithChildren selects and
 * expands a given item in the browser tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Reflection;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UserStoryBoardDialogSelectContextActivityCommand : SelectFromDialogAndProcessCmd<UserStoryBoardDialogModel, SelectElementOrActivityDialogModel>
    {
        /// <summary>
        /// Passed as EntityToPreloadSettingKey only when a preload id is set.
        /// </summary>
        private const string SETTING_KEY = "UserStoryBoardDialogSelectContextActivitySetting";

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectElementOrActivity";


        public override IEnumerable<ViewModel> ProcessSelection(UserStoryBoardDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            // A null selection clears the activity rather than keeping the previous one.
            if (dialogModel.SelectedElement != null)
            {
                var selectedElement = dialogModel.SelectedElement;
                // Only the entity type id is compared. A selected non-Activity throws a localized
                // exception and leaves ActivityId and ActivityName untouched.
                if (selectedElement.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
                {
                    throw new Exception(LocalizationService.Localize("UserStoryBoardDialogSelectContextActivityCommand_SelectedIsNotActivity"));
                }
                else
                {
                    // EqualsIgnoreVersion treats the same activity in another version as
                    // unchanged, so reselecting it leaves the name as it is.
                    if (contextViewModel.ActivityId != null && contextViewModel.ActivityId.EqualsIgnoreVersion(selectedElement.EntityId))
                    {
                        // no change
                        return Enumerable.Empty<ViewModel>();
                    }
                    contextViewModel.ActivityId = selectedElement.EntityId;
                    contextViewModel.ActivityName = selectedElement.TryGetName();
                }
            }
            else
            {
                contextViewModel.ActivityId = null;
                contextViewModel.ActivityName = string.Empty;
            }
            // Both paths return an empty sequence; the changes are made only on the dialog model's
            // own properties.
            return Enumerable.Empty<ViewModel>();
        }

        protected override void SetupDialog(UserStoryBoardDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            // Only these two view model types are added as valid choices here.
            dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CoreActivityViewModel");
            dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.PatternActivityViewModel");
            // The preload id is expanded first, with its children, and the browser is then
            // expanded to the current activity, so if both are set the activity expansion comes
            // last.
            if (contextViewModel.EntityIdToPreload != null)
            {
                ExpandSelectElementBrowserWithChildren(dialogModel, contextViewModel.EntityIdToPreload);
            }
            if (contextViewModel.ActivityId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.ActivityId);
            }
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(UserStoryBoardDialogModel contextViewModel)
        {
            // With a preload id, the query gets a QueryBrowserInfoModel asking to load the
            // preloaded entity's children, followed by the dialog model itself. With only an
            // ActivityId, it gets just an info model preloading that activity. With neither, the
            // base inputs are used.
            if (contextViewModel.EntityIdToPreload != null)
            {
                var result = new List<ViewModel>
                {
                    new QueryBrowserInfoModel
                    {
                        PreLoadedEntityId = contextViewModel.EntityIdToPreload,
                        EntityToPreloadSettingKey = SETTING_KEY,
                        LoadPreloadedEntityChildren = true
                    },
                    contextViewModel
                };
                // InitNew is called only on the info model, the first list element, and not on the
                // dialog model.
                result.FirstOrDefault().InitNew(null);
                return result;
            }
            if (contextViewModel.ActivityId != null)
            {
                var result = new List<ViewModel>
                {
                    new QueryBrowserInfoModel
                    {
                        PreLoadedEntityId = contextViewModel.ActivityId,
                    }
                };
                result.FirstOrDefault().InitNew(null);
                return result;
            }
            return base.GetInputViewModels(contextViewModel);
        }

        protected override IEnumerable<Filter> GetFilters(UserStoryBoardDialogModel contextViewModel)
        {
            List<Filter> filters = null;
            // A stored IsInPatternFilter, as set when the dialog is created from a pattern, is
            // used alone.
            if (contextViewModel.IsInPatternFilter != null)
            {
                filters = new List<Filter>
                {
                    contextViewModel.IsInPatternFilter
                };
            }
            else
            {
                // patterns & activities
                var isActivityOrPatternRootFilter = new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                    CollectionName = "*",
                    Condition = new PredicateCondition
                    {
                        PredicateType = "AnyElementInHierarchyHasStereotype",
                        Param = "Activity"
                    },
                };
                // activities or patterns in a package hierarchy
                var isActivityOrPatternCondition = new CombinedCondition();
                isActivityOrPatternCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                });
                isActivityOrPatternCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "Activity",
                    CombinationOperatorToPreviousCondition = Operator.AND
                });
                isActivityOrPatternCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
                isActivityOrPatternCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "Activity",
                    CombinationOperatorToPreviousCondition = Operator.AND
                });
                isActivityOrPatternCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
                var isActivityOrPatternFilter = new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = isActivityOrPatternCondition,
                };
                // Two filters are returned. The first matches IPackage entities with an
                // Activity-stereotyped element in their hierarchy. The second matches elements
                // that are such packages, Patterns with such an element, or Activities, with the
                // operators chained as AND, OR, AND, OR.
                filters = new List<Filter> { isActivityOrPatternRootFilter, isActivityOrPatternFilter };
            }
            return filters;
        }

        /// <summary>
        /// Clears every current selection returned by GetSelectedChildren(true) and selects the
        /// child with expandedItemId if it is found. It sets IsExpanded through reflection on that
        /// child and on each non-null child from GetAllChildren, then walks up the parents
        /// expanding each one. The two select-element dialog types are never expanded as the found
        /// item or as its children. A null dialog or id returns at once.
        /// </summary>
        public static void ExpandSelectElementBrowserWithChildren(ViewModel selectElementDialogModel, EntityId expandedItemId)
        {
            if (selectElementDialogModel == null || expandedItemId == null)
            {
                return;
            }
            foreach (var child in selectElementDialogModel.GetSelectedChildren(true))
            {
                child.IsSelected = false;
            }
            if (selectElementDialogModel.TryGetChildViewModel(expandedItemId, out ViewModel childViewModel, true))
            {
                childViewModel.IsSelected = true;
            }
            if (childViewModel != null && !(childViewModel is SelectElementDialogModel) && !(childViewModel is SelectElementOrActivityDialogModel))
            {
                // Looked up by reflection; a type without a public IsExpanded gets null from
                // GetProperty and is skipped.
                var propertyInfo = childViewModel.GetType().GetProperty("IsExpanded");
                if (propertyInfo != null)
                {
                    propertyInfo.SetValue(childViewModel, true, null);
                }
                foreach (var child in childViewModel.GetAllChildren().Where(viewModel => viewModel != null))
                {
                    if (!(child is SelectElementDialogModel) && !(child is SelectElementOrActivityDialogModel))
                    {
                        propertyInfo = child.GetType().GetProperty("IsExpanded");
                        if (propertyInfo != null)
                        {
                            propertyInfo.SetValue(child, true, null);
                        }
                    }
                }
            }
            // The loop sets IsExpanded on each ancestor before the type check, so the first
            // select-dialog ancestor reached is also expanded if it has the property. It stops
            // early at any ancestor without IsExpanded. Example: item → folder → root → dialog
            // expands folder, root and then the dialog.
            while (childViewModel != null && !(childViewModel is SelectElementDialogModel) && !(childViewModel is SelectElementOrActivityDialogModel))
            {
                childViewModel = childViewModel.ParentViewModel;
                var parentExpandProperty = childViewModel.GetType().GetProperty("IsExpanded");
                if (parentExpandProperty == null)
                {
                    break;
                }
                parentExpandProperty.SetValue(childViewModel, true, null);
            }
        }
    }
}
