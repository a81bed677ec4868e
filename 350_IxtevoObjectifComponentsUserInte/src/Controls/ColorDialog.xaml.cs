/*
 * Code-behind for a WPF color picker dialog whose DataContext is a ColorDialogViewModel. PickColor
 * turns a position on ColorImage into a hue-by-saturation color, and CalculatePointFromColorValue
 * maps a color back to a point. The two are kept in step when the start color is applied, the
 * mouse drags on the canvas, the canvas resizes or the bound text box changes. StartColor is read
 * once, on ContentRendered, so it must be set before the dialog is shown; SelectedColor is read
 * after it closes.
 */
using Microsoft.Win32;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls.ViewModels;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls
{
    /// <summary>
    /// Interaction logic for ColorDialog.xaml
    /// </summary>
    public partial class ColorDialog
    {
        private readonly ColorDialogViewModel _colorPickerViewModel;

        /// <summary>
        /// Seeds the view model from a color: the marker point comes from its hue and saturation,
        /// the unlit color is read back from the gradient at that point, and lightness is stored
        /// separately as Brightness.
        /// </summary>
        private void SetPickerValuesFromColor(Color color)
        {
            var systemColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            _colorPickerViewModel.Brightness = systemColor.GetBrightness();
            _colorPickerViewModel.SelectedPoint = CalculatePointFromColorValue(color);
            _colorPickerViewModel.CurrentColorUnlit = PickColor(_colorPickerViewModel.SelectedPoint);
            _colorPickerViewModel.StartColor = new SolidColorBrush(this.StartColor);
        }

        public ColorDialog()
		{
            // Defaults to black, so a caller that never sets StartColor still gets a defined
            // starting color.
            StartColor = System.Windows.Media.Colors.Black;
            InitializeComponent();
            _colorPickerViewModel = new ColorDialogViewModel();
            DataContext = _colorPickerViewModel;
            // Deferred to ContentRendered because PickColor divides by ColorImage's ActualWidth
            // and ActualHeight, which are only laid out once the window has rendered.
            ContentRendered += ((e,s) => SetPickerValuesFromColor(StartColor)); 

        }

        public Color StartColor { get; set; }

        private void BttnOkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void BttnCancelClick(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

        /// <summary>
        /// Reads the view model's current color, so it includes text-box edits, not only the unlit
        /// gradient color.
        /// </summary>
        public Color SelectedColor { get => _colorPickerViewModel.CurrentColor.Color; }

        private Color PickColor(System.Windows.Point point)
        {
            return PickColor(point.X, point.Y);
        }

        private Color PickColor(double imageX, double imageY)
        {
            return PickColor((int)imageX, (int)imageY);
        }

        private Color PickColor(int imageX, int imageY)
        {
            // Normalizes pixel coordinates to 0..1, with the last pixel mapping to 1. Example: a
            // width of 7, a height of 11 and the point (3,5) give 0.5 for both X and Y; the X >=
            // 3/6 branch yields (0,255,255), and blending halfway to gray gives 64, 191.5 and
            // 191.5, which round to (64,192,192).
            double convImageX = (imageX / (ColorImage.ActualWidth - 1));
            double convImageY = (imageY / (ColorImage.ActualHeight - 1));
            double red, green, blue;
            // X spans six equal hue segments, running red, yellow, green, cyan, blue, magenta and
            // back toward red. Each segment ramps one channel while the other two stay at 0 or
            // 255.
            if (convImageX >= 5.0 / 6.0)
            {
                red = 255;
                green = 0;
                blue = 255 - (255 * (convImageX - 5.0 / 6.0) * 6);
            }
            else if (convImageX >= 4.0 / 6.0)
            {
                red = 255 * (convImageX - 4.0 / 6.0) * 6;
                green = 0;
                blue = 255;
            }
            else if (convImageX >= 3.0 / 6.0)
            {
                red = 0;
                green = 255 - (255 * (convImageX - 3.0 / 6.0) * 6);
                blue = 255;
            }
            else if (convImageX >= 2.0 / 6.0)
            {
                red = 0;
                green = 255;
                blue = 255 * (convImageX - 2.0 / 6.0) * 6;
            }
            else if (convImageX >= 1.0 / 6.0)
            {
                red = 255 - (255 * (convImageX - 1.0 / 6.0) * 6);
                green = 255;
                blue = 0;
            }
            else
            {
                red = 255;
                green = 255 * convImageX * 6;
                blue = 0;
            }
            // Y pulls each channel linearly toward mid-gray 128: Y 0 keeps the full hue, and Y 1
            // gives (128,128,128).
            red += ((128 - red) * convImageY);
            green += ((128 - green) * convImageY);
            blue += ((128 - blue) * convImageY);
            Color result = Color.FromRgb((byte)Math.Round(red, 0), (byte)Math.Round(green, 0), (byte)Math.Round(blue, 0));
            return result;
        }

        /// <summary>
        /// Keeps a point within 0..ActualWidth-1 and 0..ActualHeight-1, so dragging past an edge
        /// picks the border pixel; e.g. an X of -3 becomes 0.
        /// </summary>
        private static Point GetPositionClampedTo(Point originalPosition, FrameworkElement element)
        {
            Point result = new Point(originalPosition.X, originalPosition.Y);
            if (originalPosition.X >= element.ActualWidth)
            {
                result.X = element.ActualWidth - 1;
            }
            if (originalPosition.X < 0)
            {
                result.X = 0;
            }
            if (originalPosition.Y >= element.ActualHeight)
            {
                result.Y = element.ActualHeight - 1;
            }
            if (originalPosition.Y < 0)
            {
                result.Y = 0;
            }
            return result;
        }

        private void Canvas_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var canvas = (sender as System.Windows.Controls.Canvas);
            if (canvas != null)
            {
                // Only a drag that began with Canvas_MouseDown capturing the mouse updates the
                // selection; hovering alone does nothing.
                if (canvas.IsMouseCaptured)
                {
                    Point mousePosition = GetPositionClampedTo(Mouse.GetPosition(canvas), canvas);
                    _colorPickerViewModel.SelectedPoint = mousePosition;
                    _colorPickerViewModel.CurrentColorUnlit = PickColor((int)mousePosition.X, (int)mousePosition.Y);
                }
            }
        }

        private void Canvas_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var canvas = (sender as System.Windows.Controls.Canvas);
            if (canvas != null)
            {
                if (canvas.IsMouseCaptured)
                {
                    Point mousePosition = GetPositionClampedTo(Mouse.GetPosition(canvas), canvas);
                    if (mousePosition != _colorPickerViewModel.SelectedPoint)
                    {
                        _colorPickerViewModel.SelectedPoint = mousePosition;
                        _colorPickerViewModel.CurrentColorUnlit = PickColor((int)mousePosition.X, (int)mousePosition.Y);
                    }
                }
            }
            // Releases capture on every mouse-up, so later mouse moves stop changing the
            // selection.
            Mouse.Capture(null);
        }

        private void Canvas_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Mouse.Capture(sender as System.Windows.Controls.Canvas);
        }

        private void Canvas_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Re-places the marker for the new size from the unlit color, which itself is not
            // changed.
            _colorPickerViewModel.SelectedPoint = CalculatePointFromColorValue(_colorPickerViewModel.CurrentColorUnlit);
        }

        /// <summary>
        /// Inverse of PickColor, scaled by the image's Width and Height: hue 0..360 runs across the
        /// image and saturation 1..0 runs down it. Example: a width of 7 with hue 180 and
        /// saturation 1 gives (3,0).
        /// </summary>
        private Point CalculatePointFromColorValue(Color color)
        {
            var systemColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            double hue = systemColor.GetHue();
            double saturation = systemColor.GetSaturation();

            double calculatedX = (ColorImage.Width-1) * (hue / 360);
            double calculatedY = (ColorImage.Height - 1) * (1 - saturation);

            return new Point(calculatedX, calculatedY);
        }

        /// <summary>
        /// Runs after the text box writes a typed value into CurrentColor. The marker and unlit
        /// color are derived from that value, and CurrentColor is assigned last so the typed color
        /// is what remains.
        /// </summary>
        private void ColorTextbox_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            Color color = _colorPickerViewModel.CurrentColor.Color;
            System.Drawing.Color systemColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            double brigthness = systemColor.GetBrightness();

            _colorPickerViewModel.SelectedPoint = CalculatePointFromColorValue(color);
            Color unlitColor = PickColor(_colorPickerViewModel.SelectedPoint);

            _colorPickerViewModel.SetPickerValuesWithoutCalculatingCurrentColor(unlitColor, brigthness);

            _colorPickerViewModel.CurrentColor = new SolidColorBrush(color);
        }
    }
}
