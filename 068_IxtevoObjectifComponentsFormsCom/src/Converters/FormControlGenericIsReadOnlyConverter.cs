/*
 * Works out a control's read-only flag from three bound values. A true bool converter parameter
 * flips every result. The first value wins over the second, and the second wins over the read-only
 * state of the property view model in the third. The other IsReadOnly converters check their own
 * leading flags first, then pass their last three values to this class through the shared
 * Instance.
 */
using System;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
   /// <summary>
   /// Genericconverter for binding FormControl IsReadOnly State from passed bool properties
   /// </summary>
   public class FormControlGenericIsReadOnlyConverter : IMultiValueConverter
   {
      /// <summary>
      /// Static Instance of this Converter
      /// </summary>
      public static readonly FormControlGenericIsReadOnlyConverter Instance = new FormControlGenericIsReadOnlyConverter();

      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         // Any count other than three leaves the target unchanged; the converters that delegate
         // here cut their values down to exactly three with Skip and Take.
         if (values.Count() != 3) { return Binding.DoNothing; }
         var defaultIsReadOnly = false;
         if (parameter is bool)
         {
            // With parameter true, each "read-only" outcome below returns false and the default
            // outcome returns true.
            defaultIsReadOnly = (bool)parameter;
         }

         // required of type bool
         if (!(values[0] is bool)) {return Binding.DoNothing;}
         // A true first value ends the check at once; for example, values {true, false, null} with
         // no parameter return true.
         if ((bool)values[0]) {return !defaultIsReadOnly;}
         // readonlyflag required of type bool
         if (!(values[1] is bool)) {return Binding.DoNothing;}
         // This step runs only when the first value is false; a true second value returns the
         // default and skips the view-model check below.
         if ((bool)values[1]) { return defaultIsReadOnly; }

         // Three view model types are tried in turn; a null third value, or a value of any other
         // type, falls through to the default.
         var queryPropertyViewModel = values[2] as QueryPropertyViewModel;
         if (queryPropertyViewModel != null && queryPropertyViewModel.IsReadOnly)
         {
            return !defaultIsReadOnly;
         }

         var queryEnumPropertyViewModel = values[2] as QueryEnumPropertyViewModel;
         if (queryEnumPropertyViewModel != null && queryEnumPropertyViewModel.IsReadOnly)
         {
            return !defaultIsReadOnly;
         }

         var queryRelationshipPropertyViewModel = values[2] as QueryRelationshipPropertyViewModel;
         if (queryRelationshipPropertyViewModel != null && queryRelationshipPropertyViewModel.IsReadOnly)
         {
            return !defaultIsReadOnly;
         }

         return defaultIsReadOnly;
      }

      /// <summary>
      /// Only one-way conversion is supported; pushing a value back throws.
      /// </summary>
      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
