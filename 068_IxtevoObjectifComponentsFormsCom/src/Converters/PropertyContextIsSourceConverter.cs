/*
 * Maps a nullable context-is-source flag to a selection index and back: true gives 0, false gives
 * 1, and anything else gives -1.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class PropertyContextIsSourceConverter : IValueConverter
	{
		#region IValueConverter Implementation

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null bool? boxes to null, so it also gives -1.
			if (!(value is bool?))
			{
				return -1;
			}

			if (((bool?)value).Value)
			{
				return 0;
			}

			return 1;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Converting back, 0 means true and any other int means false, while a non-int gives
			// null.
			if (!(value is int))
			{
				return null;
			}

			if ((int)value == 0)
			{
				return true;
			}

			return false;
		}
		#endregion

		#region Static Members

		public static PropertyContextIsSourceConverter Instance = new PropertyContextIsSourceConverter();

		#endregion
	}
}
