/*
 * Code-behind for a grid of Git configurations. It deletes the selected rows on the Delete key
 * after the user confirms, toggles the grid's filter bar, and makes a right-click select only the
 * clicked row. The grid reference is captured when the grid's Loaded event fires, and the
 * filter-toggle and right-click handlers do nothing until then. The key handler works from the
 * event sender instead. Deletion goes through ViewModelService once ViewService.Confirm returns
 * true, and any exception in the key handler is reported to ErrorProvider instead of being
 * propagated.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiXaml.Resources.Views
{
    public partial class GitConfigurationsView
    {
        /// <summary>
        /// Assigned only in GitConfigurationsDataGrid_Loaded. It stays null if that sender was not
        /// a XamDataGrid, which turns the toggle and right-click handlers into no-ops.
        /// </summary>
        private XamDataGrid _gitConfigurationsDataGrid;

        private void XamDataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                var dataGrid = sender as XamDataGrid;
                if (dataGrid == null)
                {
                    return;
                }

                if (e.Key == Key.Delete)
                {
                    // Deletion is enabled only when the grid is bound to a
                    // GitConfigurationsPaneModel; with any other data context the key is ignored.
                    if (dataGrid.DataContext is GitConfigurationsPaneModel == false)
                    {
                        return;
                    }

                    // Selected records are reduced to their bound GitConfigurationViewModel items,
                    // dropping records that are not DataRecords and items of other types.
                    var configurations = dataGrid.SelectedItems.Records
                                                 .OfType<DataRecord>()
                                                 .Select(cur => cur.DataItem)
                                                 .OfType<GitConfigurationViewModel>()
                                                 .ToList();

                    // The whole delete is refused when nothing qualifies or when even one selected
                    // item lacks delete access, so a selection is never partly deleted.
                    if (configurations.Any() == false || configurations.Any(elem => elem.HasDeleteAccessKind == false))
                    {
                        return;
                    }

                    string caption;
                    string question;
                    // The plural texts take the item count as their format argument and the
                    // singular ones take the item's Name; for example, three rows give the plural
                    // caption with 3 inserted into the question.
                    if (configurations.Count() > 1)
                    {
                        caption = LocalizationService.Localize("GitConfigurationViewModel_MsgBoxCaption_DeleteConfigurations");
                        question = string.Format(LocalizationService.Localize("GitConfigurationViewModel_MsgBoxQuestion_DeleteConfigurations"), configurations.Count());
                    }
                    else
                    {
                        caption = LocalizationService.Localize("GitConfigurationViewModel_MsgBoxCaption_DeleteConfiguration");
                        question = string.Format(LocalizationService.Localize("GitConfigurationViewModel_MsgBoxQuestion_DeleteConfiguration"), configurations.First().Name);
                    }

                    if (ViewModelService.ViewService.Confirm(question, caption, null))
                    {
                        ViewModelService.DeleteViewModels(configurations);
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
            if (_gitConfigurationsDataGrid == null)
            {
                return;
            }

            // Reads the attached IsFilterBarVisible value from the grid and writes back its
            // inverse, so each call flips the filter bar.
            bool newState = !(bool)_gitConfigurationsDataGrid.GetValue(XamDataGridExtension.IsFilterBarVisibleProperty);
            _gitConfigurationsDataGrid.SetValue(XamDataGridExtension.IsFilterBarVisibleProperty, newState);
        }

        private void DataRecordPresenter_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_gitConfigurationsDataGrid == null)
            {
                return;
            }

            var dataRecordPresenter = sender as RecordPresenter;
            if (dataRecordPresenter == null)
            {
                return;
            }

            // Replaces the current selection with the right-clicked record and makes it active.
            // Because this is a Preview handler, the row becomes the sole selection before the
            // click is handled further.
            _gitConfigurationsDataGrid.SelectedItems.Records.Clear();
            _gitConfigurationsDataGrid.SelectedItems.Records.Add(dataRecordPresenter.Record);
            _gitConfigurationsDataGrid.ActiveRecord = dataRecordPresenter.Record;
        }

        private void GitConfigurationsDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            _gitConfigurationsDataGrid = sender as XamDataGrid;
        }
    }
}
