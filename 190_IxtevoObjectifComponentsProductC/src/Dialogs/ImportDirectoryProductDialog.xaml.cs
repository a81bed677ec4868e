/*
 * Lets the user pick a local folder for the ImportDirectoryProductDialogViewModel in DataContext
 * and blocks closing while either save command is running. The browse handler stores the selected
 * path in LocalPath only when the folder dialog returns true.
 */
#region [Using Directives]
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.RiaFramework.RiaXamlView;
#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{
    /// <summary>
    /// [Summary("ImportDirectoryProductDialog")]
    /// </summary>
    public partial class ImportDirectoryProductDialog : Window
    {
        public ImportDirectoryProductDialog()
        {
            InitializeComponent();
        }

        void SelectLocalPath(object sender, RoutedEventArgs e)
        {
            var importDirectoryProductDialogViewModel = (ImportDirectoryProductDialogViewModel)DataContext;
            WpfFolderBrowserDialog dlg = new WpfFolderBrowserDialog();
            
            // Passing this makes the folder browser owned by the dialog, so it stays in front of
            // it.
            if (dlg.ShowDialog(this) is true)
            {
                importDirectoryProductDialogViewModel.LocalPath = dlg.SelectedPath;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing is blocked only when both buttons exist and both have a command bound. If
            // either is missing, the window closes freely.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null) return;

            // Both commands are assumed to be ViewCommand; a different ICommand type would make
            // this cast throw. Either command still working cancels the close.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
                e.Cancel = true;
        }
    }
}
