/*
 * Element picker whose model is the DataContext of the embedded SelectElementDialogControl, not of
 * the window. OK requires a selected element. The back button clears the selection but still
 * closes with DialogResult true. A double-click on a data record selects that item and closes if
 * the model reports it valid.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectProjectElementDialog.xaml
    /// </summary>
    public partial class SelectProjectElementDialog
    {
        public SelectProjectElementDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            if (DialogModel.SelectedElement == null)
            {
                var errorMessage = LocalizationService.Localize("SelectElementDialog_NoSelectedElement");
                // A localized result starting with "@" is treated as unusable, and the built-in
                // English text is shown instead.
                if (errorMessage.StartsWith("@"))
                {
                    errorMessage = "Please select an element.";
                }
                MessageBox.Show(errorMessage);
                return;
            }

            DialogResult = true;
        }

        /// <summary>
        /// Callers therefore receive DialogResult true with SelectedElement null, which is how this
        /// exit differs from OK, since OK never closes without a selection.
        /// </summary>
        private void SetBackButtonClick(object sender, RoutedEventArgs e)
        {
            DialogModel.SelectedElement = null;
            DialogResult = true;
        }

        private SelectProjectElementBrowserViewModel DialogModel
        {
            get { return (SelectProjectElementBrowserViewModel)SelectElementDialogControl.DataContext; }
        }

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            var candidate = e.OriginalSource as DataRecordPresenter;
            // Double-clicks on anything other than a data record carrying an item are ignored.
            if (candidate == null || candidate.DataRecord == null || !candidate.DataRecord.IsDataRecord || candidate.DataRecord.DataItem == null)
            {
                return;
            }

            // The item must be a ViewModel, or the cast throws.
            DialogModel.SelectedElement = (RiaFramework.RiaViewModel.ViewModel)candidate.DataRecord.DataItem;

            if (DialogModel.SelectionIsValid)
            {
                DialogResult = true;
            }
        }

        private void ElementTree_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            // Tells the model to recheck validity whenever the tree selection changes.
            DialogModel.ForceValidityCheck();
        }
    }
}
