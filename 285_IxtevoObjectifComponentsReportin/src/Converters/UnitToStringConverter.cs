/*
 * Multi-binding converter that returns the short unit label for a dashboard value. Person-days and
 * days get localized strings, percent gets a percent sign, and counts show the text of the second
 * bound value. A missing first value, or one that is not a DashBoardReportingUnit, gives an empty
 * string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    public class UnitToStringConverter : IMultiValueConverter
    {
        public static UnitToStringConverter Instance = new UnitToStringConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0 || values[0] == null || !(values[0] is DashBoardReportingUnit))
            {
                return string.Empty;
            }
            string resultUnit = string.Empty;
            // DefaultUnit and any unlisted unit produce an empty label.
            switch ((DashBoardReportingUnit)values[0])
            {
                case DashBoardReportingUnit.DefaultUnit:
                    resultUnit = string.Empty;
                    break;
                case DashBoardReportingUnit.PersonDays:
                    // A localization result that is not a string becomes null through the as-cast.
                    resultUnit = LocalizationManager.Instance.Localize(
                        "AgileEarnedValuePane_ShortUnit_PersonDays",
                        true, false, false) as string;
                    break;
                case DashBoardReportingUnit.Days:
                    resultUnit = LocalizationManager.Instance.Localize(
                        "AgileEarnedValuePane_ShortUnit_Days",
                        true, false, false) as string;
                    break;
                case DashBoardReportingUnit.Percent:
                    resultUnit = "%";
                    break;
                case DashBoardReportingUnit.Count:
                    // Count reads values[1] without checking the array length, so the binding must
                    // supply a second value for this unit. For example, a second value "Stories"
                    // shows "Stories", and a null second value gives an empty label.
                    resultUnit = values[1] != null ? values[1].ToString() : string.Empty;
                    break;
                default:
                    break;
            }
            return resultUnit;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
