/*
 * Maps four buttons to HandleDoubleFileProductKind choices (Overwrite, Skip, Rename, Cancel)
 * stored on the model in DataContext. Each handler then sets DialogResult, which closes the
 * window. Only Cancel closes with false, so callers have to read UserDecision to tell the three
 * true outcomes apart.
 */
#region [Using Directives]
using System.Windows;

using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for FileProductAskOverwriteDialog.xaml
    /// </summary>
    public partial class FileProductAskOverwriteDialog : Window
    {
        /// <summary>
        /// Evaluated on each access with 'as', so it is null when DataContext has another type;
        /// every handler below dereferences it.
        /// </summary>
        FileProductAskOverwriteDialogModel DialogModel => this.DataContext as FileProductAskOverwriteDialogModel;

        public FileProductAskOverwriteDialog()
        {
            InitializeComponent();
        }

        private void DecisionOverwrite(object sender, RoutedEventArgs e)
        {
            // Assign the decision first, because setting DialogResult closes the window right
            // away.
            this.DialogModel.UserDecision = HandleDoubleFileProductKind.Overwrite;
            this.DialogResult = true;
        }

        private void DecisionSkip(object sender, RoutedEventArgs e)
        {
            this.DialogModel.UserDecision = HandleDoubleFileProductKind.Skip;
            this.DialogResult = true;
        }

        private void DecisionRename(object sender, RoutedEventArgs e)
        {
            this.DialogModel.UserDecision = HandleDoubleFileProductKind.Rename;
            this.DialogResult = true;
        }

        private void DecisionCancel(object sender, RoutedEventArgs e)
        {
            this.DialogModel.UserDecision = HandleDoubleFileProductKind.Cancel;
            // The model still holds Cancel after closing, even though ShowDialog reports false.
            this.DialogResult = false;
        }
    }
}
