/*
 * Multi-value converter that returns true only when the first two bound values are both
 * CultureInfo objects with the same IETF language tag. For example en-US with en-US gives true and
 * en-US with en-GB gives false. A missing or non-CultureInfo value gives false, and converting
 * back throws.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Converters
{
	public class CultureEqualsCurrentUiCultureConverter : IMultiValueConverter
	{
		public static CultureEqualsCurrentUiCultureConverter Instance = new CultureEqualsCurrentUiCultureConverter();

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// ElementAtOrDefault turns missing entries into null, so a binding with fewer than two
			// values fails the type test instead of throwing.
			if (!(values.ElementAtOrDefault(0) is CultureInfo selectedCulture) || !(values.ElementAtOrDefault(1) is CultureInfo currentCulture))
			{
				return false;
			}

			return selectedCulture.IetfLanguageTag == currentCulture.IetfLanguageTag;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
