/*
 * Supplies the display element for cells of a XamGridButtonColumn. The element is one button owned
 * by the provider, filled from the column's content and styles, that passes clicks on to the
 * column. ResolveDisplayElement configures the button and AdjustDisplayElement records the current
 * cell. ButtonClick packs that cell's row index, row data and value into event args for the
 * column's OnClick. The cell is read only when a click happens, so a click before
 * AdjustDisplayElement has run finds no cell.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns
{
    public class XamGridButtonColumnContentProvider : ColumnContentProviderBase
    {
        /// <summary>
        /// Created once per provider and returned for every cell it resolves, so its content and
        /// style reflect the last configuration.
        /// </summary>
        private readonly Button _button;
        private XamGridButtonColumn _column;
        private Cell _cell;

        public XamGridButtonColumnContentProvider()
        {
            _button = new TransparentButton();
            _button.Click += ButtonClick;
        }

        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            var eventArgs = new XamGridButtonColumnClickEventArgs(_cell.Row.Index, _cell.Row.Data, _cell.Value);
            _column.OnClick(eventArgs);
        }

        public override FrameworkElement ResolveDisplayElement(Cell cell, System.Windows.Data.Binding cellBinding)
        {
            // Cached so ButtonClick can raise OnClick on this column.
            _column = (XamGridButtonColumn)cell.Column;

            // Summary cells only receive the summary style, and the button is returned without
            // changes to its content or style.
            if (cell is SummaryRowCell)
            {
                if (_column.SummaryColumnSettings.SummaryRowCellStyle is not null)
                {
                    cell.Style = _column.SummaryColumnSettings.SummaryRowCellStyle;
                }
            }
            else
            {
                // Set to null when Content is not a DataTemplate, which clears any template from
                // an earlier cell.
                _button.ContentTemplate = _column.Content as DataTemplate;
                // ContentBinding takes precedence over a plain Content value. A DataTemplate in
                // Content is used only as the template.
                if (_column.ContentBinding != null)
                {
                    _button.SetBinding(ContentControl.ContentProperty, _column.ContentBinding);
                }
                else if (_column.Content is not DataTemplate)
                {
                    _button.Content = _column.Content;
                }
                // The resolved cell style wins over the raw CellStyle when both exist.
                if (_column.CellStyleResolved != null)
                {
                    cell.Style = _column.CellStyleResolved;
                }
                else if (_column.CellStyle != null)
                {
                    cell.Style = _column.CellStyle;
                }
                if (_column.ItemStyle != null) _button.Style = _column.ItemStyle;
            }

            return _button;
        }

        /// <summary>
        /// Returning null gives the column no editor, so its cells are not edited in place.
        /// </summary>
        protected override FrameworkElement ResolveEditorControl(Cell cell, object editorValue, double availableWidth, double availableHeight, System.Windows.Data.Binding editorBinding)
        {
            return null;
        }

        public override object ResolveValueFromEditor(Cell cell)
        {
            return null;
        }

        public override void AdjustDisplayElement(Cell cell)
        {
            // Stored before the base call so that a later click reports this cell's row and value.
            _cell = cell;
            base.AdjustDisplayElement(cell);
        }
    }
}
