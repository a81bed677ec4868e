/*
 * Code-behind for a multi-element picker backed by the view model in DataContext. OK asks the
 * model to validate the selection and shows the model's error text when it fails. Double-clicking
 * a data record replaces the selection with that one item and accepts when the model reports it
 * valid. Tree selection changes make the model recheck validity.
 */
using System.Windows;
using Microsoft.Win32;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectElementsDialog.xaml
    /// </summary>
    public partial class SelectElementsDialog : Window
    {
        public SelectElementsDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Same cast as the DialogModel property, so a DataContext of another type throws here
            // too.
            SelectElementsDialogModel model = (SelectElementsDialogModel)this.DataContext;

            if (model.ValidateSelection())
            {
                this.DialogResult = true;
            }
            else
            {
                // The dialog stays open after the message so the selection can be corrected.
                MessageBox.Show(model.InvalidSelectionErrorMessage);   
            }
        }

        private void ElementTree_SelectedItemsChanged(object sender, Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs e)
        {
            this.DialogModel.ForceValidityCheck();
        }

        private SelectElementsDialogModel DialogModel
        {
            get
            {
                return (SelectElementsDialogModel)this.DataContext;
            }
        }

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            Infragistics.Windows.DataPresenter.DataRecordPresenter recordPresenter = e.OriginalSource as Infragistics.Windows.DataPresenter.DataRecordPresenter;

            if (recordPresenter != null)
            {
                if ((recordPresenter.DataRecord != null) && (recordPresenter.DataRecord.IsDataRecord))
                {
                    if (recordPresenter.DataRecord.DataItem != null)
                    {
                        // Replaces the whole selection with a one-element array, discarding any
                        // earlier multi-selection.
                        this.DialogModel.SelectedElements = new [] { (ViewModel)recordPresenter.DataRecord.DataItem };

                        // When invalid, no message is shown and the dialog stays open, unlike OK,
                        // which reports the error.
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
