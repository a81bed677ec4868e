/*
 * Picks one of three background brushes for WPF multi-bindings by comparing a value with the value
 * it replaces. It compares either two bound numbers or one bound number with a numeric
 * ConverterParameter. Pairs of longs use the Int64 overload, and other numeric mixes use the
 * double one. Deriving from FrameworkElement makes the three brushes dependency properties that
 * XAML can set or bind. Input that cannot be converted yields null.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    using Colors = System.Windows.Media.Colors;
    public class ReplacedValueToBackColor : FrameworkElement, IMultiValueConverter
    {
        /// <summary>
        /// Shared instance that keeps the default brushes unless its properties are set.
        /// </summary>
        public static ReplacedValueToBackColor Instance = new ReplacedValueToBackColor();

        #region dependency properties

        /// <summary>
        /// Returned when the first value is greater than the second; orange-red by default.
        /// </summary>
        public SolidColorBrush ReplacedValueLowerColorBrush
        {
            get { return (SolidColorBrush)GetValue(ReplacedValueLowerColorBrushProperty); }
            set { SetValue(ReplacedValueLowerColorBrushProperty, value); }
        }

        public static readonly DependencyProperty ReplacedValueLowerColorBrushProperty =
            DependencyProperty.Register("ReplacedValueLowerColorBrush", typeof(SolidColorBrush), typeof(ReplacedValueToBackColor), new PropertyMetadata(new SolidColorBrush(Colors.OrangeRed)));

        /// <summary>
        /// Returned when the first value is less than the second; yellow by default.
        /// </summary>
        public SolidColorBrush ReplacedValueHigherColorBrush
        {
            get { return (SolidColorBrush)GetValue(ReplacedValueHigherColorBrushProperty); }
            set { SetValue(ReplacedValueHigherColorBrushProperty, value); }
        }

        public static readonly DependencyProperty ReplacedValueHigherColorBrushProperty =
            DependencyProperty.Register("ReplacedValueHigherColorBrush", typeof(SolidColorBrush), typeof(ReplacedValueToBackColor), new PropertyMetadata(new SolidColorBrush(Colors.Yellow)));

        /// <summary>
        /// Returned when both values compare equal; green-yellow by default.
        /// </summary>
        public SolidColorBrush ReplacedValueEqualColorBrush
        {
            get { return (SolidColorBrush)GetValue(ReplacedValueEqualColorBrushProperty); }
            set { SetValue(ReplacedValueEqualColorBrushProperty, value); }
        }

        public static readonly DependencyProperty ReplacedValueEqualColorBrushProperty =
            DependencyProperty.Register("ReplacedValueEqualColorBrush", typeof(SolidColorBrush), typeof(ReplacedValueToBackColor), new PropertyMetadata(new SolidColorBrush(Colors.GreenYellow)));

        #endregion 

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exact long pairs are compared as Int64, so large values keep the full precision that
            // a double would round away.
            if (values.GetLength(0) == 2 && values[0] is Int64 && values[1] is Int64)
            {
                return GetBackColorBrush((Int64) values[0], (Int64) values[1]);
            }
            // With one value, the parameter is the value being replaced, so it goes second, as
            // in the other paths. For example, value 5 with parameter 8 calls
            // GetBackColorBrush(5, 8), which returns the higher brush.
            if (values.GetLength(0) == 1 && values[0] is Int64 && parameter is Int64)
            {
                return GetBackColorBrush((Int64)values[0], (Int64)parameter);
            }
            // Conversion failures, such as a non-numeric string, are caught below, so the binding
            // receives null instead of an exception.
            try
            {
                // Mixed numeric types, and strings that parse as numbers, are converted to double;
                // for example, an int 3 and a long 7 give the higher brush.
                if (values.GetLength(0) == 2)
                {
                    double value = System.Convert.ToDouble(values[0]);
                    double replacedValue = System.Convert.ToDouble(values[1]);
                    return GetBackColorBrush(value, replacedValue);
                }
                // Only a boxed double parameter is accepted here. A plain string parameter, which
                // is what XAML passes for a literal, skips this branch and gives null.
                if (values.GetLength(0) == 1 && parameter is double)
                {
                    double value = System.Convert.ToDouble(values[0]);
                    double replacedValue = System.Convert.ToDouble(parameter);
                    return GetBackColorBrush(value, replacedValue);
                }
            }
            catch(Exception) { }
            return null;
        }

        /// <summary>
        /// The first argument is the new value. For example, 8 against 5 returns
        /// ReplacedValueLowerColorBrush, 5 against 8 returns the higher brush, and 5 against 5
        /// returns the equal brush.
        /// </summary>
        private SolidColorBrush GetBackColorBrush(Int64 valueToReplace, Int64 replacedValue)
        {
            if (valueToReplace > replacedValue)
            {
                return ReplacedValueLowerColorBrush;
            }
            if (valueToReplace < replacedValue)
            {
                return ReplacedValueHigherColorBrush;
            }
            return ReplacedValueEqualColorBrush;
        }

        /// <summary>
        /// If either value is NaN, both comparisons are false, so the equal brush is returned.
        /// </summary>
        private SolidColorBrush GetBackColorBrush(double valueToReplace, double replacedValue)
        {
            if (valueToReplace > replacedValue)
            {
                return ReplacedValueLowerColorBrush;
            }
            if (valueToReplace < replacedValue)
            {
                return ReplacedValueHigherColorBrush;
            }
            return ReplacedValueEqualColorBrush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
