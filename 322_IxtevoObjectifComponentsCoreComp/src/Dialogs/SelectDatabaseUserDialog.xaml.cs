/*
 * Code-behind for a single-selection dialog over a tree grid, with its state held in the
 * SelectDatabaseUserDialogModel set as DataContext. OK needs a SelectedElement or shows a
 * localized warning. Double-click selects a record and closes the dialog when the model reports
 * the selection valid. The back button clears the selection and still closes the dialog with true.
 */
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectDatabaseUserDialog.xaml
    /// </summary>
    public partial class SelectDatabaseUserDialog
    {
        public SelectDatabaseUserDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Only a non-null SelectedElement lets OK close the dialog, and the model's validity
            // flag is not consulted here.
            if (DialogModel.SelectedElement != null)
            {
                DialogResult = true;
            }
            else
            {
                string message = LocalizationService.Localize("SelectElementDialog_NoSelectedElement");
                // A localized text beginning with "@" is replaced by the fixed English fallback.
                if (message.StartsWith("@"))
                    message = "Please select an element.";
                MessageBox.Show(message);
            }
        }

        private void SetBackButton_Click(object sender, RoutedEventArgs e)
        {
            // The caller gets DialogResult true with a null SelectedElement, so it has to check
            // the element as well as the result.
            DialogModel.SelectedElement = null;
            DialogResult = true;
        }

        private SelectDatabaseUserDialogModel DialogModel
        {
            get { return (SelectDatabaseUserDialogModel)DataContext; }
        }

        private void ElementTree_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            // Selection changes only re-run the model's validity check, and the model does not
            // track the grid's selected items.
            DialogModel.ForceValidityCheck();
        }

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            var presenter = e.OriginalSource as DataRecordPresenter;
            if (presenter == null || presenter.DataRecord == null || !presenter.DataRecord.IsDataRecord || (presenter.DataRecord.DataItem == null))
                return;

            // A double-click overwrites the selection before it is validated, so an invalid record
            // stays selected while the dialog remains open.
            DialogModel.SelectedElement = (ViewModel)presenter.DataRecord.DataItem;
            if (DialogModel.SelectionIsValid)
                DialogResult = true;
        }
    }
}
