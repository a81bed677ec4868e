/*
 * Finds the pair in a collection view's source whose key, property name and kind match the bound
 * strings, and splits a chosen pair back into name, kind and type-kind strings for the bound
 * sources.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
	public class SelectedContextPropertyConverter : IMultiValueConverter
	{
		#region Implementation of IMultiValueConverter

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Exactly five inputs are needed, and the first four must be the view and three
			// strings; the fifth is not checked.
			if (values.Count() == 5 && values[0] is ListCollectionView && values[1] is string && values[2] is string && values[3] is string)
			{
				var plist = (values[0] as ListCollectionView).SourceCollection.Cast<KeyValuePair<string, ContextFilterPropertyViewModel>>();
				var navigationPath = values[1] as string;
				var propertyName = values[2] as string;
				var propertyKind = values[3] as string;

				// Kind is compared as its ToString text, and with no match FirstOrDefault yields a
				// default pair with null key and value.
				return plist.FirstOrDefault(p => p.Key == navigationPath && p.Value.PropertyName == propertyName && p.Value.PropertyKind.ToString() == propertyKind);
			}

			return null;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			var returnArray = new List<Object>();
			returnArray.Add(Binding.DoNothing);
			returnArray.Add(Binding.DoNothing);
			returnArray.Add(Binding.DoNothing);
			returnArray.Add(Binding.DoNothing);
			returnArray.Add(Binding.DoNothing);

			if (value is KeyValuePair<string, ContextFilterPropertyViewModel>)
			{
				var propertyValue = (KeyValuePair<string, ContextFilterPropertyViewModel>)value;

				// Such a default pair, or any non-pair value, leaves all five slots as
				// Binding.DoNothing, so no source is written; slots 0 and 1 are never written.
				if (!(propertyValue.Key == null || propertyValue.Value == null))
				{
					returnArray[2] = propertyValue.Value.PropertyName;
					returnArray[3] = propertyValue.Value.PropertyKind.ToString();
					returnArray[4] = propertyValue.Value.PropertyTypeKind.ToString();
				}
			}

			return returnArray.ToArray();
		}

		#endregion Implementation of IMultiValueConverter
	}
}
