/*
 * Supplies a localized tool tip for the element-selection button of a form designer properties
 * item. The text is chosen from the bound ElementReferenceKind and from the item's
 * IsSelectQueryInstanceAvailable flag. A kind of None leaves the tool tip unchanged.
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
   /// Provides content for Button that selects an element used in a Lookup
   /// </summary>
   public class SelectElementButtonToolTipConverter : IMultiValueConverter
   {
      /// <summary>
      /// Static Instance of this Converter
      /// </summary>
      public static readonly SelectElementButtonToolTipConverter Instance = new SelectElementButtonToolTipConverter();

      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         // Three values are required, although only the first two are read here.
         if (values.Count() != 3) { return Binding.DoNothing; }

         var propertiesItemViewModel = values[0] as FormDesignerPropertiesItemViewModel;
         if (propertiesItemViewModel == null) { return Binding.DoNothing; }

         // A null or non-enum second value cancels the binding before the switch is reached.
         if(!(values[1] is ElementReferenceKind)) return Binding.DoNothing;
         var elementReferenceKind = (ElementReferenceKind)values[1];

         switch (elementReferenceKind)
         {
            // With no reference kind, the current tool tip is kept.
            case ElementReferenceKind.None: return Binding.DoNothing;
            case ElementReferenceKind.QueryInstance:
            {
               // When query instance selection is not available, the tool tip explains this
               // instead of giving the usual selection hint.
               if (!propertiesItemViewModel.IsSelectQueryInstanceAvailable)
               {
                  return LocalizationManager.Instance.LocalizeString("FormDesignerPropertiesPane_ToolTip_SelectElementReference_NoRelationship");
               }
               return LocalizationManager.Instance.LocalizeString("FormDesignerPropertiesPane_ToolTip_SelectElementReference_QueryInstance");
            }
            // Any other enum member throws, so a new ElementReferenceKind member needs its own
            // case here, in SelectElementCommandConverter and in
            // SelectElementTextBoxWatermarkConverter.
            default: throw new ArgumentOutOfRangeException(null, "Unknown ElementReferenceKind: " + elementReferenceKind.ToString());
         }
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
