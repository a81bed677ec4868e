/*
 * Window whose OK handler sets DialogResult to true, which closes it when it was shown with
 * ShowDialog.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for FormDesignerRtfDialog.xaml.
    /// </summary>
    public partial class FormDesignerRtfDialog : Window
    {
        public FormDesignerRtfDialog()
        {
            this.InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
