/*
 * Declares two attached Brush properties, HeaderBackground and HeaderBorderBrush, with static
 * getters and setters, so styles or templates can read a header fill and a border brush set on any
 * element. Both default to null and have no change callback, so setting them does nothing until
 * something binds to them.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    /// <summary>
    /// Holds no instance state and only serves as the owner type of the registrations below.
    /// </summary>
    public class GroupBoxExtension
    {
        public static readonly DependencyProperty HeaderBackgroundProperty =
            DependencyProperty.RegisterAttached(
                "HeaderBackground",
#pragma warning disable 612
                typeof (System.Windows.Media.Brush),
#pragma warning restore 612
                typeof (GroupBoxExtension),
                new PropertyMetadata(null));

        public static readonly DependencyProperty HeaderBorderBrushProperty =
            DependencyProperty.RegisterAttached(
                "HeaderBorderBrush",
#pragma warning disable 612
                typeof(System.Windows.Media.Brush),
#pragma warning restore 612
                typeof(GroupBoxExtension),
                new PropertyMetadata(null));

        public static System.Windows.Media.Brush GetHeaderBackground(DependencyObject obj)
        {
            return (System.Windows.Media.Brush)obj.GetValue(HeaderBackgroundProperty);
        }

        public static void SetHeaderBackground(DependencyObject obj, System.Windows.Media.Brush value)
        {
            obj.SetValue(HeaderBackgroundProperty, value);
        }

        public static System.Windows.Media.Brush GetHeaderBorderBrush(DependencyObject obj)
        {
            return (System.Windows.Media.Brush)obj.GetValue(HeaderBorderBrushProperty);
        }

        public static void SetHeaderBorderBrush(DependencyObject obj, System.Windows.Media.Brush value)
        {
            obj.SetValue(HeaderBorderBrushProperty, value);
        }
        
    }
}
