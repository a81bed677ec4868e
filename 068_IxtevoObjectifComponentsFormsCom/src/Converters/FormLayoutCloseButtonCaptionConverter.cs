/*
 * Picks the caption for the layout's close button from six bound values. The close text is
 * returned only when nothing is maximized, the layout is not detached, and the layout is either
 * maximized or not top-level. Every other valid case returns the restore text.
 */
using System;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
   /// <summary>
   /// Converter to Determine whether Button has RestoreText or CloseText
   /// </summary>
   public class FormLayoutCloseButtonCaptionConverter : IMultiValueConverter
   {
      /// <summary>
      /// Static Instance of this Converter
      /// </summary>
      public static readonly FormLayoutCloseButtonCaptionConverter Instance = new FormLayoutCloseButtonCaptionConverter();

      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         // The first three values must be bools; a missing or non-bool one leaves the caption
         // unchanged.
         if (values.Count() != 6)
         {
            return Binding.DoNothing;
         }
         if (!(values[0] is bool))
         {
            return Binding.DoNothing;
         }
         var containsMaximized = (bool)values[0];

         if (!(values[1] is bool))
         {
            return Binding.DoNothing;
         }
         var isTopLevel = (bool)values[1];

         if (!(values[2] is bool))
         {
            return Binding.DoNothing;
         }
         var isMaximized = (bool)values[2];

         // The detached flag is optional; a null or non-bool fourth value counts as not detached.
         bool isDetached = false;
         if(values[3] is bool) isDetached = (bool)values[3];

         // A caption that is not a string becomes null, and is returned as null if chosen.
         var restoreContent = values[4] as string;
         var closeContent = values[5] as string;

         // With containsMaximized false and isDetached false: isMaximized false and isTopLevel
         // true give restoreContent; isMaximized false and isTopLevel false give closeContent.
         if (!containsMaximized && !isDetached)
         {
            if(isMaximized || !isTopLevel)
            {
               return closeContent;
            }
         }

         return restoreContent;
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
