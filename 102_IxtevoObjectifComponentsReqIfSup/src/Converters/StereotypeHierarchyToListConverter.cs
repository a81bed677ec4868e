/*
 * Flattens a stereotype tree, taken from the first bound value, into one list sorted by name for
 * display. Each root is added, followed by all of its descendants, which are collected
 * recursively.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Converters
{
   public class StereotypeHierarchyToListConverter : IMultiValueConverter
   {
      public static StereotypeHierarchyToListConverter Instance = new StereotypeHierarchyToListConverter();

      /// <summary>
      /// Returns every descendant but not the stereotype itself: first the direct children, then
      /// each child's own descendants. For example, A with children B and C, where B has child D,
      /// gives [B, C, D].
      /// </summary>
      private List<ReqIfStereoTypeViewModel> GetSubStereotypes(ReqIfStereoTypeViewModel stereotype)
      {
         List<ReqIfStereoTypeViewModel> stereotypes = new List<ReqIfStereoTypeViewModel>();

         stereotypes.AddRange(stereotype.SubStereotypes);

         foreach (ReqIfStereoTypeViewModel subStereoType in stereotype.SubStereotypes)
         {
            stereotypes.AddRange(GetSubStereotypes(subStereoType));
         }

         return stereotypes;
      }

      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         // If the first value is not a stereotype sequence, the whole values array is passed back
         // unchanged.
         if (!(values.FirstOrDefault() is IEnumerable<ReqIfStereoTypeViewModel>))
         {
            return values;
         }

         var stereoTypeHierarchy = (IEnumerable<ReqIfStereoTypeViewModel>)values.FirstOrDefault();
         List<ReqIfStereoTypeViewModel> stereotypes = new List<ReqIfStereoTypeViewModel>();

         foreach (ReqIfStereoTypeViewModel stereoType in stereoTypeHierarchy)
         {
            stereotypes.Add(stereoType);
            stereotypes.AddRange(GetSubStereotypes(stereoType));
         }

         // There is no de-duplication, so a stereotype reached through two roots appears twice in
         // the sorted list.
         return stereotypes.OrderBy(cur => cur.Name).ToList();
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
