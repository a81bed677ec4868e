/*
 * Lets the user pick a single element from a tree grid, with all state kept in a
 * SelectElementOrActivityDialogModel held in DataContext. Each change of the tree's selected items
 * makes the model recheck validity. OK closes the window with a true result only when the model
 * holds a selected element, and otherwise shows a message while the window stays open.
 * Double-clicking a data record stores its item and closes only when the model reports the
 * selection valid. The back button clears the selection but still closes with a true result, so
 * callers tell the two outcomes apart by testing SelectedElement for null.
 */
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// A dialog to select a single Element of type, abstract type or an Activity in the current project. 
    /// </summary>
    public partial class SelectElementOrActivityDialog : Window
    {
        #region constructor
        /// <summary>
        /// Constructor for <see cref="SelectElementOrActivityDialog"/>.
        /// </summary>
        public SelectElementOrActivityDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region event handler
        private void OnOk(object sender, RoutedEventArgs e)
        {
            if (DialogModel.SelectedElement != null)
            {
                DialogResult = true;
            }
            else
            {
                string LocalizationString =
                    LocalizationService.Localize("SelectElementDialog_NoSelectedElement");
                // A localized text that begins with '@' is replaced by a fixed English message
                // before it is shown.
                if (LocalizationString.StartsWith("@"))
                {
                    LocalizationString = "Please select an element.";
                }
                MessageBox.Show(LocalizationString);
            }
        }

        private void SetBackButton_Click(object sender, RoutedEventArgs e)
        {
            DialogModel.SelectedElement = null;
            DialogResult = true;
        }
        #endregion

        #region helpers
        /// <summary>
        /// Assumes DataContext is set to this model type; the cast throws for any other type.
        /// </summary>
        private SelectElementOrActivityDialogModel DialogModel => (SelectElementOrActivityDialogModel)DataContext;

        private void ElementTree_SelectedItemsChanged(object sender,
            Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs e)
        {
            DialogModel.ForceValidityCheck();
        }

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            Infragistics.Windows.DataPresenter.DataRecordPresenter record =
                e.OriginalSource as Infragistics.Windows.DataPresenter.DataRecordPresenter;
            if (record != null && record.DataRecord != null && record.DataRecord.IsDataRecord &&
                record.DataRecord.DataItem != null)
            {
                DialogModel.SelectedElement = (RiaFramework.RiaViewModel.ViewModel)record.DataRecord.DataItem;
                if (DialogModel.SelectionIsValid)
                {
                    DialogResult = true;
                }
            }
        }
        #endregion
    }
}
