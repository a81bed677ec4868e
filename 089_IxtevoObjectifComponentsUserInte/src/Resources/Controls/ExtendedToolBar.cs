/*
 * Declares the HideOverflowArea attached boolean, default false, with static get and set
 * accessors. It has no change callback, so setting it only stores the value for whatever reads it.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    using System.Windows;

    public class ExtendedToolBar : DependencyObject
    {
        public static readonly DependencyProperty HideOverflowAreaProperty =
            DependencyProperty.RegisterAttached("HideOverflowArea", typeof(bool), typeof(ExtendedToolBar), 
                new FrameworkPropertyMetadata(false));

        public static bool GetHideOverflowArea(DependencyObject obj)
        {
            return (bool)obj.GetValue(ExtendedToolBar.HideOverflowAreaProperty);
        }

        public static void SetHideOverflowArea(DependencyObject obj, bool value)
        {
            obj.SetValue(ExtendedToolBar.HideOverflowAreaProperty, value);
        }
    }
}
