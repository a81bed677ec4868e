/*
 * Code-behind for the insert document template dialog that closes it with a positive result when
 * the user confirms.
 */
using System.Windows;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for InsertDocumentTemplateDialog.xaml
    /// </summary>
    public partial class InsertDocumentTemplateDialog
    {
        public InsertDocumentTemplateDialog()
        {
            InitializeComponent();
        }

        private InsertDocumentTemplateDialogModel DialogModel
        {
            get { return (InsertDocumentTemplateDialogModel)DataContext; }
        }

        /// <summary>
        /// Setting DialogResult to true closes a window opened with ShowDialog and hands true back
        /// to the caller.
        /// </summary>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
