/*
 * Dialog whose OK handler sets DialogResult to true, which closes the window when it was opened
 * modally.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for RevisionDialog.xaml
    /// </summary>
    public partial class RevisionInfoDialog
    {
        public RevisionInfoDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
