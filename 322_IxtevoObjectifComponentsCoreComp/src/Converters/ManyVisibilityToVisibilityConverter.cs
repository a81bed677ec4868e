/*
 * Combines several visibilities into one, which is Visible only when every bound value is
 * Visibility.Visible.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
	public class ManyVisibilityToVisibilityConverter : IMultiValueConverter
	{
		public static ManyVisibilityToVisibilityConverter Instance = new ManyVisibilityToVisibilityConverter();

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			string parameterAsString = parameter as string;

			// A parameter of exactly "Hidden" makes the result Hidden. Any other parameter,
			// including null, gives Collapsed.
			Visibility visibilityToReturnIfAnyNotBound = string.IsNullOrEmpty(parameterAsString) == false && parameterAsString == "Hidden" ? Visibility.Hidden : Visibility.Collapsed;
			// A null or non-Visibility value, such as an unset binding, counts as not visible.
			// With no values at all, both checks pass and the result is Visible.
			if (values.Any(value => value == null || value is Visibility == false))
			{
				return visibilityToReturnIfAnyNotBound;
			}

			if (values.Any(value => (Visibility)value != Visibility.Visible))
			{
				return visibilityToReturnIfAnyNotBound;
			}

			return Visibility.Visible;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
