/*
 * Supplies XamGrid cells with their display and editor elements. Metadata comes from the
 * GridColumnViewModel held by XamGridEditableColumn or XamGridUnboundEditableColumn, and control
 * construction is delegated to XamGridCellControlFactory. Bindings use the path
 * "DataContext.{column key}" relative to the cell control. Keys starting with "[" are treated as
 * indexer keys and resolved differently. The editor returned by ResolveEditorControl is cached in
 * _editor until EditorRemoved clears it, and filter-row display cells reuse a single TextBlock.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics;
using Infragistics.Collections;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators
{
    internal class XamCellContentProvider : ColumnContentProviderBase
    {
        public XamCellContentProvider(XamGridCellControlFactory controlFactory)
        {
            _controlFactory = controlFactory;
            _cellObj = new CellValueObject();
        }

        /// <summary>
        /// Filter-row cells are handled first, before any column-model check, so they display even
        /// for columns without a view model. The same TextBlock is rebound on every call.
        /// </summary>
        public override FrameworkElement ResolveDisplayElement(Cell cell, Binding cellBinding)
        {
            var columnViewModel = GetColumnViewModel(cell);

            if (cell is FilterRowCell)
            {
                if (this._textBlock == null)
                    this._textBlock = new TextBlock();

                this._textBlock.SetBinding(TextBlock.TextProperty, cellBinding);
                return _textBlock;
            }

            // Without a column view model, a Label shows the binding path text, or an empty string
            // when there is no path.
            if (columnViewModel == null)
                return new Label() { Content = cellBinding?.Path == null ? string.Empty : cellBinding.Path.ToString() };

            return _content = GetReadOnlyControl(cell);
        }

        /// <summary>
        /// The value comes from the cell itself rather than the editor. Edits reach the data
        /// through the editor's two-way binding.
        /// </summary>
        public override object ResolveValueFromEditor(Cell cell)
        {
            return cell.Value;
        }

        protected override FrameworkElement ResolveEditorControl(Cell cell,
            object editorValue,
            double availableWidth,
            double availableHeight,
            Binding editorBinding)
        {
            // Only filter-row cells of unbound editable columns take this template path. Other
            // filter-row cells continue to the view-model path below.
            if (cell is FilterRowCell)
            {
                if(cell.Column is XamGridUnboundEditableColumn column)
                {
                    // Returning null means a non-filterable column gets no editor in the filter
                    // row.
                    if (!cell.Column.IsFilterable)
                        return null;

                    var isActiveFilterRow = cell.Row.RowType == RowType.FilterRow;
                    var isNewRow = cell.Row.RowType == RowType.AddNewRow;

                    // A template is loaded only when no editor is cached. Priority is the filter
                    // template in a filter row, then the add-new template in an add-new row, then
                    // the general EditorTemplate. Content that is not a FrameworkElement gives
                    // null.
                    if (_editor == null)
                    {
                        if (isActiveFilterRow && column.FilterEditorTemplate != null && _editor == null)
                        {
                            _editor = column.FilterEditorTemplate.LoadContent() as FrameworkElement;
                        }
                        else if (isNewRow && column.AddNewRowEditorTemplate != null && _editor == null)
                        {
                            _editor = column.AddNewRowEditorTemplate.LoadContent() as FrameworkElement;
                        }
                        else if (_editor == null && column.EditorTemplate != null)
                        {
                            _editor = column.EditorTemplate.LoadContent() as FrameworkElement;
                        }
                        else _editor = null;
                    }

                    if (_editor != null)
                    {
                        // A filter-row editor gets a FilteringDataContext for this cell. Otherwise
                        // the column key, row data and value are set as the cell control's data
                        // context, not the editor's, and the resolved editor style is applied.
                        if (isActiveFilterRow && column.FilterEditorTemplate != null)
                        {
                            FilteringDataContext filteringDataContext = new FilteringDataContext((FilterRowCell) cell);
                            _editor.DataContext = filteringDataContext;
                        }
                        else
                        {
                            cell.Control.DataContext = new XamGridUnboundEditableColumnDataContext()
                            {
                                ColumnKey = cell.Column.Key,
                                RowData = cell.Row.Data,
                                Value = cell.Value
                            };
                            SetControlStyle(_editor, cell.EditorStyleResolved);
                        }
                    }

                    return _editor;
                }
            }

            // If the model, key, cell control or data context is missing, a read-only display is
            // used because no binding can be checked.
            var columnModel = GetColumnViewModel(cell);

            if (columnModel == null || 
                columnModel.Key == null || 
                cell.Control == null || 
                cell.Control.DataContext == null)
                return this.GetReadOnlyControl(cell);
            
            var dataContextType = cell.Control.DataContext.GetType();

            // Indexer keys are accepted without reflection. A plain key such as "Name" is valid
            // only if the data context type has a public Name property.
            var isValidProperty = columnModel.Key.StartsWith("[") || dataContextType.GetProperty(columnModel.Key) != null;

            // For a key like "Values[3]", the split gives "Values" and "3]". The first part is
            // then checked as the property name.
            if (!isValidProperty && columnModel.Key.Contains("["))
            {
                var propertyName = columnModel.Key.Split(new[] {"["}, StringSplitOptions.RemoveEmptyEntries).ToList().First();
                isValidProperty = dataContextType.GetProperty(propertyName) != null;
            }

            if (columnModel.IsReadOnly || !isValidProperty)
            {
                _editor = this.GetReadOnlyControl(cell);
            }
            else
            {
                // If creating the editor throws, the cell falls back to a read-only control
                // instead of failing.
                try
                {
                    _editor = this.GetEditingControl(cell);
                }
                catch (Exception)
                {
                    _editor = this.GetReadOnlyControl(cell);
                }
            }

            return _editor;
        }

        public override void AdjustDisplayElement(Cell cell)
        {
            base.AdjustDisplayElement(cell);
        }

        /// <summary>
        /// Indexer keys longer than "[]" use the factory overload without a type. Otherwise the
        /// type comes from FullTypeName and stays null when the name is empty or does not resolve.
        /// </summary>
        private FrameworkElement GetEditingControl(Cell cell)
        {
            var columnModel = GetColumnViewModel(cell);

            Type columnType = null;

            if (cell.Column.Key.StartsWith("[") && cell.Column.Key.Length > 2)
            {
                return _controlFactory.CreateEditorControl(cell, columnModel, CreateTwoWayBinding(cell));
            }

            if (!string.IsNullOrEmpty(columnModel.FullTypeName))
                columnType = Type.GetType(columnModel.FullTypeName);

            return _controlFactory.CreateEditorControl(cell, columnModel, columnType, CreateTwoWayBinding(cell));
        }

        /// <summary>
        /// For indexer keys, the binding is one-way only when the row data is a ViewModel whose
        /// first single-parameter indexer has no setter. A missing ViewModel or indexer gives a
        /// two-way binding. Non-indexer keys always get a one-way binding.
        /// </summary>
        private FrameworkElement GetReadOnlyControl(Cell cell)
        {
            var columnModel = GetColumnViewModel(cell);

            Type columnType = null;

            if (cell.Column.Key.StartsWith("[") && cell.Column.Key.Length > 2)
            {
                var currentItem = cell.Row.Data as ViewModel;

                var indexer = currentItem?.GetType().GetProperties().FirstOrDefault((p) => p.GetIndexParameters().Length == 1);

                var isValueReadOnly = indexer != null && indexer.CanWrite == false;

                // User-defined properties skip type resolution and use the untyped overload, which
                // also receives the read-only flag.
                if (!string.IsNullOrEmpty(columnModel.FullTypeName) && columnModel.IsUserDefinedProperty == false)
                {
                    columnType = Type.GetType(columnModel.FullTypeName);
                    return _controlFactory.CreateDisplayingControl(cell, columnModel, columnType, isValueReadOnly ? CreateOneWayBinding(cell) : CreateTwoWayBinding(cell), columnModel.LargeTextFormat);
                }

                return _controlFactory.CreateDisplayingControl(cell, columnModel, isValueReadOnly ? CreateOneWayBinding(cell) : CreateTwoWayBinding(cell), isValueReadOnly);
            }

            if (!string.IsNullOrEmpty(columnModel.FullTypeName))
                columnType = Type.GetType(columnModel.FullTypeName);

            return _controlFactory.CreateDisplayingControl(cell, columnModel, columnType, CreateOneWayBinding(cell), columnModel.LargeTextFormat);
        }

        /// <summary>
        /// Returns null for any other column type, which callers treat as "no metadata".
        /// </summary>
        private static GridColumnViewModel GetColumnViewModel(Cell cell)
        {
            GridColumnViewModel columnModel = null;

            if (cell.Column is XamGridEditableColumn)
            {
                columnModel = ((XamGridEditableColumn)cell.Column).ColumnViewModel;
            }

            if (cell.Column is XamGridUnboundEditableColumn)
            {
                columnModel = ((XamGridUnboundEditableColumn)cell.Column).ColumnViewModel;
            }

            return columnModel;
        }

        public Binding CreateTwoWayBinding(Cell bindingSource)
        {
            Binding binding = this.CreateBinding(bindingSource);
            binding.Mode = BindingMode.TwoWay;
            return binding;
        }

        private Binding CreateOneWayBinding(Cell bindingSource)
        {
            return this.CreateOneWayBinding(bindingSource, string.Empty);
        }

        private Binding CreateOneWayBinding(Cell bindingSource, string stringFormat)
        {
            Binding binding = this.CreateBinding(bindingSource);
            binding.Mode = BindingMode.OneWay;
            binding.StringFormat = stringFormat;
            return binding;
        }

        /// <summary>
        /// A key "Name" becomes "DataContext.Name" and "[Cost]" becomes "DataContext.[Cost]",
        /// evaluated against the cell control. The column's converter and parameter are applied.
        /// </summary>
        private Binding CreateBinding(Cell bindingSource)
        {
            return new Binding(string.Format("DataContext.{0}", bindingSource.Column.Key))
            {
                Source = bindingSource.Control,
                Converter = bindingSource.Column.ValueConverter,
                ConverterParameter = bindingSource.Column.ValueConverterParameter
            };
        }

        /// <summary>
        /// Detaching the data context and dropping the cached editor makes the next
        /// ResolveEditorControl load a fresh template instance.
        /// </summary>
        public override void EditorRemoved()
        {
            if (_editor != null)
                _editor.DataContext = null;

            _editor = null;
            _content = null;
        }
        
        public override void ResetContent()
        {
            if (_cellObj != null)
                _cellObj.DataContext = null;
            base.ResetContent();
        }

        /// <summary>
        /// A null style clears a locally set Style and does nothing when none is set. A null
        /// control is ignored.
        /// </summary>
        internal static void SetControlStyle(FrameworkElement control, Style style)
        {
            if (control == null)
                return;
            if (style == null)
            {
                if (control.Style == null)
                    return;
                control.ClearValue(FrameworkElement.StyleProperty);
            }
            else
                control.SetValue(FrameworkElement.StyleProperty, style);
        }

        private readonly XamCellContentProvider.CellValueObject _cellObj;
        private readonly XamGridCellControlFactory _controlFactory;
        /// <summary>
        /// The most recent read-only display element built by ResolveDisplayElement.
        /// </summary>
        private FrameworkElement _content;
        private int _templateFlag;
        /// <summary>
        /// Shared across all filter-row display cells served by this provider.
        /// </summary>
        private TextBlock _textBlock;
        private bool _isFilterRow;
        /// <summary>
        /// Editor cached from ResolveEditorControl until EditorRemoved.
        /// </summary>
        private FrameworkElement _editor;

        /// <summary>
        /// FrameworkElement carrying an object-valued Value dependency property. This provider only
        /// creates one instance and clears its DataContext on reset.
        /// </summary>
        internal class CellValueObject : FrameworkElement
        {
            public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof (Value), typeof (object), typeof (XamCellContentProvider.CellValueObject), new PropertyMetadata(new PropertyChangedCallback(ValueChanged)));

            public object Value
            {
                get
                {
                    return  this.GetValue(ValueProperty);
                }
                set
                {
                    this.SetValue(ValueProperty, value);
                }
            }

            private static void ValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
            {
            }
        }
    }
}
