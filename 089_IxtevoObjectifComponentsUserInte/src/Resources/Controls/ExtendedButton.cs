/*
 * Declares an attached boolean IsTransparent, false unless set, that any DependencyObject can
 * carry; nothing in this class reacts to the value, which is only stored and read through the
 * static accessors.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class ExtendedButton : DependencyObject
    {
        public static readonly DependencyProperty IsTransparentProperty = DependencyProperty.RegisterAttached("IsTransparent", typeof (bool), typeof (ExtendedButton), new FrameworkPropertyMetadata(false));
        public static bool GetIsTransparent(DependencyObject obj)
        {
            return (bool) obj.GetValue(IsTransparentProperty);
        }

        public static void SetIsTransparent(DependencyObject obj, bool value)
        {
            obj.SetValue(IsTransparentProperty, value);
        }
    }
}
