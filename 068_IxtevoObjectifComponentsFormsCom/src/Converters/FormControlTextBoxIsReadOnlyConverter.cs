/*
 * Adds one leading bool flag for text boxes in front of the generic read-only logic. If that flag
 * is true the control is read-only at once. Otherwise the remaining three values go to
 * FormControlGenericIsReadOnlyConverter.
 */
using System;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
   /// <summary>
   /// Converter for TextBoxes
   /// </summary>
   public class FormControlTextBoxIsReadOnlyConverter : IMultiValueConverter
   {
      /// <summary>
      /// Static Instance of this Converter
      /// </summary>
      public static readonly FormControlTextBoxIsReadOnlyConverter Instance = new FormControlTextBoxIsReadOnlyConverter();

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

         // includes required
         if (!(values[0] is bool)) { return Binding.DoNothing; }
         // Checked before the generic rules, so this flag overrides them.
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
