/*
 * Code-behind for a modal WPF window whose only behavior is accepting the dialog when the OK
 * handler runs.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for QueryPatternItemDialog.xaml
    /// </summary>
    public partial class QueryPatternItemDialog : Window
    {
        public QueryPatternItemDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Assigning true closes the window and makes ShowDialog return true to its caller.
            DialogResult = true;
        }
    }
}
