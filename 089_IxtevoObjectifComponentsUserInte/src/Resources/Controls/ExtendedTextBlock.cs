/*
 * A text block with two separate jobs. It can fill its inlines from a bound collection, and it can
 * shorten a string with an ellipsis at the left or center so it fits the current width. Trimming
 * is driven by attached properties, so it works on any TextBlock: setting the trimming text
 * re-renders at once, and ObserveSizeChanges or ObserveLayoutUpdated hook events that run the trim
 * again later. RerenderText measures candidate strings with FormattedText, binary-searches for the
 * longest one that fits, and puts the full text in the tooltip. InlineElements subscribes to its
 * collection's change notifications and rebuilds Inlines on every change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class ExtendedTextBlock : TextBlock
    {
        /// <summary>
        /// Only collections that implement INotifyCollectionChanged are loaded. Any other
        /// enumerable clears the inlines and leaves them empty.
        /// </summary>
        public static readonly DependencyProperty InlineElementsProperty = DependencyProperty.Register("InlineElements", typeof(IEnumerable), typeof(ExtendedTextBlock), new FrameworkPropertyMetadata(null, OnInlineElementsCollectionChanged));

        public static readonly DependencyProperty IsSelectableProperty = DependencyProperty.Register("IsSelectable", typeof(bool), typeof(ExtendedTextBlock), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Because the trimming properties are attached, their callbacks receive plain TextBlocks.
        /// The trimmed result is written straight into the block's Text.
        /// </summary>
        public static readonly DependencyProperty LeftTrimmingTextProperty = DependencyProperty.RegisterAttached("LeftTrimmingText", typeof(string), typeof(ExtendedTextBlock), new UIPropertyMetadata(string.Empty, OnLeftTrimmingTextChanged));

        public static readonly DependencyProperty CenterTrimmingTextProperty = DependencyProperty.RegisterAttached("CenterTrimmingText", typeof(string), typeof(ExtendedTextBlock), new UIPropertyMetadata(string.Empty, OnCenterTrimmingTextChanged));

        public static readonly DependencyProperty ObserveSizeChangesProperty = DependencyProperty.RegisterAttached("ObserveSizeChanges", typeof(bool), typeof(ExtendedTextBlock), new UIPropertyMetadata(false, OnObserveSizeChangesChanged));

        public static readonly DependencyProperty ObserveLayoutUpdatedProperty = DependencyProperty.RegisterAttached("ObserveLayoutUpdated", typeof(bool), typeof(ExtendedTextBlock), new UIPropertyMetadata(false, OnObserveLayoutUpdatedChanged));

        public IEnumerable InlineElements
        {
            get
            {
                return (IEnumerable)GetValue(InlineElementsProperty);
            }

            set
            {
                SetValue(InlineElementsProperty, value);
            }
        }

        public bool IsSelectable
        {
            get
            {
                return (bool)GetValue(IsSelectableProperty);
            }

            set
            {
                SetValue(IsSelectableProperty, value);
            }
        }
        public static string GetLeftTrimmingText(DependencyObject obj)
        {
            return (string)obj.GetValue(LeftTrimmingTextProperty);
        }

        public static void SetLeftTrimmingText(DependencyObject obj, string value)
        {
            obj.SetValue(LeftTrimmingTextProperty, value);
        }

        public static string GetCenterTrimmingText(DependencyObject obj)
        {
            return (string)obj.GetValue(CenterTrimmingTextProperty);
        }

        public static void SetCenterTrimmingText(DependencyObject obj, string value)
        {
            obj.SetValue(CenterTrimmingTextProperty, value);
        }

        public static bool GetObserveSizeChanges(DependencyObject obj)
        {
            return (bool)obj.GetValue(ObserveSizeChangesProperty);
        }

        public static void SetObserveSizeChanges(DependencyObject obj, bool value)
        {
            obj.SetValue(ObserveSizeChangesProperty, value);
        }

        public static bool GetObserveLayoutUpdated(DependencyObject obj)
        {
            return (bool)obj.GetValue(ObserveLayoutUpdatedProperty);
        }

        public static void SetObserveLayoutUpdated(DependencyObject obj, bool value)
        {
            obj.SetValue(ObserveLayoutUpdatedProperty, value);
        }
        private static void OnLeftTrimmingTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // An attached property can be set on any DependencyObject; anything that is not a
            // TextBlock is ignored.
            var textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            // Reads the attached value again rather than using e.NewValue; both already hold the
            // new string at this point.
            RerenderText(GetLeftTrimmingText(textBlock), textBlock, TrimPosition.Left);
        }

        private static void OnCenterTrimmingTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            RerenderText(GetCenterTrimmingText(textBlock), textBlock, TrimPosition.Center);
        }

        private static void RerenderText(string text, TextBlock textBlock, TrimPosition trimPosition)
        {
            // Null or empty text leaves Text and ToolTip untouched, so clearing the trimming text
            // does not blank the block.
            var fullText = (text ?? string.Empty);
            if (string.IsNullOrEmpty(fullText))
            {
                return;
            }

            // ActualWidth is zero before the first layout, so an early call ends with a lone
            // ellipsis. The size-changed or loaded hooks run the trim again once a real width
            // exists.
            var width = textBlock.ActualWidth;

            // Only padding and margin are copied from the target; MeasureString reads the font
            // settings and text from this dummy.
            var dummy = new TextBlock()
            {
                Padding = textBlock.Padding,
                Margin = textBlock.Margin,
                Text = fullText
            };

            // The comparison is strict, so text whose width exactly equals the available width
            // still goes through trimming. When the text fits, the tooltip is not touched.
            if (width > MeasureString(dummy).Width)
            {
                textBlock.Text = fullText;
                return;
            }

            var result = string.Empty;

            // Binary search over how many characters to keep. Each pass halves delta (rounding
            // up), and offset grows by delta whenever the candidate fits. For 10 characters the
            // tries are 5, then 8 if 5 fit or 3 if not, and so on with steps of 2 and 1. The loop
            // ends after the pass in which delta reaches 1.
            var delta = fullText.Length;
            var offset = 0;
            while (delta > 1)
            {
                delta -= delta / 2;

                var count = offset + delta;
                // Candidates longer than the text are skipped, but the shrinking delta still lets
                // later passes try shorter additions.
                if (count <= fullText.Length)
                {
                    var start = fullText.Length;
                    switch (trimPosition)
                    {
                        // Left trimming keeps the last count characters: start moves back by count
                        // and the front part becomes empty. Keeping 4 of "abcdefghij" gives
                        // "…ghij".
                        case TrimPosition.Left:
                            start -= count;
                            count = 0;
                            break;

                        // Center trimming splits the kept characters and gives the extra one to
                        // the front. Count 5 on "abcdefghij" sets start to 8 and count to 3,
                        // giving "abc…ij".
                        case TrimPosition.Center:
                            start -= count / 2;
                            count -= count / 2;
                            break;
                    }

                    var trimmedText = fullText.Substring(0, count) + "…" + fullText.Substring(start);
                    dummy.Text = trimmedText;
                    // A fitting candidate becomes the best result so far. A non-fitting one leaves
                    // offset unchanged, so the next pass tries a shorter addition.
                    if (MeasureString(dummy).Width <= width)
                    {
                        offset += delta;
                        result = trimmedText;
                    }
                }
            }

            // If no candidate fit, the block shows only the ellipsis. In every trimmed case the
            // full text becomes the tooltip.
            textBlock.Text = offset == 0 ? "…" : result;
            textBlock.ToolTip = fullText;
        }

        private static void OnObserveSizeChangesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            // A dependency property callback fires only when the value actually changes, so
            // setting true twice does not subscribe the handler twice.
            if (!((bool)e.NewValue))
            {
                textBlock.SizeChanged -= OnTextBlockSizeChanged;
            }

            if ((bool)e.NewValue)
            {
                textBlock.SizeChanged += OnTextBlockSizeChanged;
            }
        }

        private static void OnObserveLayoutUpdatedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            if (!((bool)e.NewValue))
            {
                // The handler is attached to Loaded, so the trim runs again each time the block is
                // loaded rather than after every layout pass.
                textBlock.Loaded -= OnLayoutUpdated;
            }

            if ((bool)e.NewValue)
            {
                textBlock.Loaded += OnLayoutUpdated;
            }
        }

        private static void OnLayoutUpdated(object sender, RoutedEventArgs e)
        {
            var textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            UpdateTextRendering(textBlock);
        }

        private static void OnTextBlockSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            UpdateTextRendering(textBlock);
        }

        private static void UpdateTextRendering(TextBlock textBlock)
        {
            // Left trimming takes priority: when both attached texts are set, center trimming is
            // never applied on resize or load.
            if (!string.IsNullOrEmpty((string)textBlock.GetValue(LeftTrimmingTextProperty)))
            {
                RerenderText(GetLeftTrimmingText(textBlock), textBlock, TrimPosition.Left);
                return;
            }

            if (!string.IsNullOrEmpty((string)textBlock.GetValue(CenterTrimmingTextProperty)))
            {
                RerenderText(GetCenterTrimmingText(textBlock), textBlock, TrimPosition.Center);
            }
        }

        private static Size MeasureString(TextBlock textBlock)
        {
            // Measures with the block's font family, style, weight, stretch, size and foreground,
            // in the current UI culture, always left to right. There is no width limit, so the
            // text is measured unwrapped.
            var typeface = new System.Windows.Media.Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
            var formattedText = new System.Windows.Media.FormattedText(textBlock.Text, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, textBlock.FontSize, textBlock.Foreground);
            return new Size(formattedText.Width, formattedText.Height);
        }

        /// <summary>
        /// Forwarding callback. The property is registered only for ExtendedTextBlock, so the cast
        /// matches the owning instance.
        /// </summary>
        public static void OnInlineElementsCollectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ExtendedTextBlock)d).OnInlineElementsCollectionChanged(e);
        }

        public void OnInlineElementsCollectionChanged(DependencyPropertyChangedEventArgs e)
        {
            // The old handler is removed before the new collection is hooked, so a replaced
            // collection no longer drives this block.
            if (e.OldValue != e.NewValue)
            {
                Inlines.Clear();

                if (e.OldValue is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)e.OldValue).CollectionChanged -= new NotifyCollectionChangedEventHandler(ExtendedTextBlockCollectionChanged);
                }

                if (e.NewValue is INotifyCollectionChanged)
                {
                    // Add inline elements from new InlineElements collection.
                    AddInlineElements((IEnumerable<object>)e.NewValue);

                    ((INotifyCollectionChanged)e.NewValue).CollectionChanged += new NotifyCollectionChangedEventHandler(ExtendedTextBlockCollectionChanged);
                }
            }
        }

        /// <summary>
        /// Any change to the bound collection rebuilds the inlines from scratch, accepting the
        /// same item kinds as the initial load.
        /// </summary>
        private void ExtendedTextBlockCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Clearing each container's child first releases the hosted element, so the rebuild
            // below can host the same element again.
            foreach (var container in Inlines.OfType<InlineUIContainer>())
            {
                container.Child = null;
            }

            Inlines.Clear();
            AddInlineElements((IEnumerable)sender);
        }

        /// <summary>
        /// A UIElement is wrapped in a new InlineUIContainer by Inlines.Add. Items of any other
        /// type are skipped silently.
        /// </summary>
        private void AddInlineElements(IEnumerable elements)
        {
            foreach (var element in elements)
            {
                if (element is Inline)
                {
                    Inlines.Add((Inline)element);
                }
                else if (element is UIElement)
                {
                    Inlines.Add((UIElement)element);
                }
                else if (element is Paragraph)
                {
                    // Loops over a copy of the paragraph's inlines, so the loop does not rely on
                    // that collection staying unchanged while its items are added here.
                    foreach (var inline in ((Paragraph)element).Inlines.ToList())
                    {
                        Inlines.Add(inline);
                    }
                }
            }
        }
        internal enum TrimPosition
        {
            Left,
            Center
        }
    }
}
