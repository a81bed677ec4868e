/*
 * Turns each of three button handlers into a HandleDoubleDirectoryProductKind choice and closes
 * the dialog. Each handler writes its choice to UserDecision on the model taken from DataContext
 * before it sets DialogResult. Merge and Skip close with true and Cancel closes with false, so the
 * recorded choice is what tells Merge from Skip.
 */
#region [Using Directives]
using System.Windows;

using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for DirectoryProductAskOverwriteDialog.xaml
    /// </summary>
    public partial class DirectoryProductAskOverwriteDialog : Window
    {
        /// <summary>
        /// This resolves the model again on every access with 'as'. If DataContext is not a
        /// DirectoryProductAskOverwriteDialogModel, it yields null, so the handlers below need that
        /// DataContext.
        /// </summary>
        DirectoryProductAskOverwriteDialogModel DialogModel => this.DataContext as DirectoryProductAskOverwriteDialogModel;

        public DirectoryProductAskOverwriteDialog()
        {
            InitializeComponent();
        }

        private void DecisionMerge(object sender, RoutedEventArgs e)
        {
            // The decision must be stored before DialogResult is set, because setting DialogResult
            // closes the window.
            this.DialogModel.UserDecision = HandleDoubleDirectoryProductKind.Merge;
            this.DialogResult = true;
        }

        private void DecisionSkip(object sender, RoutedEventArgs e)
        {
            this.DialogModel.UserDecision = HandleDoubleDirectoryProductKind.Skip;
            this.DialogResult = true;
        }

        private void DecisionCancel(object sender, RoutedEventArgs e)
        {
            this.DialogModel.UserDecision = HandleDoubleDirectoryProductKind.Cancel;
            // Cancel is recorded on the model as well, so UserDecision reads Cancel even though
            // ShowDialog returns false.
            this.DialogResult = false;
        }
    }
}
