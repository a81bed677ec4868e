/*
 * Decides whether a form control state element is shown. A true first value always shows it.
 * Otherwise it is shown only when the second value is an enum property view model with an EntityId
 * and the third value is not false.
 */
using System.Globalization;
using System;
using System.Windows;
using System.Windows.Data;
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
   /// <summary>
   /// Kovertert zur Feststellung, ob ein FormControlState anzuzeigen ist, oder nicht
   /// </summary>
   public class FormControlStateVisibilityConverter : IMultiValueConverter
   {
      /// <summary>
      /// Statische Instanz
      /// </summary>
      public static readonly FormControlStateVisibilityConverter Instance = new FormControlStateVisibilityConverter();

      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         if(values.Count() != 3) return Binding.DoNothing;
         if(!(values[0] is bool)) return Binding.DoNothing;
         if((bool)values[0]) return Visibility.Visible;

         var stateProperty = values[1] as QueryEnumPropertyViewModel;
         // A null or non-bool third value counts as true, so only an explicit false can hide the
         // element at this step.
         var contextIsQueryIdentifiable = values[2] as bool?;

         return stateProperty != null && stateProperty.EntityId != null && (!contextIsQueryIdentifiable.HasValue || contextIsQueryIdentifiable.Value) ?
            Visibility.Visible : Visibility.Collapsed;
      }

      /// <summary>
      /// Only the third source receives the value back; Binding.DoNothing leaves the first two
      /// sources untouched.
      /// </summary>
      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         return new object[]{Binding.DoNothing, Binding.DoNothing, value};
      }
   }
}
