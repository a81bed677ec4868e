/*
 * Builds the display label for the current designer selection. It returns the name of the one
 * selected item, or a localized count message when zero or several items are selected. The form in
 * the first value and each element in the second value count as one item each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters;

public class SelectedFormElementsToNameConverter : IMultiValueConverter
{
    public static readonly SelectedFormElementsToNameConverter Instance = new();

    public object Convert( object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture )
    {
        if ( values.Count() != 2)
        {
            return System.Windows.Data.Binding.DoNothing;
        }

        string? formName = null;
        var elementNames = new List<string>();

        var formModel = values[0] as FormLayoutViewModel;
        if ( formModel != null)
        {
            formName = formModel.Name;
        }

        // Any other type in the second value, including null, leaves the element name list empty.
        if ( values[1] is System.Collections.ObjectModel.ObservableCollection<FormControlViewModel> elements )
        {
            elementNames.AddRange( elements.Select( element => element.Name ));
        }

        var count = 0;
        if ( formModel != null)
        {
            count++;
        }

        // Example: a form with two elements gives 3, and no form with no elements gives 0; both
        // fall through to the count message.
        count += elementNames.Count;

        // When exactly one item is selected the form takes precedence; otherwise Single returns
        // the one element name.
        if ( count == 1 )
        {
            if ( formModel != null )
            {
                return formName!;
            }

            return elementNames.Single();
        }

        return LocalizationManager.Instance.LocalizeString( $"_MESSAGE_|FormDesignerPropertiesPane_SelectedFormElementsCount|{count}" );
    }

    public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture )
    {
        throw new NotImplementedException();
    }
}
