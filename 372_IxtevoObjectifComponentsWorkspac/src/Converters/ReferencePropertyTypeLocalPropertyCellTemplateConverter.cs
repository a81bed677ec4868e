/*
 * Chooses the cell DataTemplate for a property type's local-property column, resolving it by key
 * from application resources. Element reference properties get the reference template; every other
 * input gets the not-editable one.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Converters
{
    /// <summary>
    /// <inheritdoc />
    /// </summary>
    public class ReferencePropertyTypeLocalPropertyCellTemplateConverter : IValueConverter
    {
        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static ReferencePropertyTypeLocalPropertyCellTemplateConverter Instance = new ReferencePropertyTypeLocalPropertyCellTemplateConverter();

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This is the default key, used for null, for non-PropertyTypeType values and for
            // every property type except element reference.
            string cellTemplateName = "NotEditableCellTemplate";

            if (value != null && value is PropertyTypeType)
            {
                if ((PropertyTypeType) value == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
                {
                    cellTemplateName = "ReferencePropertyTypeLocalPropertyCellTemplate";
                }

                // For an enum input the resource is cast to DataTemplate, so a resource of another
                // type yields null. The path below returns the resource whatever its type.
                return Application.Current.TryFindResource(cellTemplateName) as DataTemplate;
            }

            return Application.Current.TryFindResource(cellTemplateName);
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
