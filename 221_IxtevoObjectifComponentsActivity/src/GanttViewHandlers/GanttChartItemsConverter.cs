/*
 * Mirrors a tree of activity view models as a flat, indentation-based list of Gantt chart rows and
 * keeps that list in step with later changes. The constructor builds the rows depth-first from the
 * project plan, links dependency rows, then subscribes to plan and activity events. Property,
 * sub-element and plan collection events refresh a single row, rebuild a parent's child rows or
 * rebuild the whole chart, and often wait until view models report Synchronized. A shared
 * id-to-row dictionary lets dependencies and events find rows. The IsRefreshing flag stops event
 * handling during a refresh and raises AfterRefresh when the outermost refresh ends.
 */
using DlhSoft.Windows.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.GanttViewHandlers
{
    /// <summary>
    /// Each CustomizedPredecessorItem this class creates gets this instance as its
    /// ItemChangedHandler.
    /// </summary>
    public class GanttChartItemsConverter : IPredecessorItemChangedHandler
    {
        /// <summary>
        /// Maps an activity's EntityId.Id to its row. It holds at most one row per id, and the most
        /// recently inserted row for an id replaces the previous one.
        /// </summary>
        private Dictionary<string, GanttChartItem> _ganttChartItemsByActivityId;

        /// <summary>
        /// Supplies the root activities, grid columns, units and the RefreshDisabled switch; Clear
        /// sets it to null.
        /// </summary>
        private IProjectPlanView _projectPlanView;
        /// <summary>
        /// Activities whose sort-relevant property changed while they were not yet Synchronized;
        /// once they synchronize, their parent's children are rebuilt so they reorder. An entry is
        /// dropped whenever that activity's row properties are refreshed.
        /// </summary>
        private HashSet<IActivityView> _changedActivitiesForRefreshParents;
        /// <summary>
        /// View models whose sub-elements changed, or ancestors that were unsynchronized when a
        /// descendant synchronized; a later refresh of one of them includes its child rows.
        /// RefreshGanttChartItemChildren removes the parent it rebuilds.
        /// </summary>
        private HashSet<ViewModel> _viewModelsWhereSubElementsChanged;
        /// <summary>
        /// Property names that affect ordering, taken from columns with a SortIndex, or just
        /// Position when no column has one.
        /// </summary>
        private HashSet<string> _sortColumnKeys;

        private bool _isRefreshing;

        /// <summary>
        /// Predecessor items collected while OnlyRegisterChangesForModifiedPredecessorItem is true;
        /// null when nothing is pending.
        /// </summary>
        private List<CustomizedPredecessorItem> _modifiedPredecessorItems;
        private GanttChartItem _currentExpandingItem;

        /// <summary>
        /// Flat row list in display order; a row's children are the rows after it with larger
        /// Indentation, up to the next row with the same or smaller Indentation.
        /// </summary>
        public ObservableCollection<GanttChartItem> GanttChartItems { get; private set; }
        /// <summary>
        /// While false, every item and plan event handler returns without acting.
        /// </summary>
        public bool HandleItemChangedEvents { get; set; }

        /// <summary>
        /// Optional filter-bar row kept at index 0 and skipped by root traversals.
        /// </summary>
        public GanttChartItem GridFilterGanttChartItem { get; private set; }
        /// <summary>
        /// Activity of the last row whose timing changed outside a refresh, or null for a
        /// non-activity row.
        /// </summary>
        public IActivityView TimingChangingActivity { get; private set; }

        /// <summary>
        /// Raised whenever IsRefreshing changes from true to false.
        /// </summary>
        public event EventHandler<EventArgs> AfterRefresh;

        public GanttChartItemsConverter(IProjectPlanView projectPlanView)
        {
            _projectPlanView = projectPlanView;
            GanttChartItems = new ObservableCollection<GanttChartItem>();
            _ganttChartItemsByActivityId = new Dictionary<string, GanttChartItem>();
            _changedActivitiesForRefreshParents = new HashSet<IActivityView>();
            _viewModelsWhereSubElementsChanged = new HashSet<ViewModel>();
            _sortColumnKeys = new HashSet<string>(_projectPlanView.GridColumns.Where(col => col.SortIndex.HasValue).Select(col => col.Key));
            // Falls back to Position, the same key GetSortedViewModels orders by when no column
            // sorts.
            if (!_sortColumnKeys.Any())
            {
                _sortColumnKeys.Add("Position");
            }

            // Rows are built before any subscription is made, and HandleItemChangedEvents is
            // enabled only at the end.
            CreateInitialItems();
            RegisterProjectPlanViewModelEventHandlers(_projectPlanView);
            HandleItemChangedEvents = true;
        }

        private void CreateInitialItems()
        {
            try
            {
                // Held true for the whole build so item events raised meanwhile are ignored, and
                // AfterRefresh fires once at the end.
                IsRefreshing = true;
                InsertGanttChartItems(_projectPlanView.SubElements.OfType<IActivityView>(), 0);
                // Predecessors are linked only after every row exists, because
                // CreatePredecessorItem finds the source row through the dictionary and skips
                // flows whose source has no row.
                SetGanttChartItemsPredecessors();
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        private void SetGanttChartItemsPredecessors()
        {
            foreach (var item in GanttChartItems)
            {
                SetGanttChartItemPredecessors(item);
            }
        }

        private void SetGanttChartItemPredecessors(GanttChartItem ganttChartItem)
        {
            // Rows whose Tag isn't an activity, such as create-activity or filter rows, keep their
            // predecessors unchanged.
            IActivityView activityView = ganttChartItem.Tag as IActivityView;
            if (activityView == null) return;
            ganttChartItem.Predecessors = GetPredecessorItemCollection(activityView);
        }

        /// <summary>
        /// Builds a new collection with one item per input control flow whose source activity has a
        /// row; flows from activities without rows are dropped.
        /// </summary>
        private PredecessorItemCollection GetPredecessorItemCollection(IActivityView activityView)
        {
            var predecessorItemCollection = new PredecessorItemCollection();
            foreach (var inputControlFlow in activityView.InputControlFlows)
            {
                var predecessorItem = CreatePredecessorItem(inputControlFlow);
                if (predecessorItem != null)
                {
                    predecessorItemCollection.Add(predecessorItem);
                }
            }
            return predecessorItemCollection;
        }

        private PredecessorItem CreatePredecessorItem(PredecessorViewModel inputControlFlow)
        {
            // Null when the source activity has no row, for example when it sits under a parent
            // whose lazy children aren't loaded.
            GanttChartItem ganttChartItem = GetGanttChartItemById(inputControlFlow.SourceActivityId);
            if (ganttChartItem != null)
            {
                // The Tag keeps the control flow so GetPredecessorItem can later match this item
                // to it by id.
                return new CustomizedPredecessorItem() { DependencyType = DetectDependencyType(inputControlFlow.RelationshipType), Item = ganttChartItem, Tag = inputControlFlow, ItemChangedHandler = this };
            }
            return null;
        }

        /// <summary>
        /// Maps the four relationship types one to one; any other value yields
        /// DependencyType.Unknown.
        /// </summary>
        private static DependencyType DetectDependencyType(ControlFlowRelationshipType relationshipType)
        {
            switch (relationshipType)
            {
                case ControlFlowRelationshipType.StartToStart:
                    return DependencyType.StartStart;
                case ControlFlowRelationshipType.StartToFinish:
                    return DependencyType.StartFinish;
                case ControlFlowRelationshipType.FinishToStart:
                    return DependencyType.FinishStart;
                case ControlFlowRelationshipType.FinishToFinish:
                    return DependencyType.FinishFinish;
                default:
                    return DependencyType.Unknown;
            }
        }

        /// <summary>
        /// Looks up by the plain Id string and returns null when no row is registered for it.
        /// </summary>
        internal GanttChartItem GetGanttChartItemById(EntityId entityId)
        {
            GanttChartItem ganttChartItem;
            if (_ganttChartItemsByActivityId.TryGetValue(entityId.Id, out ganttChartItem))
            {
                return ganttChartItem;
            }
            return null;
        }

        internal GanttChartItem GetGanttChartItemByActivity(IActivityView activityView)
        {
            return GetGanttChartItemById(activityView.EntityId);
        }

        /// <summary>
        /// Appends rows depth-first: each activity's row, then its loaded children one level
        /// deeper, then its create-activity row. Example: roots A (loaded children B and C) and D
        /// give A(0), B(1), B's create row(2), C(1), C's create row(2), A's create row(1), D(0),
        /// D's create row(1), where each create row exists only if that activity has a
        /// CreateActivityViewModel.
        /// </summary>
        private void InsertGanttChartItems(IEnumerable<IActivityView> activityViewModels, int indentation)
        {
            foreach (var activityViewModel in GetSortedViewModels(activityViewModels))
            {
                var ganttChartItem = InsertGanttChartItem(activityViewModel, index: null, indentation: indentation);
                // Children of activities whose lazy children aren't loaded get no rows, so such a
                // parent is shown as a virtual summary.
                if (activityViewModel.AreLazyChildrenLoaded && activityViewModel.HasLazyLoadedChildren)
                {
                    InsertGanttChartItems(activityViewModel.SubElements.OfType<IActivityView>(), indentation: indentation + 1);
                }
                // The summary and expansion flags are applied a second time, now with the child
                // rows already added below the parent.
                UpdateItemSummaryFlags(activityViewModel, ganttChartItem);
                InsertCreateActivityItem(activityViewModel, index: null, indentation: indentation + 1);
            }
        }

        /// <summary>
        /// Keeps the incoming order when any grid column sorts or when the list contains the
        /// project root, and otherwise orders by Position. Each case returns a new list.
        /// </summary>
        private List<IActivityView> GetSortedViewModels(IEnumerable<IActivityView> activityViews)
        {
            if (_projectPlanView.GridColumns.Any(col => col.SortIndex.HasValue))
            {
                return activityViews.ToList();
            }

            if (activityViews.Any(child => child is ProjectRootViewModel))
            {
                return activityViews.ToList();
            }

            // sorting/ordering on every query not only on creation - as gridViewEventHandler does it
            // this was before the async handling was implemented
            // if a filter was set before all activities were loaded it would be false otherwise 
            return activityViews.OrderBy(vm => vm.Position).ToList();

        }

        /// <summary>
        /// Creates a row for the activity, subscribes to both the view model and the row, places it
        /// at index or at the end, and takes over the dictionary entry for the activity's id.
        /// </summary>
        private GanttChartItem InsertGanttChartItem(IActivityView activityView, int? index, int indentation)
        {
            var ganttChartItem = new GanttChartItem();
            ganttChartItem.Indentation = indentation;
            ganttChartItem.Tag = activityView;

            UpdateGanttChartItemProperties(activityView, ganttChartItem);
            RegisterItemViewModelEventHandlers(activityView);
            RegisterItemEventHandlers(ganttChartItem);

            if (index != null)
            {
                GanttChartItems.Insert(index.Value, ganttChartItem);
            }
            else
            {
                GanttChartItems.Add(ganttChartItem);
            }
            // Removing before adding is needed because Dictionary.Add throws on an existing key; a
            // row created again for a moved activity replaces the old entry.
            _ganttChartItemsByActivityId.Remove(activityView.EntityId.Id);
            _ganttChartItemsByActivityId.Add(activityView.EntityId.Id, ganttChartItem);
            return ganttChartItem;
        }

        /// <summary>
        /// Adds a placeholder row for the parent's CreateActivityViewModel, with no bar, no event
        /// subscriptions and no dictionary entry. It returns null and adds nothing when there is no
        /// parent or no such view model.
        /// </summary>
        private GanttChartItem InsertCreateActivityItem(IActivityView parentActivity, int? index, int indentation)
        {
            if (parentActivity == null)
            {
                return null;
            }
            if (parentActivity.CreateActivityViewModel == null)
            {
                return null;
            }

            var ganttChartItem = new GanttChartItem();
            ganttChartItem.Indentation = indentation;
            ganttChartItem.Tag = parentActivity.CreateActivityViewModel;
            ganttChartItem.IsExpanded = false;
            ganttChartItem.BarVisibility = System.Windows.Visibility.Hidden;
            ganttChartItem.IsParentSummarizationEnabled = false;
            if (index != null)
            {
                GanttChartItems.Insert(index.Value, ganttChartItem);
            }
            else
            {
                GanttChartItems.Add(ganttChartItem);
            }
            return ganttChartItem;
        }

        private void UpdateGanttChartItemProperties(IActivityView activityView, GanttChartItem ganttChartItem)
        {
            ganttChartItem.Content = activityView.Name;
            // Missing start or end dates become default(DateTime); baseline dates are copied
            // unchanged.
            ganttChartItem.Start = activityView.StartDate ?? default(DateTime);
            ganttChartItem.Finish = activityView.EndDate ?? default(DateTime);
            ganttChartItem.IsMilestone = activityView.IsMilestone;
            ganttChartItem.AssignmentsContent = null;
            ganttChartItem.Completion = PercentageDoneToCompletion(activityView.PercentageDone);
            ganttChartItem.BaselineStart = activityView.BaselineStartDate;
            ganttChartItem.BaselineFinish = activityView.BaselineEndDate;

            UpdateItemSummaryFlags(activityView, ganttChartItem);
            // A refreshed row no longer counts as waiting for a parent reorder, which is how a
            // parent rebuild clears the marks of all the children it processes.
            _changedActivitiesForRefreshParents.Remove(activityView);
        }

        /// <summary>
        /// Trace: an activity with three activity sub-elements whose lazy children aren't loaded
        /// gives isSummary true and areChildrenVirtual false, so IsVirtualSummary is true and
        /// IsExpanded is forced to false. With no activity sub-elements but an inline create row,
        /// isSummary and areChildrenVirtual are both true, IsVirtualSummary is false, and
        /// IsExpanded follows the view model.
        /// </summary>
        private void UpdateItemSummaryFlags(IActivityView activityView, GanttChartItem ganttChartItem)
        {
            var isSummary = activityView.SubElements.OfType<IActivityView>().Any() || activityView.HasInlineCreateActivityRow;
            var areChildrenVirtual = isSummary && (!activityView.SubElements.OfType<IActivityView>().Any() || activityView.AreLazyChildrenLoaded);
            var isExpanded = activityView.IsExpanded;
            ganttChartItem.IsSummaryEnabled = isSummary;
            ganttChartItem.IsVirtualSummary = isSummary && !areChildrenVirtual;
            ganttChartItem.IsParentSummarizationEnabled = false;
            ganttChartItem.ExpanderVisibility = isSummary ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            ganttChartItem.IsExpanded = isExpanded && areChildrenVirtual; // Note: Item is set to collapsed if all inner activities are removed - so isExpanded must be set, otherwise when activities are added they are not displayed
        }

        /// <summary>
        /// Saves and restores IsRefreshing instead of clearing it, so when this runs inside another
        /// refresh, AfterRefresh fires only when the outermost refresh ends.
        /// </summary>
        private void InternalRefreshGanttChartItem(IActivityView activityView, GanttChartItem ganttChartItem)
        {
            var oldIsRefreshing = IsRefreshing;
            try
            {
                IsRefreshing = true;
                UpdateGanttChartItemProperties(activityView, ganttChartItem);
                // Also reconciles the input flows of each direct successor row.
                RefreshControlFlows(activityView, ganttChartItem, refreshSuccessors: true);
            }
            finally
            {
                IsRefreshing = oldIsRefreshing;
            }
        }

        /// <summary>
        /// Reconciles the row's predecessor items with the activity's input flows: matched items
        /// get their dependency type updated, unmatched flows get new items, and items left
        /// unmatched are removed. With refreshSuccessors, each successor row is reconciled once
        /// with the flag set to false, so the recursion stops after one level.
        /// </summary>
        private void RefreshControlFlows(IActivityView activityViewModel, GanttChartItem ganttChartItem, bool refreshSuccessors)
        {
            // Works on a copy so matched items can be removed from the copy while the real
            // collection is changed.
            var unhandledPredecessorItems = ganttChartItem.Predecessors.ToList();

            foreach (var inputControlFlow in activityViewModel.InputControlFlows)
            {
                var predecessorItem = GetPredecessorItem(unhandledPredecessorItems, inputControlFlow);
                if (predecessorItem != null)
                {
                    RefreshPredecessorItem(predecessorItem, inputControlFlow);
                    unhandledPredecessorItems.Remove(predecessorItem);
                }
                else
                {
                    // create new PredecessorItem
                    predecessorItem = CreatePredecessorItem(inputControlFlow);
                    if (predecessorItem != null)
                    {
                        ganttChartItem.Predecessors.Add(predecessorItem);
                    }
                }
            }

            foreach (var unhandledPredecessorItem in unhandledPredecessorItems)
            {
                ganttChartItem.Predecessors.Remove(unhandledPredecessorItem);
            }

            if (refreshSuccessors)
            {
                foreach (var outputControlFlow in activityViewModel.OutputControlFlows)
                {
                    // Output flows whose target has no row are skipped.
                    var successorItem = GetGanttChartItemById(outputControlFlow.TargetActivityId);
                    if (successorItem != null)
                    {
                        var activityView = successorItem.Tag as IActivityView;
                        if (activityView != null)
                        {
                            RefreshControlFlows(activityView, successorItem, refreshSuccessors: false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes only completion and the summary flags; rows whose Tag isn't an activity are
        /// left alone.
        /// </summary>
        internal void UpdateItemPropertiesAfterLoaded(GanttChartItem ganttChartItem)
        {
            var activityView = ganttChartItem.Tag as IActivityView;
            if (activityView == null) return;
            ganttChartItem.Completion = PercentageDoneToCompletion(activityView.PercentageDone);
            UpdateItemSummaryFlags(activityView, ganttChartItem);
        }

        /// <summary>
        /// An item matches when its stored flow has the same id (OriginalId for revision ids) and
        /// the item still points at the row now registered for the flow's source. If the source row
        /// was created again, nothing matches, so RefreshControlFlows adds a new item and removes
        /// the old one.
        /// </summary>
        private PredecessorItem GetPredecessorItem(IEnumerable<PredecessorItem> predecessorItems, PredecessorViewModel inputControlFlow)
        {
            foreach (var predecessorItem in predecessorItems)
            {
                var currentInputControlFlow = predecessorItem.Tag as PredecessorViewModel;
                if (currentInputControlFlow != null &&
                    GetEntityId(currentInputControlFlow.EntityId) == GetEntityId(inputControlFlow.EntityId))
                {
                    var sourceGanttChartItem = GetGanttChartItemById(inputControlFlow.SourceActivityId);
                    if (sourceGanttChartItem != null && sourceGanttChartItem == predecessorItem.Item)
                    {
                        return predecessorItem;
                    }
                }
            }
            return null;
        }

        private void RefreshPredecessorItem(PredecessorItem predecessorItem, PredecessorViewModel inputControlFlow)
        {
            predecessorItem.DependencyType = DetectDependencyType(inputControlFlow.RelationshipType);
        }

        /// <summary>
        /// Uses OriginalId for a RevisionEntityId and Id for any other id.
        /// </summary>
        private string GetEntityId(EntityId entityId)
        {
            var revisionEntityId = entityId as RevisionEntityId;
            if (revisionEntityId != null)
            {
                return revisionEntityId.OriginalId;
            }
            return entityId.Id;
        }

        /// <summary>
        /// Example: 75 becomes 0.75.
        /// </summary>
        internal double PercentageDoneToCompletion(long percentageDone)
        {
            return percentageDone / 100.0;
        }

        internal long CompletionToPercentageDone(double completion)
        {
            // The cast truncates, so 0.999 becomes 99, and values above 1.0 are not capped.
            return (long)(completion * 100.0);
        }

        /// <summary>
        /// Overload for callers that don't need the index of the last row.
        /// </summary>
        internal void RefreshGanttChartItemChildren(GanttChartItem parentGanttChartItem)
        {
            int lastChildIndex;
            RefreshGanttChartItemChildren(parentGanttChartItem, out lastChildIndex);
        }

        /// <summary>
        /// Rebuilds the rows below a parent so they match its loaded sub-activities in order.
        /// lastChildIndex returns the list index of the last row in the parent's subtree, including
        /// its create-activity row, or the parent's own index when it has no rows below it. Rows
        /// for children that aren't loaded are removed entirely.
        /// </summary>
        internal void RefreshGanttChartItemChildren(GanttChartItem parentGanttChartItem, out int lastChildIndex)
        {
            var oldIsRefreshing = IsRefreshing;
            try
            {
                IsRefreshing = true;
                lastChildIndex = -1;
                var parentActivity = parentGanttChartItem.Tag as IActivityView;
                // Rows whose Tag isn't an activity have no children to rebuild, and lastChildIndex
                // stays -1.
                if (parentActivity == null) return;
                // Counted before any change so the check on the collapsed parent below can tell
                // whether the number of children changed.
                var oldChildCount = parentGanttChartItem.Children != null ? parentGanttChartItem.Children.Count() : 0;

                // Rebuilding the children handles any pending sub-element change for this parent.
                _viewModelsWhereSubElementsChanged.Remove(parentActivity.AsViewModel);

                List<IActivityView> childActivities;
                if (parentActivity.AreLazyChildrenLoaded && parentActivity.HasLazyLoadedChildren)
                {
                    childActivities = GetSortedViewModels(parentActivity.SubElements.OfType<IActivityView>());
                }
                else
                {
                    childActivities = new List<IActivityView>();
                }

                // Deletions come first so the move check compares only the rows that are still
                // wanted; non-activity rows such as the old create row are always removed here and
                // added again below.
                RemoveDeletedChildren(parentGanttChartItem, childActivities);
                // If the remaining rows are out of order, all descendant rows are removed and
                // RefreshChildItems creates them again in order.
                if (CheckIfAnyChildWasMoved(parentGanttChartItem, childActivities))
                {
                    RemoveAllChildren(parentGanttChartItem);
                    oldChildCount = 0;
                }
                // Read after the removals; only rows below the parent were removed, so its index
                // is unchanged.
                int parentItemIndex = GanttChartItems.IndexOf(parentGanttChartItem);
                if (childActivities.Count > 0)
                {
                    var childItems = GetChildGanttChartItems(parentGanttChartItem, recursive: false);
                    RefreshChildItems(parentActivity, parentItemIndex, parentGanttChartItem.Indentation, childItems, childActivities, out lastChildIndex);
                }
                else
                {
                    // With no child activities the subtree ends at the parent itself, so a create
                    // row goes directly below it.
                    lastChildIndex = parentItemIndex;
                }
                // The create row goes right after the last descendant and extends lastChildIndex
                // by one.
                if (InsertCreateActivityItem(parentActivity, lastChildIndex + 1, parentGanttChartItem.Indentation + 1) != null)
                {
                    lastChildIndex += 1;
                }

                // On a collapsed parent whose child count changed, IsExpanded is set to true and
                // back to false, so the row goes through both expansion states with its new set of
                // children.
                if (!parentGanttChartItem.IsExpanded && !parentActivity.IsExpanded && oldChildCount != childActivities.Count)
                {
                    parentGanttChartItem.IsExpanded = true;
                    parentGanttChartItem.IsExpanded = false;
                }

                UpdateItemSummaryFlags(parentActivity, parentGanttChartItem);
            }
            finally
            {
                IsRefreshing = oldIsRefreshing;
            }
        }

        /// <summary>
        /// Walks the desired children in order with a running list index: existing rows, matched by
        /// Tag reference, are refreshed in place, missing ones are inserted at that index, and each
        /// child's subtree is rebuilt recursively. Example: a parent at index 4 with indentation 1
        /// gets its first child at index 5 with indentation 2; if that subtree ends at index 8, the
        /// next child goes to 9. Null parent values mean the root: index 0 and indentation 0.
        /// </summary>
        private void RefreshChildItems(IActivityView parentActivity, int? parentItemIndex, int? parentItemIndentation, List<GanttChartItem> childItems, List<IActivityView> childActivities, out int lastChildIndex)
        {
            int currentChildIndex = parentItemIndex != null ? parentItemIndex.Value + 1 : 0;
            int indentation = parentItemIndentation != null ? parentItemIndentation.Value + 1 : 0;
            // At the root, index 0 belongs to the filter row when one exists.
            if (currentChildIndex == 0 && GridFilterGanttChartItem != null)
            {
                currentChildIndex++; // skip root filter bar item
            }
            for (int i = 0; i < childActivities.Count; i++)
            {
                var childActivity = childActivities[i];
                // Existing rows are reused where they are; the caller has already removed rows
                // that were out of relative order.
                var childGanttChartItem = childItems.FirstOrDefault(item => item.Tag == childActivity);
                if (childGanttChartItem == null)
                {
                    childGanttChartItem = InsertGanttChartItem(childActivity, currentChildIndex, indentation);
                    // A new row gets its dependencies here, and its successors are reconciled too
                    // so flows into the new row are shown.
                    RefreshControlFlows(childActivity, childGanttChartItem, refreshSuccessors: true);
                }
                else
                {
                    InternalRefreshGanttChartItem(childActivity, childGanttChartItem);
                }

                RefreshGanttChartItemChildren(childGanttChartItem, out lastChildIndex);

                currentChildIndex = lastChildIndex + 1;
            }
            // With at least one child this equals the last index of the last subtree; with none it
            // is the slot just before the first child position.
            lastChildIndex = currentChildIndex - 1;
        }

        /// <summary>
        /// Full reconciliation of the root rows: removes rows of deleted roots, clears everything
        /// if the remaining roots are out of order, then rebuilds every subtree. Unlike the nested
        /// refreshes, it always sets IsRefreshing to false on exit.
        /// </summary>
        internal void RefreshGanttChart()
        {
            try
            {
                IsRefreshing = true;
                var rootActivities = GetSortedViewModels(_projectPlanView.SubElements.OfType<IActivityView>());
                RemoveDeletedRootChildren(rootActivities);
                if (CheckIfAnyChildWasMoved(null, rootActivities))
                {
                    // The filter row is kept because GetRootGanttChartItems skips it.
                    RemoveAllItems();
                }
                // Read after the removals so only the remaining root rows are reused.
                var childItems = GetRootGanttChartItems();
                int lastChildIndex;
                RefreshChildItems(null, null, null, childItems, rootActivities, out lastChildIndex);
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// Unsubscribes from every view model, row and the plan, then empties the grid, the row
        /// list and all pending state; the converter has no plan view afterwards.
        /// </summary>
        internal void Clear(ExtendedGanttChartDataGrid ganttChartDataGrid)
        {
            foreach (var ganttChartItem in GanttChartItems)
            {
                var viewModel = ganttChartItem.Tag as IActivityView;
                if (viewModel != null)
                {
                    UnregisterItemViewModelEventHandlers(viewModel);
                }
                UnregisterItemEventHandlers(ganttChartItem);
            }
            if (_projectPlanView != null)
            {
                UnregisterProjectPlanViewModelEventHandlers(_projectPlanView);
                _projectPlanView = null;
            }

            GridFilterGanttChartItem = null;
            TimingChangingActivity = null;

            ganttChartDataGrid.Columns.Clear();
            ganttChartDataGrid.Items.Clear();
            _ganttChartItemsByActivityId.Clear();
            GanttChartItems.Clear();
            ganttChartDataGrid.Items = null;

            _changedActivitiesForRefreshParents.Clear();
            _viewModelsWhereSubElementsChanged.Clear();
            _modifiedPredecessorItems = null;
            _currentExpandingItem = null;
        }

        /// <summary>
        /// Returns true when the existing child rows appear in a different relative order than in
        /// childActivities; activities without a row are ignored. Example: rows A, B, C and desired
        /// order A, X, C, B: A is at 0 as expected, X is skipped, and C is found at 2 but expected
        /// at 1, so the result is true.
        /// </summary>
        private bool CheckIfAnyChildWasMoved(GanttChartItem ganttChartItem, List<IActivityView> childActivities)
        {
            List<GanttChartItem> childItems;
            if (ganttChartItem == null)
            {
                childItems = GetRootGanttChartItems();
            }
            else
            {
                childItems = GetChildGanttChartItems(ganttChartItem, recursive: false);
            }
            var existentActivityViewModels = childItems.Select(i => i.Tag).OfType<IActivityView>().ToList();
            int index = 0;
            for (int i = 0; i < childActivities.Count; i++)
            {
                var childActivity = childActivities[i];
                if (existentActivityViewModels.Contains(childActivity))
                {
                    // there is a existent item
                    if (existentActivityViewModels.IndexOf(childActivity) != index)
                    {
                        // it was at a different position
                        return true;
                    }
                    index++;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks each root row of a snapshot, last first, and removes it with its subtree when its
        /// activity is no longer among the roots; the filter row is never checked.
        /// </summary>
        private void RemoveDeletedRootChildren(IEnumerable<IActivityView> rootActivities)
        {
            var items = GetRootGanttChartItems();
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var item = items[i];
                var activity = item.Tag as IActivityView;
                if (activity == null || !rootActivities.Contains(activity))
                {
                    RemoveGanttChartItemWithChildren(item);
                }
            }
        }

        /// <summary>
        /// Does the same for the direct children of one row; rows whose Tag isn't an activity are
        /// always removed.
        /// </summary>
        private void RemoveDeletedChildren(GanttChartItem ganttChartItem, IEnumerable<IActivityView> childActivities)
        {
            var items = GetChildGanttChartItems(ganttChartItem, recursive: false);
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var item = items[i];
                var activity = item.Tag as IActivityView;
                if (activity == null || !childActivities.Contains(activity))
                {
                    RemoveGanttChartItemWithChildren(item);
                }
            }
        }

        /// <summary>
        /// Descendants are removed first, while the item's index still marks where they start.
        /// </summary>
        private void RemoveGanttChartItemWithChildren(GanttChartItem item)
        {
            RemoveAllChildren(item);
            RemoveGanttChartItem(item);
        }

        private void RemoveAllItems()
        {
            var items = GetRootGanttChartItems();
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var item = items[i];
                RemoveGanttChartItemWithChildren(item);
            }
        }

        private void RemoveAllChildren(GanttChartItem ganttChartItem)
        {
            var items = GetChildGanttChartItems(ganttChartItem, recursive: true);
            RemoveGanttChartItems(items);
        }

        /// <summary>
        /// Removes rows from last to first.
        /// </summary>
        private void RemoveGanttChartItems(List<GanttChartItem> items)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                RemoveGanttChartItem(items[i]);
            }
        }

        /// <summary>
        /// Drops the dictionary entry only if it still points at this row, because a newer row for
        /// the same activity may already have replaced it. It then unsubscribes and removes every
        /// dependency into or out of the row.
        /// </summary>
        private void RemoveGanttChartItem(GanttChartItem ganttChartItem)
        {
            var viewModel = ganttChartItem.Tag as IActivityView;
            if (viewModel != null)
            {
                GanttChartItem currentGanttChartItem;
                if (_ganttChartItemsByActivityId.TryGetValue(viewModel.EntityId.Id, out currentGanttChartItem))
                {
                    if (currentGanttChartItem == ganttChartItem)
                    {
                        _ganttChartItemsByActivityId.Remove(viewModel.EntityId.Id);
                    }
                }
                UnregisterItemViewModelEventHandlers(viewModel);
            }

            UnregisterItemEventHandlers(ganttChartItem);

            RemoveDependencies(ganttChartItem);
            GanttChartItems.Remove(ganttChartItem);
        }

        /// <summary>
        /// Removes the row's own predecessors and, by scanning all rows, every predecessor item
        /// whose Item is this row.
        /// </summary>
        private void RemoveDependencies(GanttChartItem ganttChartItemToRemove)
        {
            RemovePredecessorItems(ganttChartItemToRemove, ganttChartItemToRemove.Predecessors.ToList());
            foreach (var ganttChartItem in GanttChartItems)
            {
                var predecessorItemsToRemove = ganttChartItem.Predecessors.Where(pred => pred.Item == ganttChartItemToRemove).ToList();
                RemovePredecessorItems(ganttChartItem, predecessorItemsToRemove);
            }
        }

        private void RemovePredecessorItems(GanttChartItem ganttChartItem, List<PredecessorItem> predecessorItemsToRemove)
        {
            foreach (var predecessorItemToRemove in predecessorItemsToRemove)
            {
                ganttChartItem.Predecessors.Remove(predecessorItemToRemove);
            }
        }

        /// <summary>
        /// Scans forward from the item up to the first row with the same or a smaller indentation.
        /// Example: for rows A(0), B(1), C(2), D(1), E(0), A's direct children are B and D, and its
        /// recursive children are B, C and D.
        /// </summary>
        private List<GanttChartItem> GetChildGanttChartItems(GanttChartItem ganttChartItem, bool recursive)
        {
            var resultItems = new List<GanttChartItem>();
            for (int i = GanttChartItems.IndexOf(ganttChartItem) + 1; i < GanttChartItems.Count; i++)
            {
                var item = GanttChartItems[i];
                if (item.Indentation <= ganttChartItem.Indentation)
                {
                    break;
                }
                if (recursive || item.Indentation == ganttChartItem.Indentation + 1)
                {
                    resultItems.Add(item);
                }
            }
            return resultItems;
        }

        /// <summary>
        /// Returns every row at indentation 0 except the filter row.
        /// </summary>
        internal List<GanttChartItem> GetRootGanttChartItems()
        {
            var resultItems = new List<GanttChartItem>();
            int indentation = 0;
            for (int i = 0; i < GanttChartItems.Count; i++)
            {
                var item = GanttChartItems[i];
                if (item == GridFilterGanttChartItem)
                {
                    continue;
                }
                if (item.Indentation == indentation)
                {
                    resultItems.Add(item);
                }
            }

            return resultItems;
        }

        /// <summary>
        /// Unsubscribing first keeps a handler from being attached twice; removing a handler that
        /// isn't attached does nothing.
        /// </summary>
        private void RegisterProjectPlanViewModelEventHandlers(IProjectPlanView projectPlanView)
        {
            UnregisterProjectPlanViewModelEventHandlers(projectPlanView);
            projectPlanView.ChildViewModelsChanged += OnProjectPlanViewModelChildViewModelsChanged;
            if (projectPlanView.SubElements != null)
            {
                projectPlanView.SubElements.CollectionChanged += OnProjectPlanViewModelSubElementsCollectionChanged;
            }
        }

        private void UnregisterProjectPlanViewModelEventHandlers(IProjectPlanView projectPlanView)
        {
            projectPlanView.ChildViewModelsChanged -= OnProjectPlanViewModelChildViewModelsChanged;
            if (projectPlanView.SubElements != null)
            {
                projectPlanView.SubElements.CollectionChanged -= OnProjectPlanViewModelSubElementsCollectionChanged;
            }
        }

        private void RegisterItemViewModelEventHandlers(IActivityView activityView)
        {
            UnregisterItemViewModelEventHandlers(activityView); // otherwise if the Activity was moved, the event handler is registered multiple times
            activityView.PropertyChanged += OnItemViewModelPropertyChanged;
            activityView.SubElementsCollectionChanged += OnItemViewModelSubElementsCollectionChanged;
            activityView.InputControlCollectionChanged += OnItemViewModelInputControlCollectionChanged;
        }

        private void UnregisterItemViewModelEventHandlers(IActivityView activityView)
        {
            activityView.PropertyChanged -= OnItemViewModelPropertyChanged;
            activityView.SubElementsCollectionChanged -= OnItemViewModelSubElementsCollectionChanged;
            activityView.InputControlCollectionChanged -= OnItemViewModelInputControlCollectionChanged;
        }

        private void RegisterItemEventHandlers(GanttChartItem ganttChartItem)
        {
            UnregisterItemEventHandlers(ganttChartItem);
            ganttChartItem.TimingChanged += OnItemTimingChanged;
        }

        private void UnregisterItemEventHandlers(GanttChartItem ganttChartItem)
        {
            ganttChartItem.TimingChanged -= OnItemTimingChanged;
        }

        bool _onlyRegisterChangesForModifiedPredecessorItems = false;
        /// <summary>
        /// While true, modified predecessor items are only collected; switching back to false
        /// updates the collected items' line points in one pass. Setting the same value again does
        /// nothing.
        /// </summary>
        public bool OnlyRegisterChangesForModifiedPredecessorItem
        {
            set
            {
                if (_onlyRegisterChangesForModifiedPredecessorItems != value)
                {
                    _onlyRegisterChangesForModifiedPredecessorItems = value;
                    if (!_onlyRegisterChangesForModifiedPredecessorItems)
                    {
                        HandleRegisteredModifiedPredecessors();
                    }
                }
            }
            get
            {
                return _onlyRegisterChangesForModifiedPredecessorItems;
            }
        }

        /// <summary>
        /// Each collected item recomputes its dependency line points once, and then the list is
        /// discarded.
        /// </summary>
        private void HandleRegisteredModifiedPredecessors()
        {
            if (_modifiedPredecessorItems != null)
            {
                foreach (var predecessorItem in _modifiedPredecessorItems)
                {
                    // name changed, but there occur to be no side effects
                    // in the original GanttChart, this is "UpdateComputedDependencyLinePoints"
                    predecessorItem.UpdateOptimizedComputedDependencyLinePoints();
                }
                _modifiedPredecessorItems = null;
            }
        }

        private void OnItemTimingChanged(object sender, EventArgs e)
        {
            // Ignores changes made during a refresh by this class or while the plan has refresh
            // disabled.
            if (!HandleItemChangedEvents || IsRefreshing || _projectPlanView.RefreshDisabled)
            {
                return; // item changes by internal changes
            }
            var changedItem = sender as GanttChartItem;
            if (changedItem == null)
            {
                // item change event must be sent from an item
                return;
            }
            TimingChangingActivity = changedItem.Tag as IActivityView;
        }

        /// <summary>
        /// Only marks the activity; its child rows are rebuilt later, when the activity reports
        /// Synchronized in OnItemViewModelPropertyChanged.
        /// </summary>
        private void OnItemViewModelSubElementsCollectionChanged(object sender, EventArgs e)
        {
            if (!HandleItemChangedEvents || IsRefreshing || _projectPlanView.RefreshDisabled)
            {
                return; // item changes by internal changes
            }
           
            var changedViewModel = sender as IActivityView;
            if (changedViewModel == null)
            {
                // the sender must be a view model of an activity
                return;
            }
            _viewModelsWhereSubElementsChanged.Add(changedViewModel.AsViewModel);
        }

        private void OnItemViewModelInputControlCollectionChanged(object sender, EventArgs e)
        {
            if (!HandleItemChangedEvents || IsRefreshing || _projectPlanView.RefreshDisabled)
            {
                return; // item changes by internal changes
            }
        }

        /// <summary>
        /// A bracketed sort key names an indexer value, and indexer changes arrive with the
        /// property name "Item[]". So any such change counts as a sort change when at least one
        /// bracketed key exists.
        /// </summary>
        private bool IsSortProperty(string propertyName)
        {
            if (_sortColumnKeys.Contains(propertyName))
            {
                return true;
            }

            if (propertyName == "Item[]" && _sortColumnKeys.Any(c => c.StartsWith("[")))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Acts by property name: sort changes on unsynchronized activities are deferred,
        /// IsExpanded syncs the row, HasInlineCreateActivityRow rebuilds the children, and a change
        /// to Synchronized refreshes the row, its children or its parent. Other property changes
        /// are ignored here.
        /// </summary>
        private void OnItemViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!HandleItemChangedEvents || IsRefreshing || _projectPlanView.RefreshDisabled)
            {
                return; // item changes by internal changes
            }
            var activityView = sender as IActivityView;
            if (activityView == null)
            {
                // as soon as this is activated for other viewmodel we must distinguish this in the event handler
                return; // the sender must be a view model of an activity
            }

            if (IsSortProperty(e.PropertyName) && activityView.ViewModelState != ViewModelState.Synchronized)
            {
                // register the changed activity for refreshing parents
                _changedActivitiesForRefreshParents.Add(activityView);
                // after changes of sub elements we just do a complete refresh of the activity, but we must refresh the parents also to reorder
                return;
            }

            if (e.PropertyName == "IsExpanded")
            {
                HandleItemViewModelExpansionChanged(activityView);
                return;
            }
            else if (e.PropertyName == "HasInlineCreateActivityRow" && activityView.ViewModelState == ViewModelState.Synchronized)
            {
                // The children are rebuilt so the create-activity row is added or removed.
                RefreshGanttChartItemChildren(activityView);
                if (activityView.HasInlineCreateActivityRow)
                {
                    var ganttChartItem = GetGanttChartItemByActivity(activityView);
                    if (ganttChartItem != null)
                    {
                        // visible on creation, but afterwards the visibility will be handled by OnItemViewModelPropertyChanged ("IsExpanded"
                        ganttChartItem.IsExpanded = true;
                    }
                }
                return;
            }

            if (e.PropertyName != "ViewModelState")
            {
                return;
            }

            // on external changes we must wait until the internal operation is finished, unstable state changes can occur because this may take some time

            if (activityView.ViewModelState != ViewModelState.Synchronized)
            {
                // wait for refresh of whole tree because of refreshing some dependencies
                return;
            }

            // Every unsynchronized ancestor is marked for a full child rebuild and this row is not
            // refreshed now, so a later Synchronized event of that ancestor rebuilds its subtree,
            // including this row.
            bool allParentsUnchanged = true;
            for (var parent = activityView.ParentViewModel as IActivityView; parent != null; parent = parent.ParentViewModel as IActivityView)
            {
                if (parent.ViewModelState != ViewModelState.Synchronized)
                {
                    allParentsUnchanged = false;
                    _viewModelsWhereSubElementsChanged.Add(parent.AsViewModel); // this parent needs a complete refresh -> not use _changedActivitiesForRefreshParents here
                }
            }
            if (allParentsUnchanged)
            {
                if (_changedActivitiesForRefreshParents.Contains(activityView))
                {
                    // parent was already refreshed, we do not refresh again to avoid loops
                    var parentActivityView = activityView.ParentViewModel as IActivityView;
                    var parentProjectPlanView = activityView.ParentViewModel as IProjectPlanView;
                    if (parentActivityView != null || parentProjectPlanView != null)
                    {
                        // If a sibling is still marked, only this activity's mark is dropped and
                        // the parent rebuild is left to that sibling. Example: siblings X and Y
                        // both changed Position; X synchronizes first and is unmarked, then Y
                        // synchronizes, finds no marked sibling and rebuilds the parent once.
                        if (_changedActivitiesForRefreshParents.Any(a => a != activityView && a.ParentViewModel != null && (a.ParentViewModel == parentActivityView || a.ParentViewModel == parentProjectPlanView)))
                        {
                            _changedActivitiesForRefreshParents.Remove(activityView);
                            return;
                        }
                        // A null parentActivityView here means the parent is the plan, so the
                        // whole chart is rebuilt.
                        RefreshGanttChartItemChildren(parentActivityView);
                        return;
                    }
                }
                else
                {
                    // Includes child rows only when the activity's sub-elements were marked as
                    // changed.
                    RefreshGanttChartItem(activityView, recursive: _viewModelsWhereSubElementsChanged.Contains(activityView.AsViewModel));
                }
            }
        }

        private void RefreshGanttChartItem(IActivityView activityView, bool recursive)
        {
            var oldIsRefreshing = IsRefreshing;
            try
            {
                IsRefreshing = true;
                var ganttChartItem = GetGanttChartItemByActivity(activityView);
                if (ganttChartItem != null)
                {
                    InternalRefreshGanttChartItem(activityView, ganttChartItem);
                    if (recursive)
                    {
                        RefreshGanttChartItemChildren(ganttChartItem);
                    }
                }
            }
            finally
            {
                IsRefreshing = oldIsRefreshing;
            }
        }

        /// <summary>
        /// A null activity stands for the plan root; an activity without a row is ignored.
        /// </summary>
        private void RefreshGanttChartItemChildren(IActivityView parentActivityView)
        {
            if (parentActivityView != null)
            {
                var parentGanttItem = GetGanttChartItemByActivity(parentActivityView);
                if (parentGanttItem != null)
                {
                    RefreshGanttChartItemChildren(parentGanttItem);
                }
            }
            else
            {
                RefreshGanttChart();
            }
        }

        /// <summary>
        /// Acts only when the row and the view model disagree; UpdateItemSummaryFlags then sets
        /// IsExpanded, which stays false while children aren't loaded.
        /// </summary>
        private void HandleItemViewModelExpansionChanged(IActivityView activityView)
        {
            if (activityView.ViewModelState == ViewModelState.Synchronized)
            {
                var ganttChartItem = GetGanttChartItemByActivity(activityView);
                if (ganttChartItem != null && ganttChartItem.IsExpanded != activityView.IsExpanded)
                {
                    UpdateItemSummaryFlags(activityView, ganttChartItem);
                }
            }
        }

        /// <summary>
        /// Unlike the item handlers, the plan-level handlers don't check IsRefreshing, so any plan
        /// change that passes the guard rebuilds the whole chart.
        /// </summary>
        private void OnProjectPlanViewModelChildViewModelsChanged(object sender, EventArgs e)
        {
            if (!HandleItemChangedEvents || _projectPlanView.RefreshDisabled)
            {
                return; // item changes by internal changes
            }
            if (!(sender is IProjectPlanView))
            {
                return; // the sender must be a view model of project plan
            }
            RefreshGanttChart();
        }

        private void OnProjectPlanViewModelSubElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!HandleItemChangedEvents || _projectPlanView.RefreshDisabled)
            {
                return; // item changes by internal changes
            }
            RefreshGanttChart();
        }

        internal void ExpandAllLoadedActivities()
        {
            foreach (var ganttChartItem in GanttChartItems)
            {
                var activityViewModel = ganttChartItem.Tag as IActivityView;
                if (activityViewModel != null)
                {
                    if (activityViewModel.AreLazyChildrenLoaded && activityViewModel.SubElements.Count > 0) // otherwise it would be not possible to exand manually later and look like a bug
                    {
                        // When event handling is on, this reaches OnItemViewModelPropertyChanged,
                        // which updates the row's expansion.
                        activityViewModel.IsExpanded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Changing it from true to false raises AfterRefresh; methods that may run nested save and
        /// restore the old value, so only the end of the outermost refresh raises it.
        /// </summary>
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            private set
            {
                if (_isRefreshing != value)
                {
                    _isRefreshing = value;
                    if (!_isRefreshing)
                    {
                        RaiseAfterRefresh();
                    }
                }
            }
        }

        private void RaiseAfterRefresh()
        {
            if (AfterRefresh != null)
            {
                AfterRefresh(this, new EventArgs());
            }
        }

        /// <summary>
        /// Creates the filter row only once; a null filter, or any later call, returns the existing
        /// row, which may be null.
        /// </summary>
        public GanttChartItem CreateFilterItem(GridFilterViewModel gridFilter)
        {
            if (gridFilter == null || GridFilterGanttChartItem != null)
            {
                return GridFilterGanttChartItem;
            }

            var ganttChartItem = new GanttChartItem();
            ganttChartItem.Indentation = 0;
            ganttChartItem.Tag = gridFilter;
            ganttChartItem.IsExpanded = false; // independently of filter visibility to avoid problems with dependencies (rows become hidden), afterwards if set to true indentation does not work in the gantt chart
            ganttChartItem.BarVisibility = System.Windows.Visibility.Hidden;
            // Hidden when the filter bar is hidden, while the row itself stays in the list.
            ganttChartItem.IsHidden = !gridFilter.IsFilterBarVisible;
            GridFilterGanttChartItem = ganttChartItem;
            GanttChartItems.Insert(0, GridFilterGanttChartItem);

            return GridFilterGanttChartItem;
        }

        /// <summary>
        /// Adds each item at most once and creates the list on first use;
        /// HandleRegisteredModifiedPredecessors consumes the list.
        /// </summary>
        public void RegisterModifiedPredecessorItem(CustomizedPredecessorItem predecessorItem)
        {
            if (_modifiedPredecessorItems == null)
            {
                _modifiedPredecessorItems = new List<CustomizedPredecessorItem>();
            }
            if (!_modifiedPredecessorItems.Contains(predecessorItem))
            {
                _modifiedPredecessorItems.Add(predecessorItem);
            }
        }

        /// <summary>
        /// Reads a column's value through the activity indexer, with brackets stripped from a key
        /// such as "[Name]" to give "Name". Four tick-based keys are replaced by their values
        /// converted with TickCalculator into the plan's WorkloadUnit, or into its TimeUnit for
        /// DurationInTicks.
        /// </summary>
        public object GetFilterValue(IActivityView activityView, GridColumnViewModel gridColumn)
        {
            var filterKey = gridColumn.Key;
            if (filterKey.StartsWith("[") && filterKey.EndsWith("]"))
            {
                filterKey = filterKey.Substring(1, filterKey.Length - 2);
            }

            // The indexer is read for every key, including the four whose values are replaced
            // below.
            var value = activityView[filterKey];

            if (filterKey == "WorkloadInResourceTicks")
            {
                value = TickCalculator.ConvertTicksInTimeUnit(activityView.WorkloadInResourceTicks, _projectPlanView.WorkloadUnit, 288000000000L);
            }
            if (filterKey == "FixedPlannedWorkloadInTicks")
            {
                value = TickCalculator.ConvertTicksInTimeUnit(activityView.FixedPlannedWorkloadInTicks, _projectPlanView.WorkloadUnit, 288000000000L);
            }
            if (filterKey == "WorkloadFromRequirements")
            {
                value = TickCalculator.ConvertTicksInTimeUnit(activityView.WorkloadFromRequirements, _projectPlanView.WorkloadUnit, 288000000000L);
            }
            if (filterKey == "DurationInTicks")
            {
                value = TickCalculator.ConvertTicksInTimeUnit(activityView.DurationInTicks, _projectPlanView.TimeUnit, 288000000000L);
            }
            return value;
        }
    }
}
