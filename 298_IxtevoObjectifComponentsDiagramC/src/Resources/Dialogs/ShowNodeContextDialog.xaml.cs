/*
 * A dialog that lists a node's context elements in a XamDataGrid; OK closes it with a true dialog
 * result. Pressing Space toggles the models of all grid-selected rows at once. Grid filtering is
 * copied into each entry's IsVisibleInList flag, and the owner-name column is shown or hidden
 * according to the dialog model.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Resources.Dialogs
{
    /// <summary>
    /// Interaction logic for ShowNodeContextDialog.xaml
    /// </summary>
    public partial class ShowNodeContextDialog : Window
    {
        public ShowNodeContextDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ContextElementsDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space)
                return;

            if (!(sender is XamDataGrid contextElementsDataGrid))
                return;

            var allModels = contextElementsDataGrid.SelectedItems.Records.OfType<DataRecord>()
                .Select(cur => cur.DataItem).OfType<RiaFramework.RiaViewModel.ViewModel>().ToList();

            if (allModels.Count == 0)
                return;

            // If the model of any grid-selected row has IsSelected false, every one is set to
            // true; otherwise every one is set to false. For example, with three rows selected in
            // the grid and two of their models marked, one Space marks all three and a second
            // Space clears all three.
            var allShouldBeSelected = allModels.Any(cur => !cur.IsSelected);

            foreach (var curModel in allModels)
                curModel.IsSelected = allShouldBeSelected;

            // Marking the key as handled stops the grid from applying its own Space behavior after
            // this toggle.
            e.Handled = true;
        }

        private void ContextElementsDataGrid_RecordFilterChanged(object sender, RecordFilterChangedEventArgs e)
        {
            var xamGrid = sender as XamDataGrid;

            UpdateContextElementVisibleFlags(xamGrid);
        }

        private void UpdateContextElementVisibleFlags(XamDataGrid xamGrid)
        {
            // Returns early when the sender was not a XamDataGrid, because the caller passes the
            // result of an as-cast.
            if (xamGrid == null || xamGrid.RecordManager == null)
                return;

            foreach (var curRecord in xamGrid.RecordManager.GetFilteredInDataRecords())
            {
                if (curRecord.DataItem is ShowNodeContextEntryViewModel curContextEntryViewModel)
                    curContextEntryViewModel.IsVisibleInList = true;
            }

            foreach (var curRecord in xamGrid.RecordManager.GetFilteredOutDataRecords())
            {
                if (curRecord.DataItem is ShowNodeContextEntryViewModel curContextEntryViewModel)
                    curContextEntryViewModel.IsVisibleInList = false;
            }
        }

        private void ContextElementsDataGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reads the window's own DataContext rather than the event's new value; when either
            // the model or a field named OtherElementOwnerName is missing, the column is left as
            // it is.
            var dataContext = DataContext as ShowNodeContextDialogModel;

            var ownerNameColumn = ContextElementsDataGrid.FieldLayouts.FirstOrDefault()
                ?.Fields.FirstOrDefault(f => f.Name == "OtherElementOwnerName");
            if (ownerNameColumn != null && dataContext != null)
                ownerNameColumn.Visibility = dataContext.IsOwnerColumnVisible ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
