/*
 * Window for choosing a pattern context element from an Infragistics data grid. OK closes only
 * when the model has a selected element. The back button clears the selection and closes with a
 * true result. Double-clicking a data record selects it and closes at once.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternXaml.Dialogs
{
    public partial class SelectPatternContextElementDialog : Window
    {
        public SelectPatternContextElementDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The cast throws if DataContext is not a SelectPatternContextElementDialogModel.
        /// </summary>
        private SelectPatternContextElementDialogModel DialogModel => (SelectPatternContextElementDialogModel)this.DataContext;

        private void OnOk(object sender, RoutedEventArgs e)
        {
            if (DialogModel.SelectedElement != null)
            {
                DialogResult = new bool?(true);
            }
            else
            {
                var str = LocalizationService.Localize("SelectElementDialog_NoSelectedElement");
                // A localized string starting with "@" is treated as a missing translation, and an
                // English message is shown instead.
                if (str.StartsWith("@"))
                    str = "Please select an element.";
                MessageBox.Show(str);
            }
        }

        private void SetBackButton_Click(object sender, RoutedEventArgs e)
        {
            // The dialog still reports true, but with no selected element.
            DialogModel.SelectedElement = null;
            DialogResult = new bool?(true);
        }

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            // Double-clicks on anything other than a data record with a data item are ignored.
            if (!(e.OriginalSource is DataRecordPresenter originalSource) || originalSource.DataRecord == null || !originalSource.DataRecord.IsDataRecord || originalSource.DataRecord.DataItem == null)
                return;
            DialogModel.SelectedElement = (ViewModel)originalSource.DataRecord.DataItem;
            DialogResult = new bool?(true);
        }

        private void ElementTree_SelectedItemsChanged(
          object sender,
          SelectedItemsChangedEventArgs e)
        {
        }
    }
}
