/*
 * Code-behind for a WPF window that sets a ProjectDialogModel's color choice through two radio
 * buttons. The default button clears CustomColor, and the custom button stores a fixed preset
 * color packed into an int.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserXaml.Dialogs
{
   public partial class ProjectDialog : Window
   {
      /// <summary>
      /// Opaque preset with A=0xFF, R=0x00, G=0x62, B=0x93.
      /// </summary>
      private static readonly Color PreselectedCustomColor = Color.FromArgb(0xFF, 0x00, 0x62, 0x93);

      public ProjectDialog()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Both handlers ignore senders that are not radio buttons, or whose DataContext is not a
      /// ProjectDialogModel.
      /// </summary>
      private void DefaultColorRadioButton_OnChecked(object sender, RoutedEventArgs e)
      {
         var radioButton = sender as RadioButton;
         if (radioButton == null)
         {
            return;
         }

         var projectDialogModel = radioButton.DataContext as ProjectDialogModel;
         if (projectDialogModel == null)
         {
            return;
         }

         projectDialogModel.CustomColor = null;
      }

      /// <summary>
      /// The bytes are passed in B, G, R, A order, so on little-endian hardware BitConverter yields
      /// 0xAARRGGBB. Here that is 0xFF006293, which is negative as an int.
      /// </summary>
      private void CustomColorRadioButton_OnChecked(object sender, RoutedEventArgs e)
      {
         var radioButton = sender as RadioButton;
         if (radioButton == null)
         {
            return;
         }

         var projectDialogModel = radioButton.DataContext as ProjectDialogModel;
         if (projectDialogModel == null)
         {
            return;
         }

         // Take preselected custom color as a default custom color for selected project.
         projectDialogModel.CustomColor = BitConverter.ToInt32(new byte[] { PreselectedCustomColor.B, PreselectedCustomColor.G, PreselectedCustomColor.R, PreselectedCustomColor.A }, 0);
      }
   }
}
