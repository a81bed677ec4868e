/*
 * Two radio-button handlers switch a view model's nullable long "CustomColor" property, found by
 * reflection, between null and a packed colour. Choosing the default option saves the current
 * colour in PreselectedCustomColor and then clears the property. Choosing the custom option writes
 * the saved colour back, so switching back and forth restores the last custom colour. Both
 * handlers return early when the sender isn't a RadioButton or its DataContext isn't a ViewModel.
 */
using System;
using System.Reflection;
using System.Text;
using System.Windows;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter;
using Ixtevo.RiaFramework.RiaViewModel;
using Color = System.Windows.Media.Color;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    public partial class ActivityCustomColorExt
    {
        private Color PreselectedCustomColor = Color.FromArgb(255, 105, 131, 53);

        private void DefaultColorRadioButton_OnChecked(object sender, RoutedEventArgs e)
        {
            if (!(sender is System.Windows.Controls.RadioButton radioButton)) return;
            if (!(radioButton.DataContext is ViewModel yourSettings)) return;
            var propertyInfo = yourSettings.GetType().GetProperty("CustomColor", typeof(long?));
            if (propertyInfo != null)
            {
                var currentInt64CustomColor = propertyInfo.GetValue(yourSettings, null);
                PreselectedCustomColor = (Color) Int64ToColorConverter.Instance.Convert(currentInt64CustomColor, "TransparentOnNull");
                propertyInfo.SetValue(yourSettings, null);
            }
        }

        private void CustomColorRadioButton_OnChecked(object sender, RoutedEventArgs e)
        {
            if (!(sender is System.Windows.Controls.RadioButton radioButton)) return;
            if (!(radioButton.DataContext is ViewModel yourSettings)) return;
            var propertyInfo = yourSettings.GetType().GetProperty("CustomColor", typeof(long?));
            // Bytes B, G, R, A are read in machine byte order; on little-endian hardware that
            // gives 0xAARRGGBB. With A=255 the sign bit is set, so the initial colour becomes
            // 0xFF698335 = -9862347, and the cast to long keeps it negative.
            if (propertyInfo != null)
                propertyInfo.SetValue(yourSettings, (long) BitConverter.ToInt32(new[] { PreselectedCustomColor.B, PreselectedCustomColor.G, PreselectedCustomColor.R, PreselectedCustomColor.A }, 0));
        }
    }
}
