/*
 * Adds two leading flags in front of the generic read-only logic. The first must be a bool, and
 * when it is false the control is read-only. The second makes the control read-only only when it
 * is an explicit false. If neither applies, the last three values go to
 * FormControlGenericIsReadOnlyConverter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
   /// <summary>
   /// Converter for FormControls including enabled flag
   /// </summary>
   public class FormControlWithEnabledFlagIsReadOnlyConverter : IMultiValueConverter
   {
      /// <summary>
      /// Static Instance of this Converter
      /// </summary>
      public static readonly FormControlWithEnabledFlagIsReadOnlyConverter Instance = new FormControlWithEnabledFlagIsReadOnlyConverter();

      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         // Five values are needed: two of this converter's own flags plus the three that the
         // generic converter expects.
         if (values.Count() != 5) { return Binding.DoNothing; }
         var defaultIsReadOnly = false;
         if (parameter is bool)
         {
            defaultIsReadOnly = (bool)parameter;
         }

         // includes required
         if (!(values[0] is bool)) { return Binding.DoNothing; }
         // Unlike the other converters, here a false first value, not a true one, gives the
         // read-only result.
         if (!(bool)values[0]) { return !defaultIsReadOnly; }

         // either controls setting or enabled flag -> disabled
         if (values[1] is bool && !(bool)values[1])
         {
            // Only an explicit false gets here; a null or non-bool second value skips this step
            // instead of cancelling the binding.
            return !defaultIsReadOnly;
         }

         // Values two to four are the generic converter's three inputs, and the parameter is
         // passed on unchanged.
         return FormControlGenericIsReadOnlyConverter.Instance.Convert(values.Skip(2).Take(3).ToArray(), targetType, parameter, culture);
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
