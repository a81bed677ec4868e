/*
 * Builds an Infragistics ValueConstraint that limits a date editor to a range chosen by the
 * placeholder's IsRequestedByActivity flag: the narrower 1990 to 2050 range when it is set,
 * otherwise 1970 to the end of 2100. Any other input yields null, and binding back leaves the
 * source unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternXaml.Converters
{
    public class EntityPropertyPlaceholderToValueConstraintConverter : IValueConverter
    {
        public static EntityPropertyPlaceholderToValueConstraintConverter Instance =
            new EntityPropertyPlaceholderToValueConstraintConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PatternPropertyPlaceholderViewModel patternPropertyPlaceholderViewModel)
            {
                return new ValueConstraint
                       {
                           MinInclusive = patternPropertyPlaceholderViewModel.IsRequestedByActivity
                               ? new DateTime(1990, 1, 1)
                               : new DateTime(1970, 1, 1),
                           MaxInclusive = patternPropertyPlaceholderViewModel.IsRequestedByActivity
                               ? new DateTime(2050, 1, 1)
                               : new DateTime(2100, 12, 31, 23, 59, 0),
                           ValidateAsType = ValidateAsType.DateTime
                       };
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
