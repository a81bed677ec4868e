using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	/// <summary>
	/// Maps a control's IsMultiLine setting onto its scroll bars: Auto for multi-line text, Hidden otherwise.
	/// </summary>
	public class FormDialogBooleanToScrollBarVisibilityConverter : IValueConverter
	{
		public static readonly FormDialogBooleanToScrollBarVisibilityConverter Instance = new FormDialogBooleanToScrollBarVisibilityConverter();

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Only multi-line text can outgrow its box, so only it gets scroll bars when needed.
			return value is bool isMultiLine && isMultiLine ? ScrollBarVisibility.Auto : ScrollBarVisibility.Hidden;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion IValueConverter Members
	}
}
