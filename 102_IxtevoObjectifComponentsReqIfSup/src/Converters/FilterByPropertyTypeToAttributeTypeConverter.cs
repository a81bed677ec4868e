/*
 * Merges the attribute definitions found in every collection among the bound values into one list
 * for a multi-value binding. When the second value is a boxed long, that value is read as a
 * property type, and only attributes whose type fits it are kept. Current-state attributes are
 * then dropped unless the first value is a property type view model flagged as current state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Services;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Converters
{
   public class FilterByPropertyTypeToAttributeTypeConverter : IMultiValueConverter
   {
      public static FilterByPropertyTypeToAttributeTypeConverter Instance = new FilterByPropertyTypeToAttributeTypeConverter();

      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         // This is false whenever the first value is not a ReqIfPropertyTypeViewModel, because the
         // null-conditional result is compared with true.
         bool isState = (values.First() as ReqIfPropertyTypeViewModel)?.IsCurrentState == true;
         ReqIfPropertyType? propertyType = null;

         // Only a boxed long passes this check, so a boxed int leaves propertyType null and turns
         // the type filter off.
         if(values.ElementAt(1) is long)
         {
            // The boxed value must be unboxed to long first, since unboxing it straight to int
            // would throw InvalidCastException.
            propertyType = (ReqIfPropertyType)(int)(long)values.ElementAt(1);
         }

         List<AttributeDefinitionViewModel> result = new List<AttributeDefinitionViewModel>();

         // Every enumerable value takes part, whatever its position, and items that are not
         // attribute definitions are skipped; a string is enumerable but yields none.
         foreach (IEnumerable collection in values.OfType<IEnumerable>())
         {
            if (propertyType.HasValue)
            {
               result.AddRange(FilterByType(collection.OfType<AttributeDefinitionViewModel>(), propertyType.Value));
            }
            else
            {
               result.AddRange(collection.OfType<AttributeDefinitionViewModel>());
            }
         }

         if (!isState)
         {
            // For example, with a first value whose IsCurrentState is false, every attribute with
            // IsCurrentState true is removed here.
            result = result.Where(cur => !cur.IsCurrentState).ToList();
         }

         return result;
      }

      private IEnumerable<AttributeDefinitionViewModel> FilterByType(IEnumerable<AttributeDefinitionViewModel> items, ReqIfPropertyType propertyType)
      {
         if (items == null)
         {
            return Enumerable.Empty<AttributeDefinitionViewModel>();
         }

         // The attribute type goes through int into ReqIfAttributeType so the service can compare
         // it with the requested property type.
         return items.Where(cur => ReqIfViewModelService.IsValidPropertyType((ReqIfAttributeType)(int)cur.AttributeType, propertyType)).ToList();
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
