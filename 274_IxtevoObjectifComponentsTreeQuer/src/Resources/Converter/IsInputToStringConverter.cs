/*
 * One-way converter that turns a boolean into a localized input or output label; any non-boolean
 * value passes through unchanged.
 */
using System;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Resources.Converter
{
	public class IsInputToStringConverter : IValueConverter
	{
		public static IsInputToStringConverter Instance = new IsInputToStringConverter();

		#region Implementation of IValueConverter

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (!(value is bool))
				return value;
			// True maps to the TreeGridView_ColumnValue_Input resource and false to the Output
			// one, both resolved through LocalizationService.
			return ((bool)value)
				? LocalizationService.Localize("TreeGridView_ColumnValue_Input")
				: LocalizationService.Localize("TreeGridView_ColumnValue_Output");
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
