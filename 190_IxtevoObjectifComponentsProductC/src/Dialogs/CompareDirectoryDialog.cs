/*
 * Code-behind for a WPF window that shows a directory comparison in a tree grid bound to
 * CompareDirectoryDialogModel and lets the user attach recently satisfied requirements. When the
 * tree loads, or the columns button is clicked, four fields of the "CompareLayout" field layout
 * are shown or hidden together from the model's AllColumnsVisible flag, and the window is widened
 * when needed. As each record is initialized, file rows that are locked, oversized or unchanged
 * are deselected and disabled, and unchanged directory rows are deselected. Selection changes ask
 * the model to recheck validity, and a requirements expander switches its grid row between auto
 * and star height.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for CompareDirectoryDialog.xaml
    /// </summary>
    public partial class CompareDirectoryDialog : Window
    {
        public CompareDirectoryDialog()
        {
            InitializeComponent();
        }

        private void PropertyTree_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is CompareDirectoryDialogModel dialogModel))
            {
                return;
            }

            if (!(sender is ElementTreeGrid treeGrid))
            {
                return;
            }

            HandleColumnVisibility(dialogModel, treeGrid);
        }

        private void HandleColumnVisibility(CompareDirectoryDialogModel dialogModel, ElementTreeGrid treeGrid)
        {
            // Single throws unless exactly one layout has the Tag "CompareLayout", and each of the
            // four field lookups below likewise needs exactly one field with that name.
            FieldCollection compareFileFields = treeGrid.FieldLayouts
                .Single(layout => layout.Tag != null && layout.Tag.Equals("CompareLayout")).Fields;
            System.Windows.Visibility visibility = dialogModel.AllColumnsVisible
                ? System.Windows.Visibility.Visible
                : System.Windows.Visibility.Collapsed;
            compareFileFields.Single(field => field.Name == "CurrentStateName").Visibility = visibility;
            compareFileFields.Single(field => field.Name == "LockedByUser").Visibility = visibility;
            compareFileFields.Single(field => field.Name == "LocalModificationDate").Visibility = visibility;
            compareFileFields.Single(field => field.Name == "FileModificationDate").Visibility = visibility;

            // This only grows the window: with all columns visible, a width of 600 becomes 800
            // while 900 stays. Hiding the columns never shrinks it.
            if (dialogModel.AllColumnsVisible && Width < 800)
            {
                Width = 800;
            }
        }

        private void AllColumnsVisibleButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is CompareDirectoryDialogModel dialogModel))
            {
                return;
            }

            // Uses the named PropertyTree element rather than the sender, so it acts on the same
            // grid that the Loaded handler received.
            HandleColumnVisibility(dialogModel, PropertyTree);
        }

        /// <summary>
        /// Asks the model to re-run its validity check after every change in the set of selected
        /// records.
        /// </summary>
        private void PropertyTree_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            ((CompareDirectoryDialogModel)DataContext).ForceValidityCheck();
        }

        private void PropertyTree_InitializeRecord(object sender, InitializeRecordEventArgs e)
        {
            if (!(e.Record is DataRecord dataRecord))
            {
                return;
            }

            if (dataRecord.DataItem is CompareFileViewModel compareFileViewModel)
            {
                // A file row is excluded when it is locked or over the size limit. It is also
                // excluded when it is neither created, removed, changed nor an unmodified file
                // checked out by the current user. For example, a locked file with changes is
                // still excluded.
                if (compareFileViewModel.IsLocked
                    || compareFileViewModel.ExceedsFileSizeLimit
                    || (!compareFileViewModel.IsCreated
                        && !compareFileViewModel.IsRemoved
                        && !compareFileViewModel.HasChanges
                        && !compareFileViewModel.NotModifiedCheckedOutByCurrentUser))
                {
                    dataRecord.IsSelected = false;
                    // Disabling the row as well as deselecting it keeps the user from selecting it
                    // again.
                    dataRecord.IsEnabled = false;
                }
            }
            else if (dataRecord.DataItem is CompareDirectoryViewModel compareDirectoryViewModel)
            {
                // Directories are only deselected, not disabled, when neither they nor any child
                // changed and they hold no unmodified files checked out by the current user.
                if (!compareDirectoryViewModel.IsCreated
                    && !compareDirectoryViewModel.IsRemoved
                    && !compareDirectoryViewModel.ChildChanged
                    && !compareDirectoryViewModel.HasNotModifiedFilesCheckedOutByCurrentUser)
                {
                    dataRecord.IsSelected = false;
                }
            }
        }

        private void RecentlySatisfiedRequirementsComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is ComboBox comboBox))
            {
                return;
            }

            // Starts the combo box on its first item when it loads.
            comboBox.SelectedIndex = 0;
        }

        private void RecentlySatisfiedRequirementsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ComboBox comboBox))
            {
                return;
            }

            // Only reacts when the selection is cleared (index -1) and sets it back to the first
            // item. That reset raises SelectionChanged again with index 0, which returns at this
            // check.
            if (comboBox.SelectedIndex != -1)
            {
                return;
            }

            comboBox.SelectedIndex = 0;
        }

        private void ComboBoxItemAddSuggestionButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is TransparentButton transparentButton))
            {
                return;
            }

            if (!(DataContext is CompareDirectoryDialogModel dialogModel))
            {
                return;
            }

            // The clicked button sits inside a combo box item, so its DataContext is that item's
            // requirement. Any other context stores null.
            dialogModel.SelectedRecentlySatisfiedRequirement =
                transparentButton.DataContext as SatisfiedRequirementViewModel;

            CompareDirectoryDialogAddRecentlySatisfiedRequirementCommand command = 
                new CompareDirectoryDialogAddRecentlySatisfiedRequirementCommand();
            // The command decides from the model whether adding is allowed, and the window is
            // passed to Execute as well.
            if (command.CanExecute(dialogModel))
            {
                command.Execute(dialogModel, this);
            }
        }

        private void RequirementsExpander_Expanded(object sender, RoutedEventArgs e)
        {
            if (!(sender is Expander expander))
            {
                return;
            }

            // Expanding gives the requirements row star height with a 150 minimum, except in
            // organization context, where the row stays auto-sized as when collapsed.
            if (DataContext is CompareDirectoryDialogModel dialogModel && dialogModel.IsContextOrganization)
            {
                SetRequirementsRowDefinitionHeight(true);
            }
            else
            {
                SetRequirementsRowDefinitionHeight(false);
            }
        }

        private void RequirementsExpander_Collapsed(object sender, RoutedEventArgs e)
        {
            if (!(sender is Expander expander))
            {
                return;
            }

            SetRequirementsRowDefinitionHeight(true);
        }

        private void SetRequirementsRowDefinitionHeight(bool minimize)
        {
            // Auto height sizes the row to its content with a minimum of 0, while star height lets
            // it take the remaining space with at least 150.
            RequirementsRowDefinition.Height = minimize
                ? new GridLength(1, GridUnitType.Auto)
                : new GridLength(1, GridUnitType.Star);
            RequirementsRowDefinition.MinHeight = minimize ? 0 : 150;
        }
    }
}
