/*
 * Builds the text that shows a form control's current state. With fewer than two values it echoes
 * the single value, or returns an empty string. Otherwise a true first value yields the converter
 * parameter or a localized property name wrapped in braces. A false first value yields the
 * optional fourth value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
   /// <summary>
   /// Converter for Display of current Control State
   /// </summary>
   public class FormControlStateCurrentStateConverter : IMultiValueConverter
   {
      /// <summary>
      /// Static Instance of this Converter
      /// </summary>
      public static readonly FormControlStateCurrentStateConverter Instance = new FormControlStateCurrentStateConverter();

      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         // was only value?
         if (values.Count() <= 1)
         {
            // Zero values give an empty string; one value is returned unchanged without any type
            // check.
            return values.Count() == 1 ? values[0] : string.Empty;
         }

         if (values.Count() != 3 && values.Count() != 4) { return Binding.DoNothing; }
         if (!(values[0] is bool)) return Binding.DoNothing;

         var hasControlState = (bool)values[0];
         // A null or non-bool second value becomes null, and below this counts the same as true.
         var contextIsSource = values[1] as bool?;
         var availableProperties = values[2] as IEnumerable<FormDesignerAvailableProperty>;

         if (hasControlState)
         {
            // Doubled braces are escaped literals, so a parameter "Status" gives "{Status}"; the
            // localized name looked up in availableProperties is used only when the second value
            // is explicitly false.
            return string.Format("{{{0}}}", (!contextIsSource.HasValue || contextIsSource.Value) ?
               (parameter ?? string.Empty) :
               FormDesignerLocalizationHelper.GetLocalizedPropertyName(availableProperties, parameter as string));
         }

         // With only three values, a false first value yields an empty string.
         return values.Count() == 4 ? values[3] : string.Empty;
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
