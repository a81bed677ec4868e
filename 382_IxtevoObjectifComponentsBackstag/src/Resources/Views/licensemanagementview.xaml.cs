/*
 * Code-behind for the grid of named-user license allocations: Loaded stores the grid, which the
 * filter-bar toggle and the right-click handler then use. F5 runs the server query
 * QueryLicenseManagementView with the view model as context, target and source. Delete follows the
 * same sequence as other grids: administrative mode, an access right read once by the static
 * constructor, a confirmation, then the server call RemoveNamedUserLicenseAssignment for the
 * selected database users. Errors are sent to ErrorProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Views
{
    public partial class LicenseManagementView
    {
        /// <summary>
        /// Filled by the static constructor with the access kind required by the remove-assignment
        /// command, so the key and the command require the same right.
        /// </summary>
        private static readonly AccessKind _removeNamedUserLicenseAssignmentAccessKind;
        /// <summary>
        /// Null until Loaded; ToggleFilterRow and the right-click handler return early while it is
        /// unset.
        /// </summary>
        private XamDataGrid _namedUserLicenseAllocationsDataGrid;

        private void NamedUserLicenseAllocationsDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            _namedUserLicenseAllocationsDataGrid = sender as XamDataGrid;
        }

        /// <summary>
        /// Enables F5 (refresh) and Delete.
        /// </summary>
        private void XamDataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // Exceptions from the query, the confirmation or the removal are reported through
            // ErrorProvider rather than propagated.
            try
            {
                var dataGrid = sender as XamDataGrid;
                if (dataGrid == null)
                    return;

                if (e.Key == Key.F5)
                {
                    var viewModel = dataGrid.DataContext as LicenseManagementViewModel;
                    // The same view model instance fills both the target list and the source list
                    // of the query.
                    var contextSelectionTargets = new List<ViewModel> { viewModel };
                    var contextSelectionSources = new List<ViewModel> { viewModel };

                    ViewModelService.ExecuteOperation(
                        "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService",
                        "QueryLicenseManagementView",
                        viewModel,
                        contextSelectionTargets,
                        contextSelectionSources,
                        false);
                }
                else if (e.Key == Key.Delete)
                {
                    var viewModel = dataGrid.DataContext as LicenseManagementViewModel;
                    // Removal is only possible in administrative mode with a
                    // LicenseManagementViewModel as the data context.
                    if (viewModel == null || !viewModel.IsAdministrativeMode)
                        return;

                    // Only DataRecords whose data items are DatabaseUserViewModels count; other
                    // records are skipped.
                    var selectedElements =
                        dataGrid.SelectedItems.Records.OfType<DataRecord>().Select(cur => cur.DataItem).OfType<DatabaseUserViewModel>().ToList();

                    // One selected user without the required right blocks the whole batch, as does
                    // an empty selection, and no dialog appears.
                    if (!selectedElements.Any() || selectedElements.Any(elem => !elem.HasAccessKind(_removeNamedUserLicenseAssignmentAccessKind)))
                        return;

                    string caption, content;
                    // For example, two users give the multi-target caption and the count 2 in the
                    // content; one user gives the single-target texts.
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

                    if (ViewModelService.ViewService.ConfirmOrCancel(content, caption) == DialogResult.OK)
                    {
                        const string className = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";
                        const string methodName = "RemoveNamedUserLicenseAssignment";

                        // The selected users are the targets, the application view model is the
                        // context and no sources are passed.
                        var resultViewModel = ViewModelService.ExecuteOperation(
                            className,
                            methodName, ApplicationService.Application.ToViewModel(),
                            selectedElements, Enumerable.Empty<ViewModel>(),
                            false) as ResultViewModel;


                        // Only a non-empty StringResult is reported, as a GeneralError with an
                        // empty second argument.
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

        private void ToggleFilterRow(object sender, RoutedEventArgs e)
        {
            if (_namedUserLicenseAllocationsDataGrid == null)
                return;

            // Reads the attached filter-bar flag and writes back its inverse, so a hidden bar
            // becomes visible and a visible one hidden on each call.
            var filterBarState = !(bool)_namedUserLicenseAllocationsDataGrid.GetValue(XamDataGridExtension.IsFilterBarVisibleProperty);
            _namedUserLicenseAllocationsDataGrid.SetValue(XamDataGridExtension.IsFilterBarVisibleProperty, filterBarState);
        }

        /// <summary>
        /// A right click resets the selection to the row under the pointer and activates it, before
        /// the grid processes the click.
        /// </summary>
        private void DataRecordPresenter_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_namedUserLicenseAllocationsDataGrid == null)
                return;

            var recordPresenter = sender as RecordPresenter;
            if (recordPresenter == null)
                return;

            // Reset of the current selection.
            _namedUserLicenseAllocationsDataGrid.SelectedItems.Records.Clear();
            _namedUserLicenseAllocationsDataGrid.SelectedItems.Records.Add(recordPresenter.Record);
            _namedUserLicenseAllocationsDataGrid.ActiveRecord = recordPresenter.Record;
        }

        /// <summary>
        /// Runs once per type, before the first instance is created.
        /// </summary>
        static LicenseManagementView()
        {
            _removeNamedUserLicenseAssignmentAccessKind =
                CommandRequiredAccessRightAttribute.GetRequiredAccessKindByType(
                    typeof(DatabaseUserViewRemoveNamedUserLicenseAssignmentCommand));
        }
    }
}
