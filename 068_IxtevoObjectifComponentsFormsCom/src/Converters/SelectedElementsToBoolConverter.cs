/*
 * Multi-value converters that report whether more than one item is selected in the form designer.
 * A FormLayoutViewModel in the first value counts as one item and each FormControlViewModel in the
 * second value counts as one. The reversed converter delegates to the shared Instance and negates
 * its result.
 */
using System;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters;

public class SelectedElementsToBoolConverter : IMultiValueConverter
{
    public static readonly SelectedElementsToBoolConverter Instance = new();

    public object Convert( object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture )
    {
        // Any other number of bound values yields DoNothing, which leaves the target unchanged.
        if ( values.Count() != 2 )
        {
            return System.Windows.Data.Binding.DoNothing;
        }

        var formModel = values[0] as FormLayoutViewModel;
        if ( values[1] is not System.Collections.ObjectModel.ObservableCollection<FormControlViewModel> elements )
        {
            return System.Windows.Data.Binding.DoNothing;
        }

        // Amounts to a total above one: a form plus one element gives true, a form alone or one
        // element alone gives false, and two elements without a form give true.
        return ( formModel != null && elements.Count > 0 )
               || elements.Count > 1;
    }

    public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture )
    {
        throw new NotImplementedException();
    }
}

public class SelectedElementsToBoolReversedConverter : IMultiValueConverter
{
    public static readonly SelectedElementsToBoolReversedConverter Instance = new();

    public object Convert( object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture )
    {
        var returnValue = SelectedElementsToBoolConverter.Instance.Convert( values, targetType, parameter, culture );
        if ( returnValue is bool boolValue )
        {
            return !boolValue;
        }

        // Passes DoNothing from the inner converter through instead of negating it.
        return System.Windows.Data.Binding.DoNothing;
    }

    public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture )
    {
        throw new NotImplementedException();
    }
}
