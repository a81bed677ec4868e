/*
 * Builds each cell's display and editor controls at run time from a GridColumnViewModel instead of
 * a fixed cell template. GenerateElement always yields a display control. GenerateEditingElement
 * yields the same display control for read-only columns and an editor otherwise. Both paths
 * resolve the column type from FullTypeName, try an optional template selector first, then pick a
 * factory control by CLR type or TreeQueryPropertyTypeKind, and finally fall back to a text
 * control. Every binding they attach is a fresh copy of the column's Binding, retargeted at the
 * cell's DataContext.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Extensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Resources.Converter;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns
{
    /// <summary>
    /// The column's Binding must be a System.Windows.Data.Binding, because CreateBinding casts it
    /// to copy its path, converter and trigger settings.
    /// </summary>
    public class DataGridUnboundColumn : DataGridBoundColumn
    {
        /// <summary>
        /// The source column view model of this DataGrid or DataTreeGrid column.
        /// </summary>
        public static readonly DependencyProperty GridColumnViewModelProperty = DependencyProperty.Register("ColumnViewModel", typeof(GridColumnViewModel), typeof(DataGridUnboundColumn), new UIPropertyMetadata(null));

        /// <summary>
        /// Based on the source column view model of this DataGrid or DataTreeGrid column.
        /// The source column view model of this DataGrid or DataTreeGrid column.
        /// </summary>
        public GridColumnViewModel ColumnViewModel
        {
            get => (GridColumnViewModel)GetValue(GridColumnViewModelProperty);

            set => SetValue(GridColumnViewModelProperty, value);
        }

        /// <summary>
        /// This is optional. When it is set, its template is tried before any type-based display
        /// control, and a non-null result wins.
        /// </summary>
        public DataTemplateSelector CellReadOnlyTemplateSelector { get; set; }

        /// <summary>
        /// This is optional. It is the editor counterpart of CellReadOnlyTemplateSelector and is
        /// tried first in GetEditingControl.
        /// </summary>
        public DataTemplateSelector CellEditorTemplateSelector { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            FrameworkElement frameworkElement = GetReadOnlyControl(cell, dataItem);
            return frameworkElement;
        }

        /// <summary>
        /// The column's IsReadOnly is checked here, so a read-only column shows its display control
        /// even in edit mode.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var gridColumn = (DataGridUnboundColumn)cell.Column;

            var frameworkElement = gridColumn.ColumnViewModel.IsReadOnly ? 
                GetReadOnlyControl(cell, dataItem) : 
                // When it is not a read-only cell then return the editor.
                GetEditingControl(cell, dataItem);
            return frameworkElement;
        }

        /// <summary>
        /// The order of the checks decides the editor. Template first, then enum types, then
        /// enum-kind columns with values, then DateTime, hyperlink, numeric and bool types, and
        /// finally a two-way text box.
        /// </summary>
        private FrameworkElement GetEditingControl(DataGridCell cell, object dataItem)
        {
            var gridColumn = (DataGridUnboundColumn)cell.Column;
            GridColumnViewModel columnViewModel = gridColumn.ColumnViewModel;

            Type type = null;
            if (!string.IsNullOrEmpty(columnViewModel.FullTypeName))
            {
                // Type.GetType returns null for a name it cannot resolve, which routes the cell to
                // the template or text fallback.
                type = Type.GetType(columnViewModel.FullTypeName);
            }

            FrameworkElement frameworkElement = null;

            if (CellEditorTemplateSelector != null)
            {
                frameworkElement = DataGridCellControlFactory.CreateControlFromDataTemplate(cell, cell, CellEditorTemplateSelector);

                // The content is bound only for untyped or ViewModel-typed columns. For any other
                // resolved type, the template's control is kept as produced, with no content
                // binding.
                if (frameworkElement != null && (type == null || typeof(ViewModel).IsAssignableFrom(type)))
                {
                    if (Binding != null)
                    {
                        // Set the cells content from the content property
                        var oneWayBinding = CreateOneWayBinding(cell);

                        BindingOperations.SetBinding(frameworkElement, ContentControl.ContentProperty, oneWayBinding);
                    }
                }
            }

            if (frameworkElement == null && type != null)
            {
                // This accepts a real enum type and also typeof(Enum) itself. A nullable enum name
                // resolves to Nullable<T>, whose base type is ValueType, so it does not match
                // here.
                if (type == typeof(Enum) || (type.BaseType != null && type.BaseType == typeof(Enum)))
                {
                    frameworkElement = DataGridCellControlFactory.CreateXamComboEditor(type, CreateTwoWayBinding(cell),
                        CellEditorXamComboStyleSelector.Instance.SelectStyle(dataItem, cell));
                }
                else if (columnViewModel.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Enum &&
                         columnViewModel.EnumValues != null && columnViewModel.EnumValues.Any())
                {
                    frameworkElement = DataGridCellControlFactory.CreateXamComboEditor(columnViewModel, CreateTwoWayBinding(cell),
                        CellEditorXamComboStyleSelector.Instance.SelectStyle(dataItem, cell));
                }
                else if (type == typeof(DateTime) || type == typeof(DateTime?))
                {
                    frameworkElement = DataGridCellControlFactory.CreateXamDateTimeEditor(columnViewModel, CreateTwoWayBinding(cell), CellEditorXamDateTimeStyleSelector.Instance.SelectStyle(dataItem, cell));
                }
                else if (columnViewModel.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Hyperlink)
                {
                    // Hyperlink columns are edited as plain text. The check is made before the
                    // numeric and bool checks, so the kind wins over the CLR type.
                    frameworkElement = DataGridCellControlFactory.CreateTextBoxControl(CreateTwoWayBinding(cell), CellEditorTextBoxStyleSelector.Instance.SelectStyle(dataItem, cell));
                }
                else if (type.IsNumericType())
                {
                    frameworkElement = DataGridCellControlFactory.CreateNumericTextBoxControl(CreateTwoWayBinding(cell), CellEditorTextBoxStyleSelector.Instance.SelectStyle(dataItem, cell));
                }
                else if (type == typeof(bool))
                {
                    // The style is looked up from the cell's resources. TryFindResource yields
                    // null when the key is absent, and the factory then receives no style.
                    Style style = (Style)cell.TryFindResource("DefaultCheckBoxCellStyle");
                    if (columnViewModel.IsReadOnly)
                    {
                        frameworkElement = DataGridCellControlFactory.CreateCheckBoxControl(CreateOneWayBinding(cell), style, true);
                    }
                    else
                    {
                        frameworkElement = DataGridCellControlFactory.CreateCheckBoxControl(CreateTwoWayBinding(cell), style, false);
                    }
                }
            }

            // Fallback for unresolved types, unmatched kinds and types such as string: an editable
            // text box.
            if (frameworkElement == null)
            {
                frameworkElement = DataGridCellControlFactory.CreateTextBoxControl(CreateTwoWayBinding(cell), CellEditorTextBoxStyleSelector.Instance.SelectStyle(dataItem, cell));
            }

            return frameworkElement;
        }

        /// <summary>
        /// This mirrors GetEditingControl's template step. After it, the type checks differ: enums
        /// are localized, doubles and dates are formatted, and HTML, hyperlink, initials and
        /// assigned-resource columns get dedicated controls.
        /// </summary>
        private FrameworkElement GetReadOnlyControl(DataGridCell cell, object dataItem)
        {
            var gridColumn = (DataGridUnboundColumn)cell.Column;
            GridColumnViewModel columnViewModel = gridColumn.ColumnViewModel;

            Type type = null;
            if (!string.IsNullOrEmpty(columnViewModel.FullTypeName))
            {
                type = Type.GetType(columnViewModel.FullTypeName);
            }

            FrameworkElement frameworkElement = null;

            if (CellReadOnlyTemplateSelector != null)
            {
                frameworkElement = DataGridCellControlFactory.CreateControlFromDataTemplate(cell, cell, CellReadOnlyTemplateSelector);

                if (frameworkElement != null && (type == null || typeof(ViewModel).IsAssignableFrom(type)))
                {
                    if (Binding != null)
                    {
                        // Set the cells content from the content property
                        var oneWayBinding = CreateOneWayBinding(cell);

                        BindingOperations.SetBinding(frameworkElement, ContentControl.ContentProperty, oneWayBinding);
                    }
                }
            }

            if (frameworkElement == null && type != null)
            {

                // Only a direct subclass of Enum matches, unlike the editor path, which also
                // accepts typeof(Enum).
                if (type.BaseType == typeof(Enum))
                {
                    System.Windows.Data.Binding binding = CreateOneWayBinding(cell);
                    // The new binding is a copy, so changing its Converter leaves the column's own
                    // Binding untouched. An existing converter is kept and combined with
                    // LocalizeStringConverter rather than replaced.
                    if (binding.Converter != null)
                    {
                        var cc = new CombiningConverter
                        {
                            Converter1 = binding.Converter,
                            Converter2 = LocalizeStringConverter.Instance
                        };
                        binding.Converter = cc;
                    }
                    else
                    {
                        binding.Converter = LocalizeStringConverter.Instance;
                    }

                    frameworkElement = DataGridCellControlFactory.CreateTextBlockControl(binding,
                        CellTextBlockStyleSelector.Instance.SelectStyle(dataItem, cell));
                }
                else if (type == typeof(double))
                {
                    // Only double gets this format. For example, 1234.5 shows as "1,234.50" under
                    // an en-US culture. Other numeric types fall through to the plain text block.
                    frameworkElement = DataGridCellControlFactory.CreateTextBlockControl(CreateOneWayBinding(cell, "{0:N2}"),
                        CellTextBlockStyleSelector.Instance.SelectStyle(dataItem, cell));
                }
                else if (type == typeof(DateTime) || type == typeof(DateTime?))
                {
                    var showAsDate = columnViewModel != null && columnViewModel.ShowAsDate();
                    // ShowAsDate selects the short-date pattern "d". Otherwise "g" shows a short
                    // date with a short time.
                    System.Windows.Data.Binding binding = CreateOneWayBinding(cell, showAsDate ? "{0:d}" : "{0:g}");
                    // UTC conversion is added only when the column's Binding has no converter of
                    // its own. If it has one, that converter is kept and no UTC conversion is
                    // applied.
                    if (columnViewModel.IsUtc && binding.Converter == null)

                    {
                        binding.Converter = UtcToLocalTimeConverter.Instance;
                    }
                    frameworkElement = DataGridCellControlFactory.CreateTextBlockControl(binding, CellTextBlockStyleSelector.Instance.SelectStyle(dataItem, cell));
                }
                else if (columnViewModel.LargeTextFormat == LargeTextFormat.Html)
                {
                    System.Windows.Data.Binding binding = CreateOneWayBinding(cell);
                    Style style = (Style)cell.TryFindResource("DefaultRtfDisplayStyle");
                    frameworkElement = DataGridCellControlFactory.CreateLargeTextControl(binding, style);
                }
                else if (columnViewModel.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Hyperlink)
                {
                    frameworkElement = XamGridCellControlFactory.CreateHyperLinkControl(CreateOneWayBinding(cell),
                        CellTextBlockStyleSelector.Instance.SelectStyle(dataItem, cell));
                }
                else if (columnViewModel.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Initials)
                {
                    frameworkElement = XamGridCellControlFactory.CreateInitialsControl(CreateOneWayBinding(cell), null, cell.IsReadOnly);
                }
                else if (columnViewModel.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.AssignedResources || columnViewModel.Key == "AssociatedProjectUsers" || columnViewModel.Key == "AssignedResources" || columnViewModel.Key == "CurrentActivity.AssignedResources")
                {
                    frameworkElement = XamGridCellControlFactory.CreateAssignedResourcesControl(CreateOneWayBinding(cell), null, cell.IsReadOnly);
                }
                else if (type == typeof(bool))
                {
                    var style = (Style)cell.TryFindResource("DefaultCheckBoxCellStyle");
                    if (columnViewModel.IsReadOnly)
                    {
                        frameworkElement = DataGridCellControlFactory.CreateCheckBoxControl(CreateOneWayBinding(cell), style, true);
                    }
                    else
                    {
                        frameworkElement = DataGridCellControlFactory.CreateCheckBoxControl(CreateTwoWayBinding(cell), style, false);
                    }
                }
            }
            if (frameworkElement == null)
            {
                frameworkElement = DataGridCellControlFactory.CreateTextBlockControl(CreateOneWayBinding(cell), CellTextBlockStyleSelector.Instance.SelectStyle(dataItem, cell));
            }

            return frameworkElement;
        }

        private System.Windows.Data.Binding CreateTwoWayBinding(object bindingSource)
        {
            var bdg = CreateBinding(bindingSource);
            bdg.Mode = BindingMode.TwoWay;
            return bdg;
        }

        /// <summary>
        /// The empty format string passes values through unformatted.
        /// </summary>
        private System.Windows.Data.Binding CreateOneWayBinding(object bindingSource)
        {
            return CreateOneWayBinding(bindingSource, string.Empty);
        }

        private System.Windows.Data.Binding CreateOneWayBinding(object bindingSource, string stringFormat)
        {
            var bdg = CreateBinding(bindingSource);
            bdg.Mode = System.Windows.Data.BindingMode.OneWay;
            bdg.StringFormat = stringFormat;
            return bdg;
        }

        /// <summary>
        /// The column path is prefixed with "DataContext." and sourced from the cell. For example,
        /// "Tag.[Duration]" becomes "DataContext.Tag.[Duration]" on the cell, which resolves
        /// against the row item. Each call returns a new Binding, so callers may set Mode,
        /// StringFormat or Converter freely.
        /// </summary>
        private System.Windows.Data.Binding CreateBinding(object bindingSource)
        {
            var binding = (System.Windows.Data.Binding)Binding;
            var bdg = new System.Windows.Data.Binding($"DataContext.{binding.Path.Path}")
            {
                Source = bindingSource,
                UpdateSourceTrigger = binding.UpdateSourceTrigger,
                Converter = binding.Converter,
                ConverterParameter = binding.ConverterParameter,
                BindsDirectlyToSource = binding.BindsDirectlyToSource
            };
            return bdg;
        }
    }
}
