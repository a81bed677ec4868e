/*
 * Defines an Infragistics xamGrid unbound column that shows a button in each row, together with
 * the event arguments raised when one is clicked. The button content comes from Content or
 * ContentBinding, and its look comes from ItemStyle. Cell rendering is delegated to
 * XamGridButtonColumnContentProvider through GenerateContentProvider. A change to Content or
 * ContentBinding reports the property name through OnPropertyChanged. Click handlers are invoked
 * through OnClick with the row index, row data and cell data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns
{
    public class XamGridButtonColumn : UnboundColumn
    {
        public event EventHandler<XamGridButtonColumnClickEventArgs> Click;

        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(XamGridButtonColumn), new PropertyMetadata(ContentChanged));
        public static readonly DependencyProperty ContentBindingProperty = DependencyProperty.Register("ContentBinding", typeof(Binding), typeof(XamGridButtonColumn), new PropertyMetadata(ContentBindingChanged));
        /// <summary>
        /// The default Style given here is one shared instance across all columns that do not set
        /// ItemStyle.
        /// </summary>
        public static readonly DependencyProperty ItemStyleProperty = DependencyProperty.Register("ItemStyle", typeof(Style), typeof(XamGridButtonColumn), new PropertyMetadata(new Style()));

        /// <summary>
        /// Returning false lets this column exist without a Key that names a data property.
        /// </summary>
        protected override bool RequiresBoundDataKey
        {
            get { return false; }
        }

        public object Content
        {
            get { return GetValue(ContentProperty); }

            set { SetValue(ContentProperty, value); }
        }

        public Binding ContentBinding
        {
            get { return (Binding)GetValue(ContentBindingProperty); }

            set { SetValue(ContentBindingProperty, value); }
        }

        public Style ItemStyle
        {
            get { return (Style)GetValue(ItemStyleProperty); }

            set { SetValue(ItemStyleProperty, value); }
        }

        protected override ColumnContentProviderBase GenerateContentProvider()
        {
            return new XamGridButtonColumnContentProvider();
        }

        /// <summary>
        /// The same property name is reported for any new value, including null.
        /// </summary>
        private static void ContentChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            ((XamGridButtonColumn)dp).OnPropertyChanged(ContentProperty.Name);
        }

        private static void ContentBindingChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            ((XamGridButtonColumn)dp).OnPropertyChanged(ContentBindingProperty.Name);
        }

        /// <summary>
        /// This method is public so that the cell content provider can raise the event. With no
        /// subscribers it returns without doing anything.
        /// </summary>
        public void OnClick(XamGridButtonColumnClickEventArgs e)
        {
            if (Click == null)
            {
                return;
            }

            Click(this, e);
        }
    }

    /// <summary>
    /// Instances can be created only within this assembly and are immutable once built.
    /// </summary>
    public class XamGridButtonColumnClickEventArgs : EventArgs
    {
        private readonly int _rowIndex;

        private readonly object _rowData;

        private readonly object _cellData;

        /// <summary>
        /// rowData and cellData are stored as given and may be null.
        /// </summary>
        internal XamGridButtonColumnClickEventArgs(int rowIndex, object rowData, object cellData)
        {
            this._rowIndex = rowIndex;
            this._rowData = rowData;
            this._cellData = cellData;
        }

        public int RowIndex
        {
            get { return _rowIndex; }
        }

        public object RowData
        {
            get { return _rowData; }
        }

        public object CellData
        {
            get { return _cellData; }
        }
    }
}
