/*
 * Lets the user pick several organization elements in a tree grid backed by a
 * SelectOrganizationElementsDialogModel in DataContext. Changes to the tree's selected items
 * trigger a validity recheck in the model. OK closes the window with a true result only after the
 * model accepts the selection, and otherwise shows the model's error message while the window
 * stays open.
 */
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Infragistics.Windows.DataPresenter.Events;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// A dialog to select organization elements. 
    /// </summary>
    public partial class SelectOrganizationElementsDialog : Window
    {
        #region constructor
        /// <summary>
        /// Constructor for <see cref="SelectOrganizationElementsDialog"/>.
        /// </summary>
        public SelectOrganizationElementsDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region event handler
        private void OnOk(object sender, RoutedEventArgs e)
        {
            var dataModel = ((SelectOrganizationElementsDialogModel)DataContext);

            // The model both decides validity and supplies the error text, so the rule and its
            // message are defined in the same place.
            if (dataModel.ValidateSelection())
            {
                DialogResult = true;
            }
            else
            {
                MessageBox.Show(dataModel.InvalidSelectionErrorMessage);
            }
        }
        #endregion

        #region helpers
        private void ElementTree_SelectedItemsChanged(object sender,
            SelectedItemsChangedEventArgs e)
        {
            ((SelectOrganizationElementsDialogModel)DataContext).ForceValidityCheck();
        }

        SelectOrganizationElementsDialogModel DialogModel =>
            (SelectOrganizationElementsDialogModel)DataContext;

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
