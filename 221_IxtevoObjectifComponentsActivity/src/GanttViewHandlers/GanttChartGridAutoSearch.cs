/*
 * Finds the next Gantt chart row whose text in one chosen column, or in any available text column,
 * contains the grid's auto-search text, then expands its ancestors, scrolls to it and selects it.
 * SearchNextItem reads the search settings from the grid and picks the columns and the start
 * point, and FindMatchingItem scans the converter's flat item list in order. ExpandParents opens
 * collapsed ancestors from the outermost down, and HighlightMatchingItem moves the grid's current
 * cell and selection. The grid and converter given to the constructor are the only state the
 * methods share. Exceptions in SearchNextItem and FindAndExpandMatchingItem are passed to
 * ErrorProvider and give a false result.
 */
using DlhSoft.Windows.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.Enums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Comparers;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.GanttViewHandlers
{
    public class GanttChartGridAutoSearch
    {
        /// <summary>
        /// Holds the auto-search settings and the current selection, which also serves as the point
        /// the next search resumes from.
        /// </summary>
        private ExtendedGanttChartDataGrid _ganttChartDataGrid;
        /// <summary>
        /// Maps activity view models to Gantt items and supplies the ordered item list and the
        /// per-column cell values that the search compares.
        /// </summary>
        private GanttChartItemsConverter _ganttChartItemsConverter;
        public GanttChartGridAutoSearch(ExtendedGanttChartDataGrid ganttChartDataGrid, GanttChartItemsConverter ganttChartItemsConverter)
        {
            _ganttChartDataGrid = ganttChartDataGrid;
            _ganttChartItemsConverter = ganttChartItemsConverter;
        }

        /// <summary>
        /// Returns true only when a match was found and highlighted. Passing false resumes after
        /// the selected row, so repeated calls step through the matches one by one.
        /// </summary>
        public bool SearchNextItem(bool searchFromBegin)
        {
            try
            {
                // Search needs to be active, with non-blank text and at least one available
                // column. Otherwise nothing moves and false is returned.
                if (!_ganttChartDataGrid.IsAutoSearchActive || string.IsNullOrWhiteSpace(_ganttChartDataGrid.AutoSearchSelectedText) ||
                    _ganttChartDataGrid.AutoSearchAvailableTextColumns == null || !_ganttChartDataGrid.AutoSearchAvailableTextColumns.Any())
                {
                    return false;
                }

                // A null start makes the scan begin at index 0. A selected row whose Tag is not an
                // IActivityView also leaves the start null and restarts the scan at the top.
                var startGanttChartItemWhereToSearch = searchFromBegin ? null : _ganttChartDataGrid.SelectedItem;
                var lastMatchingItemViewModel = startGanttChartItemWhereToSearch?.Tag as IActivityView;
                IActivityView matchingItemViewModel = null;
                GanttChartItem matchingItem = null;

                string matchingColumnKey = null;

                var autoSearchColumns = new List<GridColumnViewModel>();
                // A chosen column that is not among the available columns leaves the list empty,
                // so no row can match.
                if (!string.IsNullOrWhiteSpace(_ganttChartDataGrid.AutoSearchSelectedTextColumn))
                {
                    var matchingColumn = _ganttChartDataGrid.AutoSearchAvailableTextColumns.FirstOrDefault(
                        c => c.Key == _ganttChartDataGrid.AutoSearchSelectedTextColumn);
                    if (matchingColumn != null)
                    {
                        autoSearchColumns.Add(matchingColumn);
                    }
                }
                else
                {
                    autoSearchColumns.AddRange(_ganttChartDataGrid.AutoSearchAvailableTextColumns);
                }

                var filterConditionKind = GridColumnFilterConditionKind.Contains;
                FindAndExpandMatchingItem(_ganttChartDataGrid.AutoSearchSelectedText, autoSearchColumns, filterConditionKind, lastMatchingItemViewModel,
                    out matchingItemViewModel, out matchingItem, out matchingColumnKey);

                // matchingItem is the item that was looked up again after its parents were
                // expanded.
                if (matchingItem != null)
                {
                    HighlightMatchingItem(matchingItem, matchingColumnKey);
                    return true;
                }
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.AddError(e);
            }
            return false;
        }

        private void HighlightMatchingItem(GanttChartItem matchingItem, string matchingColumnKey)
        {
            // If no grid column carries the key, only the row is scrolled into view and the
            // current column stays as it is.
            var matchingColumn = GetColumnByKey(matchingColumnKey);
            if (matchingColumn != null)
            {
                _ganttChartDataGrid.CurrentColumn = matchingColumn;
                _ganttChartDataGrid.ScrollIntoView(matchingItem, matchingColumn);
            }
            else
            {
                _ganttChartDataGrid.ScrollIntoView(matchingItem);
            }

            // Setting SelectedItem here is what lets the next SearchNextItem(false) call continue
            // after this row.
            _ganttChartDataGrid.CurrentItem = matchingItem;
            _ganttChartDataGrid.SelectedItem = matchingItem;

            _ganttChartDataGrid.DataTreeGrid.Focus();
        }

        private DataGridColumn GetColumnByKey(string matchingColumnKey)
        {
            // Columns are checked in grid order, and the first one whose header key equals the
            // match wins.
            foreach (var column in _ganttChartDataGrid.Columns)
            {
                if (GetColumnKey(column) == matchingColumnKey)
                {
                    return column;
                }
            }
            return null;
        }

        private string GetColumnKey(DataGridColumn column)
        {
            // A ContentControl header gives its Tag text and a GridColumnViewModel header gives
            // its Key. Any other header gives an empty string, so that column can only match an
            // empty key.
            var matchingColumnKey = string.Empty;
            var columnHeaderControl = column.Header as ContentControl;
            if (columnHeaderControl != null)
            {
                matchingColumnKey = columnHeaderControl.Tag.ToString();
            }
            else
            {
                var autoSearchColumn = column.Header as GridColumnViewModel;
                if (autoSearchColumn != null)
                {
                    matchingColumnKey = autoSearchColumn.Key;
                }
            }

            return matchingColumnKey;
        }

        public bool FindAndExpandMatchingItem(string autoSearchText, List<GridColumnViewModel> autoSearchColumns, GridColumnFilterConditionKind filterConditionKind,
            IActivityView lastMatchingItemViewModel,
            out IActivityView matchingItemViewModel, out GanttChartItem matchingItem, out string matchingColumnKey)
        {
            matchingItemViewModel = null;
            matchingItem = null;
            matchingColumnKey = null;
            try
            {
                // After expansion, the item is fetched again through the converter by its view
                // model. The result is true only when the converter still returns an item for it.
                if (FindMatchingItem(autoSearchText, autoSearchColumns, filterConditionKind, lastMatchingItemViewModel, out matchingItemViewModel, out matchingItem, out matchingColumnKey))
                {
                    ExpandParents(matchingItem, matchingItemViewModel);
                    matchingItem = _ganttChartItemsConverter.GetGanttChartItemByActivity(matchingItemViewModel);
                    return matchingItem != null;
                }
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.AddError(e);
            }
            return false;
        }

        private void ExpandParents(GanttChartItem item, IActivityView itemViewModel)
        {
            // Walks up the Parent chain and keeps only ancestors whose Tag is an IActivityView, so
            // the list runs from the nearest parent to the root.
            var parent = item.Parent;
            var parentsViewModel = new List<IActivityView>();
            while (parent != null)
            {
                var parentViewModel = parent.Tag as IActivityView;
                if (parentViewModel != null)
                {
                    parentsViewModel.Add(parentViewModel);
                }

                parent = parent.Parent;
            }

            // Reversing puts the root first. For root R > A > item, the list [A, R] becomes [R,
            // A], so R is expanded before A.
            parentsViewModel.Reverse();
            foreach (var parentViewModel in parentsViewModel)
            {
                // Each ancestor is looked up again by its view model instead of reusing the item
                // found while walking up. Both the chart item and the view model are flagged as
                // expanded so they stay in step, and already expanded parents are left alone.
                parent = _ganttChartItemsConverter.GetGanttChartItemByActivity(parentViewModel);
                if (parent != null && !parent.IsExpanded)
                {
                    parent.IsExpanded = true;
                    parentViewModel.IsExpanded = true;
                }
            }
        }

        private bool FindMatchingItem(string autoSearchText, List<GridColumnViewModel> autoSearchColumns, GridColumnFilterConditionKind filterConditionKind,
            IActivityView lastMatchingItemViewModel,
            out IActivityView matchingItemViewModel, out GanttChartItem matchingItem, out string matchingColumnKey)
        {
            matchingItemViewModel = null;
            matchingItem = null;
            matchingColumnKey = null;

            GanttChartItem lastMatchingItem = null;
            if (lastMatchingItemViewModel != null)
            {
                lastMatchingItem = _ganttChartItemsConverter.GetGanttChartItemByActivity(lastMatchingItemViewModel);
            }
            var itemsCollection = _ganttChartItemsConverter.GanttChartItems;

            // The scan starts one past the previous match, so if the last match sat at index 4 the
            // scan begins at 5. With no previous match it starts at 0.
            var indexOfStart = lastMatchingItem != null ? itemsCollection.IndexOf(lastMatchingItem) + 1 : 0;
            // There is no wrap-around. Once the end of the list is reached without a hit, false is
            // returned, and only a searchFromBegin call starts the scan over from the top.
            for (var i = indexOfStart; i < itemsCollection.Count; i++)
            {
                var currentGanttChartItem = itemsCollection[i];
                var currentItemViewModel = currentGanttChartItem.Tag as IActivityView;
                // Rows without an activity view model have no cell values to compare, so they are
                // skipped.
                if (currentItemViewModel == null)
                {
                    continue;
                }

                // Columns are tried in list order, and the first one that satisfies the condition
                // decides the row. Its key is reported so the highlight can move to that cell.
                foreach (var autoSearchColumn in autoSearchColumns)
                {
                    var compareValue = _ganttChartItemsConverter.GetFilterValue(currentItemViewModel, autoSearchColumn);
                    if (GridColumnFilter.CheckFilterCondition(autoSearchColumn, compareValue, filterConditionKind, autoSearchText))
                    {
                        matchingColumnKey = autoSearchColumn.Key;
                        matchingItemViewModel = currentItemViewModel;
                        matchingItem = currentGanttChartItem;
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
