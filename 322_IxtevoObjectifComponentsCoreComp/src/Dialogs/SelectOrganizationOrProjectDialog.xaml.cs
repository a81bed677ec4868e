/*
 * Code-behind for a dialog that selects an organization or project from an Infragistics tree, with
 * the dialog model taken from DataContext. OK closes with a true result only when an element is
 * selected, and otherwise shows a localized hint. The back button also closes with true but clears
 * the selection first, so callers tell the two apart by a null SelectedElement. Tree selection
 * changes trigger a validity recheck, and double-clicking a data record selects it and closes the
 * dialog if valid.
 */
using System;
using System.Windows;

using Ixtevo.RiaFramework.RiaXamlView;
using Ixtevo.RiaFramework.RiaViewModel;

using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectOrganizationOrProjectDialog.xaml
    /// </summary>
    public partial class SelectOrganizationOrProjectDialog : Window
    {
        #region constructors

        public SelectOrganizationOrProjectDialog()
        {
            this.InitializeComponent();
        }

        #endregion

        #region methods

        private void OnOk(object sender, RoutedEventArgs e)
        {
            if (this.DialogModel.SelectedElement != null)
            {
                this.DialogResult = true;
            }
            else
            {
                String message = LocalizationService.Localize("SelectElementDialog_NoSelectedElement");
                // A localized text beginning with "@" is replaced by the fixed English message
                // before it is shown.
                if (message.StartsWith("@"))
                    message = "Please select an element.";
                MessageBox.Show(message);
            }
        }

        private void SetBackButton_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the selection before setting the true result is what marks this exit as
            // "back" rather than a confirmed choice.
            this.DialogModel.SelectedElement = null;
            this.DialogResult = true;
        }

        private SelectOrganizationOrProjectDialogModel DialogModel
        {
            get { return (SelectOrganizationOrProjectDialogModel)this.DataContext; }
        }

        #endregion

        private void ElementTree_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            this.DialogModel.ForceValidityCheck();
        }

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            // Only a record presenter holding a data record with a data item is taken. Other
            // double-click sources do nothing.
            DataRecordPresenter record = e.OriginalSource as DataRecordPresenter;
            if (record != null)
            {
                if (record.DataRecord != null && record.DataRecord.IsDataRecord)
                {
                    if (record.DataRecord.DataItem != null)
                    {
                        // The selection is set even if it turns out invalid. In that case the
                        // dialog just stays open.
                        this.DialogModel.SelectedElement = (ViewModel)record.DataRecord.DataItem;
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
