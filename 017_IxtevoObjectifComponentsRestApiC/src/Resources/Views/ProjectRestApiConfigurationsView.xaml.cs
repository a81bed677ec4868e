/*
 * Code-behind for a grid of project REST API configurations. The Delete key removes the selected
 * configurations after confirmation, a handler shows or hides the filter bar, and a right-click
 * narrows the selection to the clicked row. The Loaded handler stores the grid for the toggle and
 * right-click handlers, which exit while it is unset. The key handler uses its sender, wraps all
 * of its work in a catch that reports errors to ErrorProvider, and hands the confirmed items to
 * ViewModelService.DeleteViewModels.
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
    public partial class ProjectRestApiConfigurationsView
    {
        /// <summary>
        /// Set by ConfigurationsDataGrid_Loaded. It is null before that event or when the sender is
        /// not a XamDataGrid, and the handlers that read it then return early.
        /// </summary>
        private XamDataGrid _projectConfigurationsDataGrid;

        private void ConfigurationsDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            _projectConfigurationsDataGrid = sender as XamDataGrid;
        }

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
                    // Only a RestApiConfigurationsPaneModel data context allows deletion from this
                    // grid.
                    if (dataGrid.DataContext is RestApiConfigurationsPaneModel == false)
                    {
                        return;
                    }

                    // Keeps only selected DataRecords whose bound item is a
                    // RestApiConfigurationViewModel; other records and item types are skipped.
                    var configurations = dataGrid.SelectedItems.Records
                                                 .OfType<DataRecord>()
                                                 .Select(cur => cur.DataItem)
                                                 .OfType<RestApiConfigurationViewModel>()
                                                 .ToList();

                    // An empty result, or a single item without delete access, cancels the entire
                    // operation instead of deleting just the permitted items.
                    if (configurations.Any() == false || configurations.Any(elem => elem.HasDeleteAccessKind == false))
                    {
                        return;
                    }

                    string caption;
                    string question;
                    // With more than one item, the question is formatted with the count; with
                    // exactly one, it is formatted with that configuration's Name.
                    if (configurations.Count() > 1)
                    {
                        caption = LocalizationService.Localize("RestApiConfigurationViewModel_MsgBoxCaption_DeleteConfigurations");
                        question = string.Format(LocalizationService.Localize("RestApiConfigurationViewModel_MsgBoxQuestion_DeleteConfigurations"), configurations.Count());
                    }
                    else
                    {
                        caption = LocalizationService.Localize("RestApiConfigurationViewModel_MsgBoxCaption_DeleteConfiguration");
                        question = string.Format(LocalizationService.Localize("RestApiConfigurationViewModel_MsgBoxQuestion_DeleteConfiguration"), configurations.First().Name);
                    }

                    // Nothing is deleted unless the confirmation returns true.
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
            if (_projectConfigurationsDataGrid == null)
            {
                return;
            }

            // Inverts the grid's current attached IsFilterBarVisible value, so repeated calls
            // alternate between showing and hiding the filter bar.
            bool newState = !(bool)_projectConfigurationsDataGrid.GetValue(XamDataGridExtension.IsFilterBarVisibleProperty);
            _projectConfigurationsDataGrid.SetValue(XamDataGridExtension.IsFilterBarVisibleProperty, newState);
        }

        private void DataRecordPresenter_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_projectConfigurationsDataGrid == null)
            {
                return;
            }

            var dataRecordPresenter = sender as RecordPresenter;
            if (dataRecordPresenter == null)
            {
                return;
            }

            // Clearing before adding makes the right-clicked record the only selection even if
            // several rows were selected, and it also becomes the active record.
            _projectConfigurationsDataGrid.SelectedItems.Records.Clear();
            _projectConfigurationsDataGrid.SelectedItems.Records.Add(dataRecordPresenter.Record);
            _projectConfigurationsDataGrid.ActiveRecord = dataRecordPresenter.Record;
        }
    }
}
