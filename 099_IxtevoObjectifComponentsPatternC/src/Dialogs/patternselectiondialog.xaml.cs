using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternXaml.Dialogs
{
    /// <summary>
    ///     Interaction logic for PatternSelectionDialog.xaml
    /// </summary>
    public partial class PatternSelectionDialog : Window
    {
        public PatternSelectionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     Handles the OK button.
        /// </summary>
        /// <param name="sender">Ignored.</param>
        /// <param name="e">Ignored.</param>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// Handles double-click onto the tree view.
        /// </summary>
        private void ElementTreeMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking with nothing selected does nothing.
            if (this.ElementTree.SelectedItem == null)
            {
                return;
            }

            // The selected tree item must be a ViewModel; any other item type throws an invalid
            // cast.
            this.DialogModel.SelectedElement = (RiaFramework.RiaViewModel.ViewModel)this.ElementTree.SelectedItem;
            
            // only trigger selection if selected element is valid pattern.
            if (this.DialogModel.IsSelectedPatternValid)
            {
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Reads the model from the selection control's data context, not from the window's.
        /// </summary>
        SelectPatternDialogModel DialogModel => (SelectPatternDialogModel)SelectElementDialogControl.DataContext;

        private void ElementTreeSelectedItemChanged(object sender,  RoutedPropertyChangedEventArgs<object> e)
        {
            // Keeps the model selection in sync with the tree, so that OK confirms what the tree
            // shows.
            this.DialogModel.SelectedElement = (RiaFramework.RiaViewModel.ViewModel)this.ElementTree.SelectedItem;
        }
    }
}
