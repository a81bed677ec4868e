/*
 * Chooses a DataTemplate for an edge by name from the application's resources and caches each
 * lookup in a dictionary held by the instance. The stereotype comes from the first bound value, or
 * from the parameter when that value is not a string. A second value (bool or EdgeJoinKind) and,
 * with three values, a temporary shared-part view model decide whether Multi goes in front of the
 * key. The stereotype key is tried first, then the default template name, and an empty
 * DataTemplate is the final result, except in design mode.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class MultiEdgeDataTemplateConverter : IMultiValueConverter
    {
        public static MultiEdgeDataTemplateConverter Instance = new MultiEdgeDataTemplateConverter();

        /// <summary>
        /// The format takes the stereotype, with spaces removed, as its single placeholder; a
        /// format without {0} gives the same key for every stereotype.
        /// </summary>
        public string DataTemplateNameFormat
        {
            get => _dataTemplateNameFormat;
            set => _dataTemplateNameFormat = value;
        }

        public string DefaultDataTemplateName
        {
            get => _defaultDataTemplateName;
            set => _defaultDataTemplateName = value;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The default of IsInDesignModeProperty is true only inside a designer; there the
            // default template is returned without the Multi prefix, and the result is null if
            // that resource is missing.
            if ((bool) DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject))
                .DefaultValue)
                return FindResource(_defaultDataTemplateName, false);
            string edgeStereotype = null;
            bool isMultiEdge = false;
            // An empty values array leaves the stereotype null, so the parameter is ignored and an
            // empty template results.
            if (values.Length >= 1)
            {
                if (values[0] is string)
                {
                    edgeStereotype = (string) values[0];
                }
                else if (parameter is string)
                {
                    edgeStereotype = (string) parameter;
                }
            }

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

            // With three values, a temporary shared part also forces the Multi prefix, and a third
            // value of another type is ignored; counts other than two or three leave the flag
            // false.
            if (values.Length == 3)
            {
                if (values[1] is bool)
                {
                    isMultiEdge = (bool) values[1];
                }
                else if (values[1] is EdgeJoinKind)
                {
                    isMultiEdge = (EdgeJoinKind) values[1] != EdgeJoinKind.None;
                }

                MultiEdgeSharedPartViewModel sharedPartViewModel = values[2] as MultiEdgeSharedPartViewModel;
                isMultiEdge = isMultiEdge || (sharedPartViewModel != null && sharedPartViewModel.IsTemporary);
            }

            if (edgeStereotype == null)
                return new DataTemplate();

            edgeStereotype = edgeStereotype.Replace(" ", "");
            DataTemplate dataTemplate = null;
            // With the default format, stereotype "Data Flow" becomes DataFlowTemplate, or
            // MultiDataFlowTemplate for a multi edge, and a missing key falls back to LinkTemplate
            // or MultiLinkTemplate. A target type that cannot take a DataTemplate skips both
            // lookups and gets the empty template.
            if (typeof(DataTemplate).IsAssignableFrom(targetType))
            {
                dataTemplate = FindResource(string.Format(_dataTemplateNameFormat, edgeStereotype), isMultiEdge) ??
                               FindResource(_defaultDataTemplateName, isMultiEdge);
            }

            return dataTemplate ?? new DataTemplate();
        }

        private DataTemplate FindResource(string resourceName, bool isMultiEdge)
        {
            if (string.IsNullOrEmpty(resourceName))
            {
                return null;
            }

            string multiResourceName = isMultiEdge ? string.Format("Multi{0}", resourceName) : resourceName;
            // Misses are cached as null too, so a resource added to the application later is not
            // found by this instance under the same key. TryAdd keeps whichever value another
            // thread stored first.
            if (!CachedDataTemplates.TryGetValue(multiResourceName, out DataTemplate dataTemplate))
            {
                dataTemplate = Application.Current.TryFindResource(multiResourceName) as DataTemplate;
                CachedDataTemplates.TryAdd(multiResourceName, dataTemplate);
            }

            return dataTemplate;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Keys are final resource names with any Multi prefix; values may be null. The static
        /// Instance shares one cache across all bindings that use it.
        /// </summary>
        protected readonly ConcurrentDictionary<string, DataTemplate> CachedDataTemplates =
            new ConcurrentDictionary<string, DataTemplate>();

        private string _dataTemplateNameFormat = "{0}Template";

        private string _defaultDataTemplateName = "LinkTemplate";
    }
}
