/*
 * Lets a pair of radio buttons switch a stereotype's settings between no custom colour and a
 * custom colour. The PreselectedCustomColor field is shared by all three handlers and remembers
 * the last custom colour. Checking the default button saves the current colour into it before
 * clearing CustomColor, and checking the custom button writes it back. The picker's Loaded handler
 * seeds the field from the settings' CustomColor, or from the view model's preselected colour when
 * that is null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Infragistics.Controls.Editors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Resources.Views
{
    public partial class CustomColorExt : ResourceDictionary
    {
        /// <summary>
        /// Used until the picker has loaded or the default button has been checked.
        /// </summary>
        private Color PreselectedCustomColor = Color.FromArgb(255, 105, 131, 53);

        private void DefaultColorRadioButton_OnChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if(!(sender is RadioButton radioButton)) return;
            if(!(radioButton.DataContext is StereoTypeDetailViewModel viewModel)) return;

            if (viewModel.StereotypeSettings == null) return;

            var currentMetaTypeColor = viewModel.StereotypeSettings.CustomColor;
            // Saves the colour before it is cleared below, so checking the custom button again
            // restores it.
            PreselectedCustomColor = (Color)Int64ToColorConverter.Instance.Convert(currentMetaTypeColor, "TransparentOnNull");

            viewModel.StereotypeSettings.CustomColor = null;
        }

        private void CustomColorRadioButton_OnChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!(sender is RadioButton radioButton)) return;
            if (!(radioButton.DataContext is StereoTypeDetailViewModel viewModel)) return;

            if (viewModel.StereotypeSettings == null) return;

            // The bytes are given as B, G, R, A, so on a little-endian machine alpha lands in the
            // highest byte. For example, A=255, R=105, G=131, B=53 gives 0xFF698335.
            viewModel.StereotypeSettings.CustomColor =
                BitConverter.ToInt32(new[]
                                 { PreselectedCustomColor.B, PreselectedCustomColor.G, PreselectedCustomColor.R, PreselectedCustomColor.A },
                    0);
        }

        private void CustomColorPicker_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is XamColorPicker colorPicker)) return;
            if (!(colorPicker.DataContext is StereoTypeDetailViewModel viewModel)) return;

            if (viewModel.StereotypeSettings == null) return;

            var defaultCustomColor = GetPreselectedCustomColor(viewModel);
            PreselectedCustomColor = (Color)Int64ToColorConverter.Instance.Convert(defaultCustomColor, "TransparentOnNull");
        }

        private long? GetPreselectedCustomColor(StereoTypeDetailViewModel stereoTypeDetailViewModel)
        {
            // Falls back to the view model's preselected colour only when no custom colour is set.
            return stereoTypeDetailViewModel.StereotypeSettings.CustomColor != null ? 
                stereoTypeDetailViewModel.StereotypeSettings.CustomColor : 
                stereoTypeDetailViewModel.PreSelectedStereotypeCustomColor;
        }
    }
}
