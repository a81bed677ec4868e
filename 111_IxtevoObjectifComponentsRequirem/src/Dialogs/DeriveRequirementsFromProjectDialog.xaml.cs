/*
 * Code-behind for a window whose XamDataGrid lists RowViewModel rows from a
 * DeriveRequirementsFromProjectDialogModel. When the grid is set up, it gets extended record
 * selection, the query grid's columns and a visible filter bar. Filter changes send the
 * filtered-in and filtered-out rows to the model, and Space toggles IsSelected on the selected
 * rows. Closing is refused while work is running; otherwise the model and its children are removed
 * from ViewModelFactory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for DeriveRequirementsFromProjectDialog.xaml
	/// </summary>
	public partial class DeriveRequirementsFromProjectDialog : Window
	{
		public DeriveRequirementsFromProjectDialog()
		{
			InitializeComponent();
		}
		#region Grid event handler

		/// <summary>
		/// Returns without changes if the window's DataContext is not the dialog model, the model
		/// has no RequirementsQueryGrid yet, or the sender is not a XamDataGrid.
		/// </summary>
		private void QueryDataGrid_Loaded(object sender, RoutedEventArgs e)
		{
			DeriveRequirementsFromProjectDialogModel vm = DataContext as DeriveRequirementsFromProjectDialogModel;
			if (vm == null)
			{
				return;
			}

			if (vm.RequirementsQueryGrid == null)
			{
				return;
			}

			XamDataGrid xamGrid = sender as XamDataGrid;
			if (xamGrid == null)
			{
				return;
			}

			xamGrid.FieldLayoutSettings.SelectionTypeRecord = SelectionType.Extended;
			QueryComponent.QueryXaml.QueryGridViewLoader.SetAttachedFieldLayouts(xamGrid, vm.RequirementsQueryGrid.Columns);
			xamGrid.SetIsFilterBarVisible(true);
		}

		private void QueryDataGrid_RecordFilterChanged(object sender, RecordFilterChangedEventArgs e)
		{
			XamDataGrid xamGrid = sender as XamDataGrid;
			if (xamGrid == null)
			{
				return;
			}

			UpdateRowVisibleFlags(xamGrid);
		}

		/// <summary>
		/// Repeats the Loaded setup. It reads the window's DataContext rather than e.NewValue, so a
		/// model or query grid that arrives after loading still configures the grid.
		/// </summary>
		private void QueryDataGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			DeriveRequirementsFromProjectDialogModel vm = DataContext as DeriveRequirementsFromProjectDialogModel;
			if (vm == null)
			{
				return;
			}

			if (vm.RequirementsQueryGrid == null)
			{
				return;
			}

			XamDataGrid xamGrid = sender as XamDataGrid;
			if (xamGrid == null)
			{
				return;
			}

			xamGrid.FieldLayoutSettings.SelectionTypeRecord = SelectionType.Extended;
			QueryComponent.QueryXaml.QueryGridViewLoader.SetAttachedFieldLayouts(xamGrid, vm.RequirementsQueryGrid.Columns);
			xamGrid.SetIsFilterBarVisible(true);
		}

		/// <summary>
		/// Cancels every edit except in filter-bar cells, so the rows stay read-only while
		/// filtering still works.
		/// </summary>
		private void QueryDataGrid_EditModeStarting(object sender, EditModeStartingEventArgs e)
		{
			if (e.Cell is FilterCell)
			{
				return;
			}

			e.Cancel = true;
			e.Handled = true;
		}

		private void QueryDataGri_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Space)
			{
				return;
			}

			XamDataGrid xamGrid = sender as XamDataGrid;
			if (xamGrid == null)
			{
				return;
			}

			List<RowViewModel> selectedRows = xamGrid.SelectedItems.Records.OfType<DataRecord>().Select(cur => cur.DataItem).OfType<RowViewModel>().ToList();

			if (selectedRows.Count == 0)
			{
				return;
			}

			// If any selected row is unchecked, all of them are checked; they are cleared only
			// when all are already checked. Example: three selected rows with two checked become
			// all checked, and a second Space clears all three.
			bool select = selectedRows.Any(cur => !cur.IsSelected);
			foreach (RowViewModel row in selectedRows)
			{
				row.IsSelected = select;
			}
			e.Handled = true;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Buttons are checked before the model, so a running command blocks closing even when
			// DataContext is not the dialog model.
			if (IsButtonCommandWorking(ContinueButton) || IsButtonCommandWorking(DeriveButton))
			{
				e.Cancel = true;
				return;
			}

			DeriveRequirementsFromProjectDialogModel vm = DataContext as DeriveRequirementsFromProjectDialogModel;
			if (vm == null)
			{
				return;
			}

			if (vm.IsRequestingSourceQueryDialog || vm.IsLoadingRequirements)
			{
				e.Cancel = true;
				return;
			}

			// Reached only when nothing is busy; if DataContext is not the dialog model, the
			// window closes without this removal.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(vm, withChildren: true);
		}

		private bool IsButtonCommandWorking(Button commandButton)
		{
			// A missing button, or a command that is not a ViewCommand, counts as not working.
			ViewCommand command = commandButton?.Command as ViewCommand;

			if (command == null)
			{
				return false;
			}

			return command.IsWorking;
		}

		private void UpdateRowVisibleFlags(XamDataGrid xamGrid)
		{
			if (xamGrid?.RecordManager == null)
			{
				return;
			}

			DeriveRequirementsFromProjectDialogModel vm = DataContext as DeriveRequirementsFromProjectDialogModel;
			if (vm == null)
			{
				return;
			}

			// Both sets go to the model in one call; AddRow drops records whose DataItem is not a
			// RowViewModel.
			IList<RowViewModel> filteredIn = new List<RowViewModel>();
			IList<RowViewModel> filterdOut = new List<RowViewModel>();

			foreach (DataRecord record in xamGrid.RecordManager.GetFilteredInDataRecords())
			{
				AddRow(record, filteredIn);
			}

			foreach (DataRecord record in xamGrid.RecordManager.GetFilteredOutDataRecords())
			{
				AddRow(record, filterdOut);
			}

			vm.UpdateVisibilityInList(filteredIn, filterdOut);
		}

		private void AddRow(DataRecord record, IList<RowViewModel> rows)
		{
			RowViewModel rowViewModel = record.DataItem as RowViewModel;
			if (rowViewModel == null)
			{
				return;
			}

			rows.Add(rowViewModel);
		}

		#endregion Grid event handler
	}
}
