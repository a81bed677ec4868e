using System;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters
{
    /// <summary>
    /// Converts the weekday enum to a localized weekday caption.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    internal class WeekdayToLocalizedCaptionConverter : IValueConverter
    {
        /// <summary>
        /// The instance
        /// </summary>
        private static WeekdayToLocalizedCaptionConverter instance;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static WeekdayToLocalizedCaptionConverter Instance
        {
            get
            {
                // Created lazily on first access, without synchronization.
                return instance ?? (instance =
                    new WeekdayToLocalizedCaptionConverter());
            }
        }

        /// <summary>
        /// Converts the weekdayenum to a localized weekday caption.
        /// </summary>
        /// <param name="value">Value to convert from</param>
        /// <param name="targetType">Type to convert to</param>
        /// <param name="parameter">Parameters seperated with "#"</param>
        /// <param name="culture">Target location</param>
        /// <returns>
        /// Converted value as Localized weekday caption
        /// </returns>
        /// <exception cref="System.ArgumentOutOfRangeException">value - null</exception>
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // The value must be a Weekday (or its underlying type); null throws a
            // NullReferenceException on unboxing.
            switch ((Weekday)value)
            {
                case Weekday.Monday:
                    return LocalizationManager.Instance.Localize(
                        "Weekday_Monday");
                case Weekday.Tuesday:
                    return LocalizationManager.Instance.Localize(
                        "Weekday_Tuesday");
                case Weekday.Wednesday:
                    return LocalizationManager.Instance.Localize(
                        "Weekday_Wednesday");
                case Weekday.Thursday:
                    return LocalizationManager.Instance.Localize(
                        "Weekday_Thursday");
                case Weekday.Friday:
                    return LocalizationManager.Instance.Localize(
                        "Weekday_Friday");
                case Weekday.Saturday:
                    return LocalizationManager.Instance.Localize(
                        "Weekday_Saturday");
                case Weekday.Sunday:
                    return LocalizationManager.Instance.Localize(
                        "Weekday_Sunday");
                default:
                    // Any value outside the seven defined weekdays throws, so an unexpected number
                    // never shows a blank caption.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Not supported!
        /// </summary>
        /// <param name="value">Value to convert from</param>
        /// <param name="targetType">Type to convert to</param>
        /// <param name="parameter">Parameters seperated with '#'</param>
        /// <param name="culture">Target location</param>
        /// <exception cref="System.NotImplementedException">Method not implemented!</exception>
        public object ConvertBack(object value, Type targetType, object
            parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
