/*
 * Code-behind for a relationship-selection dialog. Both handlers read the view model from the
 * SelectElementsDialogControl's DataContext rather than from the window's own.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectRelationshipsDialog.xaml
    /// </summary>
    public partial class SelectRelationshipsDialog : Window
    {
        public SelectRelationshipsDialog()
        {
            InitializeComponent();
        }

        #region Private event handlers

        /// <summary>
        /// Validity is rechecked on every change of the tree's selected item. The hard cast means a
        /// DataContext of another type raises an exception.
        /// </summary>
        public void ElementTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ((SelectRelationshipsDialogModel)SelectElementsDialogControl.DataContext).ForceValidityCheck();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            var viewModel = (SelectRelationshipsDialogModel)SelectElementsDialogControl.DataContext;
            // The dialog closes with a true result only for a valid selection. Otherwise it stays
            // open and shows the view model's error text in a message box.
            if (viewModel.ValidateSelection())
            {
                DialogResult = true;
            }
            else
            {
                MessageBox.Show(viewModel.InvalidSelectionErrorMessage);
            }
        }

        #endregion
    }
}
