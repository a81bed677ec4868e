/*
 * Records the rows that were selected before each cell-selection change in an attached XamGrid,
 * storing them on the grid through XamGridDragDropExtensions. The handler is wired up once, when
 * the behavior attaches.
 */
using System.Linq;
using System.Windows.Interactivity;
using Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Behaviors
{
    public class XamGridDragDropBehavior : Behavior<XamGrid>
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

            // Several selected cells can sit on one row, so rows are de-duplicated. OfType<Row>
            // drops anything that is not a Row. For example, three previously selected cells
            // across two rows store two rows.
            var rows = e.PreviouslySelectedItems
                        .Select((cell) => cell.Row)
                        .Distinct()
                        .OfType<Row>()
                        .ToList();

            XamGridDragDropExtensions.SetPreviouslySelectedRows(grid, rows);
        }
    }
}
