/*
 * Turns a ProjectResourceWorkloadChartInstanceContextKind into Visible only when the bound value
 * is the kind named by the string parameter, and into Collapsed otherwise. This lets one XAML part
 * be shown for an Activity context and another for a ProjectGroup context. For example, value
 * ProjectGroup with parameter "ProjectGroup" gives Visible, and with "Activity" it gives
 * Collapsed.
 */
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums;
using System;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// Converts the ProjectResourceWorkloadChartInstanceContextKind into visibility based on the status and the parameter
    /// </summary>
    public class ProjectResourceWorkloadChartInstanceContextKindToVisibilityConverter : IValueConverter
    {
        public static ProjectResourceWorkloadChartInstanceContextKindToVisibilityConverter Instance = new ProjectResourceWorkloadChartInstanceContextKindToVisibilityConverter();

        /// <summary>
        /// The constructor is private, so XAML must use the static Instance.
        /// </summary>
        private ProjectResourceWorkloadChartInstanceContextKindToVisibilityConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility yourResult = Visibility.Collapsed;
            string contextKindName = string.Empty;

            ProjectResourceWorkloadChartInstanceContextKind contextKind;
            // A null or mistyped value, or a non-string parameter, makes a cast throw and is
            // answered with Collapsed. A null parameter casts without error but never matches.
            try
            {
                contextKind = (ProjectResourceWorkloadChartInstanceContextKind)value;
                contextKindName = (string)parameter;
            }
            catch
            {
                return yourResult;
            }


            // The parameter is compared case-sensitively with the member's ToString, and unlisted
            // members stay Collapsed.
            switch (contextKind)
            {
                case ProjectResourceWorkloadChartInstanceContextKind.Activity:
                    if (contextKindName == ProjectResourceWorkloadChartInstanceContextKind.Activity.ToString())
                    {
                        yourResult = Visibility.Visible;
                    }
                    break;
                case ProjectResourceWorkloadChartInstanceContextKind.ProjectGroup:
                    if (contextKindName == ProjectResourceWorkloadChartInstanceContextKind.ProjectGroup.ToString())
                    {
                        yourResult = Visibility.Visible;
                    }
                    break;
            }

            return yourResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
