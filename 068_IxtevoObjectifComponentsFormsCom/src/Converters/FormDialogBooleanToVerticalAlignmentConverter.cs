using System;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	/// <summary>
	/// Maps a control's IsMultiLine setting onto the vertical alignment of its content.
	/// </summary>
	public class FormDialogBooleanToVerticalAlignmentConverter : IValueConverter
	{
		public static readonly FormDialogBooleanToVerticalAlignmentConverter Instance = new FormDialogBooleanToVerticalAlignmentConverter();

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Multi-line text starts at the top of its box; a single line is centred.
			return value is bool isMultiLine && isMultiLine ? VerticalAlignment.Top : VerticalAlignment.Center;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion IValueConverter Members
	}
}
