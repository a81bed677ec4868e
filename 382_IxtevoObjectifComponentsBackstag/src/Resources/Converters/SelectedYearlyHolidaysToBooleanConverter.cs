/*
 * Yields a three-state value for one year's working days. The result is true when every working
 * day starting in that year is an iCal-imported holiday, null when only some are, and false
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters {
    public class SelectedYearlyHolidaysToBooleanConverter : IMultiValueConverter {
        public static SelectedYearlyHolidaysToBooleanConverter Instance = new SelectedYearlyHolidaysToBooleanConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            var workings = values[0] as IEnumerable<WorkingDayViewModel>;

            int year;
            // A non-int year, null included, yields false before the collection is examined.
            if (values[1] is int) {
                year = (int)values[1];
            }
            else {
                return false;
            }

            if (workings != null) {
                var yearlyWorkings = workings.Where(vmc => vmc.StartDate.Year == year);
                var holidaysCount = yearlyWorkings.Where(cy => cy.IsHolidayICalImport).Count();
                // A year with no entries gives 0 == 0 and so returns true. Example: 3 of 5
                // imported gives null, and 0 of 5 gives false.
                if (holidaysCount == yearlyWorkings.Count()) return true;
                if (holidaysCount > 0) return null;
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
