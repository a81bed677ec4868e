/*
 * Code-behind for a modal window that only loads its XAML and, when its OK handler runs, closes
 * with a true dialog result.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectActivityPortTargetDialog.xaml
    /// </summary>
    public partial class SelectActivityPortTargetDialog : Window
    {
        public SelectActivityPortTargetDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog and returns true to its
            // caller.
            DialogResult = true;
        }
    }
}
