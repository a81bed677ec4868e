/*
 * Code-behind for a WPF dialog whose OK handler closes it with a true result, leaving the caller
 * to read the settings from whatever the XAML bound.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for NotificationSettingsDialog.xaml
    /// </summary>
    public partial class NotificationSettingsDialog
    {
        public NotificationSettingsDialog()
        {
            InitializeComponent();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a modally shown window, so no separate Close call is
            // needed.
            DialogResult = true;
        }
    }
}
