/*
 * Picks the template for an element-name placeholder's value. It uses MultipleValueTemplate when
 * the placeholder has available values and SimpleValueTemplate otherwise; both are set as
 * properties, typically from XAML.
 */
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternXaml.Resources.Selectors
{
    public class PatternElementNameValueTemplateSelector : DataTemplateSelector
    {
        public System.Windows.DataTemplate SimpleValueTemplate { get; set; }

        public System.Windows.DataTemplate MultipleValueTemplate { get; set; }

        public override System.Windows.DataTemplate SelectTemplate(
          object item,
          DependencyObject container)
        {
            // Any other item, null included, gets no template.
            return !(item is PatternElementNamePlaceholderViewModel placeholderViewModel) ? null : (placeholderViewModel.HasAvailableValues ? this.MultipleValueTemplate : this.SimpleValueTemplate);
        }
    }
}
