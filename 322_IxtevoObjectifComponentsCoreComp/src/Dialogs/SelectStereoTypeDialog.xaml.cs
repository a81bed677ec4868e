/*
 * Code-behind for a stereotype picker backed by the view model in DataContext. After loading, the
 * window is fixed at a set height. OK accepts unconditionally, while the back button clears the
 * selection and still returns true. Double-clicking a data record selects its item and either
 * accepts or shows the model's error message and caption through the view service. Tree selection
 * changes make the model recheck validity.
 */
using System.Windows;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;
using Microsoft.Win32;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectStereoTypeDialog.xaml
    /// </summary>
    public partial class SelectStereoTypeDialog : Window
    {
        public SelectStereoTypeDialog()
        {
            this.InitializeComponent();
        }
        
        private void SelectStereoTypeDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Runs after the first layout, so the window first sizes to content and is then given
            // a fixed height of 760.
            this.Height = 760;
            // Turns off automatic sizing so later content changes no longer resize the window.
            this.SizeToContent = SizeToContent.Manual;

        }
        private void OnOk(object sender, RoutedEventArgs e)
        {
            // No validity check here, so OK can return true with any selection, including none.
            this.DialogResult = true;
        }

        private void SetBackButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogModel.SelectedElement = null;
            // A true result with a null SelectedElement distinguishes this from cancelling, which
            // leaves DialogResult unset.
            this.DialogResult = true;
        }

        private SelectStereoTypeDialogModel DialogModel
        {
            get
            {
                // A null DataContext or one of another type makes every caller fail.
                return (SelectStereoTypeDialogModel)this.DataContext;
            }
        }

        private void ElementTree_SelectedItemsChanged(object sender, Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs e)
        {
            this.DialogModel.ForceValidityCheck();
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
                        // The clicked item replaces the selection even when it turns out invalid.
                        this.DialogModel.SelectedElement = (ViewModel)recordPresenter.DataRecord.DataItem;

                        if (this.DialogModel.SelectionIsValid)
                        {
                            this.DialogResult = true;
                        }
                        else
                        {
                            // The dialog stays open after the error box, with the invalid item
                            // still selected.
                            ViewModelService.ViewService.ShowErrorMessageBox(this.DialogModel.InvalidSelectionErrorMessage,this.DialogModel.InvalidSelectionErrorCaption);
                        }
                    }
                }
            }
        }
    }
}
