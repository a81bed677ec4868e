/*
 * Code-behind for a dialog that selects users or project groups through IsSelected flags. OK needs
 * GetSelectedChildren(true) to return something, or it shows a localized warning. In the grid,
 * pressing Space checks or unchecks all highlighted rows at once.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectDatabaseUsersOrProjectGroupsDialog.xaml
    /// </summary>
    public partial class SelectDatabaseUsersOrProjectGroupsDialog
    {
        public SelectDatabaseUsersOrProjectGroupsDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // The argument passed to GetSelectedChildren is defined by the model.
            if (DialogModel.GetSelectedChildren(true).Any())
            {
                DialogResult = true;
            }
            else
            {
                string message = LocalizationService.Localize("SelectElementDialog_NoSelectedElement");
                if (message.StartsWith("@"))
                    message = "Please select an elements.";
                MessageBox.Show(message);
            }
        }

        private SelectDatabaseUsersOrProjectGroupsDialogModel DialogModel
        {
            get { return (SelectDatabaseUsersOrProjectGroupsDialogModel) DataContext; }
        }

        /// <summary>
        /// Space sets every highlighted record to one state. If any is unchecked, all become
        /// checked. For example, with two of three checked, all three end up checked, and with all
        /// three checked, all three are cleared. Other keys and non-grid senders pass through.
        /// </summary>
        private void SelectProjectGroupOrUsersDialog_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space)
                return;

            var dataGrid = sender as XamDataGrid;
            if (dataGrid == null)
                return;

            // Only data records whose item is a ViewModel are counted, and with none the key is
            // left for normal handling.
            var selectedObjects = dataGrid.SelectedItems.Records.OfType<DataRecord>().Select(cur => cur.DataItem).OfType<ViewModel>().ToList();
            if (selectedObjects.Count == 0)
                return;
            bool select = selectedObjects.Any(cur => !cur.IsSelected);
            foreach (ViewModel viewModel in selectedObjects)
                viewModel.IsSelected = select;
            // Marking the key handled keeps it from being processed further after the toggle.
            e.Handled = true;
        }
    }
}
