/*
 * Chooses the preview DataTemplate for a dashboard layout number by looking up a fixed application
 * resource key for each value. It falls back to an empty template, so the bound content never
 * receives null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    public class LayoutToTemplateConverter : IValueConverter
    {
        public static LayoutToTemplateConverter Instance = new LayoutToTemplateConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {  
            DataTemplate dataTemplate = null;
            if (value != null)
            {
                string resourceKey = "";
                // ToInt32 accepts enums, boxed numbers and numeric strings, while a value it
                // cannot convert throws. Known numbers map to their key (4 gives
                // LayoutPreviewDashBoardTwoColumnsBig), and an unknown number such as 7 falls back
                // to LayoutPreviewDashBoardDefault.
                switch (System.Convert.ToInt32(value))
                {
                    case 0:
                        resourceKey = "LayoutPreviewDashBoardDefault";
                        break;
                    case 1:
                        resourceKey = "LayoutPreviewDashBoardTwoColumns";
                        break;
                    case 2:
                        resourceKey = "LayoutPreviewDashBoardThreeColumns";
                        break;
                    case 3:
                        resourceKey = "LayoutPreviewDashBoardDefaultBig";
                        break;
                    case 4:
                        resourceKey = "LayoutPreviewDashBoardTwoColumnsBig";
                        break;
                    default:
                        resourceKey = "LayoutPreviewDashBoardDefault";
                        break;

                }

                if (!string.IsNullOrEmpty(resourceKey))
                {
                    // The lookup needs a running Application. A key missing from the resources, or
                    // a resource that is not a DataTemplate, leaves the template null, and the
                    // empty-template fallback below then applies.
                    dataTemplate = Application.Current.TryFindResource(resourceKey) as DataTemplate;
                }
            }
            return dataTemplate ?? (new DataTemplate());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
