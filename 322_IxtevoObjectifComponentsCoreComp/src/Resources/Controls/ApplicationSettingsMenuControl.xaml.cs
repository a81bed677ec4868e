/*
 * Code-behind for a settings menu control that hosts a popup named BackstageMenuPopup. After the
 * template is applied, it subscribes to the enclosing Window's Deactivated event and closes the
 * popup from there. Its static placement callback puts the popup to the right of the target and
 * pulls it upward, so the popup's bottom edge lands at a fixed distance below the target's top.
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
    /// Interaction logic for ApplicationSettingsMenuControl.xaml
    /// </summary>
    public partial class ApplicationSettingsMenuControl : UserControl
    {
        private ExtendedPopup _popup;
        /// <summary>
        /// Defaults to false. OnWindowDeactivated sets the popup's own IsOpen, not this property.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(ApplicationSettingsMenuControl), new FrameworkPropertyMetadata(false));
        private static int borderWidth = 1;
        public ApplicationSettingsMenuControl()
        {
            this.InitializeComponent();

        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // No Window ancestor means no deactivation handler, so the popup stays open when focus
            // moves away.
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
        /// Unlike the sibling menu controls, this placement depends on the popup height. The
        /// popup's bottom edge sits at twice the target height plus 7 scaled units below the
        /// target's top.
        /// </summary>
        public static CustomPopupPlacement[] PlacePopup(Size popupSize, Size targetSize, Point offset)
        {
            double screenScale = UiHelper.GetScreenScale();
            Point main = new Point(0, 0);

             
            main.X = targetSize.Width;            
            // Example: popup height 300, target height 40, scale 1 gives -300 + 80 + 7 = -213. The
            // popup then spans from 213 above the target's top to 87 below it.
            main.Y = - popupSize.Height + (targetSize.Height * 2 + 7 * screenScale);
            return new CustomPopupPlacement[] { new CustomPopupPlacement(main, PopupPrimaryAxis.Horizontal) };
        }
    }
}
