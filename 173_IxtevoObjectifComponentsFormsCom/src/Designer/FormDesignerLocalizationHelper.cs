using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    /// <summary>
    /// Maps between localized and technical property names using the designer's available
    /// properties; every lookup falls back to returning its input unchanged.
    /// </summary>
    public static class FormDesignerLocalizationHelper
    {
        public static string GetTechnicalPropertyName(
            FormDesignerWindowModel designer, string localizedPropertyName)
        {

            // Without a designer or properties pane there is nothing to map against, so the name
            // passes through as is.
            if (designer == null || designer.PropertiesPane == null)
            {
                return localizedPropertyName;
            }

            return GetTechnicalPropertyName(designer.PropertiesPane.AvailableProperties, localizedPropertyName);
        }

        public static string GetTechnicalPropertyName(
            IEnumerable<FormDesignerAvailableProperty> availableProperties, string localizedPropertyName)
        {
            if (availableProperties == null)
            {
                return localizedPropertyName;
            }

            // Materialized once so the count, emptiness and first-match checks below do not
            // enumerate the source again.
            IList<FormDesignerAvailableProperty> filteredPropByName = availableProperties.Where(
                prop => prop.LocalizedPropertyName == localizedPropertyName).ToList();
            if (filteredPropByName.Count() == 1)
            {
                // we found the property exactly once
                return filteredPropByName.Single().PropertyName;
            }
            if (!filteredPropByName.Any())
            {
                // property not found in list -> return name
                return localizedPropertyName;
            }

            // if the same localized name is possible more than once, take the first match to get some kind of result.
            return filteredPropByName.First().PropertyName;
        }

        /// <summary>
        /// Inverse of the technical-name lookup, with the same pass-through fallback when no
        /// designer or pane exists.
        /// </summary>
        public static string GetLocalizedPropertyName(
            FormDesignerWindowModel designer, string technicalPropertyName)
        {

            if (designer == null || designer.PropertiesPane == null)
            {
                return technicalPropertyName;
            }

            return GetLocalizedPropertyName(designer.PropertiesPane.AvailableProperties, technicalPropertyName);

        }

        public static string GetLocalizedPropertyName(
            IEnumerable<FormDesignerAvailableProperty> availableProperties, string technicalPropertyName)
        {
            if (availableProperties == null)
            {
                return technicalPropertyName;
            }

            // A technical name appearing twice returns the first entry's localized name, matching
            // the order of the available properties.
            IList<FormDesignerAvailableProperty> filteredPropByName = availableProperties.Where(
                prop => prop.PropertyName == technicalPropertyName).ToList();
            if (filteredPropByName.Count() == 1)
            {
                // we found the property exactly once
                return filteredPropByName.Single().LocalizedPropertyName;
            }
            if (!filteredPropByName.Any())
            {
                // property not found in list -> return name
                return technicalPropertyName;
            }

            // if the same localized name is possible more than once, take the first match to get some kind of result.
            return filteredPropByName.First().LocalizedPropertyName;
        }
    }
}
