/*
 * Code-behind for the user selection window. OK sets a true dialog result. Space in the users grid
 * sets the IsSelected flag of every selected row's ViewModel together.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserXaml.Dialogs
{
	/// <summary>
	/// Interaktionslogik für SelectUsersDialog.xaml
	/// </summary>
	public partial class SelectUsersDialog : Window
	{
        public SelectUsersDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void UsersDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space) 
                return;

            if (sender is not XamDataGrid grid) 
                return;

            // Only data records whose item is a ViewModel count; other records and item types are
            // skipped.
            var checkedObjects = grid.SelectedItems.Records
                .OfType<DataRecord>()
                .Select(cur => cur.DataItem)
                .OfType<ViewModel>()
                .ToList();

            // With no matching rows, the key is left to the grid.
            if (checkedObjects.Count == 0) 
                return;

            // If any row is unchecked, all become checked; otherwise all are cleared. For example,
            // two checked rows and one unchecked row give true for all three.
            bool selectedObject = checkedObjects.Any(cur => !cur.IsSelected);
            foreach (ViewModel sl in checkedObjects)
                sl.IsSelected = selectedObject;

            // Marking the key as handled stops the grid from acting on Space itself.
            e.Handled = true;
        }
    }
}
