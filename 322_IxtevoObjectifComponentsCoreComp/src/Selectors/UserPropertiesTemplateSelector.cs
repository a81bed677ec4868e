/*
 * Maps a user property view model to a data template by its property type, looking keys up in
 * application resources rather than near the container. UserPropertyViewModel is tested first and
 * InverseUserPropertyViewModel second; anything else gets null.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Selectors
{
    public class UserPropertiesTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The as cast lets any other item type fall through to the inverse check.
            var userProperty = item as UserPropertyViewModel;

            if (userProperty != null)
            {
                string propertyType;
                // Each property type names one resource key, several types share a key, and
                // unknown types fall back to the string template.
                switch (userProperty.PropertyTypetype)
                {
                    case PropertyTypeType.PTT_BOOLEANPROPERTY:
                        propertyType = "BooleanPropertyTemplate";
                        break;
                    case PropertyTypeType.PTT_ENUMPROPERTY:
                        propertyType = "EnumPropertyTemplate";
                        break;
                    // Element references and inverse references use different templates; the
                    // inverse one is the dialog variant.
                    case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                        propertyType = "ReferencePropertyTemplate";
                        break;
                    case PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY:
                        propertyType = "DialogInverseReferencePropertyTemplate";
                        break;
                    // Integer and numeric properties share one template.
                    case PropertyTypeType.PTT_INTPROPERTY:
                    case PropertyTypeType.PTT_NUMERICPROPERTY:
                        propertyType = "NumericPropertyTemplate";
                        break;
                    case PropertyTypeType.PTT_LINKPROPERTY:
                        propertyType = "LinkPropertyTemplate";
                        break;
                    case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
                        propertyType = "ByteArrayPropertyTemplate";
                        break;
                    case PropertyTypeType.PTT_DATEPROPERTY:
                        propertyType = "DatePropertyTemplate";
                        break;
                    case PropertyTypeType.PTT_DATETIMEPROPERTY:
                        propertyType = "DateTimePropertyTemplate";
                        break;
                    case PropertyTypeType.PTT_STRINGPROPERTY:
                        propertyType = "StringPropertyTemplate";
                        break;
                    case PropertyTypeType.PTT_DOUBLEPROPERTY:
                        propertyType = "DoublePropertyTemplate";
                        break;
                    case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                        // Large text gets the RTF template only when its format is RTF; every
                        // other format is edited like a plain string.
                        if (userProperty.LargeTextFormat == LargeTextFormat.RTF)
                        {
                            propertyType = "RTFStringPropertyTemplate";
                        }
                        else
                        {
                            propertyType = "StringPropertyTemplate";
                        }
                        break;
                    default:
                        // fallback
                        propertyType = "StringPropertyTemplate";
                        break;
                }
                // Application.Current must be set. A missing key, or a resource that is not a
                // DataTemplate, gives null.
                return Application.Current.TryFindResource(propertyType) as DataTemplate;
            }

            if (item is InverseUserPropertyViewModel)
            {
                // Inverse properties are not split by property type and always share one template.
                return Application.Current.TryFindResource("InversePropertyTemplate") as DataTemplate;
            }

            return null;
        }
    }
}
