/*
 * Builds the editing and display controls placed in grid cells, binding each one to a Binding and
 * Style supplied by the caller. Text and date editors get behaviors that select or focus their
 * content once they load. Combo editors take their items from an enum type or from a column's
 * value list, and pass the provider's Items to the value converter as its parameter. Check boxes
 * commit the surrounding DataGrid edit whenever they turn checked or unchecked. Template-based
 * cells wrap a DataTemplate in a ContentControl whose content is bound to the data item's
 * DataContext.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Interactivity;
    using Infragistics.Windows.Editors;
    using TreeQueryViewModels;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextViewer;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Resources.Converter;

    public static class DataGridCellControlFactory
    {
        public static TextBox CreateTextBoxControl(Binding binding, Style style)
        {
            var textBox = new TextBox();
            textBox.SetBinding(TextBox.TextProperty, binding);
            textBox.Style = style;
            Interaction.GetBehaviors(textBox).Add(new SelectOnLoadedTextBoxBehavior());
            return textBox;
        }

        /// <summary>
        /// The pattern matches text made only of digits, commas and periods. For example, "12,5"
        /// and "1.000" match, while "-3" and "1e5" do not. How the behavior applies the pattern
        /// while the user types is up to RegExFilterTextBoxbehavior.
        /// </summary>
        public static TextBox CreateNumericTextBoxControl(Binding binding, Style style)
        {
            var textBox = CreateTextBoxControl(binding, style);
            var regexFilterBehavior = new RegExFilterTextBoxbehavior { FilterRegularExpression = @"^[0-9,\.]+$" };
            Interaction.GetBehaviors(textBox).Add(regexFilterBehavior);
            return textBox;
        }

        public static XamDateTimeEditor CreateXamDateTimeEditor(GridColumnViewModel gridColumnViewModel, Binding binding, Style style)
        {
            // A null view model counts as "not a date column", so the editor keeps whatever mask
            // it has by default.
            var showAsDateColumn = gridColumnViewModel != null && gridColumnViewModel.ShowAsDate();
            var dateTimeEditor = new XamDateTimeEditor();
            dateTimeEditor.SetBinding(ValueEditor.ValueProperty, binding);
            dateTimeEditor.Style = style;
            if (showAsDateColumn)
            {
                dateTimeEditor.Mask = "{date}";
            }

            // The Loaded handler focuses the editor and selects all its text when it is in edit
            // mode, on top of the focus behavior added below.
            dateTimeEditor.Loaded += OnDateTimeEditorLoaded;

            Interaction.GetBehaviors(dateTimeEditor).Add(new FocusOnLoadedControlBehavior());
            return dateTimeEditor;
        }

        /// <summary>
        /// Any exception from focusing or selecting is discarded, so a failure here does not break
        /// the cell's loading.
        /// </summary>
        private static void OnDateTimeEditorLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var dateTimeEditor = sender as XamDateTimeEditor;
                if (dateTimeEditor != null)
                {
                    dateTimeEditor.Focus();
                    if (dateTimeEditor.IsInEditMode)
                    {
                        dateTimeEditor.SelectAll();
                    }
                }
            }
            catch {}
        }

        /// <summary>
        /// Items are the result of Enum.GetValues(enumDataType), passed through
        /// EnumListToFilteredLocalizedEnumListConverter with the parameter "NoScheduling". Each
        /// item is shown by its Value and identified by its Key.
        /// </summary>
        public static XamComboEditor CreateXamComboEditor(Type enumDataType, Binding binding, Style style)
        {
            var enumValuesProvider = new ObjectDataProvider
            {
                MethodName = "GetValues",
                ObjectType = typeof(Enum),
                MethodParameters = { enumDataType },
            };
            var itemsProvider = new ComboBoxItemsProvider
            {
                DisplayMemberPath = "Value",
                ValuePath = "Key",
            };
            var itemsSourceBinding = new Binding
            {
                Source = enumValuesProvider,
                Converter = EnumListToFilteredLocalizedEnumListConverter.Instance,
                ConverterParameter = "NoScheduling",
            };
            BindingOperations.SetBinding(itemsProvider, ComboBoxItemsProvider.ItemsSourceProperty, itemsSourceBinding);

            var enumEditor = new XamComboEditor
            {
                IsAlwaysInEditMode = true,
                ItemsProvider = itemsProvider,
                Style = style,
            };
            // This changes the binding object the caller passed in, not a copy, so its converter
            // and parameter are replaced for every user of it.
            // A caller converter runs first and its result goes through the enum value converter,
            // so both conversions apply.
            if (binding.Converter != null)
            {
                binding.Converter = new CombiningConverter
                {
                    Converter1 = binding.Converter,
                    Converter2 = ComboBoxItemsToEnumValueConverter.Instance,
                };
            }
            else
            {
                binding.Converter = ComboBoxItemsToEnumValueConverter.Instance;
            }
            // The provider's Items collection itself is the converter parameter, so the converter
            // looks up selections among the items the ItemsSource binding filled in.
            binding.ConverterParameter = itemsProvider.Items;
            enumEditor.SetBinding(XamComboEditor.SelectedItemProperty, binding);

            Interaction.GetBehaviors(enumEditor).Add(new FocusOnLoadedControlBehavior());
            return enumEditor;
        }

        /// <summary>
        /// Items come straight from columnViewModel.EnumValues with no converter, and Value serves
        /// as both display and value member. Unlike the enum-type overload, this one replaces any
        /// converter already on the binding and adds no focus behavior.
        /// </summary>
        public static XamComboEditor CreateXamComboEditor(GridColumnViewModel columnViewModel, Binding binding, Style style)
        {
            var itemsProvider = new ComboBoxItemsProvider
            {
                DisplayMemberPath = "Value",
                ValuePath = "Value",
            };
            var itemsSourceBinding = new Binding
            {
                Source = columnViewModel.EnumValues,
            };
            BindingOperations.SetBinding(itemsProvider, ComboBoxItemsProvider.ItemsSourceProperty, itemsSourceBinding);

            var enumEditor = new XamComboEditor
            {
                IsAlwaysInEditMode = true,
                ItemsProvider = itemsProvider,
                Style = style,
            };
            binding.Converter = UserDefinedPropertiesEnumToEnumValueConverter.Instance;
            binding.ConverterParameter = itemsProvider.Items;
            enumEditor.SetBinding(XamComboEditor.SelectedItemProperty, binding);
            return enumEditor;
        }

        public static TextBlock CreateTextBlockControl(Binding binding, Style style)
        {
            var textControl = new TextBlock();
            textControl.SetBinding(TextBlock.TextProperty, binding);
            textControl.Style = style;
            return textControl;
        }

        public static RichTextViewer CreateLargeTextControl(Binding binding, Style style)
        {
            var largeTextControl = new RichTextViewer();
            largeTextControl.SetBinding(RichTextViewer.FormattedTextValueProperty, binding);
            largeTextControl.Style = style;
            return largeTextControl;
        }

        /// <summary>
        /// Returns null when the selector yields no template, so callers must handle a missing
        /// control. The container is passed so the selector can choose by its host element.
        /// </summary>
        public static ContentControl CreateControlFromDataTemplate(object dataItem, DependencyObject container, DataTemplateSelector templateSelector)
        {
            ContentControl templateControl = null;
            var contentTemplate = templateSelector.SelectTemplate(dataItem, container);
            if (contentTemplate != null)
            {
                templateControl = CreateContentControlFromTemplate(dataItem, contentTemplate);
            }
            return templateControl;
        }

        /// <summary>
        /// Focusable is false, so keyboard focus skips the wrapper and reaches the controls inside
        /// the template. Content is bound to the DataContext property of dataItem rather than to
        /// dataItem itself, so dataItem must expose a DataContext property. Later changes to that
        /// property flow into the template.
        /// </summary>
        private static ContentControl CreateContentControlFromTemplate(object dataItem, DataTemplate template)
        {
            var templateContentControl = new ContentControl
            {
                Focusable = false,
                ContentTemplate = template
            };
            var contentBinding = new Binding("DataContext")
            {
                Source = dataItem
            };
            templateContentControl.SetBinding(ContentControl.ContentProperty, contentBinding);
            return templateContentControl;
        }

        /// <summary>
        /// When forceDisabled is true, IsEnabled is fixed at false and the IsChecked-driven enabled
        /// binding is never attached.
        /// </summary>
        public static CheckBox CreateCheckBoxControl(Binding binding, Style style, bool forceDisabled)
        {
            var checkBox = new CheckBox();
            checkBox.SetBinding(ToggleButton.IsCheckedProperty, binding);
            if (forceDisabled)
            {
                checkBox.IsEnabled = false;
            }
            else
            {
                var enabledBinding = new Binding
                {
                    // Check whether the value o
                    // f the 'IsChecked' property is not null.
                    Path = new PropertyPath("IsChecked"),
                    RelativeSource = RelativeSource.Self,
                    Converter = new NotNullToBoolConverter()
                };
                checkBox.SetBinding(UIElement.IsEnabledProperty, enabledBinding);
            }
            // IsThreeState false limits user clicks to checked and unchecked. A bound null can
            // still set IsChecked to the indeterminate state.
            checkBox.IsThreeState = false;
            // Removing each handler before adding it keeps it attached only once. On a new
            // CheckBox the removal has no effect.
            checkBox.Checked -= OnCheckBoxChecked;
            checkBox.Checked += OnCheckBoxChecked;
            checkBox.Unchecked -= OnCheckBoxUnchecked;
            checkBox.Unchecked += OnCheckBoxUnchecked;
            checkBox.Style = style;
            return checkBox;
        }

        private static void OnCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            OnCheckBoxCheckStateChanged(sender, e);
        }

        private static void OnCheckBoxUnchecked(object sender, RoutedEventArgs e)
        {
            OnCheckBoxCheckStateChanged(sender, e);
        }

        /// <summary>
        /// Walks up from the check box to its DataGridCell and DataGrid, puts the cell into edit
        /// mode and commits. The toggled value is therefore committed at once instead of when the
        /// user leaves the cell or row. A check box outside a DataGridCell is ignored, and any
        /// exception is discarded.
        /// </summary>
        private static void OnCheckBoxCheckStateChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                var checkBox = sender as CheckBox;
                if (checkBox == null)
                    return;

                var parentDataGridCell = UiHelper.TryFindParent<DataGridCell>(checkBox);

                if (parentDataGridCell == null)
                    return;

                var parentDataGrid = UiHelper.TryFindParent<DataGrid>(parentDataGridCell);

                parentDataGridCell.IsEditing = true;
                parentDataGrid.CommitEdit();
            }
            catch { }
        }
    }
}
