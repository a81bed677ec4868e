/*
 * Code-behind for a menu control built around a popup named BackstageMenuPopup. Applying the
 * template hooks the enclosing Window's Deactivated event, and the handler closes that popup so it
 * is not left open when the window loses focus. A static placement callback places the popup's
 * left edge at the target's right edge and one scaled border width below the target's top.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    /// <summary>
    /// Interaction logic for ApplicationContextMenuControl.xaml
    /// </summary>
    public partial class ApplicationContextMenuControl : UserControl
    {
        private ExtendedPopup _popup;
        /// <summary>
        /// Defaults to false. This property is separate from the popup's IsOpen, which
        /// OnWindowDeactivated writes directly.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(ApplicationContextMenuControl), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Offset in unscaled units, scaled in PlacePopup.
        /// </summary>
        private static int borderWidth = 1;
        public ApplicationContextMenuControl()
        {
            this.InitializeComponent();

        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If the control is not inside a Window, the popup never closes automatically.
            Window parent = UiHelper.TryFindParent<Window>(this);
            _popup = this.BackstageMenuPopup;

            if (parent != null)
            {
                parent.Deactivated += new EventHandler(OnWindowDeactivated);
            }

        }

        private void OnWindowDeactivated(object sender, EventArgs e)
        {
            if ((sender is Window))
            {
                _popup.IsOpen = false;

            }

        }

        /// <summary>
        /// Determines whether the popup window is opened or closed.
        /// </summary>
        public bool IsOpen
        {
            get { return (bool)this.GetValue(IsOpenProperty); }
            set { this.SetValue(IsOpenProperty, value); }
        }
        public static CustomPopupPlacementCallback CustomPopupPlacementCallback
        {
            get
            {

                return PlacePopup;
            }
        }
        /// <summary>
        /// Offsets are relative to the target's top-left corner. For example, a target width of 150
        /// at scale 1.25 yields (150, 1.25). The horizontal primary axis lets WPF move the popup
        /// sideways when it does not fit on screen.
        /// </summary>
        public static CustomPopupPlacement[] PlacePopup(Size popupSize, Size targetSize, Point offset)
        {
            double screenScale = UiHelper.GetScreenScale();
            Point main = new Point(0, 0);

            main.X = targetSize.Width;
            main.Y = borderWidth * screenScale;
            return new CustomPopupPlacement[] { new CustomPopupPlacement(main, PopupPrimaryAxis.Horizontal) };
        }
    }
}
