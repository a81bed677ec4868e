/*
 * Edits tables in a RichTextBox through its current selection. The table, row and column to act on
 * come from the first selected table cell and the set of selected cells, always within the table's
 * first row group. Inserting and removing rows, columns and cells runs between BeginChange and
 * EndChange on the editor, and the removals end by deleting the table from its parent block
 * collection once no rows remain. New columns copy cell formatting from the selected column, and
 * new rows copy it from a cell found by searching rows near the selected one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Brushes = System.Windows.Media.Brushes;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor
{
    [SuppressMessage("ReSharper", "LocalizableElement")]
    public class TableHelper
    {
        public TableHelper(RichTextBox richTextBox)
        {
            _richTextBox = richTextBox;
        }

        /// <summary>
        /// Divides the width evenly, e.g. 600 across 3 columns gives each column 200; every cell
        /// gets a black border of thickness 1, and all rows go into one row group with no cell
        /// spacing.
        /// </summary>
        public static Table CreateTable(int rowCount, int columnCount, double tableWidth)
        {
            var result = new Table { CellSpacing = 0 };
            var columnWidth = tableWidth / columnCount;
            for (var i = 0; i < columnCount; i++)
            {
                result.Columns.Add(new TableColumn { Width = new GridLength(columnWidth) });
            }

            result.RowGroups.Add(new TableRowGroup());
            for (var i = 0; i < rowCount; i++)
            {
                var row = new TableRow();
                result.RowGroups[0].Rows.Add(row);
                for (var j = 0; j < columnCount; j++)
                {
                    row.Cells.Add(new TableCell { BorderBrush = Brushes.Black, BorderThickness = new Thickness(1) });
                }
            }

            return result;
        }

        /// <summary>
        /// The new column goes right of the first selected cell's position and copies formatting
        /// from that column.
        /// </summary>
        public void AddColumnRight()
        {
            var table = GetTableFromCurrentSelection();
            var colIndex = GetSelectedColumn();
            AddColumn(GetTableFromCurrentSelection(), colIndex + 1);

            CopyColFormattings(table, colIndex, colIndex + 1);
        }

        /// <summary>
        /// Inserting at the selected index pushes the original column to index + 1, which is why
        /// formatting is copied from there into the new column.
        /// </summary>
        public void AddColumnLeft()
        {
            var table = GetTableFromCurrentSelection();
            var colIndex = GetSelectedColumn();
            AddColumn(table, colIndex);

            CopyColFormattings(table, colIndex + 1, colIndex);
        }

        /// <summary>
        /// Rows with fewer cells than columns, as when cells span columns, shift both indices down
        /// by the difference. E.g. 3 columns with a row of 2 cells and a right insert at index 2:
        /// AddColumn makes 4 columns and appends a third cell to that row, so index 3 is out of
        /// range, the difference is 1, and cell 1 is copied to cell 2. When the source index is
        /// larger, each index is recomputed from the other's original value minus the difference.
        /// </summary>
        private void CopyColFormattings(Table table, int colIndexSource, int colIndexTarget)
        {
            foreach (TableRow tableRow in table.RowGroups[0].Rows)
            {
                var indexSource = colIndexSource;
                var indexTarget = colIndexTarget;

                if (indexSource >= tableRow.Cells.Count || indexTarget >= tableRow.Cells.Count)
                {
                    var fix = table.Columns.Count - tableRow.Cells.Count;
                    if (indexSource > indexTarget)
                    {
                        indexTarget = colIndexSource - fix;
                        indexSource = colIndexTarget - fix;
                    }
                    else
                    {
                        indexSource -= fix;
                        indexTarget -= fix;
                    }
                }

                CopyCellFormattings(tableRow.Cells[indexSource], tableRow.Cells[indexTarget]);
            }
        }

        public void AddRowAbove()
        {
            // Inserting at the selected row index places the new row above it; AddRowBelow uses
            // the next index.
            AddRow(GetTableFromCurrentSelection(), GetSelectedRow());
        }

        public void AddRowBelow()
        {
            AddRow(GetTableFromCurrentSelection(), GetSelectedRow() + 1);
        }

        public void RemoveRows()
        {
            var table = GetTableFromCurrentSelection();
            if (table == null)
            {
                return;
            }

            _richTextBox.BeginChange();

            var selectedRows = GetSelectedRows();
            foreach (var selectedRow in selectedRows)
            {
                table.RowGroups[0].Rows.Remove(selectedRow); // no indicies here, because removing a row also removes its spans
            }

            DeleteEmptyTable(table);
            _richTextBox.EndChange();
        }

        public void RemoveColumns()
        {
            var table = GetTableFromCurrentSelection();
            if (table == null)
            {
                return;
            }

            _richTextBox.BeginChange();
            var selectedColumnIndices = GetSelectedColumns().OrderBy(c => c).ToList();
            // Columns are removed from the highest index to the lowest, so earlier removals do not
            // shift later indices.
            for (var i = selectedColumnIndices.Count - 1; i >= 0; i--)
            {
                // The column definition and the cell at that position in each row are removed
                // together.
                table.Columns.RemoveAt(selectedColumnIndices[i]);

                foreach (TableRow row in table.RowGroups[0].Rows)
                {
                    if (row.Cells.Count > selectedColumnIndices[i])
                    {
                        // if amount of cell is smaller, cell was removed by spanning
                        row.Cells.RemoveAt(selectedColumnIndices[i]);
                    }
                }
            }

            DeleteEmptyTable(table);
            _richTextBox.EndChange();
        }

        public void RemoveTable()
        {
            RemoveTableInternal(GetTableFromCurrentSelection());
        }

        /// <summary>
        /// Selected cells are removed from whichever row holds them. Rows left with no cells are
        /// collected and removed only after the loops, because removing them inside the loop over
        /// rows would change the collection being enumerated.
        /// </summary>
        public void RemoveSelectedCells()
        {
            _richTextBox.BeginChange();

            var table = GetTableFromCurrentSelection();
            var cells = _richTextBox.Selection.TableCells();

            table.BeginInit();

            if (cells != null)
            {
                var rowsToDelete = new List<TableRow>();

                foreach (var cell in cells)
                {
                    foreach (var row in table.RowGroups[0].Rows)
                    {
                        if (row.Cells.Contains(cell))
                        {
                            row.Cells.Remove(cell);
                            if (row.Cells.Count == 0)
                            {
                                rowsToDelete.Add(row);
                            }
                        }
                    }
                }

                foreach (var rowToDelete in rowsToDelete)
                {
                    table.RowGroups[0].Rows.Remove(rowToDelete);
                }

                // Column definitions are then trimmed toward the widest remaining row.
                RemoveEmptyColumns(table);
            }

            table.EndInit();

            DeleteEmptyTable(table);
            _richTextBox.EndChange();
        }

        /// <summary>
        /// Sets the width in device-independent pixels for each position where a cell is selected,
        /// and that position is the cell's index in its row.
        /// </summary>
        public void ChangeColumnWidth(int width)
        {
            _richTextBox.BeginChange();

            var table = GetTableFromCurrentSelection();
            var selectedColumnIndices = GetSelectedColumns();
            for (var i = selectedColumnIndices.Count - 1; i >= 0; i--)
            {
                table.Columns[selectedColumnIndices[i]].Width = new GridLength(width);
            }

            _richTextBox.EndChange();
        }

        /// <summary>
        /// Trace: 5 columns and a widest row of 3 cells call RemoveRange(2, 2), which removes the
        /// columns at indices 2 and 3 and leaves 3. When no row has cells, nothing is removed here.
        /// </summary>
        private void RemoveEmptyColumns(Table table)
        {
            var columnMaxLength = 0;
            foreach (var row in table.RowGroups[0].Rows)
            {
                columnMaxLength = Math.Max(columnMaxLength, row.Cells.Count);
            }

            if (columnMaxLength > 0)
            {
                table.Columns.RemoveRange(columnMaxLength - 1, table.Columns.Count - columnMaxLength);
            }
        }

        /// <summary>
        /// Using the parent block collection lets a table nested in a cell, list item or section be
        /// removed from its own container.
        /// </summary>
        private void RemoveTableInternal(Table table)
        {
            var parent = FlowDocumentHelper.GetParentBlockCollection(table);
            parent.Remove(table);
        }

        /// <summary>
        /// Only the first row group is checked.
        /// </summary>
        private void DeleteEmptyTable(Table table)
        {
            if (table.RowGroups[0].Rows.Count == 0)
            {
                RemoveTableInternal(table);
            }
        }

        #region Find/Get methods

        private int GetSelectedRow()
        {
            // Index of the first selected cell's row within the first row group.
            var row = (TableRow)_richTextBox.Selection.FirstTableCell().Parent;
            return row.FindAncestor<Table>().RowGroups[0].Rows.IndexOf(row);
        }

        /// <summary>
        /// Distinct rows, in the order their first selected cell is met.
        /// </summary>
        private IList<TableRow> GetSelectedRows()
        {
            IList<TableRow> result = new List<TableRow>();

            var cells = _richTextBox.Selection.TableCells();
            if (cells != null)
            {
                foreach (var cell in cells)
                {
                    var row = (TableRow)cell.Parent;
                    if (!result.Contains(row))
                    {
                        {
                            result.Add(row);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// This is the cell's position in its row, which differs from the visual column when
        /// earlier cells span several columns.
        /// </summary>
        private int GetSelectedColumn()
        {
            var cell = _richTextBox.Selection.FirstTableCell();
            var row = (TableRow)cell.Parent;

            return row.Cells.IndexOf(cell);
        }

        /// <summary>
        /// Distinct cell positions, in the order they are met.
        /// </summary>
        private IList<int> GetSelectedColumns()
        {
            IList<int> selectedColumns = new List<int>();

            var cells = _richTextBox.Selection.TableCells();
            if (cells != null)
            {
                foreach (var cell in cells)
                {
                    var row = (TableRow)cell.Parent;
                    var column = row.Cells.IndexOf(cell);

                    if (!selectedColumns.Contains(column))
                    {
                        selectedColumns.Add(column);
                    }
                }
            }

            return selectedColumns;
        }

        public Table GetTableFromCurrentSelection()
        {
            var cell = _richTextBox.Selection.FirstTableCell();
            return cell.FindAncestor<Table>();
        }
        #endregion

        #region AddColumn/Row methods

        private void AddColumn(Table table, int index)
        {
            _richTextBox.BeginChange();

            // New columns get a fixed width of 100; a row shorter than the index gets its new cell
            // appended at its end.
            table.Columns.Insert(index, new TableColumn { Width = new GridLength(100) });
            foreach (TableRow tableRow in table.RowGroups[0].Rows)
            {
                tableRow.Cells.Insert(index > tableRow.Cells.Count ? tableRow.Cells.Count : index, new TableCell
                {
                    BorderBrush = Brushes.Black,
                    BorderThickness = new Thickness(1)
                });
            }

            _richTextBox.EndChange();
        }

        private void AddRow(Table table, int index)
        {
            // The selected row index is read before the insert, which would shift it when
            // inserting above.
            var beforeSelectedRow = GetSelectedRow();
            _richTextBox.BeginChange();

            var tableRow = new TableRow();

            // One cell per column definition, each copying formatting from the cell found for that
            // position.
            for (var i = 0; i < table.Columns.Count; i++)
            {
                var tableCell = new TableCell
                {
                    BorderBrush = Brushes.Black,
                    BorderThickness = new Thickness(1)
                };
                var cell = GetFormattingCell(table, beforeSelectedRow, i);
                if (cell != null)
                {
                    CopyCellFormattings(cell, tableCell);
                }

                tableRow.Cells.Add(tableCell);
            }

            table.RowGroups[0].Rows.Insert(index, tableRow);

            _richTextBox.EndChange();
        }

        /// <summary>
        /// On the first row, the search runs downward from row 0 to the first row with a cell at
        /// this position; otherwise it runs upward from the selected row and stops before row 0.
        /// E.g. selected row 2 with 3 cells and row 1 with 4 cells, at position 3, returns row 1's
        /// fourth cell. Returns null when no row qualifies.
        /// </summary>
        private TableCell GetFormattingCell(Table table, int currentSelectedRowIndex, int colIndex)
        {
            if (currentSelectedRowIndex == 0)
            {
                for (var i = currentSelectedRowIndex; i < table.RowGroups[0].Rows.Count; i++)
                {
                    var cells = table.RowGroups[0].Rows[i].Cells;
                    if (colIndex < cells.Count)
                    {
                        return cells[colIndex];
                    }
                }
            }
            else
            {
                for (var i = currentSelectedRowIndex; i > 0; i--)
                {
                    if (i < table.RowGroups[0].Rows.Count)
                    {
                        var cells = table.RowGroups[0].Rows[i].Cells;
                        if (colIndex < cells.Count)
                        {
                            return cells[colIndex];
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reading each property gives its effective value, so values the source inherits become
        /// local values on the target; ColumnSpan is copied too, so the new cell takes the source's
        /// span.
        /// </summary>
        private void CopyCellFormattings(TableCell sourceCell, TableCell targetCell)
        {
            targetCell.BorderBrush = sourceCell.BorderBrush;
            targetCell.BorderThickness = sourceCell.BorderThickness;
            targetCell.Foreground = sourceCell.Foreground;
            targetCell.Background = sourceCell.Background;
            targetCell.Padding = sourceCell.Padding;
            targetCell.ColumnSpan = sourceCell.ColumnSpan;
            targetCell.FlowDirection = sourceCell.FlowDirection;
            targetCell.FontFamily = sourceCell.FontFamily;
            targetCell.FontSize = sourceCell.FontSize;
            targetCell.FontStretch = sourceCell.FontStretch;
            targetCell.FontWeight = sourceCell.FontWeight;
            targetCell.LineHeight = sourceCell.LineHeight;
            targetCell.LineStackingStrategy = sourceCell.LineStackingStrategy;
            targetCell.TextEffects = sourceCell.TextEffects;
            targetCell.TextAlignment = sourceCell.TextAlignment;
        }

        #endregion

        /// <summary>
        /// The editor whose selection drives every operation and whose change block wraps the
        /// edits.
        /// </summary>
        private readonly RichTextBox _richTextBox;
    }
}
