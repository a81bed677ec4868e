/*
 * Adds one leading bool flag in front of the generic read-only logic. A true flag makes the
 * control read-only at once. A false flag hands the remaining three values to
 * FormControlGenericIsReadOnlyConverter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
   /// <summary>
   /// Converter for FormControl including Readonly Flag
   /// </summary>
   public class FormControlWithReadOnlyFlagIsReadOnlyConverter : IMultiValueConverter
   {
      /// <summary>
      /// Static Instance of this Converter
      /// </summary>
      public static readonly FormControlWithReadOnlyFlagIsReadOnlyConverter Instance = new FormControlWithReadOnlyFlagIsReadOnlyConverter();

      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         // Four values are needed: this converter's own flag plus the three that the generic
         // converter expects.
         if (values.Count() != 4) { return Binding.DoNothing; }
         var defaultIsReadOnly = false;
         if (parameter is bool)
         {
            defaultIsReadOnly = (bool)parameter;
         }

         // readonlyflag required of type bool
         if (!(values[0] is bool)) { return Binding.DoNothing; }
         // A non-bool first value cancels the binding above; a true one overrides all of the
         // generic rules.
         if ((bool)values[0]) { return !defaultIsReadOnly; }

         // The same parameter is passed on, so an inverted result stays consistent across both
         // steps.
         return FormControlGenericIsReadOnlyConverter.Instance.Convert(values.Skip(1).Take(3).ToArray(), targetType, parameter, culture);
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
