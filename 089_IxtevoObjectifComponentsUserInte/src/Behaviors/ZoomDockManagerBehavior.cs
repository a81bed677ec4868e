/*
 * Adds pan and zoom to an Infragistics XamDockManager by replacing its RenderTransform with a
 * ScaleTransform followed by a TranslateTransform. With Ctrl and Shift held, the mouse wheel zooms
 * about the cursor and a left-button drag pans. A double click zooms in by 2, or out by 0.5 when
 * Alt is also held. Scale and Offset hold the state, and SetScale and SetOffset copy them into the
 * transforms. Releasing Escape anywhere in the host window resets the scale to 1 and the offset to
 * zero.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Threading;
using Infragistics.Windows.DockManager;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class ZoomDockManagerBehavior : Behavior<XamDockManager>, INotifyPropertyChanged
    {
        private Point _lastMousePosition;
        private TransformGroup _transformGroup;
        private ScaleTransform _scaleTransform;
        private TranslateTransform _translateTransform;
        private Window _window;
        private const double MinScale = 1.0;

        protected Point Offset { get; set; }
        protected double Scale { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            EnsureRenderTransform();
            Scale = 1;
            // Offset starts at the negated Padding, while the TranslateTransform stays at zero
            // until SetOffset first runs.
            Offset = new Point(AssociatedObject.Padding.Left * -1, AssociatedObject.Padding.Top * -1);

            // Falls back to the main window when no Window ancestor is found; the chosen window is
            // kept so that OnDetaching unsubscribes from that same window.
            var window = UiHelper.TryFindParent<Window>(AssociatedObject) ?? Application.Current.MainWindow;
            _window = window;
            if (window != null)
            {
                window.PreviewKeyUp += OnPreviewKeyUp;
            }
            AssociatedObject.GotMouseCapture += AssociatedObject_GotMouseCapture;
            AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObject_PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp += AssociatedObject_MouseUp;
            AssociatedObject.PreviewMouseMove += AssociatedObject_PreviewMouseMove;
            AssociatedObject.PreviewMouseWheel += AssociatedObject_MouseWheel;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (_window != null)
            {
                _window.PreviewKeyUp -= OnPreviewKeyUp;
            }
            AssociatedObject.GotMouseCapture -= AssociatedObject_GotMouseCapture;
            AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObject_PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp -= AssociatedObject_MouseUp;
            AssociatedObject.PreviewMouseMove -= AssociatedObject_PreviewMouseMove;
            AssociatedObject.PreviewMouseWheel -= AssociatedObject_MouseWheel;
        }

        private void OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (AssociatedObject == null)
            {
                return;
            }
            // A null argument also resets; any key other than Escape is ignored.
            if (e != null && e.Key != Key.Escape)
            {
                return;
            }
            ResetScale();
        }

        private void AssociatedObject_GotMouseCapture(object sender, MouseEventArgs e)
        {
        }

        private void AssociatedObject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (AssociatedObject == null)
            {
                return;
            }
            // Alt+Ctrl+Shift also passes GetZoomShortcutPressed, so in effect Ctrl and Shift must
            // both be held.
            if (!GetZoomShortcutPressed() && !GetZoomAltShortcutPressed())
            {
                return;
            }
            // Capture keeps drag moves coming to this element. Clicks on a Thumb are not captured,
            // but the click is still marked handled, so the dock manager does not act on it.
            if (e.LeftButton == MouseButtonState.Pressed && !(e.OriginalSource is Thumb))
            {
                AssociatedObject.CaptureMouse();
            }
            e.Handled = true;
            _lastMousePosition = Mouse.GetPosition(AssociatedObject);
            if (e.ClickCount != 2) return;
            // ZoomOnDoubleClick refuses a result below 1, so zooming out from scale 1 does
            // nothing, while zooming out from 4 gives 2.
            double speed = GetZoomAltShortcutPressed() ? 0.5 : 2;
            ZoomOnDoubleClick(speed);
        }

        private void ZoomOnDoubleClick(double x)
        {
            double newScale = Scale * x;
            if (newScale < MinScale)
            {
                return;
            }
            // The offset is chosen so the point under the cursor stays there. Example: scale 1,
            // offset (0,0), cursor at (100,50) and factor 2 give an offset of (100,50); local
            // (100,50) then lands at 200 - 100 and 100 - 50, the same spot.
            var mousePos = (Vector)AssociatedObject.RenderTransform.Transform(Mouse.GetPosition(AssociatedObject));
            var newOffset = (Vector)(Offset + mousePos) * x - mousePos;
            var newPosition = (Point)newOffset;

            SetScale(newScale);
            SetOffset(newPosition);
        }

        private void AssociatedObject_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (AssociatedObject == null)
            {
                return;
            }
            if (AssociatedObject.IsMouseCaptured)
            {
                AssociatedObject.ReleaseMouseCapture();
            }
        }

        private void AssociatedObject_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (AssociatedObject == null)
            {
                return;
            }
            if (!GetZoomShortcutPressed())
            {
                return;
            }
            // Outside a left-button drag, or over a Thumb, any capture is released and nothing
            // pans.
            if (e.LeftButton != MouseButtonState.Pressed || e.OriginalSource is Thumb)
            {
                AssociatedObject.ReleaseMouseCapture();
            }
            else
            {
                Point currentMousePos = Mouse.GetPosition(AssociatedObject);
                // Mouse positions are in untransformed local units, so the delta is multiplied by
                // Scale. Example: at scale 2, a move of 10 units to the right lowers Offset.X by
                // 20, and the content moves 20 pixels to the right.
                var newOffset = Offset - ((currentMousePos - _lastMousePosition)*Scale);
                SetOffset(newOffset);
                e.Handled = true;
            }
            _lastMousePosition = Mouse.GetPosition(AssociatedObject);
        }

        private void AssociatedObject_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (AssociatedObject == null)
            {
                return;
            }
            if (!GetZoomShortcutPressed())
            {
                return;
            }
            e.Handled = true;
            // One wheel notch of 120 gives 2^(1/3), about 1.26, so three notches double the scale;
            // negative deltas shrink it.
            double speed = System.Math.Pow(2.0, e.Delta / 3.0 / 120.0);
            var newScale = Scale*speed;
            // Only results strictly above 1 are accepted, so zooming out stops at the last step
            // above 1; Escape returns the scale to exactly 1.
            if (newScale <= MinScale)
            {
                return;
            }
            var mousePos = (Vector) AssociatedObject.RenderTransform.Transform(Mouse.GetPosition(AssociatedObject));
            var newOffset = (Vector) (Offset + mousePos)*speed - mousePos;
            var newPosition = (Point) newOffset;

            SetScale(newScale);
            SetOffset(newPosition);
        }

        /// <summary>
        /// SetScale and SetOffset rely on RenderTransform still being the group built by
        /// EnsureRenderTransform, with the scale at index 0 and the translation at index 1; if the
        /// transform was replaced, the casts throw.
        /// </summary>
        private void SetScale(double newscale)
        {
            Scale = newscale;
            var transformGroup = (TransformGroup)AssociatedObject.RenderTransform;
            var scaleTransform = (ScaleTransform)transformGroup.Children[0];
            scaleTransform.ScaleX = scaleTransform.ScaleY = Scale;
        }

        private void SetOffset(Point position)
        {
            Offset = position;
            var transformGroup = (TransformGroup)AssociatedObject.RenderTransform;
            var translateTransfom = (TranslateTransform)transformGroup.Children[1];
            // Offset is stored as the positive distance scrolled, so the translation is its
            // negation, applied after scaling in screen units.
            translateTransfom.X = Offset.X*-1;
            translateTransfom.Y = Offset.Y*-1;
        }

        private void ResetScale()
        {
            SetScale(MinScale);
            SetOffset(new Point(0, 0));
        }

        private static bool GetZoomShortcutPressed()
        {
            return (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
                   (ModifierKeys.Control | ModifierKeys.Shift);
        }

        private static bool GetZoomAltShortcutPressed()
        {
            return (Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift)) ==
                   (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift);
        }

        /// <summary>
        /// Does nothing while the group it built is still in place. Otherwise it replaces whatever
        /// RenderTransform the dock manager had and resets Scale to 1.
        /// </summary>
        private void EnsureRenderTransform()
        {
            if (_transformGroup != null && AssociatedObject.RenderTransform == _transformGroup)
            {
                return;
            }

            Scale = MinScale;
            _scaleTransform = new ScaleTransform(Scale, Scale);
            _translateTransform = new TranslateTransform(0, 0);
            _transformGroup = new TransformGroup();
            _transformGroup.Children.Add(_scaleTransform);
            _transformGroup.Children.Add(_translateTransform);

            AssociatedObject.RenderTransform = _transformGroup;
        }

        #region Property Changed
        public event PropertyChangedEventHandler PropertyChanged;
        protected void FirePropertyChanged(string changedPropertyName)
        {
            if (PropertyChanged == null) return;

            var e = new PropertyChangedEventArgs(changedPropertyName);

            PropertyChanged(this, e);
        }
        #endregion Property Changed
    }
}
