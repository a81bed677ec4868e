/*
 * Code-behind for the single-file comparison window bound to CompareFileDialogModel, which handles
 * only the recently satisfied requirements combo box. The combo box starts at its first item and
 * is reset to it whenever its selection is cleared. Pressing the add button inside an item stores
 * that item's requirement on the model as the selected one, then runs the add command if it allows
 * it for the model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for CompareFileDialog.xaml
    /// </summary>
    public partial class CompareFileDialog : Window
    {
        public CompareFileDialog()
        {
            InitializeComponent();
        }

        private void RecentlySatisfiedRequirementsComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is ComboBox comboBox))
            {
                return;
            }

            comboBox.SelectedIndex = 0;
        }

        private void RecentlySatisfiedRequirementsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ComboBox comboBox))
            {
                return;
            }

            // Resetting the index to 0 raises SelectionChanged again, and that call stops here
            // because the index is no longer -1.
            if (comboBox.SelectedIndex != -1)
            {
                return;
            }

            comboBox.SelectedIndex = 0;
        }

        private void ComboBoxItemAddSuggestionButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is TransparentButton transparentButton))
            {
                return;
            }

            if (!(DataContext is CompareFileDialogModel dialogModel))
            {
                return;
            }

            // This is set before CanExecute so the command sees the requirement from the clicked
            // item. A DataContext that is not a SatisfiedRequirementViewModel stores null.
            dialogModel.SelectedRecentlySatisfiedRequirement =
                transparentButton.DataContext as SatisfiedRequirementViewModel;
            
            CompareFileDialogAddRecentlySatisfiedRequirementCommand command = 
                new CompareFileDialogAddRecentlySatisfiedRequirementCommand();
            if (command.CanExecute(dialogModel))
            {
                command.Execute(dialogModel, this);
            }
        }
    }
}
