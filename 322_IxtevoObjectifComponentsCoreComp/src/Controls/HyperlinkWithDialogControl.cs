/*
 * An abstract hyperlink that opens a modal dialog when clicked and shows formatted text inline. On
 * click it builds a child data context from its own DataContext, places the dialog at the link's
 * first character on screen, and, if the dialog returns true, hands the child and parent contexts
 * back to the subclass to save. Its text comes from InlineText: coercion first swaps a value equal
 * to NoValueText for NoValueSelectedText, then the change callback rebuilds Inlines as prefix,
 * text and suffix. When DataContext becomes null and HideOnEmptyDataContext is set, the inlines
 * are cleared.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Controls
{
    public abstract class HyperlinkWithDialogControl : Hyperlink
    {
        /// <summary>
        /// Passed to the dialog host on every click as the template that renders the child context.
        /// </summary>
        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register(
                nameof(ContentTemplate),
                typeof(DataTemplate),
                typeof(HyperlinkWithDialogControl),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Defaults to false, so text is shown even with a null DataContext unless this is turned
        /// on.
        /// </summary>
        public static readonly DependencyProperty HideOnEmptyDataContextProperty =
            DependencyProperty.Register(
                nameof(HideOnEmptyDataContext),
                typeof(bool),
                typeof(HyperlinkWithDialogControl),
                new FrameworkPropertyMetadata(default(bool)));

        public static readonly DependencyProperty IsMultiSelectProperty =
            DependencyProperty.Register(
                nameof(IsMultiSelect),
                typeof(bool),
                typeof(HyperlinkWithDialogControl),
                new FrameworkPropertyMetadata(default(bool)));

        /// <summary>
        /// Fallback text, default "…"; used by the InlineText setter, by coercion and by
        /// UpdateInlineText when the text is null.
        /// </summary>
        public static readonly DependencyProperty NoValueSelectedTextProperty =
            DependencyProperty.Register(
                nameof(NoValueSelectedText),
                typeof(string),
                typeof(HyperlinkWithDialogControl),
                new FrameworkPropertyMetadata("…"));

        public static readonly DependencyProperty TextSuffixProperty =
            DependencyProperty.Register(
                nameof(TextSuffix),
                typeof(string),
                typeof(HyperlinkWithDialogControl),
                new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty TextPrefixProperty =
            DependencyProperty.Register(
                nameof(TextPrefix),
                typeof(string),
                typeof(HyperlinkWithDialogControl),
                new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// Both dialog size limits default to 100.
        /// </summary>
        public static readonly DependencyProperty DialogMaxHeightProperty =
            DependencyProperty.Register(
                nameof(DialogMaxHeight),
                typeof(double),
                typeof(HyperlinkWithDialogControl),
                new FrameworkPropertyMetadata(100d));

        public static readonly DependencyProperty DialogMaxWidthProperty =
            DependencyProperty.Register(
                nameof(DialogMaxWidth),
                typeof(double),
                typeof(HyperlinkWithDialogControl),
                new FrameworkPropertyMetadata(100d));

        /// <summary>
        /// An attached property of type object that any DependencyObject can carry; its default is
        /// a null ControlTemplate.
        /// </summary>
        public static readonly DependencyProperty HyperlinkDialogContentProperty =
            DependencyProperty.RegisterAttached
            (
               "HyperlinkDialogContent",
               typeof(object),
               typeof(HyperlinkWithDialogControl),
               new FrameworkPropertyMetadata(default(ControlTemplate))
            );

        /// <summary>
        /// Registered with both a change callback and a coercion callback; WPF coerces first, so
        /// OnInlineTextChanged always sees the already-coerced value.
        /// </summary>
        public static readonly DependencyProperty InlineTextProperty =
            DependencyProperty.Register(
                nameof(InlineText),
                typeof(string),
                typeof(HyperlinkWithDialogControl),
                new FrameworkPropertyMetadata("…", OnInlineTextChanged, CoerceDefaultInlineText));

        public static readonly DependencyProperty NoValueTextProperty =
            DependencyProperty.Register(
                nameof(NoValueText),
                typeof(string),
                typeof(HyperlinkWithDialogControl),
                new FrameworkPropertyMetadata(string.Empty));

        public double DialogMaxWidth
        {
            get => (double)GetValue(DialogMaxWidthProperty);
            set => SetValue(DialogMaxWidthProperty, value);
        }

        public double DialogMaxHeight
        {
            get => (double)GetValue(DialogMaxHeightProperty);
            set => SetValue(DialogMaxHeightProperty, value);
        }

        /// <summary>
        ///     Text body of the hyperlink control.
        /// </summary>
        public string InlineText
        {
            get => (string)GetValue(InlineTextProperty);
            // Null or empty input becomes NoValueSelectedText here, but bindings and XAML call
            // SetValue directly and skip this wrapper, which is why CoerceDefaultInlineText
            // handles the NoValueText case separately.
            set => SetValue(InlineTextProperty, !string.IsNullOrEmpty(value) ? value : GetValue(NoValueSelectedTextProperty));
        }

        /// <summary>
        ///     Hides the text when the data context is null.
        /// </summary>
        public bool HideOnEmptyDataContext
        {
            get => (bool)GetValue(HideOnEmptyDataContextProperty);
            set => SetValue(HideOnEmptyDataContextProperty, value);
        }

        /// <summary>
        ///     In case objects are selected, this string won't be shown.
        /// </summary>
        public string NoValueSelectedText
        {
            get => (string)GetValue(NoValueSelectedTextProperty);
            set => SetValue(NoValueSelectedTextProperty, value);
        }

        /// <summary>
        ///     Text shown before the InlineText value.
        /// </summary>
        public string TextPrefix
        {
            get => (string)GetValue(TextPrefixProperty);
            set => SetValue(TextPrefixProperty, value);
        }

        /// <summary>
        ///     Text shown after the InlineText value.
        /// </summary>
        public string TextSuffix
        {
            get => (string)GetValue(TextSuffixProperty);
            set => SetValue(TextSuffixProperty, value);
        }

        public DataTemplate ContentTemplate
        {
            get => (DataTemplate)GetValue(ContentTemplateProperty);
            set => SetValue(ContentTemplateProperty, value);
        }

        public string NoValueText
        {
            get => (string)GetValue(NoValueTextProperty);
            set => SetValue(NoValueTextProperty, value);
        }

        /// <summary>
        ///     Flag dictating if multi-select is allowed.
        /// </summary>
        public bool IsMultiSelect
        {
            get => (bool)GetValue(IsMultiSelectProperty);
            set => SetValue(IsMultiSelectProperty, value);
        }

        public HyperlinkWithDialogControl()
        {
            // The handlers are attached per instance and are not removed anywhere in this class.
            Click += DialogHyperlinkClick;
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        ///     Replaces a value equal to NoValueText with NoValueSelectedText.
        /// </summary>
        /// <param name="d">This DependencyObject.</param>
        /// <param name="basevalue">Value that was going to be set to InlineText property.</param>
        private static object CoerceDefaultInlineText(DependencyObject d, object basevalue)
        {
            // Both sides are typed string, so this is value equality. Example: with NoValueText at
            // its default empty string, a binding that supplies "" is coerced to "…"; a null value
            // matches only if NoValueText is also null.
            if (basevalue as string == d.GetValue(NoValueTextProperty) as string)
            {
                return d.GetValue(NoValueSelectedTextProperty);
            }

            return basevalue;
        }

        /// <summary>
        /// Called on each click with the current DataContext, so every dialog gets a new child
        /// context.
        /// </summary>
        protected abstract object CreateChildContext(object parentContext);

        /// <summary>
        /// Called only after the dialog is confirmed with true, and receives the same child
        /// instance the dialog edited.
        /// </summary>
        protected abstract void SaveChildContext(object childContext, object parentContext);

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the null case is handled here; a new non-null context does not rebuild the
            // text, which waits for the next InlineText change.
            if (e.NewValue == null &&
                HideOnEmptyDataContext == true)
            {
                // Because DataContext is already null and hiding is on, UpdateInlineText clears
                // the inlines and adds nothing.
                UpdateInlineText(this, null);
            }
        }

        private void DialogHyperlinkClick(object sender, RoutedEventArgs e)
        {
            // Create the window that is going to encapsulate our user control, for a more seamless experience.
            var hyperlinkWithDialogHost = new HyperlinkInputParameterDialog();
            object childContext = CreateChildContext(DataContext);
            hyperlinkWithDialogHost.DataContext = childContext;

            hyperlinkWithDialogHost.ContentTemplate = ContentTemplate;
            // The rectangle of the first character is treated as a point in the hosting element's
            // coordinates and converted to screen coordinates below, so the dialog's top-left
            // corner sits on the link.
            Rect characterRect = ContentStart.GetCharacterRect(LogicalDirection.Forward);
            FrameworkElement ancestor = FindAncestor(this);
            // If no FrameworkElement is found, the dialog keeps its own startup location.
            if (ancestor != null)
            {
                Point pos = ancestor.PointToScreen(characterRect.Location);
                hyperlinkWithDialogHost.WindowStartupLocation = WindowStartupLocation.Manual;
                hyperlinkWithDialogHost.Top = pos.Y;
                hyperlinkWithDialogHost.Left = pos.X;
            }

            // ShowDialog blocks until the window closes; a false or null result discards the child
            // context without saving.
            bool? dialogResult = hyperlinkWithDialogHost.ShowDialog();
            if (dialogResult is true)
            {
                SaveChildContext(childContext, DataContext);
            }
        }

        private static FrameworkElement FindAncestor(object element)
        {
            // Content elements such as a Hyperlink or Paragraph have no screen position of their
            // own, so the loop follows Parent until it reaches a non-content element. It returns
            // null if the chain ends in null or in an element that is not a FrameworkElement.
            while (element is FrameworkContentElement)
            {
                element = ((FrameworkContentElement)element).Parent;
            }
            return element as FrameworkElement;
        }

        /// <summary>
        /// Static get and set accessors are what let XAML use HyperlinkDialogContent as an attached
        /// property.
        /// </summary>
        public static object GetHyperlinkDialogContent(DependencyObject obj)
        {
            return obj.GetValue(HyperlinkDialogContentProperty);
        }

        public static void SetHyperlinkDialogContent(DependencyObject obj, object value)
        {
            obj.SetValue(HyperlinkDialogContentProperty, value);
        }

        private static void OnInlineTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not HyperlinkWithDialogControl hyperlinkWithDialogControl)
            {
                return;
            }

            // The values are compared as objects, so this is a reference comparison.
            if (e.NewValue != e.OldValue)
            {
                UpdateInlineText(hyperlinkWithDialogControl, (string)e.NewValue);
            }
        }

        private static void UpdateInlineText(HyperlinkWithDialogControl hyperlink, string? text)
        {
            // Clearing first keeps repeated updates from stacking several runs.
            hyperlink.Inlines.Clear();

            // Text is shown when hiding is off or a DataContext exists; otherwise the hyperlink
            // stays empty.
            if (hyperlink.HideOnEmptyDataContext == false ||
                hyperlink.DataContext != null)
            {
                var toDisplay = text ?? hyperlink.NoValueSelectedText;

                // Example: prefix "(", text "Anna", suffix ")" gives "(Anna)"; with a null text
                // and default settings the run shows "…".
                toDisplay = string.Format("{0}{1}{2}", hyperlink.TextPrefix, toDisplay, hyperlink.TextSuffix);
                var label = new Run(toDisplay);
                hyperlink.Inlines.Add(label);
            }
        }
    }
}
