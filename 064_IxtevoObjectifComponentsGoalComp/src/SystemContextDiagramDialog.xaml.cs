/*
 * Dialog code-behind where InitializeComponent builds the XAML layout and the OK handler sets
 * DialogResult to true, which closes the window when it is shown with ShowDialog.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs
{

    /// <summary>
    /// Interaction logic for SystemContextDiagramDialog.xaml
    /// </summary>
    public partial class SystemContextDiagramDialog
    {
        public SystemContextDiagramDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

}
