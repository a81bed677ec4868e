/*
 * Lets the user choose a context element from a tree and keeps the choice in the dialog model that
 * forms the window's DataContext. OK closes only when an element is selected and otherwise shows a
 * message. The back button closes with the selection cleared. A double-click on a data record
 * selects it and closes if the model accepts it. Each selection change asks the model to re-check
 * validity.
 */
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Dialogs
{
    /// <summary>
    /// View logic for the SelectViewGroupCommandItemContextElementDialog.
    /// </summary>
    public partial class SelectViewGroupCommandItemContextElementDialog : Window
    {
        public SelectViewGroupCommandItemContextElementDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            if (DialogModel.SelectedElement != null)
            {
                DialogResult = true;
            }
            else
            {
                string strError = LocalizationService.Localize("SelectElementDialog_NoSelectedElement");
                // When the localized text starts with "@", a fixed English message is shown
                // instead.
                if (strError.StartsWith("@"))
                {
                    strError = "Please select an element.";
                }

                MessageBox.Show(strError);
            }
        }

        private void SetBackButton_Click(object sender, RoutedEventArgs e)
        {
            // The dialog still returns true here, so the caller gets a true result with a null
            // SelectedElement.
            DialogModel.SelectedElement = null;
            DialogResult = true;
        }

        private void ElementTree_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            DialogModel.ForceValidityCheck();
        }

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            var recordPresenter = e.OriginalSource as DataRecordPresenter;
            // Non-data records and records without an item are ignored.
            if ((recordPresenter != null) && (recordPresenter.DataRecord != null) &&
                (recordPresenter.DataRecord.IsDataRecord) && (recordPresenter.DataRecord.DataItem != null))
            {
                DialogModel.SelectedElement = (ViewModel)recordPresenter.DataRecord.DataItem;
                // If the model rejects the element, it stays selected but the dialog remains open.
                if (DialogModel.SelectionIsValid)
                {
                    DialogResult = true;
                }
            }
        }

        /// <summary>
        /// The cast runs on every access, so every handler expects DataContext to be this model
        /// type.
        /// </summary>
        private SelectViewGroupCommandItemContextElementDialogModel DialogModel
        {
            get
            {
                return (SelectViewGroupCommandItemContextElementDialogModel)DataContext;
            }
        }
    }
}
