using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters
{
    /// <summary>
    /// Converters the UserRoleIsPrimaryComboIndex to Null/IsPrimary/IsDeputy
    /// and back.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1027:UseTabsCorrectly",
        Justification = "Reviewed.")]
    internal class UserRoleIsPrimaryComboIndexConverter : IValueConverter
    {
        /// <summary>
        /// The instance
        /// </summary>
        private static UserRoleIsPrimaryComboIndexConverter instance;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static UserRoleIsPrimaryComboIndexConverter Instance
        {
            get
            {
                // Created lazily on first access; this is not synchronized, which matters only if
                // accessed from several threads.
                return instance ?? (instance =
                    new UserRoleIsPrimaryComboIndexConverter());
            }
        }

        /// <summary>
        /// Converts the UserRoleIsPrimaryComboIndex to Null/IsPrimary/
        /// IsDeputy.
        /// </summary>
        /// <param name="value">Value to convert from</param>
        /// <param name="targetType">Type to convert to</param>
        /// <param name="parameter">Parameters seperated with '#'</param>
        /// <param name="culture">Target location</param>
        /// <returns>
        /// Converted value as Null/IsPrimary/IsDeputy
        /// </returns>
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Requires a boxed long; any other type (including int or null) throws an
            // InvalidCastException. Shifts by one, e.g. 0 becomes combo index 1, -1 becomes 0.
            return (int)(long)value + 1;
        }

        /// <summary>
        /// Converts the UserRoleIsPrimaryComboIndex to Null/IsPrimary/
        /// IsDeputy.
        /// </summary>
        /// <param name="value">Value to convert from</param>
        /// <param name="targetType">Type to convert to</param>
        /// <param name="parameter">Parameters seperated with '#'</param>
        /// <param name="culture">Target location</param>
        /// <returns>
        /// Converted value as Null/IsPrimary/IsDeputy
        /// </returns>
        public object ConvertBack(object value, Type targetType, object
            parameter, CultureInfo culture)
        {
            // Inverse of Convert, e.g. index 1 becomes 0; note it returns an int, not a long.
            return (int)value - 1;
        }
    }
}
