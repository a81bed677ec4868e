/*
 * Code-behind for a WPF window whose DataContext is expected to be a CreateProjectDialogModel. The
 * OK handler closes it with a true result, closing is refused while the model reports a creation
 * in progress, and a file picker writes the chosen file's path into the model's project view.
 */
using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserXaml.Dialogs
{
   public partial class CreateProjectDialog : Window
   {
      public CreateProjectDialog()
      {
         InitializeComponent();
      }

      private void OnOk(object sender, RoutedEventArgs e)
      {
         DialogResult = true;
      }

      private void Window_Closing(object sender, CancelEventArgs e)
      {
         var dialogModel = DataContext as CreateProjectDialogModel;
         if (dialogModel == null)
         {
            return;
         }
         // Cancelling the Closing event keeps the window open, so the user cannot close it while a
         // project is being created.
         if (dialogModel.IsCreationInProgress)
         {
            e.Cancel = true;
         }
      }

      private void SelectInputFile(object sender, RoutedEventArgs e)
      {
         var xmiText = LocalizationService.Localize("FileFormat_SXMI");
         var allFilesText = LocalizationService.Localize("FileFormat_AllFiles");
         // Filter entries are label|pattern pairs: the first shows only .sxmi files, the second
         // shows all files.
         var dlg = new OpenFileDialog { RestoreDirectory = true, Filter = string.Format("{0} (*.sxmi)|*.sxmi|{1} (*.*)|*.*", xmiText, allFilesText) };

         var result = dlg.ShowDialog();
         // ShowDialog returns a nullable bool; false or null (cancelled) leaves the stored path
         // unchanged.
         if (result == true)
         {
            ((CreateProjectDialogModel)DataContext).CreateProjectView.XMIFilePath = dlg.FileName;
         }
      }
   }
}
