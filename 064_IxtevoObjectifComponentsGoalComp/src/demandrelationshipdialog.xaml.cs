/*
 * Modal dialog whose OK handler accepts it; its layout comes from XAML.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for DemandRelationshipDialog.xaml
    /// </summary>
    public partial class DemandRelationshipDialog : Window
    {
        public DemandRelationshipDialog()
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
