/*
 * Code-behind for a WPF window that loads its XAML and closes with a true result when the OK
 * handler runs.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserXaml.Dialogs
{
   public partial class OrganizationDialog : Window
   {
      public OrganizationDialog()
      {
         InitializeComponent();
      }

      private void OnOk(object sender, RoutedEventArgs e)
      {
         // On a window opened with ShowDialog, setting DialogResult closes it and makes ShowDialog
         // return true.
         DialogResult = true;
      }
   }
}
