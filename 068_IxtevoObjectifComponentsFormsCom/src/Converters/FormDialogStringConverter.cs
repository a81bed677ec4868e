/*
 * Turns form dialog values into display text and parses edited text back. Convert passes strings
 * through, formats int, long and double with the localization manager's current culture rather
 * than the binding's culture argument, shows booleans as localized true/false strings, and unwraps
 * query enum values. ConvertBack picks its parsing by target type. The multi-value Convert reuses
 * the single-value Convert and then may replace line breaks.
 */
using System;

using System.Linq;
using System.Windows.Data;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class FormDialogStringConverter : IValueConverter, IMultiValueConverter
	{
		public static readonly FormDialogStringConverter Instance = new FormDialogStringConverter();

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is string)
			{
				return value;
			}

			// The `as int?` test is null for any other boxed type, so each numeric branch fires
			// only on its exact type; a boxed long does not match here and falls through to the
			// long branch.
			var valueInt = value as int?;
			if (valueInt.HasValue)
			{
				return valueInt.Value.ToString(LocalizationManager.Instance.CurrentCulture);
			}

			var valueLong = value as long?;
			if (valueLong.HasValue)
			{
				return valueLong.Value.ToString(LocalizationManager.Instance.CurrentCulture);
			}

			var valueDouble = value as double?;
			if (valueDouble.HasValue)
			{
				return valueDouble.Value.ToString(LocalizationManager.Instance.CurrentCulture);
			}

			var valueBool = value as bool?;
			if (valueBool.HasValue)
			{
				// The same two localized resources are matched again in ConvertBack's bool branch,
				// so text shown for a bool converts back to that bool.
				return System.Convert.ToBoolean(valueBool.Value) == true ? LocalizationManager.Instance.Localize("Generic_String_True") as String
																		 : LocalizationManager.Instance.Localize("Generic_String_False") as String;
			}

			var queryEnumPropertyValue = value as QueryEnumPropertyValueViewModel;
			if (queryEnumPropertyValue != null)
			{
				return queryEnumPropertyValue.Value;
			}

			// Null and every other type yield null, and the multi-value Convert returns that null
			// unchanged.
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (targetType == typeof(string))
			{
				return value;
			}

			// For an object target, a Type parameter names the number type to try. Text that fails
			// to parse, or any other Type, is returned unchanged as text, e.g. "abc" with
			// typeof(int) stays "abc".
			if (targetType == typeof(object) && value != null)
			{
				if (parameter == null || !(parameter is Type))
				{
					return value;
				}

				var type = (Type)parameter;
				if (type == typeof(double))
				{
					double doubleValue;
					if (double.TryParse((string)value, System.Globalization.NumberStyles.Float,
						LocalizationManager.Instance.CurrentCulture, out doubleValue))
					{
						return doubleValue;
					}
				}

				if (type == typeof(int))
				{
					int intValue;
					if (int.TryParse((string)value, System.Globalization.NumberStyles.Number,
						LocalizationManager.Instance.CurrentCulture, out intValue))
					{
						return intValue;
					}
				}

				if (type == typeof(long))
				{
					long longValue;
					if (long.TryParse((string)value, System.Globalization.NumberStyles.Number,
						LocalizationManager.Instance.CurrentCulture, out longValue))
					{
						return longValue;
					}
				}

				return value;
			}

			// Unlike the object branch, these use Parse, so text that is not a valid number throws
			// a FormatException instead of being returned.
			if (targetType == typeof(int))
			{
				return int.Parse((string)value, LocalizationManager.Instance.CurrentCulture);
			}

			if (targetType == typeof(long))
			{
				return long.Parse((string)value, LocalizationManager.Instance.CurrentCulture);
			}

			if (targetType == typeof(double))
			{
				return double.Parse((string)value, LocalizationManager.Instance.CurrentCulture);
			}

			if (targetType == typeof(bool))
			{
				var trueString = LocalizationManager.Instance.Localize("Generic_String_True") as string;
				var falseString = LocalizationManager.Instance.Localize("Generic_String_False") as string;

				var valueText = value as string;
				// A missing resource or a non-text value leaves the target property unchanged.
				if (trueString == null || falseString == null || valueText == null)
				{
					return System.Windows.Data.Binding.DoNothing;
				}

				if (valueText == trueString)
				{
					return true;
				}

				if (valueText == falseString)
				{
					return false;
				}

				return System.Windows.Data.Binding.DoNothing;
			}

			return System.Windows.Data.Binding.DoNothing;
		}

		#endregion IValueConverter Members

		#region IMultiValueConverter Members

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Expects exactly {value, flag}; any other count, or a flag that is not a bool, leaves
			// the target unchanged.
			if (values.Count() != 2 || !(values[1] is bool))
			{
				return System.Windows.Data.Binding.DoNothing;
			}

			var removeLineBreaks = (bool)values[1];
			var convertedValue = Convert(values[0], targetType, parameter, culture) as string;
			// A true flag returns the converted text as is. Only a false flag replaces each
			// Environment.NewLine with a space, e.g. "a" + NewLine + "b" becomes "a b".
			if (convertedValue == null || removeLineBreaks == true)
			{
				return convertedValue;
			}

			return convertedValue.Replace(Environment.NewLine, " ");
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion IMultiValueConverter Members
	}
}
