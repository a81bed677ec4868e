/*
 * Declares an inheritable boolean attached property with default false. Setting it on a container
 * makes descendants in the element tree read the same value through GetUseLightScrollViewerStyle,
 * unless a descendant sets its own.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class ExtendedScrollViewer : DependencyObject
    {
        public static readonly DependencyProperty UseLightScrollViewerStyleProperty =
            DependencyProperty.RegisterAttached("UseLightScrollViewerStyle", typeof(bool), typeof(ExtendedScrollViewer), new System.Windows.FrameworkPropertyMetadata(false,
            FrameworkPropertyMetadataOptions.Inherits));

        public static bool GetUseLightScrollViewerStyle(DependencyObject obj)
        {
            return (bool)obj.GetValue(UseLightScrollViewerStyleProperty);
        }

        public static void SetUseLightScrollViewerStyle(DependencyObject obj, bool value)
        {
            obj.SetValue(UseLightScrollViewerStyleProperty, value);
        }
    }
}
