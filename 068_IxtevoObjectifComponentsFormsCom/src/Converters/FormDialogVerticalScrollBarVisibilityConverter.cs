/*
 * Sets a dialog's vertical scroll bar mode from its visual content. If any visible TabControl
 * inside the bound ScrollViewer has its vertical scroll bar disabled, the dialog's scrolling is
 * disabled too. In every other case it is Auto.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
   /// <summary>
   /// Converter for Dialog VerticalScrollBarVisibility based on TabControls within Dialog
   /// </summary>
   public class FormDialogVerticalScrollBarVisibilityConverter : IValueConverter
   {
      /// <summary>
      /// Static Instance of this Converter
      /// </summary>
      public static readonly FormDialogVerticalScrollBarVisibilityConverter Instance = new FormDialogVerticalScrollBarVisibilityConverter();

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         // The binding must pass the ScrollViewer itself; any other value leaves the target
         // unchanged.
         var scrollViewer = value as ScrollViewer;
         if(scrollViewer == null) return Binding.DoNothing;

         // no tabcontrol within dialog -> visibility overflow
         if(UiHelper.FindAllChildren<TabControl>(scrollViewer).Any(tabControl => tabControl.IsVisible && ScrollViewer.GetVerticalScrollBarVisibility(tabControl) == ScrollBarVisibility.Disabled))
            return ScrollBarVisibility.Disabled;

         // The children and their IsVisible state are read only when the binding runs, so later
         // tree changes take effect only after a bound value changes again.
         return ScrollBarVisibility.Auto;
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
