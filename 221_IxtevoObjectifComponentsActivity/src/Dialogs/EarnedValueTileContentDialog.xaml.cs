/*
 * Code-behind for a modal settings window; its OK handler sets DialogResult to true, closing it
 * and making ShowDialog return true.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    public partial class EarnedValueTileContentDialog : Window
    {
        public EarnedValueTileContentDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
