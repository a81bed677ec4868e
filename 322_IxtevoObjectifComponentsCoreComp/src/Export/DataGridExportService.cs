using System.Linq;
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Export
{
    /// <summary>
    /// Tells an export which rows the user sees in the grid of a view model, and in which order.
    /// </summary>
    public static class DataGridExportService
    {
        /// <summary>
        /// The rows the grid showing the view model has filtered in, in the order shown, as
        /// "rowId|order" pairs joined by ','; null when no open window shows a grid for it (the
        /// export then takes all rows).
        /// </summary>
        public static string GetExportGridInfo(ViewModel viewModel)
        {
            var grid = Application.Current?.Windows.OfType<Window>()
                .SelectMany(window => window.FindVisualChildren<XamDataGrid>())
                .FirstOrDefault(dataGrid => dataGrid.DataContext == viewModel);
            if (grid == null)
            {
                return null;
            }

            var rows = grid.RecordManager.GetFilteredInDataRecords()
                .Select(record => record.DataItem).OfType<ViewModel>()
                .Where(row => row.EntityId != null)
                .Select((row, order) => row.EntityId.Id + "|" + order);
            return string.Join(",", rows);
        }
    }
}
