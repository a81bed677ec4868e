/*
 * Code-behind whose OK handler only sets DialogResult to true, which closes a modally shown window
 * and reports acceptance.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectDiagramsDialog.xaml
    /// </summary>
    public partial class SelectDiagramsDialog : Window
    {
        public SelectDiagramsDialog()
        {
            this.InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            
            this.DialogResult = true;
        }
    }
}
