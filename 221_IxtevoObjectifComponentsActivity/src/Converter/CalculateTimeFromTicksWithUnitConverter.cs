using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// Converts ticks to a specific unit or the specific unit to ticks.<br/>
    /// <br/>
    /// Convert: x ticks + a specific unit -> converted value in the unit of x ticks.<br/>
    /// Convert back: value that has to be converted + a specific unit -> converted value to value of the unit that is given.<br/>
    /// </summary>
    public class CalculateTimeFromTicksWithUnitConverter : FrameworkElement, IMultiValueConverter
    {
        /// <summary>
        /// A working day (8 hours) in ticks.
        /// </summary>
        private const long TICKS_PER_DAY = 288000000000L;

        /// <summary>
        /// Identifies the <see cref="TypeToConvertFrom"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TypeToConvertFromProperty = DependencyProperty.Register(nameof(TypeToConvertFrom), typeof(Type), typeof(CalculateTimeFromTicksWithUnitConverter), new PropertyMetadata(default(Type)));

        /// <summary>
        /// Gets and sets the type which enum shall be converted to or from.
        /// </summary>
        public Type TypeToConvertFrom
        {
            // Must be WorkloadUnit or TimeUnit. Any other type makes Convert return 0.0, and
            // ConvertBack leaves the ticks and unit slots null.
            get { return (Type)this.GetValue(TypeToConvertFromProperty); }
            set { this.SetValue(TypeToConvertFromProperty, value); }
        }

        /// <summary>
        /// Field to store the value of the enum that will be converted back.<br/>
        /// Needed to preserve the last user input.
        /// </summary>
        private long _enumValue = new long();

        /// <summary>
        /// Converter to transform a specific unit value to ticks and vice versa.
        /// </summary>
        /// <param name="values">Values to be converted.</param>
        /// <param name="targetType">Target type of the value to be converted.</param>
        /// <param name="parameter">Optional parameter, not used.</param>
        /// <param name="culture">Current culture.</param>
        /// <returns>See <see cref="object"/></returns>
        /// <remarks>values[0]: Source data of type Long.<br/>
        /// values[1]: Corresponding Enum to convert.<br/>
        /// values[2]: Optional ComboBox.SelectedItem.<br/></remarks>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
                return Binding.DoNothing;

            // Exactly three bindings are expected: ticks, unit, and the combo box item, which is
            // not read.
            if (values.Count() != 3)
                return Binding.DoNothing;

            var type = TypeToConvertFrom;
            if (type == null || !(values[0] is long) || values[1] == DependencyProperty.UnsetValue)
                return Binding.DoNothing;

            var ticks = (long)values[0];
            var calculatedValue = default(double);

            if (type == typeof(WorkloadUnit))
            {
               // The unit arrives as any object and is parsed by its string form, so both enum
               // values and names are accepted.
               if (!Enum.TryParse(values[1].ToString(), out WorkloadUnit unit))
                    throw new InvalidCastException("Unable to cast value to WorkloadUnit.");

                // The last unit is remembered so that ConvertBack can rebuild ticks in the unit
                // currently shown. This makes the instance stateful, and a shared instance carries
                // the unit across bindings.
                _enumValue = (int)unit;
                // A day counts as 8 working hours here, not 24. For example, 288000000000 ticks
                // equals one day.
                calculatedValue = TickCalculator.ConvertTicksInTimeUnit(ticks, unit, TICKS_PER_DAY);
            }
            else if (type == typeof(TimeUnit))
            {
                if (!Enum.TryParse(values[1].ToString(), out TimeUnit unit))
                    throw new InvalidCastException("Unable to cast value to TimeUnit.");

                _enumValue = (int)unit;
                calculatedValue = TickCalculator.ConvertTicksInTimeUnit(ticks, unit, TICKS_PER_DAY);
            }

            return calculatedValue;
        }

        /// <summary>
        /// Converter which calculates the value of the unit that is given to ticks.
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        /// <param name="targetTypes">The target type to be converted.</param>
        /// <param name="parameter">Optional parameter, not used.</param>
        /// <param name="culture">Current culture.</param>
        /// <returns><see cref="object"/></returns>
        /// <remarks>value: Is the source data e.g.: Duration value of the radio active activity, Type: String.<br/>
        /// targetType: The TargetNullValue predefined as empty string, Type: String.</remarks>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            object[] returnValues = new object[3];
            // Empty input is treated as zero. A non-string value would throw on this cast.
            if (string.IsNullOrEmpty((string)value))
                value = string.Format(culture, "{0:N2}", 0);

            // try to parse to double
            if (!double.TryParse(value.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, culture, out double val))
            {
                // invalid user input
                ErrorProvider.Instance.AddError(new GeneralError("_MESSAGE_|CalculateTimeFromTicksConverter_Exceptions_CannotConvertInputValue", null));
                // Invalid input is reported and then written back as zero instead of blocking the
                // update.
                val = 0;
            }

            if (TypeToConvertFrom == typeof(WorkloadUnit))
            {
                var unit = (WorkloadUnit)_enumValue;
                // WorkloadUnit sends back the raw long, while the TimeUnit branch below sends the
                // enum value.
                returnValues[1] = _enumValue;
                returnValues[0] = TickCalculator.Calculate(val, unit, TICKS_PER_DAY);
            }
            else if (TypeToConvertFrom == typeof(TimeUnit))
            {
                var unit = (TimeUnit)_enumValue;
                returnValues[1] = unit;
                returnValues[0] = TickCalculator.Calculate(val, unit, TICKS_PER_DAY);
            }

            // The third binding, the combo box item, is left untouched.
            returnValues[2] = Binding.DoNothing;
            return returnValues;
        }

        /// <summary>
        /// Singleton instance of the converter.
        /// </summary>
        public static CalculateTimeFromTicksWithUnitConverter Instance = new CalculateTimeFromTicksWithUnitConverter();
    }
}
