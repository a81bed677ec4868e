/*
 * Draws a string as glyph geometry filled with Foreground and outlined by a Stroke pen of
 * StrokeThickness width. CreateText turns Text and the control's font settings into a
 * FormattedText and its geometry, and sets MinWidth and MinHeight so the outline fits. A change to
 * Stroke, StrokeThickness, Text or UseGuidelines calls CreateText through the shared callback and,
 * via AffectsRender, schedules OnRender. OnRender rebuilds the geometry again before drawing it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using System.Threading;
using System.Globalization;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    using Colors = System.Windows.Media.Colors;
    /// <summary>
    /// A text with a stroke around it, similar to a Label element.
    /// You can animate stroke thickness and color.
    /// </summary>
    [ContentProperty("Text")]
    public class OutlinedText : ContentControl
    {
        #region Properties
        /// <summary>
        /// The default outline brush is magenta. StrokeThickness defaults to zero, so no outline
        /// shows until a thickness is set.
        /// </summary>
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke",
            typeof(Brush), typeof(OutlinedText),
            new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Magenta),
                FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnInvalidateOutlinedText)));
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness",
            typeof(ushort), typeof(OutlinedText),
            new FrameworkPropertyMetadata(new ushort(),
                FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnInvalidateOutlinedText)));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text",
            typeof(string), typeof(OutlinedText),
            new FrameworkPropertyMetadata(string.Empty,
                FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnInvalidateOutlinedText)));
        public static readonly DependencyProperty UseGuidelinesProperty = DependencyProperty.Register("UseGuidelines",
            typeof(bool), typeof(OutlinedText),
            new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnInvalidateOutlinedText)));

        /// <summary>
        /// Get or sets the Stroke brush
        /// </summary>
        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }
        /// <summary>
        /// Gets or sets the width of the Stroke
        /// </summary>
        public ushort StrokeThickness
        {
            get { return (ushort)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }
        /// <summary>
        /// Get or sets the Text to display
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// Gets or sets whether or not to use Guidelines.
        /// </summary>
        public bool UseGuidelines
        {
            get { return (bool)GetValue(UseGuidelinesProperty); }
            set { SetValue(UseGuidelinesProperty, value); }
        }
        #endregion //Properties

        #region Fields
        /// <summary>
        /// Holds the glyph outlines from the last CreateText call, offset by StrokeThickness on
        /// both axes; OnRender reads it.
        /// </summary>
        private Geometry _textGeometry;
        private FormattedText _formattedText;
        #endregion

        #region Event Hooks
        /// <summary>
        /// All four properties share this callback, so rebuilding here keeps MinWidth and MinHeight
        /// in step with the new values before the next layout pass.
        /// </summary>
        private static void OnInvalidateOutlinedText(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((OutlinedText)d).CreateText();
        }
        #region protected void OnRender(DrawingContext drawingContext)
        /// <summary>
        /// Called when [render]. Draws the Geometery and Pen.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Rebuilds from the current font and Foreground values on every render, since those
            // properties are not wired to the callback.
            CreateText();

            bool rendered = false;
            // An empty geometry, such as one from an empty Text, reports Rect.Empty bounds whose
            // width and height are negative infinity. In that case the guideline set is skipped
            // and rendered stays false, so nothing is popped later.
            if (!double.IsNegativeInfinity(_textGeometry.Bounds.Width))
            {
                if (!double.IsNegativeInfinity(_textGeometry.Bounds.Height))
                {
                    // The rectangle starts at the origin rather than at the bounds' own position.
                    // Its four edges become snapping guidelines for the drawing.
                    Rect theRect = new Rect(0, 0, _textGeometry.Bounds.Width, _textGeometry.Bounds.Height);
                    GuidelineSet guidelines = new GuidelineSet();
                    guidelines.GuidelinesX.Add(theRect.Left);
                    guidelines.GuidelinesX.Add(theRect.Right);
                    guidelines.GuidelinesY.Add(theRect.Top);
                    guidelines.GuidelinesY.Add(theRect.Bottom);
                    drawingContext.PushGuidelineSet(guidelines);
                    rendered = true;
                }
            }

            // The first pass fills and strokes the glyphs. The pen is centred on each glyph edge,
            // so half its width falls inside the letters.
            drawingContext.DrawGeometry(this.Foreground, new Pen(Stroke, StrokeThickness), _textGeometry);
            // The second fill, drawn without a pen, paints over the inner half of the stroke, so
            // the outline shows only outside the letters. Example: StrokeThickness 4 leaves about
            // 2 units of visible outline.
            drawingContext.DrawGeometry(this.Foreground, null, _textGeometry);

            if (rendered)
            {
                drawingContext.Pop();
            }
        }
        #endregion
        #endregion

        #region Support Functions
        private void CreateText()
        {
            // Uses the thread's UI culture and a fixed left-to-right flow, whatever the control's
            // own FlowDirection is.
            CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
            _formattedText = new FormattedText(
                Text,
                ci,
                FlowDirection.LeftToRight,
                new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch),
                this.FontSize,
                this.Foreground);

            // Placing the origin at (StrokeThickness, StrokeThickness) leaves room for the outline
            // along the left and top edges.
            _textGeometry = _formattedText.BuildGeometry(new Point(StrokeThickness, StrokeThickness));
            // Adds the outline on both sides. Example: text measuring 100 by 20 with
            // StrokeThickness 3 gives MinWidth 106 and MinHeight 26.
            this.MinWidth = _formattedText.Width + StrokeThickness * 2;
            this.MinHeight = _formattedText.Height + StrokeThickness * 2;
        }
        #endregion
    }
}
