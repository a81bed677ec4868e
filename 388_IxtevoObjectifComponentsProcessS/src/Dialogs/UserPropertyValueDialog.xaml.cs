/*
 * Dialog code-behind whose OK handler sets DialogResult to true, which closes the window and makes
 * ShowDialog report acceptance.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Dialogs
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for UserPropertyValueDialog.xaml
    /// </summary>
    public partial class UserPropertyValueDialog
    {
        public UserPropertyValueDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
