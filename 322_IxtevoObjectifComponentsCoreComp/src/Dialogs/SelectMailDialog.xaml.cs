using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Selects one mail of the project mailbox as the dialog model's SelectedMail.
    /// </summary>
    public partial class SelectMailDialog : Window
    {
        public SelectMailDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
