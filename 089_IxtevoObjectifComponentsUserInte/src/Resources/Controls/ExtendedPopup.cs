/*
 * Turns a Popup into a tooltip-like panel that can react to its host window and to the mouse. On
 * load it subscribes to the host window's LocationChanged, so a window move can close the popup or
 * make it recompute its place. While FollowsMouse is true, it subscribes to the Panel found above
 * it and positions itself against the pointer. It then opens or closes through two storyboards
 * that flip IsOpen after 150 ms. InitFollowsMouseEventHandlers and ClearFollowsMouseEventHandlers
 * share _popupPlacementTarget and both storyboards, and Unloaded undoes what Loaded attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    /// <summary>
    ///     A modified popup, designed to be used as a tooltip with extended functionality.
    /// </summary>
    public class ExtendedPopup : Popup
    {
        /// <summary>
        /// Read only by HostWindow_LocationChanged; when true, a window move drops any IsOpen
        /// animation and closes the popup.
        /// </summary>
        public static readonly DependencyProperty CloseOnWindowMovedProperty = DependencyProperty.Register("CloseOnWindowMoved", typeof(bool), typeof(ExtendedPopup), new UIPropertyMetadata(false));
        public static readonly DependencyProperty StaysOpenOnWindowMovedProperty = DependencyProperty.Register("StaysOpenOnWindowMoved", typeof(bool), typeof(ExtendedPopup), new UIPropertyMetadata(false));
        /// <summary>
        /// Unlike the other flags, a change of this one immediately attaches or detaches the mouse
        /// handlers through OnFollowsMousePropertyChanged.
        /// </summary>
        public static readonly DependencyProperty FollowsMouseProperty = DependencyProperty.Register("FollowsMouse", typeof(bool), typeof(ExtendedPopup), new PropertyMetadata(false, OnFollowsMousePropertyChanged));
        public static readonly DependencyProperty ScaleHeightAndWidthProperty = DependencyProperty.Register("ScaleHeightAndWidth", typeof(bool), typeof(ExtendedPopup), new UIPropertyMetadata(false));
        public static readonly DependencyProperty AnchoredOnTargetProperty = DependencyProperty.Register("AnchoredOnTarget", typeof(bool), typeof(ExtendedPopup), new UIPropertyMetadata(false));
        /// <summary>
        /// Defaults to true, the only flag here that does, so mouse-following offsets by the
        /// child's size unless turned off.
        /// </summary>
        public static readonly DependencyProperty ChildOffsetProperty = DependencyProperty.Register("ChildOffset", typeof(bool), typeof(ExtendedPopup), new UIPropertyMetadata(true));

        /// <summary>
        /// Both storyboards are built only once mouse handlers are attached to a panel, and are
        /// null otherwise; the handlers that use them return early on null.
        /// </summary>
        private Storyboard _fadeInStoryboard;
        private Storyboard _fadeOutStoryboard;
        /// <summary>
        /// Kept so Unloaded detaches from the same window instance that Loaded subscribed to, even
        /// if the popup has since moved to another tree.
        /// </summary>
        private Window _hostWindowWithRegisteredEventHandler;
        /// <summary>
        /// The panel whose mouse events drive the popup; null when FollowsMouse is false or no
        /// panel was found.
        /// </summary>
        private UIElement _popupPlacementTarget;

        /// <summary>
        ///     Get or set whether this <see cref="Popup" /> should close when the host window is moved.
        /// </summary>
        public bool CloseOnWindowMoved
        {
            get => (bool)GetValue(CloseOnWindowMovedProperty);
            set => SetValue(CloseOnWindowMovedProperty, value);
        }

        /// <summary>
        ///     Get or set whether this <see cref="Popup" /> should stay open the host window is moved.
        /// </summary>
        public bool StaysOpenOnWindowMoved
        {
            get => (bool)GetValue(StaysOpenOnWindowMovedProperty);
            set => SetValue(StaysOpenOnWindowMovedProperty, value);
        }

        /// <summary>
        ///     Get or set whether this <see cref="Popup" /> should follow the mouse if it is hovering the popup placement target.
        /// </summary>
        public bool FollowsMouse
        {
            get => (bool)GetValue(FollowsMouseProperty);
            set => SetValue(FollowsMouseProperty, value);
        }

        /// <summary>
        ///     Get or set whether the child takes the scale of the placement target (or of the popup's parent), which a
        ///     popup's own window does not inherit.
        /// </summary>
        public bool ScaleHeightAndWidth
        {
            get => (bool)GetValue(ScaleHeightAndWidthProperty);
            set => SetValue(ScaleHeightAndWidthProperty, value);
        }

        /// <summary>
        ///     Get or set whether this <see cref="Popup" /> keeps its place on the target when the host window is moved.
        /// </summary>
        public bool AnchoredOnTarget
        {
            get => (bool)GetValue(AnchoredOnTargetProperty);
            set => SetValue(AnchoredOnTargetProperty, value);
        }

        /// <summary>
        ///     Get or set whether the position that follows the mouse is offset by the child's size (centred above the
        ///     pointer); false puts the child's top left corner at the pointer.
        /// </summary>
        public bool ChildOffset
        {
            get => (bool)GetValue(ChildOffsetProperty);
            set => SetValue(ChildOffsetProperty, value);
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);

            // Falls back to the logical parent when no PlacementTarget is set, matching how a
            // Popup places itself.
            var target = PlacementTarget ?? Parent as UIElement;
            var window = target == null ? null : Window.GetWindow(target);
            // IsAncestorOf is checked first because TransformToAncestor throws when the window is
            // not an ancestor. Only an affine Transform exposes the Value matrix used below.
            if (ScaleHeightAndWidth && Child is FrameworkElement child && window != null && window.IsAncestorOf(target)
                && target.TransformToAncestor(window) is System.Windows.Media.Transform transform)
            {
                // Copies the target's X and Y scale onto the child and replaces any
                // LayoutTransform it had; e.g. a target under a 1.5 zoom gives M11 = M22 = 1.5, so
                // the child lays out 1.5 times larger.
                child.LayoutTransform = new System.Windows.Media.ScaleTransform(transform.Value.M11, transform.Value.M22);
            }
        }

        /// <summary>
        ///     Initializes the fade-in storyboard for appearance animations.
        /// </summary>
        private void InitializeFadeInStoryboard()
        {
            _fadeInStoryboard = new Storyboard();

            // HoldEnd keeps the animated IsOpen value after the key frame fires, so it overrides
            // later local sets until the animation is removed.
            var animation = new BooleanAnimationUsingKeyFrames
            {
                FillBehavior = FillBehavior.HoldEnd
            };
            // A discrete frame at 150 ms sets IsOpen to true in one step at that time; nothing
            // fades visually.
            var keyFrame = new DiscreteBooleanKeyFrame(true, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(150)));
            animation.KeyFrames.Add(keyFrame);
            Storyboard.SetTarget(animation, this);
            Storyboard.SetTargetProperty(animation, new PropertyPath(IsOpenProperty));
            _fadeInStoryboard.Children.Add(animation);
        }

        /// <summary>
        ///     Initializes the fade-out storyboard for disappearance animations.
        /// </summary>
        private void InitializeFadeOutStoryboard()
        {
            _fadeOutStoryboard = new Storyboard();

            var animation = new BooleanAnimationUsingKeyFrames
            {
                FillBehavior = FillBehavior.HoldEnd
            };
            // Mirror of the fade-in frame: IsOpen becomes false 150 ms after the storyboard
            // begins.
            var keyFrame = new DiscreteBooleanKeyFrame(false, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(150)));
            animation.KeyFrames.Add(keyFrame);
            Storyboard.SetTarget(animation, this);
            Storyboard.SetTargetProperty(animation, new PropertyPath(IsOpenProperty));
            _fadeOutStoryboard.Children.Add(animation);
        }
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Hooked here so window and mouse subscriptions follow every load and unload of the
            // element, not just the first.
            Loaded += ExtendedPopup_Loaded;
            Unloaded += ExtendedPopup_Unloaded;
        }

        private void ExtendedPopup_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_hostWindowWithRegisteredEventHandler != null)
            {
                _hostWindowWithRegisteredEventHandler.LocationChanged -= HostWindow_LocationChanged;
                _hostWindowWithRegisteredEventHandler = null;
            }

            // Also drops both storyboards, so no stale animation handler survives an unload.
            ClearFollowsMouseEventHandlers();
        }

        private void ExtendedPopup_Loaded(object sender, RoutedEventArgs e)
        {
            // If no Window is found, window moves are simply ignored for this load.
            _hostWindowWithRegisteredEventHandler = UiHelper.TryFindParent<Window>(this);
            if (_hostWindowWithRegisteredEventHandler != null)
            {
                _hostWindowWithRegisteredEventHandler.LocationChanged += HostWindow_LocationChanged;
            }

            // Safe to call on each load because it clears earlier subscriptions first.
            InitFollowsMouseEventHandlers();
        }

        private void HostWindow_LocationChanged(object sender, EventArgs e)
        {
            if (CloseOnWindowMoved)
            {
                // The held IsOpen animation must be removed first; otherwise its held value would
                // override the false set on the next line.
                BeginAnimation(IsOpenProperty, null);
                IsOpen = false;
            }

            if (StaysOpenOnWindowMoved || AnchoredOnTarget)
            {
                // Setting the offset to a different value and back makes the Popup recompute its
                // screen position against the moved target. Setting the same value alone would not
                // count as a change.
                var hOffset = HorizontalOffset;
                HorizontalOffset = hOffset + 1;
                HorizontalOffset = hOffset;
            }
        }

        private static void OnFollowsMousePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared, so it ignores any object that is not an
            // ExtendedPopup.
            if (!(dependencyObject is ExtendedPopup oldExtendedPopup))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                oldExtendedPopup.InitFollowsMouseEventHandlers();
            }
            else
            {
                oldExtendedPopup.ClearFollowsMouseEventHandlers();
            }
        }

        internal void InitFollowsMouseEventHandlers()
        {
            // Clearing first prevents double subscription when this runs from both Loaded and the
            // FollowsMouse callback.
            ClearFollowsMouseEventHandlers();
            if (!FollowsMouse)
            {
                return;
            }

            _popupPlacementTarget = UiHelper.TryFindParent<Panel>(this);
            if (_popupPlacementTarget == null)
            {
                return;
            }

            _popupPlacementTarget.MouseMove += OnPopupPlacementTarget_MouseMove;
            // Entry uses the move handler too, so the popup is placed at the pointer as soon as it
            // enters the panel.
            _popupPlacementTarget.MouseEnter += OnPopupPlacementTarget_MouseMove;
            _popupPlacementTarget.MouseLeave += SimpleMouseLeave;
            _popupPlacementTarget.MouseRightButtonDown += OnPopupPlacementTarget_MouseRightButtonDown;

            // The storyboards are created only after subscribing, so their presence signals that
            // the handlers are live.
            InitializeFadeInStoryboard();
            InitializeFadeOutStoryboard();
        }

        private void OnPopupPlacementTarget_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ToggleExtendPopupIsOpen(e, sender);
        }

        private void OnPopupPlacementTarget_MouseMove(object sender, MouseEventArgs e)
        {
            FollowMousePopupHandler(e, sender);
        }

        internal void ClearFollowsMouseEventHandlers()
        {
            if (_popupPlacementTarget != null)
            {
                _popupPlacementTarget.MouseMove -= OnPopupPlacementTarget_MouseMove;
                _popupPlacementTarget.MouseEnter -= OnPopupPlacementTarget_MouseMove;
                _popupPlacementTarget.MouseLeave -= SimpleMouseLeave;
                _popupPlacementTarget.MouseRightButtonDown -= OnPopupPlacementTarget_MouseRightButtonDown;
                _popupPlacementTarget = null;
            }

            // Nulling the storyboards turns the toggle and mouse-leave handlers into no-ops until
            // the next init.
            _fadeInStoryboard = null;
            _fadeOutStoryboard = null;
        }

        private void ToggleExtendPopupIsOpen(MouseButtonEventArgs args, object sender)
        {
            // Returns when handlers fired without live storyboards, e.g. after FollowsMouse was
            // cleared.
            if (!(sender is FrameworkElement element) || _fadeInStoryboard == null || _fadeOutStoryboard == null)
            {
                return;
            }

            // A right click opens a closed popup and closes an open one. Each branch pauses the
            // opposite storyboard before starting its own, so IsOpen changes 150 ms later.
            if (!IsOpen)
            {
                _fadeOutStoryboard.Pause();
                element.BeginStoryboard(_fadeInStoryboard);
            }
            else
            {
                _fadeInStoryboard.Pause();
                element.BeginStoryboard(_fadeOutStoryboard);
            }
        }

        private void FollowMousePopupHandler(MouseEventArgs args, object sender)
        {
            var hasCtrl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;

            var extendedPopup = this;
            if (!(sender is FrameworkElement lastElement))
            {
                return;
            }

            // Holding Ctrl while moving over the panel opens a closed popup; moving without Ctrl
            // only repositions it.
            if (hasCtrl && !extendedPopup.IsOpen)
            {
                _fadeOutStoryboard.Pause();
                lastElement.BeginStoryboard(_fadeInStoryboard);
            }

            // A child that has not been measured reports a zero size. Measuring with infinite
            // space gives its natural size, which the offsets below need.
            if (extendedPopup.Child.DesiredSize.Height == 0.0 || extendedPopup.Child.DesiredSize.Width == 0.0)
            {
                extendedPopup.Child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }

            // Pointer position relative to the panel that raised the event.
            var position = args.GetPosition(sender as IInputElement);
            extendedPopup.Placement = PlacementMode.Relative;
            // With ChildOffset false the size is zero, so no child dimension is subtracted.
            var childSize = ChildOffset ? extendedPopup.Child.DesiredSize : new Size();
            // The vertical offset ignores the pointer's Y; e.g. a panel 200 high and a child 40
            // high give 100 - 40 = 60.
            extendedPopup.VerticalOffset = (sender as FrameworkElement).ActualHeight / 2.0 - childSize.Height;

            // When MenuDropAlignment is true, half the child width is added instead of subtracted.
            // Pointer X 300 with a child 100 wide gives 350 here and 250 in the other branch.
            if (SystemParameters.MenuDropAlignment)
            {
                extendedPopup.HorizontalOffset = position.X + childSize.Width / 2.0;
            }
            else
            {
                extendedPopup.HorizontalOffset = position.X - childSize.Width / 2.0;
            }
        }

        /// <summary>
        /// Leaving the panel starts the fade-out, so the popup closes 150 ms later.
        /// </summary>
        private void SimpleMouseLeave(object sender, MouseEventArgs e)
        {
            if (!(sender is FrameworkElement lastElement))
            {
                return;
            }

            if (_fadeOutStoryboard == null)
            {
                return;
            }

            _fadeOutStoryboard.Pause();
            lastElement.BeginStoryboard(_fadeOutStoryboard);
        }
    }
}
