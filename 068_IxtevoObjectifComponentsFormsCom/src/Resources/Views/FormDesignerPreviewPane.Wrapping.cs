/*
 * Wraps a multi-selection in the form designer: when each selected control sits in its own panel
 * and those panels are adjacent children of one common panel, the selected controls are gathered
 * into the first of those panels, behind its own selected control. Controls in front of and behind
 * the selection in each panel either travel along with an anchor or are split off into new grids
 * made by DesignerLayoutBuilder. View-model panels and their WPF Grid children are changed
 * together through ReassignControls and AddNewControl. Only a fully completed wrap rebuilds the
 * layout, marks the model dirty and records an undo step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
    public partial class FormDesignerPreviewPane
    {
        #region Methods

        /// <summary>
        /// Needs the designer window model as DataContext and at least two entries in
        /// _selectedFormControls. Every check up to the adjacency decision returns without changing
        /// anything. A failed reassignment further down also returns, but moves already made stay
        /// in place without a rebuild or undo entry.
        /// </summary>
        private void WrapSelectedControls()
        {
            if (DataContext is not FormDesignerWindowModel dataContext)
            {
                return;
            }

            // Fewer than two selected controls leave nothing to gather, so the call does nothing.
            if (_selectedFormControls.Count < 2)
            {
                return;
            }

            var firstSelectedControl = _selectedFormControls.First();
            // The parent lookup returns a nullable pair whose DesignerControl and WpfControl are
            // read below; a null result ends the wrap.
            var firstSelectedControlParent = TryFindParent(firstSelectedControl);
            if (firstSelectedControlParent == null)
            {
                return;
            }

            // The first control's container must be a panel, because positions are read from its
            // Controls list.
            if (firstSelectedControlParent.Value.DesignerControl is not FormControlPanelViewModel formControlPanelViewModel)
            {
                return;
            }

            // This position is replaced further down once the target panel is known.
            var indexOfFirstSelectedControl = formControlPanelViewModel.Controls.IndexOf(firstSelectedControl);

            // Tri-state: null means not yet decided, false means the selection cannot be wrapped,
            // and true means every selected control lies in its own panel and those panels are
            // consecutive in one grandparent.
            bool? areSelectedControlsInSameOrientation = null;

            var formControlPanelViewModelGrandParent = TryFindParent(formControlPanelViewModel);
            FormControlPanelViewModel? formControlPanelViewModelGrandParentVM = null;
            // Without a grandparent there are no sibling panels to gather from, so the wrap is
            // refused at the check below.
            if (formControlPanelViewModelGrandParent == null)
            {
                areSelectedControlsInSameOrientation = false;
            }
            else
            {
                // A grandparent that is not a panel also ends the wrap, so
                // formControlPanelViewModelGrandParentVM is non-null whenever the decision is
                // still open.
                formControlPanelViewModelGrandParentVM = formControlPanelViewModelGrandParent.Value.DesignerControl as FormControlPanelViewModel;
                if (formControlPanelViewModelGrandParentVM == null)
                {
                    return;
                }
            }

            // Parents are collected in the same order as _selectedFormControls, so entry k is the
            // panel holding the k-th selected control; later lookups by index rely on this
            // pairing.
            List<FormControlPanelViewModel> formControlPanelViewModelParents = new List<FormControlPanelViewModel>() { formControlPanelViewModel };
            List<int>? indexesOfAllSelectedControls = null;
            if (areSelectedControlsInSameOrientation == null)
            {
                // Collects each selected control's panel position inside the grandparent, starting
                // with the first control's panel.
                indexesOfAllSelectedControls = new List<int>() { formControlPanelViewModelGrandParentVM!.Controls.IndexOf(formControlPanelViewModel) };
                for (int i = 1; i < _selectedFormControls.Count; i++)
                {
                    var fcParent = TryFindParent(_selectedFormControls[i]);
                    if (fcParent == null)
                    {
                        return;
                    }

                    formControlPanelViewModelParents.Add(fcParent!.Value.DesignerControl as FormControlPanelViewModel);
                    // A selected control whose panel is not a direct child of the grandparent
                    // yields -1 here.
                    indexesOfAllSelectedControls.Add(formControlPanelViewModelGrandParentVM!.Controls.IndexOf(fcParent!.Value.DesignerControl));
                }

                // Sorting lets the adjacency test compare neighbours. Positions [3, 1, 2] become
                // [1, 2, 3] with steps of 1 and pass, [1, 3] fails on its step of 2, and two
                // selected controls in one panel give [2, 2], a step of 0, which fails too.
                indexesOfAllSelectedControls.Sort();
                // A -1 means some selected control is not inside a sibling panel of the
                // grandparent.
                if (indexesOfAllSelectedControls.Any(index => index == -1))
                {
                    areSelectedControlsInSameOrientation = false;
                }
                else
                {
                    for (int i = 1; i < indexesOfAllSelectedControls.Count; i++)
                    {
                        if (indexesOfAllSelectedControls[i] - indexesOfAllSelectedControls[i - 1] != 1)
                        {
                            areSelectedControlsInSameOrientation = false;
                            break;
                        }
                    }

                    // No gap was found, so the panels form one unbroken run.
                    if (areSelectedControlsInSameOrientation == null)
                    {
                        areSelectedControlsInSameOrientation = true;
                    }
                }
            }

            // Covers both the missing grandparent and a failed adjacency test.
            if (areSelectedControlsInSameOrientation == false)
            {
                return;
            }

            // Set the designer and WPF parent to the first control from the highest parent.
            formControlPanelViewModel = (FormControlPanelViewModel)formControlPanelViewModelGrandParentVM.Controls[indexesOfAllSelectedControls!.First()];
            // The sibling panel with the lowest position in the grandparent is now the target of
            // the wrap. The ! on indexesOfAllSelectedControls holds because reaching this point
            // means the list was filled above.
            var parentPanelForControls = formControlPanelViewModel;
            var parentWpfGrid = (Grid)formControlPanelViewModelGrandParent!.Value.WpfControl;
            // The grid from this lookup becomes highestParentWpfGrid, used whenever new content is
            // placed into the target panel below.
            var highestParent = TryFindDesignerAndWpfElements(parentPanelForControls, parentWpfGrid, formControlPanelViewModelGrandParentVM);

            var highestParentWpfGrid = (Grid)highestParent!.Value.WpfControl;

            // After the adjacency test the target holds exactly one selected control, the anchor.
            // Its position replaces the one taken at the start.
            var firstControlInParent = formControlPanelViewModel.Controls.First(control => _selectedFormControls.Contains(control));
            indexOfFirstSelectedControl = formControlPanelViewModel.Controls.IndexOf(firstControlInParent);

            // Moving the anchor to the front of the selection keeps both lists paired, and
            // ReassignControls later receives the selection from entry 1 on with this control as
            // anchor.
            _selectedFormControls.Remove(firstControlInParent);
            _selectedFormControls.Insert(0, firstControlInParent);

            // The same move for the parent list, so entry 0 of both lists refers to the target
            // panel and its anchor.
            formControlPanelViewModelParents.Remove(formControlPanelViewModel);
            formControlPanelViewModelParents.Insert(0, formControlPanelViewModel);

            // FormElements to reassign:
            // - FormElements in front of the selected elements in their parent panels:
            List<FormControlViewModel> controlsToReassignToSiblingsOfParents = new List<FormControlViewModel>();
            // - FormElements behind the selected elements in their parent panels:
            List<FormControlViewModel> controlsToReassignToSiblingsOfParentsBehindSelectedElements = new List<FormControlViewModel>();

            // First, check whether all selected elements are the first ones in their panels after the first control in their parent.
            bool isInFirstHalfOfParentPanel = false;
            bool isInSecondHalfOfParentPanel = false;
            // A selected control that is not first in the target has controls in front of it.
            // Example: target [X, A, Y] with A at 1, and a sibling panel [Z, B, W]. Both selected
            // controls sit at index 1, so X and Z are collected to travel with the selection.
            if (indexOfFirstSelectedControl > 0)
            {
                isInFirstHalfOfParentPanel = true;

// Here, we need to check whether all previously selected elements are the first ones in their panels after the first control in their parent.
                var allSelectedElementsAreFirst = true;
                foreach (var parent in formControlPanelViewModelParents)
                {
                    // Every panel is checked, not just the target. One selected control at any
                    // other index leaves the list empty and sends the code into the splitting
                    // branch below.
                    if (parent.Controls.IndexOf(_selectedFormControls[formControlPanelViewModelParents.IndexOf(parent)]) != 1)
                    {
                        allSelectedElementsAreFirst = false;
                    }
                }

                if (allSelectedElementsAreFirst == true)
                {
                    // Selected controls are left out, so the list can be shorter than the number
                    // of panels.
                    controlsToReassignToSiblingsOfParents.AddRange(formControlPanelViewModelParents
                                                                 .Select(parent => parent.Controls[0])
                                                                 .Where(control => !_selectedFormControls.Contains(control)));
                }
            }

            // The same test for the tail. In the example each panel has three controls and each
            // selected control sits at count - 2 = 1, so Y and W are collected.
            if (indexOfFirstSelectedControl < formControlPanelViewModelParents[0].Controls.Count - 1)
            {
                isInSecondHalfOfParentPanel = true;

// Here, we need to check whether all previously selected elements are the last ones in their panels before the last control in their parent.
                var allSelectedElementsAreLast = true;
                foreach (var parent in formControlPanelViewModelParents)
                {
                    if (parent.Controls.IndexOf(_selectedFormControls[formControlPanelViewModelParents.IndexOf(parent)]) != parent.Controls.Count - 2)
                    {
                        allSelectedElementsAreLast = false;
                    }
                }

                if (allSelectedElementsAreLast == true)
                {
                    // Takes each panel's last control, again leaving out selected ones.
                    controlsToReassignToSiblingsOfParentsBehindSelectedElements.AddRange(formControlPanelViewModelParents
                                                                                      .Select(parent => parent.Controls[parent.Controls.Count - 1])
                                                                                      .Where(control => !_selectedFormControls.Contains(control)));
                }
            }

            if (isInFirstHalfOfParentPanel == true)
            {
                if (controlsToReassignToSiblingsOfParents.Any())
                {
                    #region Reassign the controls to where the parents already are:
                    // When every panel has one leading control, the first of them (X in the
                    // example) becomes the anchor. The rest are placed after it in the target,
                    // using the orientation opposite to the target's, the same rule used for the
                    // selected controls further down.
                    if (!ReassignControls(controlsToReassignToSiblingsOfParents.GetRange(1, controlsToReassignToSiblingsOfParents.Count - 1),
                                         formControlPanelViewModel,
                                         highestParentWpfGrid,
                                         formControlPanelViewModel.Orientation == OrientationKind.Vertical ? OrientationKind.Horizontal : OrientationKind.Vertical,
                                         controlsToReassignToSiblingsOfParents.First()))
                    {
                        return;
                    }

                    #endregion
                }
                else
                {
                    #region Reassign the controls to the left of the parents before the selected elements:
                    // Create a new sibling parent panel for the left controls next to the second selected control:
                    var leftHandSideParent = DesignerLayoutBuilder.CreateGrid(formControlPanelViewModel.Orientation);

                    // Everything in front of the anchor moves into the new grid; with the anchor
                    // at index 2 that is the controls at positions 0 and 1.
                    var controlsToReassignToNewPanelBeforeSelectedElements = formControlPanelViewModel.Controls.ToList().GetRange(0, indexOfFirstSelectedControl);

                    if (!ReassignControls(controlsToReassignToNewPanelBeforeSelectedElements, (FormControlPanelViewModel)leftHandSideParent.DesignerControl, ((FormControlPanelViewModel)leftHandSideParent.DesignerControl).Orientation, (Grid)leftHandSideParent.WpfControl))
                    {
                        return;
                    }

                    #endregion

                    #region Create a new parent panel and add the first selected control and the left hand side panel to it
                    // Create a new parent panel for the selected controls next to the left hand side panel:
                    var splitPanelParent = DesignerLayoutBuilder.CreateGrid(formControlPanelViewModel.Orientation == OrientationKind.Vertical ? OrientationKind.Horizontal : OrientationKind.Vertical);

                    // The split grid is placed against the target's first control, with
                    // SelectionKind.Right for a vertical target and Bottom otherwise.
                    AddNewControl(formControlPanelViewModel,
                                  highestParentWpfGrid,
                                  formControlPanelViewModel.Controls.First(),
                                  formControlPanelViewModel,
                                  formControlPanelViewModel.Orientation == OrientationKind.Vertical ? DesignerHoveringHelper.SelectionKind.Right : DesignerHoveringHelper.SelectionKind.Bottom,
                                  splitPanelParent);

                    // The left grid goes into the split grid with no reference control.
                    AddNewControl((FormControlPanelViewModel)splitPanelParent.DesignerControl,
                                  (Grid)splitPanelParent.WpfControl,
                                  null,
                                  (FormControlPanelViewModel)splitPanelParent.DesignerControl,
                                  DesignerHoveringHelper.SelectionKind.None,
                                  leftHandSideParent);

                    #endregion

                    #region Reassign the selected elements with the parent panels of which they were the first controls having a parent
                    var controlsForPanelsToBeMoved = new List<FormControlViewModel>();
                    controlsForPanelsToBeMoved.AddRange(formControlPanelViewModelParents.GetRange(1, formControlPanelViewModelParents.Count - 1));
                    foreach (var parentControl in controlsForPanelsToBeMoved.Cast<FormControlPanelViewModel>())
                    {
                        // The list pairing gives each sibling panel's own selected control.
                        // Everything in front of it goes into a fresh grid, which is then added to
                        // the same split grid.
                        var indexOfSelectedControl = parentControl.Controls.IndexOf(_selectedFormControls[formControlPanelViewModelParents.IndexOf(parentControl)]);


                        var controlsToReassignToLeftPanelStayingBehindSelectedElements = parentControl.Controls.ToList().GetRange(0, indexOfSelectedControl);


                        // The variable is reused so each sibling panel gets its own new grid,
                        // oriented like that panel.
                        leftHandSideParent = DesignerLayoutBuilder.CreateGrid(parentControl.Orientation);
                        if (!ReassignControls(
                                controlsToReassignToLeftPanelStayingBehindSelectedElements,
                                (FormControlPanelViewModel)leftHandSideParent.DesignerControl,
                                ((FormControlPanelViewModel)leftHandSideParent.DesignerControl).Orientation,
                                (Grid)leftHandSideParent.WpfControl))
                        {
                            return;
                        }

                        AddNewControl((FormControlPanelViewModel)splitPanelParent.DesignerControl,
                                      (Grid)splitPanelParent.WpfControl,
                                      null,
                                      (FormControlPanelViewModel)splitPanelParent.DesignerControl,
                                      DesignerHoveringHelper.SelectionKind.None,
                                      leftHandSideParent);
                    }

                    // The leading controls have left the target, so the position is reset to 1,
                    // which the tail branch below uses as the start of its range.
                    indexOfFirstSelectedControl = 1;
                    #endregion
                }
            }

            // The other selected controls are moved from their own panels into the target, placed
            // one after another behind the anchor firstControlInParent with the orientation
            // opposite to the target's.
            if (!ReassignControls(_selectedFormControls.GetRange(1, _selectedFormControls.Count - 1), formControlPanelViewModel, highestParentWpfGrid, formControlPanelViewModel.Orientation == OrientationKind.Vertical ? OrientationKind.Horizontal : OrientationKind.Vertical, firstControlInParent))
            {
                return;
            }

            if (isInSecondHalfOfParentPanel == true)
            {
                if (controlsToReassignToSiblingsOfParentsBehindSelectedElements.Any())
                {
                    // Works like the leading case: in the example Y becomes the anchor and W is
                    // placed after it.
                    if (!ReassignControls(controlsToReassignToSiblingsOfParentsBehindSelectedElements.GetRange(1, controlsToReassignToSiblingsOfParentsBehindSelectedElements.Count - 1),
                                         formControlPanelViewModel,
                                         highestParentWpfGrid,
                                         formControlPanelViewModel.Orientation == OrientationKind.Vertical ? OrientationKind.Horizontal : OrientationKind.Vertical,
                                         controlsToReassignToSiblingsOfParentsBehindSelectedElements.First()))
                    {
                        return;
                    }
                }
                else
                {
                    #region Reassign the controls to the right of the parents behind the selected elements:
                    // Create a new sibling parent panel for the right controls behind the selected controls:
                    var rightHandSideParent = DesignerLayoutBuilder.CreateGrid(formControlPanelViewModel.Orientation);

                    // Takes everything after the anchor's position. With 5 controls and position 1
                    // this is GetRange(2, 3), the controls at 2, 3 and 4.
                    var controlsToReassignToNewPanelBehindSelectedElements = formControlPanelViewModel.Controls.ToList().GetRange(indexOfFirstSelectedControl + 1, formControlPanelViewModel.Controls.Count - indexOfFirstSelectedControl - 1);
                    if (!ReassignControls(controlsToReassignToNewPanelBehindSelectedElements, (FormControlPanelViewModel)rightHandSideParent.DesignerControl, ((FormControlPanelViewModel)rightHandSideParent.DesignerControl).Orientation, (Grid)rightHandSideParent.WpfControl))
                    {
                        return;
                    }

                    #endregion

                    #region Create a new parent panel and add the first selected control and the right hand side panel to it
                    // Create a new parent panel for the selected controls next to the right hand side panel:
                    var splitPanelParent = DesignerLayoutBuilder.CreateGrid(formControlPanelViewModel.Orientation == OrientationKind.Vertical ? OrientationKind.Horizontal : OrientationKind.Vertical);

                    // Unlike the left split, this split grid is added to the target with no
                    // reference control and SelectionKind.None.
                    AddNewControl(formControlPanelViewModel,
                                  highestParentWpfGrid,
                                  null,
                                  formControlPanelViewModel,
                                  DesignerHoveringHelper.SelectionKind.None,
                                  splitPanelParent);

                    AddNewControl((FormControlPanelViewModel)splitPanelParent.DesignerControl,
                                  (Grid)splitPanelParent.WpfControl,
                                  null,
                                  (FormControlPanelViewModel)splitPanelParent.DesignerControl,
                                  DesignerHoveringHelper.SelectionKind.None,
                                  rightHandSideParent);

                    #endregion

                    #region Reassign the parent panels of the other selected elements to the new parent panel
                    var controlsForPanelsToBeMoved = new List<FormControlViewModel>();
                    controlsForPanelsToBeMoved.AddRange(formControlPanelViewModelParents.GetRange(1, formControlPanelViewModelParents.Count - 1));
                    // The former panels of the other selected controls, every parent-list entry
                    // from 1 on, are moved as whole controls into the split grid.
                    if (!ReassignControls(controlsForPanelsToBeMoved,
                                         (FormControlPanelViewModel)splitPanelParent.DesignerControl,
                                         ((FormControlPanelViewModel)splitPanelParent.DesignerControl).Orientation,
                                         (Grid)splitPanelParent.WpfControl))
                    {
                        return;
                    }
                    #endregion
                }
            }

            // Reached only when every step succeeded. The layout is rebuilt, the WPF designer
            // refreshed and the property pane and selection updated before the model is marked
            // dirty. The undo snapshot is stored last, after all changes.
            RebuildLayout();

            ForceUpdateWpfDesigner();

            UpdateSelectedElementsForPropertiesPane();

            UpdateFormElementSelection();

            dataContext.IsDirty = true;
            // IsEmpty follows the layout as rebuilt above.
            IsEmpty = _layout.IsEmpty;

            _undoHelper.Add(DataContext as FormDesignerWindowModel);
        }

        /// <summary>
        /// Reassigns the passed controls one after another to <paramref name="parentPanelForControls"/>.
        /// </summary>
        /// <param name="parentWpfGrid">The WPF grid belonging to <paramref name="parentPanelForControls"/>.</param>
        private bool ReassignControls(IList<FormControlViewModel> controlsToReassign, FormControlPanelViewModel parentPanelForControls, OrientationKind newOrientation, Grid parentWpfGrid)
        {
            // Orientation and grid swap places between the overloads. The null anchor makes the
            // first control go in without a reference control.
            return ReassignControls(controlsToReassign, parentPanelForControls, parentWpfGrid, newOrientation, null);
        }

        /// <summary>
        /// Reassigns controls to be placed one after another behind the <paramref name="existingControlInContext"/> control of the <paramref name="parentWpfGrid"/>.
        /// </summary>
        private bool ReassignControls(IList<FormControlViewModel> controlsToReassign, FormControlPanelViewModel parentPanelForControls, Grid parentWpfGrid, OrientationKind newOrientation, FormControlViewModel? existingControlInContext)
        {
            // All three arguments are checked before any control is touched, so a null argument
            // throws without changing the layout.
            if (controlsToReassign == null)
            {
                throw new ArgumentNullException(nameof(controlsToReassign));
            }
            if (parentPanelForControls == null)
            {
                throw new ArgumentNullException(nameof(parentPanelForControls));
            }

            if (parentWpfGrid == null)
            {
                throw new ArgumentNullException(nameof(parentWpfGrid));
            }

            // Each control's designer/WPF pair and current parent are looked up fresh on every
            // pass. A missing piece, a parent that is not a panel, or a parent grid that is not a
            // Grid returns false. Controls moved in earlier passes stay where they were put.
            for (int i = 0; i < controlsToReassign.Count(); i++)
            {
                var controlToReassign = controlsToReassign[i];
                var designerAndWpfElements = TryFindDesignerAndWpfElements(controlToReassign);
                var parent = TryFindParent(controlToReassign);
                if (designerAndWpfElements == null || parent == null)
                {
                    return false;
                }

                if (parent.Value.DesignerControl is not FormControlPanelViewModel parentPanel)
                {
                    return false;
                }

                // A control already in the target panel is left in place and not re-added.
                if (!ReferenceEquals(parentPanel, parentPanelForControls))
                {
                    var previousParentWpfGrid = parent.Value.WpfControl as Grid;
                    if (previousParentWpfGrid == null)
                    {
                        return false;
                    }

                    // WPF allows an element only one parent panel, so the element leaves the old
                    // grid before AddNewControl adds it to the new one.
                    parentPanel.RemoveItemFromControls(designerAndWpfElements.Value.DesignerControl);
                    previousParentWpfGrid.Children.Remove(designerAndWpfElements.Value.WpfControl);

                    // With no anchor, the first control goes in with no reference and
                    // SelectionKind.None. Every later control is placed against the control before
                    // it in the list, and the first control is placed against the anchor when
                    // there is one. Both use Top for a Horizontal newOrientation and Left
                    // otherwise.
                    if (i == 0 && existingControlInContext == null)
                    {
                        AddNewControl(parentPanelForControls,
                                      parentWpfGrid,
                                      null,
                                      parentPanelForControls,
                                      DesignerHoveringHelper.SelectionKind.None,
                                      designerAndWpfElements);
                    }
                    else
                    {
                        AddNewControl(parentPanelForControls,
                                      parentWpfGrid,
                                      i == 0 ? existingControlInContext : controlsToReassign[i - 1],
                                      parentPanelForControls,
                                      newOrientation == OrientationKind.Horizontal ? DesignerHoveringHelper.SelectionKind.Top : DesignerHoveringHelper.SelectionKind.Left,
                                      designerAndWpfElements);
                    }

                    // After the first control is placed against the anchor, its actual container
                    // is read back. The remaining controls then go into that panel and grid
                    // instead of the ones passed in. This runs only when the first control was
                    // moved, not when it already sat in the target.
                    if (i == 0 && existingControlInContext != null)
                    {
                        var firstParent = TryFindParent(controlsToReassign[0]);
                        parentPanelForControls = firstParent.Value.DesignerControl as FormControlPanelViewModel;
                        parentWpfGrid = firstParent.Value.WpfControl as Grid;
                    }
                }
            }

            // True means every control was either moved or already in the target.
            return true;
        }

        internal void UpdateFormElementSelection()
        {
            // Forwards to the overload with a fixed value of 0.8.
            UpdateFormElementSelection(0.8);
        }

        #endregion
    }
}
