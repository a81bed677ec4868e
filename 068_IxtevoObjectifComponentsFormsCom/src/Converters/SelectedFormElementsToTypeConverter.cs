/*
 * Produces a label for the kinds of items selected in the form designer. It returns the single
 * localized control type name when only one kind is present, or a localized count of distinct
 * kinds otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters;

public class SelectedFormElementsToTypeConverter : IMultiValueConverter
{
    public static readonly SelectedFormElementsToTypeConverter Instance = new();

    public object Convert( object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture )
    {
        if ( values.Count() != 2 )
        {
            return System.Windows.Data.Binding.DoNothing;
        }

        string? formTypeName = null;
        var elementsTypeName = new List<string>();

        if ( values[0] is FormLayoutViewModel formModel )
        {
            formTypeName = formModel.GetLocalizedControlName();
        }

        if ( values[1] is System.Collections.ObjectModel.ObservableCollection<FormControlViewModel> elements )
        {
            // Distinct removes repeated element type names, so three elements of the same kind
            // count once.
            elementsTypeName.AddRange( elements.Select( element => element.GetLocalizedControlName() ).Distinct() );
        }

        var count = 0;
        // A form whose localized control name is null is not counted.
        if ( formTypeName != null )
        {
            count++;
        }

        // The form's type is counted on its own and never merged with element types. Example: a
        // form plus three elements of two kinds gives 1 + 2 = 3, so the count message is returned.
        count += elementsTypeName.Count;

        if ( count == 1 )
        {
            if ( formTypeName != null )
            {
                return formTypeName;
            }

            return elementsTypeName.Single();
        }

        return LocalizationManager.Instance.LocalizeString( $"_MESSAGE_|FormDesignerPropertiesPane_SelectedFormElementTypesCount|{count}" );
    }

    public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture )
    {
        throw new NotImplementedException();
    }
}
