/*
 * Declares an attached property whose value type is System.Drawing's Brushes, with a null default
 * and the usual static get and set accessors.
 */
using System.Drawing;
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    public class AttachableBrushExtension : DependencyObject
    {        
        public static readonly DependencyProperty AttachableBackgroundBrushProperty = DependencyProperty.RegisterAttached("AttachableBackgroundBrush", typeof(Brushes), typeof(AttachableBrushExtension), new UIPropertyMetadata(null));

        public static Brushes GetAttachableBackgroundBrush(DependencyObject obj)
        {
            // The cast returns null when the property is unset, because the default value is null.
            return (Brushes)obj.GetValue(AttachableBackgroundBrushProperty);
        }

        public static void SetAttachableBackgroundBrush(DependencyObject obj, Brushes value)
        {
            obj.SetValue(AttachableBackgroundBrushProperty, value);
        }
    }
}
