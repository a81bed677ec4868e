/*
 * Turns a ProjectResourceWorkloadChartInstanceContextKind value into a localized label. It builds
 * a resource key from the enum member name and resolves that key through LocalizationManager. The
 * Project kind switches to a separate key when the current workspace is a portfolio.
 */
using System;
using System.Globalization;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class ProjectResourceWorkloadChartInstanceContextKindLocalizationConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ProjectResourceWorkloadChartInstanceContextKind contextKind)
            {
                // The key is the fixed prefix followed by the member name, so Project becomes
                // "ProjectResourceWorkloadChartInstanceContextKind_Project".
                var localizationRef = $"ProjectResourceWorkloadChartInstanceContextKind_{contextKind.ToString()}";
                // In a portfolio workspace the Project key gains the "_CONTEXTPORTFOLIO" suffix
                // and needs its own resource entry. Other kinds are unaffected.
                if (contextKind == ProjectResourceWorkloadChartInstanceContextKind.Project && WorkspaceService.CurrentContextIsPortfolio())
                    localizationRef += "_CONTEXTPORTFOLIO";

                // The cast yields null if the localization result is not a string.
                return (LocalizationManager.Instance.Localize(localizationRef, true) as string);
            }

            // Values that are not this enum, including null, are passed through unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static ProjectResourceWorkloadChartInstanceContextKindLocalizationConverter Instance = new ProjectResourceWorkloadChartInstanceContextKindLocalizationConverter();
    }
}
