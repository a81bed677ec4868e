/*
 * Code-behind for a multi-selection dialog in which the selection is the set of model children
 * whose IsSelected flag is set, as returned by GetSelectedChildren. OK needs at least one such
 * child. Back unchecks them all and closes with true. Double-click turns the clicked record into
 * the only checked item and closes the dialog if the model reports the selection valid.
 */
using System.Linq;
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectDatabaseUsersDialog.xaml
    /// </summary>
    public partial class SelectDatabaseUsersDialog
    {
        public SelectDatabaseUsersDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // The selection is read from the children's IsSelected flags, not from the grid's
            // highlighted rows.
            if (DialogModel.GetSelectedChildren().Any())
            {
                DialogResult = true;
            }
            else
            {
                string message = LocalizationService.Localize("SelectElementDialog_NoSelectedElement");
                // The fixed English text replaces a localized result that begins with "@".
                if (message.StartsWith("@"))
                    message = "Please select an element.";
                MessageBox.Show(message);
            }
        }

        private void SetBackButton_Click(object sender, RoutedEventArgs e)
        {
            // Every checked child is unchecked before closing, so a true result can come with an
            // empty selection.
            DialogModel.GetSelectedChildren().ForEach(vm => vm.IsSelected = false);
            DialogResult = true;
        }

        private SelectDatabaseUsersDialogModel DialogModel
        {
            get { return (SelectDatabaseUsersDialogModel)DataContext; }
        }

        private void ElementTree_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            // The model is only asked to re-check validity, and the grid's own row selection does
            // not change the checked children.
            DialogModel.ForceValidityCheck();
        }

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            var presenter = e.OriginalSource as DataRecordPresenter;
            if (presenter == null || presenter.DataRecord == null || !presenter.DataRecord.IsDataRecord || (presenter.DataRecord.DataItem == null))
                return;

            // Earlier choices are unchecked so that the double-clicked record becomes the only
            // selected item before validation.
            DialogModel.GetSelectedChildren().ForEach(vm => vm.IsSelected = false);
            ((Ixtevo.RiaFramework.RiaViewModel.ViewModel)presenter.DataRecord.DataItem).IsSelected = true;
            if (DialogModel.SelectionIsValid)
                DialogResult = true;
        }
    }
}
