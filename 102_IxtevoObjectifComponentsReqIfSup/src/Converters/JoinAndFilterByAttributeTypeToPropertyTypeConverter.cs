/*
 * Joins property type view models and domain element properties from every bound collection into
 * one list ordered by name. When the second value is a boxed long, that value is read as an
 * attribute type, and only entries whose property type fits it are kept. Property types flagged as
 * current state are removed unless the first value, a string, names a current-state attribute.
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
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Converters
{
   public class JoinAndFilterByAttributeTypeToPropertyTypeConverter : IMultiValueConverter
   {
      public static JoinAndFilterByAttributeTypeToPropertyTypeConverter Instance = new JoinAndFilterByAttributeTypeToPropertyTypeConverter();

      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         // The first value is cast directly to string, so any other non-null type throws
         // InvalidCastException.
         bool isState = ReqIfViewModelService.IsCurrentStateAttribute((string)values.First());
         ReqIfAttributeType? attributeType = null;

         // As in the attribute-side converter, only a boxed Int64 enables filtering; any other
         // type leaves attributeType null.
         if (values.ElementAt(1) is Int64)
         {
            attributeType = (ReqIfAttributeType)(int)(Int64)values.ElementAt(1);
         }

         List<ViewModel> result = new List<ViewModel>();

         foreach (IEnumerable collection in values.OfType<IEnumerable>())
         {
            if (attributeType.HasValue)
            {
               result.AddRange(FilterByType(collection.OfType<ViewModel>(), attributeType.Value));
            }
            else
            {
               // Without a type filter, every ViewModel is kept, including kinds other than the
               // two property kinds.
               result.AddRange(collection.OfType<ViewModel>());
            }
         }

         if (!isState)
         {
            // Only ReqIfPropertyTypeViewModel entries carry the state flag, so domain element
            // properties always survive this step.
            result = result.Where(cur => !(cur is ReqIfPropertyTypeViewModel typeViewModel && typeViewModel.IsCurrentState)).ToList();
         }

         // Items of any other ViewModel kind sort under an empty string, so they come first. The
         // returned sequence is a lazy OrderBy over the already built list.
         return result.OrderBy(cur => cur is ReqIfDomainElementPropertyViewModel ? ((ReqIfDomainElementPropertyViewModel)cur).Name : cur is ReqIfPropertyTypeViewModel ? ((ReqIfPropertyTypeViewModel)cur).Name : string.Empty);
      }

      private IEnumerable<ViewModel> FilterByType(IEnumerable<ViewModel> items, ReqIfAttributeType attributeType)
      {
         if (items == null)
         {
            return Enumerable.Empty<ViewModel>();
         }

         // With a type filter active, any ViewModel of neither kind is dropped, and the property
         // types are added before the domain element properties.
         var propertyTypeViewModels = items.OfType<ReqIfPropertyTypeViewModel>();
         var domainElementProperties = items.OfType<ReqIfDomainElementPropertyViewModel>();

         List<ViewModel> viewModels = new List<ViewModel>();

         viewModels.AddRange(propertyTypeViewModels.Where(cur => ReqIfViewModelService.IsValidPropertyType(attributeType, (ReqIfPropertyType)(int)cur.PropertyType)));
         viewModels.AddRange(domainElementProperties.Where(cur => ReqIfViewModelService.IsValidPropertyType(attributeType, (ReqIfPropertyType)(int)cur.PropertyType)));

         return viewModels;
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
