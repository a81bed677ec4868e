using System;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	/// <summary>
	/// Reads IsDesignerContext of the form control bound as a whole and returns its negation.
	/// </summary>
	public class IsDesignerContextToBooleanReversedConverter : IValueConverter
	{
		public static readonly IsDesignerContextToBooleanReversedConverter Instance = new IsDesignerContextToBooleanReversedConverter();

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// True outside the designer; a data context that is no form control counts as not in
			// the designer.
			return !(value is FormControlViewModel formControl && formControl.IsDesignerContext);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion IValueConverter Members
	}
}
