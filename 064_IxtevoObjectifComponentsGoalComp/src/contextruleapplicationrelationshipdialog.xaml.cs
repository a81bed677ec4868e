/*
 * Modal dialog whose OK handler accepts it; everything else comes from its XAML.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ContextRuleApplicationRelationshipDialog.xaml
    /// </summary>
    public partial class ContextRuleApplicationRelationshipDialog : Window
    {
        public ContextRuleApplicationRelationshipDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a dialog opened with ShowDialog and makes ShowDialog
            // return true to the caller.
            DialogResult = true;
        }
    }
}
