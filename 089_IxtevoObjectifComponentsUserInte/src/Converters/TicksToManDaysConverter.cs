/*
 * Converts a duration stored as ticks to man-days for display, and parses typed man-days back to
 * ticks. Both directions use a TicksPerDay dependency property that defaults to 288,000,000,000
 * and leave the arithmetic to TickCalculator. Because the class derives from FrameworkElement,
 * TicksPerDay can be set or bound per instance in XAML.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public class TicksToManDaysConverter : FrameworkElement, IValueConverter
    {
        public static readonly DependencyProperty TicksPerDayProperty = DependencyProperty.Register("TicksPerDay", typeof(long), typeof(TicksToManDaysConverter),
                                                                                                    new PropertyMetadata(288000000000L));

        public static TicksToManDaysConverter Instance = new TicksToManDaysConverter();

        public long TicksPerDay
        {
            get { return (long)GetValue(TicksPerDayProperty); }
            set { SetValue(TicksPerDayProperty, value);}
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object result;
            if (value != null)
            {
                // A value that Convert.ToInt64 cannot handle, or a failure inside TickCalculator,
                // is shown as NaN instead of being thrown. A null value returns 0.
                try
                {
                    // Convert.ToInt64 accepts numeric types and numeric strings, and it rounds a
                    // double to the nearest whole number.
                    result = TickCalculator.ConvertTicksInDays(System.Convert.ToInt64(value), this.TicksPerDay);
                }
                catch
                {
                    result = Double.NaN;
                }
            }
            else
            {
                return 0;
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null)
                {
                    // The cast requires the edited value to be a string. Any other type throws,
                    // the exception is swallowed below, and the result is 0.
                    if (String.IsNullOrEmpty(((string)value)))
                    {
                        // Empty input is replaced by 0 formatted as N2 in the binding's culture,
                        // for example "0.00", so it parses to 0 days.
                        value = String.Format(culture, "{0:N2}", 0);
                    }

                    double daysValue;
                    // Parses with the culture passed in. Unparsable text
                    // reports an error and then stores 0.
                    if (!Double.TryParse((value.ToString()), NumberStyles.Float | NumberStyles.AllowThousands, culture, out daysValue))
                    {
                        // this message is mainly for the planning ui
                        Ixtevo.RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(new GeneralError("_MESSAGE_|TicksToManDaysConverter_Exceptions_CannotConvertInputValue", null));
                        daysValue = 0;
                    }

                    // The parsed day count goes back to ticks with the same TicksPerDay that the
                    // forward direction uses.
                    return TickCalculator.Calculate(daysValue, TicksPerDay);
                }
            }
            catch(Exception)
            {
            }

            // A null value, or any exception in the block above, ends here with 0 ticks.
            return 0;
        }
    }
}
