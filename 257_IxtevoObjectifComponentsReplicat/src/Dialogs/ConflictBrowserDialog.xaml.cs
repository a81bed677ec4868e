/*
 * Drives a conflict-browser window whose tree is rebound to one of four view-model collections:
 * the full hierarchy or flat lists of deleted, added or changed entities. Switching views saves
 * the selected item, rebinds the tree with a matching template and container style, and then
 * reselects that item, or the first root item when no container for it exists. A pair of handlers
 * works around a horizontal jump while scrolling: one records the horizontal offset when an item
 * asks to be brought into view, and the other restores that offset on the next scroll change.
 * Other handlers collapse two grid columns for XMI merges, push attribute selection into the
 * detail view model and let tooltips scroll with the mouse wheel.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Dialogs
{
    public partial class ConflictBrowserDialog : Window
    {
        /// <summary>
        /// These are resource keys resolved with FindResource, which throws if a key is not found
        /// in the window's resource lookup chain, so they must match the XAML resource names.
        /// </summary>
        private const string HierarchicalTreeViewItemDataTemplateName = "ConflictTreeViewItemHierarchicalDataTemplate";
        private const string HierarchicalTreeViewItemContainerStyleName = "ConflictTreeViewItemContainerStyle";
        private const string PlainTreeViewItemDataTemplateName = "ConflictTreeViewItemDataTemplate";
        private const string PlainTreeViewItemContainerStyleName = "ConflictPlainTreeViewItemContainerStyle";

        /// <summary>
        /// Assigned from the named XAML element once InitializeComponent has run, so it refers to
        /// the same tree as ConflictTree.
        /// </summary>
        private readonly SortableTreeView _conflictTree;
        /// <summary>
        /// Holds the bound data item, not its TreeViewItem container, because containers are
        /// regenerated when the tree is rebound.
        /// </summary>
        private object _selectedTreeViewItem;

        // When horizontally scrolled and scoll to top or bottom (e.g. using ctrl+home), a disturbing jump to the left occurs
        // This is a known issue at github (December 2022): https://github.com/dotnet/wpf/issues/1674
        // Issue is still open (March 2023)
        // We will fix the issue by resetting the horizontal position when the tree view item request to show it in view.
        private double treeViewHorizScrollPos;
        /// <summary>
        /// Set by the bring-into-view request and cleared by the first ScrollChanged afterwards, so
        /// only that first scroll change restores the saved offset.
        /// </summary>
        private bool treeViewResetHorizScroll;

        // Warning! do not call FindChild from demand (e.g. as a reaction to the event to trigger the bring in view)
        // because other parts of the tree view logic interferes with this call and the result is unexpected
        // but, it does re-entrancy...
        private ScrollViewer treeViewScrollViewer;

        public ConflictBrowserDialog()
        {
            InitializeComponent();
            _conflictTree = ConflictTree;
        }

        private void ContinueClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            EventManagerInstance.Disable();
        }

        private void DiffTreeViewModeShowCompleteStructure(object sender, RoutedEventArgs e)
        {
            InternalShowTreeViewStructure("ConflictEntities", HierarchicalTreeViewItemDataTemplateName, HierarchicalTreeViewItemContainerStyleName, true);
        }

        private void DiffTreeViewModeShowDeletedStructure(object sender, RoutedEventArgs e)
        {
            InternalShowPlainTreeViewStructure("DeleteConflictEntityViewModels");
        }

        private void DiffTreeViewModeShowAddedStructure(object sender, RoutedEventArgs e)
        {
            InternalShowPlainTreeViewStructure("AddedConflictEntityViewModels");
        }

        private void DiffTreeViewModeShowChangedStructure(object sender, RoutedEventArgs e)
        {
            InternalShowPlainTreeViewStructure("ChangedConflictEntityViewModels");
        }

        private void InternalShowPlainTreeViewStructure(string boundCollectionName)
        {
            InternalShowTreeViewStructure(boundCollectionName, PlainTreeViewItemDataTemplateName,
                PlainTreeViewItemContainerStyleName, false);
        }

        private void InternalShowTreeViewStructure(string boundCollectionName, string itemTemplateName, string itemContainerStyleName,
            bool isHierarchicalTreeView)
        {
            // The selection is captured before rebinding, because replacing ItemsSource discards
            // the old containers and with them the selected item.
            _selectedTreeViewItem = ConflictTree.SelectedItem;

            ConflictTree.SetBinding(ItemsControl.ItemsSourceProperty,
                boundCollectionName);
            ConflictTree.ItemTemplate = (DataTemplate)FindResource(itemTemplateName);
            ConflictTree.ItemContainerStyle = (Style)FindResource(itemContainerStyleName);

            // The restore runs right after rebinding; if no container has been generated yet for
            // the wanted item, the first root item is used instead.
            if (_conflictTree != null)
            {
                RestoreSelectedTreeViewItem(_conflictTree, isHierarchicalTreeView);
            }
        }

        /// <summary>
        /// Looks up the container of the saved item and, when there is none, the container of the
        /// first root item. The chosen item is expanded if it has children, then selected, brought
        /// into view and focused.
        /// </summary>
        private void RestoreSelectedTreeViewItem(SortableTreeView sortableTreeView, bool isHierarchicalTreeView)
        {
            if (sortableTreeView == null)
                return;
            
            if (!sortableTreeView.HasItems)
                return;

            TreeViewItem treeViewItem = null;
            
            if (_selectedTreeViewItem != null)
            {
                treeViewItem = sortableTreeView.ItemContainerGenerator.ContainerFromItem(_selectedTreeViewItem) as TreeViewItem;

                // In the hierarchical view a nested item has no root-level container, so its
                // ancestor view models are marked expanded; within this call the first root item
                // is still the one that gets selected.
                if (treeViewItem == null && isHierarchicalTreeView)
                {
                    ConflictEntityViewModel conflictEntityViewModel = _selectedTreeViewItem as ConflictEntityViewModel;

                    if (conflictEntityViewModel != null)
                    {
                        ExpandAllTreeViewItems(conflictEntityViewModel.HierarchicalEntityId);
                    }
                }
            }

            if (treeViewItem == null)
            {
                object firstItem = sortableTreeView.Items[0];
                treeViewItem = sortableTreeView.ItemContainerGenerator.ContainerFromItem(firstItem) as TreeViewItem;
            }

            if (treeViewItem == null)
                return;

            if (treeViewItem.HasItems && !treeViewItem.IsExpanded)
            {
                treeViewItem.IsExpanded = true;
            }

            treeViewItem.IsSelected = true;
            treeViewItem.BringIntoView();

            // Flat lists are scrolled back to the left edge after BringIntoView, so each restore
            // starts at horizontal offset 0.
            if (!isHierarchicalTreeView)
            {
                var scrollViewer = UiHelper.FindChild<ScrollViewer>(sortableTreeView);
                scrollViewer.ScrollToHorizontalOffset(0);
            }

            treeViewItem.Focus();
        }

        /// <summary>
        /// Splits the comma-separated id chain and sets IsExpanded on each flat-list view model
        /// whose EntityId.Id matches one of the parts. Parts with no match are skipped; for
        /// example, "10,20" where only 10 exists expands just entity 10. A null or empty chain, or
        /// a DataContext that is not a ConflictBrowserViewModel, changes nothing.
        /// </summary>
        private void ExpandAllTreeViewItems(string hierarchicalEntityId)
        {
            if (string.IsNullOrEmpty(hierarchicalEntityId))
                return;

            var conflictBrowserViewModel = DataContext as ConflictBrowserViewModel;

            if (conflictBrowserViewModel == null)
                return;

            string[] entityIdChain = hierarchicalEntityId.Split(Convert.ToChar(","));
            IList<ConflictEntityViewModel> conflictEntities = conflictBrowserViewModel.PlainConflictEntityViewModels;

            IEnumerable<ConflictEntityViewModel> conflictEntityViewModels = entityIdChain.Select(entityId => conflictEntities.FirstOrDefault(e =>
                                                                                              e.EntityId != null &&
                                                                                              e.EntityId.Id == entityId)) .Where( conflictEntityViewModel => conflictEntityViewModel != null);

            foreach (ConflictEntityViewModel conflictEntityViewModel in conflictEntityViewModels)
            {
                conflictEntityViewModel.IsExpanded = true;
            }

        }

        /// <summary>
        /// Runs when the tree first loads and always restores in flat mode, so on that pass the
        /// horizontal offset is reset to 0.
        /// </summary>
        private void SortableTreeViewLoaded(object sender, RoutedEventArgs e)
        {
            var sortableTreeView = sender as SortableTreeView;
            if (sortableTreeView == null)
                return;

            RestoreSelectedTreeViewItem(sortableTreeView, false);
        }

        private void ConflictBrowserDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            var conflictBrowserViewModel = DataContext as ConflictBrowserViewModel;
            if (conflictBrowserViewModel == null || !conflictBrowserViewModel.IsXmiMerge)
                return;

            // Column indexes 3 and 4 are used only when the grid has exactly five columns; with
            // any other count the layout is left unchanged.
            if (ContentGrid == null || ContentGrid.ColumnDefinitions.Count != 5)
                return;

            // Width, MinWidth and MaxWidth are all set to zero, so a minimum from XAML or a
            // splitter cannot widen the hidden columns again.
            ContentGrid.ColumnDefinitions[3].Width = new GridLength(0);
            ContentGrid.ColumnDefinitions[3].MinWidth = 0.0;
            ContentGrid.ColumnDefinitions[3].MaxWidth = 0.0;
            ContentGrid.ColumnDefinitions[4].Width = new GridLength(0);
            ContentGrid.ColumnDefinitions[4].MinWidth = 0.0;
            ContentGrid.ColumnDefinitions[4].MaxWidth = 0.0;

        }

        private void AttributesSelector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var lb = sender as ListView;
            if (lb == null)
                return;
            var viewModel = this.DataContext as ConflictBrowserViewModel;
            if (viewModel == null || viewModel.DetailConflict == null)
                return;
            var selectedAttribute = lb.SelectedItem as ConflictEntityAttributeViewModel;
            // A cleared selection, or an item of another type, sets SelectedAttribute to null.
            viewModel.DetailConflict.SelectedAttribute = selectedAttribute;
            // Marking the event handled stops the routed SelectionChanged from bubbling to
            // selector ancestors such as the tree.
            e.Handled = true;
        }

        private void TreeViewItemOnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // The scroll viewer is looked up in the tree's template on the first request only, so
            // the ScrollChanged handler is attached once.
            if (treeViewScrollViewer == null)
            {
                treeViewScrollViewer = ConflictTree.Template.FindName("_tv_scrollviewer_", ConflictTree) as ScrollViewer;

                if (treeViewScrollViewer != null)
                {
                    treeViewScrollViewer.ScrollChanged += TreeViewScrollViewerScrollChanged;
                }
            }

            // Read the current horiz. scroll pos. on the tree view so it can be restored after bringing the tree view item into view    
            treeViewResetHorizScroll = true;
            // If no scroll viewer named "_tv_scrollviewer_" is found, the saved offset is 0 and no
            // ScrollChanged handler is attached.
            treeViewHorizScrollPos = treeViewScrollViewer != null ? treeViewScrollViewer.HorizontalOffset : 0;
        }

        private void TreeViewScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // This event handler is triggered several times when a tree view item is brought into view
            // We will only reset the horiz. scroll pos. on the first occurrence after the RequestBringIntoView event has been received.
            // Note that we still need to check the value of the treeViewResetHorizScroll (this event occurs frequently during normal scroll operations too)
            if (treeViewResetHorizScroll)
            {
                treeViewScrollViewer.ScrollToHorizontalOffset(treeViewHorizScrollPos);
            }
            treeViewResetHorizScroll = false;
        }

        private void InfoIcon_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // make inner part of tooltip (scroll) scrollable
            var contentControl = sender as FrameworkElement;
            
            if (contentControl?.ToolTip == null)
                return;

            var scrollviewer = UiHelper.FindVisualChild<ScrollViewer>(contentControl.ToolTip as DependencyObject);
            // Delta is positive when the wheel turns away from the user, so subtracting it scrolls
            // up; at offset 300, one 120 notch gives 180.
            scrollviewer?.ScrollToVerticalOffset(scrollviewer.VerticalOffset - e.Delta);
        }

    }
}
