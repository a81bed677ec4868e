/*
 * Code-behind for a WPF dialog that searches the selected domain for users and lets them be
 * checked in an Infragistics XamDataGrid. Every handler reads a SelectDomainUsersDialogModel from
 * DataContext and does nothing if DataContext is of another type. While the model or its selected
 * domain reports IsWorking, keys in the panel are swallowed and closing is cancelled. Searches go
 * through ExecuteSearchUsers, which finishes on the UI thread by attaching results and refreshing
 * each row's IsVisibleInList flag and the all-checked state. The same flag refresh also runs when
 * the grid filter or the domain selection changes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectDomainUsersDialog.xaml
    /// </summary>
    public partial class SelectDomainUsersDialog
    {
        public SelectDomainUsersDialog()
        {
            InitializeComponent();
        }

        #region Event handlers

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Set window's DialogResult
            DialogResult = true;
        }

        /// <summary>
        /// PreviewKeyDown tunnels from the root down, so marking it handled here keeps every child
        /// control of the panel from receiving keys while a load or search is running.
        /// </summary>
        private void DockPanel_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var dialogModel = DataContext as SelectDomainUsersDialogModel;
            if (dialogModel == null)
                return;

            //if we are working => swallow the event
            if (dialogModel.IsWorking ||
                (dialogModel.SelectedDomain != null && dialogModel.SelectedDomain.IsWorking))
                e.Handled = true;
        }

        /// <summary>
        /// Cancelling Closing keeps the dialog open, including through OK, until the model and the
        /// selected domain both stop working.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var dialogModel = DataContext as SelectDomainUsersDialogModel;
            if (dialogModel == null)
                return;

            //if we are working => do not close
            if (dialogModel.IsWorking ||
                (dialogModel.SelectedDomain != null && dialogModel.SelectedDomain.IsWorking))
                e.Cancel = true;
        }

        /// <summary>
        /// Space toggles the check state of all highlighted rows together rather than one row at a
        /// time, so a multi-row selection stays consistent.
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

            // Example: three highlighted rows, two checked and one not, gives anyUnselected true
            // and all three become checked; if all three were checked, all become unchecked.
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

        private void SearchUsersButton_OnClick(object sender, RoutedEventArgs e)
        {
            var dialogModel = DataContext as SelectDomainUsersDialogModel;
            if (dialogModel == null)
                return;

            // Unlike the Enter key path, this does not check IsWorking first.
            ExecuteSearchUsers(dialogModel);
        }

        private void LoadDomainButton_OnClick(object sender, RoutedEventArgs e)
        {
            var dialogModel = DataContext as SelectDomainUsersDialogModel;
            if (dialogModel == null)
                return;

            //if we are working => swallow the event
            if (dialogModel.IsWorking ||
                (dialogModel.SelectedDomain != null && dialogModel.SelectedDomain.IsWorking))
                e.Handled = true;

            dialogModel.GetAdditionalDomainsAsync();
        }

        private void SearchTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter starts a search; a search is not started while work is in progress or no
            // domain is selected.
            if (e.Key != Key.Enter && e.Key != Key.Return)
                return;

            var dialogModel = DataContext as SelectDomainUsersDialogModel;
            if (dialogModel == null ||
                dialogModel.IsWorking ||
                dialogModel.SelectedDomain == null ||
                dialogModel.SelectedDomain.IsWorking)
                return;

            ExecuteSearchUsers(dialogModel);

            e.Handled = true;
        }

        /// <summary>
        /// The existing user collections are copied with ToList before the asynchronous search, so
        /// the search works on a snapshot of them.
        /// </summary>
        private void ExecuteSearchUsers(SelectDomainUsersDialogModel dialogModel)
        {
            if (dialogModel == null || dialogModel.SelectedDomain == null)
                return;

            // TaskScheduler.FromCurrentSynchronizationContext captures the UI context of the
            // calling handler, so the continuation may touch the grid and the model. The
            // continuation has no options, so it runs whether the search completes, faults or is
            // cancelled.
            dialogModel.SelectedDomain.SearchDomainUsersAsync(
                    dialogModel.ExistingDatabaseUsers.ToList(),
                    dialogModel.ExistingOrganizationUsers.ToList(),
                    searchTextBox.Text,
                    dialogModel.UserCreationContext)
                    .ContinueWith(cur =>
                        {
                            // Results are attached first, so the visibility refresh and the
                            // all-checked update that follow see the new users.
                            dialogModel.AttachToUsers(dialogModel.SelectedDomain);
                            UpdateUserVisibleFlags(UsersDataGrid);
                            dialogModel.UpdateAllElementsAreChecked(dialogModel.SelectedDomain);
                        }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void UsersDataGrid_RecordFilterChanged(object sender, RecordFilterChangedEventArgs e)
        {
            var xamGrid = sender as XamDataGrid;
            UpdateUserVisibleFlags(xamGrid);
        }

        /// <summary>
        /// Copies the grid's filter result into each DomainUserViewModel: rows that pass the filter
        /// get true, rows that fail get false. Records holding other item types are skipped, and a
        /// null grid or RecordManager leaves all flags unchanged.
        /// </summary>
        private void UpdateUserVisibleFlags(XamDataGrid xamGrid)
        {
            if (xamGrid == null || xamGrid.RecordManager == null)
                return;

            //do filters match => items are visible
            foreach (var cur in xamGrid.RecordManager.GetFilteredInDataRecords())
            {
                var viewModel = cur.DataItem as DomainUserViewModel;
                if (viewModel != null)
                    viewModel.IsVisibleInList = true;
            }

            //filters doesn't match => element is hidden
            foreach (var cur in xamGrid.RecordManager.GetFilteredOutDataRecords())
            {
                var viewModel = cur.DataItem as DomainUserViewModel;
                if (viewModel != null)
                    viewModel.IsVisibleInList = false;
            }
        }

        #endregion

        /// <summary>
        /// Recomputes the flags against the grid's current filter whenever the domain selection
        /// changes.
        /// </summary>
        private void cbDomain_SelectionChanged(object sender, SelectionChangedEventArgs e)
            => UpdateUserVisibleFlags(UsersDataGrid);
    }
}
