/*
 * Dialog that is its own DataContext, so its XAML binds straight to GroupName, which a caller
 * reads after OK sets DialogResult true.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    public partial class RenameTileGroupDialog : Window
    {
        public RenameTileGroupDialog()
        {
            InitializeComponent();
            DataContext = this;
        }

        public string GroupName { get; set; }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
