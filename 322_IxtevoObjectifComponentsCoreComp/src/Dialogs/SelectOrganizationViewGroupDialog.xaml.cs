/*
 * Code-behind for a dialog that picks one element from a tree. It works through the
 * SelectOrganizationViewGroupDialogModel held in its DataContext. Selection events re-run the
 * model's validity check. OK, a valid double-click or the back button closes the window with a
 * true result.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectOrganizationViewGroupDialog.xaml
    /// </summary>
    public partial class SelectOrganizationViewGroupDialog : Window
    {
        public SelectOrganizationViewGroupDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // OK succeeds only when an element is selected. Otherwise the window stays open and a
            // message is shown.
            if (DialogModel.SelectedElement != null)
            {
                DialogResult = true;
                return;
            }
            var message = LocalizationService.Localize("SelectElementDialog_NoSelectedElement");
            // If the localized text starts with "@", a fixed English message is used instead.
            if (message.StartsWith("@"))
            {
                message = "Please select an element.";
            }
            MessageBox.Show(message);
        }

        public void ElementTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Both the single-item and the multi-item selection events re-check validity in the
            // same way.
            DialogModel.ForceValidityCheck();
        }

        private void SetBackButton_Click(object sender, RoutedEventArgs e)
        {
            // The back button also returns true, but with SelectedElement null. Callers must
            // therefore check the selection and not rely on the result alone.
            DialogModel.SelectedElement = null;
            DialogResult = true;
        }

        /// <summary>
        /// This casts DataContext on each access. If DataContext is unset or of another type, every
        /// handler that uses it throws.
        /// </summary>
        private SelectOrganizationViewGroupDialogModel DialogModel => (SelectOrganizationViewGroupDialogModel)DataContext;

        private void ElementTree_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            DialogModel.ForceValidityCheck();
        }

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            var clickedItem = e.OriginalSource as DataRecordPresenter;
            // The click must land on a data record that carries an item. Any other source is
            // ignored.
            if (clickedItem != null && clickedItem.DataRecord != null && clickedItem.DataRecord.IsDataRecord && clickedItem.DataRecord.DataItem != null)
            {
                DialogModel.SelectedElement = (RiaFramework.RiaViewModel.ViewModel)clickedItem.DataRecord.DataItem;
                // The selection is changed even when it is invalid. In that case the window stays
                // open and keeps the new selection.
                if (DialogModel.SelectionIsValid)
                {
                    DialogResult = true;
                }
            }
        }
    }
}
