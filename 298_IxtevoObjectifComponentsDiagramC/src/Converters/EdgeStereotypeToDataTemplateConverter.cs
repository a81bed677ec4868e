/*
 * Picks a DataTemplate for an edge from the application's resources by building a key from the
 * converter parameter and the edge stereotype, with spaces removed from both. The first bound
 * value is the stereotype, and an optional second value, a bool or an EdgeJoinKind, marks a multi
 * edge, which puts Multi in front of the key. It tries the key with the stereotype first, then the
 * key without it, and ends with an empty DataTemplate, so the binding never receives null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class EdgeStereotypeToDataTemplateConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            DataTemplate dataTemplate = null;
            bool isMultiEdge = false;
            string edgeStereotype = null;
            string parameterString = null;

            if (parameter is string)
            {
                parameterString = ((string) parameter).Replace(" ", "");
            }

            if (values.Length > 0)
            {
                if (values[0] is string)
                {
                    edgeStereotype = ((string) values[0]).Replace(" ", "");
                }
            }

            // The multi flag is read only when exactly two values are bound; any other count
            // leaves it false.
            if (values.Length == 2)
            {
                if (values[1] is bool)
                {
                    isMultiEdge = (bool) values[1];
                }
                else if (values[1] is EdgeJoinKind)
                {
                    isMultiEdge = (EdgeJoinKind) values[1] != EdgeJoinKind.None;
                }
            }

            // With parameter "Edge Label" and stereotype "Uses" the key is
            // EdgeLabelUsesDataTemplate, or MultiEdgeLabelUsesDataTemplate for a multi edge. The
            // target type check applies only to this first lookup; the fallback below runs for any
            // target type.
            if (!string.IsNullOrEmpty(edgeStereotype) && !string.IsNullOrEmpty(parameterString) &&
                typeof(DataTemplate).IsAssignableFrom(targetType))
            {
                dataTemplate = FindResource(string.Format(_dataTemplateNameFormat, parameterString, edgeStereotype),
                    isMultiEdge);
            }

            if (dataTemplate == null && !string.IsNullOrEmpty(parameterString))
            {
                dataTemplate = FindResource(string.Format(_dataTemplateNameFormat, parameterString, ""), isMultiEdge);
            }

            if (dataTemplate == null)
            {
                dataTemplate = new DataTemplate();
            }

            return dataTemplate;
        }

        private static DataTemplate FindResource(string resourceName, bool isMultiEdge)
        {
            if (string.IsNullOrEmpty(resourceName))
            {
                return null;
            }

            if (isMultiEdge)
            {
                resourceName = string.Format("Multi{0}", resourceName);
            }

            // TryFindResource gives null for a missing key, and a resource of another type also
            // becomes null through the as cast.
            return Application.Current.TryFindResource(resourceName) as DataTemplate;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private readonly string _dataTemplateNameFormat = "{0}{1}DataTemplate";
    }
}
