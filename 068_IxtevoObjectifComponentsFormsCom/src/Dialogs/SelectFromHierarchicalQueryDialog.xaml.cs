/*
 * Lets the user pick elements from a hierarchical query tree grid bound to a
 * SelectFromHierarchicalQueryDialogModel. On load, the tree's field layouts are attached from the
 * model's columns and the filter bar is shown. Sorting at the top level is mirrored into the
 * grid's view model, and each selection change triggers a validity check. OK closes the dialog
 * only when at least one child is selected, while Back clears the selection and closes. Ctrl+A
 * selects every row in the model's Rows collection, and cells cannot be edited except in the
 * filter bar.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryXaml;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectFromHierarchicalQueryDialog.xaml.
    /// </summary>
    public partial class SelectFromHierarchicalQueryDialog : Window
    {
        public SelectFromHierarchicalQueryDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The direct cast throws if the DataContext is some other type.
        /// </summary>
        private SelectFromHierarchicalQueryDialogModel DialogModel
        {
            get { return (SelectFromHierarchicalQueryDialogModel)DataContext; }
        }

        private void ElementTreeGrid_InitializeRecord(object sender, InitializeRecordEventArgs e)
        {
            // Records that are not DataRecords are skipped.
            var dataRecord = e.Record as DataRecord;
            if (dataRecord is null)
            {
                return;
            }

            //make sure sorted columns are refreshed
            dataRecord.RefreshSortPosition();

        }

        /// <summary>
        /// Updates DetailInformation.SortFieldName and DetailInformation.IsSortAscending
        /// when the sorting is triggered from the user interface
        /// </summary>
        private void ElementTreeGrid_Sorted(object sender, SortedEventArgs e)
        {
            if (sender is not XamTreeGrid tree)
            {
                return;
            }

            if (tree.DataContext is not HierarchicalQueryGridViewModel detailInformation)
            {
                return;
            }

            // Ignore when coming from other levels

            if (e.FieldLayout.ParentFieldLayout != null)
            {
                return;
            }

            // Only the first sorted field is mirrored; with no sort the name becomes empty and
            // IsSortAscending becomes false.
            var first = e.FieldLayout.SortedFields.FirstOrDefault();
            detailInformation.SortFieldName = first is null? string.Empty : first.FieldName;
            detailInformation.IsSortAscending = first is not null && first.Direction == System.ComponentModel.ListSortDirection.Ascending;
        }

        private void ElementTreeGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Any failure during setup is swallowed, so the dialog still opens, without attached
            // layouts or a filter bar.
            try
            {
                if (sender is not XamTreeGrid tree)
                {
                    return;
                }

                //TreeView
                QueryGridViewLoader.SetAttachedFieldLayouts(tree, DialogModel.HierarchicalQueryGridView.Columns);

                //Filters
                tree.SetIsFilterBarVisible(true);
            }
            catch
            {
            }
        }

        private void ElementTreeGrid_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            if (sender is not ElementTreeGrid elementTree)
            {
                return;
            }

            // Re-runs the model's validity check on every selection change in the tree.
            DialogModel.ForceValidityCheck();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // A null or empty result keeps the dialog open and shows a message instead of setting
            // DialogResult.
            var selectedItems = DialogModel.GetSelectedChildren(true);

            if (selectedItems is null || selectedItems.Any() == false)
            {
                // show a message box to warn the user.

                string msg = LocalizationService.Localize("SelectElementDialog_NoSelectedElement").ToString();
                // A localized text that still starts with "@" is replaced by the built-in English
                // message.
                if (msg.StartsWith("@")) //Localization Cache has not been updated
                {
                    msg = "Please select an element.";
                }

                MessageBox.Show(msg);
            }
            else
            {
                DialogResult = true;
            }
        }

        private void SetBackButton_Click(object sender, RoutedEventArgs e)
        {
            // Back also closes with DialogResult true, but only after the model's selection has
            // been reset.
            DialogModel.ResetSelection();
            DialogResult = true;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            //Fix for GritId v1 transformed task n1752372:
            // Ctrl+A should select all parent rows, child rows would select the complete tree
            // The standard behavior of xamTreeGrid would only enable parents - hence the changes below:
            if (ElementTreeGrid == null || DialogModel?.HierarchicalQueryGridView == null)
            {
                return;
            }

            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (e.Key == Key.A)
                {
                    // Only the rows in the model's Rows collection are set to selected.
                    foreach (HierarchicalQueryRowViewModel row in DialogModel.HierarchicalQueryGridView.Rows)
                    {
                        row.IsSelected = true;
                    }

                    // Marking the key handled stops the grid's own Ctrl+A handling.
                    e.Handled = true;
                }
            }
        }

        private void ElementTreeGrid_EditModeStarting(object sender, EditModeStartingEventArgs e)
        {
            // prevent edit anything (all columns are read-only)
            // other than the filter bar

            if (e.Cell is FilterCell)
            {
                return;
            }

            // Cancel stops the edit from starting, and Handled stops further processing of the
            // event.
            e.Cancel = true;
            e.Handled = true;
        }
    }
}
