/*
 * Shows a hyperlink whose text reflects a value and opens a popup for choosing it. The constructor
 * builds one Popup per hyperlink. Its Child comes lazily from the attached HyperlinkPopupContent
 * property on load or on the first click, and its DataContext is copied from the hyperlink each
 * time. A click opens the popup and scrolls a selected ListBox item into view. Mouse-up closes it
 * unless IsMultiSelect is set, Enter closes it, and closing the popup or its window raises
 * HyperlinkPopupClosedEvent. The displayed text is built, as in DialogHyperlink, from TextPrefix,
 * InlineText and TextSuffix.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using System.Windows.Documents;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Configuration
{
    public class PopupHyperlink : Hyperlink
    {
        #region Fields

        /// <summary>
        /// Created once in the constructor and reused for every opening; its Child is assigned only
        /// once.
        /// </summary>
        private Popup _popup;

        public static readonly DependencyProperty HideOnEmptyDataContextProperty =
            DependencyProperty.Register(nameof(HideOnEmptyDataContext), typeof(bool),
            typeof(PopupHyperlink), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsMultiSelectProperty =
                DependencyProperty.Register(nameof(IsMultiSelect), typeof(bool),
                typeof(PopupHyperlink), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty NoValueSelectedTextProperty =
            DependencyProperty.Register(nameof(NoValueSelectedText), typeof(string),
            typeof(PopupHyperlink), new FrameworkPropertyMetadata("…"));

        public static readonly DependencyProperty TextSuffixProperty =
            DependencyProperty.Register(nameof(TextSuffix), typeof(string),
            typeof(PopupHyperlink), new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty TextPrefixProperty =
            DependencyProperty.Register(nameof(TextPrefix), typeof(string),
            typeof(PopupHyperlink), new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty PopupMaxHeightProperty =
            DependencyProperty.Register(nameof(PopupMaxHeight), typeof(double),
            typeof(PopupHyperlink), new FrameworkPropertyMetadata(100D));

        public static readonly DependencyProperty PopupMaxWidthProperty =
            DependencyProperty.Register(nameof(PopupMaxWidth), typeof(double),
            typeof(PopupHyperlink), new FrameworkPropertyMetadata(100D));

        /// <summary>
        /// Attached so the popup content can be declared on the hyperlink in markup; read through
        /// GetHyperlinkPopupContent when the Child is first needed.
        /// </summary>
        public static readonly DependencyProperty HyperlinkPopupContentProperty =
            DependencyProperty.RegisterAttached("HyperlinkPopupContent", typeof(object), typeof(PopupHyperlink), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Direct routing: only handlers attached to this hyperlink receive it. The popup is passed
        /// as the event source.
        /// </summary>
        public static readonly RoutedEvent HyperlinkPopupClosedEvent = EventManager.RegisterRoutedEvent(
            "HyperlinkPopupClosed", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(PopupHyperlink));

        /// <summary>
        /// Same flow as in DialogHyperlink: CoerceDefaultInlineText may swap the value, then
        /// OnInlineTextChanged rebuilds the Run.
        /// </summary>
        public static readonly DependencyProperty InlineTextProperty =
            DependencyProperty.Register(nameof(InlineText), typeof(string),
            typeof(PopupHyperlink), new FrameworkPropertyMetadata("…",
            new PropertyChangedCallback(OnInlineTextChanged),
            new CoerceValueCallback(CoerceDefaultInlineText)));

        public static readonly DependencyProperty NoValueTextProperty =
            DependencyProperty.Register(nameof(NoValueText), typeof(string),
            typeof(PopupHyperlink), new FrameworkPropertyMetadata(string.Empty));

        #endregion

        public PopupHyperlink()
        {
            _popup = new Popup();
            // With StaysOpen false the popup closes when a click or focus goes outside it.
            _popup.StaysOpen = false;
            // Opens at the mouse pointer rather than relative to the hyperlink.
            _popup.Placement = PlacementMode.Mouse;
            _popup.MinWidth = 120;
            _popup.MinHeight = 70;
            // The fade animation only takes effect on a popup that allows transparency.
            _popup.AllowsTransparency = true;
            _popup.PopupAnimation = PopupAnimation.Fade;
            _popup.KeyDown += new KeyEventHandler(PopupKeyDown);
            _popup.MouseUp += new MouseButtonEventHandler(PopupMouseUp);
            // Every close, whatever its cause, is reported as HyperlinkPopupClosedEvent.
            _popup.Closed += (sender, e) => {
                RaiseEvent(new RoutedEventArgs(HyperlinkPopupClosedEvent, _popup)); };
            Loaded += new RoutedEventHandler(PopupHyperlink_Loaded);
            Click += new RoutedEventHandler(PopupHyperlinkClick);
            DataContextChanged += new DependencyPropertyChangedEventHandler(OnDataContextChanged);
        }

        #region Properties

        public double PopupMaxWidth
        {
            get { return (double)GetValue(PopupMaxWidthProperty); }
            set { SetValue(PopupMaxWidthProperty, value); }
        }

        public double PopupMaxHeight
        {
            get { return (double)GetValue(PopupMaxHeightProperty); }
            set { SetValue(PopupMaxHeightProperty, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Subscribes to the owning window's Closing so listeners also hear of a close when the
        /// window goes away with the popup open, then prepares the popup. If the attached content
        /// is missing or not a UIElement, the child stays empty and the click handler tries again.
        /// </summary>
        private void PopupHyperlink_Loaded(object sender, RoutedEventArgs e)
        {
            var window = UiHelper.TryFindParent<Window>(this);
            if (window != null) {
                window.Closing += (s2, e2) => {
                    RaiseEvent(new RoutedEventArgs(HyperlinkPopupClosedEvent, _popup));
                };
            }
            _popup.DataContext = DataContext;
            if (_popup.Child == null) {
                var content = GetHyperlinkPopupContent(this) as UIElement;
                if (content == null) {
                    return;
                }
                _popup.Child = content;
                // Size limits are copied only when the child is first assigned; later changes to
                // PopupMaxWidth or PopupMaxHeight do not reach the popup.
                _popup.MaxWidth = PopupMaxWidth;
                _popup.MaxHeight = PopupMaxHeight;
            }
        }

        /// <summary>
        /// As in DialogHyperlink, only a null context with HideOnEmptyDataContext set clears the
        /// text.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null && HideOnEmptyDataContext) {
                UpdateInlineText(this, null);
        }
        }

        /// <summary>
        /// A single-select popup closes on any mouse-up inside it, treating the click as the
        /// choice; with IsMultiSelect it stays open for further picks.
        /// </summary>
        private void PopupMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (IsMultiSelect) {
                return;
            }
            _popup.IsOpen = false;
        }

        /// <summary>
        /// Lazily assigns the child as the Loaded handler does, refreshes the popup's DataContext
        /// so it reflects the current binding, and opens it. A click with no usable content does
        /// nothing.
        /// </summary>
        private void PopupHyperlinkClick(object sender, RoutedEventArgs e)
        {
            if (_popup.Child == null) {
                var content = GetHyperlinkPopupContent(this) as UIElement;
                if (content == null) {
                    return;
                }
                _popup.Child = content;
                _popup.MaxWidth = PopupMaxWidth;
                _popup.MaxHeight = PopupMaxHeight;
            }
            _popup.DataContext = DataContext;
            _popup.IsOpen = true;

            // Ensure selection marker appears when popup opens
            try {
                // Searches the content for a ListBox; with no items or no selection there is
                // nothing to scroll to. Exceptions from the search or the scroll are caught and
                // dropped so they do not escape the click.
                var listBox = UiHelper.FindChild<ListBox>(_popup.Child);
                if (listBox != null) {
                    if (listBox.Items.Count == 0) {
                        return;
                    }
                    if (listBox.SelectedIndex < 0) {
                        return;
                    }
                    // Deferred at Background priority so it runs after the popup that was just
                    // opened has been laid out; UpdateLayout forces measuring before
                    // ScrollIntoView.
                    Action action = new Action(() => {
                        try {
                            listBox.UpdateLayout();
                            if (listBox.SelectedItem != null) {
                                listBox.ScrollIntoView(listBox.SelectedItem);
                            }
                        }
                        catch { }
                    });
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, action);
                }
            }
            catch { }
        }

        /// <summary>
        /// Static, and works by casting sender back to the Popup; Enter (Key.Return) closes it and
        /// other keys are left alone.
        /// </summary>
        private static void PopupKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) {
                ((System.Windows.Controls.Primitives.Popup)sender).IsOpen = false;
            }
        }

        public static object GetHyperlinkPopupContent(DependencyObject obj) =>
            obj.GetValue(HyperlinkPopupContentProperty);

        public static void SetHyperlinkPopupContent(DependencyObject obj, object value) =>
            obj.SetValue(HyperlinkPopupContentProperty, value);

        public string InlineText
        {
            get
            {
                return (string)GetValue(InlineTextProperty);
            }
            set
            {
                SetValue(InlineTextProperty, !string.IsNullOrEmpty(value) ? value : GetValue(NoValueSelectedTextProperty));
            }
        }

        public bool HideOnEmptyDataContext
        {
            get { return (bool)GetValue(HideOnEmptyDataContextProperty); }
            set { SetValue(HideOnEmptyDataContextProperty, value); }
        }

        public string NoValueSelectedText
        {
            get { return (string)GetValue(NoValueSelectedTextProperty); }
            set { SetValue(NoValueSelectedTextProperty, value); }
        }

        public string TextPrefix
        {
            get { return (string)GetValue(TextPrefixProperty); }
            set { SetValue(TextPrefixProperty, value); }
        }

        public string TextSuffix
        {
            get { return (string)GetValue(TextSuffixProperty); }
            set { SetValue(TextSuffixProperty, value); }
        }

        public string NoValueText
        {
            get { return (string)GetValue(NoValueTextProperty); }
            set { SetValue(NoValueTextProperty, value); }
        }

        public bool IsMultiSelect
        {
            get { return (bool)GetValue(IsMultiSelectProperty); }
            set { SetValue(IsMultiSelectProperty, value); }
        }

        /// <summary>
        /// Adds the handler only when d is a UIElement; any other object is ignored.
        /// </summary>
        public static void AddHyperlinkPopupClosedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var element = d as UIElement;
            if (element != null)
                element.AddHandler(HyperlinkPopupClosedEvent, handler);
        }

        public static void RemoveHyperlinkPopupClosedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var element = d as UIElement;
            if (element != null)
                element.RemoveHandler(HyperlinkPopupClosedEvent, handler);
        }

        /// <summary>
        /// A value equal to NoValueText becomes NoValueSelectedText; anything else passes through.
        /// </summary>
        private static object CoerceDefaultInlineText(DependencyObject d, object basevalue)
        {
            if (((string)basevalue) == ((string)d.GetValue(NoValueTextProperty))) {
                return d.GetValue(NoValueSelectedTextProperty);
            }
            return basevalue;
        }

        private static void OnInlineTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var hyperlink = d as PopupHyperlink;
            if (hyperlink == null)
                return;

            if (e.NewValue != e.OldValue)
                UpdateInlineText(hyperlink, (string)e.NewValue);
        }

        /// <summary>
        /// Clears the inlines and, unless HideOnEmptyDataContext is set and DataContext is null,
        /// adds one Run of TextPrefix, text (or NoValueSelectedText when text is null) and
        /// TextSuffix.
        /// </summary>
        private static void UpdateInlineText(PopupHyperlink hyperlink, string text = null)
        {
            hyperlink.Inlines.Clear();
            if (!hyperlink.HideOnEmptyDataContext || hyperlink.DataContext != null) {
                text = text ?? hyperlink.NoValueSelectedText;
                text = $"{hyperlink.TextPrefix}{text}{hyperlink.TextSuffix}";
                var run = new Run(text);
                hyperlink.Inlines.Add(run);
            }
        }

        #endregion
    }
}
