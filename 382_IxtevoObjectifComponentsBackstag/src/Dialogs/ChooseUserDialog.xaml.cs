using System.Linq;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ChooseUserDialog.xaml
    /// </summary>
    public partial class ChooseUserDialog
    {
        public ChooseUserDialog()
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

        private void UsersDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            //does the sender of the Loaded event correctly cast to a XamDataGrid?
            var xamGrid = sender as XamDataGrid;
            if (xamGrid == null)
                return;

            // Without a ChooseUserDialogModel the columns keep their default visibility and the
            // operator default is not set either.
            var viewModel = DataContext as ChooseUserDialogModel;
            if (viewModel == null)
                return;

            // New filter cells start with Contains, so typing part of a name matches without
            // picking an operator.
            xamGrid.FieldSettings.FilterOperatorDefaultValue = ComparisonOperator.Contains;

            // Indexing FieldLayouts[0] and the field names throws if the grid has no layout yet or
            // the fields are renamed; this runs on Loaded so the layout exists by then.
            xamGrid
                .FieldLayouts[0]
                .Fields["IsAdministrator"]
                .Visibility = viewModel.HideIsAdministratorColumn ?
                Visibility.Collapsed :
                Visibility.Visible;

            xamGrid
                .FieldLayouts[0]
                .Fields["ParentOrganizationName"]
                .Visibility = viewModel.HideParentOrganizationNameColumn ?
                    Visibility.Collapsed :
                    Visibility.Visible;
        }

        /// <summary>
        /// Space toggles all selected rows as a group: if any of them is unchecked, all become
        /// checked, otherwise all become unchecked. For example, selected rows checked, unchecked,
        /// checked all end checked.
        /// </summary>
        private void UsersDataGrid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //has the space key been pressed?
            if (e.Key != System.Windows.Input.Key.Space)
                return;

            //does the sender of the KeyDown event correctly cast to a XamDataGrid?
            var xamGrid = sender as XamDataGrid;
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
        /// Keeps IsVisibleInList in step with the grid filter, true for filtered-in rows and false
        /// for filtered-out ones, so model logic can tell which rows the user sees.
        /// </summary>
        private void UsersDataGrid_RecordFilterChanged(object sender, RecordFilterChangedEventArgs e)
        {
            var xamGrid = sender as XamDataGrid;
            if (xamGrid == null || xamGrid.RecordManager == null)
                return;

            //do filters match => items are visible
            foreach (var cur in xamGrid.RecordManager.GetFilteredInDataRecords())
            {
                var viewModel = cur.DataItem as AvailableUserViewModel;
                if (viewModel != null)
                    viewModel.IsVisibleInList = true;
            }

            //filters doesn't match => element is hidden
            foreach (var cur in xamGrid.RecordManager.GetFilteredOutDataRecords())
            {
                var viewModel = cur.DataItem as AvailableUserViewModel;
                if (viewModel != null)
                    viewModel.IsVisibleInList = false;
            }
        }
    }
}
