/*
 * Filters a bound set of PowerPoint bookmark mapping view models down to those whose
 * BookmarkKindAsEnum equals the PowerPointBookmarkKind passed as the converter parameter. This
 * lets one mappings collection feed several lists that each show one kind.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    public class FilteredPowerPointBookmarkMappingsConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a PowerPointBookmarkKind value itself; a string naming the
            // kind fails this test and leaves the target unchanged.
            if (parameter is not PowerPointBookmarkKind)
            {
                return Binding.DoNothing;
            }
            if (value is not IEnumerable<PowerPointBookmarkMappingViewModel> mappings)
            {
                return Binding.DoNothing;
            }

            PowerPointBookmarkKind bookmarkKind = (PowerPointBookmarkKind)parameter;
            // The result is a lazy LINQ sequence, not an observable collection, so the target gets
            // no notice of later changes; it only changes when the binding re-evaluates.
            return mappings.Where(m => m.BookmarkKindAsEnum == bookmarkKind);
        }

        public object ConvertBack(object? value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static FilteredPowerPointBookmarkMappingsConverter Instance = new FilteredPowerPointBookmarkMappingsConverter();
    }
}
