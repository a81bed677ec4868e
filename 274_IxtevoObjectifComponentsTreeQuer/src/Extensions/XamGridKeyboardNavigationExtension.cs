/*
 * Handles KeyDown for XamGrid controls, turning arrow, plus, minus, Home and End keys into
 * expanding, collapsing and moving the active row, and ignoring keys while the active cell is
 * being edited. The hierarchical handler works on the active cell's row and the rows in the first
 * child band of that row's parent. The flat handler jumps to the first or last top-level row. Each
 * move to another row goes through SetRowActive, and exceptions raised inside either handler are
 * logged through ErrorProvider instead of being rethrown.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Extensions
{
    using Infragistics.Controls.Grids;
    using Infragistics.Controls.Grids.Primitives;
    using RiaFramework.RiaViewModel;
    using System;
    using System.Linq;
    using System.Windows.Input;
    using GridAdministrators;

    public static class XamGridKeyboardNavigationExtension
    {
        /// <summary>
        /// Left and Right change only the active row, plus and minus keys apply to its whole
        /// subtree, and Home and End move among the rows that share its parent.
        /// </summary>
        public static void XamGridOnKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                var xamGrid = sender as XamGrid;
                if (xamGrid == null) return;
                var cell = xamGrid.ActiveCell as XamGridEditableCell;
                // While a cell is in edit mode the key goes to the editor, so arrow keys move the
                // caret instead of collapsing rows.
                if (cell != null && cell.IsEditing) return;
                switch (e.Key)
                {
                    case Key.Left:
                        CollapseRow(xamGrid);
                        e.Handled = true;
                        break;
                    case Key.Right:
                        ExpandRow(xamGrid);
                        e.Handled = true;
                        break;
                    case Key.OemPlus:
                    case Key.Multiply:
                        CollapseOrExpandHierarchy(xamGrid, true);
                        e.Handled = true;
                        break;
                    case Key.Subtract:
                    case Key.OemMinus:
                        CollapseOrExpandHierarchy(xamGrid, false);
                        e.Handled = true;
                        break;
                    case Key.Home:
                        SetTopRowInHierarchyActive(xamGrid);
                        e.Handled = true;
                        break;
                    case Key.End:
                        SetLowestRowInHierarchyActive(xamGrid);
                        e.Handled = true;
                        break;
                    // Other keys leave Handled false, so the grid's own key handling still runs.
                    default:
                        return;
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Only Home and End are handled here, and they act on the grid's top-level Rows without
        /// looking at any child bands.
        /// </summary>
        public static void FlatXamGridOnKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                var xamGrid = sender as XamGrid;
                if (xamGrid == null) return;
                var cell = xamGrid.ActiveCell as XamGridEditableCell;
                if (cell != null && cell.IsEditing) return;
                switch (e.Key)
                {
                    case Key.Home:
                        SetTopRowActive(xamGrid);
                        e.Handled = true;
                        break;
                    case Key.End:
                        SetLowestRowActive(xamGrid);
                        e.Handled = true;
                        break;
                    default:
                        return;
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError(ex.Message, ex);
            }
        }

        /// <summary>
        /// If the active row is already the first of its band, Home climbs one level to the first
        /// row beside its parent. For example, on row C2 under B it selects C1, and pressing Home
        /// again on C1 selects the first row of the band that holds B. A top-level row maps to
        /// itself, so it is simply activated again.
        /// </summary>
        private static void SetTopRowInHierarchyActive(XamGrid xamGrid)
        {
            var row = xamGrid?.ActiveCell?.Row as Row;
            if (row == null) return;
            var topRowInParentHierarchy = GetTopRowInHierarchy(row);
            if (topRowInParentHierarchy == null) return;
            if (topRowInParentHierarchy == row)
            {
                if (row.ParentRow is ChildBand childBand
                    && childBand.ParentRow is Row parentRow)
                {
                    topRowInParentHierarchy = GetTopRowInHierarchy(parentRow);
                }
            }
            if (topRowInParentHierarchy == null) return;
            SetRowActive(xamGrid, topRowInParentHierarchy);
        }

        /// <summary>
        /// Always takes the first child band of the parent row, whatever band the given row sits
        /// in. A row without a ChildBand parent is returned unchanged, and the result is null when
        /// that band has no rows.
        /// </summary>
        private static Row GetTopRowInHierarchy(Row rowInHierarchy)
        {
            if (!(rowInHierarchy.ParentRow is ChildBand eventParentChildBand)
                || !(eventParentChildBand.ParentRow is Row parentRow))
            {
                return rowInHierarchy;
            }
            var childBand = parentRow.ChildBands.FirstOrDefault();
            if (childBand == null) return null;
            return childBand.Rows.FirstOrDefault();
        }

        /// <summary>
        /// A row without cells is ignored. The old row is deselected first so its selection does
        /// not linger. The first XamGridEditableCell is preferred, and a row with no editable cell
        /// falls back to cell 0.
        /// </summary>
        private static void SetRowActive(XamGrid xamGrid, Row newActiveRow)
        {
            if (newActiveRow.Cells.Count == 0) return;
            if (xamGrid?.ActiveCell?.Row is Row oldActiveRow)
            {
                oldActiveRow.IsSelected = false;
            }
            var newActiveCell = newActiveRow.Cells.FirstOrDefault(c => c is XamGridEditableCell);
            if (newActiveCell == null)
            {
                newActiveCell = newActiveRow.Cells[0];
            }
            xamGrid.ActiveCell = newActiveCell;
            xamGrid.ActiveCell.IsSelected = true;
        }

        /// <summary>
        /// Unlike Home, End never climbs a level. It does nothing on a top-level row, because the
        /// lookup returns null there, or on a row that is already last in its band.
        /// </summary>
        private static void SetLowestRowInHierarchyActive(XamGrid xamGrid)
        {
            var row = xamGrid?.ActiveCell?.Row as Row;
            if (row == null) return;
            var lowestRowInParentHierarchy = GetLowestRowInHierarchy(row);
            if (lowestRowInParentHierarchy == null) return;
            if (lowestRowInParentHierarchy != row)
            {
                SetRowActive(xamGrid, lowestRowInParentHierarchy);
            }
        }

        /// <summary>
        /// Returns null rather than the row itself for a row with no ChildBand parent, which is
        /// what stops End at the top level.
        /// </summary>
        private static Row GetLowestRowInHierarchy(Row rowInHierarchy)
        {
            if (!(rowInHierarchy.ParentRow is ChildBand eventParentChildBand)
                || !(eventParentChildBand.ParentRow is Row parentRow))
            {
                return null;
            }
            var childBand = parentRow.ChildBands.FirstOrDefault();
            if (childBand == null) return null;
            return childBand.Rows.LastOrDefault();
        }

        /// <summary>
        /// Collapses only the active row and leaves its descendants' expansion state as it was. On
        /// a row without children nothing changes, yet the caller still marks the key handled.
        /// </summary>
        private static void CollapseRow(XamGrid xamGrid)
        {
            var row = xamGrid.ActiveCell.Row as Row;
            if (row == null) return;
            if (row.HasChildren)
            {
                row.IsExpanded = false;
            }
        }

        private static void ExpandRow(XamGrid xamGrid)
        {
            var row = xamGrid.ActiveCell.Row as Row;
            if (row == null) return;
            if (row.HasChildren)
            {
                row.IsExpanded = true;
            }
        }

        /// <summary>
        /// Gives the active row and every descendant row with children the same state by recursing
        /// through each child band. A leaf active row stops at once.
        /// </summary>
        public static void CollapseOrExpandHierarchy(XamGrid xamGrid, bool isExpand)
        {
            var row = xamGrid.ActiveCell.Row as Row;
            if (row == null) return;
            if (!row.HasChildren) return;
            row.IsExpanded = isExpand;
            foreach (var childBand in row.ChildBands)
            {
                CollapseOrExpandHierarchy(childBand, isExpand);
            }
        }

        /// <summary>
        /// A null band is ignored. Rows without children are neither changed nor descended into.
        /// </summary>
        private static void CollapseOrExpandHierarchy(ChildBand parentBand, bool isExpand)
        {
            if (parentBand == null) return;
            foreach (var row in parentBand.Rows)
            {
                if (row.HasChildren)
                {
                    row.IsExpanded = isExpand;
                    foreach (var childBand in row.ChildBands)
                    {
                        CollapseOrExpandHierarchy(childBand, isExpand);
                    }
                }
            }
        }

        private static void SetTopRowActive(XamGrid xamGrid)
        {
            var row = xamGrid.Rows.FirstOrDefault();
            if (row == null) return;
            SetRowActive(xamGrid, row);
        }

        private static void SetLowestRowActive(XamGrid xamGrid)
        {
            var row = xamGrid.Rows.LastOrDefault();
            if (row == null) return;
            SetRowActive(xamGrid, row);
        }
    }
}
