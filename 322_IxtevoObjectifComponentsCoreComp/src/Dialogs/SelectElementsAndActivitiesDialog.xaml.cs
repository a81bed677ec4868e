/*
 * Selection dialog whose state lives in a SelectElementsAndActivitiesDialogModel set as the
 * window's DataContext. Changing the tree selection makes the model recheck validity. OK closes
 * only when the model accepts the selection and otherwise shows the model's message.
 * Double-clicking a data record replaces the selection with that single item and closes if it is
 * valid.
 */
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectElementsAndActivitiesDialog.xaml
    /// </summary>
    public partial class SelectElementsAndActivitiesDialog
    {
        public SelectElementsAndActivitiesDialog()
        {
            InitializeComponent();
        }

        private void ElementTree_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            // Lets the model revalidate the new selection at once, so validity-driven UI stays
            // current.
            DialogModel.ForceValidityCheck();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            var model = (SelectElementsAndActivitiesDialogModel)DataContext;
            // The dialog stays open on failure, so the user can correct the selection.
            if (model.ValidateSelection())
            {
                DialogResult = true;
            }
            else
            {
                MessageBox.Show(model.InvalidSelectionErrorMessage);
            }
        }

        private SelectElementsAndActivitiesDialogModel DialogModel
        {
            // The cast throws InvalidCastException if DataContext is not this model type.
            get { return (SelectElementsAndActivitiesDialogModel)DataContext; }
        }

        private void ElementTree_RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            var candidate = e.OriginalSource as DataRecordPresenter;
            // Ignores double-clicks that do not come from a record presenter holding a data record
            // with an item.
            if (candidate == null ||
                candidate.DataRecord == null ||
                !candidate.DataRecord.IsDataRecord ||
                candidate.DataRecord.DataItem == null)
            {
                return;
            }

            // Replaces the whole selection with this one item; the item must be a ViewModel or the
            // cast throws.
            DialogModel.SelectedElements = new ViewModel[] { (ViewModel)candidate.DataRecord.DataItem };
            if (DialogModel.SelectionIsValid)
            {
                DialogResult = true;
            }
        }
    }
}
