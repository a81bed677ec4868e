/*
 * Keeps the designer's view-model tree and the WPF tree that draws it in step while the user
 * selects, deletes and rearranges form controls. Selection state lives in _selectedFormControls
 * and _isLayoutSelected, with _layout as the root panel, so the selection methods need _layout to
 * be set. Keyboard input comes in through WpfGrid_KeyDown and WpfGrid_KeyUp and is sent on to the
 * button handlers, save or zoom. RebuildLayout walks the panels bottom-up, drops panels left empty
 * and merges redundant nested panels into their parent before the grid layouts are recalculated.
 * Both trees are searched by matching each WPF element's DataContext to its view model.
 */
using Infragistics.Controls.Primitives;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Controls;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
    public partial class FormDesignerPreviewPane 
    {
        /// <summary>
        /// Makes result the only selected control, with secondaryControl as an optional second list
        /// entry, and returns whether the selection really changed. The result is false only when
        /// the list already holds exactly [result], or holds exactly the two controls result and
        /// secondaryControl. For example, with [A] selected, calling it with (A, null) returns
        /// false, and calling it with (B, null) returns true.
        /// </summary>
        private bool SelectSingleControl(FormControlViewModel result, FormControlViewModel secondaryControl)
        {
            bool hasClearedAnything = false;
            if (_selectedFormControls.Count != 1 || _selectedFormControls.Single() != result)
            {
                if (secondaryControl == null || _selectedFormControls.Count != 2 || !_selectedFormControls.Contains(result) || !_selectedFormControls.Contains(secondaryControl))
                {
                    hasClearedAnything = true;
                }
            }
            // The list is rebuilt every time, even when nothing changed, so IsSelected flags from
            // any earlier selection are reset.
            ClearSelection();
            _selectedFormControls.Add(result);
            result.IsSelected = true;
            if (secondaryControl != null)
            {
                // The secondary control joins the list but has IsSelected set to false, so only
                // result is shown as selected.
                _selectedFormControls.Add(secondaryControl);
                secondaryControl.IsSelected = false;
            }
            return hasClearedAnything;
        }

        /// <summary>
        /// Returns the view model of the tab page currently showing in result, when result is a tab
        /// control whose WPF TabControl can be found in wpfGrid. In every other case it returns
        /// null, including when no TabItem is selected.
        /// </summary>
        private FormControlTabPageViewModel TryFindTabPage(FormControlViewModel result, Grid wpfGrid, FormControlPanelViewModel designerPanel)
        {
            if (wpfGrid == null)
            {
                return (null);
            }
            FormControlTabControlViewModel tabControl = result as FormControlTabControlViewModel;
            if (tabControl != null)
            {
                DesignerAndWpfControlPair? pairResult = TryFindDesignerAndWpfElements(tabControl, wpfGrid, designerPanel);
                if (pairResult != null)
                {
                    TabControl wpftabControl = pairResult.Value.WpfControl as TabControl;
                    if (wpftabControl != null)
                    {
                        TabItem tabPage = wpftabControl.SelectedItem as TabItem;
                        if (tabPage != null)
                        {
                            return (tabPage.DataContext as FormControlTabPageViewModel);
                        }
                    }
                }
            }
            return null;
        }

        private void WpfGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts are ignored unless the pane is bound to a FormDesignerWindowModel.
            if (!(DataContext is FormDesignerWindowModel windowModel))
            {
                return;
            }

            // Holding either Ctrl key turns on vertical wrapping until WpfGrid_KeyUp sees the key
            // released. This happens whatever other key handling follows.
            if ((e.Key == Key.LeftCtrl) || (e.Key == Key.RightCtrl))
            {
                IsVerticalWrappingToggled = true;
            }

            // Delete works with any modifiers held, but the other shortcuts need Ctrl alone:
            // Ctrl+Shift+Z, for example, does not match Control and does nothing here.
            if (e.Key == Key.Delete)
            {
                DeleteButton_Click(sender, e);
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (e.Key == Key.A)
                {
                    SelectAllButton_Click(sender, e);
                }
                else if (e.Key == Key.Z)
                {
                    UndoButton_Click(sender, e);
                }
                else if (e.Key == Key.Y)
                {
                    RedoButton_Click(sender, e);
                }
                else if (e.Key == Key.S)
                {
                    // The save command uses the view model of the enclosing
                    // FormDesignerContentPane, not this pane's DataContext. If no such parent
                    // exists, the key is left unhandled.
                    FormDesignerContentPane formDesignerContentPane = UiHelper.TryFindParent<FormDesignerContentPane>(this);
                    if (formDesignerContentPane != null)
                    {
                        FormDesignerWindowModel viewModel = formDesignerContentPane.DataContext as FormDesignerWindowModel;
                        FormDesignerWindowSaveCommand command = new FormDesignerWindowSaveCommand();
                        if (viewModel != null && command.CanExecute(viewModel))
                        {
                            // Save() pushes the pane's state first, and then the command runs. The
                            // finally block clears IsWorking even if either step throws.
                            try
                            {
                                viewModel.IsWorking = true;
                                Save();
                                command.BeginExecute(viewModel, null);
                            }
                            finally
                            {
                                viewModel.IsWorking = false;
                            }
                        }
                        // The key is marked handled whenever the content pane exists, even if the
                        // command could not run, so Ctrl+S does not travel further.
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.G)
                {
                    GroupButton_Click(sender, e);
                }
                else if ((e.Key == Key.D0 || e.Key == Key.NumPad0 ||
                         e.Key == Key.OemPlus || e.Key == Key.Add ||
                         e.Key == Key.OemMinus || e.Key == Key.Subtract))
                {
                    // With no zoom control the method returns here, and TunneledKeyDownHandled is
                    // not set for this key.
                    if (ZoomControl == null)
                    {
                        return;
                    }
                    if (e.Key == Key.D0 || e.Key == Key.NumPad0)
                    {
                        ZoomControl.ResetZoom();
                    }
                    else if (e.Key == Key.OemPlus || e.Key == Key.Add)
                    {
                        // Each press changes the zoom by 0.05, so three Ctrl+Plus presses add 0.15
                        // and Ctrl+0 goes back to the default.
                        ZoomControl.ChangeZoom(0.05);
                    }
                    else if (e.Key == Key.OemMinus || e.Key == Key.Subtract)
                    {
                        ZoomControl.ChangeZoom(-0.05);
                    }

                    e.Handled = true;
                }
            }

            // This is set for every key that gets this far, whether or not a shortcut matched.
            TunneledKeyDownHandled = true;
        }

        private void WpfGrid_KeyUp(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.LeftCtrl) || (e.Key == Key.RightCtrl))
            {
                IsVerticalWrappingToggled = false;
            }

            TunneledKeyUpHandled = true;
        }

        /// <summary>
        /// Removes one element from both trees. Its parent may be a tab control (the element is a
        /// tab page) or a panel grid (the element is content). _isLayoutChanging stays true for the
        /// whole removal, and the finally block resets it on every exit, including the early
        /// returns.
        /// </summary>
        private void RemoveFormElement(FormControlViewModel designerElement)
        {
            try
            {

                if (!(DataContext is FormDesignerWindowModel formDesignerWindowModel))
                {
                    return;
                }
                _isLayoutChanging = true;
                // If either the element or its parent cannot be found, the method returns without
                // changes and IsDirty stays untouched.
                DesignerAndWpfControlPair? pair_wpfElementAndDesignerElement = TryFindDesignerAndWpfElements(designerElement);
                if (pair_wpfElementAndDesignerElement == null)
                {
                    return;
                }

                DesignerAndWpfControlPair? pair_wpfParentElementAndParentDesignerElement = TryFindParent(designerElement);
                if (pair_wpfParentElementAndParentDesignerElement == null)
                {
                    return;
                }

                var pair_designerTabControlAndWpfTabControl = new DesignerAndWpfControlPair(
                                                                    pair_wpfParentElementAndParentDesignerElement.Value.
                                                                         DesignerControl as FormControlTabControlViewModel,
                                                                    pair_wpfParentElementAndParentDesignerElement.Value.
                                                                         WpfControl as TabControl);
                // The parent is a tab control: the page is removed from the view model by index
                // and from the WPF Items, and the first remaining tab is shown.
                if (pair_designerTabControlAndWpfTabControl.DesignerControl != null && pair_designerTabControlAndWpfTabControl.WpfControl != null)
                {
                    int indexOf_formElement_In_tabPages = ((FormControlTabControlViewModel)pair_designerTabControlAndWpfTabControl.DesignerControl).
                                                        FindIndexTabPage(
                                                        item => item == designerElement);
                    ((FormControlTabControlViewModel)pair_designerTabControlAndWpfTabControl.DesignerControl).RemoveAtTabPages(indexOf_formElement_In_tabPages);

                    ((TabControl)pair_designerTabControlAndWpfTabControl.WpfControl).Items.Remove(
                        pair_wpfElementAndDesignerElement.Value.WpfControl);
                    
                    ((TabControl)pair_designerTabControlAndWpfTabControl.WpfControl).SelectedIndex=0;
                }

                DesignerAndWpfControlPair pair_designerPanelAndWpfGrid =
                    new DesignerAndWpfControlPair(
                        pair_wpfParentElementAndParentDesignerElement.Value.DesignerControl as
                            FormControlPanelViewModel,
                        pair_wpfParentElementAndParentDesignerElement.Value.WpfControl as Grid);

                // The parent is a panel: the element is removed from its content list and from the
                // Grid's Children.
                if (pair_designerPanelAndWpfGrid.DesignerControl != null && pair_designerPanelAndWpfGrid.WpfControl != null)
                {
                    int indexOf_formElement_In_content = ((FormControlPanelViewModel)pair_designerPanelAndWpfGrid.DesignerControl).FindIndexContent(
                                                        formElement => formElement == designerElement);
                    ((FormControlPanelViewModel)pair_designerPanelAndWpfGrid.DesignerControl).RemoveAtContent(indexOf_formElement_In_content);

                    ((Grid)pair_designerPanelAndWpfGrid.WpfControl).Children.Remove(
                        pair_wpfElementAndDesignerElement.Value.WpfControl);
                }

                // The form is marked dirty only when the method reaches this point.
                formDesignerWindowModel.IsDirty = true;
            }
            finally
            {
                _isLayoutChanging = false;
            }
        }

        /// <summary>
        /// Does nothing until a layout exists. Otherwise the root Grid must be the content of
        /// FormMainContentControl.
        /// </summary>
        private void RebuildLayout()
        {
            if (_layout == null)
            {
                return;
            }

            Grid grid = (Grid)FormMainContentControl.Content;
            FormControlPanelViewModel designerPanel = _layout;

            // First of all, the Grid is rebuilt
            RebuildPanel(grid, designerPanel);

            //Then all of the Controls are laid out
            LayoutBuilder.UpdateAllControlLayouts(grid, designerPanel);
            // Grid handlers are added after the layout update, on the same root grid.
            AddGridHandlers(grid);
        }

        /// <summary>
        /// Recursively restructures one panel and every container below it. It matches each child
        /// view model to its WPF element by DataContext, and First throws if a view model has no
        /// element. Child panels are rebuilt before the parent decides whether to drop or unwrap
        /// them, so the tree is simplified from the bottom up.
        /// </summary>
        private void RebuildPanel(Grid wpfGrid, FormControlPanelViewModel designerPanel)
        {
             // The loop runs over a ToList snapshot because the steps below remove and insert
             // entries in designerPanel.Controls while it is running.
             designerPanel.Controls.ToList().ForEach(control =>
            {
                FormControlTabControlViewModel controlAsTabControl = control as FormControlTabControlViewModel;
                if (controlAsTabControl != null)
                {
                    TabControl tabControl = (TabControl)wpfGrid.Children.Cast<FrameworkElement>().
                        First(child => child != null && child.DataContext == controlAsTabControl);

                    // A tab page's grid is the Content of the TabItem whose DataContext is the
                    // page, and each page is rebuilt as its own panel.
                    foreach (FormControlTabPageViewModel tabPage in controlAsTabControl.TabPages)
                    {
                        Grid wpfTabPageGrid =
                            (Grid)
                            ((TabItem)
                             tabControl.Items.Cast<FrameworkElement>().
                                        First(child => child != null && child.DataContext == tabPage)).Content;
                        RebuildPanel(wpfTabPageGrid, tabPage);
                    }
                }
                else
                {
                    // Group boxes are tested before plain panels: a group box is also a panel view
                    // model, and it must be rebuilt inside but never removed or unwrapped.
                    FormControlGroupBoxViewModel controlAsGroupBox = control as FormControlGroupBoxViewModel;
                    if (controlAsGroupBox != null)
                    {
                        GroupBox groupBox = (GroupBox)
                                            wpfGrid.Children.Cast<FrameworkElement>().
                                             First(child => child != null && child.DataContext == controlAsGroupBox);

                        RebuildPanel((Grid)groupBox.Content, controlAsGroupBox);
                    }
                    else
                    {
                        FormControlPanelViewModel controlAsPanel = control as FormControlPanelViewModel;
                        if (controlAsPanel != null)
                        {
                            Grid panelGrid =
                                (Grid)
                                wpfGrid.Children.Cast<FrameworkElement>().
                                 First(child => child != null && child.DataContext == controlAsPanel);

                            RebuildPanel(panelGrid, controlAsPanel);
                            // A panel left empty after its own rebuild is dropped from both the
                            // view model and the grid. The unwrap loop below is skipped for it.
                            if (controlAsPanel.Controls.Count == 0)
                            {
                                designerPanel.RemoveAtContent(designerPanel.FindIndexContent(formElement => formElement == controlAsPanel));
                                wpfGrid.Children.Remove(panelGrid);
                                // The return only ends this lambda call, so ForEach goes on with
                                // the next control in the snapshot.
                                return;
                            }
                            // A child panel is merged into its parent when it holds a single
                            // control or has the same orientation as the parent. For example, a
                            // vertical child [X, Y] inside a vertical parent becomes X and Y
                            // placed directly in the parent. When the merged content is itself a
                            // single plain panel, the loop checks that panel next.
                            while (controlAsPanel.Controls.Count == 1 || designerPanel.Orientation == controlAsPanel.Orientation)
                            {
                                PanelAndWpfGridPair? newControlPanelPair = UnwrapContent(wpfGrid, designerPanel, panelGrid, controlAsPanel);
                                if (!newControlPanelPair.HasValue)
                                {
                                    // UnwrapContent returns no pair when the merge left anything
                                    // other than one plain panel, and the loop stops there.
                                    break;
                                }
                                panelGrid = newControlPanelPair.Value.WpfGrid;
                                controlAsPanel = newControlPanelPair.Value.DesignerPanel;
                            }
                        }
                    }
                }
            });

        }

        /// <summary>
        /// Moves every child of childDesignerPanel into the parent at the position the child panel
        /// held, then deletes the child panel from both trees. It returns the moved element as the
        /// next candidate only when exactly one element moved and it is a panel that is not a group
        /// box. Otherwise it returns null.
        /// </summary>
        private PanelAndWpfGridPair? UnwrapContent(Grid parentWpfGrid, FormControlPanelViewModel parentDesignerPanel, Grid childWpfGrid, FormControlPanelViewModel childDesignerPanel)
        {
            // The pairs are looked up and stored with ToList before the child is cleared. After
            // ClearContent and Children.Clear the lookups would find nothing. Each lookup is
            // expected to succeed, because .Value is read later.
            IEnumerable<DesignerAndWpfControlPair?> pairsOfDesignerAndWpfElements_FromChildControlViewModel_Controls = childDesignerPanel.Controls.Select(control => TryFindDesignerAndWpfElements(control, childWpfGrid, childDesignerPanel)).ToList();

            childDesignerPanel.ClearContent();
            childWpfGrid.Children.Clear();


            // The child's index is read before it is removed, so its contents can be inserted at
            // that same position.
            int indexOf_formElement_In_content = parentDesignerPanel.FindIndexContent(formElement => formElement == childDesignerPanel);
            parentDesignerPanel.RemoveAtContent(indexOf_formElement_In_content);
            parentWpfGrid.Children.Remove(childWpfGrid);


            // reverse childs (last one become first) --> move all childs to parent position
            foreach (DesignerAndWpfControlPair? pair_designerAndWpfElement in pairsOfDesignerAndWpfElements_FromChildControlViewModel_Controls.Reverse())
            {
                parentDesignerPanel.InsertContent(indexOf_formElement_In_content, pair_designerAndWpfElement.Value.DesignerControl);
                parentWpfGrid.Children.Add(pair_designerAndWpfElement.Value.WpfControl);
            }

            if (pairsOfDesignerAndWpfElements_FromChildControlViewModel_Controls.Count() == 1)
            {
                if (pairsOfDesignerAndWpfElements_FromChildControlViewModel_Controls.First().Value.DesignerControl is FormControlPanelViewModel &&
                    !(pairsOfDesignerAndWpfElements_FromChildControlViewModel_Controls.First().Value.DesignerControl is FormControlGroupBoxViewModel))
                {
                    return (new PanelAndWpfGridPair(
                        (FormControlPanelViewModel)pairsOfDesignerAndWpfElements_FromChildControlViewModel_Controls.First().Value.DesignerControl,
                        (Grid)pairsOfDesignerAndWpfElements_FromChildControlViewModel_Controls.First().Value.WpfControl));
                }
            }
            return null;
        }

        /// <summary>
        /// Deselects the root layout and every listed control, then empties the list. It reads
        /// _layout without a null check, so a layout must already be set.
        /// </summary>
        private void ClearSelection()
        {
            _isLayoutSelected = false;
            _layout.IsSelected = _isLayoutSelected;
            foreach (FormControlViewModel control in _selectedFormControls)
            {
                control.IsSelected = false;
            }
            _selectedFormControls.Clear();
        }

        /// <summary>
        /// Adds every control under the root layout to the current selection, while the root layout
        /// itself is deselected.
        /// </summary>
        private void SelectAllControls()
        {
            _isLayoutSelected = false;
            _layout.IsSelected = _isLayoutSelected;
            SelectAllControls(_layout);
        }

        /// <summary>
        /// Walks the panel tree in depth. Tab controls and group boxes are selected and their
        /// contents visited; plain panels and tab pages are visited but never selected themselves;
        /// leaf controls are selected. The Contains checks keep a control from appearing twice when
        /// the list already holds it.
        /// </summary>
        private void SelectAllControls(FormControlPanelViewModel designerPanel)
        {
            foreach (FormControlViewModel control in designerPanel.Controls)
            {
                // check if its a tabcontrol or panel or only a simple control
                FormControlTabControlViewModel tabControl = control as FormControlTabControlViewModel;
                if (tabControl != null)
                {
                    if (!_selectedFormControls.Contains(tabControl))
                    {
                        _selectedFormControls.Add(tabControl);
                        tabControl.IsSelected = true;
                    }
                    foreach (FormControlTabPageViewModel tabPage in tabControl.TabPages)
                    {
                        SelectAllControls(tabPage);
                    }
                }
                else
                {
                    FormControlPanelViewModel panel = control as FormControlPanelViewModel;
                    if (panel != null)
                    {
                        if (panel as FormControlGroupBoxViewModel != null && !_selectedFormControls.Contains(panel))
                        {
                            _selectedFormControls.Add(panel);
                            panel.IsSelected = true;
                        }
                        SelectAllControls(panel);
                    }
                    else
                    {
                        if (!_selectedFormControls.Contains(control))
                        {
                            _selectedFormControls.Add(control);
                            control.IsSelected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hit-tests only the direct children of designerPanel, in order, and returns the first one
        /// whose box contains the point, or null. It does not descend into nested containers, and
        /// the edges count as inside.
        /// </summary>
        private FormControlViewModel GetSelectedControl(Point mousePositionRelativeToGrid, Grid wpfGrid, FormControlPanelViewModel designerPanel)
        {
            if (designerPanel.Controls.Count > 0)
            {
                // The mouse point is expected in the grid's own coordinates.
                Point mousePositionInGrid = new Point(mousePositionRelativeToGrid.X, mousePositionRelativeToGrid.Y);

                for (int index = 0; index < designerPanel.Controls.Count; index++)
                {
                    FormControlViewModel designerElement = designerPanel.Controls[index];
                    FrameworkElement wpfElement = wpfGrid.Children.Cast<FrameworkElement>().
                        FirstOrDefault(child => child != null && child.DataContext == designerElement);

                    if (wpfElement != null)
                    {
                        // The element's own top-left corner relative to the grid is used only
                        // where the grid has no column or row definition at this child's index.
                        Point wpfElementPosition = wpfElement.TransformToAncestor(wpfGrid).Transform(new Point(0, 0));
                        // The child's index picks both a column and a row definition. For example,
                        // in a grid with three columns and no rows, child 1 uses column 1's Offset
                        // and ActualWidth for X and width, and its own position and ActualHeight
                        // for Y and height.
                        Point controlPosition = new Point(wpfGrid.ColumnDefinitions.Count > index ? wpfGrid.ColumnDefinitions[index].Offset : wpfElementPosition.X,
                            wpfGrid.RowDefinitions.Count > index ? wpfGrid.RowDefinitions[index].Offset : wpfElementPosition.Y);

                        Size controlSize = new Size(wpfGrid.ColumnDefinitions.Count > index ? wpfGrid.ColumnDefinitions[index].ActualWidth : wpfElement.ActualWidth,
                                                    wpfGrid.RowDefinitions.Count > index ? wpfGrid.RowDefinitions[index].ActualHeight : wpfElement.ActualHeight);

                        // for points
                        if (!(mousePositionInGrid.X < controlPosition.X) &&
                            !(mousePositionInGrid.X > controlPosition.X + controlSize.Width) &&
                            !(mousePositionInGrid.Y < controlPosition.Y) &&
                            !(mousePositionInGrid.Y > controlPosition.Y + controlSize.Height))
                        {
                            return designerElement;
                        }
                    }
                }
            }
            return null;
        }
    }
}
