/*
 * Resolves clipboard selection for an Infragistics XamGrid by combining rows remembered as
 * previously selected with the currently selected cells. If a single selected cell lies in one of
 * several remembered rows, those rows are selected on the grid again and their view models are
 * used. Otherwise the view models behind the selected cells' rows are used. A target exists only
 * when exactly one view model results.
 */
using Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.ClipboardStateMachine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter
{
    public class XamGridClipboardAdapter : ExtendableClipboardAdapter
    {
        protected override ViewModel GetTargetViewModel(object sender, RoutedEventArgs e, ClipboardEventParams eventParams)
        {
            var viewModels = GetSelectedViewModels(sender, e, eventParams);
            if (viewModels.Count() != 1)
                return null;
            return viewModels.First();
        }

        protected override IEnumerable<ViewModel> GetSelectedViewModels(object sender, RoutedEventArgs e, ClipboardEventParams eventParams)
        {
            var viewModels = new List<ViewModel>();
            if (sender is XamGrid)
            {
                var xamGrid = sender as XamGrid;
                var rowsFromOnlyCells = xamGrid.GetPreviouslySelectedRows();
                var cells = xamGrid.SelectionSettings.SelectedCells;


                // Both candidate lists are built before the branch, but only one of them is
                // returned.
                var viewModels1 = GetSelectedViewModels(rowsFromOnlyCells.Select(cur => cur.Data));
                var viewModels2 = GetSelectedViewModels(cells.Select(cur => cur.Row.Data));
                // Example: three remembered rows and one selected cell inside one of them take the
                // row branch; two selected cells take the cell branch.
                if (cells.Count == 1 && rowsFromOnlyCells.Count() > 1 && rowsFromOnlyCells.Any(row => row.Cells.Contains(cells.First())))
                {
                    var rows = rowsFromOnlyCells.ToList();
                    if (rows.Count > 1)
                        foreach (var row2 in rows)
                        xamGrid.SelectionSettings.SelectedRows.Add(row2);
                    viewModels = viewModels1;
                }
                else
                    viewModels = viewModels2;
            }
            return viewModels;
        }

        private static List<ViewModel> GetSelectedViewModels(IEnumerable<object> dataObjects)
        {
            if (dataObjects == null)
                return new List<ViewModel>();
            // Distinct collapses duplicates, and view models in the Deleted state are excluded.
            return dataObjects.OfType<ViewModel>().Distinct().Where(vm => vm.ViewModelState != ViewModelState.Deleted).ToList();
        }
    }
}
