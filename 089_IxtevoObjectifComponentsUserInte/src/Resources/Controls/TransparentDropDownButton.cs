/*
 * A ToggleButton that opens the ContextMenu set in DropDown instead of toggling itself. Its
 * IsChecked is bound to the menu's IsOpen, so the button appears checked while the menu is open
 * and unchecked once it closes. A click places the menu against the button on the side named by
 * DropDirection, which defaults to Bottom.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class TransparentDropDownButton : ToggleButton
    {
        public static readonly DependencyProperty DropDownProperty =
            DependencyProperty.Register("DropDown", typeof(ContextMenu), typeof(TransparentDropDownButton));

        /// <summary>
        /// Takes over the FadeInOnHover property of TransparentButton, giving this type its own
        /// default of false.
        /// </summary>
        public static readonly DependencyProperty FadeInOnHoverProperty =
            TransparentButton.FadeInOnHoverProperty.AddOwner(typeof(TransparentDropDownButton), new PropertyMetadata(false));

        public static readonly DependencyProperty HardSwitchOnHoverProperty =
            DependencyProperty.Register("HardSwitchOnHover", typeof(bool), typeof(TransparentDropDownButton), new PropertyMetadata(false));

        public static readonly DependencyProperty DropDirectionProperty =
            DependencyProperty.Register("DropDirection", typeof(PlacementMode), typeof(TransparentDropDownButton),
                new PropertyMetadata(PlacementMode.Bottom));

        public ContextMenu DropDown
        {
            get { return (ContextMenu)GetValue(DropDownProperty); }
            set { SetValue(DropDownProperty, value); }
        }

        public bool FadeInOnHover
        {
            get { return (bool)GetValue(FadeInOnHoverProperty); }
            set { SetValue(FadeInOnHoverProperty, value); }
        }

        public bool HardSwitchOnHover
        {
            get { return (bool)GetValue(HardSwitchOnHoverProperty); }
            set { SetValue(HardSwitchOnHoverProperty, value); }
        }

        public PlacementMode DropDirection
        {
            get { return (PlacementMode)GetValue(DropDirectionProperty); }
            set { SetValue(DropDirectionProperty, value); }
        }

        static TransparentDropDownButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TransparentDropDownButton),
                new FrameworkPropertyMetadata(typeof(TransparentDropDownButton)));
        }

        public TransparentDropDownButton() : base()
        {
            // The binding path passes through DropDown, so it also picks up a menu assigned after
            // construction.
            var ipcb = new Binding("DropDown.IsOpen");
            ipcb.Source = this;
            SetBinding(TransparentDropDownButton.IsCheckedProperty, ipcb);
        }

        /// <summary>
        /// Base OnClick is not called, so a click never flips IsChecked directly. With no DropDown
        /// set, clicking does nothing.
        /// </summary>
        protected override void OnClick()
        {
            if (DropDown == null)
            {
                return;
            }

            // PlacementTarget and Placement are set before IsOpen, so the menu opens already
            // positioned beside this button.
            DropDown.PlacementTarget = this;
            DropDown.Placement = DropDirection;
            DropDown.IsOpen = true;
        }
    }
}
