/*
 * Code-behind for a code editor dialog: Apply pushes the edited text into the dialog model, and
 * Close ends the modal dialog.
 */
using System;
using System.Windows;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
    public partial class MethodCodeDialog
    {
        public MethodCodeDialog()
        {
            InitializeComponent();
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window; text not applied beforehand is not copied to
            // the model here.
            DialogResult = true;
        }

        private void OnApply(object sender, RoutedEventArgs e)
        {
            // A failing cast or OrderedCode setter shows its message in a box, and the dialog
            // stays open for correction.
            try
            {
                MethodCodeDialogModel dataContext = (MethodCodeDialogModel)this.DataContext;
                dataContext.OrderedCode = this.txtCode.Text;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
            }
        }
    }
}
