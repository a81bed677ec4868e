/*
 * Connects a selector of query properties to five bound values in both directions. Going forward,
 * the collection view, path, property name and property kind select the matching pair. Going back,
 * a chosen pair is split into name, kind and type kind strings for the bound sources.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    public class SelectedPropertyConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // PropertyKind is compared as text, so the bound kind must hold the enum name as
            // ToString produces it.
            if (values.Count() == 5 && values[0] is ListCollectionView collection && values[1] is string navPath && values[2] is string propertyName && values[3] is string propertyKind)
            {
                var propertiesDictionary = collection.SourceCollection.Cast<KeyValuePair<string, QueryPropertyViewModel>>();
                // With no match, FirstOrDefault yields the default pair with a null key and value
                // rather than null.
                return propertiesDictionary.FirstOrDefault(p => p.Key == navPath && p.Value.PropertyName == propertyName && p.Value.PropertyKind.ToString() == propertyKind);
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Each slot starts as Binding.DoNothing, so a source that is not assigned below keeps
            // its value; slots 0 and 1, the collection and the path, are always left alone.
            var returnValues = new List<object>();
            returnValues.Add(System.Windows.Data.Binding.DoNothing);
            returnValues.Add(System.Windows.Data.Binding.DoNothing);
            returnValues.Add(System.Windows.Data.Binding.DoNothing);
            returnValues.Add(System.Windows.Data.Binding.DoNothing);
            returnValues.Add(System.Windows.Data.Binding.DoNothing);

            if (!(value is KeyValuePair<string, QueryPropertyViewModel>))
            {
                return returnValues.ToArray();
            }

            var propertiesDictionary = (KeyValuePair<string, QueryPropertyViewModel>)value;

            // The default pair, with a null key and value, is how the forward direction reports no
            // match, so in that case nothing is written back.
            if (propertiesDictionary.Key == null || propertiesDictionary.Value == null)
            {
                return returnValues.ToArray();
            }

            returnValues[2] = propertiesDictionary.Value.PropertyName;
            returnValues[3] = propertiesDictionary.Value.PropertyKind.ToString();
            returnValues[4] = propertiesDictionary.Value.PropertyTypeKind.ToString();

            return returnValues.ToArray();
        }
    }
}
