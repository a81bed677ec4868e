/*
 * Handles mouse and drag events on the designer preview grids, and brings the window's child form
 * references in line with a restored undo step. Mouse move and drag-over pass pointer positions to
 * the drag-drop helper and the hovering helper, and the hovering helper's result decides whether
 * the event is marked handled. Left-button down on the main grid container clears the selection,
 * and on the main grid it selects the layout. Left-button up narrows the selection to the clicked
 * control plus the container from TryFindTabPage. The handlers share _selectedFormControls,
 * _isLayoutSelected, _isLayoutChanging and the helpers with the rest of the partial class, and
 * selection changes end with UpdateSelectedElementsForPropertiesPane followed by
 * UpdateFormElementSelection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
    /// <summary>
    /// Interaction logic for FormDesignerPreviewPane.xaml.
    /// </summary>
    public partial class FormDesignerPreviewPane : UserControl
    {
        /// <summary>
        /// Update form references to fit restored undo step.
        /// </summary>
        /// <param name="result">Result from undo/redo.</param>
        private static void UpdateFormReferencesToMatchUndoStep(FormDesignerWindowModel designerWindow, DesignerUndoHelper.RestoredDesignerUndoStep result)
        {
            // A null window makes the whole update a no-op.
            if (designerWindow == null)
            {
                return;
            }

            // Iterating a ToList copy lets RemoveItemFromChildFormReferences remove items without
            // disturbing this enumeration.
            foreach (FormReferenceViewModel existingFormRef in designerWindow.ChildFormReferences.ToList())
            {
                // An existing reference is kept only if the restored step holds one with the same
                // control name, usage/kind, query instance id and form id. If the form and control
                // match but the QueryInstanceId differs, the reference is removed here and
                // re-created by the second loop.
                if (result.FormReferences.FirstOrDefault(formRef =>
                        formRef.ControlName == existingFormRef.ControlName &&
                        formRef.QueryUsage == existingFormRef.ReferenceKind &&
                        formRef.QueryInstanceId == existingFormRef.QueryInstanceId &&
                        formRef.FormId == existingFormRef.FormId) == null)
                {
                    designerWindow.RemoveItemFromChildFormReferences(existingFormRef);
                }
            }

            // After the first pass removed unmatched references, this pass adds each restored
            // reference that has no match among the current ones.
            foreach (DesignerUndoHelper.RestoredFormReference restoredFormRef in result.FormReferences)
            {
                // QueryUsage is nullable, so a restored reference whose QueryUsage is null never
                // equals a ReferenceKind here and always gets a new item.
                if (designerWindow.ChildFormReferences.FirstOrDefault(formRef =>
                        formRef.ControlName == restoredFormRef.ControlName &&
                        formRef.ReferenceKind == restoredFormRef.QueryUsage &&
                        formRef.QueryInstanceId == restoredFormRef.QueryInstanceId &&
                        formRef.FormId == restoredFormRef.FormId) == null)
                {
                    FormReferenceViewModel newFormReference = designerWindow.CreateItemInChildFormReferences(true);
                    newFormReference.ControlName = restoredFormRef.ControlName;
                    // A null QueryUsage falls back to the default value of ReferenceKind's type.
                    newFormReference.ReferenceKind = restoredFormRef.QueryUsage.GetValueOrDefault();
                    newFormReference.SetQueryInstanceId(restoredFormRef.QueryInstanceId);
                    newFormReference.SetQueryInstanceName(restoredFormRef.QueryInstanceName);
                    newFormReference.SetHierarchicalQueryId(restoredFormRef.HierarchicalQueryId);
                    newFormReference.SetHierarchicalQueryName(restoredFormRef.HierarchicalQueryName);
                    newFormReference.FormId = restoredFormRef.FormId;

                    // Each restored property becomes a new view model carrying only its display
                    // name and position. The change notification fires once per added property, so
                    // three properties raise three notifications.
                    foreach (DesignerUndoHelper.RestoredFormReferenceProperty restoredFormReferenceProperty in restoredFormRef.QueryProperties)
                    {
                        QueryInstanceQueryPropertyViewModel addedProperty = new QueryInstanceQueryPropertyViewModel();
                        addedProperty.SetDisplayName(restoredFormReferenceProperty.DisplayName);
                        addedProperty.SetElementPositionPosition(restoredFormReferenceProperty.ElementPositionPosition);
                        newFormReference.AddQueryProperty(addedProperty);
                        newFormReference.FireQueryPropertiesChanged();
                    }
                }
            }

            // Runs once, after both passes have finished changing the collection.
            designerWindow.UpdateChildFormReferences();
        }

        [SuppressMessage("ReSharper", "HeuristicUnreachableCode", Justification = "For future use")]
        private void WpfGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is not Grid wpfGrid)
            {
                return;
            }

            // Leaving a grid resets the cursor and clears its hover drawing whether or not a
            // layout change is under way.
            wpfGrid.Cursor = Cursors.Arrow;
            _hoveringHelper.ClearCanvas(wpfGrid);

            /*
             * Disable resize handle preview when entering another table layout
             */
            if (_isLayoutChanging == false)
            {
                _hoveringHelper.ClearNewControlPreview();
            }

            // Selection visuals are redrawn after the hover overlays are cleared.
            UpdateFormElementSelection();
        }

        private void WpfGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (sender is not Grid wpfGrid)
            {
                return;
            }

            // Get data context for finding where a preview of a new added control should be shown when dragging over it
            if (wpfGrid.DataContext is not FormControlPanelViewModel controlPanel)
            {
                return;
            }

            // A drag is handed to the helper only while the left button is held and at least one
            // control is selected. Its position is measured against FormMainGrid, not the hovered
            // grid. Any other move cancels a pending drop.
            if (Mouse.LeftButton == MouseButtonState.Pressed && _selectedFormControls.Any())
            {
                _dragDropHelper.HandleMouseMove(wpfGrid, e.GetPosition(FormMainGrid));
            }
            else
            {
                _dragDropHelper.CancelDrop();
            }

            // Short-circuit: while the layout is changing, the event is handled and highlighting
            // is not updated at all. Otherwise the helper's return value decides.
            e.Handled = _isLayoutChanging || _hoveringHelper.UpdateGridHighlighting(e.GetPosition(wpfGrid), wpfGrid, controlPanel);
        }

        private void WpfGrid_DragOver(object sender, DragEventArgs e)
        {
            if (sender is not Grid wpfGrid)
            {
                return;
            }

            // Get data context for finding where a preview of a new added control should be shown when dragging over it
            if (wpfGrid.DataContext is not FormControlPanelViewModel controlPanel)
            {
                return;
            }

            // Copy needs both the source's permission and Ctrl as the only modifier. Ctrl+Shift,
            // for example, still gives Move.
            if (e.AllowedEffects.HasFlag(DragDropEffects.Copy) && Keyboard.Modifiers == ModifierKeys.Control)
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.Move;
            }

            // Vertical wrapping follows the Ctrl key during the drag, and the property is only
            // written when its value actually changes.
            if (IsVerticalWrappingToggled == false && Keyboard.Modifiers == ModifierKeys.Control)
            {
                IsVerticalWrappingToggled = true;
            }
            else if (IsVerticalWrappingToggled && Keyboard.Modifiers != ModifierKeys.Control)
            {
                IsVerticalWrappingToggled = false;
            }

            // Same rule as in the mouse-move handler, with highlighting computed in dragging mode.
            e.Handled = _isLayoutChanging || _hoveringHelper.UpdateGridHighlighting(e.GetPosition(wpfGrid), wpfGrid, controlPanel, isDragging: true);
        }

        /// <summary>
        /// Clear previously selected form controls (also hide selection outline).
        /// Select level control (gray outline used for level controlPanel is red when selected).
        /// </summary>
        private void FormMainGridContainer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not Grid wpfGrid)
            {
                return;
            }

            // Focus is taken before any check, so every click on the grid gives it keyboard focus.
            wpfGrid.Focus();

            if (DataContext is not FormDesignerWindowModel designerWindow)
            {
                return;
            }

            // Avoid unselecting when pointer is selected and especially do not clear any preview of adding new controls. PointerTool is a bit special
            bool pointerToolSelected = designerWindow.ToolboxPane
                .Groups.Any(group => group.Items.Any(item => item.IsPointer && item.IsSelected));
            // Continues only if the pointer tool or some other toolbox item is selected. With
            // nothing selected, the click is ignored.
            if (!pointerToolSelected && !designerWindow.ToolboxPane.Groups.Any(group => group.Items.Any(item => item.IsSelected)))
            {
                return;
            }

            // Clicks that bubble up from child elements are ignored. Only a click on the container
            // itself clears the selection.
            if (sender.Equals(FormMainGridContainer) == false)
            {
                return;
            }

            // A Ctrl-click on the empty area keeps the current selection. A plain click clears it
            // and marks the event handled so it goes no further.
            if (pointerToolSelected && Keyboard.Modifiers != ModifierKeys.Control)
            {
                ClearSelection();
                UpdateSelectedElementsForPropertiesPane();
                UpdateFormElementSelection();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Select form layout control (should not have a border).
        /// </summary>
        private void FormMainGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not Grid wpfGrid)
            {
                return;
            }

            wpfGrid.Focus();

            if (DataContext is not FormDesignerWindowModel designerWindow)
            {
                return;
            }

            // Avoid unselecting when pointer is selected and especially do not clear any preview of adding new controls. PointerTool is a bit special
            bool pointerToolSelected = designerWindow.ToolboxPane.Groups.Any(group =>
                group.Items.Any(item => item.IsPointer && item.IsSelected));
            if (pointerToolSelected == false && !designerWindow.ToolboxPane.Groups.Any(group => group.Items.Any(item => item.IsSelected)))
            {
                return;
            }

            // As in the container handler, only clicks directly on FormMainGrid select the layout.
            if (sender.Equals(FormMainGrid) == false)
            {
                return;
            }

            if (pointerToolSelected)
            {
                // Ctrl only toggles the flag, without writing _layout.IsSelected or touching the
                // selected controls. A plain click selects the layout and deselects every control.
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    _isLayoutSelected = !_isLayoutSelected;
                }
                else
                {
                    _isLayoutSelected = true;

                    _layout.IsSelected = _isLayoutSelected;
                    foreach (FormControlViewModel selectedFormControl in _selectedFormControls)
                    {
                        selectedFormControl.IsSelected = false;
                    }

                    _selectedFormControls.Clear();
                }

                UpdateSelectedElementsForPropertiesPane();
                UpdateFormElementSelection();
                e.Handled = true;
            }
        }

        private void WpfGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The drop is cancelled before any early return, so every button release ends a
            // pending drag.
            _dragDropHelper.CancelDrop();

            if (DataContext is not FormDesignerWindowModel designerWindow)
            {
                return;
            }

            // Avoid unselecting when pointer is selected and especially do not clear any preview of adding new controls. PointerTool is a bit special
            bool pointerToolSelected = designerWindow.ToolboxPane
                .Groups.Any(group => group.Items.Any(item => item.IsPointer && item.IsSelected));
            if (pointerToolSelected == false && !designerWindow.ToolboxPane.Groups.Any(group => group.Items.Any(item => item.IsSelected)))
            {
                return;
            }

            if (sender is not Grid wpfGrid)
            {
                return;
            }

            // Get data context for finding where a preview of a new added control should be shown when dragging over it
            if (wpfGrid.DataContext is not FormControlPanelViewModel controlPanel)
            {
                return;
            }

            // The new-control preview survives while the layout is changing, the same rule used in
            // the mouse-leave handler.
            if (_isLayoutChanging == false)
            {
                _hoveringHelper.ClearNewControlPreview();
            }

            if (pointerToolSelected)
            {
                bool somethingHasBeenDeselected = false;
                // The control under the pointer is found by hit-testing the panel at the release
                // position.
                FormControlViewModel selectedControl = GetSelectedControl(e.GetPosition(wpfGrid), wpfGrid, controlPanel);
                FormControlViewModel controlContainer = TryFindTabPage(selectedControl, wpfGrid, controlPanel);
                // A plain click (neither Ctrl nor Shift) on an already selected control shrinks
                // the selection to that control plus its container. Clicks on unselected controls,
                // or with a modifier, change nothing here.
                if (Keyboard.Modifiers != ModifierKeys.Control && Keyboard.Modifiers != ModifierKeys.Shift && _selectedFormControls.Contains(selectedControl))
                {
                    // The deselection flag stays false only when the selection was already this
                    // control alone, or exactly this control and its container. For example, with
                    // A, B and C selected, releasing on A sets it and the properties pane is
                    // refreshed. With only A and its tab page selected, no refresh happens.
                    if (_selectedFormControls.Count != 1 || _selectedFormControls.Single() != selectedControl)
                    {
                        if (controlContainer == null || _selectedFormControls.Count != 2 ||
                            _selectedFormControls.Contains(selectedControl) == false || _selectedFormControls.Contains(controlContainer) == false)
                        {
                            somethingHasBeenDeselected = true;
                        }
                    }

                    ClearSelection();
                    _selectedFormControls.Add(selectedControl);
                    selectedControl.IsSelected = true;

                    if (controlContainer != null)
                    {
                        _selectedFormControls.Add(controlContainer);
                        controlContainer.IsSelected = true;
                    }
                }

                if (somethingHasBeenDeselected)
                {
                    UpdateSelectedElementsForPropertiesPane();
                    UpdateFormElementSelection();
                }

                // With the pointer tool active, the release is marked handled even when the
                // selection did not change.
                e.Handled = true;
            }
        }
    }
}
