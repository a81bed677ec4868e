/*
 * Shows two workloads side by side as "fixed / from requirements". Each value is converted through
 * a shared CalculateTimeFromTicksWithUnitConverter, which gets values[2] and this converter's
 * TypeToConvertFrom. Both numbers are formatted to at most two decimals.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class WorkloadAbsDifferenceConverter : FrameworkElement, IMultiValueConverter
    {
        public static WorkloadAbsDifferenceConverter Instance = new WorkloadAbsDifferenceConverter();

        /// <summary>
        /// Static, so all instances of this converter share it and its TypeToConvertFrom setting.
        /// </summary>
        public static CalculateTimeFromTicksWithUnitConverter Converter = new CalculateTimeFromTicksWithUnitConverter();

        public Type TypeToConvertFrom
        {
            get => (Type)GetValue(TypeToConvertFromProperty);
            set => SetValue(TypeToConvertFromProperty, value);
        }

        /// <summary>
        /// Bindable setting copied into the shared Converter on every Convert call.
        /// </summary>
        public static readonly DependencyProperty TypeToConvertFromProperty =
            DependencyProperty.Register("TypeToConvertFrom", typeof(Type),
            typeof(WorkloadAbsDifferenceConverter), new PropertyMetadata(null));

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Needs exactly three values: two workloads and values[2], which is handed on to the
            // inner converter.
            if (values.Length != 3)
            {
                return Binding.DoNothing;
            }

            long fixedPlannedWorkload;
            long workloadFromRequirements;

            try
            {
                // Convert.ToInt64 accepts numeric types and numeric strings, rounds fractional
                // values and maps null to 0. A value it cannot convert throws, and that ends in
                // Binding.DoNothing.
                fixedPlannedWorkload = System.Convert.ToInt64(values[0]);
                workloadFromRequirements = System.Convert.ToInt64(values[1]);
            }
            catch (Exception)
            {
                return Binding.DoNothing;
            }

            // Set right before use because the static Converter is shared; a different
            // TypeToConvertFrom from another instance would otherwise apply.
            Converter.TypeToConvertFrom = TypeToConvertFrom;

            // "{0:0.##}" keeps up to two decimals when the inner result is numeric, e.g. 3.456
            // becomes "3.46" and 8.0 becomes "8".
            var fp = string.Format("{0:0.##}", Converter.Convert(new object[] { fixedPlannedWorkload, values[2], 0 }, targetType, null, culture));
            var wfr = string.Format("{0:0.##}", Converter.Convert(new object[] { workloadFromRequirements, values[2], 0 }, targetType, null, culture));

            // Example result: "8 / 7.5".
            return $"{fp} / {wfr}";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
        /// <summary>
        /// Extra overload beyond the interface; like the other ConvertBack it throws.
        /// </summary>
        public object ConvertBack(object[] values, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
