/*
 * Maps the forms component's own horizontal alignment enum onto the WPF HorizontalAlignment value
 * of the same name, case by case. ConvertBack throws, so only source-to-target bindings can use
 * it.
 */
using System;
using System.Windows;
using System.Windows.Data;

using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class FormDialogHorizontalAlignmentConverter : IValueConverter
	{
		public static readonly FormDialogHorizontalAlignmentConverter Instance = new FormDialogHorizontalAlignmentConverter();

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Binding.DoNothing keeps the target's current value, so a null or differently typed
			// source leaves the alignment as it was.
			if (!(value is HorizontalAlignmentKind))
			{
				return System.Windows.Data.Binding.DoNothing;
			}

			switch ((HorizontalAlignmentKind)value)
			{
				case HorizontalAlignmentKind.Left:
					return HorizontalAlignment.Left;

				case HorizontalAlignmentKind.Right:
					return HorizontalAlignment.Right;

				case HorizontalAlignmentKind.Center:
					return HorizontalAlignment.Center;

				case HorizontalAlignmentKind.Stretch:
					return HorizontalAlignment.Stretch;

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
