using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	/// <summary>
	/// Converts a specific enumeration to the selected index value.
	/// Based on the parameter the converter will try to determine the index of a string value
	/// </summary>
	public class EnumToSelectedIndexConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Enum valueAsEnum = value as Enum;
			Type enumType = null;

			// A string value needs the enum Type as the parameter in order to be parsed.
			if (valueAsEnum == null)
			{
				string valueAsString = value as string;
				if (valueAsString == null)
				{
					return Binding.DoNothing;
				}

				enumType = parameter as Type;
				if (enumType == null)
				{
					return Binding.DoNothing;
				}

				// Enum.Parse throws on a name it does not recognize.
				valueAsEnum = Enum.Parse(enumType, valueAsString) as Enum;
				if (valueAsEnum == null)
				{
					return Binding.DoNothing;
				}
			}

			if (enumType == null)
			{
				enumType = valueAsEnum.GetType();
			}

			// There is already a converter that converts an Enumeration to an List<> of values
			List<object> availableValues = EnumAvailableValuesConverter.Instance.Convert(enumType, targetType, parameter, culture) as List<object>;
			if (availableValues == null)
			{
				return Binding.DoNothing;
			}

			// The index is taken in the filtered list, so disabled members shift later values;
			// e.g. if B is disabled in A,B,C, C gets index 1. A disabled value gives -1.
			return Array.IndexOf(availableValues.ToArray(), valueAsEnum);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region Static Members

		/// <summary>
		/// The only instance of the converter
		/// </summary>
		public static readonly EnumToSelectedIndexConverter Instance = new EnumToSelectedIndexConverter();

		#endregion
	}
}
