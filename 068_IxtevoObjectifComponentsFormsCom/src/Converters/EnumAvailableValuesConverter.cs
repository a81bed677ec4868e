/*
 * Lists the values of an enum, given either its Type or any value of it, and leaves out every
 * value whose field carries DisabledEnumValueAttribute. The result is a List<object> in the order
 * Enum.GetValues returns, which EnumToSelectedIndexConverter relies on to compute indexes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;

using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class EnumAvailableValuesConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Type enumType = value as Type;
			// A Type that is not an enum, null, or any other non-enum object all end in
			// Binding.DoNothing.
			if (enumType == null || !enumType.IsEnum)
			{
				Enum valueAsEnum = value as Enum;
				if (valueAsEnum == null)
				{
					return Binding.DoNothing;
				}

				enumType = valueAsEnum.GetType();
			}

			FieldInfo[] enumFields = enumType.GetFields();
			List<FieldInfo> disabledFields = enumFields.Where(fieldInfo => DisabledEnumValueAttribute.GetAttribute(fieldInfo) != null).ToList();

			// Each enum value is kept only if no disabled field holds an equal value.
			return Enum.GetValues(enumType).Cast<object>().Where(
				enumValue => !disabledFields.Any(field => field.GetValue(enumType).Equals(enumValue))).ToList();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region Static Members

		/// <summary>
		/// The only instance of this class
		/// </summary>
		public static readonly EnumAvailableValuesConverter Instance = new EnumAvailableValuesConverter();

		#endregion
	}
}
