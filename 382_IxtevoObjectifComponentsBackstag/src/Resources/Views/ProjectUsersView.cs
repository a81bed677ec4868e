/*
 * Code-behind for a resource dictionary that connects a project-user grid, a list box and a group
 * tree view to the ProjectUsersViewModel found in each control's DataContext. The grid's Loaded
 * handler stores the grid in a field and subscribes to culture changes. The filter toggle and
 * record-click handlers rely on that field and do nothing until it is set. Clicks and selection
 * changes in each control feed the view model's SelectedItem, and grid selection also sets
 * SelectedProjectUsers and SelectedProjectUser. Pressing Delete in administrative mode asks for
 * confirmation, runs the DeleteProjectUsers operation and reports failures to the ErrorProvider.
 */
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Views
{
    /// <summary>Interaction logic for ProjectUsersView.xaml</summary>
    public partial class ProjectUsersView : ResourceDictionary
    {
        #region Private fields

        /// <summary>
        /// Set by the grid's Loaded handler and null before that. If Loaded fires again, the field
        /// is overwritten with the sender of the latest call.
        /// </summary>
        private XamDataGrid _projectUsersDataGrid;

        #endregion

        #region Event handlers

        private void ProjectUsersDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            _projectUsersDataGrid = sender as XamDataGrid;

            // Removing the handler before adding it keeps a single subscription when Loaded fires
            // more than once. Without this, each reload would add one more handler call per
            // culture change.
            LocalizationManager.Instance.CultureChanged -= LocalizationManager_CultureChanged;
            LocalizationManager.Instance.CultureChanged += LocalizationManager_CultureChanged;
        }

        private void LocalizationManager_CultureChanged(object sender, EventArgs e)
        {
            // This relies on the grid cached by Loaded, which has always run first because Loaded
            // is where the subscription is made.
            var projectUsersViewModel = _projectUsersDataGrid.DataContext as ProjectUsersViewModel;
            if (projectUsersViewModel == null) return;

            // Localization in dynamically created gridcolumns:
            projectUsersViewModel.LocalizedFunctionalScopesHeaderLabel = string.Empty; // get rid of old data
        }

        private void ProjectUsersListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The list has not yet handled the click at this point, so the value pushed is the
            // item that was already selected. Clicking an already selected entry therefore still
            // re-asserts it in the view model.
            SetSelectedItem(sender as ListBox);
        }

        /// <summary>
        /// The view model is updated only when both the DataContext and the selection have the
        /// expected types. A null or foreign selection leaves SelectedItem unchanged.
        /// </summary>
        private void SetSelectedItem(ListBox listBox)
        {
            if (listBox == null) return;
            var viewModel = listBox.DataContext as ProjectUsersViewModel;
            var selectedProjectUser = listBox.SelectedItem as ProjectUserEntryViewModel;
            if (viewModel != null && selectedProjectUser != null)
            {
                viewModel.SelectedItem = selectedProjectUser;
            }
        }

        private void GroupTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Both this handler and the preview mouse-down route here, so clicking the already
            // selected node still pushes it, even though that click raises no SelectedItemChanged.
            SetSelectedItem(sender as TreeView);
        }

        private void SetSelectedItem(TreeView treeView)
        {
            if (treeView == null) return;

            var viewModel = treeView.DataContext as ProjectUsersViewModel;
            var selectedViewModel = treeView.SelectedItem as ViewModel;

            if (viewModel != null && selectedViewModel != null)
            {
                // A group member node is replaced by the ProjectUsers entry with the same
                // DatabaseUserId. If no entry matches, FirstOrDefault sets SelectedItem to null.
                // Any other node type is passed through unchanged.
                if (selectedViewModel is ProjectGroupMemberUserViewModel)
                {
                    viewModel.SelectedItem = viewModel.ProjectUsers.FirstOrDefault(p => p.DatabaseUserId == ((ProjectGroupMemberUserViewModel)selectedViewModel).DatabaseUserId);
                }
                else
                {
                    viewModel.SelectedItem = selectedViewModel;
                }
            }
        }

        private void GroupTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            SetSelectedItem(sender as TreeView);
        }

        private void XamDataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                var dataGrid = sender as XamDataGrid;
                if (dataGrid == null) return;

                if (e.Key == Key.Delete)
                {
                    // get the underlying viewModel...
                    var viewModel = dataGrid.DataContext as ProjectUsersViewModel;
                    // Outside administrative mode, the Delete key is ignored.
                    if (viewModel == null || !viewModel.IsAdministrativeMode)
                    {
                        return;
                    }

                    // Only data records are kept, and only those whose item is a
                    // ProjectUserEntryViewModel. Other records and items are dropped.
                    var projectUsers = dataGrid.SelectedItems.Records.OfType<DataRecord>().Select(cur => cur.DataItem).OfType<ProjectUserEntryViewModel>().ToList();

                    // This check is all or nothing. If any selected user lacks delete access,
                    // nothing is deleted and no dialog appears.
                    if (!projectUsers.Any() || projectUsers.Any(elem => !elem.HasDeleteAccessKind))
                    {
                        return;
                    }

                    string caption;
                    string message;

                    // Example: with three users selected, the plural texts are used and 3 fills
                    // the message placeholder. With one user, the singular texts are used with
                    // that user's full name.
                    if (projectUsers.Count() > 1)
                    {
                        caption = LocalizationService.Localize("ProjectUserViewModel_MsgBoxCaption_DeleteUsers");
                        message = string.Format(LocalizationService.Localize("ProjectUserViewModel_MsgBoxQuestion_DeleteUsers"), projectUsers.Count());
                    }
                    else
                    {
                        caption = LocalizationService.Localize("ProjectUserViewModel_MsgBoxCaption_DeleteUser");
                        message = string.Format(LocalizationService.Localize("ProjectUserViewModel_MsgBoxQuestion_DeleteUser"), projectUsers.First().DatabaseUserFullName);
                    }

                    // Cancel is passed as the default answer, and only an OK result continues to
                    // the deletion.
                    if (ViewModelService.ViewService.ConfirmOrCancel(message, caption, RiaFramework.RiaViewModel.DialogResult.Cancel) ==
                      RiaFramework.RiaViewModel.DialogResult.OK)
                    {
                        // Delete users
                        const string serviceId = @"Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";
                        const string operationId = @"DeleteProjectUsers";

                        // The selected entries are the operation's items. A returned
                        // ResultViewModel with a non-empty StringResult is treated as an error
                        // message.
                        var result = ViewModelService.ExecuteOperation(serviceId, operationId, ApplicationService.Application.ToViewModel(), projectUsers, Enumerable.Empty<ViewModel>(), false) as ResultViewModel;
                        if (result != null && !string.IsNullOrEmpty(result.StringResult))
                        {
                            ErrorProvider.Instance.AddError(new GeneralError(result.StringResult, string.Empty));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while handling the key, including one from the service
                // call, is reported here rather than propagated.
                ErrorProvider.Instance.AddError(ex);
            }
        }

        #endregion

        private void ToggleFilterRow(object sender, RoutedEventArgs e)
        {
            if (_projectUsersDataGrid == null) return;

            // Reads the attached filter-bar flag and writes its negation, so each call flips the
            // visibility.
            var isFilterBarVisibleOld = (bool)_projectUsersDataGrid.GetValue(XamDataGridExtension.IsFilterBarVisibleProperty);
            _projectUsersDataGrid.SetValue(XamDataGridExtension.IsFilterBarVisibleProperty, !isFilterBarVisibleOld);
        }


        private void ProjectUsersDataGrid_SelectedItemsChanged(object sender, Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs e)
        {
            var dataGrid = sender as XamDataGrid;
            if (dataGrid == null) return;

            var viewModel = dataGrid.DataContext as ProjectUsersViewModel;
            if (viewModel == null) return;

            var projectUsers = dataGrid.SelectedItems.Records.OfType<DataRecord>().Select(cur => cur.DataItem).OfType<ProjectUserEntryViewModel>().ToList();

            // An empty selection leaves the view model's previous selection values in place.
            if (projectUsers.Any())
            {
                // notify collection changed ...
                viewModel.SelectedProjectUsers = projectUsers;

                // The current SelectedProjectUser is kept while it is still selected. Example:
                // select A, then Ctrl-add B, and A stays. Replace the selection with C, and C, the
                // first record, takes over.
                if (viewModel.SelectedProjectUser == null || !projectUsers.Contains(viewModel.SelectedProjectUser))
                {
                    viewModel.SelectedProjectUser = projectUsers.FirstOrDefault();
                }

                // ... and the selected item.
                viewModel.SelectedItem = viewModel.SelectedProjectUser;
            }
        }

        private void DataRecordPresenter_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_projectUsersDataGrid == null) return;

            var recordPresenter = sender as RecordPresenter;
            if (recordPresenter == null) return;

            // With exactly Ctrl or exactly Shift held, the grid's own multi-select handling is
            // left alone. Ctrl+Shift together does not match either check and falls through to
            // single selection.
            if (Keyboard.Modifiers == ModifierKeys.Control || Keyboard.Modifiers == ModifierKeys.Shift) return;

            // click on single user line ...
            _projectUsersDataGrid.SelectedItems.Records.Clear();
            _projectUsersDataGrid.SelectedItems.Records.Add(recordPresenter.Record);

            _projectUsersDataGrid.ActiveRecord = recordPresenter.Record;
            return;
        }

        private void DataRecordPresenter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_projectUsersDataGrid == null) return;

            var recordPresenter = sender as RecordPresenter;
            if (recordPresenter == null) return;

            // PreviewMouseDown fires for every button, so on a right click this handler and the
            // right-button handler both perform the same reset.
            if (Keyboard.Modifiers == ModifierKeys.Control || Keyboard.Modifiers == ModifierKeys.Shift) return;

            // click on single user line ...
            _projectUsersDataGrid.SelectedItems.Records.Clear();
            _projectUsersDataGrid.SelectedItems.Records.Add(recordPresenter.Record);

            _projectUsersDataGrid.ActiveRecord = recordPresenter.Record;
            return;
        }
    }
}
