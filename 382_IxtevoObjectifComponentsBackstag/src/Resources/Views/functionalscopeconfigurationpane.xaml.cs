/*
 * Keeps a stereotype tree in step with a list of stereotypes. When a stereotype is picked in the
 * list, the matching record in the tree is found, its ancestors are expanded, and it is scrolled
 * into view. It then becomes the only selected and active record. The tree's data context follows
 * the pane's data context.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Views
{
    /// <summary>
    /// Functional scope pane contents
    /// </summary>
    public partial class FunctionalScopeConfigurationPane : ClosableContentControl
    {
        public FunctionalScopeConfigurationPane()
        {
            InitializeComponent();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The tree's data context is reassigned on every change, so it always shows the pane's
            // current view model.
            StereoTypesTree.DataContext = e.NewValue;
        }

        private void NewStereoTypesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly added stereotype is used; a pure deselection adds nothing and
            // returns here.
            var selectedStereoType = e.AddedItems.OfType<FunctionalScopeConfigurationStereoTypeViewModel>().FirstOrDefault();
            if (selectedStereoType == null)
            {
                return;
            }

            ScrollToStereoType(StereoTypesTree, selectedStereoType);
        }

        /// <summary>
        /// Expands the tree and scrolls into the stereotype given as the argument
        /// </summary>
        private void ScrollToStereoType(ElementTreeGrid stereoTypesTree,
            FunctionalScopeConfigurationStereoTypeViewModel selectedStereoType)
        {
            var record =
                stereoTypesTree
                    .GetRecordsFromDataItems(new[] {selectedStereoType}, true)
                    .FirstOrDefault();

            // If the stereotype has no record in the tree, nothing is expanded or selected.
            if (record == null)
            {
                return;
            }

            // Ancestors are expanded before scrolling; a record under a collapsed parent could not
            // be brought into view.
            ExpandParentRecords(record);
            
            stereoTypesTree.BringRecordIntoView(record);
            // The selection is cleared first, so this record ends as the only one selected.
            stereoTypesTree.ExecuteCommand(DataPresenterCommands.ClearAllSelected);
            record.IsActive = true;
            record.IsSelected = true;
        }

        /// <summary>
        /// Recursively expands the parents of the given childRecord
        /// </summary>
        private void ExpandParentRecords(Record childRecord)
        {
            // The recursion stops at a root record; for a record with a parent and grandparent,
            // the parent is expanded first and then the grandparent.
            if (childRecord == null || childRecord.ParentRecord == null)
            {
                return;
            }

            childRecord.ParentRecord.IsExpanded = true;
            ExpandParentRecords(childRecord.ParentRecord);
        }
    }
}
