using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// Converter to append a string to a displayed object in case it is a datetime value.
    /// Use Multibinding to provide 1.) the object 2.) a string to append
    /// The static way is in use, as otherwise design time rendering fails.
    /// Design time details are missing for multivaluebinding in this case.
    /// </summary>
    public class ResourceRequestDateToStringConverter : IMultiValueConverter
    {
        #region Properties and Fields

        /// <summary>
        /// Static Instance
        /// </summary>
        public static ResourceRequestDateToStringConverter Instance = new ResourceRequestDateToStringConverter();

        #endregion

        #region Methodes

        /// <summary>
        /// values[0] wins when it is a DateTime and is shown alone as a short date; values[1] and
        /// the parameter are then ignored. The is-check already rejects null.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] != null
                && values[0] is DateTime)
            {
                return ((DateTime)values[0]).ToShortDateString();
            }

            // Fallback needs both a DateTime in values[1] and a string parameter, giving e.g.
            // "Requested (05/03/2024)" with the short date format of the current thread culture.
            if (values[1] is DateTime
                && parameter is string)
            {
                return string.Format("{0} ({1})", parameter, ((DateTime)values[1]).ToShortDateString());
            }

            // Any other combination shows nothing rather than leaving the target unchanged.
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();

        #endregion
    }
}
