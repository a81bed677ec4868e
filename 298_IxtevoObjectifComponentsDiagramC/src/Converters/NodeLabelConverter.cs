using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    /// <summary>
    /// A diagram node's label: the name of its semantic element, which each node view model holds under a
    /// member of its own (SemanticElement, Requirement, Block, UseCase, ...) as Name or as a name of its own
    /// ending in Name (RequirementName, UseCaseName, FlowPortName); a note shows its Note.
    /// </summary>
    public class NodeLabelConverter : IValueConverter
    {
        public static readonly NodeLabelConverter Instance = new NodeLabelConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is GraphNodeViewModel node))
            {
                return null;
            }

            var semanticElements = node.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => property.DeclaringType.IsSubclassOf(typeof(GraphNodeViewModel))
                                   && typeof(ViewModel).IsAssignableFrom(property.PropertyType)
                                   && property.GetIndexParameters().Length == 0)
                .Select(property => property.GetValue(node, null))
                .Where(semanticElement => semanticElement != null);
            foreach (var semanticElement in semanticElements)
            {
                var nameProperties = semanticElement.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(property => property.PropertyType == typeof(string) && property.GetIndexParameters().Length == 0
                                       && property.Name.EndsWith("Name", StringComparison.Ordinal) && property.Name != "StereoTypeName")
                    .OrderBy(property => property.Name == "Name" ? 0 : 1);
                var name = nameProperties.Select(property => property.GetValue(semanticElement, null) as string).FirstOrDefault();
                if (name != null)
                {
                    return name;
                }
            }

            return node.GetType().GetProperty("Note", typeof(string))?.GetValue(node, null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
