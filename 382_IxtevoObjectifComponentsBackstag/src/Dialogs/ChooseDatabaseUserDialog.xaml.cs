using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Infragistics.Windows.DataPresenter;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ChooseDatabaseUserDialog.xaml
    /// </summary>
    public partial class ChooseDatabaseUserDialog
    {
        public ChooseDatabaseUserDialog()
        {
            InitializeComponent();
        }

        #region Event handlers

        /// <summary>
        /// Setting DialogResult also closes the window when it was opened with ShowDialog.
        /// </summary>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Set window's DialogResult
            DialogResult = true;
        }

        #endregion

        private void UsersDataGrid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //has the space key been pressed?
            if (e.Key != System.Windows.Input.Key.Space)
                return;

            //does the sender of the KeyDown event correctly cast to a XamDataGrid?
            var xamGrid = sender as XamDataGrid;
            // Only an XamDataGrid exposes SelectedItems.Records, so any other sender leaves the
            // key to default handling.
            if (xamGrid == null)
                return;

            //get all selected records
            var selectedViewModels = xamGrid
                .SelectedItems
                .Records
                .OfType<DataRecord>()
                .Select(cur => cur.DataItem)
                .OfType<ViewModel>()
                .ToList();

            // With nothing selected the space key is left to the grid and not swallowed.
            if (selectedViewModels.Count == 0)
                return;

            //are any of them unselected?
            var anyUnselected = selectedViewModels.Any(cur => cur.IsSelected == false);
            //select all selected records if any is unselected, otherwise unselect them all
            foreach (var cur in selectedViewModels)
                cur.IsSelected = anyUnselected;

            //forbid the grid to act upon space character
            e.Handled = true;
        }

        /// <summary>
        /// Copies the grid's filter result onto each row's IsVisibleInList flag, so filtered-in
        /// rows become true and filtered-out rows false; rows of other item types are left as they
        /// are.
        /// </summary>
        private void UsersDataGrid_RecordFilterChanged(object sender, RecordFilterChangedEventArgs e)
        {
            var xamGrid = sender as XamDataGrid;
            if (xamGrid == null || xamGrid.RecordManager == null)
                return;

            //do filters match => items are visible
            foreach (var cur in xamGrid.RecordManager.GetFilteredInDataRecords())
            {
                // Rows whose item is not an AvailableDatabaseUserViewModel keep their current
                // flag.
                var viewModel = cur.DataItem as AvailableDatabaseUserViewModel;
                if (viewModel != null)
                    viewModel.IsVisibleInList = true;
            }

            //filters doesn't match => element is hidden
            foreach (var cur in xamGrid.RecordManager.GetFilteredOutDataRecords())
            {
                var viewModel = cur.DataItem as AvailableDatabaseUserViewModel;
                if (viewModel != null)
                    viewModel.IsVisibleInList = false;
            }
        }
    }
}
