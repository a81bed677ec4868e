/*
 * Maps the forms component's own vertical alignment enum onto the WPF VerticalAlignment value of
 * the same name, case by case. ConvertBack throws, so only source-to-target bindings can use it.
 */
using System;
using System.Windows;
using System.Windows.Data;

using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class FormDialogVerticalAlignmentConverter : IValueConverter
	{
		public static readonly FormDialogVerticalAlignmentConverter Instance = new FormDialogVerticalAlignmentConverter();

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Binding.DoNothing keeps the target's current value, so a null or differently typed
			// source leaves the alignment as it was.
			if (!(value is VerticalAlignmentKind))
			{
				return System.Windows.Data.Binding.DoNothing;
			}

			switch ((VerticalAlignmentKind)value)
			{
				case VerticalAlignmentKind.Top:
					return VerticalAlignment.Top;

				case VerticalAlignmentKind.Bottom:
					return VerticalAlignment.Bottom;

				case VerticalAlignmentKind.Center:
					return VerticalAlignment.Center;

				case VerticalAlignmentKind.Stretch:
					return VerticalAlignment.Stretch;

				// Only reached by an integer cast into the enum that matches none of the four
				// named cases; it throws instead of falling back to a default.
				default:
					throw new ArgumentOutOfRangeException("value");
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion IValueConverter Members
	}
}
