/*
 * Code-behind for an application menu control whose popup closes when the host window loses focus
 * and opens just below a product icon area in that window. OnApplyTemplate stores the popup, finds
 * the parent window, subscribes to its Deactivated event and, if the window contains a
 * ContentControl named "ApplicationProductTypoIconArea", makes that element the popup's placement
 * target. PlacePopup, exposed as a delegate through CustomPopupPlacementCallback, positions the
 * popup one border width to the right and a scaled gap below that target.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    /// <summary>
    /// Interaction logic for ApplicationMenuControl.xaml
    /// </summary>
    public partial class ApplicationMenuControl : UserControl
    {
        private ExtendedPopup _popup;
        private ContentControl _productIcon;
        public ApplicationMenuControl()
        {
            InitializeComponent();
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var window = UiHelper.TryFindParent<Window>(this);
            // The popup is stored before the window check, so _popup is set even when no parent
            // window is found.
            _popup = BackstageMenuPopup;
            if (window == null)
            {
                return;
            }

            // Switching away from the window then closes the popup through OnWindowDeactivated.
            window.Deactivated += OnWindowDeactivated;

            _productIcon = UiHelper.FindVisualChildByName<ContentControl>(window, "ApplicationProductTypoIconArea");
            if (_productIcon != null)
            {
                // If the named area is not found, the popup keeps whatever placement target it
                // already had.
                _popup.PlacementTarget = _productIcon;
            }
        }

        private void OnWindowDeactivated(object sender, System.EventArgs e)
        {
            var window = sender as Window;
            if (window == null)
            {
                return;
            }

            _popup.IsOpen = false;
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// Each read creates a new delegate wrapping PlacePopup, ready to assign to a popup's
        /// CustomPopupPlacementCallback.
        /// </summary>
        public static CustomPopupPlacementCallback CustomPopupPlacementCallback { get { return new CustomPopupPlacementCallback(PlacePopup); } }

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(ApplicationMenuControl), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Horizontal offset that PlacePopup applies from the target's left edge.
        /// </summary>
        static int borderWidth = 1;

        /// <summary>
        /// The popup size and offset arguments are ignored. Example: target height 30 and scale
        /// 1.25 give align (1, 30 + 8.75 = 38.75), which places the popup 7 scaled units below the
        /// target's bottom.
        /// </summary>
        public static CustomPopupPlacement[] PlacePopup(Size popupSize, Size targetSize, Point offset)
        {
            var scaleFactor = UiHelper.GetScreenScale();
            Point align = new Point(0, 0);
            align.X = borderWidth;
            align.Y = targetSize.Height + 7 * scaleFactor;
            return new CustomPopupPlacement[] { new CustomPopupPlacement(align, PopupPrimaryAxis.Horizontal) };
        }
    }
}
