/*
 * Picks an element style by reading the item's StereoTypeName property through reflection, so it
 * works on any item type that has one. The key is the value with spaces removed plus Style, for
 * example Use Case gives UseCaseStyle. StereotypeNameDefaultStyle is used when that key is missing
 * or the value is null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Selectors
{
    public class StereotypeNameStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            var property = item.GetType().GetProperty("StereoTypeName");
            var contentControl = (FrameworkElement) container;
            if (property == null)
                return null; //Let the StyleSelector base class apply the default Style
            Style style;
            var stereoTypeName = (string) property.GetValue(item, null);
            var resourceName = stereoTypeName == null ? null : (stereoTypeName.Replace(" ", "")) + "Style";
            style = resourceName == null ? null : (Style) contentControl.TryFindResource(resourceName);
            if (style == null)
            {
                style = (Style) contentControl.TryFindResource("StereotypeNameDefaultStyle");
            }
            return style;
        }
    }
}
