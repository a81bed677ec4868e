/*
 * Builds WPF data bindings in code that tie form-designer control view models to the visual
 * elements that render them. The public entry points for grid placement, basic control state,
 * sizing, read-only state and shared size groups assemble bindings with CreateBinding. Many
 * binding paths index the view model's Properties collection by key and read Value,
 * IsSourceAvailable or IsSourceReadOnly. The bindings are attached through the SetBinding and
 * SetMultiBinding overloads, which all end at BindingOperations.SetBinding. A binding uses its
 * target's DataContext unless an explicit source or relative source is passed. Multi-bindings hand
 * child values to their converter in the order the children are listed, so each converter and its
 * argument list must stay in step.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers
{
    /// <summary>
    /// Stateless. Several members are extension methods on DependencyObject, so they can be called
    /// as element.SetBinding(...) or element.SetMultiBinding(...).
    /// </summary>
    public static class BindingHelper
    {
        /// <summary>
        /// Places the panel in its parent grid first, through the FormControlViewModel overload,
        /// and then drives the grid's own column and row definitions from the panel.
        /// </summary>
        public static void SetGridBindings(FormControlPanelViewModel designerPanel, Grid grid)
        {
            SetGridColumnAndRowBindings(designerPanel, grid);

            // The converter runs again when any of the five children changes. A OneWay binding on
            // "Controls" reacts only when the view model raises a change for that property. Adding
            // items to the same collection instance does not re-run the converter.
            SetMultiBinding(
                grid,
                GridHelper.ColumnDefinitionsProperty,
                ColumnDefinitionsConverter.Instance,
                null,
                CreateBinding("ColumnDefinitions", BindingMode.OneWay, grid),
                CreateBinding("Orientation", BindingMode.OneWay, designerPanel),
                CreateBinding("Controls", BindingMode.OneWay, designerPanel),
                CreateBinding("Properties[HorizontalSizing].Value", BindingMode.OneWay, designerPanel),
                CreateBinding("Properties[VerticalSizing].Value", BindingMode.OneWay, designerPanel));
            // Unlike the column binding, the first child here binds "." to the grid, so the
            // converter receives the Grid instance at index 0. Every following value sits one
            // position later than in the column binding.
            SetMultiBinding(
                grid,
                GridHelper.RowDefinitionsProperty,
                RowDefinitionsConverter.Instance,
                null,
                CreateBinding(".", BindingMode.OneWay, grid),
                CreateBinding("RowDefinitions", BindingMode.OneWay, grid),
                CreateBinding("Orientation", BindingMode.OneWay, designerPanel),
                CreateBinding("Controls", BindingMode.OneWay, designerPanel),
                CreateBinding("Properties[HorizontalSizing].Value", BindingMode.OneWay, designerPanel),
                CreateBinding("Properties[VerticalSizing].Value", BindingMode.OneWay, designerPanel));
        }

        /// <summary>
        /// Works on any UIElement because Grid.Column and Grid.Row are attached properties. The
        /// view model itself goes in at index 0 through a OneTime "." binding, so it is captured
        /// once. Only changes to Index make the converters recompute the column and row.
        /// </summary>
        public static void SetGridColumnAndRowBindings(FormControlViewModel designerControl, UIElement wpfElement)
        {
            SetMultiBinding(
                wpfElement,
                Grid.ColumnProperty,
                GridColumnConverter.Instance,
                null,
                CreateBinding(".", BindingMode.OneTime, designerControl),
                CreateBinding("Index", BindingMode.OneWay, designerControl));
            SetMultiBinding(
                wpfElement,
                Grid.RowProperty,
                GridRowConverter.Instance,
                null,
                CreateBinding(".", BindingMode.OneTime, designerControl),
                CreateBinding("Index", BindingMode.OneWay, designerControl));
        }

        public static void SetBasicControlBindings(
            FormControlViewModel controlElement,
            FrameworkElement wpfElement,
            string mainPropertyName = null,
            bool setSizeBindings = true)
        {
            // Evaluated once, at call time. If TopMostViewModel changes later, the Visibility
            // binding below is neither added nor removed.
            bool isControlInDialog = controlElement.TopMostViewModel is FormDialogModel;

            SetBinding(
                wpfElement,
                FrameworkElement.HorizontalAlignmentProperty,
                "Properties[HorizontalAlignment].Value",
                BindingMode.OneWay,
                controlElement,
                FormDialogHorizontalAlignmentConverter.Instance);

            SetBinding(
                wpfElement,
                FrameworkElement.VerticalAlignmentProperty,
                "Properties[VerticalAlignment].Value",
                BindingMode.OneWay,
                controlElement,
                FormDialogVerticalAlignmentConverter.Instance);
            // A main property named "SourceType" is treated like having no main property, so
            // IsEnabled then follows only Properties[IsEnabled].Value.
            if (string.IsNullOrEmpty(mainPropertyName) || mainPropertyName == "SourceType")
            {
                SetBinding(
                    wpfElement,
                    UIElement.IsEnabledProperty,
                    "Properties[IsEnabled].Value",
                    BindingMode.OneWay,
                    controlElement,
                    relativeSource: null);
            }
            else
            {
                // Enabled state also depends on the main property's source availability. For a
                // mainPropertyName of X, the path becomes Properties[X].IsSourceAvailable. The
                // trailing true is the child converter's ConverterParameter, not a FallbackValue.
                SetMultiBinding(
                    wpfElement,
                    UIElement.IsEnabledProperty,
                    ManyBoolsToBoolConverter.Instance,
                    null,
                    CreateBinding("Properties[IsEnabled].Value", BindingMode.OneWay, controlElement),
                    CreateBinding(
                        $"Properties[{mainPropertyName}].IsSourceAvailable",
                        BindingMode.OneWay,
                        controlElement,
                        null,
                        BoolToBoolWithNullFallbackConverter.Instance,
                        true));
            }

            // Visibility is bound only for controls inside a dialog, with the parameter string
            // "Hidden" from nameof. Outside dialogs, Visibility is left unbound.
            if (isControlInDialog)
            {
                SetBinding(
                    wpfElement,
                    UIElement.VisibilityProperty,
                    "Properties[IsVisible].Value",
                    BindingMode.OneWay,
                    controlElement,
                    BoolToVisibilityConverter.Instance,
                    nameof(Visibility.Hidden));
            }
            // Opacity follows IsVisible in every case. Outside dialogs this is the only effect of
            // IsVisible, and the element keeps its layout slot.
            SetBinding(
                wpfElement,
                UIElement.OpacityProperty,
                "Properties[IsVisible].Value",
                BindingMode.OneWay,
                controlElement,
                BoolToOpacityConverter.Instance,
                null);

            // Pass false when the caller sizes the element itself, for example through
            // SetSizeControlBindings with a container. This call passes no container, so labeled
            // controls get direct Width and Height bindings here.
            if (setSizeBindings)
            {
                SetSizeControlBindings(controlElement, wpfElement);
            }

            SetBinding(
                wpfElement,
                FrameworkElement.ToolTipProperty,
                "Properties[ToolTip].Value",
                BindingMode.OneWay,
                controlElement,
                relativeSource: null);
            // Lets the tooltip appear even while the IsEnabled binding above has disabled the
            // element.
            ToolTipService.SetShowOnDisabled(wpfElement, true);
        }

        public static void SetSizeControlBindings(
            FormControlViewModel controlElement,
            FrameworkElement wpfElement,
            FrameworkElement containerWpfElement = null)
        {
            // The container path needs both a container and a labeled view model. A non-labeled
            // control passed with a container falls into this branch, and the container stays
            // unsized.
            if (containerWpfElement == null || !(controlElement is FormControlLabeledViewModel))
            {
                // Width and Height come straight from the view model's size properties through
                // NullableLongToSizeConverter.
                SetBinding(
                    wpfElement,
                    FrameworkElement.WidthProperty,
                    "Properties[Width].Value",
                    BindingMode.OneWay,
                    controlElement,
                    NullableLongToSizeConverter.Instance);
                SetBinding(
                    wpfElement,
                    FrameworkElement.HeightProperty,
                    "Properties[Height].Value",
                    BindingMode.OneWay,
                    controlElement,
                    NullableLongToSizeConverter.Instance);
            }
            else
            {
                // The inner element and its container are sized from the same two inputs, the size
                // value and then ControlSizing, but through different converters. Each converter
                // expects that value order.
                SetMultiBinding(
                    wpfElement,
                    FrameworkElement.WidthProperty,
                    ControlSizeCalculationConverter.Instance,
                    null,
                    CreateBinding("Properties[Width].Value", BindingMode.OneWay, controlElement),
                    CreateBinding("Properties[ControlSizing].Value", BindingMode.OneWay, controlElement));
                SetMultiBinding(
                    wpfElement,
                    FrameworkElement.HeightProperty,
                    ControlSizeCalculationConverter.Instance,
                    null,
                    CreateBinding("Properties[Height].Value", BindingMode.OneWay, controlElement),
                    CreateBinding("Properties[ControlSizing].Value", BindingMode.OneWay, controlElement));

                SetMultiBinding(
                    containerWpfElement,
                    FrameworkElement.WidthProperty,
                    ContainerControlSizeCalculationConverter.Instance,
                    null,
                    CreateBinding("Properties[Width].Value", BindingMode.OneWay, controlElement),
                    CreateBinding("Properties[ControlSizing].Value", BindingMode.OneWay, controlElement));
                SetMultiBinding(
                    containerWpfElement,
                    FrameworkElement.HeightProperty,
                    ContainerControlSizeCalculationConverter.Instance,
                    null,
                    CreateBinding("Properties[Height].Value", BindingMode.OneWay, controlElement),
                    CreateBinding("Properties[ControlSizing].Value", BindingMode.OneWay, controlElement));
            }
        }

        public static void SetIsReadOnlyBinding(
            FormControlViewModel controlElement,
            FrameworkElement wpfElement,
            DependencyProperty property,
            string mainPropertyName,
            bool controlHasIsReadOnlyProperty = true,
            bool checkIsEnabledProperty = false,
            bool inverseConverter = false)
        {
            // The eight branches cover every combination of three conditions: a non-empty
            // mainPropertyName, controlHasIsReadOnlyProperty and checkIsEnabledProperty. With a
            // main property, inverseConverter is boxed and passed as ConverterParameter. Without
            // one, inversion is done by choosing a different converter instance.
            if (!string.IsNullOrEmpty(mainPropertyName) && controlHasIsReadOnlyProperty && checkIsEnabledProperty)
            {
                // Six inputs, in this order: IsReadOnly, IsEnabled, IsSourceAvailable with
                // parameter true, IsSourceReadOnly with parameter false, IsDesignerContext read
                // once, and the main Value. Binding Value makes the converter recompute whenever
                // the main value changes.
                SetMultiBinding(
                    wpfElement,
                    property,
                    FormControlWithReadOnlyAndEnabledFlagIsReadOnlyConverter.Instance,
                    inverseConverter,
                    CreateBinding("Properties[IsReadOnly].Value", BindingMode.OneWay, controlElement),
                    CreateBinding("Properties[IsEnabled].Value", BindingMode.OneWay, controlElement),
                    CreateBinding($"Properties[{mainPropertyName}].IsSourceAvailable", BindingMode.OneWay, controlElement, null, BoolToBoolWithNullFallbackConverter.Instance,true),
                    CreateBinding($"Properties[{mainPropertyName}].IsSourceReadOnly", BindingMode.OneWay, controlElement, null, BoolToBoolWithNullFallbackConverter.Instance, false),
                    CreateBinding("IsDesignerContext", BindingMode.OneTime, controlElement),
                    CreateBinding($"Properties[{mainPropertyName}].Value", BindingMode.OneWay, controlElement));
            }
            else if (!string.IsNullOrEmpty(mainPropertyName) && controlHasIsReadOnlyProperty && !checkIsEnabledProperty)
            {
                // Same as the first branch but without IsEnabled and IsSourceAvailable, which
                // leaves four inputs.
                SetMultiBinding(
                    wpfElement,
                    property,
                    FormControlWithReadOnlyFlagIsReadOnlyConverter.Instance,
                    inverseConverter,
                    CreateBinding("Properties[IsReadOnly].Value", BindingMode.OneWay, controlElement),
                    CreateBinding($"Properties[{mainPropertyName}].IsSourceReadOnly", BindingMode.OneWay, controlElement,null , BoolToBoolWithNullFallbackConverter.Instance, false),
                    CreateBinding("IsDesignerContext", BindingMode.OneTime, controlElement),
                    CreateBinding($"Properties[{mainPropertyName}].Value", BindingMode.OneWay, controlElement));
            }
            else if (!string.IsNullOrEmpty(mainPropertyName) && !controlHasIsReadOnlyProperty && checkIsEnabledProperty)
            {
                // Same as the first branch but without the IsReadOnly flag.
                SetMultiBinding(
                    wpfElement,
                    property,
                    FormControlWithEnabledFlagIsReadOnlyConverter.Instance,
                    inverseConverter,
                    CreateBinding("Properties[IsEnabled].Value", BindingMode.OneWay, controlElement),
                    CreateBinding($"Properties[{mainPropertyName}].IsSourceAvailable", BindingMode.OneWay, controlElement, null, BoolToBoolWithNullFallbackConverter.Instance, true),
                    CreateBinding($"Properties[{mainPropertyName}].IsSourceReadOnly", BindingMode.OneWay, controlElement, null, BoolToBoolWithNullFallbackConverter.Instance, false),
                    CreateBinding("IsDesignerContext", BindingMode.OneTime, controlElement),
                    CreateBinding($"Properties[{mainPropertyName}].Value", BindingMode.OneWay, controlElement));
            }
            else if (!string.IsNullOrEmpty(mainPropertyName) && !controlHasIsReadOnlyProperty && !checkIsEnabledProperty)
            {
                // Only the source read-only flag, the designer context and the main value feed the
                // converter.
                SetMultiBinding(
                    wpfElement,
                    property,
                    FormControlGenericIsReadOnlyConverter.Instance,
                    inverseConverter,
                    CreateBinding($"Properties[{mainPropertyName}].IsSourceReadOnly", BindingMode.OneWay, controlElement, null, BoolToBoolWithNullFallbackConverter.Instance, false),
                    CreateBinding("IsDesignerContext", BindingMode.OneTime, controlElement),
                    CreateBinding($"Properties[{mainPropertyName}].Value", BindingMode.OneWay, controlElement));
            }
            else if (string.IsNullOrEmpty(mainPropertyName) && controlHasIsReadOnlyProperty && checkIsEnabledProperty)
            {
                // Without a main property, IsEnabled and IsDesignerContext are reversed per child
                // before combining. The converter therefore sees IsReadOnly, not-enabled and
                // not-designer.
                IMultiValueConverter converter = AnyBoolToBoolConverter.Instance;
                if (inverseConverter)
                {
                    converter = AnyBoolToReversedBoolConverter.Instance;
                }
                SetMultiBinding(
                    wpfElement,
                    property,
                    converter,
                    null,
                    CreateBinding("Properties[IsReadOnly].Value", BindingMode.OneWay, controlElement),
                    CreateBinding("Properties[IsEnabled].Value", BindingMode.OneWay, controlElement, null, BoolToReversedBoolConverter.Instance),
                    CreateBinding("IsDesignerContext", BindingMode.OneTime, controlElement, null, BoolToReversedBoolConverter.Instance));
            }
            else if (string.IsNullOrEmpty(mainPropertyName) && controlHasIsReadOnlyProperty && !checkIsEnabledProperty)
            {
                IMultiValueConverter converter = AnyBoolToBoolConverter.Instance;
                if (inverseConverter)
                {
                    converter = AnyBoolToReversedBoolConverter.Instance;
                }
                SetMultiBinding(
                    wpfElement,
                    property,
                    converter,
                    null,
                    CreateBinding("Properties[IsReadOnly].Value", BindingMode.OneWay, controlElement),
                    CreateBinding("IsDesignerContext", BindingMode.OneTime, controlElement, null, BoolToReversedBoolConverter.Instance));
            }
            else if (string.IsNullOrEmpty(mainPropertyName) && !controlHasIsReadOnlyProperty && checkIsEnabledProperty)
            {
                IMultiValueConverter converter = AnyBoolToBoolConverter.Instance;
                if (inverseConverter)
                {
                    converter = AnyBoolToReversedBoolConverter.Instance;
                }
                SetMultiBinding(
                    wpfElement,
                    property,
                    converter,
                    null,
                    CreateBinding("Properties[IsEnabled].Value", BindingMode.OneWay, controlElement, null, BoolToReversedBoolConverter.Instance),
                    CreateBinding("IsDesignerContext", BindingMode.OneTime, controlElement, null, BoolToReversedBoolConverter.Instance));
            }
            else
            {
                // With no main property and neither flag, only the designer context decides.
                // Inversion works by dropping the reversing converter. If inverseConverter is
                // false, the property gets the reversed IsDesignerContext, so a designer context
                // of true yields false. If it is true, the raw value passes through. Being
                // OneTime, the value is set once.
                SetBinding(
                    wpfElement,
                    property,
                    "IsDesignerContext",
                    BindingMode.OneTime,
                    controlElement,
                    null,
                    inverseConverter ? null : BoolToReversedBoolConverter.Instance,
                    null);
            }
        }

        public static void SetSharedSizeGroupBinding(FormControlLabeledViewModel designerControlLabeled, DefinitionBase definition, string propertyKind)
        {
            // Paths are built from propertyKind: a kind K reads LabelKSharedSizeGroup and
            // LabelKVisibility. SharedSizeGroup only takes effect under an ancestor with
            // Grid.IsSharedSizeScope set.
            SetMultiBinding(
                definition,
                DefinitionBase.SharedSizeGroupProperty,
                LabelLocationKindToSharedSizeGroupConverter.Instance,
                null,
                CreateBinding($"Label{propertyKind}SharedSizeGroup", BindingMode.OneWay, designerControlLabeled),
                CreateBinding($"Label{propertyKind}Visibility", BindingMode.OneWay, designerControlLabeled));
        }

        public static void SetReadOnlyBinding(FrameworkElement frameworkElement, DependencyProperty dp, FormControlViewModel controlViewModel, ViewModel dialogModel)
        {
            // When the target is IsEnabled, the reversed converter is used because both inputs
            // express a read-only condition. Any other target, such as a read-only flag, gets the
            // non-reversed result.
            var converter = dp != UIElement.IsEnabledProperty ? AnyBoolToBoolConverter.Instance : (IMultiValueConverter)AnyBoolToReversedBoolConverter.Instance;
            // The inputs are the control's reversed IsEnabled and the dialog model's IsReadOnly.
            // The dialog model is the explicit source of the second binding.
            SetMultiBinding(
                frameworkElement,
                dp,
                converter,
                null,
                CreateBinding(nameof(FormControlViewModel.IsEnabled), BindingMode.OneWay, controlViewModel, null, BoolToReversedBoolConverter.Instance),
                CreateBinding("IsReadOnly", BindingMode.OneWay, dialogModel));
        }

        public static void SetOneWayBinding(
            DependencyObject element,
            DependencyProperty property,
            string path = ".",
            IValueConverter converter = null,
            object converterParameter = null)
        {
            // Resolves to the overload without a source because converter is typed
            // IValueConverter, so the binding reads the DataContext. The default path "." binds
            // the whole DataContext.
            SetBinding(element, property, path, BindingMode.OneWay, converter, converterParameter);
        }

        public static void SetOneWayBindingToSource(
            this DependencyObject element,
            DependencyProperty property,
            string path,
            object source,
            IValueConverter converter = null,
            object converterParameter = null)
        {
            // Resolves to the source overload with no relative source, so the path is read from
            // source rather than from the DataContext.
            SetBinding(element, property, path, BindingMode.OneWay, source, converter, converterParameter);
        }

        public static void SetOneWayBindingRelativeToSelf(
            DependencyObject element,
            DependencyProperty property,
            string path)
        {
            // The path is evaluated against the element itself. For example, a path of
            // "ActualWidth" would read the element's own ActualWidth.
            SetBinding(
                element,
                property,
                path,
                BindingMode.OneWay,
                null,
                relativeSource: new RelativeSource(RelativeSourceMode.Self));
        }

        
        public static void SetTwoWayBinding(
            DependencyObject element,
            DependencyProperty property,
            string path,
            IValueConverter converter = null,
            object converterParameter = null)
        {
            // TwoWay against the DataContext. Because CreateBinding sets the PropertyChanged
            // trigger, the source is written on every target change, such as each keystroke in
            // TextBox.Text, not on focus loss.
            SetBinding(
                element,
                property,
                path,
                BindingMode.TwoWay,
                converter,
                converterParameter);
        }

        /// <summary>
        /// Passes null as source, so the binding uses the DataContext, or the relative source when
        /// one is given.
        /// </summary>
        public static void SetBinding(
            DependencyObject element,
            DependencyProperty property,
            string path,
            BindingMode mode,
            IValueConverter converter = null,
            object converterParameter = null,
            RelativeSource relativeSource = null)
        {
            // Argument order differs from the called overload: relativeSource moves ahead of the
            // converter, and the source is null.
            SetBinding(
                element,
                property,
                path,
                mode,
                null,
                relativeSource,
                converter,
                converterParameter);
        }

        public static void SetBinding(
            this DependencyObject element,
            DependencyProperty property,
            string path,
            BindingMode mode,
            object source,
            IValueConverter converter = null,
            object converterParameter = null,
            bool validatesOnDataErrors = false)
        {
            // Forwards with no relative source, so source alone decides what the path is read
            // from.
            SetBinding(element, property, path, mode, source, null, converter, converterParameter, validatesOnDataErrors);
        }

        public static void SetBinding(
            DependencyObject element,
            DependencyProperty property,
            string path,
            BindingMode mode,
            UpdateSourceTrigger updateSourceTrigger,
            object source = null,
            RelativeSource relativeSource = null,
            IValueConverter converter = null,
            object converterParameter = null,
            bool validatesOnDataErrors = false)
        {
            var binding = CreateBinding(path, mode, source, relativeSource, converter, converterParameter, validatesOnDataErrors);
            // Replaces the PropertyChanged trigger that CreateBinding sets. This overload is
            // chosen by passing an UpdateSourceTrigger as the fifth positional argument.
            binding.UpdateSourceTrigger = updateSourceTrigger;
            BindingOperations.SetBinding(element, property, binding);
        }

        public static void SetBinding(
            DependencyObject element,
            DependencyProperty property,
            string path,
            BindingMode mode,
            object source,
            RelativeSource relativeSource,
            IValueConverter converter = null,
            object converterParameter = null,
            bool validatesOnDataErrors = false)
        {
            var binding = CreateBinding(path, mode, source, relativeSource, converter, converterParameter, validatesOnDataErrors);
            // BindingOperations.SetBinding replaces any binding already set on that property of
            // the element.
            BindingOperations.SetBinding(element, property, binding);
        }

        public static Binding CreateBinding(
            string path = ".",
            BindingMode mode = BindingMode.OneWay,
            object source = null,
            RelativeSource relativeSource = null,
            IValueConverter converter = null,
            object converterParameter = null,
            bool validatesOnDataErrors = false,
            object fallBackValue = null)
        {
            // Every binding starts with the PropertyChanged trigger, which only matters for TwoWay
            // or OneWayToSource bindings. A path of "." binds the source object itself.
            var binding = new Binding
            {
                Path = new PropertyPath(path),
                Mode = mode,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = converter,
                ConverterParameter = converterParameter,
                ValidatesOnDataErrors = validatesOnDataErrors
            };
            // Pass at most one of source and relativeSource, because WPF throws
            // InvalidOperationException when a Binding is given both. Leaving both null keeps the
            // DataContext as the source.
            if (source != null)
            {
                binding.Source = source;
            }
            if (relativeSource != null)
            {
                binding.RelativeSource = relativeSource;
            }
            // Shown while the path cannot be resolved, e.g. before the source is known.
            if (fallBackValue != null)
            {
                // A boxed false is non-null, so a fallback of false is still applied. Only null
                // cannot be set as a fallback here.
                binding.FallbackValue = fallBackValue;
            }
            return binding;
        }

        public static void SetMultiBinding(
            this DependencyObject element,
            DependencyProperty property,
            IMultiValueConverter converter,
            object converterParameter,
            params Binding[] bindings)
        {
            // Always OneWay, and the resulting expression is discarded. Use the overload with a
            // BindingMode to get the expression back.
            SetMultiBinding(element, property, BindingMode.OneWay, converter, converterParameter, bindings);
        }

        public static BindingExpressionBase SetMultiBinding(
            this DependencyObject element,
            DependencyProperty property,
            BindingMode bindingMode,
            IMultiValueConverter converter,
            object converterParameter,
            params Binding[] bindings)
        {
            // Returns the BindingExpressionBase, so a caller can, for example, force UpdateTarget
            // on it.
            return BindingOperations.SetBinding(
                element,
                property,
                CreateMultiBinding(bindingMode, converter, converterParameter, bindings));
        }

        public static MultiBinding CreateMultiBinding(
            BindingMode bindingMode,
            IMultiValueConverter converter,
            object converterParameter,
            params Binding[] bindings)
        {
            var multiBinding = new MultiBinding
            {
                Converter = converter,
                ConverterParameter = converterParameter,
                Mode = bindingMode
            };
            // Children are added in params order, and that order is the order of the values array
            // the converter receives. Each child keeps its own Mode, converter and parameter,
            // which are applied before the multi-value converter runs.
            foreach (var binding in bindings)
            {
                multiBinding.Bindings.Add(binding);
            }
            return multiBinding;
        }
    }
}
