/*
 * A user control that shows plain text in an inner text block inside a scroll viewer, switching
 * between a fixed one-line layout and a wrapping layout that grows and then scrolls. Text is
 * copied into the inner block by a change callback. The layout is applied on template application
 * and again whenever DisplaySingleLine changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Controls
{
    /// <summary>
    /// Interaction logic for PlainTextTextBlock.xaml
    /// </summary>
    public partial class PlainTextTextBlock : UserControl
    {
        /// <summary>
        /// In single-line mode the text block is capped at 18 and the viewer fixed at 21; in
        /// multi-line mode the viewer ranges from 21 to 200.
        /// </summary>
        private static readonly double TextBlockDefaultHeight = 18;
        private static readonly double ViewerDefaultHeight = 21;
        private static readonly double ViewerMaxHeight = 200;

        /// <summary>
        /// Defaults to false; the change callback fires only on an actual change, so the initial
        /// multi-line layout comes from OnApplyTemplate.
        /// </summary>
        public static readonly DependencyProperty DisplaySingleLineProperty =
            DependencyProperty.Register(
                nameof(DisplaySingleLine),
                typeof(bool),
                typeof(PlainTextTextBlock),
                new PropertyMetadata(false, OnDisplaySingleLineChanged)
            );

        /// <summary>
        /// Defaults to empty; the callback mirrors each new value into the inner text block.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                nameof(Text),
                typeof(string),
                typeof(PlainTextTextBlock),
                new PropertyMetadata(string.Empty, OnTextChanged)
            );

        public PlainTextTextBlock()
        {
            InitializeComponent();
        }

        public bool DisplaySingleLine
        {
            get => (bool)GetValue(DisplaySingleLineProperty);
            set => SetValue(DisplaySingleLineProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Applies the layout for the current flag once the template exists, covering the
            // default value that never triggers the change callback.
            SetSize(DisplaySingleLine);
        }

        private static void OnDisplaySingleLineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Skips the resize if the sender is not this control type or the new value is not a
            // bool.
            if (d is not PlainTextTextBlock plainTextTextBlock ||
                e.NewValue is not bool displaySingleLine)
            {
                return;
            }
            plainTextTextBlock.SetSize(displaySingleLine);
        }

        private void SetSize(bool displaySingleLine)
        {
            if (displaySingleLine)
            {
                SetSingleLine();
            }
            else
            {
                SetMultiLine();
            }
        }

        private void SetSingleLine()
        {
            plainTextControlTextBlock.LineHeight = TextBlockDefaultHeight;
            plainTextControlTextBlock.MaxHeight = TextBlockDefaultHeight;
            // Overflowing text is cut with an ellipsis instead of wrapping, and the hidden scroll
            // bar keeps the row height fixed.
            plainTextControlTextBlock.TextTrimming = TextTrimming.CharacterEllipsis;
            plainTextControlTextBlock.TextWrapping = TextWrapping.NoWrap;

            plainTextControlScrollViewer.MinHeight = ViewerDefaultHeight;
            plainTextControlScrollViewer.MaxHeight = ViewerDefaultHeight;
            plainTextControlScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }

        private void SetMultiLine()
        {
            plainTextControlScrollViewer.MinHeight = ViewerDefaultHeight;
            plainTextControlScrollViewer.MaxHeight = ViewerMaxHeight;
            // NaN means auto size, so the viewer grows with the content from 21 up to 200 and then
            // shows a scroll bar because visibility is Auto.
            plainTextControlScrollViewer.Height = double.NaN;
            plainTextControlScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

            // These settings undo the single-line limits: NaN restores font-based line height and
            // infinity removes the 18 cap, so switching modes back and forth works both ways.
            plainTextControlTextBlock.LineHeight = double.NaN;
            plainTextControlTextBlock.MaxHeight = double.PositiveInfinity;
            plainTextControlTextBlock.TextTrimming = TextTrimming.None;
            plainTextControlTextBlock.TextWrapping = TextWrapping.Wrap;
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not PlainTextTextBlock plainTextTextBlock)
            {
                return;
            }

            // A non-string value would come through as null here.
            plainTextTextBlock.plainTextControlTextBlock.Text = e.NewValue as string;
        }
    }
}
