using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for PatternProjectGroupDialog.xaml
    /// </summary>
    public partial class PatternProjectGroupDialog : Window
    {
        public PatternProjectGroupDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes with a true result; the calling command creates the group from the model.
        /// </summary>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
