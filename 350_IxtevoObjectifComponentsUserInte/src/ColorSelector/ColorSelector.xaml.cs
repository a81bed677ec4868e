using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.ColorSelector
{
    /// <summary>
    /// Interaction logic for ColorSelector.xaml
    /// </summary>
    public partial class ColorSelector : INotifyPropertyChanged
    {
        #region click events
        /// <summary>
        /// Delegate that is used to send the selected color back to the listener
        /// </summary>
        public delegate void ColorSelectedHandler(Color c);

        /// <summary>
        /// Event that fires when a color has been selected
        /// </summary>
        public event ColorSelectedHandler ColorSelected;
        #endregion

        #region CureentColor - Dependency property
        /// <summary>
        /// Dependancy Property for CurrntColor
        /// </summary>
        public static readonly DependencyProperty CurrentColorProperty =
            DependencyProperty.Register("CurrentColor", typeof(Color), typeof(ColorSelector),
            new FrameworkPropertyMetadata(Colors.Red, CurrentColorChangedCallback));

        /// <summary>
        /// With the dependency property you can use this property to get/set the exiting selected color
        /// </summary>
        public Color CurrentColor
        {
            get { return (Color)GetValue(CurrentColorProperty); }
            set { SetValue(CurrentColorProperty, value); }
        }

        private static void CurrentColorChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var colorSelector = d as ColorSelector;
            if(colorSelector == null)
            {
                return;
            }

            // The inverse is derived here so every change of CurrentColor keeps the inverse
            // preview in step.
            colorSelector.CurrentColorInverse = ColorTools.GetInverseColor((Color)e.NewValue);
        }
        #endregion

        #region CurrentColorInverse - Depedency Property


        /// <summary>
        /// Description of CurrentColorInveserProperty.
        /// </summary>
        public static readonly DependencyProperty CurrentColorInverseProperty =
            DependencyProperty.Register("CurrentColorInverse", typeof(Color),
            typeof(ColorSelector), new FrameworkPropertyMetadata(Colors.Red, null));

        /// <summary>
        /// Description of CurrentColorInverse.
        /// </summary>
        public Color CurrentColorInverse
        {
            get { return (Color)GetValue(CurrentColorInverseProperty); }
            set { SetValue(CurrentColorInverseProperty, value); }
        }

        #endregion

        #region CurrentColorHsv - Dependency Property

        /// <summary>
        /// No metadata is given, so the default is a zeroed ColorHsv and no change callback is
        /// attached.
        /// </summary>
        public static readonly DependencyProperty CurrentColorHsvProperty =
            DependencyProperty.Register("CurrentColorHsv", typeof(ColorSpace.ColorHsv), typeof(ColorSelector));

        public ColorSpace.ColorHsv CurrentColorHsv
        {
            get { return (ColorSpace.ColorHsv)GetValue(CurrentColorHsvProperty); }
            set { SetValue(CurrentColorHsvProperty, value); }
        }

        private static void CurrentColorHsvChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        #region ColorHex - Depedency property
        public static readonly DependencyProperty ColorHexProperty =
            DependencyProperty.Register("ColorHex", typeof(string), typeof(ColorSelector),
            new FrameworkPropertyMetadata(string.Empty, ColorHexValueChangedCallback));

        public string ColorHex
        {
            get { return (string)GetValue(ColorHexProperty); }
            set { SetValue(ColorHexProperty, value); }
        }

        /// <summary>
        /// this method is automatically called if the ColorHex value is changed
        /// </summary>
        /// <param name="d">the dependency object that changed</param>
        /// <param name="e">the event argument</param>
        private static void ColorHexValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var colorSelector = d as ColorSelector;

            if (colorSelector == null)
            {
                return;
            }

            // Setting ColorHex reparses it into CurrentColor, which in turn refreshes
            // CurrentColorInverse. The hex box in the XAML writes back here on LostFocus.
            try
            {
                colorSelector.CurrentColor = colorSelector.HexColor(e.NewValue as string);
            }
            catch (FormatException)
            {
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }

        /// <summary>
        /// Eight characters are read as AARRGGBB. Any other length reads the first six as RRGGBB
        /// with alpha 255. A "#" anywhere is stripped first.
        /// </summary>
        public Color HexColor(string hex)
        {
            hex = hex.Replace("#", "");

            byte a = 255;
            byte r = 255;
            byte g = 255;
            byte b = 255;

            int start = 0;
            if (hex.Length == 8)
            {
                a = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                start = 2;
            }

            // Fewer than six digits throws ArgumentOutOfRangeException, and non-hex digits throw
            // FormatException. A null string throws at Replace.
            r = byte.Parse(hex.Substring(start + 0, 2), System.Globalization.NumberStyles.HexNumber);
            g = byte.Parse(hex.Substring(start + 2, 2), System.Globalization.NumberStyles.HexNumber);
            b = byte.Parse(hex.Substring(start + 4, 2), System.Globalization.NumberStyles.HexNumber);

            return Color.FromArgb(a, r, g, b);
        }

        #endregion

        #region private members
        private readonly ColorSpace _mColorSpace;

        /// <summary>
        /// This is compared with GetColorBrightness on its 0-255 scale to choose black or white
        /// text.
        /// </summary>
        private const int MinBrightness = 145;  // This is used to calculate the Brightness of the text color

        // Flag used to indiciate when the mouse button is held down
        private bool _mSliderMouseDown;
        private bool _mSampleMouseDown;

        // Maintains the current postion within the color space
        private float _mSelectedHue;
        private int _mSampleX;
        private int _mSampleY;

        private bool _mWheelMouseDown;
        private int _mWheelX;
        private int _mWheelY;

        // Maintains the current color that is selected with the slider and the background gradient
        private Color _mSelectedColor;
        private ColorSpace.ColorHsv _mSelectedColorHsv;

        #endregion

        #region private update methods

        /// <summary>
        /// Update all the ColorFields with the current color
        /// </summary>
        private void UpdateFields()
        {
            // GetHexCode drops alpha, so going through ColorHex always brings CurrentColor back
            // with alpha 255.
            ColorHex = _mColorSpace.GetHexCode(CurrentColor);
        }

        /// <summary>
        /// Update the difference color samples into the user control with the new Color values
        /// </summary>
        private void UpdateColorSamples()
        {
            Color inversColor = ColorTools.GetInverseColor(CurrentColor);

            var whiteBrush = new SolidColorBrush(Colors.White);
            var blackBrush = new SolidColorBrush(Colors.Black);

            // The text turns white when its background falls below MinBrightness and black
            // otherwise. The inverse sample is judged the same way on its own colour, so the two
            // samples can pick different text colours.
            TextSample.Foreground =
                (ColorTools.GetColorBrightness(CurrentColor) < MinBrightness) ? whiteBrush : blackBrush;
            InverseTextSample.Foreground =
                (ColorTools.GetColorBrightness(inversColor) < MinBrightness) ? whiteBrush : blackBrush;
        }
        #endregion

        #region public ColorSelector
        /// <summary>
        /// Creat a new instance of the ColorSelctor UserControl. In here we attach
        /// the event handlers for the hue slider and sample picker, and also create
        /// a new ColoSpace to work with the color values
        /// </summary>
        public ColorSelector()
        {
            // Required to initialize variables
            InitializeComponent();

            // Hook up the event handlers for the mouse clics
            rectHueMonitor.MouseLeftButtonDown += RectHueMonitorMouseLeftButtonDown;
            rectHueMonitor.MouseLeftButtonUp += RectHueMonitorMouseLeftButtonUp;
            rectHueMonitor.MouseLeave += RectHueMonitorMouseLeave;
            rectHueMonitor.MouseMove += RectHueMonitorMouseMove;
            rectSampleMonitor.MouseLeftButtonDown += RectSampleMonitorMouseLeftButtonDown;
            rectSampleMonitor.MouseLeftButtonUp += RectSampleMonitorMouseLeftButtonUp;
            rectSampleMonitor.MouseLeave += RectSampleMonitorMouseLeave;
            rectSampleMonitor.MouseMove += RectSampleMonitorMouseMove;
            wheelMonitor.MouseLeftButtonDown += WheelMonitorMouseLeftButtonDown;
            wheelMonitor.MouseLeftButtonUp += WheelMonitorMouseLeftButtonUp;
            wheelMonitor.MouseLeave += WheelMonitorMouseLeave;
            wheelMonitor.MouseMove += WheelMonitorMouseMove;

            // Since we are handling the gradients manuall, then we don't use the default XAML
            // Initialize our custom color space for the sample area
            _mColorSpace = new ColorSpace();

            // Since Hue is a static value, we don't need to change this
            _mSelectedHue = 0;

            // Default the color to white
            _mSampleX = (int)rectSampleMonitor.Width;
            _mSampleY = 0;
            // The wheel point starts at the top-centre of the 200-pixel wheel.
            _mWheelX = (int)(wheelMonitor.Width / 2);
            _mWheelY = 0;
        }
        #endregion

        #region mouse down methods
        /// <summary>
        /// Invoked when an unhandled Mouse.MouseDown routed event reaches an element in 
        /// its route that is derived from this class.  Implement this method to add class handling
        /// for this event.  Capture the up and down mouse events to set a flag on the mouse button
        /// is held down, and release it so that we know when we should allow the mouse movements to
        /// change the colors.
        /// 
        /// Pass these events to the UpdteSelection method to update the sample color space and
        /// adjust the samples
        /// </summary>
        private void RectHueMonitorMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // Mark the event as handled, so the control's native OnMouseDown handler
            // does not fire
            e.Handled = true;
            _mSliderMouseDown = true;

            // Update the color on the slider, but going through the update events
            var mouseY = (int)e.GetPosition((UIElement)sender).Y;
            UpdateSelection(mouseY);
        }

        /// <summary>
        /// This method is described above
        /// </summary>        
        private void RectHueMonitorMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            _mSliderMouseDown = false;
        }

        /// <summary>
        /// This method must be associated with the mouse move of the hue slider. Once 
        /// the flag has been set and as long as we hold the button down, we will
        /// pass the current mouse position to the UpdateSelection method
        /// </summary>        
        private void RectHueMonitorMouseMove(object sender, MouseEventArgs e)
        {
            // Moves are ignored unless the button went down over the strip.
            if (_mSliderMouseDown)
            {
                var mouseY = (int)e.GetPosition((UIElement)sender).Y;
                UpdateSelection(mouseY);
            }
        }

        private void RectHueMonitorMouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Invoked when an unhandled Mouse.MouseDown routed event reaches an element in 
        /// its route that is derived from this class.  Implement this method to add class handling
        /// for this event.  Capture the up and down mouse events to set a flag on the mouse button
        /// is held down, and release it so that we know when we should allow the mouse movements to
        /// change the colors.
        /// 
        /// Pass these events to the UpdteSelection method to update the sample color space and
        /// adjust the samples
        /// </summary>
        private void RectSampleMonitorMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            _mSampleMouseDown = true;
            Point mousePosition = e.GetPosition((UIElement)sender);
            _mSampleX = (int)mousePosition.X;
            _mSampleY = (int)mousePosition.Y;

            // The order matters: the colour is computed first, then the samples and markers,
            // because UpdateSample raises ColorSelected with _mSelectedColor.
            UpdateSelectedColor(_mSampleX, _mSampleY);
            UpdateColorSamples();
            UpdateColorValues();
            UpdateSample(_mSampleX, _mSampleY);
            UpdateWheel(_mSampleX, _mSampleY);
        }

        /// <summary>
        /// This method is described above
        /// </summary>
        private void RectSampleMonitorMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            _mSampleMouseDown = false;
        }

        /// <summary>
        /// This method is described above
        /// </summary>
        private void RectSampleMonitorMouseMove(object sender, MouseEventArgs e)
        {
            // Moves are ignored unless the button went down over the sample area.
            if (_mSampleMouseDown)
            {
                Point mousePosition = e.GetPosition((UIElement)sender);
                _mSampleX = (int)mousePosition.X;
                _mSampleY = (int)mousePosition.Y;

                UpdateSelectedColor(_mSampleX, _mSampleY);
                UpdateColorSamples();
                UpdateColorValues();
                UpdateSample(_mSampleX, _mSampleY);
                UpdateWheel(_mSampleX, _mSampleY);
            }
        }

        /// <summary>
        /// This method will force an up click action on mouse leave
        /// </summary>
        private void RectSampleMonitorMouseLeave(object sender, EventArgs e)
        {
            // Leaving the sample area ends its drag. The hue and wheel leave handlers do nothing,
            // so those drags continue until a button-up over the same element.
            _mSampleMouseDown = false;
        }

        /// <summary>
        /// Invoked when an unhandled Mouse.MouseDown routed event reaches an element in 
        /// its route that is derived from this class.  Implement this method to add class handling
        /// for this event.  Capture the up and down mouse events to set a flag on the mouse button
        /// is held down, and release it so that we know when we should allow the mouse movements to
        /// change the colors.
        /// 
        /// Pass these events to the UpdteSelection method to update the sample color space and
        /// adjust the samples
        /// </summary>
        private void WheelMonitorMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            _mWheelMouseDown = true;
            Point mousePosition = e.GetPosition((UIElement)sender);
            _mWheelX = (int)mousePosition.X;
            _mWheelY = (int)mousePosition.Y;

            // The wheel reuses the same colour mapping as the sample area, with the point taken
            // relative to the wheel's 200x200 ellipse.
            UpdateSelectedColor(_mWheelX, _mWheelY);
            UpdateColorSamples();
            UpdateColorValues();
            UpdateSample(_mWheelX, _mWheelY);
            UpdateWheel(_mWheelX, _mWheelY);
        }

        /// <summary>
        /// This method is described above
        /// </summary>
        private void WheelMonitorMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            _mWheelMouseDown = false;
        }

        private static void WheelMonitorMouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// This method is described above
        /// </summary>
        private void WheelMonitorMouseMove(object sender, MouseEventArgs e)
        {
            // Moves are ignored unless the button went down over the wheel.
            if (_mWheelMouseDown)
            {
                Point mousePosition = e.GetPosition((UIElement)sender);
                _mWheelX = (int)mousePosition.X;
                _mWheelY = (int)mousePosition.Y;

                UpdateSelectedColor(_mWheelX, _mWheelY);
                UpdateColorSamples();
                UpdateColorValues();
                UpdateSample(_mWheelX, _mWheelY);
                UpdateWheel(_mWheelX, _mWheelY);
            }
        }

        #endregion

        #region private helpers
        /// <summary>
        /// Update the local sample variables
        /// </summary>
        /// <param name="xPos">Mouse click on X position</param>
        /// <param name="yPos">Mouse click on Y position</param>
        private void UpdateSelectedColor(int xPos, int yPos)
        {
            // Y runs top to bottom, so value is inverted and X maps straight to saturation. For
            // example x=150, y=50 on the 200x200 area gives s=0.75, v=0.75.
            float value = 1.0f - (float)(yPos / rectSample.Height);
            float saturation = (float)(xPos / rectSample.Width);

            // The hue comes from the last hue-strip selection, not from the point clicked. A click
            // on the sample area changes only saturation and value.
            _mSelectedColor = _mColorSpace.ConvertHsvToRgb(_mSelectedHue, saturation, value);

            _mSelectedColorHsv.Hue = (byte)_mSelectedHue;
            _mSelectedColorHsv.Saturation = (byte)(saturation);
            _mSelectedColorHsv.Value = (byte)(value);
        }

        /// <summary>
        /// Update the sample selector with the current location
        /// </summary>
        /// <param name="xPos">Mouse click on X position</param>
        /// <param name="yPos">Mouse click on Y position</param>
        private void UpdateSample(int xPos, int yPos)
        {
            // The 10x10 marker is square, so half its Height centres it on the point in both
            // directions.
            SampleSelector.SetValue(Canvas.LeftProperty, xPos - SampleSelector.Height / 2);
            SampleSelector.SetValue(Canvas.TopProperty, yPos - SampleSelector.Height / 2);

            // check to see we have a client to send the color to then send it!
            if (ColorSelected != null)
            {
                // The event is raised from here, so it fires on every sample, wheel and hue
                // update, including every mouse move while dragging.
                ColorSelected(_mSelectedColor);
            }
        }

        /// <summary>
        /// Update the position of the color wheel with the current selected position
        /// </summary>
        private void UpdateWheel(int xPos, int yPos)
        {
            // Rotating about 0,0 combined with the canvas's RenderTransformOrigin of 0.5,0.5 turns
            // the pointer about the wheel centre by the hue in degrees.
            var transform = new RotateTransform(_mSelectedHue, 0, 0);

            wheelSampleSelector.RenderTransform = transform;

            // For example xPos=200, yPos=0 gives 51000/200/2 - 100 = 27.5.
            wheelSampleLocator.SetValue(Canvas.LeftProperty,
                ((xPos * 255 - yPos * 255) / wheelMonitor.Width / 2 - wheelMonitor.Width / 2));
        }

        /// <summary>
        /// Update the sample rectangle and the Hue line selector
        /// </summary>
        /// <param name="yPos">Mouse position</param>
        private void UpdateSelection(int yPos)
        {
            // The mouse Y over the 200-pixel strip is scaled to 0-255 and then multiplied by 6 to
            // reach the 0-1530 range of GetColorFromPosition. For example Y=100 gives 127, then
            // 762, then (0, 255, 252).
            int position = (int)((yPos / rectHueMonitor.Height) * 255);
            Color selectedColor = _mColorSpace.GetColorFromPosition(position * 6);
            // Only the solid base of the sample area changes. The white and black gradient
            // overlays in the XAML stay fixed on top of it.
            rectSample.Fill = new SolidColorBrush(selectedColor);

            HueSelector.SetValue(Canvas.TopProperty, yPos - HueSelector.Height / 2);

            // The hue in degrees is taken from the same Y. For example Y=50 gives 90 and Y=200
            // gives 360, which ConvertHsvToRgb wraps back to 0.
            _mSelectedHue = (float)(yPos / rectHueMonitor.Height) * 360;

            // The stored sample position is re-applied so the picked colour and the ColorSelected
            // event follow the new hue. The sample marker itself does not move.
            UpdateSelectedColor(_mSampleX, _mSampleY);
            UpdateSample(_mSampleX, _mSampleY);
            UpdateWheel(_mSampleX, _mSampleY);
            UpdateColorSamples();
        }

        private void UpdateColorValues()
        {
        }
        #endregion

        private void ColorWheelLoaded(object sender, RoutedEventArgs e)
        {
            var canvas = new Canvas();

            var control = e.OriginalSource as ContentControl;
            if (control == null)
            {
                return;
            }

            // The size is read from ActualWidth and ActualHeight, which are only valid after
            // layout. That is why the drawing happens in Loaded.
            double xpos = control.ActualWidth/2;
            double ypos = control.ActualHeight / 2;
            
            double width = control.ActualWidth / 2;

            // The wheel is drawn as 360 one-degree spokes. Each runs from white at the centre to
            // the full hue at the rim, with s=1 and v=1.
            for (int i = 0; i < 360; i++)
            {
                // The rotation centre defaults to 0,0, the spoke's start, so each spoke pivots on
                // the wheel centre set below.
                var a = new RotateTransform
                            {
                                Angle = i
                            };

                var linearGradientBrush = new LinearGradientBrush();

                linearGradientBrush.GradientStops.Add(new GradientStop
                                                          {
                                                              Color = Colors.White
                                                          });

                linearGradientBrush.GradientStops.Add(new GradientStop
                                                          {
                                                              Color = _mColorSpace.ConvertHsvToRgb(i, 1, 1),
                                                              Offset = 1.0
                                                          });

                var rect = new Line
                               {
                                   X1 = 0,
                                   Y1 = 0,
                                   X2 = width,
                                   Y2 = 0,
                                   StrokeThickness = 2.5,
                                   RenderTransform = a,
                                   Stroke = linearGradientBrush
                               };

                rect.SetValue(Canvas.LeftProperty, xpos);
                rect.SetValue(Canvas.TopProperty, ypos);

                rect.SetValue(Canvas.LeftProperty, xpos);
                rect.SetValue(Canvas.TopProperty, ypos);

                canvas.Children.Add(rect);
            }

            // The content is replaced each time Loaded fires, so a reload redraws the wheel
            // instead of stacking spokes.
            control.Content = canvas;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied by the null check only in the sense of the field read. Listeners
        /// are called on the caller's thread.
        /// </summary>
        protected void FirePropertyChanged(string changedPropertyName)
        {

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));

            }

        }
        #endregion
    }

    /// <summary>
    /// This class is used to Color Space
    /// </summary>    
    public class ColorSpace
    {
        /// <summary>
        /// Since we are calculating our own color space (as there are not enough Stops in the default
        /// XAML, then we can create our own ColorHsv structure that represent the Hue, Saturation and
        /// Value color space in an easier to use manner and default the constructors to the minimums
        /// </summary>
        public struct ColorHsv
        {
            private byte _hue;
            private byte _saturation;
            private byte _value;

            /// <summary>
            /// Creat a new ColorHsv structure and set its values doing the construnction.
            /// </summary>
            public ColorHsv(byte hue, byte saturation, byte value)
            {
                _hue = hue;
                _saturation = saturation;
                _value = value;
            }

            /// <summary>
            /// Get or set the Hue as a single byte value
            /// </summary>
            public byte Hue
            {
                get { return _hue; }
                internal set { _hue = value; }
            }

            /// <summary>
            /// Get or set the Saturation as a single byte value
            /// </summary>
            public byte Saturation
            {
                get { return _saturation; }
                internal set { _saturation = value; }
            }

            /// <summary>
            /// Get or set the Value as a single byte value
            /// </summary>
            public byte Value
            {
                get { return _value; }
                internal set { _value = value; }
            }

            /// <summary>
            /// Return the HSV string in the format of (#H, #S, #V)
            /// </summary>
            public override string ToString()
            {
                return string.Format("({0}, {1}, {2})", _hue, _saturation, _value);
            }
        }

        /// <summary>
        /// The ColorRgb structur represents the three RGB values and does not need an A channel. It also
        /// does not have a nice ToString overload
        /// </summary>
        public struct ColorRgb
        {
            public byte R;
            public byte G;
            public byte B;

            public ColorRgb(Color value)
            {
                R = value.R;
                G = value.G;
                B = value.B;
            }

            /// <summary>
            /// Converting back always yields an opaque colour, since ColorRgb carries no alpha.
            /// </summary>
            public static implicit operator Color(ColorRgb rgb)
            {
                var c = Color.FromArgb(255, rgb.R, rgb.G, rgb.B);
                return c;
            }

            public static explicit operator ColorRgb(Color c)
            {
                return new ColorRgb(c);
            }
        }

        /// <summary>
        /// The ColorArgb has the A channel which is the Alpha, or transparancy of the color.
        /// </summary>
        public struct ColorArgb
        {
            public byte A;
            public byte R;
            public byte G;
            public byte B;

            public ColorArgb(Color value)
            {
                A = value.A;
                R = value.R;
                G = value.G;
                B = value.B;
            }

            /// <summary>
            /// Alpha is carried through unchanged here, unlike ColorRgb.
            /// </summary>
            public static implicit operator Color(ColorArgb rgb)
            {
                var c = Color.FromArgb(rgb.A, rgb.R, rgb.G, rgb.B);

                return c;
            }

            public static explicit operator ColorArgb(Color c)
            {
                return new ColorArgb(c);
            }
        }

        private const byte Min = 0;
        private const byte Max = 255;

        /// <summary>
        /// Return the position given a passed in parameter
        /// </summary>
        public Color GetColorFromPosition(int position)
            // where position 0 - 1530
            {
            // The position is split into six bands of 255 steps, each ramping one channel up or
            // down between the hue-strip corners. For example 300 gives n=45 in band 1, which is
            // (210, 255, 0).
            byte n = (byte)(position % 255);
            byte d = (byte)(255 - n);

            // 1530 lands in band 6 and takes the default branch. So the bottom end of the strip
            // yields black, not red.
            switch (position / 255)
            {
                case 0:
                    return Color.FromArgb(255, 255, n, 0);
                case 1:
                    return Color.FromArgb(255, d, 255, 0);
                case 2:
                    return Color.FromArgb(255, 0, 255, n);
                case 3:
                    return Color.FromArgb(255, 0, d, 255);
                case 4:
                    return Color.FromArgb(255, n, 0, 255);
                case 5:
                    return Color.FromArgb(255, 255, 0, d);
                default:
                    // other wise just return black
                    return Colors.Black;
            }
        }

        /// <summary>
        /// Get the hex code from the Color object and return it with out the alpha channel
        /// </summary>
        public string GetHexCode(Color c)
        {
            // The result is always "#RRGGBB" in upper case. This is the six-digit form HexColor
            // reads.
            return string.Format("#{0}{1}{2}", c.R.ToString("X2"), c.G.ToString("X2"), c.B.ToString("X2"));
        }

        /// <summary>
        /// Convert HSV to RGB
        /// http://www.codeproject.com/Articles/20918/Software-Developers-Guide-to-Colors-and-Brushes-U
        /// </summary>
        public Color ConvertHsvToRgb(float h, float s, float v)
        {
            h /= 360;   // convert from 0 - 360 to right values
            // Zero or negative saturation skips the hue maths and returns a grey whose level is v.
            // For example v=0.5 gives 127, 127, 127.
            if (s > 0)
            {
                // A hue of 360 becomes 1 after the division, and is folded back to 0 so the sector
                // index stays in 0-5.
                if (h >= 1)  // if the hue is greater than or equal to 1, stay at zero
                {
                    h = 0;
                }

                // Worked example for h=90, s=1, v=1: h becomes 1.5 and i is 1. That gives p=0 and
                // q=round(127.5)=128, where Math.Round uses banker's rounding. The result is (128,
                // 255, 0).
                h = 6 * h;
                int i = (int)Math.Floor(h);
                var p = (byte)(Math.Round(Max * v * (1d - s)));
                var q = (byte)(Math.Round(Max * v * (1d - s * (h - i))));
                var t = (byte)(Math.Round(Max * v * (1d - s * (1d - (h - i)))));
                var m = (byte)(Math.Round(Max * v));

                switch (i)
                {
                    case 0:
                        return Color.FromArgb(Max, m, t, p);
                    case 1:
                        return Color.FromArgb(Max, q, m, p);
                    case 2:
                        return Color.FromArgb(Max, p, m, t);
                    case 3:
                        return Color.FromArgb(Max, p, q, m);
                    case 4:
                        return Color.FromArgb(Max, t, p, m);
                    case 5:
                        return Color.FromArgb(Max, m, p, q);
                    default:
                        // if will get here, will just return an absent color
                        return Color.FromArgb(0, 0, 0, 0);
                }
            }

            // if we get here then we return just black and white values
            byte vv = (byte)(v * 255);
            return Color.FromArgb(Max, vv, vv, vv);
        }

        public static ColorHsv ColorToHsv(System.Drawing.Color color)
        {
            int max = Math.Max(color.R, Math.Max(color.G, color.B));
            int min = Math.Min(color.R, Math.Min(color.G, color.B));

            // System.Drawing's GetHue returns degrees in 0-360.
            double hue = color.GetHue();
            double saturation = (max == 0) ? 0 : 1d - (1d * min / max);
            double value = max / 255d;

            return new ColorHsv((byte)Math.Round(hue * 255d / 360d), (byte)Math.Round(saturation * 255d), (byte)Math.Round(value * 255d));
        }

        public static Color ColorFromHsv(double hue, double saturation, double value)
        {
            // The modulo 6 makes a hue of exactly 360 take the same sector as 0.
            int hi = Convert.ToInt32(Math.Floor(hue / 60d)) % 6;
            double f = hue / 60d - Math.Floor(hue / 60d);

            // Value is expected in 0-1 and scaled here to 0-255. Convert.ToInt32 rounds halves to
            // even.
            value = value * 255d;
            int v = Convert.ToInt32(value);
            int p = Convert.ToInt32(value * (1d - saturation));
            int q = Convert.ToInt32(value * (1d - f * saturation));
            int t = Convert.ToInt32(value * (1d - (1d - f) * saturation));

            if (hi == 0)
                return Color.FromArgb(255, (byte)v, (byte)t, (byte)p);
            if (hi == 1)
                return Color.FromArgb(255, (byte)q, (byte)v, (byte)p);
            if (hi == 2)
                return Color.FromArgb(255, (byte)p, (byte)v, (byte)t);
            if (hi == 3)
                return Color.FromArgb(255, (byte)p, (byte)q, (byte)v);
            if (hi == 4)
                return Color.FromArgb(255, (byte)t, (byte)p, (byte)v);
            
            return Color.FromArgb(255, (byte)v, (byte)p, (byte)q);
        }
    }

    

    public class ColorTools
    {
        public static int GetColorBrightness(Color color)
        {
            // This is a weighted perceived brightness on the 0-255 scale. White gives 255 and
            // black gives 0. Pure green gives about 211 and pure blue about 66.
            return (int)Math.Sqrt((color.R * color.R * .241) + (color.G * color.G * .691) + (color.B * color.B * .068));
        }

        public static Color GetInverseColor(Color colorIn)
        {
            // Each channel is shifted half-way round its 0-255 range rather than mirrored, and
            // alpha is kept. For example R=200 gives 72, R=0 gives 128, and R=128 gives 0.
            return Color.FromArgb(colorIn.A, (byte)((colorIn.R + 128) % 256), (byte)((colorIn.G + 128) % 256),
                                  (byte)((colorIn.B + 128) % 256));
        }

        public static Color ShiftColor(System.Drawing.Color colorIn, double shiftFactor)
        {
            var hsvValue = ColorSpace.ColorToHsv(colorIn);

            // Only the value part is scaled. A shiftFactor above 1 can push the channels past 255
            // before they are cast to byte.
            return ColorSpace.ColorFromHsv(hsvValue.Hue * 360d / 255d, hsvValue.Saturation / 255d, hsvValue.Value / 255d * shiftFactor);
        }
    }
}
