/*
 * Three Hyperlink subclasses whose displayed text is a single Run rebuilt from a dependency
 * property. PopupHyperlink holds popup size limits, an attached content property and an InlineText
 * whose empty or placeholder values are replaced by NoValueSelectedText through its setter and a
 * coerce callback. SwitchHyperlink moves its Value through AvailableValues when clicked and shows
 * the localized value. ElementHyperlink redraws its text only when InlineText is changed through
 * SetInlineText.
 */
using System.Windows;
using System.Windows.Documents;
using System;
using System.Linq;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TextControls
{
    public class PopupHyperlink : Hyperlink
    {
        public static readonly DependencyProperty NoValueSelectedTextProperty;
        public static readonly DependencyProperty PopupMaxHeightProperty;
        public static readonly DependencyProperty PopupMaxWidthProperty;
        public static readonly DependencyProperty HyperlinkPopupContentProperty;
        public static readonly DependencyProperty InlineTextProperty;
        public static readonly DependencyProperty NoValueTextProperty;

        public PopupHyperlink()
            : base()
        {
        }

        /// <summary>
        /// Registered as attached, so popup content can be set on any DependencyObject, not only on
        /// a PopupHyperlink.
        /// </summary>
        public static object GetHyperlinkPopupContent(DependencyObject obj)
        {
            return obj.GetValue(HyperlinkPopupContentProperty);
        }

        public static void SetHyperlinkPopupContent(DependencyObject obj, object value)
        {
            obj.SetValue(HyperlinkPopupContentProperty, value);
        }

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

        public string InlineText
        {
            get { return (string)GetValue(InlineTextProperty); }
            // Null or empty input is replaced by the current NoValueSelectedText before storing;
            // bindings and direct SetValue calls do not go through this setter and rely on the
            // coerce callback instead.
            set { SetValue(InlineTextProperty, !string.IsNullOrEmpty(value) ? value : GetValue(NoValueSelectedTextProperty)); }
        }

        public string NoValueSelectedText
        {
            get { return (string)GetValue(NoValueSelectedTextProperty); }
            set { SetValue(NoValueSelectedTextProperty, value); }
        }

        public string NoValueText
        {
            get { return (string)GetValue(NoValueTextProperty); }
            set { SetValue(NoValueTextProperty, value); }
        }

        private static object CoerceDefaultInlineText(DependencyObject d, object basevalue)
        {
            // Both sides are typed as string, so this compares text, not references: a value equal
            // to NoValueText is stored as NoValueSelectedText. A null value does not equal the
            // default NoValueText and passes through unchanged, and OnInlineTextChanged then shows
            // an ellipsis for it.
            if (basevalue as string == d.GetValue(NoValueTextProperty) as string)
                return d.GetValue(NoValueSelectedTextProperty);
            else
                return basevalue;
        }

        private static void OnInlineTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Hyperlink editor = d as Hyperlink;
            if (editor == null)
                return;

            if (e.NewValue != e.OldValue)
            {
                editor.Inlines.Clear();
                Run myRun = new Run(
                    (string)e.NewValue ?? "…");

                editor.Inlines.Add(myRun);
            }
        }

        /// <summary>
        /// All six fields are registered here, before any instance exists; both popup limits
        /// default to 100. Changing NoValueText or NoValueSelectedText later does not coerce an
        /// InlineText that is already stored, since neither registration has a callback.
        /// </summary>
        static PopupHyperlink()
        {
            NoValueSelectedTextProperty = DependencyProperty.Register("NoValueSelectedText", typeof(string), typeof(PopupHyperlink),
            new FrameworkPropertyMetadata("…"));

            PopupMaxHeightProperty = DependencyProperty.Register("PopupMaxHeight", typeof(double), typeof(PopupHyperlink),
            new FrameworkPropertyMetadata((double)100));

            PopupMaxWidthProperty = DependencyProperty.Register("PopupMaxWidth", typeof(double), typeof(PopupHyperlink),
            new FrameworkPropertyMetadata((double)100));

            HyperlinkPopupContentProperty = DependencyProperty.RegisterAttached("HyperlinkPopupContent", typeof(object), typeof(PopupHyperlink),
            new FrameworkPropertyMetadata(null));

            InlineTextProperty = DependencyProperty.Register("InlineText", typeof(string), typeof(PopupHyperlink),
            new FrameworkPropertyMetadata("…", new PropertyChangedCallback(OnInlineTextChanged), new CoerceValueCallback(CoerceDefaultInlineText)));

            NoValueTextProperty = DependencyProperty.Register("NoValueText", typeof(string), typeof(PopupHyperlink),
            new FrameworkPropertyMetadata(string.Empty));
        }

    }

    public class SwitchHyperlink : Hyperlink
    {
        public static readonly DependencyProperty AvailableValuesProperty;
        public static readonly DependencyProperty ValueProperty;

        public System.Collections.Generic.IEnumerable<string> AvailableValues
        {
            get { return ((System.Collections.Generic.IEnumerable<string>)(this.GetValue(AvailableValuesProperty))); }
            set { this.SetValue(AvailableValuesProperty, value); }
        }

        public string Value
        {
            get { return ((string)(this.GetValue(ValueProperty))); }
            set { this.SetValue(ValueProperty, value); }
        }

        private static void AvailableValuesPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            SwitchHyperlink condition = ((SwitchHyperlink)(source));
            System.Collections.Generic.IEnumerable<string> availableValues = e.NewValue as System.Collections.Generic.IEnumerable<string>;
            if ((e.OldValue != e.NewValue))
            {
                // Value is reset to the first available value when it is empty or missing from the
                // new list; for example, with Value B and a new list A, C, Value becomes A. If the
                // new list is null, an empty Value becomes null and a non-empty one is kept.
                if (string.IsNullOrEmpty(condition.Value) || (availableValues != null && !System.Linq.Enumerable.Contains(availableValues, condition.Value)))
                {
                    condition.Value = availableValues != null ? System.Linq.Enumerable.FirstOrDefault(availableValues) : null;
                }
            }
        }

        private static void ValuePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            SwitchHyperlink hl = ((SwitchHyperlink)(source));
            // Every change, including one made by AvailableValuesPropertyChanged, localizes the
            // new Value and replaces all inlines with one run of the result.
            var value = UiLocalization.LocalizationManager.Instance.Localize(hl.Value, true, false, false);
            hl.Inlines.Clear();
            hl.Inlines.Add(new Run(value as string));
        }

        static SwitchHyperlink()
        {
            #region Dependency Properties

            AvailableValuesProperty = DependencyProperty.Register("AvailableValues", typeof(System.Collections.Generic.IEnumerable<string>), typeof(SwitchHyperlink),
            new FrameworkPropertyMetadata(null, AvailableValuesPropertyChanged));

            ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(SwitchHyperlink),
            new FrameworkPropertyMetadata(string.Empty, ValuePropertyChanged));

            #endregion
        }

        public SwitchHyperlink()
        {
            Click += SwitchHyperlink_Click;
        }

        private void SwitchHyperlink_Click(object sender, RoutedEventArgs e)
        {
            // With fewer than two choices there is nothing to switch to, so Value stays as it is.
            if (AvailableValues == null || AvailableValues.Count() < 2)
                return;

            var valList = AvailableValues.ToList();
            // Moves to the next entry and wraps: with A, B, C and Value C, IndexOf gives 2, index
            // 3 exceeds 2 and becomes 0, so A is chosen. A Value missing from the list gives
            // IndexOf -1 and index 0, which selects the first entry.
            int index = valList.IndexOf(Value) + 1;

            if (index > valList.Count - 1)
                index = 0;

            Value = valList[index];
        }
    }



    internal class ElementHyperlink : Hyperlink
    {
        public string InlineText
        {
            get { return (string)GetValue(InlineTextProperty); }

            protected set
            {
                SetValue(InlineTextProperty, value);
            }
        }

        public void SetInlineText(string value)
        {
            // The flag opens the change callback only for the duration of this SetValue, and
            // finally closes it even if SetValue throws. Changes made through the protected setter
            // or a binding therefore update the property without touching the inlines.
            AllowInlineTextChanged = true;
            try
            {
                SetValue(InlineTextProperty, value);
            }
            finally
            {
                AllowInlineTextChanged = false;
            }
        }

        bool AllowInlineTextChanged
        {
            get;
            set;
        }

        public static readonly DependencyProperty InlineTextProperty =
            DependencyProperty.Register("InlineText",
            typeof(string),
            typeof(ElementHyperlink),
            new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(OnInlineTextChanged)));

        private static void OnInlineTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ElementHyperlink editor = d as ElementHyperlink;
            if (editor == null || !editor.AllowInlineTextChanged)
                return;

            if (e.NewValue != e.OldValue)
            {
                editor.Inlines.Clear();
                // A null value shows an empty run, matching this property's empty default.
                Run myRun = new Run(
                    (string)e.NewValue ?? string.Empty);

                editor.Inlines.Add(myRun);
            }
        }

        #region Constructor
        /// <summary>
        /// Both constructors attach the same click handler, so a link built over existing text with
        /// the TextPointer overload behaves like one built empty.
        /// </summary>
        public ElementHyperlink()
            : base()
        {
            this.Click += OnElementHyperlinkClicked;
        }

        public ElementHyperlink(TextPointer start, TextPointer end)
            : base(start, end)
        {
            this.Click += OnElementHyperlinkClicked;
        }
        #endregion //Constructor

        #region Private Methods

        void OnRequestNavigate(object s, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            string url = e.Uri.OriginalString;
            e.Handled = true;
        }

        #region OnElementHyperlinkClicked
        void OnElementHyperlinkClicked(object sender, RoutedEventArgs e)
        {
            ElementHyperlink link = sender as ElementHyperlink;

            if (link == null)
                return;

            if (link.NavigateUri == null)
                return;

            string uri = link.NavigateUri.ToString();
        }
        #endregion //OnElementHyperlinkClicked

        #endregion //Private Methods
    }
}
