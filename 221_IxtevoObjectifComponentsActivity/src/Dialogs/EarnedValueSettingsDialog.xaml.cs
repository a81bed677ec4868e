/*
 * Code-behind for the earned value settings dialog. OnOk sets DialogResult to true, closing a
 * modally shown window with a positive result.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for EarnedValueSettingsDialog.xaml
    /// </summary>
    public partial class EarnedValueSettingsDialog : Window
    {
        public EarnedValueSettingsDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
