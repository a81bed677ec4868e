/*
 * Computes the watermark text of a form control reference field from five bound values. When
 * values[0] is true, the watermark is the bound property name in braces, either raw or localized
 * through the available designer properties depending on values[2]. Otherwise it is empty once the
 * relationship in values[4] has any target, and a localized no-selection text before that.
 * ConvertBack hands an edited value back only to the property-name source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
  public class FormControlReferenceWatermarkConverter : IMultiValueConverter
  {
    public static readonly FormControlReferenceWatermarkConverter Instance = new FormControlReferenceWatermarkConverter();
    #region Public Methods and Operators

    public object Convert( object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture )
    {
      if( values.Count() != 5 )
      {
        return Binding.DoNothing;
      }

      if( !( values[0] is bool ) )
      {
        return Binding.DoNothing;
      }

      if( (bool)values[0] )
      {
        IEnumerable<FormDesignerAvailableProperty> availableProperties = values[1] as IEnumerable<FormDesignerAvailableProperty>;

        if( !( values[2] is bool ) )
        {
          return Binding.DoNothing;
        }

        bool includeAllFormProperties = (bool)values[2];

        string propertyName = values[3] as string;
        if( string.IsNullOrEmpty( propertyName ) )
        {
          // An empty or missing property name gives null instead of a pair of empty braces.
          return null;
        }

        // The doubled braces in the interpolated string are literal, so a property name Title
        // yields "{Title}" when values[2] is true; otherwise the helper's localized name for Title
        // goes between the braces.
        return $"{{{(includeAllFormProperties ? propertyName : FormDesignerLocalizationHelper.GetLocalizedPropertyName( availableProperties, propertyName ))}}}";
      }
      else
      {
        QueryRelationshipPropertyViewModel viewModel = values[4] as QueryRelationshipPropertyViewModel;
        // A values[4] that is null or of another type falls through to the no-selection text, the
        // same as a relationship without targets.
        if( viewModel != null && viewModel.Targets.Any() )
        {
          return string.Empty;
        }

        return LocalizationManager.Instance.Localize( "FormControlReference_Watermark_NoSelection", true, false, false ) as string;
      }
    }

    public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture )
    {
      // The first three sources get Binding.DoNothing, so only the fourth, index 3 holding the
      // property name, receives the edited value.
      return new[] { Binding.DoNothing, Binding.DoNothing, Binding.DoNothing, value };
    }
    #endregion
  }
}
