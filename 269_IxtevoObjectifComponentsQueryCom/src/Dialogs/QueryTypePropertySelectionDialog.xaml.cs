/*
 * Code-behind for a modal WPF window that only closes itself as accepted when the OK handler runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for QueryTypePropertySelectionDialog.xaml
    /// </summary>
    public partial class QueryTypePropertySelectionDialog : Window
    {
        public QueryTypePropertySelectionDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // ShowDialog then returns true and the window closes.
            DialogResult = true;
        }
    }
}
