/*
 * Code-behind for a dialog that selects element group items from an Infragistics tree. Each
 * selection change in the tree asks the dialog model, taken from DataContext, to recheck validity.
 * The OK button closes with a true result only if the model validates the selection, and otherwise
 * shows the model's error message. Double-clicking a data record replaces the selection with that
 * single item and closes the dialog if the model then reports the selection as valid.
 */
using System.Windows;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;

using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    ///     Interaction logic for SelectElementGroupItemsDialog.xaml
    /// </summary>
    public partial class SelectElementGroupItemsDialog : Window
    {
        #region constructors

        public SelectElementGroupItemsDialog()
        {
            this.InitializeComponent();
        }

        #endregion constructors

        #region methods

        private void ElementTree_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            this.DialogModel.ForceValidityCheck();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // DataContext must be a SelectElementGroupItemsDialogModel, or the cast throws.
            var dialogModel = (SelectElementGroupItemsDialogModel)this.DataContext;

            if (dialogModel.ValidateSelection())
            {
                this.DialogResult = true;
            }
            else
            {
                MessageBox.Show(dialogModel.InvalidSelectionErrorMessage);
            }
        }

        private SelectElementGroupItemsDialogModel DialogModel
        {
            get { return (SelectElementGroupItemsDialogModel)this.DataContext; }
        }

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            // Double-clicks are ignored unless they come from a record presenter whose record is a
            // data record with a data item, for example not from a group header.
            DataRecordPresenter record = e.OriginalSource as DataRecordPresenter;
            if (record != null)
            {
                if (record.DataRecord != null && record.DataRecord.IsDataRecord)
                {
                    if (record.DataRecord.DataItem != null)
                    {
                        // The double-clicked item replaces any earlier multi-selection. If it is
                        // not valid, the replacement stays but the dialog remains open.
                        this.DialogModel.SelectedElements = new[] { (ViewModel)record.DataRecord.DataItem };
                        if (this.DialogModel.SelectionIsValid)
                        {
                            this.DialogResult = true;
                        }
                    }
                }
            }
        }

        #endregion methods
    }
}
