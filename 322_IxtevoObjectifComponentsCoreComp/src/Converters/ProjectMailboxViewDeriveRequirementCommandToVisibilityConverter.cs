/*
 * Shows or hides a derive-requirement control, depending on whether the cached workspace menu
 * hides the create-derived-requirement command for the Requirement stereotype. The bound value is
 * ignored, so the result depends only on the cache at the moment of conversion.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class ProjectMailboxViewDeriveRequirementCommandToVisibilityConverter : IValueConverter
    {
        public static ProjectMailboxViewDeriveRequirementCommandToVisibilityConverter Instance = new ProjectMailboxViewDeriveRequirementCommandToVisibilityConverter();

        /// <summary>
        /// The command counts as available when its full type name is absent from the hidden
        /// command names cached for the given stereotype id.
        /// </summary>
        private static bool IsCommandAvailableInFunctionalScopes(string commandName, string stereoTypeId)
        {
            var hiddenFunctionalScopeCommandNames = ApplicationService.WorkspaceMenu.GetHiddenFunctionalScopeCommandNamesFromCache(stereoTypeId);
            var isCommandAvailable = !hiddenFunctionalScopeCommandNames.Contains(commandName);

            return isCommandAvailable;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // When no stereotype named Requirement is cached, the command counts as available and
            // the control is shown.
            var commandAvailable = true;
            var stereotypeRequirement = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache("Requirement");
            if (stereotypeRequirement != null)
            {
                commandAvailable =
                    IsCommandAvailableInFunctionalScopes("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands.RequirementCommandsCreateDerivedRequirementCommand", stereotypeRequirement.Id);
            }

            // The parameter "Hidden" keeps layout space for an unavailable command; any other
            // parameter collapses the control instead.
            if (parameter is string && ((string)parameter) == "Hidden")
            {
                return commandAvailable ? Visibility.Visible : Visibility.Hidden;
            }
            return commandAvailable ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
