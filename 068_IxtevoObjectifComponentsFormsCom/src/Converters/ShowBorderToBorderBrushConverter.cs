using System;
using System.Windows.Media;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	/// <summary>
	/// Maps a control's ShowBorder setting onto its border brush: gray when shown, transparent otherwise.
	/// </summary>
	public class ShowBorderToBorderBrushConverter : IValueConverter
	{
		public static readonly ShowBorderToBorderBrushConverter Instance = new ShowBorderToBorderBrushConverter();

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Without a border the frame stays in place but cannot be seen.
			return value is bool showBorder && showBorder ? Brushes.Gray : Brushes.Transparent;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion IValueConverter Members
	}
}
