/*
 * Turns form-control view models into WPF element trees, for both the form designer and the
 * running form. CreateControl tests the view model against each known control kind in a fixed
 * order and hands it to the matching Create method. Types that match no branch go to custom
 * initializers, which the static constructor finds by scanning assemblies, and otherwise to a gray
 * placeholder box. Most creators build the inner control, bind it to "Properties[Name]" entries of
 * the view model through BindingHelper, and wrap it with CreateLabeledControl, which adds the
 * labels, an optional filter-condition combo and the grid placement. Shared styles, templates,
 * brushes and date limits are read from application resources once and kept in static fields.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using log4net;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
    using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
    using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Behaviors;
    using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Controls;
    using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

    using RiaFramework.RiaResources;
    using RiaFramework.RiaViewModel;

    using Infragistics.Windows.Editors;
    using System.Windows.Interactivity;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
    using UiCore = UserInterfaceComponent.UiCore;
    using System.Windows.Input;

    /// <summary>
    /// Holds no per-call state; the only shared state is the resources cached at type
    /// initialization and the initializer registry, so each call builds new elements. The static
    /// constructor runs on first use of the class and reads Application.Current, so the application
    /// object must already exist by then.
    /// </summary>
    public static class ControlFactory
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ControlFactory));

        /// <summary>
        /// Grid raster size read from application resources; if the resource is missing or is not a
        /// double, the value falls back to 7.0.
        /// </summary>
        private static readonly double RasterWidth;
        private static readonly double RasterHeight;
        /// <summary>
        /// Text colour for placeholder and text-block controls; falls back to black when the
        /// application brush is missing.
        /// </summary>
        private static readonly Brush TextNormalForegroundBrush;

        /// <summary>
        /// ContentTemplate for state controls built by CreateState; an empty DataTemplate stands in
        /// when the resource is missing.
        /// </summary>
        private static readonly DataTemplate StateControlTemplate;

        /// <summary>
        /// Content styles for the reference, referring-elements and references controls. A missing
        /// resource yields an empty Style, so these fields are never null.
        /// </summary>
        private static readonly Style FormControlReferenceContentStyle;
        private static readonly Style FormControlReferringElementsContentStyle;
        private static readonly Style FormControlReferencesContentStyle;

        /// <summary>
        /// Style applied to the ListView that CreateCheckedListBox builds.
        /// </summary>
        private static readonly Style FormControlCheckedListBoxListViewGridViewStyle;

        /// <summary>
        /// Outer date limits for every XamDateTimeEditor built here; a control's own MinValue or
        /// MaxValue can only narrow this range, never widen it.
        /// </summary>
        private static readonly DateTime MinDateConstant;
        private static readonly DateTime MaxDateConstant;

        /// <summary>
        /// Template for the default icon that an image control shows while it has no image data.
        /// </summary>
        private static readonly DataTemplate FormControlImageIconTemplate;

        /// <summary>
        /// Style applied to every TextBox that CreateTextBox builds.
        /// </summary>
        private static readonly Style ValidatingTextBoxStyle;

        /// <summary>
        /// Stroke brush for separator rectangles; falls back to white when the resource is missing.
        /// </summary>
        private static readonly Brush TextBoxBorderBrush;

        /// <summary>
        /// Style of the watermark TextBlock laid over designer controls by
        /// CreateLabeledControlWithCustomWatermark.
        /// </summary>
        private static readonly Style TextBlockWatermarkStyle;

        private static readonly Style FormControlVariationsContentStyle;

        private static readonly Style FormControlHistoryContentStyle;

        /// <summary>
        /// Unlike the other cached resources, this one has no fallback and stays null when missing.
        /// CreateTestSteps checks for that and builds a placeholder box instead.
        /// </summary>
        private static readonly DataTemplate TestCaseStepsControlTemplate;

        /// <summary>
        /// Maps the full type name of a custom control view model to the initializer that builds
        /// its WPF element. The static constructor fills it once, and the first initializer found
        /// for a name wins. CreateControl looks here only after every built-in kind has failed to
        /// match. The field is public and mutable, so entries added from outside are also
        /// consulted.
        /// </summary>
        public static readonly Dictionary<string, IFormCustomControlInitializer> _customControlViewModelInitializers =
            new Dictionary<string, IFormCustomControlInitializer>();

        /// <summary>
        /// Environment.NewLine is "\r\n" on Windows, so the pattern becomes "[\r\n]+", which
        /// matches a run of any mix of carriage returns and line feeds. Replacing each run with one
        /// space turns "a\r\n\r\nb" into "a b".
        /// </summary>
        private static readonly Regex NewLineRegex =
            new Regex(string.Format("[{0}]+", Environment.NewLine), RegexOptions.Compiled);

        /// <summary>
        /// Each lookup goes through TryFindResource plus a type test, so a missing or wrongly typed
        /// resource falls back to a default instead of throwing. The registry is filled last, so
        /// custom initializers are in place before the first CreateControl call.
        /// </summary>
        static ControlFactory()
        {
            object raster2Width = Application.Current.TryFindResource(UiCore.Constants.RasterWidth1Constant);
            RasterWidth        = raster2Width is double ? (double)raster2Width : 7.0;
            object raster2Height = Application.Current.TryFindResource(UiCore.Constants.RasterHeight1Constant);
            RasterHeight        = raster2Height is double ? (double)raster2Height : 7.0;

            object textNormalForegroundBrush = Application.Current.TryFindResource(UiCore.Brushes.TextNormalForegroundBrush);
            TextNormalForegroundBrush        = textNormalForegroundBrush is Brush ? (Brush)textNormalForegroundBrush : Brushes.Black;

            object formControlReferenceContentStyle = Application.Current.TryFindResource("FormControlReferenceContentStyle");
            FormControlReferenceContentStyle        = formControlReferenceContentStyle is Style ? (Style)formControlReferenceContentStyle : new Style();

            object formControlReferringElementsContentStyle = Application.Current.TryFindResource("FormControlReferringElementsContentStyle");
            FormControlReferringElementsContentStyle        = formControlReferringElementsContentStyle is Style ? (Style)formControlReferringElementsContentStyle : new Style();

            object formControlReferencesContentStyle = Application.Current.TryFindResource("FormControlReferencesContentStyle");
            FormControlReferencesContentStyle        = formControlReferencesContentStyle is Style ? (Style)formControlReferencesContentStyle : new Style();

            object minValue        = Application.Current.TryFindResource(UiCore.Constants.MinDateConstant);
            object maxValue        = Application.Current.TryFindResource(UiCore.Constants.MaxDateConstant);

            // A missing resource leaves the minimum at default(DateTime) and the maximum at
            // DateTime.MaxValue, the widest range the comparisons below work against.
            MinDateConstant        = minValue is DateTime ? (DateTime)minValue : default(DateTime);
            MaxDateConstant        = maxValue is DateTime ? (DateTime)maxValue : DateTime.MaxValue;

            object formControlImageIconTemplate = Application.Current.TryFindResource("Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormControlImageViewModelPropertyPaneIcon");
            FormControlImageIconTemplate        = formControlImageIconTemplate is DataTemplate ? (DataTemplate)formControlImageIconTemplate : new DataTemplate();

            object validatingTextBoxStyle = Application.Current.TryFindResource(UiCore.Styles.ValidatingTextBoxStyle);
            ValidatingTextBoxStyle        = validatingTextBoxStyle is Style ? (Style)validatingTextBoxStyle : new Style();

            object textBoxBorderBrush = Application.Current.TryFindResource(UiCore.Brushes.TextBoxBorderBrush);
            TextBoxBorderBrush        = textBoxBorderBrush is Brush ? (Brush)textBoxBorderBrush : Brushes.White;

            object formControlStateStyle = Application.Current.TryFindResource("FormDesignerStateControlTemplate");
            StateControlTemplate         = formControlStateStyle is DataTemplate ? (DataTemplate)formControlStateStyle : new DataTemplate();

            object watermarkTextBlockStyle = Application.Current.TryFindResource(UiCore.Styles.WatermarkStyle);
            TextBlockWatermarkStyle        = watermarkTextBlockStyle is Style ? (Style)watermarkTextBlockStyle : new Style();

            object formControlVariationsContentStyle = Application.Current.TryFindResource("FormControlVariationsContentStyle");
            FormControlVariationsContentStyle        = formControlVariationsContentStyle is Style ? (Style)formControlVariationsContentStyle : new Style();

            object formControlHistoryContentStyle = Application.Current.TryFindResource("FormControlHistoryContentStyle");
            FormControlHistoryContentStyle        = formControlHistoryContentStyle is Style ? (Style)formControlHistoryContentStyle : new Style();

            object formControlCheckedListBoxListViewGridViewStyle = Application.Current.TryFindResource("FormControlCheckedListBoxListViewGridViewStyle");
            FormControlCheckedListBoxListViewGridViewStyle        = formControlCheckedListBoxListViewGridViewStyle is Style ? (Style)formControlCheckedListBoxListViewGridViewStyle : new Style();

            // The "as" cast leaves the field null when the template is missing or has another
            // type.
            TestCaseStepsControlTemplate = Application.Current.TryFindResource("TestCaseStepsControlTemplate") as DataTemplate;

            InitFormCustomControls();
        }

        /// <summary>
        /// Builds the custom-control registry. For each assembly from GetResourceAssemblies it
        /// loads all types; if that fails, it logs a warning and skips that assembly alone. Each
        /// concrete type implementing IFormCustomControlInitializer is created through its
        /// parameterless constructor. The instance is registered only when the view model type it
        /// reports has a full name and implements IFormCustomControlViewModel.
        /// </summary>
        private static void InitFormCustomControls()
        {
            IEnumerable<Assembly> assemblies = GetResourceAssemblies(AppDomain.CurrentDomain);
            foreach (Assembly assembly in assemblies)
            {
                IList<Type> types = new List<Type>();
                try
                {
                    types = assembly.GetTypes();
                }
                catch
                {
                    // GetName may yield no simple name, so the full assembly name is used for the
                    // log text in that case.
                    string shortAssemblyName = assembly.GetName()?.Name ?? assembly.FullName;
                    _logger.Warn($"ControlFactory.InitFormCustomControls: could not load form custom controls from {shortAssemblyName}.");
                    continue;
                }
                foreach (Type type in types)
                {
                    // Interfaces and abstract classes cannot be instantiated by Activator, so they
                    // are skipped before any creation is attempted.
                    if (type.IsInterface || type.IsAbstract || !typeof(IFormCustomControlInitializer).IsAssignableFrom(type))
                    {
                        continue;
                    }
                    // The type pattern also filters out a null result, so later code always has a
                    // usable initializer.
                    if (!(Activator.CreateInstance(type) is IFormCustomControlInitializer initializer))
                    {
                        continue;
                    }
                    // The TryGetValue guard keeps the first initializer registered for a view
                    // model name and silently ignores later ones. Without it, Dictionary.Add would
                    // throw ArgumentException on the duplicate key and abort the static
                    // constructor.
                    if (initializer.FormControlViewModelType?.FullName != null &&
                        typeof(IFormCustomControlViewModel).IsAssignableFrom(initializer.FormControlViewModelType) &&
                        !_customControlViewModelInitializers.TryGetValue(initializer.FormControlViewModelType.FullName, out _))
                    {
                        _customControlViewModelInitializers.Add(initializer.FormControlViewModelType.FullName, initializer);
                    }
                }
            }
        }

        /// <summary>
        /// Lazily yields each currently loaded assembly whose first ResourceExtensionAttribute has
        /// a Type other than Custom. Assemblies without the attribute are skipped. The list is a
        /// snapshot taken when the enumeration starts, and the registry is built once, so
        /// assemblies loaded afterwards are not scanned.
        /// </summary>
        private static IEnumerable<Assembly> GetResourceAssemblies(this AppDomain appDomain)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                object[] attributes = assembly.GetCustomAttributes(typeof(ResourceExtensionAttribute), false);
                if (attributes.Length == 0)
                {
                    continue;
                }

                // Only the first attribute is examined. The "as" cast and null check guard against
                // an entry that is not of the expected type.
                ResourceExtensionAttribute qoResourceExtensionAttribute = attributes[0] as ResourceExtensionAttribute;
                if (qoResourceExtensionAttribute != null && qoResourceExtensionAttribute.Type != ResourceExtensionType.Custom)
                {
                    yield return assembly;
                }
            }
        }

        /// <summary>
        ///     This method returns a form control element for the caller (the caller will need to e.g. add it to some list).
        ///     It can be called for either the FormRun or the FormDesigner-part of the form.
        /// </summary>
        public static FrameworkElement CreateControl(
            Grid parentGrid, ViewModel formWindowModel, FormControlViewModel designerControl, bool isReadOnly,
            out bool addedToParentGrid)
        {
            // The out parameter is assigned before any return, so the exception, panel and
            // disabled paths all report false.
            addedToParentGrid = false;
            if (designerControl == null)
            {
                throw new ArgumentNullException("designerControl");
            }

            // IsSubclassOf is false for the type itself, so only an exact
            // FormControlPanelViewModel gets a bare grid. Derived view models, such as the group
            // box that CreateGroupBox passes to CreateGrid, continue to their own branches. This
            // grid is not added to parentGrid, and the caller must place it.
            FormControlPanelViewModel designerPanel = designerControl as FormControlPanelViewModel;
            if (designerPanel != null && !designerControl.GetType().IsSubclassOf(typeof(FormControlPanelViewModel)))
            {
                return CreateGrid(designerPanel);
            }

            // A view model type without a FormControlAttribute, or one marked Disabled, produces
            // no element, so the caller gets null.
            FormControlAttribute attribute = FormControlAttribute.GetAttribute(designerControl);
            if (attribute == null || attribute.Usability == UsabilityKind.Disabled)
            {
                return null;
            }

            // The branches run in a fixed order and the first successful cast wins. A view model
            // deriving from a type tested here is therefore built by that branch, not by a later
            // branch or a custom initializer.
            FormControlTextBlockViewModel designerTextBlock = designerControl as FormControlTextBlockViewModel;
            if (designerTextBlock != null)
            {
                return CreateTextBlock(parentGrid, out addedToParentGrid, designerTextBlock, isReadOnly);
            }

            FormControlTextBoxViewModel designerTextBox = designerControl as FormControlTextBoxViewModel;
            if (designerTextBox != null)
            {
                return CreateTextBox(parentGrid, out addedToParentGrid, formWindowModel, designerTextBox, isReadOnly);
            }

            FormControlMemoViewModel designerMemo = designerControl as FormControlMemoViewModel;
            if (designerMemo != null)
            {
                return CreateMemo(parentGrid, out addedToParentGrid, formWindowModel, designerMemo, isReadOnly);
            }

            FormControlCheckBoxViewModel designerCheckBox = designerControl as FormControlCheckBoxViewModel;
            if (designerCheckBox != null)
            {
                return CreateCheckBox(parentGrid, out addedToParentGrid, formWindowModel, designerCheckBox, isReadOnly);
            }

            FormControlComboBoxViewModel designerComboBox = designerControl as FormControlComboBoxViewModel;
            if (designerComboBox != null)
            {
                return CreateComboBox(parentGrid, out addedToParentGrid, formWindowModel, designerComboBox, isReadOnly);
            }

            FormControlGroupBoxViewModel designerGroupBox = designerControl as FormControlGroupBoxViewModel;
            if (designerGroupBox != null)
            {
                return CreateGroupBox(parentGrid, out addedToParentGrid, formWindowModel, designerGroupBox, isReadOnly);
            }

            FormControlButtonViewModel designerButton = designerControl as FormControlButtonViewModel;
            if (designerButton != null)
            {
                return CreateButton(parentGrid, out addedToParentGrid, designerButton, isReadOnly);
            }

            FormControlReferenceViewModel designerReference = designerControl as FormControlReferenceViewModel;
            if (designerReference != null)
            {
                return CreateReference(parentGrid, out addedToParentGrid, formWindowModel, designerReference, isReadOnly);
            }

            FormControlReferringElementsViewModel designerReferringElements =
                designerControl as FormControlReferringElementsViewModel;
            if (designerReferringElements != null)
            {
                return CreateReferringElements(parentGrid, out addedToParentGrid, formWindowModel, designerReferringElements, isReadOnly);
            }

            FormControlReferencesViewModel designerReferences = designerControl as FormControlReferencesViewModel;
            if (designerReferences != null)
            {
                return CreateReferences(parentGrid, out addedToParentGrid, formWindowModel, designerReferences, isReadOnly);
            }

            FormControlTabControlViewModel designerTabControl = designerControl as FormControlTabControlViewModel;
            if (designerTabControl != null)
            {
                return CreateTabControl(parentGrid, out addedToParentGrid, formWindowModel, designerTabControl, isReadOnly);
            }

            FormControlDateTimeBoxViewModel designerDateTimeBox = designerControl as FormControlDateTimeBoxViewModel;
            if (designerDateTimeBox != null)
            {
                return CreateDateTimeBox(parentGrid, out addedToParentGrid, formWindowModel, designerDateTimeBox, isReadOnly);
            }

            FormControlImageViewModel designerImage = designerControl as FormControlImageViewModel;
            if (designerImage != null)
            {
                return CreateImage(parentGrid, out addedToParentGrid, formWindowModel, designerImage, isReadOnly);
            }

            FormControlLinkViewModel designerLink = designerControl as FormControlLinkViewModel;
            if (designerLink != null)
            {
                return CreateLink(parentGrid, out addedToParentGrid, formWindowModel, designerLink, isReadOnly);
            }

            FormControlSeparatorViewModel designerSeparator = designerControl as FormControlSeparatorViewModel;
            if (designerSeparator != null)
            {
                return CreateSeparator(parentGrid, out addedToParentGrid, formWindowModel, designerSeparator, isReadOnly);
            }

            FormControlStateViewModel designerState = designerControl as FormControlStateViewModel;
            if (designerState != null)
            {
                return CreateState(parentGrid, out addedToParentGrid, designerState, isReadOnly);
            }

            FormControlPlaceholderViewModel designerPlaceholder = designerControl as FormControlPlaceholderViewModel;
            if (designerPlaceholder != null)
            {
                return CreatePlaceholder(parentGrid, out addedToParentGrid, formWindowModel, designerPlaceholder, isReadOnly);
            }

            FormControlVariationsViewModel designerVariations = designerControl as FormControlVariationsViewModel;
            if (designerVariations != null)
            {
                return CreateVariations(parentGrid, out addedToParentGrid, formWindowModel, designerVariations, isReadOnly);
            }

            FormControlHistoryViewModel designerHistory = designerControl as FormControlHistoryViewModel;
            if (designerHistory != null)
            {
                return CreateHistory(parentGrid, out addedToParentGrid, formWindowModel, designerHistory, isReadOnly);
            }

            FormControlTestStepsViewModel designerTestSteps = designerControl as FormControlTestStepsViewModel;
            if (designerTestSteps != null)
            {
                return CreateTestSteps(parentGrid, out addedToParentGrid, formWindowModel, designerTestSteps, isReadOnly);
            }

            FormControlCheckedListBoxViewModel designerCheckedListBox = designerControl as FormControlCheckedListBoxViewModel;
            if (designerCheckedListBox != null)
            {
                return CreateCheckedListBox(parentGrid, out addedToParentGrid, formWindowModel, designerCheckedListBox, isReadOnly);
            }

            FrameworkElement frameworkElement = null;
            Type type = designerControl.GetType();
            // The lookup uses the exact runtime type's full name, so a subclass of a registered
            // custom view model is found only if it has its own entry.
            if (type.FullName != null && _customControlViewModelInitializers.TryGetValue(type.FullName, out IFormCustomControlInitializer initializer))
            {
                frameworkElement = initializer.InitControl(parentGrid, out addedToParentGrid, formWindowModel, designerControl, isReadOnly);
            }

            // A missing initializer, or one that returns null, falls through to the placeholder
            // box, so an enabled control always yields some element.
            if (frameworkElement != null)
            {
                return frameworkElement;
            }

            return CreateDummy(parentGrid, out addedToParentGrid, formWindowModel, designerControl);
        }

        /// <summary>
        /// Only designer windows and form dialogs carry a usage kind. Any other model, including
        /// null because "is" fails on null, reports None, which keeps the filter-condition column
        /// out of labeled controls.
        /// </summary>
        internal static FormUsageKind GetFormUsageKind(ViewModel formWindowModel)
        {
            if (formWindowModel is FormDesignerWindowModel designerWindowModel)
            {
                return designerWindowModel.FormUsageKind;
            }

            if (formWindowModel is FormDialogModel formDialogModel)
            {
                return formDialogModel.FormUsageKind;
            }

            return FormUsageKind.None;
        }


        /// <summary>
        /// Width and Height set to NaN mean auto size in WPF. The transparent background makes
        /// empty areas of the grid hit-testable, which a null background would not. The grid is
        /// returned without being added to any parent.
        /// </summary>
        public static Grid CreateGrid(FormControlPanelViewModel designerPanel)
        {
            Grid wpfPanel = new Grid
                {
                    DataContext = designerPanel,
                    Width = double.NaN,
                    Height = double.NaN,
                    Background = Brushes.Transparent
                };
               
            BindingHelper.SetGridBindings(designerPanel, wpfPanel);
            return wpfPanel;
        }

        public static FrameworkElement CreateDummy(Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlViewModel designerControl)
        {
            Border wpfBorder = new Border {
                                              DataContext = designerControl,
                                              BorderBrush = new SolidColorBrush(Color.FromRgb(145, 145, 145)), 
                                              BorderThickness = new Thickness(1), 
                                              Background = new LinearGradientBrush(Color.FromRgb(225, 225, 225), Color.FromRgb(244, 244, 244), 90),
                                              Padding = new Thickness(4)
                                          };
            TextBlock textBlock = new TextBlock
                                      {
                                          HorizontalAlignment = HorizontalAlignment.Center,
                                          VerticalAlignment = VerticalAlignment.Center,
                                          Text = designerControl.GetLocalizedControlName(),
                                          Foreground = TextNormalForegroundBrush
                                      };
            wpfBorder.Child = textBlock;

            // Labeled view models get the full label grid. isReadOnly is passed as true and no
            // main property is named, so hasFilterCondition stays false and no filter combo is
            // added.
            if (designerControl is FormControlLabeledViewModel designerControlLabeled)
            {
                return CreateLabeledControl(parentGrid, out addedToParentGrid, formWindowModel, designerControlLabeled, wpfBorder, true);
            }

            // Non-labeled view models get the box itself, placed directly in the parent grid.
            BindingHelper.SetGridColumnAndRowBindings(designerControl, wpfBorder);
            BindingHelper.SetBasicControlBindings(designerControl, wpfBorder);
            addedToParentGrid = false;
            if (parentGrid != null)
            {
                parentGrid.Children.Add(wpfBorder);
                addedToParentGrid = true;
            }
            return wpfBorder;
        }

        /// <summary>
        /// Shows the Caption property one-way; IsMultiLine is turned into a TextWrapping value by a
        /// converter. The text block is wrapped in a border whose basic bindings use "Caption" as
        /// the main property.
        /// </summary>
        public static FrameworkElement CreateTextBlock(Grid parentGrid, out bool addedToParentGrid, FormControlTextBlockViewModel designerTextBlock, bool isReadOnly)
        {
            TextBlock wpfTextBlock = new TextBlock
                                         {
                                             DataContext = designerTextBlock,
                                             HorizontalAlignment = HorizontalAlignment.Stretch,
                                             VerticalAlignment = VerticalAlignment.Stretch,
                                             Foreground = TextNormalForegroundBrush
                                         };
            BindingHelper.SetBinding(wpfTextBlock, TextBlock.TextProperty, "Properties[Caption].Value", BindingMode.OneWay, source: designerTextBlock, converter: FormDialogStringConverter.Instance);
            BindingHelper.SetBinding(wpfTextBlock, TextBlock.TextWrappingProperty, "Properties[IsMultiLine].Value", BindingMode.OneWay, source: designerTextBlock, converter: FormDialogBooleanToTextWrappingConverter.Instance);
            return CreateBorderedControl(parentGrid, out addedToParentGrid, designerTextBlock, wpfTextBlock, "Caption");
        }

        public static FrameworkElement CreateTextBox(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlTextBoxViewModel designerTextBox, bool isReadOnly)
        {
            // The decorator holds the text box and gives it a minimum height of 21.
            RestrictedDesiredSizeDecorator wpfRestrictedDesiredSizeDecorator = new RestrictedDesiredSizeDecorator
                {
                    DataContext = designerTextBox,
                    MinHeight = 21
                };
            // The labeled grid is built around the decorator before the TextBox exists. Setting
            // the decorator's Child afterwards still puts the box inside that grid.
            Grid wpfControlGrid = CreateLabeledControl(parentGrid, out addedToParentGrid, formWindowModel, designerTextBox, wpfRestrictedDesiredSizeDecorator, isReadOnly, "Text");

            TextBox wpfTextBox = new TextBox();
            wpfRestrictedDesiredSizeDecorator.Child = wpfTextBox;
            wpfTextBox.DataContext = designerTextBox;            
            wpfTextBox.Style = ValidatingTextBoxStyle;
            // Focusable follows the box's own IsHitTestVisible, so a box that cannot be clicked
            // also cannot take keyboard focus.
            BindingHelper.SetBinding(wpfTextBox, TextBox.FocusableProperty, "IsHitTestVisible", BindingMode.OneWay, relativeSource: new RelativeSource(RelativeSourceMode.Self));
            // Text writes back to the view model only when the form is not read-only. Validation
            // errors from the view model surface through IDataErrorInfo.
            BindingHelper.SetBinding(wpfTextBox, TextBox.TextProperty, 
                                     "Properties[Text].Value", 
                                     isReadOnly ? BindingMode.OneWay : BindingMode.TwoWay,
                                     source: designerTextBox,
                                     converter: FormDialogStringConverter.Instance,
                                     validatesOnDataErrors: true);
            // Four inputs decide read-only state: the control's IsReadOnly setting, whether the
            // bound source is read-only, the designer flag read once, and the current text. A
            // missing source read-only flag falls back to false, that is writable.
            BindingHelper.SetMultiBinding(wpfTextBox, 
                                          TextBox.IsReadOnlyProperty,
                                          FormControlTextBoxIsReadOnlyConverter.Instance, null, 
                                          BindingHelper.CreateBinding("Properties[IsReadOnly].Value", BindingMode.OneWay, designerTextBox),
                                          BindingHelper.CreateBinding("Properties[Text].IsSourceReadOnly", BindingMode.OneWay, designerTextBox, fallBackValue: false, converter: BoolToBoolWithNullFallbackConverter.Instance),
                                          BindingHelper.CreateBinding("IsDesignerContext", BindingMode.OneTime, designerTextBox),
                                          BindingHelper.CreateBinding("Properties[Text].Value", BindingMode.OneWay, designerTextBox));

            // All these IsMultiLine bindings switch the box between single-line and multi-line
            // behaviour: wrapping, Enter acceptance, scroll bars and vertical alignment.
            BindingHelper.SetBinding(wpfTextBox, TextBox.TextWrappingProperty, "Properties[IsMultiLine].Value", BindingMode.OneWay, source: designerTextBox, converter: FormDialogBooleanToTextWrappingConverter.Instance);
            BindingHelper.SetBinding(wpfTextBox, TextBox.AcceptsReturnProperty, "Properties[IsMultiLine].Value", BindingMode.OneWay, source: designerTextBox);
            BindingHelper.SetBinding(wpfTextBox, TextBox.HorizontalScrollBarVisibilityProperty, "Properties[IsMultiLine].Value", BindingMode.OneWay, source: designerTextBox, converter: FormDialogBooleanToScrollBarVisibilityConverter.Instance);
            BindingHelper.SetBinding(wpfTextBox, TextBox.VerticalScrollBarVisibilityProperty, "Properties[IsMultiLine].Value", BindingMode.OneWay, source: designerTextBox, converter: FormDialogBooleanToScrollBarVisibilityConverter.Instance);
            BindingHelper.SetBinding(wpfTextBox, TextBox.VerticalContentAlignmentProperty, "Properties[IsMultiLine].Value", BindingMode.OneWay, source: designerTextBox, converter: FormDialogBooleanToVerticalAlignmentConverter.Instance);
            BindingHelper.SetBinding(wpfTextBox, UiCore.Resources.Controls.ExtendedTextBox.IsMandatoryProperty, "Properties[IsMandatory].Value", BindingMode.OneWay, source: designerTextBox);
            // The watermark converter always receives seven values in the same order. Outside the
            // designer, the two designer-only slots are filled with empty-path bindings so that
            // the later values keep their positions.
            BindingHelper.SetMultiBinding(wpfTextBox, 
                UiCore.Resources.Controls.ExtendedTextBox.WatermarkProperty, FormDesignerBoundPropertyKeyToStringConverter.Instance, null,
                    BindingHelper.CreateBinding("IsDesignerContext", BindingMode.OneTime, designerTextBox),
                    designerTextBox.IsDesignerContext ? BindingHelper.CreateBinding("TopMostViewModel.PropertiesPane.AvailableProperties", BindingMode.OneWay, designerTextBox) : BindingHelper.CreateBinding("", BindingMode.OneWay),
                    BindingHelper.CreateBinding("TopMostViewModel.IsCreateWithFormContext", BindingMode.OneTime, designerTextBox), 
                    designerTextBox.IsDesignerContext ? BindingHelper.CreateBinding("TopMostViewModel.FormDesignerSettings.ShowTechnicalPropertyNames", BindingMode.OneWay, designerTextBox) : BindingHelper.CreateBinding("", BindingMode.OneWay, false), 
                    BindingHelper.CreateBinding("Properties[Text].Value", BindingMode.OneWay, designerTextBox), 
                    BindingHelper.CreateBinding("Properties[Text].BoundPropertyKey", BindingMode.OneWay, designerTextBox), 
                    BindingHelper.CreateBinding("Properties[Text].PropertySource", BindingMode.OneWay, designerTextBox));

            // Identifier properties get the snippet context menu, bound to the top-level
            // stereotype and entity ids. The check uses the Text property as it is at creation
            // time.
            QueryPropertyViewModel textProperty = designerTextBox.Properties["Text"].Property;
            if (textProperty != null && textProperty.PropertyTypeKind == PropertyTypeKind.Identifier)
            {
                wpfTextBox.SetValue(UiCore.Behaviors.TextBoxSnippetContextMenuAttachedBehavior.IsActiveProperty, true);
                BindingHelper.SetBinding(wpfTextBox, UiCore.Behaviors.TextBoxSnippetContextMenuAttachedBehavior.ContextStereoTypeIdProperty, "TopMostViewModel.CurrentStereoTypeId", BindingMode.OneWay, source: designerTextBox);
                BindingHelper.SetBinding(wpfTextBox, UiCore.Behaviors.TextBoxSnippetContextMenuAttachedBehavior.ContextEntityIdProperty, "TopMostViewModel.ContextEntityId", BindingMode.OneWay, source: designerTextBox);
            }

            // Runs once the box is in the visual tree: it re-validates the main property so errors
            // show, then sets input filtering by the Text property's type.
            wpfTextBox.Loaded += (sender, e) =>
                {
                    PropertySourceValueViewModel mainPropertyValue = designerTextBox.Properties[designerTextBox.GetMainPropertyName()];
                    mainPropertyValue?.ReValidatePropertyValue();

                    // textProperty is the same captured variable used by the other handlers; it is
                    // read again here so the switch sees the Text property current at load time.
                    textProperty = designerTextBox.Properties["Text"].Property;
                    if (textProperty == null) {
                        return;
                    }
                    BehaviorCollection behaviors = Interaction.GetBehaviors(wpfTextBox);
                    if (behaviors == null)
                    {
                        return;
                    }

                    // Only Integer and Double properties get a filter and right alignment; any
                    // other kind keeps the plain text binding set above.
                    switch (textProperty.PropertyTypeKind) {

                        case PropertyTypeKind.Integer:
                            // With MatchWholeText, "^\-?[0-9]*$" accepts "-42" but rejects "4.2"
                            // and "4a". The range check uses the full Int32 range.
                            behaviors.Add(new FormRegExFilterTextBoxBehavior {
                                FilterRegularExpression = "^\\-?[0-9]*$", 
                                MatchWholeText = true, 
                                Maximum = Int32.MaxValue, 
                                Minimum = Int32.MinValue, 
                                ValidationFailedMessageKey = "RegExFilterTextBoxBehavior_ValidationMessage_OnlyInteger"
                            });
                            wpfTextBox.TextAlignment = TextAlignment.Right;
                            // This binding replaces the earlier Text binding. typeof(int) is
                            // passed to the converter as the target type; the binding mode still
                            // follows isReadOnly.
                            BindingHelper.SetBinding(wpfTextBox, TextBox.TextProperty,
                                "Properties[Text].Value", 
                                isReadOnly ? BindingMode.OneWay : BindingMode.TwoWay, 
                                source: designerTextBox,
                                converter: FormDialogStringConverter.Instance, converterParameter: typeof(int), 
                                validatesOnDataErrors: true);
                            break;

                        case PropertyTypeKind.Double:
                            // The pattern uses the current culture's decimal separator, escaped so
                            // that "." is not a regex wildcard. With "," it becomes
                            // "^\-?[0-9]*\,?[0-9]*$", which accepts "-3,5" and "3," but rejects
                            // "3.5".
                            behaviors.Add(new FormRegExFilterTextBoxBehavior {
                                FilterRegularExpression = $"^\\-?[0-9]*\\{LocalizationManager.Instance.CurrentCulture.NumberFormat.NumberDecimalSeparator}?[0-9]*$", 
                                MatchWholeText = true,
                                Maximum = Double.MaxValue,
                                Minimum = Double.MinValue,
                                ValidationFailedMessageKey = "RegExFilterTextBoxBehavior_ValidationMessage_OnlyNumeric"
                            });
                            wpfTextBox.TextAlignment = TextAlignment.Right;

                            // With a LostFocus trigger the text goes back to the view model only
                            // when the box loses focus, not on each keystroke. The converter
                            // receives typeof(double).
                            BindingHelper.SetBinding(
                                wpfTextBox, 
                                TextBox.TextProperty,
                                "Properties[Text].Value", 
                                isReadOnly ? BindingMode.OneWay : BindingMode.TwoWay, 
                                UpdateSourceTrigger.LostFocus, 
                                source: designerTextBox,
                                converter: FormDialogStringConverter.Instance, 
                                converterParameter: typeof(double), 
                                validatesOnDataErrors: true);
                            break;
                    }
                };
            // For single-line boxes it replaces line breaks that are already in the value with
            // spaces. It does nothing when there is no Text property, when IsMultiLine is not a
            // bool, or when the property is read-only.
            Action handleNewLines = () =>
                {
                    textProperty = designerTextBox.Properties["Text"].Property;
                    if (textProperty == null)
                    {
                        return;
                    }
                    if (!(designerTextBox.Properties["IsMultiLine"].Value is bool isMultiLine))
                    {
                        return;
                    }
                    // Example: with IsMultiLine false, the value "Line1\r\nLine2" is written back
                    // as "Line1 Line2". Values that are not strings are left as they are.
                    if (!isMultiLine && !textProperty.IsReadOnly && textProperty.Value is string stringValue)
                    {
                        textProperty.Value = NewLineRegex.Replace(stringValue, " ");
                    }
                };
            wpfTextBox.Loaded += (sender, e) =>
            {
                handleNewLines();
            };
            // Only change notifications for "Properties" trigger the newline cleanup; other
            // property names are ignored.
            designerTextBox.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != "Properties")
                {
                    return;
                }
                handleNewLines();
            };
            return wpfControlGrid;
        }

        public static FrameworkElement CreateMemo(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlMemoViewModel designerMemo, bool isReadOnly)
        {
            // The memo editor gets a minimum height of 55 inside the decorator.
            var wpfRestrictedDesiredSizeDecorator = new RestrictedDesiredSizeDecorator
            {
                DataContext = designerMemo,
                MinHeight = 55
            };
            // The watermark is centred with side padding. It is only created in the designer and
            // when a main property is named.
            Grid wpfControlGrid = CreateLabeledControlWithCustomWatermark(parentGrid, out addedToParentGrid, formWindowModel, designerMemo, wpfRestrictedDesiredSizeDecorator,
                isReadOnly, 
                "Text",
                new Thickness(8, 0, 8, 0),
                VerticalAlignment.Center,
                HorizontalAlignment.Center);
            RichTextEditorWithPreview wpfMemo = new RichTextEditorWithPreview()
            {
                DataContext = designerMemo,
                ViewModelReference = designerMemo,
                IsToolbarExpanded = false
            };
            wpfRestrictedDesiredSizeDecorator.Child = wpfMemo;
            BindingHelper.SetBinding(wpfMemo, RichTextEditorWithPreview.FocusableProperty, "IsHitTestVisible", BindingMode.OneWay, relativeSource: new RelativeSource(RelativeSourceMode.Self));
            // The editor's validation request is driven by the view model's RequestsValidation
            // flag.
            BindingHelper.SetBinding(wpfMemo, RichTextEditorWithPreview.RequestsValidationProperty, "RequestsValidation", BindingMode.OneWay, source: designerMemo);
            // The formatted text writes back on every change when editable, through the
            // PropertyChanged update trigger.
            BindingHelper.SetBinding(wpfMemo, RichTextEditorWithPreview.FormattedTextValueProperty, "Properties[Text].Value", isReadOnly ? BindingMode.OneWay : BindingMode.TwoWay, UpdateSourceTrigger.PropertyChanged, source: designerMemo, validatesOnDataErrors: true);
            // OneWayToSource with an Explicit trigger means UnformattedText reaches the view model
            // only when something calls UpdateSource on this binding.
            BindingHelper.SetBinding(wpfMemo, RichTextEditorWithPreview.UnformattedTextProperty, "UnformattedText", BindingMode.OneWayToSource, UpdateSourceTrigger.Explicit, source: designerMemo, validatesOnDataErrors: true);

            BindingHelper.SetBinding(wpfMemo, RichTextEditorWithPreview.ContextStereoTypeIdProperty, "TopMostViewModel.CurrentStereoTypeId", BindingMode.OneWay, source: designerMemo);
            BindingHelper.SetBinding(wpfMemo, RichTextEditorWithPreview.ContextEntityIdProperty, "TopMostViewModel.ContextEntityId", BindingMode.OneWay, source: designerMemo);

            BindingHelper.SetIsReadOnlyBinding(designerMemo, wpfMemo, RichTextEditorWithPreview.IsReadOnlyProperty, "Text");
            // The main property is re-validated once the editor is loaded, so validation state
            // shows on the live control.
            wpfMemo.Loaded += (sender, e) =>
                {
                    PropertySourceValueViewModel mainPropertyValue = designerMemo.Properties[designerMemo.GetMainPropertyName()];
                    mainPropertyValue?.ReValidatePropertyValue();
                };

            return wpfControlGrid;
        }

        public static FrameworkElement CreateCheckBox(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlCheckBoxViewModel designerCheckBox, bool isReadOnly)
        {
            // Read-only handling goes through the IsEnabled binding. IsChecked below is two-way
            // whatever isReadOnly is.
            CheckBox wpfCheckBox = new CheckBox {DataContext = designerCheckBox};
            BindingHelper.SetIsReadOnlyBinding(designerCheckBox, wpfCheckBox, UIElement.IsEnabledProperty, "IsChecked", false, true, true);
            BindingHelper.SetBinding(wpfCheckBox, ContentControl.ContentProperty, "Properties[Caption].Value", BindingMode.OneWay, source: designerCheckBox, converter: FormDialogStringConverter.Instance);
            BindingHelper.SetBinding(wpfCheckBox, ToggleButton.IsCheckedProperty, "Properties[IsChecked].Value", BindingMode.TwoWay, source: designerCheckBox);
            return CreateLabeledControl(parentGrid, out addedToParentGrid, formWindowModel, designerCheckBox, wpfCheckBox, isReadOnly, "IsChecked");
        }

        public static FrameworkElement CreateComboBox(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlComboBoxViewModel designerComboBox, bool isReadOnly)
        {
            // SelectedValuePath "Key" makes SelectedValue map to each item's Key. Text search
            // matches on the items' Value property, set just below.
            ImprovedComboBox comboBox = new ImprovedComboBox
                                   {
                                       DataContext = designerComboBox,
                                       SelectedValuePath = "Key",
                                       IsTextSearchEnabled = true,
                                   };
            TextSearch.SetTextPath(comboBox, nameof(QueryEnumPropertyValueViewModel.Value));
            // Removing the shared static handler before adding it keeps at most one subscription
            // per combo box.
            comboBox.SelectionChanged -= ComboBox_SelectionChanged;
            comboBox.SelectionChanged += ComboBox_SelectionChanged;

            BindingHelper.SetIsReadOnlyBinding(designerComboBox, comboBox, UIElement.IsEnabledProperty, "SelectedValue", false, true, true);
            // The item list is recomputed by the sorting converter from the available enum values,
            // the SortingParameter and the view model itself. A change to either the values or the
            // sorting parameter re-sorts it.
            BindingHelper.SetMultiBinding(comboBox, ItemsControl.ItemsSourceProperty, FormControlComboBoxSortingConverter.Instance, null,
                BindingHelper.CreateBinding("Properties[SelectedValue].EnumProperty.AvailableValues", BindingMode.OneWay, designerComboBox),
                BindingHelper.CreateBinding("SortingParameter", BindingMode.OneWay, designerComboBox), 
                BindingHelper.CreateBinding(".", BindingMode.OneWay, designerComboBox));
            BindingHelper.SetBinding(comboBox, Selector.SelectedValueProperty, $"Properties[SelectedValue].Value",
                                     isReadOnly ? BindingMode.OneWay : BindingMode.TwoWay,
                                     source: designerComboBox, validatesOnDataErrors: true);
            // The current value is matched to an item by Key, not by reference, and selected by
            // index. If no item has that Key, the selection is left to the bindings.
            QueryEnumPropertyValueViewModel enumValue = null;
            PropertySourceValueViewModel selectedValuePropertyValue = designerComboBox.Properties["SelectedValue"];
            if (selectedValuePropertyValue != null)
            {
                enumValue = selectedValuePropertyValue.Value as QueryEnumPropertyValueViewModel;
            }
            // The watermark is left-aligned, and its right padding of 14 keeps it clear of the
            // drop-down button area.
            Grid wpfControlGrid = CreateLabeledControlWithCustomWatermark(parentGrid, out addedToParentGrid, formWindowModel, designerComboBox, comboBox,
                isReadOnly, 
                "SelectedValue", 
                new Thickness(8, 0, 14, 0),
                VerticalAlignment.Center,
                HorizontalAlignment.Left);
            
            if (selectedValuePropertyValue != null && enumValue != null)
            {
                QueryEnumPropertyValueViewModel comboBoxItem = comboBox.Items.Cast<QueryEnumPropertyValueViewModel>().FirstOrDefault(value => value.Key == enumValue.Key);
                if (comboBoxItem != null)
                {
                    int comboBoxItemIndex = comboBox.Items.IndexOf(comboBoxItem);
                    comboBox.SelectedIndex = comboBoxItemIndex;
                }
            }
            // IsControlLoaded is true once the box is loaded, false while its items are being
            // replaced, and afterwards set back to whether the box is still loaded.
            comboBox.Loaded += (sender, e) => designerComboBox.IsControlLoaded = true;
            comboBox.PreItemsChanged += (sender, e) => designerComboBox.IsControlLoaded = false;
            comboBox.PostItemsChanged += (sender, e) => designerComboBox.IsControlLoaded = comboBox.IsLoaded;

            return wpfControlGrid;            
        }

        /// <summary>
        /// Restores a selection when a combo box loses it, for example after its item list changes.
        /// It does nothing if an item is still selected or if the data context is not a combo-box
        /// view model with an enum value.
        /// </summary>
        private static void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ComboBox comboBox))
            {
                return;
            }

            if (comboBox.SelectedIndex >= 0)
            {
                return;
            }

            if (!(comboBox.DataContext is FormControlComboBoxViewModel designerComboBox)) {
                return;
            }

            QueryEnumPropertyValueViewModel enumValue = null;
            QueryEnumPropertyViewModel enumProperty = null;
            PropertySourceValueViewModel selectedValuePropertyValue = designerComboBox.Properties["SelectedValue"];
            if (selectedValuePropertyValue != null)
            {
                enumProperty = selectedValuePropertyValue.EnumProperty;
                enumValue = selectedValuePropertyValue.Value as QueryEnumPropertyValueViewModel;
            }
            if (selectedValuePropertyValue == null || enumProperty == null || enumValue == null)
            {
                return;
            }

            // Fallback order: the item with the current value's Key, then the enum's default
            // value, then its first available value. If all three are null, the selection stays
            // empty.
            QueryEnumPropertyValueViewModel comboBoxItem = comboBox.Items.Cast<QueryEnumPropertyValueViewModel>().FirstOrDefault(value => value.Key == enumValue.Key);
            if (comboBoxItem == null)
            {
                comboBoxItem = enumProperty.DefaultValue;
            }
            if (comboBoxItem == null)
            {
                comboBoxItem = enumProperty.AvailableValues.FirstOrDefault();
            }
            if (comboBoxItem == null)
            {
                return;
            }

            // If the chosen fallback is not one of the combo's items, IndexOf returns -1 and the
            // selection stays empty.
            int comboBoxItemIndex = comboBox.Items.IndexOf(comboBoxItem);
            comboBox.SelectedIndex = comboBoxItemIndex;

            // When the combo edits the "StereoType" property, the newly chosen item's entity id
            // becomes the current stereotype of the enclosing form dialog. This is skipped when
            // there is no such dialog or the item has no entity id.
            if (selectedValuePropertyValue.BoundPropertyKey == "StereoType" && comboBoxItem.EntityId != null)
            {
                FormDialogModel formDialogModel = designerComboBox.GetThisOrParentViewModelOfType<FormDialogModel>();
                if (formDialogModel != null)
                {
                    formDialogModel.CurrentStereoTypeId = comboBoxItem.EntityId;
                }
            }
        }

        public static FrameworkElement CreateCheckedListBox(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlCheckedListBoxViewModel designerCheckedListBox, bool isReadOnly)
        {
            // The ListView lists the available enum values of the "Property" entry and uses the
            // cached GridView style. It sits in a decorator with a minimum height of 55.
            ListView wpfCheckedListBox = new ListView
                                     {
                                         DataContext = designerCheckedListBox,
                                         Style = FormControlCheckedListBoxListViewGridViewStyle
                                     };
            BindingHelper.SetIsReadOnlyBinding(designerCheckedListBox, wpfCheckedListBox, UIElement.IsEnabledProperty, "Property", false, true, true);
            BindingHelper.SetBinding(wpfCheckedListBox, ItemsControl.ItemsSourceProperty, "Properties[Property].EnumProperty.AvailableValues", BindingMode.OneWay, source: designerCheckedListBox);
            RestrictedDesiredSizeDecorator wpfRestrictedDesiredSizeDecorator = new RestrictedDesiredSizeDecorator
                {
                    DataContext = designerCheckedListBox, 
                    Child = wpfCheckedListBox,
                    MinHeight = 55 
                };
            return CreateLabeledControl(parentGrid, out addedToParentGrid, formWindowModel, designerCheckedListBox, wpfRestrictedDesiredSizeDecorator, isReadOnly, "Property");
        }

        public static FrameworkElement CreateGroupBox(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlGroupBoxViewModel designerGroupBox, bool isReadOnly)
        {
            // The content is a nested grid built from the same view model, so child controls are
            // laid out inside the group box. The minimum height is 68.
            GroupBox wpfGroupBox = new GroupBox {
                                                    DataContext = designerGroupBox, 
                                                    Content = CreateGrid(designerGroupBox),
                                                    MinHeight = 68
                                                };
            // The group box is added to the parent before its style and header are bound.
            addedToParentGrid = false;
            if (parentGrid != null)
            {
                parentGrid.Children.Add(wpfGroupBox);
                addedToParentGrid = true;
            }

            // The style is chosen from the Style property by a converter; the binding resolves
            // against the group box's DataContext.
            BindingHelper.SetOneWayBinding(wpfGroupBox, FrameworkElement.StyleProperty, "Properties[Style].Value", FormControlGroupBoxStyleToStyleConverter.Instance);
            BindingHelper.SetBinding(wpfGroupBox, HeaderedContentControl.HeaderProperty, "Properties[Header].Value", BindingMode.OneWay, source: designerGroupBox, converter: FormDialogStringConverter.Instance);
            
            BindingHelper.SetGridColumnAndRowBindings(designerGroupBox, wpfGroupBox);
            BindingHelper.SetBasicControlBindings(designerGroupBox, wpfGroupBox);

            return wpfGroupBox;
        }

        public static Button CreateButton(Grid parentGrid, out bool addedToParentGrid, FormControlButtonViewModel designerButton, bool isReadOnly)
        {
            // Plain button showing the Caption property. Placement and basic bindings come from
            // the same BindingHelper calls as the other unlabeled controls.
            Button wpfButton = new Button { DataContext = designerButton };
            addedToParentGrid = false;
            if (parentGrid != null)
            {
                parentGrid.Children.Add(wpfButton);
                addedToParentGrid = true;
            }
            BindingHelper.SetBinding(wpfButton, ContentControl.ContentProperty, "Properties[Caption].Value", BindingMode.OneWay, source: designerButton, converter: FormDialogStringConverter.Instance);
            BindingHelper.SetGridColumnAndRowBindings(designerButton, wpfButton);
            BindingHelper.SetBasicControlBindings(designerButton, wpfButton);
            return wpfButton;
        }

        public static FrameworkElement CreateReference(
            Grid parentGrid,
            out bool addedToParentGrid,
            ViewModel formWindowModel,
            FormControlReferenceViewModel designerReference,
            bool isReadOnly)
        {
            // The whole look of the reference control comes from the cached content style; the
            // labeled grid uses "Property" as the main property.
            ContentControl wpfReference = new ContentControl { DataContext = designerReference, Style = FormControlReferenceContentStyle };
            return CreateLabeledControl(parentGrid, out addedToParentGrid, formWindowModel, designerReference, wpfReference, isReadOnly, "Property");
        }

        public static FrameworkElement CreateReferringElements(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlReferringElementsViewModel designerReferringElements, bool isReadOnly)
        {
            // The content control is sized by a decorator with a minimum height of 55. The
            // watermark gets a top padding of 22 so it sits below the control's top edge.
            ContentControl wpfReferringElementsContentControl = new ContentControl { DataContext = designerReferringElements, Style = FormControlReferringElementsContentStyle };
            RestrictedDesiredSizeDecorator wpfRestrictedDesiredSizeDecorator = new RestrictedDesiredSizeDecorator
                                                                                   {
                                                                                       DataContext = designerReferringElements,
                                                                                       Child = wpfReferringElementsContentControl,
                                                                                       MinHeight = 55
                                                                                   };
            return CreateLabeledControlWithCustomWatermark(parentGrid, out addedToParentGrid, formWindowModel, designerReferringElements, wpfRestrictedDesiredSizeDecorator, isReadOnly, "Property",
                new Thickness(0, 22, 0, 0),
                VerticalAlignment.Center,
                HorizontalAlignment.Center);
        }

        public static FrameworkElement CreateReferences(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlReferencesViewModel designerReferences, bool isReadOnly)
        {
            ContentControl wpfReferencesContentControl = new ContentControl { DataContext = designerReferences, Style = FormControlReferencesContentStyle };
            RestrictedDesiredSizeDecorator wpfRestrictedDesiredSizeDecorator = new RestrictedDesiredSizeDecorator
                                                                                   {
                                                                                       DataContext = designerReferences,
                                                                                       Child = wpfReferencesContentControl,
                                                                                       MinHeight = 55
                                                                                   };
            return CreateLabeledControlWithCustomWatermark(parentGrid, out addedToParentGrid, formWindowModel, designerReferences, wpfRestrictedDesiredSizeDecorator, isReadOnly, "Property",
                new Thickness(0, 22, 0, 0),
                VerticalAlignment.Center,
                HorizontalAlignment.Center);
        }

       public static TabControl CreateTabControl(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlTabControlViewModel designerTabControl, bool isReadOnly)
        {
            // Tab pages are not created here; CreateTabItem builds them separately for the caller
            // to add.
            TabControl tabControl = new TabControl { DataContext = designerTabControl, IsHitTestVisible = true };
            addedToParentGrid = false;
            if (parentGrid != null)
            {
                parentGrid.Children.Add(tabControl);
                addedToParentGrid = true;
            }
            // The tab control's vertical scroll-bar visibility follows its own selected tab,
            // through the converter.
            BindingHelper.SetBinding(tabControl, ScrollViewer.VerticalScrollBarVisibilityProperty, "SelectedItem", BindingMode.OneWay, converter: FormControlTabControlVerticalScrollBarVisibilityConverter.Instance, relativeSource: new RelativeSource(RelativeSourceMode.Self));
            BindingHelper.SetGridColumnAndRowBindings(designerTabControl, tabControl);
            BindingHelper.SetBasicControlBindings(designerTabControl, tabControl);
            // The reorder behaviour is attached on each Loaded event. Designer tab controls get
            // the designer variant and runtime forms the form variant; both are disabled while the
            // top-level view model is read-only.
            tabControl.Loaded += (sender, e) =>
                {
                    TabControlReorderItemBehaviorBase behavior;
                    if (designerTabControl.IsDesignerContext)
                    {
                        behavior = new TabControlReorderItemBehavior();
                    }
                    else
                    {
                        behavior = new FormTabControlReorderItemBehavior();
                    }
                    BindingHelper.SetBinding(behavior, TabControlReorderItemBehaviorBase.IsDisabledProperty, "TopMostViewModel.IsReadOnly", BindingMode.OneWay, source: designerTabControl);
                    Interaction.GetBehaviors(tabControl).Add(behavior);
                 };
            return tabControl;
        }

        /// <summary>
        /// Builds one tab page whose header comes from the Header property.
        /// </summary>
        public static TabItem CreateTabItem(FormControlTabPageViewModel designerTabPage, bool isReadOnly)
        {
            TabItem tabItem = new TabItem { DataContext = designerTabPage };
            BindingHelper.SetBinding(tabItem, HeaderedContentControl.HeaderProperty, "Properties[Header].Value", BindingMode.OneWay, source: designerTabPage, converter: FormDialogStringConverter.Instance);
            BindingHelper.SetBasicControlBindings(designerTabPage, tabItem);

            // clear bindings and set them depending on isReadOnly:
            BindingOperations.ClearBinding(tabItem, FrameworkElement.ToolTipProperty);
            // After the bindings are cleared, Visibility falls back to WPF's default Visible. A
            // read-only tab page therefore stays visible whatever its IsVisible setting, and only
            // editable pages follow it.
            BindingOperations.ClearBinding(tabItem, UIElement.VisibilityProperty);
            if (!isReadOnly)
            {
                BindingHelper.SetBinding(tabItem, UIElement.VisibilityProperty, "Properties[IsVisible].Value", BindingMode.OneWay, source: designerTabPage, converter: BoolToVisibilityConverter.Instance);
            }

            // IsTabWithContent is read once, as the inverse of AllChildrenValuesAreEmptyOrDefault;
            // later value changes do not update it.
            BindingHelper.SetBinding(tabItem, ExtendedTabItem.IsTabWithContentProperty, nameof(FormControlTabPageViewModel.AllChildrenValuesAreEmptyOrDefault), BindingMode.OneTime, source: designerTabPage, converter: BoolToReversedBoolConverter.Instance);

            // The tooltip goes on the header grid named "TabHeader", which exists only after the
            // template is applied on load. It shows even while the tab is disabled, and if that
            // grid is not found, no tooltip is set.
            tabItem.Loaded += (sender, e) =>
            {
                Grid headerPartContainerGrid = UiCore.UiHelper.FindVisualChildByName<Grid>(tabItem, "TabHeader");
                if (headerPartContainerGrid == null) return;

                BindingHelper.SetBinding(headerPartContainerGrid, FrameworkElement.ToolTipProperty, "Properties[ToolTip].Value", BindingMode.OneWay, source: designerTabPage);
                ToolTipService.SetShowOnDisabled(headerPartContainerGrid, true);
            };

            return tabItem;
        }

        public static FrameworkElement CreateDateTimeBox(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlDateTimeBoxViewModel designerDateTimeBox, bool isReadOnly)
        {
            // Spin buttons appear on mouse-over. The value must be a DateTime within the cached
            // date range, and it may be empty only when the control is not mandatory.
            XamDateTimeEditor wpfDateTimeBox = new XamDateTimeEditor
                {
                    DataContext = designerDateTimeBox,
                    SpinButtonDisplayMode = SpinButtonDisplayMode.MouseOver,
                    AutoFillDate = AutoFillDate.MonthAndYear,
                    ValueConstraint = new ValueConstraint
                        {
                            ValidateAsType = ValidateAsType.DateTime,
                            MinInclusive = MinDateConstant,
                            MaxInclusive = MaxDateConstant,
                            Nullable = !designerDateTimeBox.IsMandatory
                        }
                };
            // The editor value is combined with the property's IsUtc flag by a converter. The
            // value part writes back only when the form is editable.
            BindingHelper.SetMultiBinding(wpfDateTimeBox, ValueEditor.ValueProperty, 
                                          isReadOnly ? BindingMode.OneWay : BindingMode.TwoWay, 
                                          XamDateTimeEditorValueConverter.Instance,
                                          null,
                                          BindingHelper.CreateBinding("Properties[Value].Value", isReadOnly ? BindingMode.OneWay : BindingMode.TwoWay, validatesOnDataErrors: true), 
                                          BindingHelper.CreateBinding("Properties[Value].Property.IsUtc", BindingMode.OneWay));
            BindingHelper.SetIsReadOnlyBinding(designerDateTimeBox, wpfDateTimeBox, ValueEditor.IsReadOnlyProperty, "Value");
            // The style comes from the Type property; mandatory controls pass "Validation" as the
            // converter parameter.
            BindingHelper.SetOneWayBinding(wpfDateTimeBox, FrameworkElement.StyleProperty, "Properties[Type].Value", FormControlDateTimeBoxTypeToStyleConverter.Instance, designerDateTimeBox.IsMandatory ? "Validation" : null);
            // A control's own limits only ever narrow the global range. A MinValue later than
            // MinDateConstant replaces the lower bound; an earlier one is ignored. MaxValue works
            // the same way in the other direction.
            if (designerDateTimeBox.MinValue != null && MinDateConstant < designerDateTimeBox.MinValue)
            {
                wpfDateTimeBox.ValueConstraint.MinInclusive = designerDateTimeBox.MinValue;
            }
            if (designerDateTimeBox.MaxValue != null && designerDateTimeBox.MaxValue < MaxDateConstant)
            {
                wpfDateTimeBox.ValueConstraint.MaxInclusive = designerDateTimeBox.MaxValue;
            }
            // The watermark's right padding of 110 keeps it clear of the editor's right-hand part.
            return CreateLabeledControlWithCustomWatermark(parentGrid, out addedToParentGrid, formWindowModel, designerDateTimeBox, wpfDateTimeBox, isReadOnly, "Value",
                                                  new Thickness(8, 0, 110, 0),
                                                  VerticalAlignment.Center, HorizontalAlignment.Left);
        }

        public static FrameworkElement CreateImage(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlImageViewModel designerImage, bool isReadOnly)
        {
            // The border's brush is bound to ShowBorder below, so the gray set here applies only
            // until that binding resolves.
            Border wpfBorder = new Border
                                   {
                                       DataContext = designerImage, 
                                       BorderThickness = new Thickness(1),
                                       BorderBrush = Brushes.Gray,
                                       Background = Brushes.Transparent
                                   };
            Grid wpfControlGrid = CreateLabeledControlWithCustomWatermark(parentGrid, out addedToParentGrid, formWindowModel, designerImage, wpfBorder, isReadOnly, "Data",
                                                  new Thickness(3, 0, 3, 3), VerticalAlignment.Bottom, HorizontalAlignment.Left);
            BindingHelper.SetBinding(wpfBorder, Border.BorderBrushProperty, "Properties[ShowBorder].Value", BindingMode.OneWay, converter: ShowBorderToBorderBrushConverter.Instance);
            Grid wpfImageGrid = new Grid { DataContext = designerImage };
            wpfBorder.Child = wpfImageGrid;

            // wpfContentControlImageIcon contains the default image icon:
            ContentControl wpfContentControlImageIcon = new ContentControl
            {
                DataContext = designerImage,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Margin = new Thickness(14),
                ContentTemplate = FormControlImageIconTemplate,
            };
            // The default icon and the image below use opposite null-to-visibility converters on
            // the same Data value. With no data only the icon shows; with data only the image
            // shows. Both share one grid cell.
            BindingHelper.SetBinding(wpfContentControlImageIcon, FrameworkElement.VisibilityProperty, "Properties[Data].Value", BindingMode.OneWay, converter: NullToVisibilityReversedConverter.Instance);
            wpfImageGrid.Children.Add(wpfContentControlImageIcon);

            // wpfImage contains the user defined image:
            Image wpfImage = new Image
                                 {
                                     DataContext = designerImage,
                                     Stretch = Stretch.Uniform,
                                     StretchDirection = StretchDirection.DownOnly,
                                     HorizontalAlignment = HorizontalAlignment.Left,
                                     VerticalAlignment = VerticalAlignment.Top
                                 };
            RenderOptions.SetBitmapScalingMode(wpfImage, BitmapScalingMode.HighQuality);
            RenderOptions.SetEdgeMode(wpfImage, EdgeMode.Aliased);
            BindingHelper.SetIsReadOnlyBinding(designerImage, wpfImage, UIElement.IsEnabledProperty, "Data", false, true, true);
            BindingHelper.SetBinding(wpfImage, Image.SourceProperty, "Properties[Data].Value", BindingMode.OneWay, converter: CoreComponent.CoreXaml.Converters.ByteArrayToImageConverter.Instance);
            BindingHelper.SetBinding(wpfImage, UIElement.VisibilityProperty, "Properties[Data].Value", BindingMode.OneWay, converter: NullToVisibilityConverter.Instance);
            // The ScaleImage setting then overrides the Uniform stretch set above.
            BindingHelper.SetBinding(wpfImage, Image.StretchProperty, "Properties[ScaleImage].Value", BindingMode.OneWay, converter: ScaleImageToStretchConverter.Instance);
            wpfImageGrid.Children.Add(wpfImage);

            return wpfControlGrid;
        }

        public static FrameworkElement CreateLink(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlLinkViewModel designerLink, bool isReadOnly)
        {
            // The link control is read-only through its own IsReadOnly binding, and its value is
            // two-way only when the form is editable.
            FormLink wpfLink = new FormLink
            {
                DataContext = designerLink
            };
            BindingHelper.SetIsReadOnlyBinding(designerLink, wpfLink, FormLink.IsReadOnlyProperty, "Value");
            BindingHelper.SetBinding(wpfLink, FormLink.LinkProperty,
                                     "Properties[Value].Value",
                                     isReadOnly ? BindingMode.OneWay : BindingMode.TwoWay, converter: null, converterParameter: null);
            // Same seven-value watermark scheme as the text box, driven by the "Value" property.
            BindingHelper.SetMultiBinding(wpfLink, FormLink.WatermarkProperty, FormDesignerBoundPropertyKeyToStringConverter.Instance, null,
                BindingHelper.CreateBinding("IsDesignerContext", BindingMode.OneTime, designerLink),
                designerLink.IsDesignerContext ? BindingHelper.CreateBinding("TopMostViewModel.PropertiesPane.AvailableProperties", BindingMode.OneWay, designerLink) : BindingHelper.CreateBinding("", BindingMode.OneWay),
                BindingHelper.CreateBinding("TopMostViewModel.IsCreateWithFormContext", BindingMode.OneTime, designerLink),
                designerLink.IsDesignerContext ? BindingHelper.CreateBinding("TopMostViewModel.FormDesignerSettings.ShowTechnicalPropertyNames", BindingMode.OneWay, designerLink) : BindingHelper.CreateBinding("", BindingMode.OneWay, false),
                BindingHelper.CreateBinding("Properties[Value].Value", BindingMode.OneWay, designerLink),
                BindingHelper.CreateBinding("Properties[Value].BoundPropertyKey", BindingMode.OneWay, designerLink),
                BindingHelper.CreateBinding("Properties[Value].PropertySource", BindingMode.OneWay, designerLink));
            return CreateLabeledControlWithCustomWatermark(parentGrid, out addedToParentGrid, formWindowModel, designerLink, wpfLink, isReadOnly, "Value",
                                                           new Thickness(8, 0, 8, 0),
                                                           VerticalAlignment.Center, HorizontalAlignment.Left);
        }

        public static FrameworkElement CreateSeparator(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlSeparatorViewModel designerSeparator, bool isReadOnly)
        {
            // Computed once at creation, so the dialog check does not follow later changes of the
            // top-level view model.
            bool isDialog = designerSeparator.TopMostViewModel is FormDialogModel;
            Rectangle wpfRectangle = new Rectangle {DataContext = designerSeparator, Stroke = TextBoxBorderBrush };
            addedToParentGrid = false;
            if (parentGrid != null)
            {
                parentGrid.Children.Add(wpfRectangle);
                addedToParentGrid = true;
            }
            BindingHelper.SetGridColumnAndRowBindings(designerSeparator, wpfRectangle);
            // Width, height and both alignments are each derived from the parent view model. The
            // converter parameter names the target property, so one converter serves all four
            // bindings.
            BindingHelper.SetBinding(wpfRectangle, FrameworkElement.WidthProperty, "ParentViewModel", BindingMode.OneWay, source: designerSeparator, converter: OrientationKindConverter.Instance, converterParameter: "Width");
            BindingHelper.SetBinding(wpfRectangle, FrameworkElement.HeightProperty, "ParentViewModel", BindingMode.OneWay, source: designerSeparator, converter: OrientationKindConverter.Instance, converterParameter: "Height");
            BindingHelper.SetBinding(wpfRectangle, FrameworkElement.VerticalAlignmentProperty, "ParentViewModel", BindingMode.OneWay, source: designerSeparator, converter: OrientationKindConverter.Instance, converterParameter: "VerticalAlignment");
            BindingHelper.SetBinding(wpfRectangle, FrameworkElement.HorizontalAlignmentProperty, "ParentViewModel", BindingMode.OneWay, source: designerSeparator, converter: OrientationKindConverter.Instance, converterParameter: "HorizontalAlignment");
            // Only in form dialogs does IsVisible collapse the separator, with "Hidden" as the
            // converter parameter. Opacity follows IsVisible in every context.
            if (isDialog)
            {
                BindingHelper.SetBinding(wpfRectangle, UIElement.VisibilityProperty, "Properties[IsVisible].Value", BindingMode.OneWay, source: designerSeparator, converter: BoolToVisibilityConverter.Instance, converterParameter: "Hidden");
            }
            BindingHelper.SetBinding(wpfRectangle, UIElement.OpacityProperty, "Properties[IsVisible].Value", BindingMode.OneWay, source: designerSeparator, converter: BoolToOpacityConverter.Instance);
            return wpfRectangle;
        }

        public static FrameworkElement CreateState(
            Grid parentGrid, out bool addedToParentGrid, FormControlStateViewModel designerState, bool isReadOnly)
        {
            // The state control's look comes entirely from the cached state template.
            ContentControl wpfState = new ContentControl { DataContext = designerState, ContentTemplate = StateControlTemplate };
            addedToParentGrid = false;
            if (parentGrid != null)
            {
                parentGrid.Children.Add(wpfState);
                addedToParentGrid = true;
            }
            BindingHelper.SetBinding(wpfState, ContentControl.ContentProperty, null, BindingMode.OneWay);
            BindingHelper.SetGridColumnAndRowBindings(designerState, wpfState);
            BindingHelper.SetBasicControlBindings(designerState, wpfState);
            return wpfState;
        }

        public static FrameworkElement CreatePlaceholder(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlPlaceholderViewModel designerPlaceholder, bool isReadOnly)
        {
            // Placeholders have no dedicated look and are rendered as the standard placeholder
            // box.
            return CreateDummy(parentGrid, out addedToParentGrid, formWindowModel, designerPlaceholder);
        }

        public static FrameworkElement CreateVariations(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlVariationsViewModel designerVariations, bool isReadOnly)
        {
            // The variations control takes its look from the cached style, with a minimum height
            // of 55. Its main property is "SourceType", and the watermark uses zero padding.
            ContentControl wpfVariationsContentControl = new ContentControl { DataContext = designerVariations, Style = FormControlVariationsContentStyle };
            RestrictedDesiredSizeDecorator wpfRestrictedDesiredSizeDecorator = new RestrictedDesiredSizeDecorator
                                                                                   {
                                                                                       DataContext = designerVariations, 
                                                                                       Child = wpfVariationsContentControl, 
                                                                                       MinHeight = 55 
                                                                                   };
            return CreateLabeledControlWithCustomWatermark(parentGrid, out addedToParentGrid, formWindowModel, designerVariations, wpfRestrictedDesiredSizeDecorator, isReadOnly, "SourceType",
                new Thickness(),
                VerticalAlignment.Center,
                HorizontalAlignment.Center);
        }

        public static FrameworkElement CreateHistory(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlHistoryViewModel designerHistory, bool isReadOnly)
        {
            ContentControl wpfHistoryContentControl = new ContentControl { DataContext = designerHistory, Style = FormControlHistoryContentStyle};
            RestrictedDesiredSizeDecorator wpfRestrictedDesiredSizeDecorator = new RestrictedDesiredSizeDecorator
                                                                                   {
                                                                                       DataContext = designerHistory,
                                                                                       Child = wpfHistoryContentControl,
                                                                                       MinHeight = 55
                                                                                   };
            // With a null main property, CreateLabeledControlWithCustomWatermark goes straight to
            // CreateLabeledControl, so history controls never get a watermark and the padding
            // argument has no effect.
            return CreateLabeledControlWithCustomWatermark(parentGrid, out addedToParentGrid, formWindowModel, designerHistory, wpfRestrictedDesiredSizeDecorator, isReadOnly, null,
                new Thickness(0, 22, 0, 0),
                VerticalAlignment.Center,
                HorizontalAlignment.Center);
        }

        public static FrameworkElement CreateTestSteps(Grid parentGrid, 
            out bool addedToParentGrid, ViewModel formWindowModel, FormControlTestStepsViewModel designerTestSteps, bool isReadOnly)
        {
            // Without the test-steps template there is nothing to render, so a placeholder box is
            // built instead.
            if (TestCaseStepsControlTemplate == null)
            {
                return CreateDummy(parentGrid, out addedToParentGrid, formWindowModel, designerTestSteps);
            }

            // The content is the extension's parent view model, which is null when the control has
            // no test-steps extension.
            ViewModel testStepsDataExtension = designerTestSteps.TestStepsDataExtension?.DummyDataExtensionParent;
            ContentControl wpfTestStepsContentControl = new ContentControl
            {
                DataContext = testStepsDataExtension,
                Content = testStepsDataExtension,
                ContentTemplate = TestCaseStepsControlTemplate,
            };
            RestrictedDesiredSizeDecorator wpfRestrictedDesiredSizeDecorator = new RestrictedDesiredSizeDecorator
            {
                DataContext = designerTestSteps,
                Child = wpfTestStepsContentControl,
                MinHeight = 55
            };
            var wpfControlGrid = CreateLabeledControlWithCustomWatermark(parentGrid, out addedToParentGrid, formWindowModel, designerTestSteps, wpfRestrictedDesiredSizeDecorator, isReadOnly, null,
                new Thickness(0, 22, 0, 0),
                VerticalAlignment.Center,
                HorizontalAlignment.Center);
            // Outside the designer, a control without test-step data is built but disabled as a
            // whole. Designer controls stay enabled so they can still be edited.
            if (testStepsDataExtension == null && !designerTestSteps.IsDesignerContext)
            {
                wpfControlGrid.IsEnabled = false;
            }
            return wpfControlGrid;
        }

        /// <summary>
        /// Wraps a control in a one-pixel transparent border whose colour follows ShowBorder. It
        /// places the border in the parent grid and applies the basic bindings under the given main
        /// property.
        /// </summary>
        public static Border CreateBorderedControl(Grid parentGrid, out bool addedToParentGrid, FormControlViewModel designerControl, FrameworkElement wpfControl, string mainPropertyName = null)
        {
            Border wpfBorder = new Border {
                                              DataContext = designerControl, 
                                              BorderThickness = new Thickness(1), 
                                              Background = Brushes.Transparent, 
                                              Child = wpfControl 
                                          };
            addedToParentGrid = false;
            if (parentGrid != null)
            {
                parentGrid.Children.Add(wpfBorder);
                addedToParentGrid = true;
            }
            BindingHelper.SetBinding(wpfBorder, Border.BorderBrushProperty, "Properties[ShowBorder].Value", BindingMode.OneWay, source: designerControl, converter: ShowBorderToBorderBrushConverter.Instance);
            BindingHelper.SetGridColumnAndRowBindings(designerControl, wpfBorder);
            BindingHelper.SetBasicControlBindings(designerControl, wpfBorder, mainPropertyName);
            return wpfBorder;
        }

        /// <summary>
        /// In the designer, and only when a main property is named, this lays a watermark TextBlock
        /// over the control. Otherwise it behaves exactly like CreateLabeledControl. Padding and
        /// alignments position the watermark relative to the control.
        /// </summary>
        public static Grid CreateLabeledControlWithCustomWatermark(
            Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlLabeledViewModel designerControlLabeled, FrameworkElement wpfControl, bool isReadOnly,
            string mainPropertyName = null,
            Thickness padding = new Thickness(), 
            VerticalAlignment verticalAlignment = VerticalAlignment.Center, 
            HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left)
        {
            if (!designerControlLabeled.IsDesignerContext || string.IsNullOrEmpty(mainPropertyName))
            {
                return CreateLabeledControl(parentGrid, out addedToParentGrid, formWindowModel, designerControlLabeled, wpfControl, isReadOnly, mainPropertyName);
            }
            // The inner panel takes the control's cell in the labeled grid, so the control and its
            // watermark can overlap inside it.
            Grid wpfPanel = new Grid
                            {
                                DataContext = designerControlLabeled,
                                Width = double.NaN,
                                Height = double.NaN,
                                Background = Brushes.Transparent
                            };
            Grid wpfControlGrid = CreateLabeledControl(parentGrid, out addedToParentGrid, formWindowModel, designerControlLabeled, wpfPanel, isReadOnly, mainPropertyName);

            // The control is added before the watermark, so the watermark draws on top. Because it
            // is not hit-testable, clicks still reach the control underneath.
            wpfPanel.Children.Add(wpfControl);
            TextBlock wpfTextBlock = new TextBlock
            {
                DataContext = designerControlLabeled,
                Style = TextBlockWatermarkStyle,
                Padding = padding,
                IsHitTestVisible = false,
                Focusable = false,
                TextTrimming = TextTrimming.CharacterEllipsis,
                TextWrapping = TextWrapping.NoWrap,
                HorizontalAlignment = horizontalAlignment,
                VerticalAlignment = verticalAlignment
            };
            // The converter gets eight values: the same seven-value scheme as the text box, plus
            // the property's ContextIsSource flag, all for the named main property.
            BindingHelper.SetMultiBinding(
                wpfTextBlock, 
                TextBlock.TextProperty,
                FormDesignerBoundPropertyKeyToStringConverter.Instance, null,
                BindingHelper.CreateBinding("IsDesignerContext", BindingMode.OneTime, designerControlLabeled),
                designerControlLabeled.IsDesignerContext ? BindingHelper.CreateBinding("TopMostViewModel.PropertiesPane.AvailableProperties", BindingMode.OneWay, designerControlLabeled) : BindingHelper.CreateBinding("", BindingMode.OneWay), 
                BindingHelper.CreateBinding("TopMostViewModel.IsCreateWithFormContext", BindingMode.OneTime, designerControlLabeled), 
                designerControlLabeled.IsDesignerContext ? BindingHelper.CreateBinding("TopMostViewModel.FormDesignerSettings.ShowTechnicalPropertyNames", BindingMode.OneWay, designerControlLabeled) : BindingHelper.CreateBinding("", BindingMode.OneWay, false), 
                BindingHelper.CreateBinding($"Properties[{mainPropertyName}].Value", BindingMode.OneWay, designerControlLabeled), 
                BindingHelper.CreateBinding($"Properties[{mainPropertyName}].BoundPropertyKey", BindingMode.OneWay, designerControlLabeled), 
                BindingHelper.CreateBinding($"Properties[{mainPropertyName}].PropertySource", BindingMode.OneWay, designerControlLabeled),
                BindingHelper.CreateBinding($"Properties[{mainPropertyName}].ContextIsSource", BindingMode.OneWay, designerControlLabeled));
            // The inner panel has no row or column definitions, so cell 0,0 is its only cell and
            // the watermark covers the control.
            Grid.SetColumn(wpfTextBlock, 0);
            Grid.SetRow(wpfTextBlock, 0);
            wpfPanel.Children.Add(wpfTextBlock);
            return wpfControlGrid;
        }

        /// <summary>
        /// Builds the labeled grid that most creators return. Columns are left label, optional
        /// filter combo, control (star-sized) and right label; rows are top label, control
        /// (star-sized) and bottom label. The control sits in row 1, in column 1 or 2 depending on
        /// the filter.
        /// </summary>
        public static Grid CreateLabeledControl(Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel, FormControlLabeledViewModel designerControlLabeled, FrameworkElement wpfControl, bool isReadOnly, string mainPropertyName = null)
        {
            Grid wpfPanel = new Grid
                                {
                                    DataContext = designerControlLabeled, 
                                    Width = double.NaN,
                                    Height = double.NaN,
                                    Background = Brushes.Transparent 
                                };
            addedToParentGrid = false;
            if (parentGrid != null)
            {
                parentGrid.Children.Add(wpfPanel);
                addedToParentGrid = true;
            }
            // The filter combo appears only when editing a query filter and a main property is
            // named. Example: EditQueryFilter with "Text" gives four columns; any other usage, or
            // a null name, gives three.
            bool hasFilterCondition = GetFormUsageKind(formWindowModel) == FormUsageKind.EditQueryFilter && !string.IsNullOrWhiteSpace(mainPropertyName);
            // fill wpfPanel Columns and Rows
            wpfPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            // Both side-label columns join shared size groups. Labels of controls inside a
            // shared-size scope then line up to a common width.
            SetSharedSizeGroupBinding(designerControlLabeled, wpfPanel.ColumnDefinitions.First(), LabelLocationKind.Left);
            wpfPanel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            if (hasFilterCondition)
            {
                // add second column for filter condition
                wpfPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                // set shared size group for label 'Filter'
                wpfPanel.ColumnDefinitions.Last().SetValue(DefinitionBase.SharedSizeGroupProperty, "FilterConditionTypeSharedSizeGroup");
            }
            wpfPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            wpfPanel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            wpfPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            SetSharedSizeGroupBinding(designerControlLabeled, wpfPanel.ColumnDefinitions.Last(), LabelLocationKind.Right);
            wpfPanel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            // create Labels for usage in grid
            AddLabelToGrid(designerControlLabeled.IsDesignerContext, designerControlLabeled.GetOrCreateLabel(LabelLocationKind.Top), wpfPanel, 0, 1);
            AddLabelToGrid(designerControlLabeled.IsDesignerContext, designerControlLabeled.GetOrCreateLabel(LabelLocationKind.Bottom), wpfPanel, 2, 1);
            AddLabelToGrid(designerControlLabeled.IsDesignerContext, designerControlLabeled.GetOrCreateLabel(LabelLocationKind.Left), wpfPanel, 1, 0);
            AddLabelToGrid(designerControlLabeled.IsDesignerContext, designerControlLabeled.GetOrCreateLabel(LabelLocationKind.Right), wpfPanel, 1, hasFilterCondition ? 3 : 2);

            if (hasFilterCondition)
            {
                FrameworkElement wpfFilterCondition = CreateFilterConditionControl(designerControlLabeled, mainPropertyName, isReadOnly);
                // The 7-pixel right margin separates the filter combo from the control beside it.
                wpfFilterCondition.Margin = new Thickness(0, 0, 7, 0);
                wpfPanel.Children.Add(wpfFilterCondition);
                Grid.SetRow(wpfFilterCondition, 1);
                Grid.SetColumn(wpfFilterCondition, 1);
            }

            wpfPanel.Children.Add(wpfControl);
            Grid.SetRow(wpfControl, 1);
            Grid.SetColumn(wpfControl, hasFilterCondition ? 2 : 1);
            BindingHelper.SetGridColumnAndRowBindings(designerControlLabeled, wpfPanel);
            // The basic bindings go on the whole labeled grid, so labels and control share them.
            BindingHelper.SetBasicControlBindings(designerControlLabeled, wpfPanel, mainPropertyName, false);
            BindingHelper.SetSizeControlBindings(designerControlLabeled, wpfControl, wpfPanel);
            return wpfPanel;
        }

        private static FrameworkElement CreateFilterConditionControl(FormControlViewModel relatedDesignerControl, string mainPropertyName, bool isReadOnly)
        {
            // Combo for choosing the filter condition type, at least 112 wide, showing localized
            // enum names and storing their keys.
            ImprovedComboBox wpfComboBox = new ImprovedComboBox
                                     {
                                         DataContext = relatedDesignerControl,
                                         IsTextSearchEnabled = true,
                                         DisplayMemberPath = "Value",
                                         SelectedValuePath = "Key",
                                         MinWidth = 112
                                     };
            BindingHelper.SetIsReadOnlyBinding(relatedDesignerControl, wpfComboBox, UIElement.IsEnabledProperty, mainPropertyName, false, true, true);
            // Both the choices and the chosen condition live on the main property's entry. The
            // choice writes back only when the form is editable.
            BindingHelper.SetBinding(wpfComboBox, ItemsControl.ItemsSourceProperty, $"Properties[{mainPropertyName}].AvailableFilterConditionTypes", BindingMode.OneWay, source: relatedDesignerControl, converter: EnumListToLocalizedEnumListConverter.Instance);
            BindingHelper.SetBinding(wpfComboBox, Selector.SelectedValueProperty, $"Properties[{mainPropertyName}].FilterConditionType",
                                     isReadOnly ? BindingMode.OneWay : BindingMode.TwoWay, 
                                     source: relatedDesignerControl);
            return wpfComboBox;
        }

        /// <summary>
        /// Adds one label at the given cell. Outside the designer, a label whose Visibility setting
        /// is anything other than Visible is not created at all. In the designer, every label is
        /// created and its visibility is left to the binding below.
        /// </summary>
        private static void AddLabelToGrid(bool isDesignerContext, FormControlLabelViewModel labelViewModel, Grid grid, int row, int col)
        {
            if (!isDesignerContext)
            {
                object visibilityKindValue = labelViewModel.Properties["Visibility"].Value;
                if (visibilityKindValue != null &&
                    visibilityKindValue is VisibilityKind visibilityKind &&
                    visibilityKind != VisibilityKind.Visible)
                {
                    return;
                }
            }
            Label wpfLabel = new Label
                                 {
                                     DataContext = labelViewModel, 
                                     Focusable = false,
                                     VerticalAlignment = VerticalAlignment.Center,
                                 };
            // The margins give a 7-pixel gap between a label and the control on the side facing
            // it. Any location other than the four known ones throws.
            switch (labelViewModel.Location)
            {
                case LabelLocationKind.Top:
                    wpfLabel.Margin = new Thickness(0, 0, -7, 7);
                    break;
                case LabelLocationKind.Bottom:
                    wpfLabel.Margin = new Thickness(0, 7, -7, 0);
                    break;
                case LabelLocationKind.Left:
                    wpfLabel.Margin = new Thickness(0, 0, 0, 0);
                    break;
                case LabelLocationKind.Right:
                    wpfLabel.Margin = new Thickness(7, 0, -7, 0);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            wpfLabel.SetValue(Grid.RowProperty, row);
            wpfLabel.SetValue(Grid.ColumnProperty, col);
            // Caption, visibility, alignments, bold and italic all follow the label view model
            // one-way through converters.
            BindingHelper.SetBinding(wpfLabel, ContentControl.ContentProperty, "Properties[Caption].Value", BindingMode.OneWay, source: labelViewModel, converter: FormDialogStringConverter.Instance);
            BindingHelper.SetBinding(wpfLabel, UIElement.VisibilityProperty, "Properties[Visibility].Value", BindingMode.OneWay, source: labelViewModel, converter: VisibilityKindConverter.Instance);
            BindingHelper.SetBinding(wpfLabel, FrameworkElement.HorizontalAlignmentProperty, "Properties[TextAlignment].Value", BindingMode.OneWay, source: labelViewModel, converter: LabelTextAlignmentKindConverter.Instance);
            BindingHelper.SetBinding(wpfLabel, FrameworkElement.VerticalAlignmentProperty, "Properties[TextVerticalAlignment].Value", BindingMode.OneWay, source: labelViewModel, converter: LabelTextVerticalAlignmentKindConverter.Instance);
            BindingHelper.SetBinding(wpfLabel, Label.FontWeightProperty, "Properties[Bold].Value", BindingMode.OneWay, source: labelViewModel, converter: BoolToFontWeightConverter.Instance);
            BindingHelper.SetBinding(wpfLabel, Label.FontStyleProperty, "Properties[Italic].Value", BindingMode.OneWay, source: labelViewModel, converter: BoolToFontStyleConverter.Instance);
            grid.Children.Add(wpfLabel);
        }

        /// <summary>
        /// Only the left and right label columns can share widths; top and bottom throw
        /// InvalidOperationException.
        /// </summary>
        private static void SetSharedSizeGroupBinding(FormControlLabeledViewModel designerControlLabeled, DefinitionBase definition, LabelLocationKind labelLocation)
        {
            if (labelLocation != LabelLocationKind.Left && labelLocation != LabelLocationKind.Right)
            {
                throw new InvalidOperationException("SharedSizeGroup is supported for left- and right-side labels only.");
            }
            // The group name comes from the view model property named after the side, for example
            // "LeftLabelSharedSizeGroup", combined with that label's visibility. The side is
            // passed as the converter parameter.
            BindingHelper.SetMultiBinding(definition, DefinitionBase.SharedSizeGroupProperty, LabelLocationKindToSharedSizeGroupConverter.Instance, labelLocation, 
                BindingHelper.CreateBinding($"{labelLocation}LabelSharedSizeGroup", BindingMode.OneWay, designerControlLabeled), 
                BindingHelper.CreateBinding("Properties[Visibility].Value", BindingMode.OneWay, designerControlLabeled.GetOrCreateLabel(labelLocation)));
        }
    }
}
