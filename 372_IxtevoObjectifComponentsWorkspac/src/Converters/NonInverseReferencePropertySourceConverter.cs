/*
 * Builds the list of reference property types offered as choices, starting from element reference
 * and process reference. The named component may be unavailable in the product. In that case the
 * process reference type is dropped for a property with no source name, unless the property
 * already has that type. The result is a fresh list sorted by the display text that
 * PropertyTypeTypeToTextConverter gives each type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Converters
{
    /// <summary>
    /// <inheritdoc />
    /// </summary>
    public class NonInverseReferencePropertySourceConverter : IMultiValueConverter
    {
        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static NonInverseReferencePropertySourceConverter Instance = new NonInverseReferencePropertySourceConverter();

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isPlatformComponentAvailable = false;

            try
            {
                // Any failure of the profile lookup leaves the flag false, which lets the
                // filtering branch below run.
                isPlatformComponentAvailable = ProfileService.IsComponentAvailableInProduct("Ixtevo.Objectif.Components.ModelingComponent");
            }
            catch
            {
                // ignored
            }

            IList<PropertyTypeType> availablePropertyTypes = new List<PropertyTypeType>
            {
                PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY, PropertyTypeType.PTT_PROCESSREFERENCEPROPERTY
            };

            // Filtering applies only when there are exactly two values: first the source name,
            // then the current type. Any other count keeps both types.
            if (values != null && values.Length == 2)
            {
                PropertyTypeType currentPropertyTypeType;

                try
                {
                    if (!isPlatformComponentAvailable)
                    {
                        string SourceName = (string)values[0];
                        // If either cast throws, the exception is swallowed and the list keeps
                        // both entries. This happens when the first value is not a string, or when
                        // the second cannot be unboxed to PropertyTypeType.
                        currentPropertyTypeType = (PropertyTypeType)values[1];

                        // Example: a property with a null source name and current type element
                        // reference loses the process option, so only element reference is
                        // returned.
                        if (SourceName == null && currentPropertyTypeType != PropertyTypeType.PTT_PROCESSREFERENCEPROPERTY)
                        {
                            availablePropertyTypes.Remove(PropertyTypeType.PTT_PROCESSREFERENCEPROPERTY);
                        }
                    }
                }
                catch
                {
                    // silence exception .... no harm done
                }
            }

            List<PropertyTypeType> propertyTypes = availablePropertyTypes.ToList();
            // Sorting by text means the order follows the display strings, not the enum values.
            propertyTypes.Sort(ComparePropertyTypeTypes);

            return propertyTypes;
        }

        /// <summary>
        /// Compares Property Type Types
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns>-1, 0, 1</returns>
        private static int ComparePropertyTypeTypes(PropertyTypeType p1, PropertyTypeType p2)
        {
            // The text comparison uses string.CompareTo, which is culture-sensitive; only the sign
            // of the result matters to Sort.
            return PropertyTypeTypeToTextConverter.GetPropertyTypeTypeText(p1).CompareTo(PropertyTypeTypeToTextConverter.GetPropertyTypeTypeText(p2));
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
