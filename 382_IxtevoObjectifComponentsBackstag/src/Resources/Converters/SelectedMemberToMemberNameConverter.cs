using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters
{
    /// <summary>
    /// Converts the BackstageViewModels.ProjectUserEntryViewModel to string
    /// and other types of the BackstageViewModels to string.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public class SelectedMemberToMemberNameConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified type to string.
        /// </summary>
        /// <param name="value">Value to convert from</param>
        /// <param name="targetType">Type to convert to</param>
        /// <param name="parameter">Parameters seperated with '#'</param>
        /// <param name="culture">Target location</param>
        /// <returns>
        /// Converted value as string
        /// </returns>
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Shown when the value is null or of any type not listed below.
            string returnValue = "…";

            // Users show their full name, groups their name; the check order does not matter
            // because each branch tests a distinct type.
            if (value is ProjectUserEntryViewModel user)
            {
                returnValue = user.DatabaseUserFullName;
            }
            else if (value is ProjectGroupEntryViewModel group)
            {
                returnValue = group.Name;
            }
            else if (value is ProjectGroupMemberGroupViewModel groupMemberGroup)
            {
                returnValue = groupMemberGroup.Name;
            }
            else if (value is ProjectGroupMemberUserViewModel groupMemberUser)
            {
                returnValue = groupMemberUser.DatabaseUserFullName;
            }

            return returnValue;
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

#pragma warning disable SA1401 // Fields should be private
        /// <summary>
        /// The instance
        /// </summary>
        public static SelectedMemberToMemberNameConverter Instance = new
            SelectedMemberToMemberNameConverter();
#pragma warning restore SA1401 // Fields should be private
    }
}
