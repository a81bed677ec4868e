/*
 * Builds a MenuItem-based split button: the template's PART_Button raises a direct ButtonClick
 * event, and the menu's items appear in the template's PART_Popup. Opening the drop-down captures
 * the mouse for the control's subtree. A class-level mouse-down handler, which also sees already
 * handled presses, then closes the popup on outside presses and forwards clicks on leaf items. A
 * class-level Click handler closes the popup when a child item is clicked. ClosePopUp first clears
 * IsDropDownOpen and forces false only if it still reads true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    [TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
    [TemplatePart(Name = "PART_Button", Type = typeof(Button))]
    public class SplitButton : MenuItem
    {
        private Button _splitButtonHeaderSite;
        private Popup _popUp;

        public static readonly DependencyProperty ModeProperty;
        public static readonly DependencyProperty DirectionProperty;
        public static readonly DependencyProperty PopupOffsetProperty;
        public static readonly DependencyProperty CornerRadiusProperty;
        public static readonly DependencyProperty IsDropDownOpenProperty;
        public static readonly DependencyProperty MaxDropDownHeightProperty;
        public static readonly DependencyProperty MaxDropDownWidthProperty;

        private static readonly RoutedEvent ButtonClickEvent;

        static SplitButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SplitButton),
                new FrameworkPropertyMetadata(typeof(SplitButton)));

            // AddOwner reuses Border's CornerRadius property, so its metadata and any templated
            // Border bound to it share the same property.
            CornerRadiusProperty = Border.CornerRadiusProperty.AddOwner(typeof(SplitButton));

            ModeProperty = DependencyProperty.Register(nameof(Mode), typeof(SplitButtonMode), typeof(SplitButton),
                new FrameworkPropertyMetadata(SplitButtonMode.Split));

            DirectionProperty = DependencyProperty.Register(nameof(Direction), typeof(SplitterDirection),
                typeof(SplitButton), new FrameworkPropertyMetadata(SplitterDirection.Down));

            PopupOffsetProperty = DependencyProperty.Register(nameof(PopupOffset), typeof(double), typeof(SplitButton),
                new FrameworkPropertyMetadata(3.0));

            // Every write to IsDropDownOpen passes through CoerceIsDropDownOpen before
            // OnIsDropDownOpenChanged sees the result.
            IsDropDownOpenProperty = DependencyProperty.Register(nameof(IsDropDownOpen), typeof(bool),
                typeof(SplitButton), new FrameworkPropertyMetadata(false, OnIsDropDownOpenChanged, CoerceIsDropDownOpen));

            MaxDropDownHeightProperty = DependencyProperty.Register(nameof(MaxDropDownHeight), typeof(double),
                typeof(SplitButton));

            MaxDropDownWidthProperty = DependencyProperty.Register(nameof(MaxDropDownWidth), typeof(double),
                typeof(SplitButton));
            // Direct routing means only handlers attached to this SplitButton receive ButtonClick;
            // it does not bubble to ancestors.
            ButtonClickEvent = EventManager.RegisterRoutedEvent("ButtonClick", RoutingStrategy.Direct,
                typeof(RoutedEventHandler), typeof(SplitButton));
            EventManager.RegisterClassHandler(typeof(SplitButton), MenuItem.ClickEvent,
                new RoutedEventHandler(OnMenuItemClick));
            // The final true argument makes the handler run even after another element has marked
            // the mouse-down as handled, so menu-item presses still reach it.
            EventManager.RegisterClassHandler(typeof(SplitButton), Mouse.MouseDownEvent,
                new MouseButtonEventHandler(OnMouseButtonDown), true);
            // Tab only follows tab indexes inside the control's local scope. Ctrl+Tab and
            // arrow-key navigation are switched off inside the control.
            KeyboardNavigation.TabNavigationProperty.OverrideMetadata(typeof(SplitButton),
                new FrameworkPropertyMetadata(KeyboardNavigationMode.Local));
            KeyboardNavigation.ControlTabNavigationProperty.OverrideMetadata(typeof(SplitButton),
                new FrameworkPropertyMetadata(KeyboardNavigationMode.None));
            KeyboardNavigation.DirectionalNavigationProperty.OverrideMetadata(typeof(SplitButton),
                new FrameworkPropertyMetadata(KeyboardNavigationMode.None));
        }

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public SplitButtonMode Mode
        {
            get => (SplitButtonMode)GetValue(ModeProperty);
            set => SetValue(ModeProperty, value);
        }

        public SplitterDirection Direction
        {
            get => (SplitterDirection)GetValue(DirectionProperty);
            set => SetValue(DirectionProperty, value);
        }

        public double PopupOffset
        {
            get => (double)GetValue(PopupOffsetProperty);
            set => SetValue(PopupOffsetProperty, value);
        }

        public bool IsDropDownOpen
        {
            get => (bool)GetValue(IsDropDownOpenProperty);
            set => SetValue(IsDropDownOpenProperty, value);
        }

        public double MaxDropDownHeight
        {
            get => (double)GetValue(MaxDropDownHeightProperty);
            set => SetValue(MaxDropDownHeightProperty, value);
        }

        public double MaxDropDownWidth
        {
            get => (double)GetValue(MaxDropDownWidthProperty);
            set => SetValue(MaxDropDownWidthProperty, value);
        }

        public event RoutedEventHandler ButtonClick
        {
            add => AddHandler(ButtonClickEvent, value);
            remove => RemoveHandler(ButtonClickEvent, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A handler is added on every template application; the handler itself only swallows
            // the wheel event.
            MouseWheel += OnSplitButtonMouseWheel;
            _splitButtonHeaderSite = GetTemplateChild("PART_Button") as Button;
            _popUp = GetTemplateChild("PART_Popup") as Popup;

            // Direction and PopupOffset are read only here, so later changes take effect only
            // after the template is applied again. For example, with PopupOffset 3 and Direction
            // Left, HorizontalOffset becomes -3, shifting the popup left.
            if (_popUp != null)
            {
                switch (Direction)
                {
                    case SplitterDirection.Left:
                        _popUp.HorizontalOffset = PopupOffset * -1;
                        break;
                    case SplitterDirection.Right:
                        _popUp.HorizontalOffset = PopupOffset;
                        break;
                    case SplitterDirection.Up:
                        _popUp.VerticalOffset = PopupOffset * -1;
                        break;
                    case SplitterDirection.Down:
                        _popUp.VerticalOffset = PopupOffset;
                        break;
                }
            }

            if (_splitButtonHeaderSite != null)
            {
                _splitButtonHeaderSite.Click += OnHeaderButtonClick;
            }
        }

        /// <summary>
        /// Marking the wheel event handled keeps it from bubbling to ancestors, such as an
        /// enclosing ScrollViewer.
        /// </summary>
        private static void OnSplitButtonMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// A request to open before the control is loaded is turned into false, and a Loaded
        /// handler re-runs coercion later. After loading, the result is true only if the value
        /// asked for is true and the button has items. A request on an empty button therefore stays
        /// closed.
        /// </summary>
        private static object CoerceIsDropDownOpen(DependencyObject element, object value)
        {
            if (!(element is SplitButton splitButton))
                return null;

            if ((bool)value && !splitButton.IsLoaded)
            {
                splitButton.Loaded += (a, b) => splitButton.CoerceValue(IsDropDownOpenProperty);
                return false;
            }

            return (bool)value && splitButton.HasItems;
        }

        private static void OnIsDropDownOpenChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is SplitButton splitButton))
                return;

            // SubTree capture sends mouse input from outside the control to the control, while
            // elements inside it, including the popup's items, still get their own input.
            if ((bool)e.NewValue)
            {
                if (!ReferenceEquals(Mouse.Captured, splitButton))
                {
                    Mouse.Capture(splitButton, CaptureMode.SubTree);
                }
            }
            else
            {
                if (ReferenceEquals(Mouse.Captured, splitButton))
                {
                    Mouse.Capture(null);
                }

                // Calling Focus once the popup closes keeps keyboard focus on the button itself.
                if (splitButton.IsKeyboardFocused)
                {
                    splitButton.Focus();
                }
            }
        }

        private void OnHeaderButtonClick(object sender, RoutedEventArgs e)
        {
            OnButtonClick();
        }

        protected virtual void OnButtonClick()
        {
            RaiseEvent(new RoutedEventArgs(ButtonClickEvent, this));
        }

        /// <summary>
        /// The order of checks matters. First, a press while focus is elsewhere only moves focus to
        /// the button and ends there. Next, a press that arrives with the button itself as original
        /// source while it holds capture, which is how an outside press reaches it, closes the
        /// popup. Last, a press on a menu item with no sub-items closes the popup and raises Click
        /// on that item.
        /// </summary>
        private static void OnMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            var splitButton = sender as SplitButton;
            if (splitButton == null) return;

            if (!splitButton.IsKeyboardFocusWithin)
            {
                splitButton.Focus();
                return;
            }

            if (ReferenceEquals(Mouse.Captured, splitButton) && e.OriginalSource == splitButton)
            {
                splitButton.ClosePopUp();
                return;
            }

            if (e.Source is MenuItem)
            {
                if (!((e.Source as MenuItem).HasItems))
                {
                    splitButton.ClosePopUp();
                    (e.Source as MenuItem).RaiseEvent(new RoutedEventArgs(ClickEvent, (e.Source as MenuItem)));
                }
            }
        }

        /// <summary>
        /// Click bubbles up from nested MenuItems to this class handler. Clicks raised by the
        /// SplitButton itself are ignored. For any child item, the popup closes and the event is
        /// marked handled, so it does not bubble past the button.
        /// </summary>
        private static void OnMenuItemClick(object sender, RoutedEventArgs e)
        {
            var splitButton = sender as SplitButton;
            var menuItem = e.OriginalSource as MenuItem;

            if (splitButton == null)
                return;

            if (menuItem == null || ReferenceEquals(menuItem, splitButton))
                return;

            splitButton.ClosePopUp();
            e.Handled = true;
        }

        /// <summary>
        /// ClearValue removes any local value, bindings included, so the value falls back to styles
        /// or the default. Only if that fallback still yields true is a local false set.
        /// </summary>
        private void ClosePopUp()
        {
            if (IsDropDownOpen)
            {
                ClearValue(IsDropDownOpenProperty);
                if (IsDropDownOpen)
                {
                    IsDropDownOpen = false;
                }
            }
        }
    }
}
