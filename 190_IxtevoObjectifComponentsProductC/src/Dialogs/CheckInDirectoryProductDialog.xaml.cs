/*
 * A WPF dialog whose only code-behind logic is the OK handler: it sets DialogResult to true, which
 * closes the window and makes ShowDialog return true.
 */
#region [Using Directives]
using System.Windows;

using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for CheckInDirectoryProductDialog.xaml
    /// </summary>
    public partial class CheckInDirectoryProductDialog : Window
    {
        public CheckInDirectoryProductDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it; if the window is
            // closed any other way, the result stays unset and ShowDialog returns false.
            this.DialogResult = true;
        }
    }
}
