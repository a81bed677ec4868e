/*
 * Picks the localized calendar tab header for a user's working-days view. It uses the plain
 * headline when there is no view model or the view belongs to the current user, and otherwise a
 * formatted headline naming the other user.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters
{
    public class UserWorkingDaysViewCalenderHeaderNameConverter : IValueConverter
    {
        public static UserWorkingDaysViewCalenderHeaderNameConverter Instance = new UserWorkingDaysViewCalenderHeaderNameConverter();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var viewModel = value as UserWorkingDaysViewModel;

            if (viewModel == null)
            {
                // Anything that is not a UserWorkingDaysViewModel, null included, gets the plain
                // headline.
                return LocalizationService.Localize("UserCalendarView_CalendarHeadline_TabHeader");
            }
            
            if (viewModel.IsCurrentUser)
            {
                return LocalizationService.Localize("UserCalendarView_CalendarHeadline_TabHeader");
            }

            // Initials are preferred, and FullName is used only when DatabaseUserInitials is null
            // or empty. Both go into the same format string as its first argument.
            if (!string.IsNullOrEmpty(viewModel.DatabaseUserInitials))
            {
                var userNameString = viewModel.DatabaseUserInitials;
                return string.Format(LocalizationService.Localize("UserCalendarView_CalendarHeadline_Header_Stringformat"),userNameString);
            }
            
            var userInitials = viewModel.FullName;
            return string.Format(LocalizationService.Localize("UserCalendarView_CalendarHeadline_Header_Stringformat"),userInitials);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Back conversion ignores its input and always returns an empty string.
            return "";
        }
    }
}
