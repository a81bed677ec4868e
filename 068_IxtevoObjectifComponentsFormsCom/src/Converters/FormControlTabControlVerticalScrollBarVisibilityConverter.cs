/*
 * Chooses the vertical scroll bar mode for a tab item. Tabs whose page view model contains a memo
 * control get Disabled, and other tab pages get Auto. Anything that is not a TabItem with a
 * FormControlTabPageViewModel data context leaves the target unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
   /// <summary>
   /// Converter for Tab Controls to determine the value foe the ScrollBarVisibility = Auto / Disabled
   /// </summary>
   public class FormControlTabControlVerticalScrollBarVisibilityConverter : IValueConverter
   {
      /// <summary>
      /// Static Instance of this Converter
      /// </summary>
      public static readonly FormControlTabControlVerticalScrollBarVisibilityConverter Instance = new FormControlTabControlVerticalScrollBarVisibilityConverter();

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         var tabItem = value as TabItem;
         if(tabItem == null) return Binding.DoNothing;

         var tabPage = tabItem.DataContext as FormControlTabPageViewModel;
         if(tabPage == null) return Binding.DoNothing;

         // A single memo view model found by TryFindChildByType is enough to disable scrolling for
         // the whole tab.
         if(tabPage.TryFindChildByType<FormControlMemoViewModel>().Any()) return ScrollBarVisibility.Disabled;

         return ScrollBarVisibility.Auto;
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
