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
            var userProperty = item as UserPropertyViewModel;

            if (userProperty != null)
            {
                string propertyType;
                switch (userProperty.PropertyTypetype)
                {
                    case PropertyTypeType.bool_type:
                        propertyType = "BooleanPropertyTemplate";
                        break;
                    case PropertyTypeType.enum_type:
                        propertyType = "EnumPropertyTemplate";
                        break;
                    case PropertyTypeType.assoc_type:
                        propertyType = "ReferencePropertyTemplate";
                        break;
                    case PropertyTypeType.inverse_reference_property_type:
                        propertyType = "DialogInverseReferencePropertyTemplate";
                        break;
                    case PropertyTypeType.int_type:
                    case PropertyTypeType.integer64_type:
                        propertyType = "NumericPropertyTemplate";
                        break;
                    case PropertyTypeType.link_type:
                        propertyType = "LinkPropertyTemplate";
                        break;
                    case PropertyTypeType.raw_type:
                        propertyType = "ByteArrayPropertyTemplate";
                        break;
                    case PropertyTypeType.date_type:
                        propertyType = "DatePropertyTemplate";
                        break;
                    case PropertyTypeType.dateTime_type:
                        propertyType = "DateTimePropertyTemplate";
                        break;
                    case PropertyTypeType.string_type:
                        propertyType = "StringPropertyTemplate";
                        break;
                    case PropertyTypeType.double_type:
                        propertyType = "DoublePropertyTemplate";
                        break;
                    case PropertyTypeType.large_string_type:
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
                return Application.Current.TryFindResource(propertyType) as DataTemplate;
            }

            if (item is InverseUserPropertyViewModel)
            {
                return Application.Current.TryFindResource("InversePropertyTemplate") as DataTemplate;
            }

            return null;
        }
    }
}
