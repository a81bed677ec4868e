/*
 * Picks the name-cell template for a placeholder row by its view-model type. The template is
 * looked up by resource key from the cell container.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternXaml.Resources.Selectors
{
    public class PatternPlaceholderNameCellTemplateSelector : DataTemplateSelector
    {
        public override System.Windows.DataTemplate SelectTemplate(
          object item,
          DependencyObject container)
        {
            string str = null;
            if (item is PatternComponent.PatternViewModels.PatternElementNamePlaceholderViewModel)
                str = "PatternElementNamePlaceholderNameTemplate";
            else if (item is PatternComponent.PatternViewModels.PatternPropertyPlaceholderViewModel)
                str = "PatternPropertyPlaceholderNameTemplate";
            // Items that are neither placeholder type get no template.
            if (str == null)
                return null;
            // The container must be a FrameworkElement or the cast throws. A missing resource key
            // yields null.
            return (System.Windows.DataTemplate)((FrameworkElement)container).TryFindResource(str);
        }

        /// <summary>
        /// A shared instance that bindings or code can use without creating their own.
        /// </summary>
        public static PatternPlaceholderNameCellTemplateSelector Instance = new PatternPlaceholderNameCellTemplateSelector();
    }
}
