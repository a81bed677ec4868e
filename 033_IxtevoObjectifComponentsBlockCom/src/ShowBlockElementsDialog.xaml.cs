/*
 * Adds two behaviours to a XamDataGrid of block elements: the space bar toggles the IsSelected
 * flag of every selected row together, and each record filter change copies the grid's filter
 * state into every entry's IsVisibleInList flag. OK sets DialogResult to true.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs;

/// <summary>
///     Interaction logic for ShowBlockElementsDialog.xaml
/// </summary>
public partial class ShowBlockElementsDialog
{
    public ShowBlockElementsDialog()
    {
        InitializeComponent();
    }

    private void OnOk(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
    }

    private void BlockElementsDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Every key other than Space passes through to the grid untouched.
        if (e.Key != Key.Space)
        {
            return;
        }

        if (sender is not XamDataGrid xamGrid)
        {
            return;
        }

        // Only data records whose item is a ViewModel are collected, so other selected records are
        // skipped.
        var selectedViewModels = xamGrid.SelectedItems.Records.OfType<DataRecord>().Select(cur => cur.DataItem).OfType<ViewModel>().ToList();

        if (selectedViewModels.Count == 0)
        {
            return;
        }

        // If any selected item is unselected, all become selected; only when all are already
        // selected are they all cleared. Example: flags true, false, true give true, so all three
        // end selected.
        var setBlockElementSelectedFlags = selectedViewModels.Any(cur => !cur.IsSelected);

        foreach (var blockElement in selectedViewModels)
        {
            blockElement.IsSelected = setBlockElementSelectedFlags;
        }

        // Marked handled only after a toggle, so Space with an empty selection still reaches the
        // grid.
        e.Handled = true;
    }

    private void BlockElementsDataGrid_RecordFilterChanged(object sender, RecordFilterChangedEventArgs e)
    {
        UpdateBlockElementVisibleFlags(sender as XamDataGrid);
    }

    /// <summary>
    /// Items that are not ShowBlockElementsEntryViewModel keep their flag. Nothing happens when the
    /// sender was not a XamDataGrid, which arrives here as null, or the grid has no record manager.
    /// </summary>
    private static void UpdateBlockElementVisibleFlags(XamDataGrid? xamGrid)
    {
        if (xamGrid?.RecordManager is null)
        {
            return;
        }

        // Both sets are read so entries that became visible are set true and hidden ones set
        // false.
        var filteredInRecords = xamGrid.RecordManager.GetFilteredInDataRecords();
        var filteredOutRecords = xamGrid.RecordManager.GetFilteredOutDataRecords();

        foreach (var dataRecord in filteredInRecords)
        {
            if (dataRecord.DataItem is ShowBlockElementsEntryViewModel entry)
            {
                entry.IsVisibleInList = true;
            }
        }

        foreach (var dataRecord in filteredOutRecords)
        {
            if (dataRecord.DataItem is ShowBlockElementsEntryViewModel entry)
            {
                entry.IsVisibleInList = false;
            }
        }
    }
}
