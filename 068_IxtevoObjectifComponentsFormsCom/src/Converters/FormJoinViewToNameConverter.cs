namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

	/// <summary>
	/// Converter for converting a <see cref="FormJoinViewModel" /> and a show technical names flag to a DisplayName string.
	/// </summary>
	/// <seealso cref="System.Windows.Data.IMultiValueConverter" />
	public class FormJoinViewToNameConverter : IMultiValueConverter
	{
        #region Public Methods

		/// <summary>
		/// Function for converting a <see cref="FormJoinViewModel" /> and a show technical names flag to a DisplayName string.
		/// </summary>
		/// <param name="values">
		/// An array of values that has been source bindings in the target.
		/// Values must contain a <see cref="FormJoinViewModel" /> and a bool flag that distinguishes between DisplayName and Technical Name display.
		/// </param>
		/// <returns>The DisplayName or, if the flag indicates so, the Technical Name.</returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two bindings are expected: the join at index 0 and the flag at index 1. The
            // combined join-or-property converter passes its array here unchanged, so this order
            // is shared.
            if (values.Count() != 2)
            {
                return Binding.DoNothing;
            }

            // A missing join or flag leaves the target unchanged rather than showing an empty
            // name.
            if (!(values[0] is FormJoinViewModel join))
            {
                return Binding.DoNothing;
            }

            if (!(values[1] is bool showTechnicalPropertyNames))
            {
                return Binding.DoNothing;
            }

            // The technical form reads "NavigationProperty (TargetElementSemanticName)", for
            // example "Owner (Person)" when those are the two values.
            return !showTechnicalPropertyNames
                ? join.DisplayName
                : $"{join.NavigationProperty} ({join.TargetElementSemanticName})";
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
		public static readonly FormJoinViewToNameConverter Instance = new FormJoinViewToNameConverter();

		#endregion Public Fields
	}
}
