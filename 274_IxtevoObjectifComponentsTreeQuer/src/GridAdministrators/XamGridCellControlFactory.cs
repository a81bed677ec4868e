/*
 * Builds the WPF controls that display or edit the cells of an Infragistics XamGrid, choosing each
 * control from the column's declared data type or from its TreeQueryPropertyTypeKind. Each entry
 * point asks a display or editor style selector for a cell style first. The Type-driven overloads
 * also ask a data template selector, and they fall back to default styles that the constructor
 * looks up once in the application resources. The shared Container, the grid the cell lives in, is
 * passed to every selector. The static helpers build the initials and assigned-resources cells,
 * whose "…" button opens a dialog, and a static ItemsSource descriptor re-trims the initials
 * whenever their list changes while the control is loaded.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Windows.Threading;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Resources.Converter;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors;

using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextViewer;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Brushes = System.Windows.Media.Brushes;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators
{
    /// <summary>
    /// Holds one Container and eleven default styles, so one instance can serve every cell of a
    /// grid. The check box handlers are instance methods, so each check box it creates keeps a
    /// reference to this factory.
    /// </summary>
    public class XamGridCellControlFactory
    {
        /// <summary>
        /// Passed as the container argument to every style and template selector, and read by
        /// GetContainerDataContext. The display overloads fill it from the cell's parent XamGrid
        /// when it is null. The editor overloads do not, so they use whatever the constructor or an
        /// earlier display call stored.
        /// </summary>
        protected DependencyObject Container;

        #region predefined elements

        /// <summary>
        /// All eleven style fields are set once in the constructor and are never null. A missing
        /// resource is replaced by an empty Style targeting the matching control type.
        /// </summary>
        private readonly Style _defaultTextBlockStyle;
        private readonly Style _defaultTextBoxStyle;
        private readonly Style _defaultNumericTextBlockStyle;
        private readonly Style _defaultNumericTextBoxStyle;
        private readonly Style _defaultDateTextBlockStyle;
        private readonly Style _defaultDateTimeTextBlockStyle;
        private readonly Style _largeTextStyle;
        private readonly Style _defaultCheckBoxStyle;
        private readonly Style _defaultDateEditorStyle;
        private readonly Style _defaultDateTimeEditorStyle;
        private readonly Style _defaultComboEditorStyle;

        #endregion

        /// <summary>
        /// Requires Application.Current to be non-null, because every lookup goes through it.
        /// TryFindResource returns null for an unknown key, and the "as Style" cast also yields
        /// null when the key names something that is not a Style. Both cases fall through to the
        /// empty-style fallback.
        /// </summary>
        public XamGridCellControlFactory(DependencyObject container)
        {
            Container = container;

            _defaultTextBlockStyle =
                (Application.Current.TryFindResource("DefaultXamGridTextBlockDisplayStyle") as Style) ??
                new Style(typeof(TextBlock));

            _defaultTextBoxStyle =
                (Application.Current.TryFindResource("DefaultXamGridTextBoxDisplayStyle") as Style) ??
                new Style(typeof(TextBox));

            // The RTF resource targets RichTextViewer and is used for large text only, never
            // through the cell style selector.
            _largeTextStyle =
                (Application.Current.TryFindResource("DefaultXamGridRtfDisplayStyle") as Style) ??
                new Style(typeof(RichTextViewer));

            _defaultNumericTextBlockStyle =
                (Application.Current.TryFindResource("DefaultNumericRightAlignedCellStyle") as Style) ??
                new Style(typeof(TextBlock));
            _defaultNumericTextBoxStyle =
                (Application.Current.TryFindResource("DefaultNumericRightAlignedTextBoxCellStyle") as Style) ??
                new Style(typeof(TextBox));

            _defaultDateTextBlockStyle =
                (Application.Current.TryFindResource("DefaultDateCellStyle") as Style) ??
                new Style(typeof(TextBlock));
            _defaultDateTimeTextBlockStyle =
                (Application.Current.TryFindResource("DefaultDateTimeCellStyle") as Style) ??
                new Style(typeof(TextBlock));

            _defaultCheckBoxStyle =
                (Application.Current.TryFindResource("DefaultCheckBoxCellStyle") as Style) ??
                new Style(typeof(CheckBox));

            // The date and date-time editor styles both target XamDateTimeEditor. They differ only
            // in which resource key is looked up.
            _defaultDateEditorStyle =
                (Application.Current.TryFindResource("DefaultXamDateEditorStyle") as Style) ??
                new Style(typeof(XamDateTimeEditor));
            _defaultDateTimeEditorStyle =
                (Application.Current.TryFindResource("DefaultXamDateTimeEditorStyle") as Style) ??
                new Style(typeof(XamDateTimeEditor));

            _defaultComboEditorStyle =
                (Application.Current.TryFindResource("DefaultXamComboEditorStyle") as Style) ??
                new Style(typeof(XamComboEditor));
        }

        /// <summary>
        /// Type-driven display path. A data template from the selector wins over everything else.
        /// Without one, the type tests run in a fixed order: RTF, enum, double, initials, assigned
        /// resources, DateTime. Anything else, including a null dataType with no template, ends as
        /// a plain TextBlock bound to the given binding.
        /// </summary>
        public virtual FrameworkElement CreateDisplayingControl(Infragistics.Controls.Grids.Cell cell, GridColumnViewModel columnViewModel, Type dataType, Binding binding, LargeTextFormat largeTextFormat)
        {
            // The grid is located lazily from the row's control, because the factory may be
            // constructed before the cell is in the visual tree. Once found it is kept for all
            // later cells.
            if (Container == null)
            {
                Container = UiHelper.TryFindParent<Infragistics.Controls.Grids.XamGrid>(cell.Row.Control);
            }

            // May return null. Each branch below then substitutes its own default style with the
            // ?? operator.
            var cellStyle = XamGridDisplayCellStyleSelector.Instance.SelectStyle(cell, Container);
            FrameworkElement cellDataTemplate =
                CreateControlFromDataTemplate(cell, XamGridCellDataDisplayTemplateSelector.Instance, cellStyle);

            // The template control's Content is already bound to the cell control's DataContext.
            // It is rebound to the column binding only when the column value is itself a ViewModel
            // or its type is unknown, so that the template sees the column's object instead of the
            // whole row.
            if (cellDataTemplate != null)
            {

                //if the column binds to a ViewModel, assign additional bindings for the cell content
                if (dataType == null || typeof(ViewModel).IsAssignableFrom(dataType))
                {
                    BindingOperations.SetBinding(cellDataTemplate, ContentControl.ContentProperty, binding);
                }
            }

            // RTF is tested before the type, so an RTF column is shown as large text whatever its
            // data type. The enum test compares BaseType with Enum, so a Nullable enum type does
            // not match it, because its BaseType is ValueType. Such a column falls through to a
            // plain TextBlock.
            if ((cellDataTemplate == null) && (dataType != null))
            {
                if (largeTextFormat.Equals(LargeTextFormat.RTF))
                {
                    var largeTextBinding = binding;
                    cellDataTemplate = CreateLargeTextControl(largeTextBinding, _largeTextStyle);
                }
                else if (dataType.BaseType == typeof(Enum))
                {
                    // This is the same Binding instance as the parameter, so the converter set
                    // below also changes the caller's binding object.
                    var enumTextBinding = binding;

                    if (enumTextBinding.Converter != null)
                    {
                        // An existing converter is kept by wrapping it together with the
                        // localizing converter, so the column's own conversion still applies
                        // before the text is localized.
                        var combiningConverter = new CombiningConverter
                        {
                            Converter1 = enumTextBinding.Converter,
                            Converter2 = LocalizeStringConverter.Instance
                        };

                        enumTextBinding.Converter = combiningConverter;
                    }
                    else
                    {
                        enumTextBinding.Converter = LocalizeStringConverter.Instance;
                    }

                    cellDataTemplate = CreateTextBlockControl(enumTextBinding, cellStyle ?? _defaultTextBlockStyle);
                }
                else if (dataType == typeof(double))
                {
                    // Doubles use the plain text block style, not the numeric right-aligned style
                    // used by the kind-driven overload.
                    cellDataTemplate = CreateTextBlockControl(binding, cellStyle ?? _defaultTextBlockStyle);
                }
                else if (columnViewModel.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Initials)
                {
                    cellDataTemplate = CreateInitialsControl(binding, null, false);
                }
                else if (columnViewModel.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.AssignedResources || columnViewModel.Key == "AssociatedProjectUsers" || columnViewModel.Key == "AssignedResources")
                {
                    cellDataTemplate = CreateAssignedResourcesControl(binding, null, false);
                }
                else if (dataType == typeof(DateTime) || dataType == typeof(DateTime?))
                {
                    // "d" is the standard .NET short date pattern. "g" is short date plus short
                    // time. A column shows date only if ShowAsDate says so or its kind is Date.
                    var isDate = columnViewModel.ShowAsDate() || columnViewModel.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Date;

                    Style baseStyle = isDate ? _defaultDateTextBlockStyle : _defaultDateTimeTextBlockStyle;

                    // The converter receives two values: the cell's DateTime and the column's
                    // IsUtc flag. Because the second value is bound, toggling IsUtc on the column
                    // view model re-formats every cell of that column.
                    var b = new MultiBinding
                    {
                        Mode = BindingMode.OneWay,
                        Converter = NullableDateTimeToStringConverter.Instance,
                        ConverterParameter = isDate ? "d" : "g"
                    };

                    // Only Path, Source, Converter and ConverterParameter are carried over from
                    // the column binding, and the mode is forced to OneWay, since a formatted
                    // string is never written back.
                    b.Bindings.Add(
                        new Binding
                        {
                            Mode = BindingMode.OneWay,
                            Path = binding.Path,
                            Source = binding.Source,
                            Converter = binding.Converter,
                            ConverterParameter = binding.ConverterParameter
                        });

                    b.Bindings.Add(new Binding
                    {
                        Path = new PropertyPath("IsUtc"),
                        Mode = BindingMode.OneWay,
                        Source = columnViewModel
                    });

                    // The selector's style is used only when its TargetType is TextBlock or
                    // derived from it. WPF throws when a Style whose TargetType does not match is
                    // assigned to an element. Otherwise the date or date-time base style is
                    // applied.
                    cellDataTemplate = CreateTextBlockControl(b, (cellStyle != null && cellStyle.TargetType != null && typeof(TextBlock).IsAssignableFrom(cellStyle.TargetType)) ? cellStyle : baseStyle);
                }
            }

            // The last fallback covers types that no branch handles, such as string or int, and a
            // null dataType with no template.
            return cellDataTemplate ?? (CreateTextBlockControl(binding, cellStyle ?? _defaultTextBlockStyle));
        }

        /// <summary>
        /// Kind-driven display path. It does not consult a data template selector, and each case
        /// returns at once. Kinds missing from the switch, Initials among them, end at the plain
        /// TextBlock below.
        /// </summary>
        public FrameworkElement CreateDisplayingControl(Infragistics.Controls.Grids.Cell cell, GridColumnViewModel columnViewModel, Binding binding, bool forceDisabled = false)
        {
            if (Container == null)
            {
                Container = UiHelper.TryFindParent<Infragistics.Controls.Grids.XamGrid>(cell.Row.Control);
            }

            var cellStyle = XamGridDisplayCellStyleSelector.Instance.SelectStyle(cell, Container);
            var propertyType =
                columnViewModel.TreeQueryPropertyTypeKind;

            switch (propertyType)
            {
                case TreeQueryPropertyTypeKind.Text:
                    // Within Text, only the RTF large-text format gets a RichTextViewer. Every
                    // other format is shown as a TextBlock.
                    if (columnViewModel.LargeTextFormat.Equals(LargeTextFormat.RTF))
                    {
                        var largeTextBinding = binding;
                        return CreateLargeTextControl(largeTextBinding, _largeTextStyle);
                    }
                    return CreateTextBlockControl(binding, cellStyle ?? _defaultTextBlockStyle);
                // Unlike the Type-driven overload, enum values are bound as they are, without the
                // localizing converter.
                case TreeQueryPropertyTypeKind.Enum:
                    return CreateTextBlockControl(binding, cellStyle ?? _defaultTextBlockStyle);
                // Passing true disables the check box, so a display cell can show the value but
                // never toggle it.
                case TreeQueryPropertyTypeKind.Boolean:
                    return CreateCheckBoxControl(binding, cellStyle ?? _defaultCheckBoxStyle, true);
                // Integer and IdList share the right-aligned numeric style when the selector
                // returns none.
                case TreeQueryPropertyTypeKind.Integer:
                case TreeQueryPropertyTypeKind.IdList:
                    return CreateTextBlockControl(binding, cellStyle ?? _defaultNumericTextBlockStyle);
                case TreeQueryPropertyTypeKind.Double:
                    return CreateTextBlockControl(binding, cellStyle ?? _defaultNumericTextBlockStyle);
                // Date columns always use the short date pattern and the date text block style,
                // and ignore the selector's cell style.
                case TreeQueryPropertyTypeKind.Date:
                    {
                        var multiBinding = new MultiBinding
                        {
                            Mode = BindingMode.OneWay,
                            Converter = NullableDateTimeToStringConverter.Instance,
                            ConverterParameter = "d"
                        };

                        multiBinding.Bindings.Add(
                            new Binding
                            {
                                Mode = BindingMode.OneWay,
                                Path = binding.Path,
                                Source = binding.Source,
                                Converter = binding.Converter,
                                ConverterParameter = binding.ConverterParameter
                            });

                        multiBinding.Bindings.Add(new Binding
                        {
                            Path = new PropertyPath("IsUtc"),
                            Mode = BindingMode.OneWay,
                            Source = columnViewModel
                        });

                        return CreateTextBlockControl(multiBinding, _defaultDateTextBlockStyle);
                    }
                // A DateTime column may still show date only, when ShowAsDate reports so. In that
                // case it gets "d" and the date style, otherwise "g" and the date-time style.
                case TreeQueryPropertyTypeKind.DateTime:
                    {
                        var isDate = columnViewModel.ShowAsDate();
                        var style = isDate ? _defaultDateTextBlockStyle : _defaultDateTimeTextBlockStyle;

                        var multiBinding = new MultiBinding
                        {
                            Mode = BindingMode.OneWay,
                            Converter = NullableDateTimeToStringConverter.Instance,
                            ConverterParameter = isDate ? "d" : "g"
                        };

                        multiBinding.Bindings.Add(
                            new Binding
                            {
                                Mode = BindingMode.OneWay,
                                Path = binding.Path,
                                Source = binding.Source,
                                Converter = binding.Converter,
                                ConverterParameter = binding.ConverterParameter
                            });

                        multiBinding.Bindings.Add(new Binding
                        {
                            Path = new PropertyPath("IsUtc"),
                            Mode = BindingMode.OneWay,
                            Source = columnViewModel
                        });

                        return CreateTextBlockControl(multiBinding, style);
                    }
                // Hyperlinks get a null style, so the TextBlock falls back to any implicit
                // TextBlock style in scope.
                case TreeQueryPropertyTypeKind.Hyperlink:
                    return CreateHyperLinkControl(binding, null);

            }

            return CreateTextBlockControl(binding, cellStyle ?? _defaultTextBlockStyle);
        }

        /// <summary>
        /// Type-driven editor path. A template from the editor template selector is returned
        /// unchanged. Otherwise the editor is chosen by type: string or unknown gives a TextBox,
        /// enum a combo editor, DateTime a date editor. Every other type gives a read-only
        /// TextBlock.
        /// </summary>
        public virtual FrameworkElement CreateEditorControl(Infragistics.Controls.Grids.Cell cell, GridColumnViewModel columnViewModel, Type dataType, Binding binding)
        {
            var cellStyle = XamGridEditorCellStyleSelector.Instance.SelectStyle(cell, Container);
            var cellDataTemplate =
                CreateControlFromDataTemplate(cell, XamGridCellDataEditorTemplateSelector.Instance, cellStyle);

            // Same rule as the display path: Content is rebound to the column binding only for
            // ViewModel-typed or untyped columns.
            if (cellDataTemplate != null)
            {

                //if the column binds to a ViewModel, assign additional bindings for the cell content (containing Viewmodel dependent logic)
                if (dataType == null || typeof(ViewModel).IsAssignableFrom(dataType))
                {
                    BindingOperations.SetBinding(cellDataTemplate, ContentControl.ContentProperty, binding);
                }
            }

            if (cellDataTemplate != null)
            {
                return cellDataTemplate;
            }


            // The null check must stay first, because the enum test below reads dataType.BaseType.
            if (dataType == null || dataType == typeof(string))
            {
                return CreateTextBoxControl(binding, cellStyle ?? _defaultTextBoxStyle);
            }

            // Unlike the display path, a type equal to Enum itself is accepted here, as well as
            // types derived from it.
            if (dataType == typeof(Enum) || ((dataType.BaseType != null) && (dataType.BaseType == typeof(Enum))))
            {
                return CreateXamComboEditor(dataType, binding, cellStyle ?? _defaultComboEditorStyle);
            }

            if (dataType == typeof(DateTime) || dataType == typeof(DateTime?))
            {
                // The editor style does not depend on ShowAsDate. Only the mask does.
                return CreateXamDateTimeEditor(binding, cellStyle ?? _defaultDateTimeEditorStyle, columnViewModel.ShowAsDate());
            }

            // Types with no editor, such as numbers or booleans, get a TextBlock, so those cells
            // cannot be edited through this path.
            return CreateTextBlockControl(binding, cellStyle ?? _defaultTextBlockStyle);
        }

        /// <summary>
        /// Kind-driven editor path. A null return means the cell gets no editor. This happens only
        /// for a Hyperlink cell whose mouse-editing action resolves to None.
        /// </summary>
        public FrameworkElement CreateEditorControl(Infragistics.Controls.Grids.Cell cell, GridColumnViewModel columnViewModel, Binding binding)
        {
            var cellStyle = XamGridEditorCellStyleSelector.Instance.SelectStyle(cell, Container);

            var propertyType =
                columnViewModel.TreeQueryPropertyTypeKind;

            switch (propertyType)
            {
                case TreeQueryPropertyTypeKind.Hyperlink:

                    // If the cell is not a XamGridEditableCell, or its settings are null, the
                    // null-conditional comparison is false and the hyperlink is edited as plain
                    // text.
                    var xamGridEditableCell = cell as XamGridEditableCell;
                    if (xamGridEditableCell != null)
                    {
                        var editingSettings = xamGridEditableCell.GetEditingSettings();

                        if (editingSettings?.IsMouseActionEditingEnabledResolved == Infragistics.Controls.Grids.MouseEditingAction.None)
                        {
                            return null;
                        }

                    }

                    return CreateTextBoxControl(binding, cellStyle ?? _defaultTextBoxStyle);
                case TreeQueryPropertyTypeKind.Text:
                    return CreateTextBoxControl(binding, cellStyle ?? _defaultTextBoxStyle);
                case TreeQueryPropertyTypeKind.Boolean:
                    return CreateCheckBoxControl(binding, cellStyle ?? _defaultCheckBoxStyle, false);
                // Integer and Double share the right-aligned numeric TextBox style. The binding
                // decides how the typed text is converted back.
                case TreeQueryPropertyTypeKind.Integer:
                    return CreateTextBoxControl(binding, cellStyle ?? _defaultNumericTextBoxStyle);
                case TreeQueryPropertyTypeKind.Double:
                    return CreateTextBoxControl(binding, cellStyle ?? _defaultNumericTextBoxStyle);
                // Enum kinds take their choices from the column's EnumValues, not from a CLR enum
                // type.
                case TreeQueryPropertyTypeKind.Enum:
                    return CreateXamComboEditor(columnViewModel, binding, cellStyle ?? _defaultComboEditorStyle);
                // Date kinds always get the date mask. DateTime kinds follow ShowAsDate for both
                // the style and the mask.
                case TreeQueryPropertyTypeKind.Date:
                    return CreateXamDateTimeEditor(binding, cellStyle ?? _defaultDateEditorStyle, true);
                case TreeQueryPropertyTypeKind.DateTime:
                    var isDate = columnViewModel.ShowAsDate();
                    var style = isDate ? _defaultDateEditorStyle : _defaultDateTimeEditorStyle;
                    return CreateXamDateTimeEditor(binding, cellStyle ?? style, isDate);
                // Kinds without an editor, including IdList, Hyperlink-like extras and Initials,
                // are rendered read-only.
                default:
                    return CreateTextBlockControl(binding, cellStyle ?? _defaultTextBlockStyle);
            }

        }

        /// <summary>
        /// Creates a TextBox control with the specified binding and style.
        /// </summary>
        /// <param name="binding">The binding to apply to the TextBox's Text property.</param>
        /// <param name="style">The style to apply to the TextBox.</param>
        /// <returns>A TextBox control with the specified binding and style.</returns>
        protected TextBox CreateTextBoxControl(Binding binding, Style style)
        {
            var textBox = new TextBox();
            // The binding is set as a local value, so a Text setter in the style cannot override
            // it. Local values take precedence over style setters.
            textBox.SetBinding(TextBox.TextProperty, binding);
            textBox.Style = style;
            return textBox;
        }

        /// <summary>
        /// Creates a XamDateTimeEditor control with the specified binding and style.
        /// </summary>
        /// <param name="binding">The binding to apply to the XamDateTimeEditor's Value property.</param>
        /// <param name="style">The style to apply to the XamDateTimeEditor.</param>
        /// <param name="showAsDate">A boolean value indicating whether the XamDateTimeEditor should be configured to show only the date.</param>
        /// <param name="forceDisable">Forces the datetime editor to disableEdit.</param>
        /// <returns>A XamDateTimeEditor control with the specified binding and style.</returns>
        protected XamDateTimeEditor CreateXamDateTimeEditor(Binding binding, Style style, bool showAsDate, bool forceDisable = false)
        {
            var dateEditor = new XamDateTimeEditor();

            // Without the date mask, the editor keeps whatever mask its style or its own defaults
            // provide.
            if (showAsDate)
            {
                dateEditor.Mask = "{date}";
            }

            dateEditor.SetBinding(XamDateTimeEditor.ValueProperty, binding);
            dateEditor.Style = style;

            if (forceDisable)
            {
                dateEditor.IsEnabled = false;
            }

            return dateEditor;
        }

        /// <summary>
        /// Creates a XamComboEditor control with the specified binding and style for an enum data type.
        /// </summary>
        /// <param name="enumDataType">The enum data type to configure the XamComboEditor for.</param>
        /// <param name="binding">The binding to apply to the SelectedItem property of the XamComboEditor.</param>
        /// <param name="style">The style to apply to the XamComboEditor.</param>
        /// <returns>A XamComboEditor control with the specified binding and style.</returns>
        protected XamComboEditor CreateXamComboEditor(Type enumDataType, Binding binding, Style style)
        {
            // Calls Enum.GetValues(enumDataType) through an ObjectDataProvider. The resulting
            // array passes through the localizing converter before it becomes the provider's
            // items.
            var enumDataProvider = new ObjectDataProvider
            {
                MethodName = "GetValues",
                ObjectType = typeof(Enum),
                MethodParameters = { enumDataType }
            };

            //The items Provider
            var enumItemsProvider = new ComboBoxItemsProvider
            {
                DisplayMemberPath = "Value",
                ValuePath = "Key"
            };

            //Set the ItemsSource binding for the Provider
            var itemsSourcebinding = new Binding
            {
                Source = enumDataProvider,
                Converter = EnumListToLocalizedEnumListConverter.Instance
            };

            BindingOperations.SetBinding(enumItemsProvider, ComboBoxItemsProvider.ItemsSourceProperty, itemsSourcebinding);

            // IsAlwaysInEditMode keeps the dropdown active instead of showing a read-only value
            // until the cell is clicked.
            var xamComboEditor = new XamComboEditor
            {
                IsAlwaysInEditMode = true,
                //Fill the XamComboEditor with the ItemsProvider
                ItemsProvider = enumItemsProvider,
                Style = style
            };

            // The caller's Binding instance is modified here: its Converter and ConverterParameter
            // are replaced. An existing converter is kept by combining it with the item converter.
            var enumConverterBinding = binding;

            if (enumConverterBinding.Converter != null)
            {
                var combiningConverter = new CombiningConverter
                {
                    Converter1 = enumConverterBinding.Converter,
                    //Convert the selected item to the value which will be set on the property source object
                    Converter2 = ComboBoxItemsToEnumValueConverter.Instance
                };

                enumConverterBinding.Converter = combiningConverter;
            }
            else
            {
                //Convert the selected item to the value which will be set on the property source object
                enumConverterBinding.Converter = ComboBoxItemsToEnumValueConverter.Instance;
            }

            //Pass the items list as converter parameter for conversion of the value back to the selected entity
            enumConverterBinding.ConverterParameter = enumItemsProvider.Items;

            xamComboEditor.SetBinding(XamComboEditor.SelectedItemProperty, enumConverterBinding);

            return xamComboEditor;
        }

        /// <summary>
        /// Builds the combo editor for user-defined enum columns. DisplayMemberPath and ValuePath
        /// are both "Value", so the shown text also identifies the entry. The binding's converter
        /// is replaced outright, so any converter it already carried is dropped.
        /// </summary>
        private FrameworkElement CreateXamComboEditor(GridColumnViewModel columnViewModel, Binding binding, Style style)
        {
            //The items Provider
            var enumItemsProvider = new ComboBoxItemsProvider
            {
                DisplayMemberPath = "Value",
                ValuePath = "Value"
            };

            //Set the ItemsSource binding for the Provider
            var itemsSourcebinding = new Binding
            {
                Source = columnViewModel.EnumValues
            };

            BindingOperations.SetBinding(enumItemsProvider, ComboBoxItemsProvider.ItemsSourceProperty, itemsSourcebinding);

            var xamComboEditor = new XamComboEditor
            {
                IsAlwaysInEditMode = true,
                //Fill the XamComboEditor with the ItemsProvider
                ItemsProvider = enumItemsProvider,
                Style = style
            };

            //Convert the selected item to the value which will be set on the property source object
            binding.Converter = UserDefinedPropertiesEnumToEnumValueConverter.Instance;

            //Pass the items list as converter parameter for conversion of the value back to the selected entity
            binding.ConverterParameter = enumItemsProvider.Items;

            xamComboEditor.SetBinding(XamComboEditor.SelectedItemProperty, binding);

            return xamComboEditor;
        }

        /// <summary>
        /// Creates a RichTextViewer control with the specified binding and style for large text.
        /// </summary>
        /// <param name="binding">The binding to apply to the FormattedTextValue property of the RichTextViewer.</param>
        /// <param name="style">The style to apply to the RichTextViewer.</param>
        /// <returns>A RichTextViewer control with the specified binding and style.</returns>
        protected RichTextViewer CreateLargeTextControl(Binding binding, Style style)
        {
            var richTextViewer = new RichTextViewer();
            // The binding goes to FormattedTextValue, not to a plain Text property, so the viewer
            // receives the stored formatted text.
            richTextViewer.SetBinding(RichTextViewer.FormattedTextValueProperty, binding);
            richTextViewer.Style = style;
            return richTextViewer;
        }

        /// <summary>
        /// Creates a TextBlock control with the specified binding and style.
        /// </summary>
        /// <param name="binding">The binding to apply to the Text property of the TextBlock.</param>
        /// <param name="style">The style to apply to the TextBlock.</param>
        /// <returns>A TextBlock control with the specified binding and style.</returns>
        protected TextBlock CreateTextBlockControl(BindingBase binding, Style style)
        {
            var textBlock = new TextBlock();
            // The parameter is BindingBase so that the date MultiBindings can be passed as well as
            // single bindings.
            textBlock.SetBinding(TextBlock.TextProperty, binding);
            textBlock.Style = style;
            return textBlock;
        }

        /// <summary> Create a TextBlock control for a Hyperlink </summary>
        /// <param name="binding">The binding for the control to show</param>
        /// <param name="style">The style that will be applied to the TextBlock</param>
        public static TextBlock CreateHyperLinkControl(Binding binding, Style style)
        {
            // The outer TextBlock exists only to host the Hyperlink inline. The alignment is set
            // after the style in the same initializer, so it overrides any vertical alignment from
            // the style.
            var textBlock = new TextBlock { Style = style, VerticalAlignment = VerticalAlignment.Center };

            var hyperlink = new Hyperlink();
            // The handler is static, so the link keeps no reference to a factory instance.
            hyperlink.RequestNavigate += Hyperlink_RequestNavigate;
            // The same binding feeds both NavigateUri and the visible text, so the cell displays
            // the link target itself.
            hyperlink.SetBinding(Hyperlink.NavigateUriProperty, binding);

            var hyperlinkContent = new ContentControl();
            var hyperlinkTextblock = new TextBlock();
            hyperlinkTextblock.SetBinding(TextBlock.TextProperty, binding);
            hyperlinkTextblock.VerticalAlignment = VerticalAlignment.Center;
            hyperlinkContent.Content = hyperlinkTextblock;

            // Adding a UIElement to Inlines wraps it in an InlineUIContainer, which lets a
            // TextBlock sit inside the Hyperlink.
            hyperlink.Inlines.Add(hyperlinkContent);
            textBlock.Inlines.Add(hyperlink);

            return textBlock;
        }

        /// <summary>
        /// Lays out three columns: the initials list in the star column, a fixed 7-unit gap, and an
        /// auto-sized column for the "…" button. The button is added only when isReadOnly is false.
        /// The display path passes false, so display cells get the button too.
        /// </summary>
        public static Grid CreateInitialsControl(Binding binding, Style style, bool isReadOnly)
        {
            var itemsControl = CreateInitialsItemsControl(binding, style);

            // A Transparent background, unlike a null one, makes the whole grid hit-testable. This
            // gives the grid an IsMouseOver that turns true over empty space, which the button's
            // trigger depends on.
            var grid = new Grid { Background = Brushes.Transparent };
            // Rewrites the caller's binding so that the cell value is deserialized into an
            // AssignedResourcesInitialsProperty. That object becomes the grid's DataContext, from
            // which the items control reads "Initials" and the button reads its context.
            binding.Converter = new DeserializeJsonConverter();
            binding.ConverterParameter = typeof(AssignedResourcesInitialsProperty);
            grid.SetBinding(FrameworkElement.DataContextProperty, binding);

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            grid.Children.Add(itemsControl);

            if (!isReadOnly)
            {
                var button = CreateAssignResourceButton();
                grid.Children.Add(button);
            }

            return grid;
        }

        /// <summary>
        /// The list is bound to "Initials" on the inherited DataContext, not through the binding
        /// argument. Initials are trimmed on every size change, on load, and on every ItemsSource
        /// change between Loaded and Unloaded.
        /// </summary>
        private static ItemsControl CreateInitialsItemsControl(Binding binding, Style style)
        {
            var initialsBinding = new Binding("Initials");

            var itemsControl = new ItemsControl
            {
                VerticalAlignment = VerticalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                ItemsPanel = CreateInitialsItemsPanelTemplate(),
                ItemContainerStyle = CreateInitialsItemContainerStyle(),
                ItemTemplate = CreateInitialsItemTemplate()
            };
            itemsControl.SetBinding(ItemsControl.ItemsSourceProperty, initialsBinding);
            itemsControl.AddHandler(FrameworkElement.SizeChangedEvent, new SizeChangedEventHandler(InitialsControlHelper.TrimmInitials));
            itemsControl.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(LoadedEventHandler));
            itemsControl.AddHandler(FrameworkElement.UnloadedEvent, new RoutedEventHandler(UnloadedEventHandler));

            return itemsControl;
        }

        /// <summary>
        /// Trims once at load, then starts watching ItemsSource. The subscription is paired with
        /// the removal in UnloadedEventHandler.
        /// </summary>
        private static void LoadedEventHandler(object sender, RoutedEventArgs e)
        {
            TrimInitialsOnItemsSourceChanged(sender, null);

            _dpd?.AddValueChanged(sender, TrimInitialsOnItemsSourceChanged);
        }

        private static void UnloadedEventHandler(object sender, RoutedEventArgs e)
        {
            // DependencyPropertyDescriptor.AddValueChanged holds a strong reference to the
            // control. Without this removal, unloaded cells would stay reachable through the
            // static descriptor.
            _dpd?.RemoveValueChanged(sender, TrimInitialsOnItemsSourceChanged);
        }

        /// <summary>
        /// The event arguments are ignored. Trimming is posted at Loaded priority, so it runs after
        /// queued binding and render work, once the new items are generated and measured.
        /// </summary>
        private static void TrimInitialsOnItemsSourceChanged(object sender, EventArgs e)
        {
            Action handler = () => InitialsControlHelper.TrimmInitials(sender, null);

            Dispatcher.CurrentDispatcher.BeginInvoke(handler, DispatcherPriority.Loaded);
        }

        /// <summary>
        /// A horizontal StackPanel places the initials in one row, so the overlap set up in the
        /// item template applies between neighbours.
        /// </summary>
        private static ItemsPanelTemplate CreateInitialsItemsPanelTemplate()
        {
            var template = new ItemsPanelTemplate();
            var itemsPanel = new FrameworkElementFactory(typeof(StackPanel));
            itemsPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

            template.VisualTree = itemsPanel;
            return template;
        }

        /// <summary>
        /// Each item container, a ContentPresenter, gets a z-index computed from the owning
        /// ItemsControl's Items and from the item itself. This lets the converter order the
        /// overlapping badges by their position.
        /// </summary>
        private static Style CreateInitialsItemContainerStyle()
        {
            var zIndexSetter = new Setter
            {
                Property = Panel.ZIndexProperty
            };

            var zIndexBinding = new MultiBinding
            {
                Converter = new ZIndexDescendingConverter()
            };

            zIndexBinding.Bindings.Add(new Binding("Items")
            {
                RelativeSource = new RelativeSource
                {
                    AncestorType = typeof(ItemsControl)
                }
            });

            // The "." path binds to the container's own data item.
            zIndexBinding.Bindings.Add(new Binding("."));

            zIndexSetter.Value = zIndexBinding;

            return new Style
            {
                TargetType = typeof(ContentPresenter),
                Setters =
                {
                    zIndexSetter
                }
            };
        }

        /// <summary>
        /// Each badge is a 20-unit-high Grid with the entry's Name as tooltip. Inside are a 30-unit
        /// Border and the Initial text at z-index 1, and an Ellipse behind them at z-index 0. Group
        /// entries get a different fill colour and italic text through matching IsGroup triggers.
        /// </summary>
        private static DataTemplate CreateInitialsItemTemplate()
        {
            var dataTemplate = new DataTemplate {DataType = typeof(InitialsGridProperty)};

            var container = new FrameworkElementFactory(typeof(Grid));
            container.SetValue(FrameworkElement.HeightProperty, 20.0);
            container.SetBinding(FrameworkElement.ToolTipProperty, new Binding("Name"));

            var circle = new FrameworkElementFactory(typeof(Border));
            circle.SetValue(FrameworkElement.WidthProperty, 30.0);
            // The right border thickness is 0, so the white outline is open on the side where the
            // ellipse sticks out.
            circle.SetValue(Border.BorderThicknessProperty, new Thickness(1, 1, 0, 1));
            circle.SetValue(Border.BorderBrushProperty, Brushes.White);
            var circleBackgroundStyle = new Style { TargetType = typeof(Border) };

            circleBackgroundStyle.Setters.Add(new Setter
            {
                Property = Border.BackgroundProperty,
                Value = new SolidColorBrush(Color.FromRgb(158, 158, 158))
            });

            var isGroupTrigger = new DataTrigger
            {
                Binding = new Binding("IsGroup"),
                Value = true
            };

            isGroupTrigger.Setters.Add(new Setter
            {
                Property = Border.BackgroundProperty,
                Value = new SolidColorBrush(Color.FromRgb(189, 189, 189))
            });

            circleBackgroundStyle.Triggers.Add(isGroupTrigger);

            circle.SetValue(FrameworkElement.StyleProperty, circleBackgroundStyle);
            circle.SetValue(Panel.ZIndexProperty, 1);

            container.AppendChild(circle);

            var initialsLabel = new FrameworkElementFactory(typeof(TextBlock));
            initialsLabel.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center);
            initialsLabel.SetValue(TextBlock.PaddingProperty, new Thickness(5, 0, 0, 0));
            initialsLabel.SetValue(Panel.ZIndexProperty, 1);
            initialsLabel.SetValue(TextBlock.ForegroundProperty, Brushes.White);
            initialsLabel.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            initialsLabel.SetBinding(TextBlock.TextProperty, new Binding("Initial"));

            var italicTextStyle = new Style();
            italicTextStyle.TargetType = typeof(TextBlock);

            var italicTrigger = new DataTrigger
            {
                Binding = new Binding("IsGroup"),
                Value = true
            };

            italicTrigger.Setters.Add(new Setter
                {
                    Property = TextBlock.FontStyleProperty,
                    Value = FontStyles.Italic
                }
            );

            italicTextStyle.Triggers.Add(italicTrigger);
            initialsLabel.SetValue(FrameworkElement.StyleProperty, italicTextStyle);

            container.AppendChild(initialsLabel);

            // The template's Grid defines no columns, so Grid.Column 1 is clamped to its only
            // column. Right alignment with a -5 right margin puts the 10-wide ellipse at 25 to 35
            // inside a 30-wide badge, half of it past the edge, where it overlaps the next badge
            // in the row.
            var arrowContainer = new FrameworkElementFactory(typeof(Ellipse));
            arrowContainer.SetValue(Grid.ColumnProperty, 1);
            arrowContainer.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            arrowContainer.SetValue(FrameworkElement.HeightProperty, 20.0);
            arrowContainer.SetValue(FrameworkElement.WidthProperty, 10.0);
            arrowContainer.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, -5, 0));
            arrowContainer.SetValue(Shape.StrokeProperty, Brushes.White);
            arrowContainer.SetValue(Shape.StrokeThicknessProperty, 1.0);
            arrowContainer.SetValue(Panel.ZIndexProperty, 0);

            var arrowStyle = new Style { TargetType = typeof(Ellipse) };

            arrowStyle.Setters.Add(new Setter
            {
                Property = Shape.FillProperty,
                Value = new SolidColorBrush(Color.FromRgb(158, 158, 158))
            });

            var arrowTrigger = new DataTrigger
            {
                Binding = new Binding("IsGroup"),
                Value = true
            };

            arrowTrigger.Setters.Add(new Setter
            {
                Property = Shape.FillProperty,
                Value = new SolidColorBrush(Color.FromRgb(189, 189, 189))
            });

            arrowStyle.Triggers.Add(arrowTrigger);
            arrowContainer.SetValue(FrameworkElement.StyleProperty, arrowStyle);

            container.AppendChild(arrowContainer);

            dataTemplate.VisualTree = container;

            return dataTemplate;
        }

        /// <summary>
        /// The "…" button in column 2 is collapsed by default. The trigger shows it only while all
        /// three conditions hold: the mouse is over the nearest ancestor Grid, the DataContext is
        /// non-null, and ContextId converts to true.
        /// </summary>
        private static Button CreateAssignResourceButton()
        {
            var button = new Button();
            button.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            button.SetValue(Grid.ColumnProperty, 2);
            button.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            button.SetValue(ContentControl.ContentProperty, "…");

            var mouseOverTrigger =
                new MultiDataTrigger();

            mouseOverTrigger.Conditions.Add(new Condition
            {
                Binding = new Binding
                {
                    Path = new PropertyPath("IsMouseOver"), RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Grid), 1)
                },
                Value = true
            });

            mouseOverTrigger.Conditions.Add(new Condition
            {
                Binding = new Binding
                {
                    Path = new PropertyPath("."), Converter = new NotNullToBoolConverter()
                },
                Value = true
            });

            mouseOverTrigger.Conditions.Add(new Condition
            {
                Binding = new Binding
                {
                    Path = new PropertyPath("ContextId"), Converter = StringNotNullOrEmptyToBoolConverter.Instance
                },
                Value = true
            });

            mouseOverTrigger.Setters.Add(new Setter
            {
                Property = UIElement.VisibilityProperty,
                Value = Visibility.Visible
            });

            // BasedOn takes the application's implicit Button style when one exists. When none is
            // found it is null, and the button keeps the default look.
            var buttonStyle = new Style
            {
                TargetType = typeof(Button),
                BasedOn = Application.Current.TryFindResource(typeof(Button)) as Style
            };

            buttonStyle.Setters.Add(new Setter
            {
                Property = UIElement.VisibilityProperty,
                Value = Visibility.Collapsed
            });

            buttonStyle.Triggers.Add(mouseOverTrigger);

            button.Style = buttonStyle;

            button.AddHandler(Button.ClickEvent, new RoutedEventHandler(AssignResourceButtonClickHandler));

            return button;
        }

        /// <summary>
        /// The button inherits the grid's DataContext, so the dialog opens only if the converted
        /// cell value implements IAssignedResourcesProperty. Exceptions are reported to
        /// ErrorProvider, so none escapes the routed event handler.
        /// </summary>
        private static void AssignResourceButtonClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(sender is Button button))
                {
                    return;
                }

                if (button.DataContext is IAssignedResourcesProperty initialsProperty)
                {
                    initialsProperty.OpenAndSaveAssignedResourcesDialog();
                }
            }
            catch (Exception ex1)
            {
                ErrorProvider.Instance.AddError(ex1);
            }
        }

        /// <summary>
        /// Same layout and button logic as CreateInitialsControl, but the first column holds a
        /// trimmed text of names. The caller's binding is rewritten to convert the cell value into
        /// an AssignedResourcesProperty DataContext.
        /// </summary>
        public static Grid CreateAssignedResourcesControl(Binding binding, Style style, bool isReadOnly)
        {
            var textBlock = CreateAssignedResourcesTextBlock(binding);

            var grid = new Grid { Background = Brushes.Transparent };
            binding.Converter = new AssignedResourcesDataContextConverter();
            binding.ConverterParameter = typeof(AssignedResourcesProperty);
            grid.SetBinding(FrameworkElement.DataContextProperty, binding);

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            grid.Children.Add(textBlock);

            if (!isReadOnly)
            {
                var button = CreateAssignResourceButton();
                grid.Children.Add(button);
            }

            return grid;
        }

        private static TextBlock CreateAssignedResourcesTextBlock(Binding binding)
        {
            // With CharacterEllipsis, long name lists are cut with an ellipsis at the column edge
            // instead of overflowing into the gap and button columns.
            var textBlock = new TextBlock
            {
                Margin = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Center,
                Padding = new Thickness(0, 3, 0, 0),
                TextTrimming = TextTrimming.CharacterEllipsis
            };

            textBlock.SetBinding(TextBlock.TextProperty, new Binding("Names"));
            return textBlock;
        }

        private static void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // OriginalString works for relative as well as absolute URIs, while AbsoluteUri
                // throws for relative ones. Any failure is reported to ErrorProvider instead of
                // propagating.
                LinkControlHelper.TryOpenCurrentLink(e.Uri.OriginalString);
            }
            catch (Exception ex1)
            {
                ErrorProvider.Instance.AddError(ex1);
            }
        }


        /// <summary>
        /// Display cells pass forceDisabled true and get a disabled box. Editor cells enable the
        /// box only while IsChecked is non-null. In both cases a null value hides the box entirely
        /// through the visibility binding.
        /// </summary>
        protected CheckBox CreateCheckBoxControl(Binding binding, Style style, bool forceDisabled)
        {
            var checkBox = new CheckBox();
            checkBox.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, binding);
            if (forceDisabled)
            {
                checkBox.IsEnabled = false;
            }
            else
            {
                var isEnabledBinding = new Binding
                {
                    Path = new PropertyPath("IsChecked"),
                    RelativeSource = RelativeSource.Self,
                    Converter = new NotNullToBoolConverter()
                };

                checkBox.SetBinding(UIElement.IsEnabledProperty, isEnabledBinding);
            }
            // With IsThreeState false, a click cycles only between true and false. A null from the
            // source still reaches IsChecked and hides the control.
            checkBox.IsThreeState = false;
            // Removing before adding keeps the handlers subscribed exactly once, even if this step
            // runs again on the same box.
            checkBox.PreviewMouseLeftButtonDown -= OnPreviewMousLeftButtonDown;
            checkBox.PreviewMouseLeftButtonDown += OnPreviewMousLeftButtonDown;
            checkBox.PreviewKeyDown -= OnPreviewkeyDown;
            checkBox.PreviewKeyDown += OnPreviewkeyDown;

            var isVisibleBinding = new Binding
                {
                    Path = new PropertyPath("IsChecked"),
                    RelativeSource = RelativeSource.Self,
                    Converter = new NotNullToVisibilityConverter()
                }
                ;

            checkBox.SetBinding(UIElement.VisibilityProperty, isVisibleBinding);

            checkBox.Style = style;

            return checkBox;
        }

        //Activate the cell which contains the checkbox on preview keydown & the native checkbox does not get the FocusVisualStyle (dotted rectangle) on this case
        private void OnPreviewkeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space)
            {
                return;
            }

            if (!(sender is CheckBox checkBox))
            {
                return;
            }

            // Returns without effect when the check box is not inside a CellControl within a
            // XamGrid, for example while it is being measured outside the grid.
            var cellControl = UiHelper.TryFindParent<Infragistics.Controls.Grids.CellControl>(checkBox);
            if (cellControl == null)
            {
                return;
            }
            var grid = UiHelper.TryFindParent<Infragistics.Controls.Grids.XamGrid>(cellControl);

            if (grid == null)
            {
                return;
            }

            if (grid.ActiveCell != cellControl.Cell)
            {
                grid.EnterEditMode(cellControl.Cell);
            }

            cellControl.Cell.IsSelected = true;
        }

        //Activate the cell which contains the checkbox on preview mouse down & the native checkbox does not get the FocusVisualStyle (dotted rectangle) on this case
        private void OnPreviewMousLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is CheckBox checkBox))
            {
                return;
            }

            var cellControl = UiHelper.TryFindParent<Infragistics.Controls.Grids.CellControl>(checkBox);
            if (cellControl == null)
            {
                return;
            }
            var grid = UiHelper.TryFindParent<Infragistics.Controls.Grids.XamGrid>(cellControl);

            if (grid == null)
            {
                return;
            }

            if (grid.ActiveCell != cellControl.Cell)
            {
                grid.EnterEditMode(cellControl.Cell);
            }

            cellControl.Cell.IsSelected = true;
        }

        /// <summary>
        /// Returns null when the selector has no template for this cell. The callers treat null as
        /// "fall back to a type or kind based control".
        /// </summary>
        protected ContentControl CreateControlFromDataTemplate(Infragistics.Controls.Grids.Cell cell, DataTemplateSelector templateSelector, Style style)
        {
            ContentControl cellControl = null;
            // The factory's Container is passed as the selector's container argument. In the
            // editor paths it may still be null.
            var cellControlDataTemplate = templateSelector.SelectTemplate(cell, Container);

            if (cellControlDataTemplate != null)
            {
                cellControl = CreateContentControlFromTemplate(cell, cellControlDataTemplate, style);
            }

            return cellControl;
        }

        /// <summary>
        /// The control is tagged with the column key and is not focusable, so keyboard focus goes
        /// to the template's contents. Its Content follows the cell control's DataContext, the row
        /// item, until a caller rebinds it.
        /// </summary>
        protected ContentControl CreateContentControlFromTemplate(Infragistics.Controls.Grids.Cell cell, DataTemplate template, Style style)
        {
            var control =
                new ContentControl
                {
                    Tag = cell.Column.Key,
                    Focusable = false,
                    ContentTemplate = template,
                    HorizontalContentAlignment = HorizontalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch
                };
            BindingOperations.SetBinding(
                control, ContentControl.ContentProperty, new Binding("DataContext") { Source = cell.Control });

            // The style is applied only when its target type is named exactly ContentControl.
            // Styles targeting any other type, including subclasses, are ignored.
            if (style != null && style.TargetType.Name.Equals("ContentControl"))
            {
                control.Style = style;
            }

            return control;
        }

        /// <summary>
        /// Requires Container to be a non-null FrameworkElement. Otherwise the cast or the property
        /// access throws.
        /// </summary>
        public object GetContainerDataContext()
        {
            return ((FrameworkElement)Container).DataContext;
        }

        /// <summary>
        /// A single descriptor for ItemsControl.ItemsSource is shared by every initials list. It is
        /// static so that the static Loaded and Unloaded handlers can use it.
        /// </summary>
        private static readonly DependencyPropertyDescriptor _dpd = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(ItemsControl));
    }
}
