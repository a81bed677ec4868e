/*
 * Handles events for the database users grid, whose instance is kept in a field when it loads. F5
 * runs a refresh operation on the database user service, named as a string. Delete works only in
 * administrative mode. It requires every selected user to hold the access kind of the delete
 * command, asks for confirmation and then runs the delete operation by name. A text result from
 * that operation is reported as an error, and exceptions from key handling go to the error
 * provider. The filter toggle and the right-click selection both use the stored grid and do
 * nothing before it has loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Views
{
    public partial class DatabaseUsersView
    {
        /// <summary>
        /// Read once per type from the delete command's required-access attribute; the Delete key
        /// path checks each selected user against this value.
        /// </summary>
        private static readonly AccessKind _deleteDatabaseUserRequiredAccessKind = CommandRequiredAccessRightAttribute.GetRequiredAccessKindByType(typeof (DatabaseUserViewDeleteCommand));
        /// <summary>
        /// Assigned by the Loaded handler and null until then, so ToggleFilterRow and the
        /// right-click handler return early before the grid has loaded.
        /// </summary>
        private XamDataGrid _databaseUsersDataGrid;

        private void DatabaseUsersDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // The cast yields null when the sender is not a XamDataGrid, which leaves the handlers
            // that depend on this field inactive.
            _databaseUsersDataGrid = sender as XamDataGrid;
        }

        private void XamDataGrid_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Everything, including the service calls, runs inside this block so a failure is
            // added to the error provider instead of leaving the key handler.
            try
            {
                var xamDataGrid = sender as XamDataGrid;
                if (xamDataGrid == null)
                {
                    return;
                }
                if (e.Key == System.Windows.Input.Key.F5)
                {
                    // The grid's view model is passed as the operation context and as the only
                    // active and only selected item.
                    var dataContext = xamDataGrid.DataContext as DatabaseUsersViewModel;
                    var activeRecords = new List<ViewModel>() {dataContext};
                    var selectedRecords = new List<ViewModel>() {dataContext};
                    const string interfaceName = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";
                    const string operationName = "RefreshDatabaseUsers";
                    ViewModelService.ExecuteOperation(interfaceName, operationName, dataContext, activeRecords, selectedRecords, false);
                }
                else if (e.Key == System.Windows.Input.Key.Delete)
                {
                    var dataContext = xamDataGrid.DataContext as DatabaseUsersViewModel;
                    // Without a view model or outside administrative mode, Delete does nothing.
                    if (dataContext == null || !dataContext.IsAdministrativeMode)
                    {
                        return;
                    }
                    // Selected records are unwrapped to their data items, and anything that is not
                    // a data record holding a DatabaseUserViewModel is dropped, so three selected
                    // rows with one foreign item give a list of two.
                    var selectedDatabaseUsers = xamDataGrid
                        .SelectedItems.Records
                        .OfType<DataRecord>().Select(cur => cur.DataItem)
                        .OfType<DatabaseUserViewModel>().ToList();
                    // All or nothing: an empty list, or a single user lacking the required access
                    // kind, cancels the whole delete before any dialog appears.
                    if (!selectedDatabaseUsers.Any() || selectedDatabaseUsers.Any(elem => !elem.HasAccessKind(_deleteDatabaseUserRequiredAccessKind)))
                    {
                        return;
                    }

                    string caption;
                    string questionText;
                    // With more than one user the multi-target texts are used and the count is
                    // passed as the format argument, for example 3; a single user gets the fixed
                    // single-target texts.
                    if (selectedDatabaseUsers.Count() > 1)
                    {
                        caption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_MultiTarget");
                        questionText = string.Format(
                        LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Content_MultiTarget"),
                        selectedDatabaseUsers.Count());
                    }
                    else
                    {
                        caption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_SingleTarget");
                        questionText = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Content_SingleTarget");
                    }
                    var confirm = ViewModelService.ViewService.ConfirmOrCancel(questionText, caption);
    
                    // Only an OK answer deletes; any other dialog result leaves the users
                    // untouched.
                    if (confirm == DialogResult.OK)
                    {
                        const string interfaceName = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";
                        const string operationName = "DeleteDatabaseUsers";
                        // The application's view model is the context, the selected users are the
                        // active items, and the selection argument is empty.
                        var resultViewModel = ViewModelService.ExecuteOperation(interfaceName, operationName, ApplicationService.Application.ToViewModel(), selectedDatabaseUsers, Enumerable.Empty<ViewModel>()) as ResultViewModel;
                        // A non-empty string result is taken as an error message and shown; a null
                        // result or one of another type is ignored.
                        if (resultViewModel != null && !string.IsNullOrEmpty(resultViewModel.StringResult))
                        {
                            var delErrorObj = new GeneralError(resultViewModel.StringResult, string.Empty);
                            ErrorProvider.Instance.AddError(delErrorObj);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

        private void ToggleFilterRow(object sender, RoutedEventArgs e)
        {
            if (_databaseUsersDataGrid == null)
            {
                return;
            }
            // Reads the grid's current filter bar flag as a bool and stores its negation, so each
            // call flips visibility.
            var isFilterBarVisible = (bool) _databaseUsersDataGrid.GetValue(XamDataGridExtension.IsFilterBarVisibleProperty);
            _databaseUsersDataGrid.SetValue(XamDataGridExtension.IsFilterBarVisibleProperty, !isFilterBarVisible);
        }

        private void DataRecordPresenter_PreviewMouseRightButtonDown(object sender,
            System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_databaseUsersDataGrid == null)
            {
                return;
            }

            var recordPresenter = sender as RecordPresenter;
            if (recordPresenter == null)
            {
                return;
            }

            // The clicked row replaces the whole selection and becomes the active record, so
            // selection-based actions see just that row.
            _databaseUsersDataGrid.SelectedItems.Records.Clear();
            _databaseUsersDataGrid.SelectedItems.Records.Add(recordPresenter.Record);
            _databaseUsersDataGrid.ActiveRecord = recordPresenter.Record;
        }
    }
}
