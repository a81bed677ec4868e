/*
 * Code-behind for a dialog where the user picks a dashboard in a tree and then picks charts or
 * KPIs of that dashboard from a list. A tree selection asks a remote operation for the dashboard's
 * items, drops the ones already recorded in the model's DashBoardItemsFilter, and fills the list.
 * List selection is mirrored into SelectedDashBoardItems. Apply hands that selection to a command
 * together with the model's NotificationSettingsDialog, adds the items to the filter and removes
 * them from the list, so they cannot be picked twice. The DataContext must be a
 * SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogModel.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialog.xaml
    /// </summary>
    public partial class SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialog
    {
        /// <summary>
        /// Service and operation identifiers passed to ViewModelService.ExecuteOperation in
        /// ElementTree_SelectedItemsChanged.
        /// </summary>
        private const string ServiceId = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardService";
        private const string OperationId = "QueryDashBoardChartsAndKPIs";

        public SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialog()
        {
            InitializeComponent();
        }

        private void ElementTree_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            // Validity is refreshed before the guard clauses below, so it runs even when the
            // sender or its DataContext is not the expected type.
            DialogModel.ForceValidityCheck();

            var tree = sender as ElementTreeGrid;
            if (tree == null)
                return;

            var model = tree.DataContext as SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogModel;
            if (model == null)
                return;

            // Items selected from the previous dashboard are dropped whenever the tree selection
            // changes.
            model.SelectedDashBoardItems.Clear();

            // The active item is matched by its full type name string, and it must also be a
            // ViewModel so it can be passed to the service call.
            if (tree.ActiveDataItem != null && tree.ActiveDataItem.GetType().FullName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.DashBoardViewModel"
                && tree.ActiveDataItem is ViewModel)
            {
                SelectedDashBoardItemsViewModel selectedDashBoardItems = ViewModelService.ExecuteOperation(ServiceId, OperationId, tree.ActiveDataItem as ViewModel) as SelectedDashBoardItemsViewModel;
                if (selectedDashBoardItems == null)
                    return;

                // Charts come first and KPIs are appended after them, so the list shows both kinds
                // together.
                var availableDashBoardItems = selectedDashBoardItems.DashBoardCharts.ToList();
                availableDashBoardItems.AddRange(selectedDashBoardItems.DashBoardIKPIs);


                // The loop walks a copy because removing from the list being enumerated would
                // throw InvalidOperationException.
                foreach (var dashBoardItem in availableDashBoardItems.ToList())
                {
                    // Items match the filter by Id. For example, charts with Ids 1 and 2, a KPI
                    // with Id 3 and a filter holding Id 2 leave the items with Ids 1 and 3.
                    if (model.DashBoardItemsFilter.Any(d => d.Id == dashBoardItem.Id))
                    {
                        availableDashBoardItems.Remove(dashBoardItem);
                    }
                }

                model.SetDashBoardItems(availableDashBoardItems);
            }
            else
            {
                // With no dashboard active, the list of items is emptied.
                model.ClearDashBoardItems();
            }
        }

        /// <summary>
        /// The model's selection is rebuilt from the ListView's full SelectedItems on every change,
        /// and items of any other type are skipped.
        /// </summary>
        private void DashBoardListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list = sender as ListView;
            if (list == null)
                return;

            var model = list.DataContext as SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogModel;
            if (model == null)
                return;

            model.SelectedDashBoardItems.Clear();

            foreach (var item in list.SelectedItems)
            {
                if (item is SelectedDashBoardItemViewModel)
                {
                    model.SelectedDashBoardItems.Add((SelectedDashBoardItemViewModel)item);
                }
            }
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void OnApply(object sender, RoutedEventArgs e)
        {
            // The cast throws when DataContext holds a different type.
            var model = (SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogModel) this.DataContext;
            // Items are processed only when validation passes and a notification settings dialog
            // is set.
            if (model.ValidateSelection() && model.NotificationSettingsDialog != null)
            {
                // The command processes the selection before the items are moved into the filter.
                new NotificationSettingsDialogAddDashBoardChartCommand().ProcessSelection(model.NotificationSettingsDialog, model);
                // The items added here are the ones the Id check in
                // ElementTree_SelectedItemsChanged later hides when a dashboard is chosen again.
                foreach (var selectedDashBoardItemViewModel in model.SelectedDashBoardItems)
                {
                    model.DashBoardItemsFilter.Add(selectedDashBoardItemViewModel);
                }

                // Applied items leave the visible list. For example, a list of A, B and C with B
                // selected becomes A and C. Except also collapses duplicates by default equality.
                model.SetDashBoardItems(model.DashBoardItems.Except(model.SelectedDashBoardItems).ToList());
            }
            else
            {
                // The message text comes from the model.
                MessageBox.Show(model.InvalidSelectionErrorMessage);
            }
        }

        private SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogModel DialogModel
        {
            get { return (SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogModel)DataContext; }
        }

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            var presenter = e.OriginalSource as DataRecordPresenter;
            // Double-clicks that do not land on a data record carrying an item are ignored.
            if (presenter == null || presenter.DataRecord == null || !presenter.DataRecord.IsDataRecord || (presenter.DataRecord.DataItem == null))
                return;

            // The clicked record replaces any earlier selection as a one-element array, and the
            // dialog closes only if that selection validates.
            DialogModel.SelectedElements = new[] { (ViewModel)presenter.DataRecord.DataItem };
            if (DialogModel.ValidateSelection())
                DialogResult = true;
        }
    }
}
