/*
 * Lets the user pick a local path through the GetDirectoryProductDialogViewModel in DataContext.
 * The browse handler copies the chosen folder into LocalPath, and the working-folders handler
 * writes the current user's working folder into the cmbLocalPath text. OK closes the dialog with
 * true.
 */
#region [Using Directives]
using System.Windows;
using System.Windows.Controls;

using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for GetDirectoryDialog.xaml
    /// </summary>
    public partial class GetDirectoryDialog : Window
    {
        public GetDirectoryDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        void SelectLocalPath(object sender, RoutedEventArgs e)
        {
            // This is a hard cast, so a DataContext of another type throws InvalidCastException
            // instead of doing nothing.
            var getDirectoryProductDialogViewModel = (GetDirectoryProductDialogViewModel)DataContext;
            WpfFolderBrowserDialog dlg = new WpfFolderBrowserDialog();
            // ShowDialog returns bool?, and 'is true' treats both false and null as "no
            // selection", which leaves LocalPath unchanged.
            if(dlg.ShowDialog() is true)
            {
                getDirectoryProductDialogViewModel.LocalPath = dlg.SelectedPath;
            }
        }

        void UseWorkingFoldersChecked(object sender, RoutedEventArgs e)
        {
            var getDirectoryProductDialogViewModel = (GetDirectoryProductDialogViewModel)DataContext;
            // This writes to the combo box text rather than to LocalPath directly, so the model
            // sees the value only through the control's binding.
            cmbLocalPath.Text = getDirectoryProductDialogViewModel.CurrentUserWorkingFolderPath;
        }
    }
}
