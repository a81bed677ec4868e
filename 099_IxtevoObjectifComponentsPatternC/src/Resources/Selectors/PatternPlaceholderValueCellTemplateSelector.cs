/*
 * Picks the value-cell template for a placeholder row. Element-name placeholders get a
 * multiple-value or single-value template depending on HasAvailableValues. Property placeholders
 * get a template only when their kind is Date, choosing a date-time or date-only template by
 * IsDateTime.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternXaml.Resources.Selectors
{
    public class PatternPlaceholderValueCellTemplateSelector : DataTemplateSelector
    {
        public override System.Windows.DataTemplate SelectTemplate(
          object item,
          DependencyObject container)
        {
            string str = null;
            if (item is PatternElementNamePlaceholderViewModel placeholderViewModel)
                str = placeholderViewModel.HasAvailableValues ? "PatternElementNamePlaceholderValueMultipleTemplate" : "PatternElementNamePlaceholderValueSingleTemplate";
            else if (item is PatternPropertyPlaceholderViewModel placeholderViewModel1 && placeholderViewModel1.PropertyTypeKind == PropertyTypeKind.Date)
                str = placeholderViewModel1.IsDateTime ? "PatternPropertyPlaceholderValueDateTimeTemplate" : "PatternPropertyPlaceholderValueDateTemplate";
            if (str == null)
                return null;
            // Looked up from the container's resources; a missing key gives null, and a container
            // that is not a FrameworkElement throws.
            return (System.Windows.DataTemplate)((FrameworkElement)container).TryFindResource(str);
        }

        /// <summary>
        /// A shared instance that bindings or code can use without creating their own.
        /// </summary>
        public static PatternPlaceholderValueCellTemplateSelector Instance = new PatternPlaceholderValueCellTemplateSelector();
    }
}
