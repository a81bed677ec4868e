/*
 * Tests whether flag bits are set in an enum value. A single binding checks its value against the
 * converter parameter. A multi-binding requires the first value to contain the bits of every later
 * value.
 */
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class IsEnumFlagPresentConverter : IValueConverter, IMultiValueConverter
    {
        public static IsEnumFlagPresentConverter Instance = new IsEnumFlagPresentConverter();

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return IsEnumFlagPresent(value, parameter);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With zero or one value there is nothing to check, so All yields true.
            return values.Skip(1).All(value => IsEnumFlagPresent(values.First(), value));
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Both arguments arrive as object, so the casts below are unboxings that succeed only when
        /// the boxed type is int or an int-backed enum.
        /// </summary>
        private bool IsEnumFlagPresent<T>(T value, T lookingForFlag)
        {
            if ((object)value == DependencyProperty.UnsetValue || (object)lookingForFlag == DependencyProperty.UnsetValue)
            {
                return false;
            }
            int intValue = (int)(object)value;
            int intLookingForFlag = (int)(object)lookingForFlag;

            // Example: for value 6 and flag 4, 6 & 4 = 4, which is true; for flag 5 the result is
            // still 4, which is false. A flag of 0 always yields true.
            return (intValue & intLookingForFlag) == intLookingForFlag;
        }
    }
}
