/*
 * Filters a collection of property view models, removing those whose property type name matches
 * any of the regular expressions passed as the converter parameter, and leaves other inputs
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class FilterPropertyTypesFromArrayConverter
        : IValueConverter
    {
        public static FilterPropertyTypesFromArrayConverter Instance
            = new FilterPropertyTypesFromArrayConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Inputs of any other shape pass through unchanged, so the binding shows the original
            // value.
            if (!(value is ReadOnlyObservableCollection<ViewModel>)
                || !(parameter is Array))
            {
                return value;
            }

            ReadOnlyObservableCollection<ViewModel> viewModels
                = (ReadOnlyObservableCollection<ViewModel>)value;
            // The parameter must be a string[]; any other array type throws InvalidCastException
            // here.
            string[] propertyTypesToExclude = (string[])parameter;

            // Prepare regular expressions
            Regex[] regexes = new Regex[propertyTypesToExclude.Length];
            for (int i = 0; i < propertyTypesToExclude.Length; ++i)
            {
                // Patterns are unanchored, so "Date" excludes both "Date" and "StartDate"; an
                // empty array excludes nothing.
                regexes[i] = new Regex(propertyTypesToExclude[i]);
            }
            // end: Prepare regular expressions

            IList<ViewModel> sortedViewmodels = new List<ViewModel>();
            foreach (ViewModel viewModel in viewModels)
            {
                string propertyTypeName;
                UserPropertyViewModel directUpProp = viewModel as UserPropertyViewModel;
                if (directUpProp != null)
                {
                    propertyTypeName = directUpProp.PropertyTypeName;
                }
                else
                {
                    InverseUserPropertyViewModel inverseUpProp = viewModel as InverseUserPropertyViewModel;
                    if (inverseUpProp != null)
                    {
                        propertyTypeName = inverseUpProp.PropertyTypeName;
                    }
                    else
                    {
                        // View models that are neither direct nor inverse user properties are
                        // dropped from the result, not passed through.
                        continue; // skip
                    }
                }

                if (!regexes.Any(m=>m.IsMatch(propertyTypeName)))
                {
                    sortedViewmodels.Add(viewModel);
                }
            }

            // A new list in source order is returned, so later changes to the source collection
            // are not reflected in it.
            return sortedViewmodels;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
