/*
 * A toggle button that shows pop-out content in the template's PART_Popout popup, positioned by a
 * custom placement callback chosen from PopOutDirection each time the button is checked. Several
 * paths uncheck it: the application losing activation, the owner window changing state, a left
 * click inside the popup when AcceptOnClick is set and PopOutStaysOpen is not, Enter with
 * CloseOnReturn, and Escape. Accepting by click or Enter also runs OnSelectionAcceptedCommand when
 * one is set. Loaded and Unloaded pair up the application and window subscriptions, and mouse
 * enter and leave switch the popup's StaysOpen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class PopOutButton : ToggleButton
    {
        /// <summary>
        /// Set in OnApplyTemplate from the PART_Popout template part; it stays null if the template
        /// has no Popup of that name.
        /// </summary>
        private Popup _popup;
        private DateTime _popupCloseTimestamp = DateTime.MinValue;
        public static DependencyProperty PopOutDirectionProperty;
        public static DependencyProperty PopOutContentProperty;
        public static DependencyProperty PopOutCloseButtonProperty;
        /// <summary>
        /// Registered under the name MaxPopOutWidth, which bindings and style setters use;
        /// MaxDropDownHeightProperty likewise registers MaxPopOutHeight.
        /// </summary>
        public static DependencyProperty MaxDropDownWidthProperty;
        public static DependencyProperty MaxDropDownHeightProperty;
        public static DependencyProperty MinPopOutWidthProperty;
        public static DependencyProperty MinPopOutHeightProperty;
        public static DependencyProperty PopOutMarginProperty;
        public static DependencyProperty IsResizableProperty;
        public static DependencyProperty CloseButtonVisibilityProperty;
        /// <summary>
        /// Executed with a null parameter and a null target when a selection is accepted by click
        /// or Enter. With a null target, RoutedCommand routes from the element that holds keyboard
        /// focus.
        /// </summary>
        public static readonly DependencyProperty OnSelectionAcceptedCommandProperty;

        /// <summary>
        /// When true, a click inside the popup does not uncheck the button, and leaving the button
        /// keeps the popup's StaysOpen at true.
        /// </summary>
        public static DependencyProperty PopOutStaysOpenProperty;
        /// <summary>
        /// Defaults to true. When false, left clicks inside the popup neither uncheck the button
        /// nor run the accept command.
        /// </summary>
        public static DependencyProperty AcceptOnClickProperty;
        /// <summary>
        /// Defaults to true. It governs only whether Enter unchecks the button; the accept command
        /// runs on Enter either way, and Escape always unchecks.
        /// </summary>
        public static DependencyProperty CloseOnReturnProperty;
        /// <summary>
        /// Template part PART_PopOutCloseButtonContainer. The right-hand placement uses its size to
        /// centre the container over the button.
        /// </summary>
        private Border _popOutCloseButtonContainer;
        /// <summary>
        /// The window found at load is kept so that Unloaded detaches StateChanged from that same
        /// instance.
        /// </summary>
        private Window _ownerWindow;

        public PopOutDirection PopOutDirection
        {
            get { return (PopOutDirection)GetValue(PopOutDirectionProperty); }
            set { SetValue(PopOutDirectionProperty, value); }
        }

        public object PopOutContent
        {
            get { return GetValue(PopOutContentProperty); }
            set { SetValue(PopOutContentProperty, value); }
        }

        public object PopOutCloseButton
        {
            get { return GetValue(PopOutCloseButtonProperty); }
            set { SetValue(PopOutCloseButtonProperty, value); }
        }

        public double MaxPopOutWidth
        {
            get { return (double)GetValue(MaxDropDownWidthProperty); }
            set { SetValue(MaxDropDownWidthProperty, value); }
        }

        public double MaxPopOutHeight
        {
            get { return (double)GetValue(MaxDropDownHeightProperty); }
            set { SetValue(MaxDropDownHeightProperty, value); }
        }

        public double MinPopOutWidth
        {
            get { return (double)GetValue(MinPopOutWidthProperty); }
            set { SetValue(MinPopOutWidthProperty, value); }
        }

        public double MinPopOutHeight
        {
            get { return (double)GetValue(MinPopOutHeightProperty); }
            set { SetValue(MinPopOutHeightProperty, value); }
        }

        public Thickness PopOutMargin
        {
            get { return (Thickness)GetValue(PopOutMarginProperty); }
            set { SetValue(PopOutMarginProperty, value); }
        }

        public bool IsResizable
        {
            get { return (bool)GetValue(IsResizableProperty); }
            set { SetValue(IsResizableProperty, value); }
        }

        public Visibility CloseButtonVisibility
        {
            get { return (Visibility)GetValue(CloseButtonVisibilityProperty); }
            set { SetValue(CloseButtonVisibilityProperty, value); }
        }

        public RoutedCommand OnSelectionAcceptedCommand
        {
            get { return (RoutedCommand)GetValue(OnSelectionAcceptedCommandProperty); }
            set { SetValue(OnSelectionAcceptedCommandProperty, value); }
        }

        public bool PopOutStaysOpen
        {
            get { return (bool)GetValue(PopOutStaysOpenProperty); }
            set { SetValue(PopOutStaysOpenProperty, value); }
        }

        public bool AcceptOnClick
        {
            get { return (bool)GetValue(AcceptOnClickProperty); }
            set { SetValue(AcceptOnClickProperty, value); }
        }

        public bool CloseOnReturn
        {
            get { return (bool)GetValue(CloseOnReturnProperty); }
            set { SetValue(CloseOnReturnProperty, value); }
        }

        #region "Construtors / Init"
        /// <summary>
        /// Registers each dependency property and the default style key once per type.
        /// AcceptOnClick and CloseOnReturn default to true, the maximum sizes default to infinity
        /// and the minimum sizes to zero.
        /// </summary>
        static PopOutButton()
        {
            PopOutDirectionProperty = DependencyProperty.Register("PopOutDirection", typeof(PopOutDirection), typeof(PopOutButton), new PropertyMetadata(PopOutDirection.Right));

            PopOutContentProperty = DependencyProperty.Register("PopOutContent", typeof(object), typeof(PopOutButton), new PropertyMetadata(null));
            PopOutCloseButtonProperty = DependencyProperty.Register("PopOutCloseButton", typeof (object), typeof (PopOutButton), new UIPropertyMetadata(null));
            MaxDropDownWidthProperty = DependencyProperty.Register("MaxPopOutWidth", typeof(double), typeof(PopOutButton), new PropertyMetadata(Double.PositiveInfinity));
            MaxDropDownHeightProperty = DependencyProperty.Register("MaxPopOutHeight", typeof(double), typeof(PopOutButton), new PropertyMetadata(Double.PositiveInfinity));
            MinPopOutWidthProperty = DependencyProperty.Register("MinPopOutWidth", typeof(double), typeof(PopOutButton), new PropertyMetadata((Double) 0));
            MinPopOutHeightProperty = DependencyProperty.Register("MinPopOutHeight", typeof(double), typeof(PopOutButton), new PropertyMetadata((Double)0));
            PopOutMarginProperty = DependencyProperty.Register("PopOutMargin", typeof (Thickness), typeof (PopOutButton), new PropertyMetadata(new Thickness()));
            IsResizableProperty = DependencyProperty.Register("IsResizable", typeof(bool), typeof(PopOutButton), new PropertyMetadata(false));
            CloseButtonVisibilityProperty = DependencyProperty.Register("CloseButtonVisibility", typeof(Visibility), typeof (PopOutButton), new PropertyMetadata(Visibility.Visible));
            OnSelectionAcceptedCommandProperty = DependencyProperty.Register(
                "OnSelectionAcceptedCommand", 
                typeof(RoutedCommand),
                typeof(PopOutButton),
                new PropertyMetadata(null));
            PopOutStaysOpenProperty = DependencyProperty.Register(
               "PopOutStaysOpen",
               typeof(bool),
               typeof(PopOutButton),
               new PropertyMetadata(false));
            AcceptOnClickProperty = DependencyProperty.Register(
               "AcceptOnClick",
               typeof(bool),
               typeof(PopOutButton),
               new PropertyMetadata(true));
            CloseOnReturnProperty = DependencyProperty.Register(
               "CloseOnReturn",
               typeof(bool),
               typeof(PopOutButton),
               new PropertyMetadata(true));

            
            // Points default style lookup at this type, so the style keyed by PopOutButton
            // supplies the template and its named parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopOutButton), new FrameworkPropertyMetadata(typeof(PopOutButton)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Both part lookups tolerate absence, because a missing or differently typed element
            // yields null through the as cast.
            _popup = GetTemplateChild("PART_Popout") as Popup;
            if (_popup != null)
            {
                _popup.PreviewMouseLeftButtonUp += Popup_OnPreviewMouseLeftButtonUp;
                _popup.KeyDown += Popup_OnKeyDown;
            }
            _popOutCloseButtonContainer = GetTemplateChild("PART_PopOutCloseButtonContainer") as Border;
            Checked += Button_OnChecked;
            MouseEnter += Button_OnMouseEnter;
            MouseLeave += Button_OnMouseLeave;
            // Loaded and Unloaded can fire more than once as the button enters and leaves the
            // visual tree. This pair adds and removes the application and window handlers
            // symmetrically.
            Loaded += PopOutButton_Loaded;
            Unloaded += PopOutButton_Unloaded;
        }

        private void PopOutButton_Unloaded(object sender, RoutedEventArgs e)
        {
            if (Application.Current != null)
            {
                Application.Current.Deactivated -= OnApplicationDeactivated;
            }
            if (_ownerWindow != null)
            {
                _ownerWindow.StateChanged -= OnOwnerWindowStateChanged;
                _ownerWindow = null;
            }
        }

        private void PopOutButton_Loaded(object sender, RoutedEventArgs e)
        {
            if (Application.Current != null)
            {
                Application.Current.Deactivated += OnApplicationDeactivated;
            }
            // Looks up an ancestor Window with UiHelper. When none is found, only application
            // deactivation unchecks the button.
            _ownerWindow = UiHelper.FindAncestor<Window>(this);
            if (_ownerWindow != null)
            {
                _ownerWindow.StateChanged += OnOwnerWindowStateChanged;
            }
        }

        private void OnApplicationDeactivated(object sender, EventArgs e)
        {
            IsChecked = false;
        }

        /// <summary>
        /// Minimising, maximising or restoring the owner window unchecks the button, as application
        /// deactivation does above.
        /// </summary>
        private void OnOwnerWindowStateChanged(object sender, EventArgs e)
        {
            IsChecked = false;
        }

        /// <summary>
        /// Normally sender is the popup this handler was attached to. When the click originates on
        /// the popup element itself, the popup is looked up instead with UiHelper.TryFindParent
        /// from the original source. The method returns if that lookup yields nothing.
        /// </summary>
        private void Popup_OnPreviewMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            var popup = sender as Popup;
            if (popup == null || (e.OriginalSource is Popup))
            {
                popup = UiHelper.TryFindParent<Popup>((DependencyObject) e.OriginalSource);
            }

            if(popup == null)
                return;

            if(!AcceptOnClick)
                return;

            // Unchecks before running the command. With PopOutStaysOpen set, the button stays
            // checked but the command still runs.
            if (!PopOutStaysOpen)
                this.IsChecked = false;

            if (OnSelectionAcceptedCommand != null)
            {
                OnSelectionAcceptedCommand.Execute(null, null);
                return;
            }
        }

        private void Popup_OnKeyDown(object sender, KeyEventArgs e)
        {
            //From the key down event we want to override the default behaviour
            //from the toggle button as we are using a popup in here.

            if (!(sender is Popup) || (e.OriginalSource is Popup))
                return;

            // The check above limits handling to keys raised by elements inside the popup content,
            // not by the popup element itself. Enter runs the accept command whether or not
            // CloseOnReturn unchecks the button.
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                if (CloseOnReturn)
                    this.IsChecked = false;
                if (OnSelectionAcceptedCommand != null)
                {
                    OnSelectionAcceptedCommand.Execute(null, null);
                    return;
                }
            }
            else if (e.Key == Key.Escape)
            {
                // Escape unchecks the button unconditionally and runs no command.
                this.IsChecked = false;
            }
        }

        /// <summary>
        /// Runs on each check, so a change to PopOutDirection takes effect the next time the button
        /// is opened. Each case sets PlacementMode.Custom and leaves all offset arithmetic to its
        /// callback.
        /// </summary>
        private void Button_OnChecked(object sender, RoutedEventArgs e)
        {
            var theButton = sender as PopOutButton;

            if (theButton == null)
                return;

            switch (theButton.PopOutDirection)
            {
                case PopOutDirection.Left:
                    _popup.Placement = PlacementMode.Custom;
                    _popup.CustomPopupPlacementCallback = CustomPopupPlacementLeftCallback;

                    break;
                case PopOutDirection.Up:
                    _popup.Placement = PlacementMode.Custom;
                    _popup.CustomPopupPlacementCallback = CustomPopupPlacementUpCallback;
                    
                    break;
                case PopOutDirection.Right:
                    _popup.Placement = PlacementMode.Custom;
                    _popup.CustomPopupPlacementCallback = CustomPopupPlacementRightCallback;
                    
                    break;
                case PopOutDirection.Down:
                    _popup.Placement = PlacementMode.Custom;
                    _popup.CustomPopupPlacementCallback = CustomPopupPlacementDownCallback;
                    
                    break;
            }
        }

        /// <summary>
        /// Keeping StaysOpen true while the pointer is over the button stops the popup from
        /// treating a click on the button as an outside click and closing by itself.
        /// </summary>
        private void Button_OnMouseEnter(object sender, MouseEventArgs e)
        {
           _popup.StaysOpen = true;
        }

        /// <summary>
        /// Restores closing on outside clicks once the pointer leaves, unless PopOutStaysOpen keeps
        /// the popup open.
        /// </summary>
        private void Button_OnMouseLeave(object sender, MouseEventArgs e)
        {
            if(!PopOutStaysOpen)
                _popup.StaysOpen = false;
        }

        #endregion

        #region "Popup Custom Callback"

        /// <summary>
        /// Placement callbacks return a point relative to the target's top-left corner. This one
        /// shifts the popup left by its own width so its right edge meets the target's left edge.
        /// Example: offset (0,0) and popup width 200 give (-200, 0).
        /// </summary>
        private CustomPopupPlacement[] CustomPopupPlacementLeftCallback(Size popupSize, Size targetSize, Point offset)
        {
            Point point = offset;
            point.X -= popupSize.Width;
            return new CustomPopupPlacement[] { new CustomPopupPlacement(point, PopupPrimaryAxis.Horizontal) };
        }

        /// <summary>
        /// Centres the popup horizontally on the target and puts its bottom edge at the target's
        /// top. Example: a popup 200 by 120 on a target 50 wide, with offset (0,0), gives X = -(100
        /// - 25) = -75 and Y = -120.
        /// </summary>
        private CustomPopupPlacement[] CustomPopupPlacementUpCallback(Size popupSize, Size targetSize, Point offset)
        {
            Point point = offset;
            point.X -= popupSize.Width / 2 - targetSize.Width / 2;
            point.Y -= popupSize.Height;

            return new CustomPopupPlacement[] { new CustomPopupPlacement(point, PopupPrimaryAxis.Vertical) };
        }

        /// <summary>
        /// Without the close-button container, the popup's top-left sits at the offset. With the
        /// container, the offset is replaced so the container is centred on the target. Example: a
        /// container 80 by 40 on a target 50 by 30 gives (-15, -5).
        /// </summary>
        private CustomPopupPlacement[] CustomPopupPlacementRightCallback(Size popupSize, Size targetSize, Point offset)
        {
            Point point = offset;
            if (_popOutCloseButtonContainer != null)
            {
                point.X = ((_popOutCloseButtonContainer.ActualWidth - targetSize.Width) / 2) * -1;
                point.Y = ((_popOutCloseButtonContainer.ActualHeight - targetSize.Height) / 2) * -1;
            }
            return new CustomPopupPlacement[] { new CustomPopupPlacement(point, PopupPrimaryAxis.Horizontal) };
        }

        /// <summary>
        /// Uses the same horizontal centring as Up, but moves Y down by the target height so the
        /// popup hangs below. Example: a popup 200 wide on a target 50 wide and 30 high gives (-75,
        /// 30).
        /// </summary>
        private CustomPopupPlacement[] CustomPopupPlacementDownCallback(Size popupSize, Size targetSize, Point offset)
        {
            Point point = offset;
            point.X -= popupSize.Width / 2 - targetSize.Width / 2;
            point.Y += targetSize.Height;
            return new CustomPopupPlacement[] { new CustomPopupPlacement(point, PopupPrimaryAxis.Vertical) };
        }
        #endregion
    }
}
