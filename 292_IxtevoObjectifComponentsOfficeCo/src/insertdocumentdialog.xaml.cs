/*
 * Code-behind for the insert document dialog that closes it with a positive result when the user
 * confirms.
 */
using System.Windows;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for InsertDocumentDialog.xaml
    /// </summary>
    public partial class InsertDocumentDialog
    {
        public InsertDocumentDialog()
        {
            InitializeComponent();
        }

        private InsertDocumentDialogModel DialogModel
        {
            get { return (InsertDocumentDialogModel)DataContext; }
        }

        /// <summary>
        /// Setting DialogResult to true ends a ShowDialog call and returns true to its caller.
        /// </summary>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
