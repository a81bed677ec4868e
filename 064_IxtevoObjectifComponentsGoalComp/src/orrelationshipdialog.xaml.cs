/*
 * Modal dialog whose OK handler accepts it; its layout comes from XAML.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for OrRelationshipDialog.xaml
    /// </summary>
    public partial class OrRelationshipDialog : Window
    {
        public OrRelationshipDialog()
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
