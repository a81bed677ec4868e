/*
 * Dialog code-behind: InitializeComponent loads the XAML layout, and OnOk reports acceptance by
 * setting DialogResult, which closes a window opened with ShowDialog.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs
{

    /// <summary>
    /// Interaction logic for GoalDiagramDialog.xaml
    /// </summary>
    public partial class GoalDiagramDialog
    {
        public GoalDiagramDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

}
