using System;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	/// <summary>
	/// Maps a control's IsMultiLine setting onto its text wrapping: true wraps, anything else does not.
	/// </summary>
	public class FormDialogBooleanToTextWrappingConverter : IValueConverter
	{
		public static readonly FormDialogBooleanToTextWrappingConverter Instance = new FormDialogBooleanToTextWrappingConverter();

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Multi-line text wraps at the control's width; a single line is never wrapped.
			return value is bool isMultiLine && isMultiLine ? TextWrapping.Wrap : TextWrapping.NoWrap;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion IValueConverter Members
	}
}
