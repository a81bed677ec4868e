/*
 * Lets the user pick the context activity of a Kanban board dialog from a browser selection
 * dialog. ModelServiceId and OperationId name the browser query, and GetInputViewModels and
 * GetFilters supply its inputs and filters. SetupDialog restricts the selectable view model types
 * and expands the tree toward the preload entity or the current activity. ProcessSelection writes
 * the chosen activity's id and name back to the board dialog, or clears both when nothing is
 * selected. ExpandSelectElementBrowserWithChildren is a public static helper that selects one tree
 * node and expands it, its children and its ancestors.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands {
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    [CommandPositionAttribute(CommandPosition.X600_1stCommandGroup_SelectComponent)]
    [CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class KanbanBoardDialogSelectContextActivityCommand : SelectFromDialogAndProcessCmd<KanbanBoardDialogModel, SelectElementOrActivityDialogModel> {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectElementOrActivity";

        public override IEnumerable<ViewModel> ProcessSelection(KanbanBoardDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel) {
            if (dialogModel.SelectedElement != null) {
                var selectedActivity = dialogModel.SelectedElement;
                // Any selected entity whose type id is not the Activity entity type, such as a
                // package, raises a localized error and nothing is stored.
                if (selectedActivity.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity") {
                    throw new Exception(LocalizationService.Localize("UserStoryBoardDialogSelectContextActivityCommand_SelectedIsNotActivity"));
                }

                // Reselecting the current activity, compared ignoring version, leaves the dialog
                // untouched. Every path returns an empty sequence.
                if (contextViewModel.ActivityId != null && contextViewModel.ActivityId.EqualsIgnoreVersion(selectedActivity.EntityId)) {
                    return Enumerable.Empty<ViewModel>();
                }

                contextViewModel.ActivityId = selectedActivity.EntityId;
                contextViewModel.ActivityName = selectedActivity.TryGetName();
            }
            else {
                // Clearing sets the name to an empty string, not null.
                contextViewModel.ActivityId = null;
                contextViewModel.ActivityName = string.Empty;
            }

            return Enumerable.Empty<ViewModel>();
        }

        protected override void SetupDialog(KanbanBoardDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel) {
            // Only core activity and pattern activity view models are registered as valid
            // selections.
            dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CoreActivityViewModel");
            dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.PatternActivityViewModel");

            // Both expansions can run. If a preload id and an activity id are both set, the tree
            // is first expanded around the preload entity with its children, then toward the
            // activity.
            if (contextViewModel.EntityIdToPreload != null) {
                ExpandSelectElementBrowserWithChildren(dialogModel, contextViewModel.EntityIdToPreload);
            }
            if (contextViewModel.ActivityId != null) {
                BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.ActivityId);
            }
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(KanbanBoardDialogModel contextViewModel) {
            // The preload entity takes precedence over the current activity. Only in this branch
            // are children of the preloaded entity requested and the board dialog itself passed as
            // a second input.
            if (contextViewModel.EntityIdToPreload != null) {
                List<ViewModel> inputViewModels = new List<ViewModel>() {
                    new QueryBrowserInfoModel() {
                        PreLoadedEntityId = contextViewModel.EntityIdToPreload,
                        LoadPreloadedEntityChildren = true
                    },
                    contextViewModel,
                };

                // InitNew is called only on the QueryBrowserInfoModel at the head of the list, not
                // on the board dialog.
                inputViewModels.FirstOrDefault().InitNew();
                return inputViewModels;
            }

            if (contextViewModel.ActivityId != null) {
                List<ViewModel> inputViewModels = new List<ViewModel>() {
                    new QueryBrowserInfoModel() {
                        PreLoadedEntityId = contextViewModel.ActivityId,
                    },
                };

                inputViewModels.FirstOrDefault().InitNew();
                return inputViewModels;
            }

            // With neither a preload id nor an activity id, the base class inputs are used
            // unchanged.
            return base.GetInputViewModels(contextViewModel);
        }

        /// <summary>
        /// Deselects every selected descendant and selects the node matching the id. It then sets
        /// IsExpanded on that node and on its children, skipping selection dialog models. Next it
        /// walks up parent by parent, setting IsExpanded, and stops at a parent without that
        /// property or after reaching a selection dialog model. A null dialog or id returns without
        /// changes.
        /// </summary>
        public static void ExpandSelectElementBrowserWithChildren(ViewModel selectElementDialogModel, EntityId expandedItemId) {
            if (selectElementDialogModel == null || expandedItemId == null) {
                return;
            }
            ViewModel expandedItem;
            foreach (ViewModel item in selectElementDialogModel.GetSelectedChildren(true)) {
                item.IsSelected = false;
            }

            if (selectElementDialogModel.TryGetChildViewModel(expandedItemId, out expandedItem, true)) {
                expandedItem.IsSelected = true;
            }

            if (expandedItem != null && !(expandedItem is SelectElementDialogModel) && !(expandedItem is SelectElementOrActivityDialogModel)) {
                // IsExpanded is looked up by reflection, so node types without that property are
                // skipped silently.
                PropertyInfo isExpandedPropertyInfo = expandedItem.GetType().GetProperty("IsExpanded");
                if (isExpandedPropertyInfo != null) {
                    isExpandedPropertyInfo.SetValue(expandedItem, true, null);
                }
                foreach (ViewModel child in expandedItem.GetAllChildren().Where(child => child != null)) {
                    if (child is SelectElementDialogModel || child is SelectElementOrActivityDialogModel) {
                        continue;
                    }
                    PropertyInfo isExpandedChildPropertyInfo = child.GetType().GetProperty("IsExpanded");
                    if (isExpandedChildPropertyInfo != null) {
                        isExpandedChildPropertyInfo.SetValue(child, true, null);
                    }
                }
            }

            // Each step moves to the parent first and sets IsExpanded there. The loop therefore
            // also sets it on a selection dialog model that has the property, then ends.
            while (expandedItem != null && (!(expandedItem is SelectElementDialogModel) && !(expandedItem is SelectElementOrActivityDialogModel))) {
                expandedItem = expandedItem.ParentViewModel;
                PropertyInfo isParentExpandedPropertyInfo = expandedItem.GetType().GetProperty("IsExpanded");
                if (isParentExpandedPropertyInfo == null) {
                    break;
                }
                isParentExpandedPropertyInfo.SetValue(expandedItem, true, null);
            }
        }

        protected override IEnumerable<Filter> GetFilters(KanbanBoardDialogModel contextViewModel) {
            List<Filter> filters = null;

            // A pattern filter set on the dialog replaces both default filters entirely.
            if (contextViewModel.IsInPatternFilter != null) {
                filters = new List<Filter>() {
                    contextViewModel.IsInPatternFilter,
                };
            }
            else {
                // filter1 applies the AnyElementInHierarchyHasStereotype predicate with "Activity"
                // to IPackage contexts in every collection ("*").
                Filter filter1 = new Filter();
                filter1.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
                filter1.CollectionName = "*";
                filter1.Condition = new PredicateCondition() {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "Activity"
                };

                Filter filter2 = new Filter();
                filter2.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                filter2.CollectionName = "*";
                // The sub-conditions are joined in order by their own operators: IsOfType
                // IPackage, OR hierarchy has Activity, AND NOT Pattern, OR hierarchy has Activity,
                // AND NOT Activity. How these operators group is decided by CombinedCondition.
                filter2.Condition = new CombinedCondition()
                    .AddSubCondition(new PredicateCondition() {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                    })
                    .AddSubCondition(new PredicateCondition() {
                        PredicateType = "AnyElementInHierarchyHasStereotype",
                        Param = "Activity",
                        CombinationOperatorToPreviousCondition = Operator.OR,
                    })
                    .AddSubCondition(new PredicateCondition() {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                        CombinationOperatorToPreviousCondition = Operator.AND, Negate = true,
                    })
                    .AddSubCondition(new PredicateCondition() {
                        PredicateType = "AnyElementInHierarchyHasStereotype",
                        Param = "Activity",
                        CombinationOperatorToPreviousCondition = Operator.OR,
                    })
                    .AddSubCondition(new PredicateCondition() {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
                        CombinationOperatorToPreviousCondition = Operator.AND, Negate = true,
                    });
                filters = new List<Filter>() { filter1, filter2 };
            }

            return filters;
        }

        /// <summary>
        /// Execute only delegates to the base command.
        /// </summary>
        public override void Execute(KanbanBoardDialogModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }
    }
}
