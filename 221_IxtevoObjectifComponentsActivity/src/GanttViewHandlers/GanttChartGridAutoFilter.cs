/*
 * Applies a grid filter bar's column filters to the Gantt chart items of a
 * GanttChartItemsConverter, hiding each activity row that fails any filter while keeping the
 * ancestors of matching rows visible. The constructor wires two events: filter property changes
 * re-run or toggle filtering, and each converter refresh rebuilds the values offered by every
 * column filter and then re-applies them. While filtering, the converter's item-changed handling
 * is turned off and predecessor items are set to only register their line changes; both are
 * restored afterwards. Clear detaches the events and drops both references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using System.ComponentModel;
using Ixtevo.RiaFramework.RiaViewModel;
using DlhSoft.Windows.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.GanttViewHandlers
{
    public class GanttChartGridAutoFilter
    {

        GanttChartItemsConverter _ganttChartItemsConverter;
        GridFilterViewModel _gridFilter;

        /// <summary>
        /// Subscribes first, then has the converter create the filter item, then fills the
        /// available values and applies the current filters, so the chart starts out filtered.
        /// </summary>
        public GanttChartGridAutoFilter(GanttChartItemsConverter ganttChartItemsConverter, GridFilterViewModel gridFilter)
        {
            _ganttChartItemsConverter = ganttChartItemsConverter;
            _ganttChartItemsConverter.AfterRefresh += this.OnGanttChartItemsConverterAfterRefresh;
            _gridFilter = gridFilter;
            _gridFilter.PropertyChanged += this.OnFilterPropertyChanged;
            _ganttChartItemsConverter.CreateFilterItem(_gridFilter);
            this.InitAvailableFilterColumnValues();
            InvokeColumnFilters();
        }

        /// <summary>
        /// After Clear both fields are null; InvokeColumnFilters, UpdateGridFilterVisibility and
        /// InitAvailableFilterColumnValues then return at once, and a second Clear does nothing.
        /// </summary>
        public void Clear()
        {
            if (_ganttChartItemsConverter != null)
            {
                _ganttChartItemsConverter.AfterRefresh -= this.OnGanttChartItemsConverterAfterRefresh;
                _ganttChartItemsConverter = null;
            }
            if (_gridFilter != null)
            {
                _gridFilter.PropertyChanged -= this.OnFilterPropertyChanged;
                _gridFilter = null;
            }
        }

        private void UpdateGridFilterVisibility()
        {
            if (_gridFilter == null)
                return;
            if (_ganttChartItemsConverter.GridFilterGanttChartItem == null)
                return;
            // Nothing is done when the filter row's hidden state already matches the bar's
            // visibility, so repeated notifications don't re-run the filters. Showing the bar
            // re-applies the filters; hiding it unhides every activity row.
            if (_ganttChartItemsConverter.GridFilterGanttChartItem.IsHidden == !_gridFilter.IsFilterBarVisible)
                return;
            _ganttChartItemsConverter.GridFilterGanttChartItem.IsHidden = !_gridFilter.IsFilterBarVisible;
            if (_gridFilter.IsFilterBarVisible)
                InvokeColumnFilters();
            else
                UnhideAllItems();
        }

        private void OnFilterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ColumnFilters")
            {
                this.InvokeColumnFilters();
            }
            else if (e.PropertyName == "IsFilterBarVisible")
            {
                this.UpdateGridFilterVisibility();
            }
        }

        /// <summary>
        /// Only filters with a grid column and a set value take part; with none, every activity row
        /// is marked visible.
        /// </summary>
        public void InvokeColumnFilters()
        {
            if (_gridFilter == null)
                return;
            if (_gridFilter.IsFilterBarVisible == false)
                return;
            List<GridColumnFilterViewModel> columnFilters = new List<GridColumnFilterViewModel>();
            foreach (GridColumnFilterViewModel columnFilter in _gridFilter.ColumnFilters)
            {
                if (columnFilter.GridColumn == null)
                    continue;
                if (columnFilter.IsFilterValueSet)
                    columnFilters.Add(columnFilter);
            }
            // The previous HandleItemChangedEvents value is kept so the finally block can put it
            // back even after an exception.
            bool tempFilterOptimizedChanges = _ganttChartItemsConverter.HandleItemChangedEvents;
            try
            {
                _ganttChartItemsConverter.HandleItemChangedEvents = false;
                _ganttChartItemsConverter.OnlyRegisterChangesForModifiedPredecessorItem = true;
                Dictionary<IActivityView, bool> hiddenFlagsByActivityView = new Dictionary<IActivityView, bool>();
                // ToList makes the loop walk a copy of the item list rather than the live
                // collection.
                foreach (GanttChartItem ganttChartItem in _ganttChartItemsConverter.GanttChartItems.ToList())
                {
                    IActivityView activityView = ganttChartItem.Tag as IActivityView;
                    if (activityView == null)
                        continue;
                    bool isHidden = false;
                    if (columnFilters.Any())
                    {
                        // A row is hidden as soon as one filter rejects its value, so the filters
                        // combine with AND and the remaining filters are not checked.
                        foreach (var columnFilter in columnFilters)
                        {
                            object filterValue = _ganttChartItemsConverter.GetFilterValue(activityView, columnFilter.GridColumn);
                            if (!columnFilter.CheckFilter(filterValue))
                            {
                                isHidden = true;
                                break;
                            }
                        }
                        // A visible row also marks its ancestors visible through
                        // AddItemHiddenToDictionary, so a matching child keeps its parent chain
                        // shown.
                        this.AddItemHiddenToDictionary(activityView, isHidden, hiddenFlagsByActivityView);
                    }
                    else
                        hiddenFlagsByActivityView.Add(activityView, false);
                }
                // Flags are written level by level: pass 0 handles rows with Indentation 0, pass 1
                // those with 1, and so on. The loop stops at the first level with no rows; with
                // levels 0, 1 and 2 it makes four passes, the last finding nothing.
                int value = 0;
                bool found = true;
                while (found)
                {
                    found = false;
                    foreach (var hiddenFlagByActivityView in hiddenFlagsByActivityView)
                    {
                        IActivityView activityView = hiddenFlagByActivityView.Key;
                        GanttChartItem ganttChartItem = _ganttChartItemsConverter.GetGanttChartItemByActivity(activityView);
                        if (ganttChartItem == null)
                            continue;
                        if (ganttChartItem.Indentation == value)
                        {
                            found = true;
                            bool isHidden = hiddenFlagByActivityView.Value;
                            // Only rows whose state changes are written.
                            if (ganttChartItem.IsHidden != isHidden)
                                ganttChartItem.IsHidden = isHidden;
                        }
                    }
                    value += 1;
                }
                _ganttChartItemsConverter.OnlyRegisterChangesForModifiedPredecessorItem = false;
            }
            catch (Exception ex)
            {
                // Errors are reported to ErrorProvider rather than rethrown, and the finally block
                // still resets both converter flags.
                ErrorProvider.Instance.AddError(ex);
            }
            finally
            {
                _ganttChartItemsConverter.OnlyRegisterChangesForModifiedPredecessorItem = false;
                _ganttChartItemsConverter.HandleItemChangedEvents = tempFilterOptimizedChanges;
            }
        }

        /// <summary>
        /// Recursion stops at the first ancestor whose ParentViewModel is not an IActivityView.
        /// Example: a matching grandchild writes false for itself, its parent and its grandparent;
        /// a hidden row writes only its own entry.
        /// </summary>
        private void AddItemHiddenToDictionary(IActivityView activityView, bool isHidden, Dictionary<IActivityView, bool> hiddenFlagsByItemView)
        {
            hiddenFlagsByItemView[activityView] = isHidden;
            if (!isHidden)
            {
                IActivityView parentActivityView = activityView.ParentViewModel as IActivityView;
                if (parentActivityView != null)
                    this.AddItemHiddenToDictionary(parentActivityView, isHidden, hiddenFlagsByItemView);
            }
        }

        /// <summary>
        /// Items whose Tag is not an IActivityView are left as they are; every hidden activity row
        /// is shown again.
        /// </summary>
        public void UnhideAllItems()
        {
            foreach (var ganttChartItem in _ganttChartItemsConverter.GanttChartItems.ToList())
            {
                // Skip grid filter
                if ((ganttChartItem.Tag is IActivityView) == false)
                    continue;
                if (ganttChartItem.IsHidden)
                    ganttChartItem.IsHidden = false;
            }
        }

        /// <summary>
        /// Rebuilds the offered values from the current items and then re-applies the filters; the
        /// converter's AfterRefresh handler calls it.
        /// </summary>
        public void InitColumnFilters()
        {
            this.InitAvailableFilterColumnValues();
            InvokeColumnFilters();
        }

        public void InitAvailableFilterColumnValues()
        {
            if (_gridFilter == null)
                return;
            // Every column filter is cleared and given its default values first, so values from
            // rows that no longer exist don't linger.
            this.ClearAndInitAvailableColumnFilterValues();
            foreach (var ganttChartItem in _ganttChartItemsConverter.GanttChartItems.ToList())
            {
                IActivityView activityView = ganttChartItem.Tag as IActivityView;
                if (activityView == null)
                    continue;
                foreach (var columnFilter in _gridFilter.ColumnFilters)
                {
                    if (columnFilter.GridColumn == null)
                        continue;
                    // Branch order matters: a Text column keyed AssignedResources skips this
                    // branch and lands in the List branch, so its values go through the assigned
                    // resources method. Kinds matching no branch add nothing, and null values are
                    // skipped in every branch.
                    if (columnFilter.GridColumn.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Text && columnFilter.GridColumn.Key != "AssignedResources")
                    {
                        object filterValue = _ganttChartItemsConverter.GetFilterValue(activityView, columnFilter.GridColumn);
                        if (filterValue != null)
                            columnFilter.AddAvailableFilterValue(filterValue.ToString());
                    }
                    else if (columnFilter.GridColumn.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Initials
                        || columnFilter.GridColumn.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.CoInitials)
                    {
                        object filterValue = _ganttChartItemsConverter.GetFilterValue(activityView, columnFilter.GridColumn);
                        if (filterValue != null)
                            columnFilter.AddAvailableInitialsFilterValue(filterValue.ToString());
                    }
                    else if (columnFilter.GridColumn.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.List || columnFilter.GridColumn.Key == "AssignedResources")
                    {
                        object filterValue = _ganttChartItemsConverter.GetFilterValue(activityView, columnFilter.GridColumn);
                        if (filterValue != null)
                            columnFilter.AddAvailableAssignedResourcesFilterValue(filterValue.ToString());
                    }
                    else if (columnFilter.GridColumn.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Enum)
                    {
                        object filterValue = _ganttChartItemsConverter.GetFilterValue(activityView, columnFilter.GridColumn);
                        if (filterValue != null)
                        {
                            // Real enum values are added with a localized display text next to
                            // their raw string; other values in an Enum column are added as plain
                            // strings.
                            if (filterValue.GetType().IsEnum)
                                columnFilter.AddAvailableFilterValue(filterValue.ToString(), LocalizationManager.Instance.LocalizeEnumValue(filterValue));
                            else
                                columnFilter.AddAvailableFilterValue(filterValue.ToString());
                        }
                    }
                }
            }
        }

        private void ClearAndInitAvailableColumnFilterValues()
        {
            if (_gridFilter == null)
                return;
            foreach (var columnFilter in _gridFilter.ColumnFilters)
            {
                columnFilter.ClearAvailableFilterValues();
                columnFilter.InitDefaultAvailableFilterColumnValues();
            }
        }

        /// <summary>
        /// A refresh can change the items, so the offered values and hidden flags are recomputed.
        /// </summary>
        private void OnGanttChartItemsConverterAfterRefresh(object sender, EventArgs e)
        {
            this.InitColumnFilters();
        }
    }
}
