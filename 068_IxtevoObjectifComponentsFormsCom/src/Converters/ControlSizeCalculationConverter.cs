namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
    using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

	/// <summary>
	/// Converter for calculating the actual size of a {Form-, FormLayout-}Control.
	/// </summary>
	public class ControlSizeCalculationConverter : IMultiValueConverter
	{
        #region Public Methods

		/// <inheritDoc />
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects exactly two bindings: 0 is the size value, 1 is the sizing kind.
            if (values.Count() != 2)
            {
                return Binding.DoNothing;
            }

            // Without a valid sizing kind the current size is kept.
            if (!(values[1] is ControlSizingKind controlSizingKind))
            {
                return Binding.DoNothing;
            }

            // For controls the mapping is inverted compared with the container converter:
            // ToContent uses the stored size and Value yields NaN (Auto). Keep both in step when
            // changing either.
            switch (controlSizingKind)
            {

                case ControlSizingKind.Control:
                    return NullableLongToSizeConverter.Instance.Convert(values[0], targetType, parameter, culture);

                case ControlSizingKind.ControlAndLabels:
                    return double.NaN;
            }

            // Any sizing kind not handled above throws, so a new enum member must be added here.
            throw new ArgumentOutOfRangeException();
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
		public static readonly ControlSizeCalculationConverter Instance = new ControlSizeCalculationConverter();

		#endregion Public Fields
	}
}
