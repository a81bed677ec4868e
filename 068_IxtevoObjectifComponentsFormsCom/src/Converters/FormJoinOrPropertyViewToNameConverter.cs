namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

	/// <summary>
	/// Converter for converting a <see cref="FormJoinViewModel" /> or a <see cref="FormPropertyViewModel"/> and a show technical names flag to a DisplayName string.
	/// </summary>
	/// <seealso cref="System.Windows.Data.IMultiValueConverter" />
	public class FormJoinOrPropertyViewToNameConverter : IMultiValueConverter
    {
        #region Public Methods

		/// <summary>
		/// Function for converting a <see cref="FormJoinViewModel" /> or a <see cref="FormPropertyViewModel"/> and a show technical names flag to a DisplayName string.
		/// </summary>
		/// <param name="values">
		/// An array of values that has been source bindings in the target.
		/// Values must contain a <see cref="FormJoinViewModel" />  or a <see cref="FormPropertyViewModel" /> and a bool flag that distinguishes between DisplayName and Technical Name display.
		/// </param>
		/// <returns>The DisplayName or, if the flag indicates so, the Technical Name.</returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two bindings are required; the array is forwarded unchanged to the specific
            // converter, which expects the same layout.
            if (values.Length != 2)
            {
                return Binding.DoNothing;
            }

            // The item type at index 0 selects the converter; anything else leaves the target
            // unchanged.
            if (values[0] is FormJoinViewModel)
            {
                return FormJoinViewToNameConverter.Instance.Convert(values, targetType, parameter, culture);
            }

            if (values[0] is FormPropertyViewModel)
            {
                return FormPropertyViewToNameConverter.Instance.Convert(values, targetType, parameter, culture);
            }

            return Binding.DoNothing;
        }

		/// <summary>
		/// Not supported since there is no use case for this in the FormsDesigner.
		/// </summary>
		/// <param name="value">The property form to convert back. Will be null.</param>
		/// <param name="targetTypes">The type to convert to.</param>
		/// <param name="parameter">The command parameter.</param>
		/// <param name="culture">The culture.</param>
		/// <returns>Nothing.</returns>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion Public Methods

		#region Public Fields

		/// <summary>
		/// An instance of this converter.
		/// </summary>
		public static readonly FormJoinOrPropertyViewToNameConverter Instance = new FormJoinOrPropertyViewToNameConverter();

		#endregion Public Fields
	}
}
