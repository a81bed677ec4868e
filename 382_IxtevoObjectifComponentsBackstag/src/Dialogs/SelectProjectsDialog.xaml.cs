using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectProjectsDialog.xaml
    /// </summary>
    public partial class SelectProjectsDialog : Window
    {
        public SelectProjectsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes with a true result; the caller reads the checked projects from the model.
        /// </summary>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
