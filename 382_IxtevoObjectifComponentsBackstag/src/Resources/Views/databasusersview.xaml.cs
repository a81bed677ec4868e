/*
 * Handles events for the users grid, whose instance is stored when it loads. Delete works only in
 * administrative mode. It requires each selected user's own delete-access flag, confirms with
 * localized single or multi-target texts and runs the delete operation by name on the database
 * user service. A returned text is reported as an error, and exceptions from key handling go to
 * the error provider. The filter toggle and the right-click selection do nothing until the grid
 * has loaded.
 */
using System;
using System.Linq;
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Views
{
    public partial class UsersView
    {
        /// <summary>
        /// Null until the Loaded handler runs; the filter toggle and right-click handler check it
        /// first.
        /// </summary>
        private XamDataGrid _usersDataGrid;
        
        private void UsersDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            _usersDataGrid = sender as XamDataGrid;
        }

        private void XamDataGrid_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Wraps the whole handler, including the service call, so exceptions are added to the
            // error provider.
            try
            {
                var xamDataGrid = sender as XamDataGrid;
                if (xamDataGrid == null)
                {
                    return;
                }

                if (e.Key == System.Windows.Input.Key.Delete)
                {
                    var dataContext = xamDataGrid.DataContext as UsersViewModel;
                    // Delete is ignored without a UsersViewModel or outside administrative mode.
                    if (dataContext == null || !dataContext.IsAdministrativeMode)
                    {
                        return;
                    }
                    // Only data records whose item is a UserViewModel are kept; other selected
                    // records are skipped.
                    var selectedUsers = xamDataGrid
                        .SelectedItems.Records
                        .OfType<DataRecord>().Select(cur => cur.DataItem)
                        .OfType<UserViewModel>().ToList();
                    // Each user must report delete access; one user without it, or an empty list,
                    // aborts before confirmation.
                    if (!selectedUsers.Any() || selectedUsers.Any(elem => !elem.HasDeleteAccessKind))
                    {
                        return;
                    }

                    string caption;
                    string questionText;
                    // Two or more users choose the multi-target caption and text, with the count
                    // as the format argument; one user uses the single-target texts.
                    if (selectedUsers.Count() > 1)
                    {
                        caption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_MultiTarget");
                        questionText = string.Format(
                        LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Content_MultiTarget"),
                        selectedUsers.Count());
                    }
                    else
                    {
                        caption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_SingleTarget");
                        questionText = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Content_SingleTarget");
                    }
                    var confirm = ViewModelService.ViewService.ConfirmOrCancel(questionText, caption);
    
                    // Any result other than OK ends the handler without deleting.
                    if (confirm == DialogResult.OK)
                    {
                        const string interfaceName = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";
                        const string operationName = "DeleteUsers";
                        // The context is the application's view model, the users are passed as
                        // active items and the selection argument is empty.
                        var resultViewModel = ViewModelService.ExecuteOperation(interfaceName, operationName, ApplicationService.Application.ToViewModel(), selectedUsers, Enumerable.Empty<ViewModel>()) as ResultViewModel;
                        // A non-empty string result becomes a general error with an empty second
                        // field; a null or differently typed result is ignored.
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
            if (_usersDataGrid == null)
            {
                return;
            }
            // The stored bool is negated, so repeated clicks alternate the filter bar between
            // shown and hidden.
            var isFilterBarVisible = (bool) _usersDataGrid.GetValue(XamDataGridExtension.IsFilterBarVisibleProperty);
            _usersDataGrid.SetValue(XamDataGridExtension.IsFilterBarVisibleProperty, !isFilterBarVisible);
        }

        private void DataRecordPresenter_PreviewMouseRightButtonDown(object sender,
            System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_usersDataGrid == null)
            {
                return;
            }

            var recordPresenter = sender as RecordPresenter;
            if (recordPresenter == null)
            {
                return;
            }

            // Clearing first makes the clicked record the only selection and the active one.
            _usersDataGrid.SelectedItems.Records.Clear();
            _usersDataGrid.SelectedItems.Records.Add(recordPresenter.Record);
            _usersDataGrid.ActiveRecord = recordPresenter.Record;
        }
    }
}
