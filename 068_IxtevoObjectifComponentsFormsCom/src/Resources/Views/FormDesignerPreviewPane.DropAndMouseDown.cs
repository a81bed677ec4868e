/*
 * Handles drop, right-click and left-click events on the grids of the form designer preview pane.
 * A drop moves the current selection in one of two ways. A single control, or a tab control paired
 * with one tab page, is detached from its old parent and reinserted at the hovered position. Any
 * other selection is wrapped in a new grid whose orientation follows the insertion side. A
 * left-click selects controls with the pointer tool, runs layout auto-generation, or creates the
 * toolbox's chosen control and inserts it through HandleNewlyCreatedControl. The shared
 * _isLayoutChanging flag is raised while the layout is mutated and lowered in finally blocks, and
 * it decides whether the new-control preview may be cleared; each successful change ends by
 * rebuilding or refreshing the designer, syncing selection panes, marking the window dirty and
 * recording an undo snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Controls;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
    /// <summary>Interaction logic for FormDesignerPreviewPane.xaml</summary>
    public partial class FormDesignerPreviewPane
    {
        private void WpfGrid_Drop(object sender, DragEventArgs e)
        {
            // The pending drop is cancelled before any check, so every early return below leaves
            // the drag helper with no drop in progress.
            _dragDropHelper.CancelDrop();
            // With nothing selected there is nothing to move, so the event is marked handled and
            // goes no further.
            if (_selectedFormControls.Count == 0)
            {
                e.Handled = true;

                return;
            }

            var windowModel = DataContext as FormDesignerWindowModel;
            if (windowModel == null)
            {
                return;
            }

            var wpfGrid = sender as Grid;
            if (wpfGrid == null)
            {
                return;
            }

            var designerPanel = wpfGrid.DataContext as FormControlPanelViewModel;
            if (designerPanel == null)
            {
                return;
            }

            // The preview is cleared only when no layout mutation is running, since this method
            // and HandleNewlyCreatedControl raise _isLayoutChanging while they rework the layout.
            if (!_isLayoutChanging)
            {
                _hoveringHelper.ClearNewControlPreview();
            }

            try
            {
                // The flag stays raised for the whole mutation; the finally block lowers it on
                // every exit, including the early returns inside the try.
                _isLayoutChanging = true;

                var highlightedControl = _hoveringHelper.GetHighlightedControl();
                var parentControl = _hoveringHelper.GetHighlightedControlParent();
                // Abort when the highlighted control is the very panel receiving the drop, or when
                // the highlighted control's parent is a different panel than this grid's.
                if (highlightedControl != null && parentControl != null && (designerPanel == highlightedControl.Value.DesignerControl || designerPanel != parentControl.Value.DesignerPanel))
                {
                    return;
                }

                // The move path is taken for exactly one control, or for exactly one tab control
                // plus one tab page; in that pair the tab control is the control that moves.
                if (_selectedFormControls.Count == 1 || (_selectedFormControls.Count == 2 && _selectedFormControls.OfType<FormControlTabControlViewModel>().Count() == 1 && _selectedFormControls.OfType<FormControlTabPageViewModel>().Count() == 1))
                {
                    FormControlViewModel selectedControl;
                    if (_selectedFormControls.Count == 1)
                    {
                        selectedControl = _selectedFormControls.Single();
                    } else
                    {
                        selectedControl = _selectedFormControls.OfType<FormControlTabControlViewModel>().Single();
                    }

                    // Dropping a control onto itself changes nothing but is still consumed.
                    if (highlightedControl != null && highlightedControl.Value.DesignerControl == selectedControl)
                    {
                        e.Handled = true;

                        return;
                    }

                    // With no highlighted control the drop appends at the end of the parent, so a
                    // control that is already last is left alone; e.g. three children with the
                    // selection at index 2 returns here.
                    if (parentControl != null && highlightedControl == null && parentControl.Value.DesignerPanel.Controls.Contains(selectedControl) && parentControl.Value.DesignerPanel.Controls.IndexOf(selectedControl) == parentControl.Value.DesignerPanel.Controls.Count - 1)
                    {
                        e.Handled = true;

                        return;
                    }

                    // Both the parent view model panel and its WPF Grid are needed to detach the
                    // control, so failure to find either aborts the move.
                    var oldParentControl = TryFindParent(selectedControl);
                    if (oldParentControl == null)
                    {
                        return;
                    }

                    var oldParentDesignerControl = oldParentControl.Value.DesignerControl as FormControlPanelViewModel;
                    var oldParentWpfControl = oldParentControl.Value.WpfControl as Grid;
                    if (oldParentDesignerControl == null || oldParentWpfControl == null)
                    {
                        return;
                    }

                    var newParentPanel = parentControl == null ? null : parentControl.Value.DesignerPanel;
                    // A control cannot be moved into itself or into any of its own descendants.
                    if (IsParentOrEquals(selectedControl, newParentPanel))
                    {
                        return;
                    }

                    var oldDesignerAndWpfElements = TryFindDesignerAndWpfElements(selectedControl, oldParentWpfControl, oldParentDesignerControl);
                    if (oldDesignerAndWpfElements == null)
                    {
                        return;
                    }

                    // The move is applied only when the hovered parent panel is the panel of the
                    // grid that raised this Drop event.
                    if (designerPanel != newParentPanel)
                    {
                        return;
                    }

                    // The pair is removed from both the view model and the WPF tree before
                    // AddNewControl reinserts that same pair, so it never sits under two parents.
                    oldParentDesignerControl.RemoveItemFromControls(selectedControl);
                    oldParentWpfControl.Children.Remove(oldDesignerAndWpfElements.Value.WpfControl);
                    AddNewControl(designerPanel, wpfGrid, highlightedControl == null ? null : highlightedControl.Value.DesignerControl, newParentPanel, _hoveringHelper.GetSelectionForInsertion(), oldDesignerAndWpfElements);
                } else
                {
                    // The multi-selection path wraps the controls in a new grid. Top or Bottom
                    // gives a Horizontal grid and Left or Right a Vertical one. With no side, the
                    // grid is Vertical only if the target parent panel is Vertical. Any other
                    // SelectionKind throws.
                    OrientationKind gridOrientation;
                    switch (_hoveringHelper.GetSelectionForInsertion())
                    {
                        case DesignerHoveringHelper.SelectionKind.Top:
                        case DesignerHoveringHelper.SelectionKind.Bottom:
                            gridOrientation = OrientationKind.Horizontal;

                            break;

                        case DesignerHoveringHelper.SelectionKind.Left:
                        case DesignerHoveringHelper.SelectionKind.Right:
                            gridOrientation = OrientationKind.Vertical;

                            break;

                        case DesignerHoveringHelper.SelectionKind.None:
                            gridOrientation = parentControl != null && parentControl.Value.DesignerPanel.Orientation == OrientationKind.Vertical ? OrientationKind.Vertical : OrientationKind.Horizontal;

                            break;

                        default: throw new ArgumentOutOfRangeException();
                    }

                    var dropTargetPanel = parentControl == null ? null : parentControl.Value.DesignerPanel;
                    // Abort if any selected control is the drop target panel or one of its
                    // ancestors.
                    if (_selectedFormControls.Any(control => IsParentOrEquals(control, dropTargetPanel)))
                    {
                        return;
                    }

                    // The empty grid is inserted at the hovered spot first; ReassignControls then
                    // moves the selection into it. A false result returns before the refresh and
                    // the undo snapshot.
                    var dp = DesignerLayoutBuilder.CreateGrid(gridOrientation);
                    AddNewControl(designerPanel, wpfGrid, highlightedControl == null ? null : highlightedControl.Value.DesignerControl, dropTargetPanel, _hoveringHelper.GetSelectionForInsertion(), dp);
                    var newGridPanel = (FormControlPanelViewModel) dp.DesignerControl;
                    if (!ReassignControls(_selectedFormControls, newGridPanel, newGridPanel.Orientation, (Grid) dp.WpfControl))
                    {
                        return;
                    }
                }
            } finally
            {
                _isLayoutChanging = false;
            }

            // After a successful move the layout is rebuilt and the designer refreshed before
            // highlighting and selection panes are updated for the cursor position, and only then
            // is the undo snapshot taken.
            RebuildLayout();
            ForceUpdateWpfDesigner();
            _hoveringHelper.UpdateGridHighlighting(e.GetPosition(wpfGrid), wpfGrid, designerPanel);
            UpdateSelectedElementsForPropertiesPane();
            UpdateFormElementSelection();
            windowModel.IsDirty = true;
            IsEmpty = _layout.IsEmpty;
            _undoHelper.Add(DataContext as FormDesignerWindowModel);

            // A remembered tab item is reselected once and the field cleared so it is not restored
            // again on a later drop.
            if (LastActiveTabItem != null)
            {
                LastActiveTabItem.IsSelected = true;
                LastActiveTabItem = null;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Returns true when parent equals child or any ancestor reached through ParentViewModel. A
        /// null child, or an ancestor that is not a FormControlViewModel, ends the walk with false.
        /// E.g. for A containing B containing C: IsParentOrEquals(A, C) finds C's parent B is not
        /// A, recurses with B, whose parent is A, so the result is true.
        /// </summary>
        private static bool IsParentOrEquals(FormControlViewModel parent, FormControlViewModel child)
        {
            if (child == null)
            {
                return false;
            }

            if (parent == child.ParentViewModel || parent == child)
            {
                return true;
            }

            return IsParentOrEquals(parent, child.ParentViewModel as FormControlViewModel);
        }

        private void WpfGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var windowModel = DataContext as FormDesignerWindowModel;
            if (windowModel == null)
            {
                return;
            }

            var wpfGrid = sender as Grid;
            if (wpfGrid == null)
            {
                return;
            }

            // When the pointer tool is the selected toolbox item, a right-click resets the toolbox
            // and cursor, clears selection, canvas and preview, and stops there.
            if (windowModel.ToolboxPane.Groups.Any(group => group.Items.Any(item => item.IsPointer && item.IsSelected)))
            {
                SetToolBoxSelectionToPointer(windowModel);
                ClearSelection();
                UpdateSelectedElementsForPropertiesPane();
                UpdateFormElementSelection();
                wpfGrid.Cursor = Cursors.Arrow;
                _hoveringHelper.ClearCanvas(wpfGrid);
                if (!_isLayoutChanging)
                {
                    _hoveringHelper.ClearNewControlPreview();
                }

                e.Handled = true;
                return;
            }

            var designerPanel = wpfGrid.DataContext as FormControlPanelViewModel;
            if (designerPanel == null)
            {
                return;
            }

            // The event is consumed before selecting, so it counts as handled whatever the click
            // hits; drag tracking is not started on this path.
            e.Handled = true;
            SelectControlOnMouseClick(e, wpfGrid, designerPanel, false);
        }

        private void WpfGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var windowModel = DataContext as FormDesignerWindowModel;
            if (windowModel == null)
            {
                return;
            }

            var isPointerSelected = windowModel.ToolboxPane.Groups.Any(group => group.Items.Any(item => item.IsPointer && item.IsSelected));
            var isGenerationPointerSelected = windowModel.ToolboxPane.Groups.Any(group => group.Items.Any(item => item.IsGenerationPointer && item.IsSelected));
            // With no toolbox item selected at all, left-clicks are ignored.
            if (!isPointerSelected && !isGenerationPointerSelected && !windowModel.ToolboxPane.Groups.Any(group => group.Items.Any(item => item.IsSelected)))
            {
                return;
            }

            var wpfGrid = sender as Grid;
            if (wpfGrid == null)
            {
                return;
            }

            var designerPanel = wpfGrid.DataContext as FormControlPanelViewModel;
            if (designerPanel == null)
            {
                return;
            }

            if (!_isLayoutChanging)
            {
                _hoveringHelper.ClearNewControlPreview();
            }

            // With the pointer tool the click selects and may start drag tracking; a click on
            // empty space returns false and the event stays unhandled.
            if (isPointerSelected)
            {
                if (!SelectControlOnMouseClick(e, wpfGrid, designerPanel, true))
                {
                    return;
                }

                e.Handled = true;
                return;
            }

            // Read-only windows neither generate nor create controls, and the event is left
            // unhandled.
            if (!windowModel.IsReadOnly)
            {
                if (isGenerationPointerSelected)
                {
                    // Generation fills a fresh panel through a dialog; if the dialog reports false
                    // nothing is inserted, but the click is still consumed.
                    var generationWindowModel = new FormControlPanelViewModel();
                    if (LayoutAutoGenerator.GenerateControlsWithDialog(windowModel, generationWindowModel, GenerateContextKind.NewLayout))
                    {
                        // A snapshot is taken before inserting and another one after success.
                        _undoHelper.Add(DataContext as FormDesignerWindowModel);

                        var foundParent = false;
                        // Tries the clicked panel first and then climbs to each enclosing grid
                        // until one accepts the generated content. If no parent is found the
                        // loop stops without inserting.
                        while (!foundParent)
                        {
                            // The climb can yield a null panel or grid, because the parent's
                            // controls are cast with as.
                            if (wpfGrid == null || designerPanel == null)
                            {
                                break;
                            }

                            // A new control pair is built from the generated panel on each
                            // attempt, so a failed attempt does not reuse an earlier pair.
                            foundParent = HandleNewlyCreatedControl(DesignerLayoutBuilder.CreateControl(windowModel, generationWindowModel), windowModel, wpfGrid, designerPanel, e.GetPosition(wpfGrid));
                            if (!foundParent)
                            {
                                var tempParent = TryFindParent(designerPanel);
                                if (tempParent != null)
                                {
                                    designerPanel = tempParent.Value.DesignerControl as FormControlPanelViewModel;
                                    wpfGrid = tempParent.Value.WpfControl as Grid;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }

                        if (foundParent)
                        {
                            // On success the designer is set up again from the layout before
                            // rebuild, refresh and the second undo snapshot.
                            SetupFormDesignerFromLayout(false);
                            RebuildLayout();
                            ForceUpdateWpfDesigner();
                            windowModel.IsDirty = true;
                            IsEmpty = _layout.IsEmpty;
                            _undoHelper.Add(windowModel);
                            ClearSelection();
                            UpdateSelectedElementsForPropertiesPane();
                            UpdateFormElementSelection();
                        }
                    }

                    e.Handled = true;
                    return;
                }

                // Otherwise the toolbox selection names a control type; an empty name or an
                // unknown type aborts without handling the event.
                var selectedControlName = GetSelectedControlInToolbox();
                if (string.IsNullOrEmpty(selectedControlName))
                {
                    return;
                }

                var controlType = FormControlAttribute.GetFormControl(selectedControlName, true);
                if (controlType == null)
                {
                    return;
                }

                UpdateSelectedElementsForPropertiesPane();
                
                var newContent = DesignerLayoutBuilder.CreateControl(windowModel, controlType);
                // The new control gets empty bindings before it is inserted.
                newContent.DesignerControl.SetupEmptyBindings();

                // The click is consumed only if the control was actually placed.
                if (HandleNewlyCreatedControl(newContent, windowModel, wpfGrid, designerPanel, e.GetPosition(wpfGrid)))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Inserts newContent at the position the hovering helper reports and returns
        /// AddNewControl's result. On success the new control becomes the sole selection, joined by
        /// its enclosing tab page if TryFindTabPage finds one. Highlighting and the properties pane
        /// are refreshed, and an undo snapshot of the layout and child form references is recorded.
        /// </summary>
        private bool HandleNewlyCreatedControl(DesignerAndWpfControlPair newContent, FormDesignerWindowModel windowModel, Grid wpfGrid, FormControlPanelViewModel designerPanel, Point mousePositionRelativeToGrid)
        {
            bool success;
            try
            {
                _isLayoutChanging = true;

                var highlightedControl = _hoveringHelper.GetHighlightedControl();
                var parentControl = _hoveringHelper.GetHighlightedControlParent();
                success = AddNewControl(designerPanel, wpfGrid, highlightedControl == null ? null : highlightedControl.Value.DesignerControl, parentControl == null ? null : parentControl.Value.DesignerPanel, _hoveringHelper.GetSelectionForInsertion(), newContent);
            } finally
            {
                _isLayoutChanging = false;
            }

            if (success)
            {
                ForceUpdateWpfDesigner();
                ClearSelection();
                _selectedFormControls.Add(newContent.DesignerControl);
                newContent.DesignerControl.IsSelected = true;
                var tabItemParent = TryFindTabPage(newContent.DesignerControl, wpfGrid, designerPanel);
                if (tabItemParent != null)
                {
                    _selectedFormControls.Add(tabItemParent);
                    tabItemParent.IsSelected = true;
                }

                // Holding either Shift key keeps the chosen toolbox item active for further
                // placements; otherwise the toolbox returns to the pointer.
                if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
                {
                    SetToolBoxSelectionToPointer(windowModel);
                }

                _hoveringHelper.UpdateGridHighlighting(mousePositionRelativeToGrid, wpfGrid, designerPanel);
                UpdateSelectedElementsForPropertiesPane(true);
                UpdateFormElementSelection();
                windowModel.IsDirty = true;
                IsEmpty = _layout.IsEmpty;
                _undoHelper.Add(_layout, (DataContext as FormDesignerWindowModel).ChildFormReferences);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false only when the click hit empty space or a panel that is neither a group box
        /// nor a tab page, after clearing the selection. Otherwise it returns true, including when
        /// the DataContext is not a window model.
        /// </summary>
        private bool SelectControlOnMouseClick(MouseButtonEventArgs e, Grid wpfGrid, FormControlPanelViewModel designerPanel, bool handleDragging)
        {
            var windowModel = DataContext as FormDesignerWindowModel;
            if (windowModel == null)
            {
                return true;
            }

            // Drag tracking starts only when asked for and the window is editable, and it takes
            // the position relative to FormMainGrid rather than this grid.
            wpfGrid.Focus();
            if (handleDragging && !windowModel.IsReadOnly)
            {
                _dragDropHelper.HandleMouseLeftButtonDown(e.GetPosition(FormMainGrid));
            }

            var selectionChanged = false;
            var selectedControl = GetSelectedControl(e.GetPosition(wpfGrid), wpfGrid, designerPanel);
            // Panels are not selectable by click, except group boxes and tab pages.
            if (selectedControl == null || (selectedControl is FormControlPanelViewModel && !(selectedControl is FormControlGroupBoxViewModel)))
            {
                var tabPage = selectedControl as FormControlTabPageViewModel;
                if (tabPage == null)
                {
                    ClearSelection();
                    UpdateSelectedElementsForPropertiesPane();
                    UpdateFormElementSelection();

                    return false;
                }

                selectedControl = tabPage;
            }

            var tabItemParent = TryFindTabPage(selectedControl, wpfGrid, designerPanel);
            var selectedControlIndex = designerPanel.Controls.IndexOf(selectedControl);
            // Shift selects a range among this panel's direct children. If the clicked control is
            // not a direct child its index is -1, and the click falls through to the
            // single-selection branch below.
            if ((Keyboard.Modifiers == ModifierKeys.Shift) && selectedControlIndex >= 0)
            {
                if (_selectedFormControls.Count == 0)
                {
                    if (tabItemParent != null)
                    {
                        _selectedFormControls.Add(tabItemParent);
                        tabItemParent.IsSelected = true;
                    }

                    // With nothing selected yet, the range runs from the first child to the
                    // clicked one; e.g. clicking index 2 selects children 0, 1 and 2.
                    for (var i = 0; i <= selectedControlIndex; i++)
                    {
                        _selectedFormControls.Add(designerPanel.Controls[i]);
                        designerPanel.Controls[i].IsSelected = true;
                    }

                    selectionChanged = true;
                }
                else
                {
                    // The first entry of the current selection serves as the range anchor.
                    var activeSelectedControl = _selectedFormControls.First();
                    var formerControlIndex = designerPanel.Controls.IndexOf(activeSelectedControl);
                    ClearSelection();

                    // An anchor outside this panel, or a click on the anchor itself, reduces to a
                    // single selection.
                    if (formerControlIndex < 0 || activeSelectedControl == selectedControl)
                    {
                        selectionChanged = SelectSingleControl(selectedControl, tabItemParent);
                    }
                    else
                    {
                        if (tabItemParent != null)
                        {
                            _selectedFormControls.Add(tabItemParent);
                            tabItemParent.IsSelected = true;
                        }

                        // The range is inclusive in either direction and always starts at the
                        // anchor, so the anchor stays first for the next Shift-click; e.g. anchor
                        // 4 and click 1 adds 4, 3, 2, 1.
                        if (selectedControlIndex < formerControlIndex)
                        {
                            for (var i = formerControlIndex; i >= selectedControlIndex; i--)
                            {
                                _selectedFormControls.Add(designerPanel.Controls[i]);
                                designerPanel.Controls[i].IsSelected = true;
                            }
                        }
                        else
                        {
                            for (var i = formerControlIndex; i <= selectedControlIndex; i++)
                            {
                                _selectedFormControls.Add(designerPanel.Controls[i]);
                                designerPanel.Controls[i].IsSelected = true;
                            }
                        }

                        selectionChanged = true;
                    }
                }
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (_selectedFormControls.Contains(selectedControl))
                {
                    _selectedFormControls.Remove(selectedControl);
                    selectedControl.IsSelected = false;
                    if (tabItemParent != null && _selectedFormControls.Contains(tabItemParent))
                    {
                        _selectedFormControls.Remove(tabItemParent);
                        tabItemParent.IsSelected = false;
                    }
                }
                else
                {
                    _selectedFormControls.Add(selectedControl);
                    selectedControl.IsSelected = true;
                    if (tabItemParent != null && !_selectedFormControls.Contains(tabItemParent))
                    {
                        _selectedFormControls.Add(tabItemParent);
                        tabItemParent.IsSelected = true;
                    }
                }

                selectionChanged = true;
            }
            else if (!_selectedFormControls.Contains(selectedControl))
            {
                selectionChanged = SelectSingleControl(selectedControl, tabItemParent);
            }

            // The panes are refreshed only when the selection actually changed.
            if (selectionChanged)
            {
                UpdateSelectedElementsForPropertiesPane();
                UpdateFormElementSelection();
            }

            return true;
        }
    }
}
