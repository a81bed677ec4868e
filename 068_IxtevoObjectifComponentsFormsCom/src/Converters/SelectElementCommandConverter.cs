/*
 * Finds the command for the element-selection button of a form designer properties item. It takes
 * one of two named commands from the item's Commands, depending on whether the top-most designer
 * window model is in an organization context. That command is passed, together with the button, to
 * ViewModelCommandConverter, which produces the final bound value.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaXamlView;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
   /// <summary>
   /// Provides ViewModelCommand for the Button that selects an element used in a Lookup
   /// </summary>
   public class SelectElementCommandConverter : IMultiValueConverter
   {
      /// <summary>
      /// Static Instance of this Converter
      /// </summary>
      public static readonly SelectElementCommandConverter Instance = new SelectElementCommandConverter();

      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         // Exactly three values are expected: the properties item, the reference kind and the
         // button.
         if (values.Count() != 3) { return Binding.DoNothing; }

         var propertiesItemViewModel = values[0] as FormDesignerPropertiesItemViewModel;
         if (propertiesItemViewModel == null) { return Binding.DoNothing; }

         if (!(values[1] is ElementReferenceKind)) return Binding.DoNothing;
         var elementReferenceKind = (ElementReferenceKind)values[1];

         var button = values[2] as Button;
         // The button is forwarded to ViewModelCommandConverter; without a button the target stays
         // unchanged.
         if (button == null) { return Binding.DoNothing; }

         // If TopMostViewModel is not a FormDesignerWindowModel, or it has no EntityId, this
         // counts as a non-organization context.
         var formDesignerWindowModel = propertiesItemViewModel.TopMostViewModel as FormDesignerWindowModel;
         bool isOrganizationContext = formDesignerWindowModel != null && formDesignerWindowModel.EntityId != null && formDesignerWindowModel.EntityId.ContextKind == ContextKind.Organization;

         switch (elementReferenceKind)
         {
            case ElementReferenceKind.None: return Binding.DoNothing;
            case ElementReferenceKind.QueryInstance:
            {
               // The keys are literal strings, so a mismatch with the names in Commands is not
               // caught when the code compiles.
               var selectQueryInstanceCommandName = isOrganizationContext ? 
                  "Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands.FormDesignerPropertiesItemViewSelectOrganizationQueryInstanceCommand" : 
                  "Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands.FormDesignerPropertiesItemViewSelectQueryInstanceCommand";
               var selectQueryInstanceCommand = propertiesItemViewModel.Commands[selectQueryInstanceCommandName];
               // The selected command and the button are forwarded, in that order, as the two
               // values that ViewModelCommandConverter receives.
               return ViewModelCommandConverter.Instance.Convert(new object[] { selectQueryInstanceCommand, button }, targetType, parameter, culture);
            }
            // Any other enum member throws; each new ElementReferenceKind member needs a case
            // here.
            default: throw new ArgumentOutOfRangeException(null, "Unknown ElementReferenceKind: " + elementReferenceKind.ToString());
         }
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
