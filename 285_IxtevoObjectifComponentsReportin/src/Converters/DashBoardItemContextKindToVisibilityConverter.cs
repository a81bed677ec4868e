/*
 * Maps a dashboard item's context kind to a WPF Visibility. An element is shown only when the
 * bound kind matches the converter parameter string, so one converter can toggle both the
 * Project-specific and the Element-specific parts of a template.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    public class DashBoardItemContextKindToVisibilityConverter : IValueConverter
    {
        public static DashBoardItemContextKindToVisibilityConverter Instance = new DashBoardItemContextKindToVisibilityConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DashBoardItemContextKind conValue;
            string toCheckString;
            // Any failed cast collapses the element instead of throwing. This covers a null value
            // or one that is not a DashBoardItemContextKind, and a parameter that is not a string.
            try
            {
                conValue = (DashBoardItemContextKind)value;
                toCheckString = (string)parameter;
            }
            catch
            {
                return Visibility.Collapsed;
            }            
            // The parameter must match "Project" or "Element" exactly, case included. For example,
            // kind Element with parameter "Project" gives Collapsed, and any other kind is always
            // collapsed.
            switch (conValue)
            {
                case DashBoardItemContextKind.Project:
                    return toCheckString == "Project" ? Visibility.Visible : Visibility.Collapsed;

                case DashBoardItemContextKind.Element:
                    return toCheckString == "Element" ? Visibility.Visible : Visibility.Collapsed;

                default:
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Bindings using this converter must be one-way, since converting back always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
