/*
 * Chooses the template for a filter parameter given as an XmlNode. It reads the PropertyTypeKind
 * attribute of the node's first child and maps Enum, Date and DateTime to dedicated templates,
 * with ParamTypeTemplate for everything else. The private constructor leaves Instance as the only
 * object.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors
{
    public class FilterParamTemplateSelector : DataTemplateSelector
    {
        public static FilterParamTemplateSelector Instance = new FilterParamTemplateSelector();

        private FilterParamTemplateSelector()
        {
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Requires an XmlNode with at least one child and a FrameworkElement container.
            // Anything else falls through to return null.
            if (item is XmlNode && (item as XmlNode).ChildNodes.Count > 0 && container is FrameworkElement)
            {
                XmlNode node = item as XmlNode;
                FrameworkElement element = container as FrameworkElement;
                // Only the first child node is consulted, even when the node has several children.
                XmlAttribute typeAttrib = node.ChildNodes[0].Attributes["PropertyTypeKind"];

                if (typeAttrib != null)
                {
                    // Case-sensitive comparison. For example, "date" does not match "Date" and
                    // gets ParamTypeTemplate.
                    switch (typeAttrib.Value)
                    {
                        case "Enum":
                            // FindResource throws when the resource is missing, unlike
                            // TryFindResource used by the other selectors here.
                            return element.FindResource("ParamEnumTypeTemplate") as DataTemplate;
                        case "Date":
                            return element.FindResource("ParamDateTypeTemplate") as DataTemplate;
                        case "DateTime":
                            return element.FindResource("ParamDateTimeTypeTemplate") as DataTemplate;
                        default:
                            return element.FindResource("ParamTypeTemplate") as DataTemplate;
                    }
                }
                else
                {
                    // When the first child has no PropertyTypeKind attribute, the general
                    // parameter template is used.
                    return element.FindResource("ParamTypeTemplate") as DataTemplate;
                }
            }

            return null;
        }
    }
}
