/*
 * Code-behind for a single-element picker driven by the view model in DataContext. OK accepts only
 * when an element is selected and otherwise shows a prompt. A double-clicked data record becomes
 * the selection and is accepted when the model reports it valid. The back button clears the
 * selection yet still returns true, so callers must check SelectedElement after a true result.
 */
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectElementDialog.xaml
    /// </summary>
    public partial class SelectElementDialog : Window
    {
        public SelectElementDialog()
        {
            this.InitializeComponent();
        }
        
        private void OnOk(object sender, RoutedEventArgs e)
        {
            if (this.DialogModel.SelectedElement != null)
            {
                this.DialogResult = true;
                return;
            }
            var message = CoreViewServices.LocalizationService.Localize("SelectElementDialog_NoSelectedElement");
            // A result beginning with "@" is treated as an unresolved key and replaced by an
            // English default.
            if (message.StartsWith("@"))
            {
                message = "Please select an element.";
            }

            // The dialog stays open so the user can still pick an element.
            MessageBox.Show(message);
        }

        private void SetBackButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogModel.SelectedElement = null;
            this.DialogResult = true;
        }
        private SelectElementDialogModel DialogModel
        {
            get
            {
                // Throws InvalidCastException if DataContext holds another type; a null
                // DataContext makes member access on the result fail.
                return (SelectElementDialogModel)this.DataContext;
            }
        }

        private void ElementTree_SelectedItemsChanged(object sender, Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs e)
        {
            // Lets the model re-evaluate validity whenever the tree selection changes.
            this.DialogModel.ForceValidityCheck();
        }

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            Infragistics.Windows.DataPresenter.DataRecordPresenter recordPresenter = e.OriginalSource as Infragistics.Windows.DataPresenter.DataRecordPresenter;

            if (recordPresenter != null)
            {
                // Records that are not data records, or that carry no data item, are ignored.
                if ((recordPresenter.DataRecord != null) && (recordPresenter.DataRecord.IsDataRecord))
                {
                    if (recordPresenter.DataRecord.DataItem != null)
                    {
                        this.DialogModel.SelectedElement = (RiaFramework.RiaViewModel.ViewModel)recordPresenter.DataRecord.DataItem;

                        // An invalid double-clicked element stays selected and the dialog remains
                        // open without any message.
                        if (this.DialogModel.SelectionIsValid)
                        {
                            this.DialogResult = true;
                        }
                    }
                }
            }
        }
    }
}
