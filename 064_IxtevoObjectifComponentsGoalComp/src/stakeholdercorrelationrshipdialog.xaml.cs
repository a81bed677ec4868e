/*
 * Modal dialog whose OK handler accepts it; everything else comes from its XAML.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for StakeholderCorrelationRshipDialog.xaml
    /// </summary>
    public partial class StakeholderCorrelationRshipDialog : Window
    {
        public StakeholderCorrelationRshipDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a ShowDialog-opened dialog and makes ShowDialog return
            // true.
            DialogResult = true;
        }
    }
}
