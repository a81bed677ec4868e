/*
 * Wires mouse, keyboard, drag-and-drop and visibility handlers onto the designer's WPF grids and
 * tab controls, and implements the tab page, generate, delete, select-all, undo and redo commands
 * of the form designer preview. AddGridHandlers walks the element tree recursively, so nested
 * grids, group box contents and tab page grids receive the same handlers. The tab handlers turn
 * WPF clicks and selection changes into entries in the shared _selectedFormControls list and
 * IsSelected flags on the view models. Commands that change the layout mostly follow one order:
 * change the view models and WPF items, refresh the designer, update the properties pane and
 * selection display, then record a snapshot with _undoHelper. Undo and redo replace _layout with a
 * restored snapshot, rebuild the WPF tree from it and reselect controls by name through
 * RestorePreviouslySelectedControls.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
    /// <summary>
    /// Interaction logic for FormDesignerPreviewPane.xaml
    /// </summary>
    public partial class FormDesignerPreviewPane : UserControl
    {
        /// <summary>
        /// Adds handler to WPFGrid to catch mouse events and enable selection, deletion and doubleclick events
        /// Additionally the event for dragging controls around are created here.
        /// </summary>
        /// <param name="wpfGrid">WPF Grid Control to which the events are tied.</param>
        private void AddGridHandlers(Grid wpfGrid)
        {
            // A null grid, such as a group box without content reached through the recursive call
            // below, ends this branch of the walk without doing anything.
            if (wpfGrid == null)
            {
                return;
            }

            // The grid must be focusable to take keyboard focus, otherwise the KeyDown and KeyUp
            // handlers attached below would not receive key presses.
            wpfGrid.Focusable = true;

            // Only grids bound to a panel view model get the interaction handlers; other grids
            // still get the context menu and are still walked for nested containers.
            if (wpfGrid.DataContext is FormControlPanelViewModel)
            {
                // Each handler is removed before it is added, so calling AddGridHandlers again on
                // the same grid, for example after a tab page is added, leaves exactly one
                // subscription and events do not fire twice.
                wpfGrid.MouseMove -= WpfGrid_MouseMove;
                wpfGrid.MouseMove += WpfGrid_MouseMove;
                wpfGrid.MouseLeave -= WpfGrid_MouseLeave;
                wpfGrid.MouseLeave += WpfGrid_MouseLeave;
                wpfGrid.MouseLeftButtonDown -= WpfGrid_MouseLeftButtonDown;
                wpfGrid.MouseLeftButtonDown += WpfGrid_MouseLeftButtonDown;
                wpfGrid.MouseRightButtonDown -= WpfGrid_MouseRightButtonDown;
                wpfGrid.MouseRightButtonDown += WpfGrid_MouseRightButtonDown;
                wpfGrid.MouseLeftButtonUp -= WpfGrid_MouseLeftButtonUp;
                wpfGrid.MouseLeftButtonUp += WpfGrid_MouseLeftButtonUp;
                wpfGrid.DragOver -= WpfGrid_DragOver;
                wpfGrid.DragOver += WpfGrid_DragOver;
                wpfGrid.Drop -= WpfGrid_Drop;
                wpfGrid.Drop += WpfGrid_Drop;
                wpfGrid.KeyDown -= WpfGrid_KeyDown;
                wpfGrid.KeyDown += WpfGrid_KeyDown;
                wpfGrid.KeyUp -= WpfGrid_KeyUp;
                wpfGrid.KeyUp += WpfGrid_KeyUp;
                wpfGrid.IsVisibleChanged -= WpfGrid_IsVisibleChanged;
                wpfGrid.IsVisibleChanged += WpfGrid_IsVisibleChanged;
                wpfGrid.RequestBringIntoView += WpfGrid_RequestBringIntoView;
                // AllowDrop must be true for WPF to raise DragOver and Drop on the grid at all.
                wpfGrid.AllowDrop = true;
            }

            // The context menu is set up for every grid reached by the walk, whatever its data
            // context.
            _contextMenuHelper.SetupGridContextMenu(wpfGrid);

            // The walk descends into tab pages, group boxes and child grids, so handlers reach
            // containers at any nesting depth.
            foreach (var childElem in wpfGrid.Children.Cast<FrameworkElement>())
            {
                if (childElem is TabControl wpfTabControl)
                {
                    // When the tab control has no tab control view model, the shown page
                    // restoration below is skipped, but the tab items are still wired.
                    var wpfTabControlViewModel = wpfTabControl.DataContext as FormControlTabControlViewModel;
                    wpfTabControl.SelectionChanged -= WpfTabControl_SelectionChanged;
                    wpfTabControl.SelectionChanged += WpfTabControl_SelectionChanged;
                    // A tab control's Items collection raises CollectionChanged, which
                    // WpfTabControl_CollectionChanged uses to copy a reordering of the WPF items
                    // back into the view model.
                    if (wpfTabControl.Items is INotifyCollectionChanged observableItems)
                    {
                        observableItems.CollectionChanged -= WpfTabControl_CollectionChanged;
                        observableItems.CollectionChanged += WpfTabControl_CollectionChanged;
                    }

                    foreach (var wpfTabItem in wpfTabControl.Items.Cast<TabItem>())
                    {
                        wpfTabItem.PreviewMouseLeftButtonDown -= WpfTabItem_PreviewMouseLeftButtonDown;
                        wpfTabItem.PreviewMouseLeftButtonDown += WpfTabItem_PreviewMouseLeftButtonDown;
                        // The right button is routed to the same handler as the left button, so a
                        // right click on a tab header selects its page exactly like a left click.
                        wpfTabItem.PreviewMouseRightButtonDown -= WpfTabItem_PreviewMouseLeftButtonDown;
                        wpfTabItem.PreviewMouseRightButtonDown += WpfTabItem_PreviewMouseLeftButtonDown;
                        wpfTabItem.DragOver -= TabItemOnDragOver;
                        // Dragging over a tab header switches to that tab, so a dragged control
                        // can be dropped onto a page that was hidden.
                        wpfTabItem.DragOver += TabItemOnDragOver;
                        
                        var tabItemViewModel = (wpfTabItem.DataContext as FormControlTabPageViewModel);
                        // Restores the page the designer last showed: the page whose Uuid equals
                        // the tab control's ShownTabPageUuid becomes selected. For pages A, B and
                        // C with ShownTabPageUuid set to B's Uuid, SelectedIndex becomes 1.
                        if (tabItemViewModel != null && wpfTabControlViewModel != null && wpfTabControlViewModel.AttachedDesignerProperties.ShownTabPageUuid.HasValue && wpfTabControlViewModel.AttachedDesignerProperties.ShownTabPageUuid == tabItemViewModel.AttachedDesignerProperties.Uuid)
                        {
                            wpfTabControl.SelectedIndex = wpfTabControl.Items.IndexOf(wpfTabItem);
                        }

                        // The content grid of each tab page is walked recursively so controls on
                        // every page, including hidden ones, are wired.
                        if (wpfTabItem.Content is Grid wpfItemGrid)
                        {
                            AddGridHandlers(wpfItemGrid);
                        }
                    }
                }
                else if (childElem is GroupBox wpfGroupBox)
                {
                    // A group box's content is expected to be a Grid; a null content is handled by
                    // the null check at the top of the recursive call.
                    AddGridHandlers((Grid)wpfGroupBox.Content);
                }
                else if (childElem is Grid wpfChildGrid)
                {
                    AddGridHandlers(wpfChildGrid);
                }
            }
        }

        /// <summary>
        /// Method is called, when a change in a tab control of the designer occurs like adding or removing a tabpage.
        /// Operation is tracked in undo history.
        /// When removing/readding a tab item index operation in fired.
        /// </summary>
        /// <param name="sender">Must be of type Items collection</param>
        /// <param name="e">event arguments of the type NotifyCollectionChangedEventArgs</param>
        private void WpfTabControl_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only a Reset on a non-empty collection is handled; Add, Remove, Move and Replace
            // notifications return here without changing the view model or the undo history.
            if (!(sender is ItemCollection senderObservableCollection) || senderObservableCollection.Count == 0 ||
                e.Action != NotifyCollectionChangedAction.Reset)
            {
                return;
            }

            // Each WPF position is pushed into the view model in turn, so the view model's page
            // order ends up matching the WPF items. If the items become C, A, B, then C is moved
            // to 0, A to 1 and B to 2.
            for (var tabIndex = 0; tabIndex < senderObservableCollection.Count; tabIndex++)
            {
                if (!(senderObservableCollection[tabIndex] is TabItem tabItem))
                {
                    continue;
                }

                var tabPageViewModel = tabItem.DataContext as FormControlTabPageViewModel;
                // The tab control view model is taken from the page's parent; items without a page
                // view model or whose parent is not a tab control are skipped through the
                // null-conditional calls.
                var tabControlViewModel = tabPageViewModel?.ParentViewModel as FormControlTabControlViewModel;
                tabControlViewModel?.MoveTabPage(tabPageViewModel, tabIndex);
            }
            // A single undo snapshot is recorded after the whole reorder instead of one per moved
            // page.
            _undoHelper.Add(DataContext as FormDesignerWindowModel);
        }
        
        private void WpfGrid_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Only events raised by grids are stopped; other elements keep the default behaviour.
            if (!(sender is Grid))
            {
                return;
            }

            // Marking the request handled stops it from bubbling to ancestor ScrollViewers, so
            // focusing or clicking inside a designer grid does not make the surrounding view
            // scroll to it.
            e.Handled = true;
        }

        /// <summary>
        /// Stores the last active tab item.
        /// Used for drag & drop.
        /// </summary>
        internal TabItem LastActiveTabItem
        {
            get;
            set;
        }
        
        /// <summary>
        /// Selection changed event handler for the tab control
        /// </summary>
        /// <param name="sender">Sender of type TabControl</param>
        /// <param name="e">Arguments of type SelectionChangedEventArgs</param>
        private void WpfTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // e.Source rather than sender filters out SelectionChanged events bubbling up from
            // other selector controls inside the pages. While dragging, tab switches come from
            // TabItemOnDragOver and must not replace the selection.
            if (!(e.Source is TabControl tabControl) || _dragDropHelper.IsDragging)
            {
                return;
            }

            if (!(tabControl.DataContext is FormControlTabControlViewModel tabControlViewModel))
            {
                return;
            }

            // Tab controls that cannot be located in the designer's tree are ignored, leaving the
            // current selection unchanged.
            var designerAndWpfElements = TryFindParent(tabControlViewModel);
            if (!designerAndWpfElements.HasValue)
            {
                return;
            }

            // The selection is replaced by the tab control followed by its shown page, both
            // flagged IsSelected, matching the order used by
            // WpfTabItem_PreviewMouseLeftButtonDown.
            ClearSelection();
            _selectedFormControls.Add(tabControlViewModel);
            tabControlViewModel.IsSelected = true;
            // The page is looked up using the parent grid and parent panel returned by
            // TryFindParent; when none is found, ShownTabPageUuid is cleared so AddGridHandlers
            // restores no particular page later.
            var selectedTabPageViewModel =
                TryFindTabPage(tabControlViewModel, designerAndWpfElements.Value.WpfControl as Grid,
                    designerAndWpfElements.Value.DesignerControl as FormControlPanelViewModel);
            if (selectedTabPageViewModel != null)
            {
                _selectedFormControls.Add(selectedTabPageViewModel);
                selectedTabPageViewModel.IsSelected = true;
                tabControlViewModel.AttachedDesignerProperties.ShownTabPageUuid =
                    selectedTabPageViewModel.AttachedDesignerProperties.Uuid;
            }
            else
            {
                tabControlViewModel.AttachedDesignerProperties.ShownTabPageUuid = null;
            }

            // Both views are refreshed only after the selection list is complete, so they see the
            // tab control and page together.
            UpdateSelectedElementsForPropertiesPane();
            UpdateFormElementSelection();
        }

        /// <summary>
        /// Mouse down event handler for a tab item.
        /// On click, the corresponding tab page is selected and properties are updated
        /// </summary>
        /// <param name="sender">Sender of type TabItem</param>
        /// <param name="e">Arguments of type MouseButtonEventArgs</param>
        private void WpfTabItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // As a preview event this runs while tunnelling, before the TabItem handles the click
            // itself; events whose source is not a tab item, such as clicks inside the page, are
            // ignored.
            if (!(e.Source is TabItem wpfTabItem))
            {
                return;
            }

            if (!(wpfTabItem.DataContext is FormControlTabPageViewModel tabPageViewModel))
            {
                return;
            }

            // Setting IsSelected raises SelectionChanged, whose handler records ShownTabPageUuid.
            // Clicking an already selected tab raises no SelectionChanged, so the selection is
            // still set below.
            wpfTabItem.IsSelected = true;

            var designerAndWpfElements = TryFindParent(tabPageViewModel);
            if (!designerAndWpfElements.HasValue)
            {
                return;
            }

            ClearSelection();
            // The selection becomes the page's parent designer control followed by the page, both
            // flagged IsSelected.
            _selectedFormControls.Add(designerAndWpfElements.Value.DesignerControl);
            designerAndWpfElements.Value.DesignerControl.IsSelected = true;
            _selectedFormControls.Add(tabPageViewModel);
            tabPageViewModel.IsSelected = true;

            UpdateSelectedElementsForPropertiesPane();
            UpdateFormElementSelection();
        }

        /// <summary>
        /// Visibility changed event handler of a grid control.
        /// Update selection when switching between tab pages.
        /// </summary>
        /// <param name="sender">Sender of type Grid</param>
        /// <param name="e">Argument of type DependencyPropertyChangedEventArgs</param>
        private void WpfGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Switching tab pages hides one page grid and shows another, so the selection display
            // is recomputed to match the controls now visible.
            if (sender is Grid)
            {
                UpdateFormElementSelection();
            }
        }
        
        /// <summary>
        /// Helper method to generate WPF controls for the selected panel.
        /// </summary>
        internal void GenerateControlsForSelectedPanel()
        {
            // Generation is offered only when the pane is bound to an editable designer window
            // model.
            if (!(DataContext is FormDesignerWindowModel designerWindowModel) ||
                designerWindowModel.IsReadOnly)
            {
                return;
            }

            // Picks the target panel from the selection. For example, with a tab control and one
            // of its pages selected (count 2), the page becomes the target; with only a label
            // selected, the as-cast yields null and nothing happens.
            FormControlPanelViewModel panelToGenerateControlsFor = null;
            // The layout itself is the target only when it is selected and no individual control
            // is.
            if (_isLayoutSelected && !_selectedFormControls.Any())
            {
                panelToGenerateControlsFor = _layout;
            }
            else if (!_isLayoutSelected && _selectedFormControls.Count == 1)
            {
                panelToGenerateControlsFor = _selectedFormControls.Single() as FormControlPanelViewModel;
            }
            else if (!_isLayoutSelected && _selectedFormControls.Count == 2
                                        && _selectedFormControls.Count(control =>
                                            control is FormControlTabControlViewModel) == 1)
            {
                if (_selectedFormControls.Count(control =>
                    control is FormControlTabPageViewModel) == 1)
                {
                    panelToGenerateControlsFor = _selectedFormControls.Single(control =>
                        control is FormControlTabPageViewModel) as FormControlPanelViewModel;
                }
            }

            // Instances of exactly FormControlPanelViewModel are excluded; only instances of
            // derived panel types go on to generation.
            if (panelToGenerateControlsFor == null || panelToGenerateControlsFor.GetType() == typeof(FormControlPanelViewModel))
            {
                return;
            }

            // The layout flag and a copy of the selection are captured first, because regeneration
            // rebuilds the designer and clears the selection.
            var layoutIsSelected = _isLayoutSelected;
            var selectedFormControlsCopyForRestore = _selectedFormControls.ToList();
            // The dialog result decides everything below: when it returns false, the layout,
            // selection and undo history are left as they were. The context tells the generator
            // whether it replaces the whole layout or a single panel.
            if (LayoutAutoGenerator.GenerateControlsWithDialog(designerWindowModel, panelToGenerateControlsFor,
                context: layoutIsSelected
                    ? GenerateContextKind.ReplaceLayout
                    : GenerateContextKind.ReplacePanel))
            {
                // Snapshots are recorded both right after generation and again after the designer
                // has been rebuilt and marked dirty.
                _undoHelper.Add(DataContext as FormDesignerWindowModel);
                SetupFormDesignerFromLayout(false);
                ForceUpdateWpfDesigner();

                designerWindowModel.IsDirty = true;
                IsEmpty = _layout.IsEmpty;
                _undoHelper.Add(designerWindowModel);
                
                ClearSelection();
                UpdateSelectedElementsForPropertiesPane();
                UpdateFormElementSelection();

                // The old selection is reselected by control name in the rebuilt layout; if any
                // name is no longer found, the selection stays empty.
                RestorePreviouslySelectedControls(layoutIsSelected, selectedFormControlsCopyForRestore);
            }
        }

        /// <summary>
        /// Drag over event handler of a tab item.
        /// </summary>
        /// <param name="sender">Sender of type TabItem</param>
        /// <param name="dragEventArgs">Arguments of type DragEventArgs</param>
        private void TabItemOnDragOver(object sender, DragEventArgs dragEventArgs)
        {
            // The handler is attached only to tab items, so sender is the tab item itself.
            var tabItem = sender as TabItem;
            if (tabItem == null)
            {
                return;
            }
            // Selecting the tab under the cursor shows its page so the drop can land on it;
            // WpfTabControl_SelectionChanged ignores this change while a drag is active.
            tabItem.IsSelected = true;
            LastActiveTabItem = tabItem;
        }

        /// <summary>
        /// Helper method to add a new tab page styles designer element to the currently
        /// selected tab control.
        /// </summary>
        internal void CreateTabPageForSelectedTabControl()
        {
            if (!(DataContext is FormDesignerWindowModel designerWindowModel))
            {
                return;
            }

            // The guard returns unless exactly one tab control is among the selected controls.
            if (_selectedFormControls.OfType<FormControlTabControlViewModel>().Count() != 1)
            {
                return;
            }

            // The guard above ensures First returns the only selected tab control.
            var tabControlViewModel = _selectedFormControls.OfType<FormControlTabControlViewModel>().First();

            // The designer lookup must yield an actual WPF TabControl; otherwise no page is
            // created and nothing changes.
            var designerAndWpfElements = TryFindDesignerAndWpfElements(tabControlViewModel);
            if (!designerAndWpfElements.HasValue ||
                designerAndWpfElements.Value.WpfControl == null ||
                !(designerAndWpfElements.Value.WpfControl is TabControl))
            {
                return;
            }

            var wpfTabControl = (TabControl)designerAndWpfElements.Value.WpfControl;

            // Item1 is the new page view model and Item2 is its WPF TabItem.
            var newTabPage = DesignerLayoutBuilder.CreateTabPage();
            // The page is linked to its tab control, and the top-most view model change is raised,
            // before it is inserted anywhere.
            newTabPage.Item1.SetParentViewModel(tabControlViewModel);
            newTabPage.Item1.FireTopMostViewModelChanged();
            // The new tab item is not wired through AddGridHandlers' item loop, so it receives the
            // same header handlers here, including the right button routed to the left-button
            // handler.
            newTabPage.Item2.PreviewMouseLeftButtonDown -= WpfTabItem_PreviewMouseLeftButtonDown;
            newTabPage.Item2.PreviewMouseLeftButtonDown += WpfTabItem_PreviewMouseLeftButtonDown;
            newTabPage.Item2.PreviewMouseRightButtonDown -= WpfTabItem_PreviewMouseLeftButtonDown;
            newTabPage.Item2.PreviewMouseRightButtonDown += WpfTabItem_PreviewMouseLeftButtonDown;
            newTabPage.Item2.DragOver -= TabItemOnDragOver;
            newTabPage.Item2.DragOver += TabItemOnDragOver;
            // The new page goes right after the selected one. With pages at 0 to 2 and index 1
            // selected, insertIndex is 2; with no selection, -1 + 1 gives 0 and the page goes
            // first. Add is used only when the index exceeds the view model's page count.
            var insertIndex = wpfTabControl.SelectedIndex + 1;
            if (insertIndex >= 0 && insertIndex <= tabControlViewModel.TabPages.Count)
            {
                // The page is inserted at the same index in the view model and in the WPF items,
                // keeping both orders aligned.
                tabControlViewModel.InsertTabPage(insertIndex, newTabPage.Item1);
                wpfTabControl.Items.Insert(insertIndex, newTabPage.Item2);
            }
            else
            {
                tabControlViewModel.AddTabPage(newTabPage.Item1);
                wpfTabControl.Items.Add(newTabPage.Item2);
            }

            // Selecting the new tab raises SelectionChanged, which makes the tab control and the
            // new page the current selection.
            wpfTabControl.SelectedIndex = wpfTabControl.Items.IndexOf(newTabPage.Item2);
            // The new page's grid gets the same mouse, keyboard and drop handlers as all other
            // designer grids.
            AddGridHandlers((Grid)newTabPage.Item2.Content);

            ForceUpdateWpfDesigner();
            UpdateSelectedElementsForPropertiesPane(true);
            UpdateFormElementSelection();
            
            // The tab control template's scroll viewer is measured, arranged and updated first so
            // the new header has a laid-out position when BringIntoView scrolls to it.
            var scrollViewer = UiHelper.FindVisualChildByName<ScrollViewer>(wpfTabControl, "PART_ScrollViewer");
            if (scrollViewer != null)
            {
                scrollViewer.Measure(new Size(Double.MaxValue, Double.MaxValue));
                scrollViewer.Arrange(new Rect(scrollViewer.RenderSize));
                scrollViewer.UpdateLayout();
                newTabPage.Item2.BringIntoView();
            }
            // The document is marked dirty and the undo snapshot is taken last, after every change
            // to the layout.
            designerWindowModel.IsDirty = true;
            IsEmpty = _layout.IsEmpty;
            _undoHelper.Add(DataContext as FormDesignerWindowModel);
        }

        /// <summary>
        /// Helper method to delete the currently selected tab page styles designer element from the 
        /// currently selected tab control.
        /// </summary>
        internal void DeleteSelectedTabPage()
        {
            if (!(DataContext is FormDesignerWindowModel))
            {
                return;
            }

            // This is the same guard as in CreateTabPageForSelectedTabControl.
            if (_selectedFormControls.OfType<FormControlTabControlViewModel>().Count() != 1)
            {
                return;
            }

            // The guard above ensures First returns the only selected tab control.
            var tabControlViewModel = _selectedFormControls.OfType<FormControlTabControlViewModel>().First();

            var designerAndWpfElements = TryFindDesignerAndWpfElements(tabControlViewModel);
            if (!designerAndWpfElements.HasValue ||
                designerAndWpfElements.Value.WpfControl == null ||
                !(designerAndWpfElements.Value.WpfControl is TabControl))
            {
                return;
            }

            var wpfTabControl = (TabControl)designerAndWpfElements.Value.WpfControl;

            // Only the currently shown page can be deleted; without a selected tab item or page
            // view model nothing is removed.
            var selectedTabItem = wpfTabControl.SelectedItem as TabItem;
            if (selectedTabItem == null)
            {
                return;
            }

            var selectedTabPage = selectedTabItem.DataContext as FormControlTabPageViewModel;
            if (selectedTabPage == null)
            {
                return;
            }

            // The index is saved before removal so a neighbouring page can be selected afterwards.
            var selectedTabIndex = wpfTabControl.SelectedIndex;

            RemoveFormElement(selectedTabPage);
            // The same index is reselected when it still exists, otherwise the last item. With
            // items counted after removal: deleting index 0 of 3 keeps index 0, now the former
            // second page; deleting index 2 of 3 selects index 1.
            wpfTabControl.SelectedIndex =
                selectedTabIndex >= 0 && selectedTabIndex < wpfTabControl.Items.Count
                    ? selectedTabIndex
                    : wpfTabControl.Items.Count - 1;

            // The layout is rebuilt and the WPF designer refreshed before the properties pane and
            // selection display are updated, and the undo snapshot is taken last.
            RebuildLayout();
            ForceUpdateWpfDesigner();
            UpdateSelectedElementsForPropertiesPane();
            UpdateFormElementSelection();

            IsEmpty = _layout.IsEmpty;
            _undoHelper.Add(DataContext as FormDesignerWindowModel);
        }

        /// <summary>
        /// Select all button.
        /// This button selects all the controls on the current layer
        /// </summary>
        /// <param name="sender">Sender of type button</param>
        /// <param name="e">Select all args</param>
        private void SelectAllButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is FormDesignerWindowModel))
            {
                return;
            }

            // The properties pane and selection display are refreshed after the selection is
            // extended.
            SelectAllControls();
            UpdateSelectedElementsForPropertiesPane();
            UpdateFormElementSelection();
            // Marking the click handled stops it from routing further.
            e.Handled = true;
        }

        /// <summary>
        /// Helper method, to handle delete action from button/shortcut.
        /// </summary>
        /// <param name="sender">The sender of the click action.</param>
        /// <param name="e">Args containing information about the mouse button.</param>
        internal void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is FormDesignerWindowModel viewModel) || viewModel.IsReadOnly)
            {
                return;
            }

            // With nothing selected, the event is handled but no undo snapshot is recorded.
            if (_selectedFormControls.Count == 0)
            {
                e.Handled = true;
                return;
            }

            // A copy of the list is iterated because the loop removes entries from
            // _selectedFormControls, and enumerating a List while changing it throws.
            foreach (var selectedFormControl in _selectedFormControls.ToList())
            {
                _selectedFormControls.Remove(selectedFormControl);
                // Each control is deselected before its element is removed from the layout.
                selectedFormControl.IsSelected = false;
                RemoveFormElement(selectedFormControl);
            }

            UpdateSelectedElementsForPropertiesPane();
            ClearSelection();
            UpdateFormElementSelection();
            RebuildLayout();
            IsEmpty = _layout.IsEmpty;
            // A single undo snapshot covers the whole multi-control deletion.
            _undoHelper.Add(DataContext as FormDesignerWindowModel);

            e.Handled = true;
        }

        /// <summary>
        /// Undo button.
        /// This button undoes the last change.
        /// </summary>
        /// <param name="sender">Sender of type button</param>
        /// <param name="e">Undo args</param>
        private void UndoButton_Click(object sender, RoutedEventArgs e)
        {
            // The flag is raised before any check and cleared in the finally block, so it is false
            // again after every exit, including the early returns and exceptions.
            _isUndoInProgress = true;
            try
            {
                if (!(DataContext is FormDesignerWindowModel viewModel) || viewModel.IsReadOnly ||
                    !_undoHelper.IsUndoPossible)
                {
                    return;
                }

                // The layout flag and a copy of the selection are saved before clearing, so they
                // can be matched against the restored layout afterwards.
                var previousLayoutIsSelected = _isLayoutSelected;
                var selectedFormControlsCopyForRestore = _selectedFormControls.ToList();
                // The selection is cleared and both views refreshed before the layout is swapped,
                // so they no longer point at view models of the layout being replaced.
                ClearSelection();
                UpdateSelectedElementsForPropertiesPane();
                UpdateFormElementSelection();

                // When Undo returns null, the method returns with the selection already cleared
                // and the layout unchanged.
                var restoredLayout = _undoHelper.Undo();
                if (restoredLayout == null)
                {
                    return;
                }

               // The restored layout is initialised and becomes the layout of the window model
               // before the WPF tree is rebuilt from it.
               _layout = restoredLayout.Layout;
                _layout.InitNew(null, viewModel);
                viewModel.Layout = _layout;
                // The old WPF tree is detached from the content control before
                // SetupFormDesignerFromLayout builds the new one.
                FormMainContentControl.Content = null;
                SetupFormDesignerFromLayout(false);


                UpdateFormReferencesToMatchUndoStep(viewModel, restoredLayout);

                // The earlier selection is matched by control name in the restored layout.
                RestorePreviouslySelectedControls(previousLayoutIsSelected, selectedFormControlsCopyForRestore);
                e.Handled = true;
            }
            finally
            {
                _isUndoInProgress = false;
            }
        }

        /// <summary>
        /// Redo button.
        /// This button redoes the last undone change.
        /// </summary>
        /// <param name="sender">Sender of type button</param>
        /// <param name="e">Redo args</param>
        private void RedoButton_Click(object sender, RoutedEventArgs e)
        {
            // Redo follows the same sequence as UndoButton_Click, except that _isUndoInProgress is
            // not set.
            if (!(DataContext is FormDesignerWindowModel viewModel) || viewModel.IsReadOnly ||
                !_undoHelper.IsRedoPossible)
            {
                return;
            }

            var previousLayoutIsSelected = _isLayoutSelected;
            var selectedFormControlsCopyForRestore = _selectedFormControls.ToList();
            ClearSelection();
            UpdateSelectedElementsForPropertiesPane();
            UpdateFormElementSelection();

            // When Redo returns null, the method returns with the selection already cleared and
            // the layout unchanged.
            var restoredLayout = _undoHelper.Redo();
            if (restoredLayout == null)
            {
                return;
            }

            // The restored layout is initialised and becomes the layout of the window model before
            // the old WPF tree is detached and a new one built.
            _layout = restoredLayout.Layout;
            _layout.InitNew(null, viewModel);
            viewModel.Layout = _layout;
            FormMainContentControl.Content = null;
            SetupFormDesignerFromLayout(false);
          
            UpdateFormReferencesToMatchUndoStep(viewModel, restoredLayout);

            RestorePreviouslySelectedControls(previousLayoutIsSelected, selectedFormControlsCopyForRestore);
            e.Handled = true;
        }

        /// <summary>
        /// Method to restore prior selection of an item (e.g., after redo or undo action).
        /// </summary>
        /// <param name="wasLayoutSelected">True, if the layout was selected before.</param>
        /// <param name="previouslySelectedControls">A list of previous selected controls (or null if none was selected before).</param>
        private void RestorePreviouslySelectedControls(bool wasLayoutSelected, IEnumerable<FormControlViewModel> previouslySelectedControls)
        {
            // The designer is refreshed first so the WPF tree matches _layout before the selection
            // flags are set.
            ClearSelection();
            ForceUpdateWpfDesigner();
            var restoreSelectionSuccessful = true;
            // The layout selection is restored both in the field and on the layout view model.
            _isLayoutSelected = wasLayoutSelected;
            _layout.IsSelected = _isLayoutSelected;
            foreach (var selectedFormControl in previouslySelectedControls)
            {
                // Controls are matched by Name in the current _layout, because the saved instances
                // belong to the previous layout. If TextBox1 and Label2 were selected and Label2
                // no longer exists, the loop stops there.
                FormControlViewModel newFormControlViewModel = _layout.TryFindChildByName(selectedFormControl.Name);
                if (newFormControlViewModel == null)
                {
                    restoreSelectionSuccessful = false;
                    break;
                }
                _selectedFormControls.Add(newFormControlViewModel);
                newFormControlViewModel.IsSelected = true;
            }

            // Restoring is all or nothing: when any control is missing, the controls already added
            // are cleared again.
            if (!restoreSelectionSuccessful)
            {
                ClearSelection();
            }
            UpdateSelectedElementsForPropertiesPane(false);
            UpdateFormElementSelection();
        }
    }
}
