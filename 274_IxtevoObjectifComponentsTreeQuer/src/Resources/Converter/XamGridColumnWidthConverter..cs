/*
 * Converts a double into a fixed Infragistics ColumnWidth, optionally reduced by an int parameter;
 * non-double values are returned unchanged.
 */
using System;
using System.Windows.Data;
using Infragistics.Controls.Grids;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Resources.Converter
{
	public class XamGridColumnWidthConverter : IValueConverter
	{
		public static XamGridColumnWidthConverter Instance = new XamGridColumnWidthConverter();

		#region Implementation of IValueConverter

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (!(value is double))
				return value;
			var val = (double) value;

			if (!(parameter is int))
				return new ColumnWidth(val, false);

			// Example: 250.0 with parameter 20 gives ColumnWidth(230, false); a parameter that is
			// not a boxed int, such as the string "20", leaves the width at 250.
			var removeValue = (int) parameter;

			return new ColumnWidth(val - removeValue, false);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
