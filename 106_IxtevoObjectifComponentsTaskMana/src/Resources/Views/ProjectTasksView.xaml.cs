/*
 * Code-behind for a resource dictionary whose grid and list box show task configurations. When a
 * grid loads, it is cached in a field; the pre-selection, column visibility, filter-row toggle and
 * right-click handlers all read that field and do nothing until a load has happened. The grid's
 * DataContext type decides what happens. The owner column shows only for system pane models, and
 * pre-selection reads project or organization pane models. Delete-key removal works only for
 * project pane models, after the user confirms it.
 */
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerXaml.Resources.Views
{
    /// <summary>
    /// Interaction logic for ProjectTasksView.xaml.
    /// </summary>
    public partial class ProjectTasksView : ResourceDictionary
    {
        /// <summary>
        /// Set on every grid load and overwritten each time, so it refers to whichever grid loaded
        /// last.
        /// </summary>
        private XamDataGrid _projectTasksDataGrid;

        #region Event Handlers

        private void TasksDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // The grid is cached before the helpers run, because both helpers read the field
            // rather than the sender.
            _projectTasksDataGrid = sender as XamDataGrid;
            if (_projectTasksDataGrid is null)
            {
                return;
            }

            ShowOrHideGridColumns();
            PreSelectItem();
        }

        #endregion Event Handlers

        #region Private Methods

        private void PreSelectItem()
        {
            if (_projectTasksDataGrid is null)
            {
                return;
            }

            // Takes the first configuration with IsSelected set. If the DataContext is neither
            // pane model, or no item is selected, the grid's current selection is left unchanged.
            ViewModel selectedItemViewModel = null;
            var projectTasksViewModel = _projectTasksDataGrid.DataContext as ProjectTaskConfigurationsPaneModel;
            if (projectTasksViewModel is not null)
            {
                selectedItemViewModel = projectTasksViewModel.ObjectifTaskConfigurations.FirstOrDefault(c => c.IsSelected);
            }

            var organizationTasksViewModel = _projectTasksDataGrid.DataContext as OrganizationTaskConfigurationsPaneModel;
            if (organizationTasksViewModel is not null)
            {
                selectedItemViewModel = organizationTasksViewModel.ObjectifTaskConfigurations.FirstOrDefault(c => c.IsSelected);
            }

            if (selectedItemViewModel is not null)
            {
                _projectTasksDataGrid.SelectedDataItem = selectedItemViewModel;
            }
        }

        private void ShowOrHideGridColumns()
        {
            // Any exception while reading layouts or fields is swallowed, so column setup can
            // never make the load handler fail.
            try
            {
                if (_projectTasksDataGrid is null || _projectTasksDataGrid.FieldLayouts is null || _projectTasksDataGrid.FieldLayouts.Count == 0)
                {
                    return;
                }

                // Only the first field layout is checked. Missing layouts, fields or an OwnerName
                // field leave visibility as it was.
                var fields = _projectTasksDataGrid.FieldLayouts[0].Fields;
                if (fields is null)
                {
                    return;
                }

                var field = fields.FirstOrDefault(f => f.Name == "OwnerName");
                if (field is null)
                {
                    return;
                }

                // OwnerName is visible for system configuration pane models and collapsed for
                // every other DataContext.
                field.Visibility = _projectTasksDataGrid.DataContext is SystemTaskConfigurationsPaneModel ? Visibility.Visible : Visibility.Collapsed;
            }
            catch
            {
                // ignore exception
            }
        }

        private void ProjectTasksListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var listBox = sender as ListBox;
            // Deferred to Background priority so it runs after the mouse-down has been processed
            // and the ListBox has updated SelectedItem. Reading it immediately would give the
            // previous selection.
            listBox?.Dispatcher.BeginInvoke(new Action(() => SetSelectedItem(listBox)), DispatcherPriority.Background);
        }

        private void SetSelectedItem(ListBox listBox)
        {
            if (listBox is null)
            {
                return;
            }

            // The selection is pushed only into a project pane model, and only when the selected
            // item is a configuration view model.
            var projectTaskConfigurationsPaneModel = listBox.DataContext as ProjectTaskConfigurationsPaneModel;
            var selectedItem = listBox.SelectedItem as ObjectifTaskConfigurationViewModel;
            if (projectTaskConfigurationsPaneModel is not null && selectedItem is not null)
            {
                projectTaskConfigurationsPaneModel.SelectedItem = selectedItem;
            }
        }

        private void XamDataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                var dataGrid = sender as XamDataGrid;
                if (dataGrid is null)
                {
                    return;
                }

                if (e.Key == Key.Delete)
                {
                    // Logic to delete the selected task configurations from the grid when the Delete key is pressed.
                    if (!(dataGrid.DataContext is ProjectTaskConfigurationsPaneModel))
                    {
                        // Deleting is only supported for the project task configurations grid.
                        return;
                    }

                    // Gathers the view models behind the selected records. Selections that are not
                    // DataRecords, and data items of other types, are dropped.
                    var deletableConfigurations = dataGrid.SelectedItems.Records.OfType<DataRecord>().Select(cur => cur.DataItem).OfType<ObjectifTaskConfigurationViewModel>().ToList();

                    // Check that selected items can all be deleted.
                    if (!deletableConfigurations.Any() || deletableConfigurations.Any(elem => !elem.HasDeleteAccessKind))
                    {
                        // A single item without delete access cancels the whole deletion, not just
                        // that item. An empty selection also does nothing.
                        return;
                    }

                    string caption;
                    string question;
                    // With three items selected, the plural texts are used and 3 is formatted into
                    // the question. With one item, the singular texts are used with that item's
                    // Name.
                    if (deletableConfigurations.Count() > 1)
                    {
                        caption = LocalizationService.Localize("ObjectifTaskConfigurationViewModel_MsgBoxCaption_DeleteTasks");
                        question = string.Format(LocalizationService.Localize("ObjectifTaskConfigurationViewModel_MsgBoxQuestion_DeleteTasks"), deletableConfigurations.Count());
                    }
                    else
                    {
                        caption = LocalizationService.Localize("ObjectifTaskConfigurationViewModel_MsgBoxCaption_DeleteTask");
                        question = string.Format(LocalizationService.Localize("ObjectifTaskConfigurationViewModel_MsgBoxQuestion_DeleteTask"), deletableConfigurations.First().Name);
                    }


                    var viewService = ViewModelService.ViewService;
                    // Deletion happens only if the user answers OK; cancelling leaves the grid
                    // untouched.
                    var dialogResult = viewService.ConfirmOrCancel(question, caption);
                    if (dialogResult == DialogResult.OK)
                    {
                        ViewModelService.DeleteViewModels(deletableConfigurations, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from building the prompt or deleting are reported through
                // ErrorProvider rather than escaping the key handler.
                ErrorProvider.Instance.AddError(ex);
            }
        }

        /// <summary>
        /// Handle toggle filter row event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event handler params.</param>
        private void ToggleFilterRow(object sender, RoutedEventArgs e)
        {
            if (_projectTasksDataGrid is null)
            {
                return;
            }

            // Reads the attached filter-bar flag from the cached grid and writes back its
            // negation, so true becomes false and false becomes true.
            var value = !(bool)_projectTasksDataGrid.GetValue(XamDataGridExtension.IsFilterBarVisibleProperty);
            _projectTasksDataGrid.SetValue(XamDataGridExtension.IsFilterBarVisibleProperty, value);
        }


        private void DataRecordPresenter_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_projectTasksDataGrid is null)
            {
                return;
            }

            var recordPresenter = sender as RecordPresenter;
            if (recordPresenter is null)
            {
                return;
            }

            // Replaces any multi-selection with just the right-clicked record and makes it active,
            // so actions after a right-click apply to that record alone.
            _projectTasksDataGrid.SelectedItems.Records.Clear();
            _projectTasksDataGrid.SelectedItems.Records.Add(recordPresenter.Record);
            _projectTasksDataGrid.ActiveRecord = recordPresenter.Record;
        }

        #endregion Private Methods
    }
}
