/*
 * Two-way converter between a stored string and the matching long-keyed entry among a combo box's
 * items, which are passed in as the converter parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Resources.Converter
{
	public class UserDefinedPropertiesEnumToEnumValueConverter : IValueConverter
	{
		public static UserDefinedPropertiesEnumToEnumValueConverter _instance =
			new UserDefinedPropertiesEnumToEnumValueConverter();

		public static UserDefinedPropertiesEnumToEnumValueConverter Instance
		{
			get { return _instance; }
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var comboBoxItems = parameter as ItemCollection;
			if (comboBoxItems != null)
			{
				// Every source item is cast to KeyValuePair<long, string>; the first whose Value
				// equals the input is returned, otherwise the input passes through unchanged.
				foreach (KeyValuePair<long, string> kvp in comboBoxItems.SourceCollection)
				{
					if (kvp.Value.Equals(value))
					{
						return kvp;
					}
				}
			}

			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Unwraps a selected pair back to its string value; anything else is returned as is.
			if (value is KeyValuePair<long, string>)
			{
				return ((KeyValuePair<long, string>) value).Value;
			}

			return value;
		}
	}
}
