/*
 * Finds, for a form designer's view-model element, the WPF element that the preview pane rendered
 * for it, or the container that holds it, and handles toolbox selection and a few toolbar and
 * mouse events. Each lookup starts with a private overload that walks `_layout.Controls` against
 * the root `Grid` in `FormMainContentControl.Content`. Whenever the walk reaches a tab control,
 * group box or panel, it passes control to the public overload, which recurses into the nested
 * `Grid`. Rendered elements are matched to view models through their `DataContext`, so the visual
 * tree must already mirror the layout. The toolbox handlers read or reset `IsSelected` on the view
 * model's toolbox items.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Designer;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
    public partial class FormDesignerPreviewPane : UserControl
    {
        #region Non-public methods

        /// <summary>
        /// Depth-first search from the root of the layout, returning the target view model paired
        /// with its rendered element, or null if no branch contains it. Each container met on the
        /// way is located among the root grid's children with `First`, which throws when no
        /// rendered child carries that container as its `DataContext`.
        /// </summary>
        private DesignerAndWpfControlPair? TryFindDesignerAndWpfElements(FormControlViewModel designerElement)
        {
            foreach (var element in _layout.Controls)
            {
                if (element == designerElement)
                {
                    // Direct hit at root level: the rendered child is the one whose `DataContext`
                    // is the target view model.
                    var wpfElement = ((Grid)FormMainContentControl.Content).Children.Cast<FrameworkElement>().First(child => child != null && child.DataContext == designerElement);
                    return new DesignerAndWpfControlPair(element, wpfElement);
                }

                if (element is FormControlTabControlViewModel formElementAsTabControl)
                {
                    var tabControl = (TabControl)((Grid)FormMainContentControl.Content).Children.Cast<FrameworkElement>().First(child => child != null && child.DataContext == formElementAsTabControl);

                    foreach (var tabPage in formElementAsTabControl.TabPages)
                    {
                        if (tabPage == designerElement)
                        {
                            // A tab page is matched among the tab control's items.
                            // `FirstOrDefault` is used here, so the pair can come back with a null
                            // WPF element.
                            var wpfTabPage = tabControl.Items.Cast<FrameworkElement>().FirstOrDefault(child => child != null && child.DataContext == designerElement);
                            return new DesignerAndWpfControlPair(tabPage, wpfTabPage);
                        }

                        // Not the target, so descend into this page. Its `TabItem` hosts a `Grid`
                        // whose `DataContext` is taken as the page's panel view model. The
                        // recursive overload checks that panel first, so a page matched through
                        // its grid is found here as well.
                        var tabItem = tabControl.Items.Cast<TabItem>().First(child => child.DataContext == tabPage);
                        var tabGrid = (Grid) tabItem.Content;
                        var result = TryFindDesignerAndWpfElements(designerElement, tabGrid, (FormControlPanelViewModel)tabGrid.DataContext);
                        // The first branch that finds the target ends the search. Later siblings
                        // are not visited.
                        if (result.HasValue) return result;
                    }
                }
                else if (element is FormControlGroupBoxViewModel formElementAsGroupBox)
                {
                    var groupBox = (GroupBox)((Grid)FormMainContentControl.Content).Children.Cast<FrameworkElement>().First(child => child != null && child.DataContext == formElementAsGroupBox);
                    var result = TryFindDesignerAndWpfElements(designerElement, (Grid)groupBox.Content, formElementAsGroupBox);
                    if (result.HasValue) return result;
                }
                else if (element is FormControlPanelViewModel formElementAsPanel)
                {
                    var panel = (Grid)((Grid)FormMainContentControl.Content).Children.Cast<FrameworkElement>().First(child => child != null && child.DataContext == formElementAsPanel);
                    var result = TryFindDesignerAndWpfElements(designerElement, panel, formElementAsPanel);
                    if (result.HasValue) return result;
                }
            }
            // Reached only when no root element or nested container contains the target.
            return null;
        }

        /// <summary>
        /// Recursive step used for every nested container. `wpfGrid` must be the grid rendered for
        /// `designerPanel`, because children are looked up among `wpfGrid.Children` by
        /// `DataContext`. If the panel itself is the target, the panel and its grid are returned
        /// before any child is examined.
        /// </summary>
        public DesignerAndWpfControlPair? TryFindDesignerAndWpfElements(FormControlViewModel designerElement, Grid wpfGrid, FormControlPanelViewModel designerPanel)
        {
            if (designerPanel == designerElement)
            {
                return new DesignerAndWpfControlPair(designerPanel, wpfGrid);
            }

            foreach (var child in designerPanel.Controls)
            {
                if (child == designerElement)
                {
                    // As at the root, a missing rendered child gives a pair with a null WPF
                    // element rather than an exception.
                    var wpfElement = wpfGrid.Children.Cast<FrameworkElement>().FirstOrDefault(wpfChild => wpfChild != null && wpfChild.DataContext == designerElement);
                    return new DesignerAndWpfControlPair(child, wpfElement);
                }

                if (child is FormControlTabControlViewModel formElementAsTabControl)
                {
                    var wpfTabControl = (TabControl)wpfGrid.Children.Cast<FrameworkElement>().First(wpfChild => wpfChild != null && wpfChild.DataContext == formElementAsTabControl);

                    foreach (var tabPage in formElementAsTabControl.TabPages)
                    {
                        if (tabPage == designerElement)
                        {
                            var wpfTabPage = wpfTabControl.Items.Cast<FrameworkElement>().FirstOrDefault(wpfChild => wpfChild != null && wpfChild.DataContext == designerElement);
                            return new DesignerAndWpfControlPair(tabPage, wpfTabPage);
                        }

                        //TabPage (TabItem) is wrapped inside TabControl container in WPF
                        var wpfTabItem = wpfTabControl.Items.Cast<TabItem>().First(item => item.DataContext == tabPage);
                        var wpfTabPageGrid = (Grid) wpfTabItem.Content;
                        var result = TryFindDesignerAndWpfElements(designerElement, wpfTabPageGrid, (FormControlPanelViewModel) wpfTabPageGrid.DataContext);
                        if (result.HasValue) return result;
                    }
                }
                else if (child is FormControlGroupBoxViewModel formElementAsGroupBox)
                {
                    var wpfGroupBox = (GroupBox)wpfGrid.Children.Cast<FrameworkElement>().First(wpfChild => wpfChild != null && wpfChild.DataContext == formElementAsGroupBox);
                    // A group box's content is cast to `Grid` and searched with the group box view
                    // model as the panel. This treats the group box as a panel view model.
                    var result = TryFindDesignerAndWpfElements(designerElement, (Grid) wpfGroupBox.Content, formElementAsGroupBox);
                    if (result.HasValue) return result;
                }
                else if (child is FormControlPanelViewModel formElementAsPanel)
                {
                    var wpfPanel = (Grid)wpfGrid.Children.Cast<FrameworkElement>().First(wpfChild => wpfChild != null && wpfChild.DataContext == formElementAsPanel);
                    var result = TryFindDesignerAndWpfElements(designerElement, wpfPanel, formElementAsPanel);
                    if (result.HasValue) return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Mirrors the element search, but returns the container that directly holds the target.
        /// For a root-level element that is `_layout` paired with the root grid. For a tab page it
        /// is the tab control and its `TabControl`, not a grid. For anything deeper it is the
        /// enclosing panel or group box with its `Grid`.
        /// </summary>
        private DesignerAndWpfControlPair? TryFindParent(FormControlViewModel designerElement)
        {
            foreach (var element in _layout.Controls)
            {
                if (element == designerElement)
                {
                    // A root-level match is returned before `FormMainContentControl.Content` is
                    // checked for null, so the pair can hold a null root grid.
                    return new DesignerAndWpfControlPair(this._layout, (Grid)FormMainContentControl.Content);
                }

                if (element is FormControlTabControlViewModel formElementAsTabControl)
                {
                    // Without rendered root content, casting it to `Grid` would fail. The whole
                    // lookup therefore returns null as soon as a container is reached.
                    if (FormMainContentControl.Content == null)
                    {
                        return null;
                    }

                    var tabControl = (TabControl)((Grid)FormMainContentControl.Content).Children.Cast<FrameworkElement>().First(child => child != null && child.DataContext == formElementAsTabControl);

                    foreach (var tabPage in formElementAsTabControl.TabPages)
                    {
                        if (tabPage == designerElement)
                        {
                            // The parent of a tab page is the tab control itself, because pages
                            // live in the control's `TabPages` rather than in a panel's
                            // `Controls`.
                            return new DesignerAndWpfControlPair(formElementAsTabControl, tabControl);
                        }

                        var tabItem = tabControl.Items.Cast<TabItem>().First(child => child.DataContext == tabPage);

                        var tabGrid = (Grid)tabItem.Content;
                        // Recursion uses the tab page grid's `DataContext` as the panel. A direct
                        // child of that page therefore reports this grid and its panel view model
                        // as its parent.
                        var result = TryFindParent(designerElement, tabGrid, (FormControlPanelViewModel)tabGrid.DataContext);
                        if (result.HasValue) return result;
                    }
                }
                else if (element is FormControlGroupBoxViewModel formElementAsGroupBox)
                {
                    if (FormMainContentControl.Content == null)
                    {
                        return null;
                    }
                    var groupBox = (GroupBox)((Grid)FormMainContentControl.Content).Children.Cast<FrameworkElement>().First(child => child != null && child.DataContext == formElementAsGroupBox);

                    var result = TryFindParent(designerElement, (Grid)groupBox.Content, formElementAsGroupBox);
                    if (result.HasValue) return result;
                }
                else if (element is FormControlPanelViewModel formElementAsPanel)
                {
                    if (FormMainContentControl.Content == null)
                    {
                        return null;
                    }
                    var panel = (Grid)((Grid)FormMainContentControl.Content).Children.Cast<FrameworkElement>().First(child => child != null && child.DataContext == formElementAsPanel);

                    var result = TryFindParent(designerElement, panel, formElementAsPanel);
                    if (result.HasValue) return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the element search, this does not compare `designerPanel` with the target,
        /// because a panel is not its own parent; that case is settled one level up. Example: root
        /// → group box G → text box T gives parent (G, G's grid). Searching for G itself stops at
        /// the root level and gives (`_layout`, root grid).
        /// </summary>
        public DesignerAndWpfControlPair? TryFindParent(FormControlViewModel designerElement, Grid wpfGrid, FormControlPanelViewModel designerPanel)
        {
            foreach (var child in designerPanel.Controls)
            {
                if (child == designerElement)
                {
                    return new DesignerAndWpfControlPair(designerPanel, wpfGrid);
                }

                if (child is FormControlTabControlViewModel formElementAsTabControl)
                {
                    var wpfTabControl = (TabControl)wpfGrid.Children.Cast<FrameworkElement>().First(wpfChild => wpfChild != null && wpfChild.DataContext == formElementAsTabControl);

                    foreach (var tabPage in formElementAsTabControl.TabPages)
                    {
                        if (tabPage == designerElement)
                        {
                            return new DesignerAndWpfControlPair(formElementAsTabControl, wpfTabControl);
                        }

                        //TabPage (TabItem) is wrapped inside TabControl container in WPF
                        var wpfTabItem = wpfTabControl.Items.Cast<TabItem>().First(item => item.DataContext == tabPage);

                        var wpfTabPageGrid = (Grid)wpfTabItem.Content;
                        var result = TryFindParent(designerElement, wpfTabPageGrid, (FormControlPanelViewModel)wpfTabPageGrid.DataContext);
                        if (result.HasValue) return result;
                    }
                }
                else if (child is FormControlGroupBoxViewModel formElementAsGroupBox)
                {
                    // This guard tests the root preview content, not `wpfGrid`, so it only stops
                    // the search when the whole preview has been cleared.
                    if (FormMainContentControl.Content == null)
                    {
                        return null;
                    }
                    var wpfGroupBox = (GroupBox)wpfGrid.Children.Cast<FrameworkElement>().First(wpfChild => wpfChild != null && wpfChild.DataContext == formElementAsGroupBox);
                    var result = TryFindParent(designerElement, (Grid)wpfGroupBox.Content, formElementAsGroupBox);
                    if (result.HasValue) return result;
                }
                else if (child is FormControlPanelViewModel formElementAsPanel)
                {
                    // The guard covers a null `Children` collection on this grid. A child with no
                    // matching rendered element still makes `First` throw.
                    if (wpfGrid.Children == null)
                    {
                        return null;
                    }
                    var wpfPanel = (Grid)wpfGrid.Children.Cast<FrameworkElement>().First(wpfChild => wpfChild != null && wpfChild.DataContext == formElementAsPanel);
                    var result = TryFindParent(designerElement, wpfPanel, formElementAsPanel);
                    if (result.HasValue) return result;
                }
            }
            return null;
        }


        #endregion Non-public methods

        #region Non-public methods

        /// <summary>
        /// Returns the full type name of the selected toolbox item that is not the pointer, taken
        /// from the first group, in order, that has one. It returns null when there is no
        /// `FormDesignerWindowModel` `DataContext` or when only the pointer is selected. For
        /// example, after a right-click reset this returns null.
        /// </summary>
        internal string GetSelectedControlInToolbox()
        {
            if (!(DataContext is FormDesignerWindowModel viewModel))
            {
                return null;
            }

            var toolboxItem = viewModel.ToolboxPane.Groups.Select(
                    group => group.Items.FirstOrDefault(item => item.IsSelected && !item.IsPointer))
                .FirstOrDefault(result => result != null);

            return (toolboxItem == null) ? null : toolboxItem.ControlTypeFullName;
        }

        /// <summary>
        /// Wrapping the selection happens only when grouping is possible and the model is not
        /// read-only. The click is still marked handled in every case where a view model exists, so
        /// it does not bubble further.
        /// </summary>
        private void GroupButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is FormDesignerWindowModel viewModel))
            {
                return;
            }

            if (IsGroupingPossible && !viewModel.IsReadOnly)
            {
                WrapSelectedControls();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Copies the pane's working `_layout` back onto the view model. Nothing is saved while the
        /// `DataContext` is not a `FormDesignerWindowModel`.
        /// </summary>
        public void Save()
        {
            if (!(DataContext is FormDesignerWindowModel viewModel))
            {
                return;
            }

            viewModel.Layout = this._layout;
        }

        /// <summary>
        /// Right-clicking anywhere in the preview puts the toolbox back on the pointer. The event
        /// is not marked handled, so other right-click handlers still run.
        /// </summary>
        private void PreviewPane_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(DataContext is FormDesignerWindowModel viewModel) || (viewModel.ToolboxPane == null))
            {
                return;
            }

            SetToolBoxSelectionToPointer(viewModel);
        }

        private static void SetToolBoxSelectionToPointer(FormDesignerWindowModel viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            foreach (var group in viewModel.ToolboxPane.Groups)
            {
                foreach (var item in group.Items)
                {
                    // Sets `IsSelected` equal to `IsPointer` for every item in every group.
                    // Example: Pointer (unselected) and TextBox (selected) become Pointer selected
                    // and TextBox unselected. If several groups have a pointer item, all of them
                    // end up selected.
                    item.IsSelected = item.IsPointer;
                }
            }
        }

        /// <summary>
        /// Only a `TransparentToggleButton` sender flips the wrapping mode. Any other sender leaves
        /// `IsVerticalWrappingToggled` unchanged.
        /// </summary>
        private void WrappingModeToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is TransparentToggleButton))
            {
                return;
            }

            IsVerticalWrappingToggled = !IsVerticalWrappingToggled;
        }

        #endregion Non-public methods
    }
}
