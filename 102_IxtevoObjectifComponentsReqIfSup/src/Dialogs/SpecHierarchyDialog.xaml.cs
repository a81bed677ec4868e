/*
 * Code-behind for a modal window. OK sets DialogResult to true, which closes the dialog. While
 * either save command reports IsWorking, key presses are swallowed and any attempt to close is
 * cancelled.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Dialogs
{
   public partial class SpecHierarchyDialog : Window
   {
      public SpecHierarchyDialog()
      {
         InitializeComponent();
      }

      private void OnOk(object sender, RoutedEventArgs e)
      {
         DialogResult = true;
      }

      private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         // Each handler checks both buttons and their commands for null and then casts the
         // commands to ViewCommand, so a command of another ICommand type would throw.
         if (SaveAndNewButton != null && SaveAndNewButton.Command != null && SaveButton != null && SaveButton.Command != null)
         {
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
               // PreviewKeyDown tunnels, so marking the event handled stops any child control from
               // acting on the key.
               e.Handled = true;
            }
         }
      }

      private void Window_Closing(object sender, CancelEventArgs e)
      {
         if (SaveAndNewButton != null && SaveAndNewButton.Command != null && SaveButton != null && SaveButton.Command != null)
         {
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
               e.Cancel = true;
            }
         }
      }
   }
}
