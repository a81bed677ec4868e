/*
 * Picks a data template from the item's StereoTypeName, read through reflection, and tries three
 * keys in order. First comes the stereotype plus DataTemplate, then the item type's name plus
 * DefaultTemplate, then FallbackDataTemplate with a trace warning. Items without that property get
 * null.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Selectors
{
    public class StereotypeNameTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var type = item.GetType();
            var property = type.GetProperty("StereoTypeName");
            var defaultKey = type.Name;

            if (property == null)
                return null;

            var resourceKey = (string)property.GetValue(item, null);
            // Unlike the style selector, spaces are kept. A null stereotype yields just
            // DataTemplate, since concatenating null adds nothing. A type Foo with stereotype
            // Actor tries ActorDataTemplate, then FooDefaultTemplate.
            resourceKey += "DataTemplate";
            var frameworkElement = (FrameworkElement)container;
            var hierarchicalDataTemplate = (DataTemplate) frameworkElement.TryFindResource(resourceKey);
            if (hierarchicalDataTemplate == null)
                hierarchicalDataTemplate = (DataTemplate)frameworkElement.TryFindResource(defaultKey + "DefaultTemplate");
            if (hierarchicalDataTemplate == null)
            {
                hierarchicalDataTemplate = (DataTemplate)frameworkElement.TryFindResource("FallbackDataTemplate");
                Trace.TraceWarning("StereotypeNameTemplateSelector: Undefined DataTemplate {0} and Fallback Template {1}. Using FallbackDataTemplate.", resourceKey, defaultKey + "DefaultTemplate");
            }
            return hierarchicalDataTemplate;
        }
    }
}
