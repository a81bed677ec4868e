/*
 * Shows or collapses an element depending on whether the command named by the converter parameter
 * is available in the profile. The bound value is ignored, and a non-string parameter always gives
 * Visible.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
	public class ProfileViewToVisibilityConverter : IValueConverter
	{
		public static ProfileViewToVisibilityConverter Instance = new ProfileViewToVisibilityConverter();

		/// <summary>
		/// The constructor is private, so the static Instance is the only way to get this
		/// converter.
		/// </summary>
		private ProfileViewToVisibilityConverter()
		{
			
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (parameter is string && ProfileCommandFilter.IsAvailableInProfile((string)parameter) == false)
				return Visibility.Collapsed;

			return Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
