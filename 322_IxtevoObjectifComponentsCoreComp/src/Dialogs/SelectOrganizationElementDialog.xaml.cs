/*
 * Lets the user choose exactly one element from a tree grid, with its state kept in a
 * SelectOrganizationElementDialogModel taken from DataContext. Each change of the tree's selected
 * items makes the model recheck validity. OK closes the window with a true result when an element
 * is selected, and shows a localized warning otherwise. Double-clicking a data record selects its
 * item and closes only if the model then reports a valid selection. The back button also closes
 * with a true result, but with the selection set to null.
 */
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.DataPresenter;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// A dialog to select exactly one Element in the current project. 
    /// </summary>
    public partial class SelectOrganizationElementDialog : Window
    {
        #region constructor
        /// <summary>
        /// Constructor for <see cref="SelectOrganizationElementDialog"/>.
        /// </summary>
        public SelectOrganizationElementDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region event handler
        private void OnOk(object sender, RoutedEventArgs e)
        {
            if (DialogModel.SelectedElement != null)
            {
                DialogResult = true;
            }
            else
            {
                string LocalizationString =
                    LocalizationService.Localize("SelectElementDialog_NoSelectedElement");
                if (LocalizationString.StartsWith("@"))
                {
                    // Fallback used when the localized text begins with '@'.
                    LocalizationString = "Please select an element.";
                }
                MessageBox.Show(LocalizationString);
            }
        }

        private void SetBackButton_Click(object sender, RoutedEventArgs e)
        {
            DialogModel.SelectedElement = null;
            DialogResult = true;
        }
        #endregion

        #region helpers
        private SelectOrganizationElementDialogModel DialogModel => (SelectOrganizationElementDialogModel)DataContext;
        private void ElementTree_SelectedItemsChanged(object sender,
            SelectedItemsChangedEventArgs e)
        {
            DialogModel.ForceValidityCheck();
        }

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            DataRecordPresenter record =
                e.OriginalSource as DataRecordPresenter;
            // Only a clicked record presenter that wraps a data record with a non-null item is
            // taken; any other click source is ignored and the selection stays unchanged.
            if (record != null && record.DataRecord != null && record.DataRecord.IsDataRecord &&
                record.DataRecord.DataItem != null)
            {
                // The item is stored even when it turns out invalid; in that case the window
                // simply stays open.
                DialogModel.SelectedElement = (ViewModel)record.DataRecord.DataItem;
                if (DialogModel.SelectionIsValid)
                {
                    DialogResult = true;
                }
            }
        }
        #endregion
    }
}
