using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
   /// <summary>
   /// Converter for FormControl including Readonly Flag and Enabled Flag
   /// </summary>
   public class FormControlWithReadOnlyAndEnabledFlagIsReadOnlyConverter : IMultiValueConverter
   {
      /// <summary>
      /// Static Instance of this Converter
      /// </summary>
      public static readonly FormControlWithReadOnlyAndEnabledFlagIsReadOnlyConverter Instance = new FormControlWithReadOnlyAndEnabledFlagIsReadOnlyConverter();

      /// <summary>
      /// Order matters: read-only flag, then included, then enabled, then the three generic inputs.
      /// </summary>
      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         if (values.Count() != 6) { return Binding.DoNothing; }
         var defaultIsReadOnly = false;
         if (parameter is bool)
         {
            defaultIsReadOnly = (bool)parameter;
         }

         // readonlyflag required of type bool
         if (!(values[0] is bool)) { return Binding.DoNothing; }
         if ((bool)values[0]) { return !defaultIsReadOnly; }
         // includes required of type bool
         if (!(values[1] is bool)) { return Binding.DoNothing; }
         if (!(bool)values[1]) { return !defaultIsReadOnly; }

         // either controls setting or enabled flag -> disabled
         if(values[2] is bool && !(bool)values[2])
         {
            return !defaultIsReadOnly;
         }

         // Passes the parsed default instead of the raw parameter, so a non-bool parameter reaches
         // the generic converter as false.
         return FormControlGenericIsReadOnlyConverter.Instance.Convert(values.Skip(3).Take(3).ToArray(), targetType, defaultIsReadOnly, culture);
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
