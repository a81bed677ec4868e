using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Xml;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    /// <summary>
    /// Converter that takes a XmlNode value and finds the AcceptedValues member for it in the supplied ListCollectionView.
    /// </summary>
    public class ContextFilterAcceptedValuesConverter : IMultiValueConverter
    {
        public static ContextFilterAcceptedValuesConverter Instance = new ContextFilterAcceptedValuesConverter();

        private ContextFilterAcceptedValuesConverter()
        { }
        
        /// <summary>
        /// Finds the accepted values of the context filter property matching the given navigation path and property name.
        /// </summary>
        /// <param name="values">values[0] is the ListCollectionView of context filter properties,
        /// values[1] holds the navigation path node, values[2] holds the property name node.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Enumeration of accepted values to apply.</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((values.Count() == 3) && (values[0] is ListCollectionView) && (values[1] is IEnumerable<XmlNode>) && values[2] is IEnumerable<XmlNode>)
            {
                // The source items must be string and view model pairs; Cast throws on any other
                // item type.
                var contextProperties = ((ListCollectionView)values[0]).SourceCollection.Cast<KeyValuePair<string, ContextFilterPropertyViewModel>>();
                var navPath = ((IEnumerable<XmlNode>)values[1]).FirstOrDefault();
                var propertyName = ((IEnumerable<XmlNode>)values[2]).FirstOrDefault();

                // Matches on both the navigation path and the property name. FirstOrDefault on the
                // node sequences gives null when a sequence is empty, and then nothing matches.
                var contextProperty = contextProperties.FirstOrDefault(p => navPath != null && propertyName != null && p.Key == navPath.Value && p.Value.PropertyName == propertyName.Value);
                // A pair is a struct, so "not found" is detected by comparing with the default
                // pair rather than with null.
                if(!contextProperty.Equals(default(KeyValuePair<string, ContextFilterPropertyViewModel>)))
                {
                    return contextProperty.Value.AcceptedValues;
                }
            }
            return new List<string>();
        }
        
        /// <summary>
        /// Convert back not implemented.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

}
