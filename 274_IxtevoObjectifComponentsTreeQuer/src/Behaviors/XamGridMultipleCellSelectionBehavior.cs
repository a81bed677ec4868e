/*
 * When a cell selection covers more than one row, the attached XamGrid also selects each of those
 * whole rows. It does this by adding them to SelectionSettings.SelectedRows from the
 * SelectedCellsCollectionChanged handler.
 */
using System.Linq;
using System.Windows.Interactivity;
using Infragistics.Controls.Grids;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Behaviors
{
    public class XamGridMultipleCellSelectionBehavior : Behavior<XamGrid>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectedCellsCollectionChanged += AssociatedObject_SelectedCellsCollectionChanged;
        }

        private void AssociatedObject_SelectedCellsCollectionChanged(object sender,
            SelectionCollectionChangedEventArgs<SelectedCellsCollection> e)
        {
            if (sender is XamGrid grid == false)
                return;

            var rows = e.NewSelectedItems
                        .Select(cell => cell.Row)
                        .Distinct()
                        .OfType<Row>()
                        .ToList();

            // Selecting several cells within one row leaves row selection untouched. For example,
            // new cells in rows 1 and 3 add both rows.
            if (rows.Count > 1)
            {
                foreach (var row in rows)
                {
                    grid.SelectionSettings.SelectedRows.Add(row);
                }
            }
        }
    }
}
