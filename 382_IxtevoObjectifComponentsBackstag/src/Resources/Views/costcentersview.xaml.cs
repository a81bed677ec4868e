/*
 * Code-behind for a cost center grid: Loaded stores the grid in a field and subscribes to culture
 * changes, and the mouse handlers use that field to control which rows are selected.
 * SelectedItemsChanged copies the first selected cost center into the view model. F5 asks a helper
 * to refresh the view. Delete checks administrative mode and an access right read once by the
 * static constructor, asks for confirmation, then calls the server-side delete operation by class
 * and method name. Failures from that path are reported to ErrorProvider rather than thrown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Views
{
    public partial class CostCentersView
    {
        /// <summary>
        /// Set once by the static constructor to the access kind required by
        /// CostCenterViewDeleteCommand, so the Delete key demands the same right as that command.
        /// </summary>
        private static readonly AccessKind _deleteCostCenterRequiredAccessKind;
        /// <summary>
        /// Stays null until the grid's Loaded event fires, and the mouse handlers do nothing until
        /// then.
        /// </summary>
        private XamDataGrid _costCentersDataGrid;

        private void CostCentersDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            _costCentersDataGrid = sender as XamDataGrid;
            // Removing the handler before adding it keeps this view subscribed at most once, even
            // if Loaded fires several times.
            LocalizationManager.Instance.CultureChanged -= LocalizationManager_CultureChanged;
            LocalizationManager.Instance.CultureChanged += LocalizationManager_CultureChanged;
        }

        private void LocalizationManager_CultureChanged(object sender, EventArgs e)
        {
            // Runs on every culture change after the grid has loaded; it returns without action
            // when the data context is not a CostCentersViewModel.
            var viewModel = _costCentersDataGrid.DataContext as CostCentersViewModel;
            if (viewModel == null)
                return;

            // Clearing the header label is the only reaction to a culture change.
            viewModel.LocalizedCostCenterHeaderLabel = string.Empty;
        }

        /// <summary>
        /// Enables F5 (refresh) and Delete.
        /// </summary>
        private void XamDataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // Any exception from refresh, confirmation or the delete operation is handed to
            // ErrorProvider instead of escaping the key handler.
            try
            {
                var dataGrid = sender as XamDataGrid;
                if (dataGrid == null)
                    return;

                if (e.Key == Key.F5)
                {
                    var viewModel = dataGrid.DataContext as CostCentersViewModel;
                    CostCenterHelper.RefreshCostCentersView(viewModel);
                }
                else if (e.Key == Key.Delete)
                {
                    var viewModel = dataGrid.DataContext as CostCentersViewModel;
                    // Delete is ignored unless the data context is a CostCentersViewModel in
                    // administrative mode.
                    if (viewModel == null || !viewModel.IsAdministrativeMode)
                        return;

                    // Records that are not DataRecords, and data items that are not
                    // CostCenterViewModels, are dropped here.
                    var selectedElements =
                        dataGrid.SelectedItems.Records.OfType<DataRecord>().Select(cur => cur.DataItem).OfType<CostCenterViewModel>().ToList();

                    // All or nothing: an empty selection, or one item lacking the delete right,
                    // cancels the whole deletion without showing a dialog.
                    if (!selectedElements.Any() || selectedElements.Any(elem => !elem.HasAccessKind(_deleteCostCenterRequiredAccessKind)))
                        return;


                    string caption, content;
                    // For example, with three rows selected the multi-target texts are used and 3
                    // is passed as the format argument; with one row the single-target texts carry
                    // no count.
                    if (selectedElements.Count() > 1)
                    {
                        caption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_MultiTarget");
                        content = string.Format(LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Content_MultiTarget"),
                            selectedElements.Count());
                    }
                    else
                    {
                        caption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_SingleTarget");
                        content = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Content_SingleTarget");
                    }

                    // Only OK continues; any other result leaves the selection untouched and calls
                    // no service.
                    if (ViewModelService.ViewService.ConfirmOrCancel(content, caption) == DialogResult.OK)
                    {
                        const string className = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CostCenterService";
                        const string methodName = "DeleteCostCenters";

                        // The operation is addressed by class and method name, with the
                        // application view model as context, the selected cost centers as targets
                        // and no sources.
                        var resultViewModel = ViewModelService.ExecuteOperation(
                            className,
                            methodName, ApplicationService.Application.ToViewModel(),
                            selectedElements, Enumerable.Empty<ViewModel>(),
                            false) as ResultViewModel;


                        // A non-empty StringResult is treated as an error message; a null result,
                        // or a result that is not a ResultViewModel, is ignored.
                        if (resultViewModel != null && !string.IsNullOrEmpty(resultViewModel.StringResult))
                        {
                            ErrorProvider.Instance.AddError(new GeneralError(resultViewModel.StringResult, string.Empty));
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        /// <summary>
        /// The preview event fires before the grid handles the click, so a right click always
        /// replaces the selection with the row under the pointer and makes it active.
        /// </summary>
        private void DataRecordPresenter_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_costCentersDataGrid == null)
                return;

            var recordPresenter = sender as RecordPresenter;
            if (recordPresenter == null)
                return;

            // Reset of the current selection.
            _costCentersDataGrid.SelectedItems.Records.Clear();
            _costCentersDataGrid.SelectedItems.Records.Add(recordPresenter.Record);
            _costCentersDataGrid.ActiveRecord = recordPresenter.Record;
        }

        private void DataRecordPresenter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_costCentersDataGrid == null)
                return;

            var recordPresenter = sender as RecordPresenter;
            if (recordPresenter == null)
                return;

            // For selections with mouse see the SelectedItemsChanged event handler.
            if (Keyboard.Modifiers == ModifierKeys.Control ||
                Keyboard.Modifiers == ModifierKeys.Shift)
                return;

            // Reset of the current selection.
            _costCentersDataGrid.SelectedItems.Records.Clear();
            _costCentersDataGrid.SelectedItems.Records.Add(recordPresenter.Record);
            _costCentersDataGrid.ActiveRecord = recordPresenter.Record;
        }

        private void CostCentersDataGrid_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            var dataGrid = sender as XamDataGrid;
            if (dataGrid == null)
                return;

            var viewModel = dataGrid.DataContext as CostCentersViewModel;
            if (viewModel == null)
                return;

            // With several rows selected only the first cost center reaches the view model, and
            // null is stored when none is selected.
            viewModel.SelectedItem = dataGrid.SelectedItems.Records.OfType<DataRecord>().Select(cur => cur.DataItem).OfType<CostCenterViewModel>().FirstOrDefault();
        }

        /// <summary>
        /// Runs once, before the type is first used, so the access kind is ready before any key is
        /// handled.
        /// </summary>
        static CostCentersView()
        {
            _deleteCostCenterRequiredAccessKind =
                CommandRequiredAccessRightAttribute.GetRequiredAccessKindByType(
                    typeof(CostCenterViewDeleteCommand));
        }
    }
}
