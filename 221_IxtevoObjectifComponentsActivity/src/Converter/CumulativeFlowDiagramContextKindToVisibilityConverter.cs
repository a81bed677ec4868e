/*
 * Turns a CumulativeFlowDiagramContextKind into Visible only when the bound value is the kind
 * named by the converter parameter, and into Collapsed otherwise, so XAML can show a part for one
 * context kind and hide it for the other. For example, value Package with parameter "Package"
 * gives Visible, and value Package with parameter "Activity" gives Collapsed.
 */
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums;
using System;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// Converts the CumulativeFlowDiagramContextKind into visibility based on the status and the parameter
    /// </summary>
    public class CumulativeFlowDiagramContextKindToVisibilityConverter : IValueConverter
    {
        public static CumulativeFlowDiagramContextKindToVisibilityConverter Instance = new CumulativeFlowDiagramContextKindToVisibilityConverter();

        /// <summary>
        /// The constructor is private, so the shared Instance is the only object XAML can
        /// reference.
        /// </summary>
        private CumulativeFlowDiagramContextKindToVisibilityConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility yourResult = Visibility.Collapsed;
            string contextKindName = string.Empty;

            CumulativeFlowDiagramContextKind contextKind;
            // A null or non-enum value, or a non-string parameter, makes a cast throw and yields
            // Collapsed. A null parameter casts without error but matches no name.
            try
            {
                contextKind = (CumulativeFlowDiagramContextKind)value;
                contextKindName = (string)parameter;
            }
            catch
            {
                return yourResult;
            }


            // Any enum member other than these two stays Collapsed.
            switch (contextKind)
            {
                case CumulativeFlowDiagramContextKind.Activity:
                    if (contextKindName == CumulativeFlowDiagramContextKind.Activity.ToString())
                    {
                        yourResult = Visibility.Visible;
                    }

                    break;
                case CumulativeFlowDiagramContextKind.Package:
                    if (contextKindName == CumulativeFlowDiagramContextKind.Package.ToString())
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
