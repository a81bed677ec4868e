/*
 * Renders a summary column cell as one reusable ContentControl whose DataContext is the cell's
 * value. ResolveDisplayElement runs the base provider first, then applies the column's
 * ItemTemplate. It binds Content either to the column's ContentBinding or, by default, to the
 * control's own DataContext, so the cell value is shown as it is.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns
{
    public class XamGridSummaryColumnContentProvider : UnboundColumnContentProvider
    {
        /// <summary>
        /// A single instance is reused for every cell this provider resolves.
        /// </summary>
        private readonly ContentControl _content;

        public XamGridSummaryColumnContentProvider()
        {
            _content = new ContentControl();
        }

        public override FrameworkElement ResolveDisplayElement(Cell cell, Binding cellBinding)
        {
            // The element the base returns is not used, and _content is what the grid receives.
            base.ResolveDisplayElement(cell, cellBinding);

            var column = (XamGridSummaryColumn) cell.Column;
            _content.DataContext = cell.Value;
            if (column.ItemTemplate != null) _content.ContentTemplate = column.ItemTemplate;

            // Example: a cell value of 42 becomes the DataContext, and this binding copies 42 into
            // Content.
            var defaultBinding = new Binding("DataContext")
            {
                RelativeSource = RelativeSource.Self,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                NotifyOnSourceUpdated = true
            };

            // A column ContentBinding replaces the default and is resolved against the cell value
            // held in DataContext.
            if (column.ContentBinding != null) _content.SetBinding(ContentControl.ContentProperty, column.ContentBinding);
            else _content.SetBinding(ContentControl.ContentProperty, defaultBinding);

            return _content;
        }
    }
}
