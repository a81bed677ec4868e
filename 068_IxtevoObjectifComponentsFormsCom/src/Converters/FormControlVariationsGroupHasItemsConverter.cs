/*
 * Reports whether a variation group still has items to show. It returns false only when every
 * relationship target tagged with the given variation point name has been removed.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
   /// <summary>
   /// Converter for determination of list based presentation of FormControlVariations
   /// </summary>
   public class FormControlVariationsGroupHasItemsConverter : IMultiValueConverter
   {
      /// <summary>
      /// Singleton InstanceF
      /// </summary>
      public static readonly FormControlVariationsGroupHasItemsConverter Instance = new FormControlVariationsGroupHasItemsConverter();

      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         // Both the target collection and the variation point name are needed; a missing or
         // wrongly typed value leaves the target unchanged.
         if (values.Count() != 2)
            return Binding.DoNothing;

         var queryRelationshipTargets = values[0] as IEnumerable<QueryRelationshipTargetViewModel>;
         if (queryRelationshipTargets == null)
            return Binding.DoNothing;

         var variationPointName = values[1] as string;
         if (variationPointName == null)
            return Binding.DoNothing;

         // Targets are matched on the "VariationPoint.Name" entry in AdditionalProperties. All()
         // is true for an empty sequence, so a name that matches no target also gives false. For
         // example, two matching targets with one removed give true.
         if (queryRelationshipTargets.Where(target => target.AdditionalProperties.Any(prop => prop.Key == "VariationPoint.Name" && prop.Value.Equals(variationPointName))).All(target => target.IsRemoved))
         {
            return false;
         }

         return true;
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
