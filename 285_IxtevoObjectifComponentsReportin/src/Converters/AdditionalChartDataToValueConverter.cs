/*
 * Turns a dictionary of extra chart data into display text for a binding. When the parameter is
 * SPRINTDURATION, it formats that entry into a localized series title. Any other parameter, a null
 * or non-dictionary value, or an empty dictionary gives null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    public class AdditionalChartDataToValueConverter : IValueConverter 
    {
        public static AdditionalChartDataToValueConverter Instance = new AdditionalChartDataToValueConverter();
       
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = value as Dictionary<string, object>;
            var NeededKey = parameter as string;

            if (val == null || val.Keys.Count == 0)
            {
                return null;
            }

            if (NeededKey == "SPRINTDURATION")
            {
                // The boxed value must be exactly a long, or the unboxing cast throws. A missing
                // SPRINTDURATION key throws from the dictionary indexer, because only the
                // dictionary's emptiness is checked above.
                var length = (long)val[NeededKey];

                // The duration is passed to string.Format as argument 0, so a template containing
                // {0} shows it there; for example, 14 replaces {0} with "14".
                return string.Format(LocalizationService.Localize("AgileEarnedValuePane_SeriesTitle_Velocity"), length);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
