/*
 * Code-behind for a tile dialog whose two radio buttons write CustomColor on the bound
 * UserBoardTileDialogModel. The default button clears it to zero, and the custom button stores a
 * fixed preset colour packed into an int. Both handlers return without change when the sender or
 * its DataContext is not of the expected type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Color = System.Windows.Media.Color;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    public partial class UserBoardTileDialog
    {
        private static readonly Color PreselectedCustomColor = Color.FromArgb(255, 0, 98, 147);
        
        public UserBoardTileDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void LbViewTypesMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private UserBoardTileDialogModel DialogModel => (UserBoardTileDialogModel)DataContext;

        private void LbViewTypesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void DefaultColorRadioButton_OnChecked(object sender, RoutedEventArgs e)
        {
            var radioButton = sender as RadioButton;
            if (radioButton == null)
                return;

            var viewModel = radioButton.DataContext as UserBoardTileDialogModel;
            if (viewModel == null)
                return;

            // Zero is what the default button writes, so it marks the absence of a custom colour.
            viewModel.CustomColor = 0L;
        }

        private void CustomColorRadioButton_OnChecked(object sender, RoutedEventArgs e)
        {
            var radioButton = sender as RadioButton;
            if (radioButton == null)
                return;

            var viewModel = radioButton.DataContext as UserBoardTileDialogModel;
            if (viewModel == null)
                return;

            // Bytes go in B, G, R, A order so a little-endian BitConverter yields 0xAARRGGBB; here
            // A=255, R=0, G=98, B=147 gives 0xFF006293.
            var colorAsBytes = new[]{PreselectedCustomColor.B, PreselectedCustomColor.G, PreselectedCustomColor.R, PreselectedCustomColor.A};
            viewModel.CustomColor = BitConverter.ToInt32(colorAsBytes, 0);
        }
    }
}
