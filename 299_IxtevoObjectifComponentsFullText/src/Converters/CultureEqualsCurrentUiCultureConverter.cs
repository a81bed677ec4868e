/*
 * Multi-value converter that yields true only when the first two bound values are both CultureInfo
 * objects with the same IETF language tag, and false otherwise. It compares the two values it is
 * given and does not read the current UI culture itself. Conversion back is not supported.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Converters
{
	using System;
	using System.Globalization;
	using System.Linq;
	using System.Windows.Data;

	using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums;
	using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

	/// <summary>
	/// Converter, that returns whether two cultures share the same language tag.
	/// </summary>
	public class CultureEqualsCurrentUiCultureConverter : IMultiValueConverter
	{
		/// <summary>
		/// Shared instance, so XAML can reference one converter without declaring a resource.
		/// </summary>
		public static CultureEqualsCurrentUiCultureConverter Instance = new CultureEqualsCurrentUiCultureConverter();

		#region IMultiValueConverter Members

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// ElementAtOrDefault gives null when fewer values are bound, and the as cast gives
			// null for any value that is not a culture, so both cases end in false below.
			CultureInfo first = values.ElementAtOrDefault(0) as CultureInfo;
			CultureInfo second = values.ElementAtOrDefault(1) as CultureInfo;

			if (first == null || second == null)
			{
				return false;
			}

            // Ordinal comparison of the full tag, so "de-DE" and "de-AT" give false even though
            // they share a language.
            return first.IetfLanguageTag == second.IetfLanguageTag;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
