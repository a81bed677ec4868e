/*
 * Static helpers for Infragistics XamGrid hierarchies in requirement views. They clear selection
 * across a set of grids, map column keys to feature settings, keep a backlog view model's
 * SortExpressions in step with grid sorting, copy sorting from one grid to the others, clear
 * filters through nested bands and group rows, and run a row view model's default command when its
 * name cell is clicked. Filter clearing runs from ClearAllXamGridFilters into the recursive
 * ClearFilterCells, which hands each filter cell to ClearFilterCell. ClearFilterCell uses the one
 * static CommandSource. SynchronizeXamGridSort relies on the caller's updateSortExpressions
 * callback and on a ref flag shared across calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Infragistics;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Converters;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Comparer;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Extensions
{
	/// <summary>
	/// Various helper methods for working with child grids in the UI component
	/// </summary>
	public class XamGridHelpers
	{
		/// <summary>
		/// The command source used by all grid helper methods to clear filters
		/// </summary>
		private static readonly XamGridFilteringCommandSource CommandSource = new XamGridFilteringCommandSource();

		/// <summary>
		/// Deselect all other xam grid cells provided on child bands of the visible grid
		/// </summary>
		public static void DeselectOtherXamGridCells(XamGrid xamGrid, List<XamGrid> containedXamGrids)
		{
			// Equals keeps the initiating grid out of the loop. If xamGrid is not in the list,
			// every contained grid is cleared.
			foreach (var containedGrid in containedXamGrids.Where(containedGrid => !containedGrid.Equals(xamGrid)))
			{
				DeselectXamGridCells(containedGrid);
			}
		}

		/// <summary>
		/// Deselect all Xam Grid Cells
		/// </summary>
		public static void DeselectXamGridCells(XamGrid containedGrid)
		{

			// The null check lets a grid with no active cell go straight to clearing its
			// selection.
			if (containedGrid.ActiveCell != null)
			{
				containedGrid.ActiveCell.IsActive = false;
			}

			// Clearing the active item and all three selection collections leaves no row, cell or
			// column selected in this grid.
			containedGrid.ActiveItem = null;
			containedGrid.SelectionSettings.SelectedRows.Clear();
			containedGrid.SelectionSettings.SelectedCells.Clear();
			containedGrid.SelectionSettings.SelectedColumns.Clear();
		}

		/// <summary>
		/// Get the common xam grid feature mapping the relates column key's to features
		/// </summary>
		public static Dictionary<string, XamGridColumnFeatures> GetCommonXamGridFeatureMapping()
		{
			// Several keys in the returned dictionary share these instances, so a change to one
			// entry's features shows up under every key mapped to the same object. Each call
			// builds new instances.
			var filterableNonGroupableFeatures = new XamGridColumnFeatures { IsFilterable = true, IsGroupable = false };
			var notFilterableNotGroupableNotMovableFeatures = new XamGridColumnFeatures { IsFilterable = false, IsGroupable = false, IsMovable = false };

			// State columns sort by CurrentStatePosition and fall back to CurrentStateName. The
			// icon variant below sorts the same way but cannot be filtered or grouped.
			var filterableGroupableStateFeatures =
				new XamGridColumnFeatures { IsFilterable = true, IsGroupable = true, SortComparer = new CurrentStateComparer { PropertyName = "CurrentStatePosition", FallBackPropertyName = "CurrentStateName" } };

			var notFilterableNotGroupableStateFeatures =
				new XamGridColumnFeatures { IsFilterable = false, IsGroupable = false, SortComparer = new CurrentStateComparer { PropertyName = "CurrentStatePosition", FallBackPropertyName = "CurrentStateName" } };

			var filterableGroupableRelativeRankFeatures = new XamGridColumnFeatures
			{
				IsFilterable = true,
				IsGroupable = true,
				SortComparer = new RelativeRankComparer { PropertyName = "RelativeRank" },
				FilterType = XamGridFilterType.RangeFromTo
			};

			var filterableGroupablePriorityFeatures =
				new XamGridColumnFeatures { IsFilterable = true, IsGroupable = true, SortComparer = new LongFromPropertyNameComparer { PropertyName = "Priority" } };

			// PlannedWorkload sorts as a long. Its range filter values pass through
			// TicksToManDaysConverter.
			var filterableGroupablePlannedWorkloadFeatures = new XamGridColumnFeatures
			{
				IsFilterable = true,
				IsGroupable = true,
				SortComparer = new LongFromPropertyNameComparer { PropertyName = "PlannedWorkload" },
				FilterValueConverter = new TicksToManDaysConverter(),
				FilterType = XamGridFilterType.RangeFromTo
			};

			// Identifier sorts as a string but filters with the IntegerDefault filter type.
			var filterableNotGroupableIdFeatures =
				new XamGridColumnFeatures { IsFilterable = true, IsGroupable = false, SortComparer = new StringFromPropertyNameComparer { PropertyName = "Identifier" }, FilterType = XamGridFilterType.IntegerDefault };

			var filterableGroupableBooleanFeatures =
				new XamGridColumnFeatures { IsFilterable = true, IsGroupable = true, FilterType = XamGridFilterType.IntegerDefault };

			// Keys must match column keys exactly. The bracketed keys are the full-name form used
			// for the extension property columns.
			return new Dictionary<string, XamGridColumnFeatures>
			       {
				       { "Name", filterableNonGroupableFeatures },
				       { "RequirementName", filterableNonGroupableFeatures },
				       { "UseCaseName", filterableNonGroupableFeatures },
				       { "Icon", notFilterableNotGroupableNotMovableFeatures },
				       { "Identifier", filterableNotGroupableIdFeatures },
				       { "CurrentStateName", filterableGroupableStateFeatures },
				       { "CurrentStateIcon", notFilterableNotGroupableStateFeatures },
				       { "RelativeRank", filterableGroupableRelativeRankFeatures },
				       { "Priority", filterableGroupablePriorityFeatures },
				       { "PlannedWorkload", filterableGroupablePlannedWorkloadFeatures },
				       { "IsPatternContext", filterableGroupableBooleanFeatures },
				       { "IsPlaceholder", filterableGroupableBooleanFeatures },
				       { "IsAcceptedInput", filterableGroupableBooleanFeatures },
				       { "IsAcceptedOutput", filterableGroupableBooleanFeatures },
				       { "IsFixed", filterableGroupableBooleanFeatures },
				       { "RequirementId", notFilterableNotGroupableNotMovableFeatures },
				       { "UseCaseId", notFilterableNotGroupableNotMovableFeatures },
				       { "ElementRankId", notFilterableNotGroupableNotMovableFeatures },
				       { "StereoTypeId", notFilterableNotGroupableNotMovableFeatures },
				       { "CurrentStateId", notFilterableNotGroupableNotMovableFeatures },
				       {
					       "AssociatedProjectUsers",
						   notFilterableNotGroupableNotMovableFeatures
				       },
				       {
					       "[Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.QueryInstancePropertyExtension.AssociatedProjectUsersInitials]",
						   notFilterableNotGroupableNotMovableFeatures
				       },
				       {
					       "[Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.QueryInstancePropertyExtension.AssociatedProjectUsers]",
						   notFilterableNotGroupableNotMovableFeatures
				       }
			       };
		}

		/// <summary>
		/// Updates sorting for the Requirement Backlog and temporarily stores the sorting for the XamGrid
		/// </summary>
		/// <param name="xamGrid">The XamGrid currently being viewed</param>
		/// <param name="requirementsBacklogPackageViewModel">The RequirementsBacklogPackageViewModel used to store the sort order</param>
		/// <param name="isInitialSort">Whether it is the initial sort.</param>
		public static void UpdateRelativeRankSort(XamGrid xamGrid, RequirementsBacklogPackageViewModel requirementsBacklogPackageViewModel, bool isInitialSort)
		{
			// Null input returns silently and leaves the grid and view model unchanged.
			if(xamGrid == null || requirementsBacklogPackageViewModel == null)
			{
				return;
			}

			var treeQueryViewModelAsGridView = requirementsBacklogPackageViewModel.GetTreeGridViewModel() as ISortableTreeGridView;
			// initialSort is true only when the view model yields an ISortableTreeGridView whose
			// GridColumns is not null.
			var initialSort = isInitialSort && treeQueryViewModelAsGridView != null && treeQueryViewModelAsGridView.GridColumns != null;

			if (initialSort)
			{
				// On the initial sort, a stored configuration that sorts on several columns, or on
				// any column other than RelativeRank, makes the method return without touching the
				// grid. For example, Priority with SortIndex 0 and RelativeRank with SortIndex 1
				// gives a count of 2, so it returns. A configuration sorting only on RelativeRank,
				// or on nothing, continues.
				var sortableColumns = treeQueryViewModelAsGridView.GridColumns.Count(col => col.SortIndex.HasValue);
				var hasColumnsWithSortOrderExceptRelativeRank = treeQueryViewModelAsGridView.GridColumns.Any(col => col.Key != "RelativeRank" && col.SortIndex.HasValue);
				if (sortableColumns > 1 || hasColumnsWithSortOrderExceptRelativeRank)
				{
					return;
				}
			}

			// relativeRankColumn is non-null only when exactly one stored column has a SortIndex
			// and that column is RelativeRank. When it is null, the code below falls back to
			// Descending.
			var relativeRankColumn = treeQueryViewModelAsGridView == null || treeQueryViewModelAsGridView.GridColumns == null || treeQueryViewModelAsGridView.GridColumns.Count(col => col.SortIndex.HasValue) != 1
						? null
						: treeQueryViewModelAsGridView.GridColumns.FirstOrDefault(col => col.Key == "RelativeRank" && col.SortIndex.HasValue);

			requirementsBacklogPackageViewModel.SortExpressions.Clear();
			var relativeRankXamColumn = xamGrid.Columns.FirstOrDefault(c => c.Key == "RelativeRank") as Column;
			// The RelativeRank default applies only when the grid has a RelativeRank column and
			// nothing is sorted yet. The direction is Ascending only if the stored column says
			// ASCENDING; with no stored sort it is Descending.
			if (relativeRankXamColumn != null && !xamGrid.SortingSettings.SortedColumns.Any())
			{
				requirementsBacklogPackageViewModel.SortExpressions.Clear();
				requirementsBacklogPackageViewModel.SortExpressions.Add("RelativeRank", relativeRankColumn != null && relativeRankColumn.SortOrder == SortOrderKind.ASCENDING ? "Ascending" : "Descending");
				// On the initial sort the grid itself is also sorted by RelativeRank.
				// FirstSortDirection is set before the column is added to SortedColumns.
				if (isInitialSort)
				{
					xamGrid.SortingSettings.FirstSortDirection = (relativeRankColumn != null) && (relativeRankColumn.SortOrder == SortOrderKind.ASCENDING) ? SortDirection.Ascending : SortDirection.Descending;
					xamGrid.SortingSettings.SortedColumns.Add(relativeRankXamColumn);
				}
			}

			// The initial sort ends here. Later calls rebuild SortExpressions from the grid's
			// actual sorted columns.
			if (isInitialSort)
			{
				return;
			}

			// Clearing again discards the RelativeRank default added above, so the expressions
			// reflect only the columns the grid really sorts. Columns whose IsSorted is None are
			// skipped.
			requirementsBacklogPackageViewModel.SortExpressions.Clear();
			foreach (Column column in xamGrid.SortingSettings.SortedColumns)
			{
				if (column.IsSorted == SortDirection.None)
				{
					continue;
				}
				var sortOrder = column.IsSorted == SortDirection.Descending ? "Descending" : "Ascending";
				requirementsBacklogPackageViewModel.SortExpressions.Add(column.Key, sortOrder);
			}
		}

        /// <summary>
        /// Synchronization from one XamGrid to all other XamGrid
        /// </summary>
        /// <param name="xamGrid">The xam grid initiating the synchronization</param>
        /// <param name="containedGrids">The enumerable of contained grids</param>
        /// <param name="sortingXamGrids">List of the rest XamGrids for synchronization</param>
        /// <param name="updateSortExpressions">Action to update the sort expression for the viewmodel</param>
        /// <param name="changeAllGridsSorting">Flag indicating whether to change sorting in all XamGrids</param>
        public static void SynchronizeXamGridSort(XamGrid xamGrid, IEnumerable<XamGrid> containedGrids, IList<XamGrid> sortingXamGrids, 
            Action<XamGrid, bool> updateSortExpressions, ref bool changeAllGridsSorting)
        {
            // While the flag is false, any call returns at once. The flag is false only during the
            // copy loop below, so calls made with the same flag during that loop do nothing.
            if(!changeAllGridsSorting)
            {
                return;
            }

	        if (xamGrid == null)
	        {
		        throw new ArgumentNullException("xamGrid");
	        }

	        if (containedGrids == null)
	        {
		        throw new ArgumentNullException("containedGrids");
	        }

	        if (sortingXamGrids == null)
	        {
		        throw new ArgumentNullException("sortingXamGrids");
	        }

	        if (updateSortExpressions == null)
	        {
		        throw new ArgumentNullException("updateSortExpressions");
	        }

	        // With zero or one contained grid there is nothing to copy to, so only the initiating
	        // grid's expressions are updated.
	        if (containedGrids.Count() <= 1)
	        {
		        updateSortExpressions(xamGrid, false);
		        return;
	        }

            // sortingXamGrids works as a to-do list. An empty list means a new synchronization:
            // the initiator's expressions are updated, and a fresh list of all other grids is
            // built. That list is assigned to the parameter, so the caller's own list object is
            // not filled. A non-empty list has its first entry removed instead.
            if (sortingXamGrids.Count() == 0)
            {
                updateSortExpressions(xamGrid, false);
                sortingXamGrids = new List<XamGrid>(containedGrids);
                sortingXamGrids.Remove(xamGrid);
            }
            else
            {
                sortingXamGrids.RemoveAt(0);
            }

            // If no grid is left to update, the method returns and leaves the flag true.
            if (sortingXamGrids.Count() <= 0) return;

            changeAllGridsSorting = false;
            foreach (XamGrid grid in sortingXamGrids)
            {
                // The initiating grid's sorted columns are read again for each target grid.
                var initialSortedColumns = xamGrid.SortingSettings.SortedColumns;
                // A source with no sorting clears the target and updates its expressions at once.
                // Otherwise the target is cleared and rebuilt below.
                if (initialSortedColumns.Count == 0)
                {
                    grid.SortingSettings.SortedColumns.Clear();
                    updateSortExpressions(grid, false);
                }
                else
                {
                    grid.SortingSettings.SortedColumns.Clear();
                }

                // Columns are matched by key against the target's data columns. The null check
                // skips keys the target grid lacks.
                IDictionary<Column, SortDirection> sortedColumns = new Dictionary<Column, SortDirection>();
                for (int i = 0; i < initialSortedColumns.Count; i++)
                {
                    var column = grid.Columns.DataColumns[initialSortedColumns[i].Key];
                    if (column != null)
                    {
                        sortedColumns.Add(column, initialSortedColumns[i].IsSorted);
                    }
                }

                // length is the index of the last column to add. Because the target's
                // SortedColumns was cleared, index j always points at the column just added.
                int j = 0, length = sortedColumns.Count - 1;
                foreach (var column in sortedColumns)
                {
                    // The last column gets an explicit direction only when it differs from the
                    // target's FirstSortDirection. For example, with source Name Ascending and
                    // Priority Descending, and a target FirstSortDirection of Descending: Name is
                    // added and set to Ascending, then Priority is added without setting IsSorted.
                    if (j == length && grid.SortingSettings.FirstSortDirection == column.Value)
                    {
                        grid.SortingSettings.SortedColumns.Add(column.Key);
                    }
                    else if (j == length)
                    {
                        grid.SortingSettings.SortedColumns.Add(column.Key);
                        grid.SortingSettings.SortedColumns[j].IsSorted = column.Value;
                    }
                    else
                    {
                        grid.SortingSettings.SortedColumns.Add(column.Key);
                        grid.SortingSettings.SortedColumns[j].IsSorted = column.Value;
                    }

                    j++;
                }

                // The target's expressions are updated once its sorting has been rebuilt.
                updateSortExpressions(grid, false);
            }
            // The work list is emptied and the flag restored, so the next sort change starts a new
            // synchronization.
            sortingXamGrids.Clear();
            changeAllGridsSorting = true;
        }

		/// <summary>
		/// Clear all filters
		/// </summary>        
		/// <param name="grid">Grid to clear filters in.</param>
		public static void ClearAllXamGridFilters(XamGrid grid)
		{
			// Top-level row filters are removed first, then filter cells are cleared through every
			// row level.
			grid.FilteringSettings.RowFiltersCollection.Clear();
			ClearFilterCells(grid.Rows);
		}

		/// <summary>
		/// Clear the filter cells recursively for data rows
		/// </summary>
		public static void ClearFilterCells(RowCollection rows)
		{
			// A null or empty collection ends the recursion.
			if (rows == null || !rows.Any())
			{
				return;
			}

			// The first row's type decides how the whole collection is treated: either as data
			// rows or as group-by rows.
			if (((rows[0]).RowType == RowType.DataRow))
			{
				// Filter cells come from the top filter row of the first row's RowsManager. Only
				// FilterRowCell instances are kept.
				foreach (var filterRowCell in (((RowsManager)rows[0].Manager).FilterRowTop).Cells.Cast<Cell>().Select(cell => cell).OfType<FilterRowCell>())
				{
					ClearFilterCell(filterRowCell);
				}

				// Only rows with children are visited.
				foreach (var dataRow in rows.Where(dataRow => dataRow.HasChildren))
				{
					foreach (var childBand in dataRow.ChildBands)
					{
						childBand.RowFiltersCollection.Clear();
						// Each child band's filters are cleared and the recursion goes into the
						// rows of every child band.
						ClearFilterCells(childBand.Rows);
					}
				}

			}
			else if ((rows[0]).GetType() == typeof(GroupByRow))
			{
				// Each group's filters are cleared and its child rows are recursed into before the
				// filter cells of the group's own top filter row are cleared.
				foreach (var groupByRow in rows.Cast<GroupByRow>())
				{
					groupByRow.RowFiltersCollection.Clear();
					ClearFilterCells(groupByRow.Rows);
					foreach (var filterRowCell in (((RowsManager)groupByRow.Rows[0].Manager).FilterRowTop).Cells.Cast<Cell>().Select(cell => cell).OfType<FilterRowCell>())
					{
						ClearFilterCell(filterRowCell);
					}
				}
			}
		}

		/// <summary>
		/// Clear the filter in the cell passed in
		/// </summary>
		private static void ClearFilterCell(FilterRowCell cell)
		{
			// A null cell is ignored.
			if (cell == null)
			{
				return;
			}

			// Each call creates a new ClearFilters command, binds it to the shared static
			// CommandSource, and executes it on the cell.
			var clearFilters = new ClearFilters();
			clearFilters.CommandSource = CommandSource;
			clearFilters.Execute(cell);
		}

		/// <summary>
		/// Execute default command for objects if contextId is not provided.
		/// </summary>
		public static void ExecuteDefaultCommandOnNameColumn(object sender, MouseButtonEventArgs e)
		{
			// The handler works only when the event comes from a XamGrid.
			var xamGrid = sender as XamGrid;
			if (xamGrid == null)
			{
				return;
			}

			CellControl cellControl;
			// Any exception from FindAncestor is treated as a click outside a cell.
			try
			{
				cellControl = VisualHelper.FindAncestor<CellControl>(e.OriginalSource as DependencyObject);
			}
			catch
			{
				return;
			}

			if (cellControl == null)
			{
				return;
			}

			var cell = cellControl.Cell as Cell;
			var column = cellControl.Column;
			// Clicks on cells being edited, or on cells without a row or column, are ignored.
			if (cell == null || cell.IsEditing || column == null || cell.Row == null)
			{
				return;
			}

			// Only rows whose data is a ViewModel can run a default command.
			var viewModel = cell.Row.Data as ViewModel;
			if (viewModel == null)
			{
				return;
			}

			var columnKey = column.Key;
			var viewModelFullName = viewModel.GetType().FullName;

			bool canNavigateInOtherView = false;

			// Navigation is allowed only for the "Name" column of the five listed view model
			// types, or the "RequirementName" column of the one type named by its full-name
			// string. Any other column keeps canNavigateInOtherView false.
			switch (columnKey)
			{
				case "Name":
					canNavigateInOtherView = viewModelFullName == typeof(RequirementsBacklogRequirementViewModel).FullName || viewModelFullName == typeof(RequirementsBacklogRequirementReferenceViewModel).FullName || viewModelFullName == typeof(RequirementsBacklogUseCaseViewModel).FullName || viewModelFullName == typeof(RequirementsBacklogUseCaseReferenceViewModel).FullName || viewModelFullName == typeof(RequirementsSchedulingActivityRealizeReqRshipViewModel).FullName;
					break;
				case "RequirementName":
					canNavigateInOtherView = viewModelFullName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.UserStoryBoardRealizeRequirementViewModel";
					break;
			}

			if (!canNavigateInOtherView)
			{
				return;
			}

			// The grid's DataContext is passed as the context view model, along with whether the
			// redirection keys are pressed. The event is marked handled only when the command
			// reports success, so otherwise the click continues to other handlers.
			if (viewModel.ExecuteDefaultCommand(xamGrid.DataContext as ViewModel, ClientKind.Any, Keyboard.Modifiers.AreRedirectionKeysPressed(), false, false))
			{
				e.Handled = true;
			}
		}
	}
}
