/*
 * Maps the form model's LabelTextVerticalAlignmentKind one to one onto the WPF VerticalAlignment
 * of the same name, for Top, Center and Bottom.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class LabelTextVerticalAlignmentKindConverter : IValueConverter
	{
		public static LabelTextVerticalAlignmentKindConverter Instance = new LabelTextVerticalAlignmentKindConverter();

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{

			// A value of any other type, including null, leaves the target unchanged. An undefined
			// enum value, such as a cast integer, reaches the default case and throws.
			if (!(value is LabelTextVerticalAlignmentKind))
				return Binding.DoNothing;

			switch ((LabelTextVerticalAlignmentKind)value)
			{
				case LabelTextVerticalAlignmentKind.Top:
					return VerticalAlignment.Top;
				case LabelTextVerticalAlignmentKind.Center:
					return VerticalAlignment.Center;
				case LabelTextVerticalAlignmentKind.Bottom:
					return VerticalAlignment.Bottom;
				default:
					throw new ArgumentOutOfRangeException("value");
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
