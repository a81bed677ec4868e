/*
 * Lets the user pick one project group from a tree grid whose state lives in a
 * SelectProjectGroupDialogModel held as DataContext. The tree's selection-changed event makes the
 * model re-evaluate validity. OK requires a selected element and shows a localized warning when
 * there is none. Double-clicking a data record selects its item and closes the window only when
 * the model deems that item valid.
 */
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// A dialog to select a one Element Project group in the current project. 
    /// </summary>
    public partial class SelectProjectGroupDialog : Window
    {
        #region constructor
        /// <summary>
        /// Constructor for <see cref="SelectProjectGroupDialog"/>.
        /// </summary>
        public SelectProjectGroupDialog()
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
                // A text beginning with '@' falls back to a fixed English message.
                if (LocalizationString.StartsWith("@"))
                {
                    LocalizationString = "Please select an element.";
                }
                MessageBox.Show(LocalizationString);
            }
        }

        private void SetBackButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes with a true result even though nothing is chosen, so callers must test
            // SelectedElement for null.
            DialogModel.SelectedElement = null;
            DialogResult = true;
        }
        #endregion

        #region helpers
        private SelectProjectGroupDialogModel DialogModel => (SelectProjectGroupDialogModel)DataContext;

        private void ElementTree_SelectedItemsChanged(object sender,
            Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs e)
        {
            DialogModel.ForceValidityCheck();
        }

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            Infragistics.Windows.DataPresenter.DataRecordPresenter record =
                e.OriginalSource as Infragistics.Windows.DataPresenter.DataRecordPresenter;
            if (record != null && record.DataRecord != null && record.DataRecord.IsDataRecord &&
                record.DataRecord.DataItem != null)
            {
                // The selection is stored even when invalid; the window then simply stays open.
                DialogModel.SelectedElement = (RiaFramework.RiaViewModel.ViewModel)record.DataRecord.DataItem;
                if (DialogModel.SelectionIsValid)
                {
                    DialogResult = true;
                }
            }
        }
        #endregion
    }
}
