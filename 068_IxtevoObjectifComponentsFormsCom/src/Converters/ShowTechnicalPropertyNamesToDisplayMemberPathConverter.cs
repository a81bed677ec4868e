namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

	/// <summary>
	/// Converts a showTechnicalpropertyNames boolean in a displaymember path for a combo box.
	/// </summary>
    public class ShowTechnicalPropertyNamesToDisplayMemberPathConverter : IValueConverter
    {
        #region Public Methods

		/// <summary>
		/// Convert a boolean to a display member path.
		/// </summary>
		/// <param name="value">Boolean value indicating if technical or localized property names should be shown.</param>
		/// <returns>If true returns PropertyName otherwise LocalizedPropertyName.</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-bool input returns false rather than a path string, so the combo box receives
            // no usable member path.
            if(!(value is bool showTechnicalPropertyNames))
            {
                return false;
            }

            // The returned strings are property names resolved by the combo box binding; renaming
            // those properties on the item view models breaks the display silently.
            return !showTechnicalPropertyNames ? "LocalizedPropertyName" : "PropertyName";
        }

		/// <summary>
		/// Not supported since there is no use case for this in the FormsDesigner.
		/// </summary>
		/// <param name="value">The property form to convert back. Will be null.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The command parameter.</param>
		/// <param name="culture">The culture.</param>
		/// <returns>Nothing.</returns>
		/// <exception cref="NotImplementedException"/>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion Public Methods

		#region Public Fields

		/// <summary>
		/// An instance of this converter.
		/// </summary>
		public static readonly ShowTechnicalPropertyNamesToDisplayMemberPathConverter Instance = new ShowTechnicalPropertyNamesToDisplayMemberPathConverter();

		#endregion Public Fields
	}
}
