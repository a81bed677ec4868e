/*
 * Supplies the localized watermark text for the text box that shows the element selected for a
 * lookup. The text is chosen from the single bound ElementReferenceKind.
 */
using System;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
   /// <summary>
   /// Provides content for TextBox that displays selected element used in a Lookup
   /// </summary>
   public class SelectElementTextBoxWatermarkConverter : IValueConverter
   {
      /// <summary>
      /// Static Instance of this Converter
      /// </summary>
      public static readonly SelectElementTextBoxWatermarkConverter Instance = new SelectElementTextBoxWatermarkConverter();

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         // A null or non-enum value leaves the watermark unchanged.
         if (!(value is ElementReferenceKind))
            return Binding.DoNothing;

         var elementReferenceKind = (ElementReferenceKind)value;

         switch (elementReferenceKind)
         {
            // With no reference kind, the current watermark is kept.
            case ElementReferenceKind.None: return Binding.DoNothing;
            case ElementReferenceKind.QueryInstance:
               return LocalizationManager.Instance.LocalizeString("FormDesignerPropertiesPane_Watermark_NoSeletion_QueryInstance"); 
            // Any other enum member throws; each new ElementReferenceKind member needs a case
            // here, as in the two other SelectElement converters.
            default: throw new ArgumentOutOfRangeException(null, "Unknown ElementReferenceKind: " + elementReferenceKind.ToString());
         }
      }

      /// <summary>
      /// Only one-way conversion is supported; pushing a value back throws.
      /// </summary>
      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
