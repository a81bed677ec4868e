/*
 * Code-behind for a window where the user picks an element from a tree. Each change of the tree's
 * selection is written to the model held as the DataContext of SelectElementDialogControl. OK
 * closes the window with a true result, and so does a double-click that the model accepts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextViewer;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternXaml.Dialogs
{
    public partial class OrgPatternSelectionDialog : Window
    {
        public OrgPatternSelectionDialog()
        {
            this.InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = new bool?(true);
        }

        private void ElementTreeMouseDoubleClick(
          object sender,
          MouseButtonEventArgs e)
        {
            // A double-click while nothing is selected does nothing.
            if (ElementTree.SelectedItem == null)
                return;
            DialogModel.SelectedElement = (RiaFramework.RiaViewModel.ViewModel)ElementTree.SelectedItem;
            // If the model rejects the selected pattern, the window stays open and the selection
            // stays recorded.
            if (!DialogModel.IsSelectedPatternValid)
                return;
            DialogResult = new bool?(true);
        }

        /// <summary>
        /// The cast throws if SelectElementDialogControl's DataContext is not a
        /// SelectOrgPatternDialogModel.
        /// </summary>
        private SelectOrgPatternDialogModel DialogModel => (SelectOrgPatternDialogModel)SelectElementDialogControl.DataContext;

        private void ElementTreeSelectedItemChanged(
          object sender,
          RoutedPropertyChangedEventArgs<object> e)
        {
            DialogModel.SelectedElement = (RiaFramework.RiaViewModel.ViewModel)ElementTree.SelectedItem;
        }
    }
}
