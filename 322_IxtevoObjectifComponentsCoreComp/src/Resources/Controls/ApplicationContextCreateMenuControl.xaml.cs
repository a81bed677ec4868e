/*
 * Code-behind for a menu control that hosts a popup named BackstageMenuPopup. When its template is
 * applied, it finds the enclosing Window and closes that popup each time the window is
 * deactivated. The static CustomPopupPlacementCallback property exposes PlacePopup, which puts the
 * popup flush against the target's right edge, slightly below its top.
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
    /// Interaction logic for ApplicationContextCreateMenuControl.xaml
    /// </summary>
    public partial class ApplicationContextCreateMenuControl : UserControl
    {
        private ExtendedPopup _popup;
        /// <summary>
        /// Defaults to false. The deactivation handler sets the popup's own IsOpen directly, not
        /// this property.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(ApplicationContextCreateMenuControl), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Vertical gap in unscaled units; PlacePopup multiplies it by the screen scale.
        /// </summary>
        private static int borderWidth = 1;
        public ApplicationContextCreateMenuControl()
        {
            this.InitializeComponent();

        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If the control is not inside a Window, no handler is attached and nothing closes the
            // popup on deactivation.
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
        /// Only the target width and the screen scale affect the result. For example, a target 200
        /// wide at scale 1.5 gives an offset of (200, 1.5) from the target's top-left corner. A
        /// horizontal primary axis lets WPF shift the popup sideways if it would go off screen.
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
