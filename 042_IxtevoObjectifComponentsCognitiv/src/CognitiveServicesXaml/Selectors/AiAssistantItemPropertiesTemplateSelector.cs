/*
 * Chooses the editor template for a property of an AI assistant item from its property type kind.
 * Templates are looked up by key in the application resources, so every key named here must exist
 * there; a missing key makes the selector return null.
 */
using System.Windows;
using System.Windows.Controls;

using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesXaml.Selectors
{
    public class AiAssistantItemPropertiesTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items of any other type get no template from this selector.
            var propertyViewModel = item as AiAssistantItemElementPropertyViewModel;

            if (propertyViewModel != null)
            {
                switch (propertyViewModel.PropertyTypeKind)
                {
                    case PropertyTypeKind.Boolean:
                        return Application.Current.TryFindResource("BooleanPropertyTemplate") as DataTemplate;
                    case PropertyTypeKind.Enum:
                        // Enum kinds use an assistant-specific template key, while the other kinds
                        // share generic property template keys.
                        return Application.Current.TryFindResource("AiAssistantEnumPropertyTemplate") as DataTemplate;
                    case PropertyTypeKind.Integer:
                        return Application.Current.TryFindResource("NumericPropertyTemplate") as DataTemplate;
                    case PropertyTypeKind.Link:
                        return Application.Current.TryFindResource("LinkPropertyTemplate") as DataTemplate;
                    case PropertyTypeKind.Date:
                        return Application.Current.TryFindResource("DatePropertyTemplate") as DataTemplate;
                    case PropertyTypeKind.DateTime:
                        return Application.Current.TryFindResource("DateTimePropertyTemplate") as DataTemplate;
                    case PropertyTypeKind.Text:
                        return Application.Current.TryFindResource("StringPropertyTemplate") as DataTemplate;
                    case PropertyTypeKind.Double:
                        return Application.Current.TryFindResource("DoublePropertyTemplate") as DataTemplate;
                    case PropertyTypeKind.LargeText:
                        // Large text picks the RTF template only when the format is RTF; any other
                        // format, such as plain text, falls back to the string template.
                        var resourceName = propertyViewModel.LargeTextFormat == LargeTextFormat.RTF
                            ? "RTFStringPropertyTemplate"
                            : "StringPropertyTemplate";
                        return Application.Current.TryFindResource(resourceName) as DataTemplate;
                    // Kinds without a case here are shown with the plain string template.
                    default:
                        return Application.Current.TryFindResource("StringPropertyTemplate") as DataTemplate;
                }
            }

            return null;
        }
    }
}
