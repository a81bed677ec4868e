/*
 * Builds the WPF content of a form from a tree of panel view models, turning each control model
 * into an element placed in a Grid, spacing siblings, wiring initial focus, and, outside the
 * designer, putting off tab page content until that page first becomes visible. The public
 * Generate creates or reuses the root grid, makes it a shared-size scope and starts the recursive
 * Generate, which hands leaf creation to ControlFactory and recurses into group boxes, tab pages
 * and nested plain panels. The only shared state is the pair of spacing lengths read once from
 * application resources. UpdateAllControlLayouts walks an already built tree, pairing elements to
 * models by DataContext, and first regenerates label shared-size groups everywhere, then reapplies
 * bindings, margins and groups. Private helpers copy label shared-size group names between labeled
 * controls whose sizing matches, in the same or neighbouring panels.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.RiaFramework.RiaViewModel;
using DependencyPropertyChangedEventArgs = System.Windows.DependencyPropertyChangedEventArgs;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers
{
    public static class LayoutBuilder
    {
        /// <summary>
        /// Horizontal gap between siblings: its Value becomes the left margin of a margin-using
        /// control after the first one in a horizontal panel.
        /// </summary>
        private static readonly GridLength GridWidth;

        /// <summary>
        /// Vertical gap between siblings: its Value becomes the top margin of a margin-using
        /// control after the first one in a vertical panel.
        /// </summary>
        private static readonly GridLength GridHeight;

        public static GridLength DefaultGridWidth { get => GridWidth; }

        public static GridLength DefaultGridHeight { get => GridHeight; }

        /// <summary>
        /// Runs once, on first use of the type, and needs Application.Current to be set; if it is
        /// null, the type initializer throws and every later use of LayoutBuilder fails. A missing
        /// resource, or one that isn't a GridLength, falls back to a default-constructed
        /// GridLength.
        /// </summary>
        static LayoutBuilder()
        {
            GridWidth = Application.Current.TryFindResource(Constants.GridWidth1Constant) as GridLength? ?? new GridLength();
            GridHeight = Application.Current.TryFindResource(Constants.GridHeight1Constant) as GridLength? ?? new GridLength();
        }

        /// <summary>
        /// Entry point for a whole form: pass null for mainGrid to have a grid created from the
        /// layout model. The returned grid is the one passed in, or the new one.
        /// </summary>
        public static Grid Generate(Grid mainGrid, ViewModel formWindowModel, FormLayoutViewModel layout, bool isDesignerContext = false, bool isReadOnly = false)
        {
            if (mainGrid == null)
            {
                mainGrid = ControlFactory.CreateGrid(layout);
            }
            // The name text box focus request applies only to a FormDialogModel; any other model
            // leaves the flag false.
            var focusNameTextBox = false;
            if (formWindowModel is FormDialogModel model)
            {
                focusNameTextBox = model.GetIsFocusNameTextBox();
            }
            // Focus to the first focusable control is wired only for a live, editable form and
            // only when the dialog doesn't ask to focus its name text box, so the two focus paths
            // never both run.
            if (!focusNameTextBox && !isDesignerContext && !isReadOnly)
            {
                mainGrid.Loaded += SetFocusToFirstElement;
            }
            // Marks the root as a shared-size scope, so rows and columns with the same
            // SharedSizeGroup name anywhere below it, including nested grids and tab pages, are
            // sized together.
            Grid.SetIsSharedSizeScope(mainGrid, true);
            Generate(formWindowModel, layout, mainGrid, isDesignerContext, isReadOnly, focusNameTextBox);
            return mainGrid;
        }

        /// <summary>
        /// Recursive builder for one panel: each model in designerPanel.Controls gets an element
        /// added to wpfGrid, and containers recurse into their own grid. Index order matters,
        /// because only controls after the first get a spacing margin.
        /// </summary>
        public static void Generate(ViewModel formWindowModel, FormControlPanelViewModel designerPanel, Grid wpfGrid, bool isDesignerContext, bool isReadOnly, bool isFocusNameTextBox = false)
        {
            for (var i = 0; i < designerPanel.Controls.Count; i++)
            {
                var designerControl = designerPanel.Controls[i];


                FrameworkElement fe = null;
                var done = false;

                // In the designer every control model gets an AttachedDesignerProperties object
                // before its element is built.
                if (isDesignerContext)
                    if (designerControl.AttachedDesignerProperties == null)
                    {
                        var model = new AttachedDesignerPropertiesViewModel();
                        model.InitNew(null, designerControl);
                        designerControl.AttachedDesignerProperties = model;
                    }

                // Any model that isn't exactly FormControlPanelViewModel, including subclasses
                // such as the group box model, is built by ControlFactory. Only a plain panel
                // becomes a bare nested Grid in the else branch.
                if (!(designerControl is FormControlPanelViewModel) || designerControl.GetType().IsSubclassOf(typeof(FormControlPanelViewModel)))
                {
                    // done comes back from the factory; when it is true the element is not added
                    // to wpfGrid here.
                    fe = ControlFactory.CreateControl(wpfGrid, formWindowModel, designerControl, isReadOnly, out done);
                    // A model the factory can't turn into an element is skipped, so it gets no
                    // margin, shared-size update or focus handling.
                    if (fe == null)
                    {
                        continue;
                    }
                    // In the designer, leaf controls ignore mouse hits. The container branches
                    // below set their own element back to hit-testable after filling it.
                    fe.IsHitTestVisible = !isDesignerContext;
                    if (!done)
                        wpfGrid.Children.Add(fe);
                    if (designerControl is FormControlGroupBoxViewModel groupBoxModel)
                    {
                        // The group box's Content is assumed to be a Grid made by the factory. The
                        // focus flag is not passed on, so a name text box inside a group box isn't
                        // given focus.
                        Generate(formWindowModel, groupBoxModel, (Grid)((GroupBox)fe).Content, isDesignerContext, isReadOnly);
                        fe.IsHitTestVisible = true;
                    }
                    else if (designerControl is FormControlTabControlViewModel)
                    {
                        // Each tab page becomes a TabItem whose content is a Grid made from the
                        // page model. In the designer the page is filled at once; otherwise it is
                        // filled later, when it first becomes visible.
                        for (int j = 0; j < ((FormControlTabControlViewModel)designerControl).TabPages.Count; j++)
                        {
                            var tabPageMultiple = ((FormControlTabControlViewModel)designerControl).TabPages[j];
                            var tabItem = ControlFactory.CreateTabItem(tabPageMultiple, isReadOnly);
                            ((TabControl)fe).Items.Add(tabItem);
                            var newTabContents = ControlFactory.CreateGrid(tabPageMultiple);
                            if (isDesignerContext)
                            {
                                tabItem.Content = newTabContents;
                                Generate(formWindowModel, tabPageMultiple, newTabContents, true, isReadOnly);
                            }
                            else
                            {
                                tabItem.Content = newTabContents;
                                // Two handlers exist because an IsVisibleChanged handler can't
                                // carry the read-only flag; each one passes its own value to
                                // GenerateContainedGridOnFirstVisible.
                                if (isReadOnly)
                                    newTabContents.IsVisibleChanged += ContainedReadOnlyWpfGridOnIsVisibleChanged;
                                else
                                    newTabContents.IsVisibleChanged += ContainedWpfGridOnIsVisibleChanged;
                            }
                            if (!isDesignerContext)
                            {
                                // Visibility follows the page model's IsVisible property. Becoming
                                // visible is also what starts the deferred build in
                                // GenerateContainedGridOnFirstVisible.
                                BindingHelper.SetBinding(newTabContents, UIElement.VisibilityProperty, "Properties[IsVisible].Value", BindingMode.OneWay, tabPageMultiple, BoolToVisibilityConverter.Instance);
                            }
                            // Tab pages get designer properties the same way as controls. Because
                            // this step runs first, the null check just below always passes in the
                            // designer, and only the Uuid step can take effect.
                            if (isDesignerContext)
                                if (tabPageMultiple.AttachedDesignerProperties == null)
                                {
                                    var model = new AttachedDesignerPropertiesViewModel();
                                    model.InitNew(null, tabPageMultiple);
                                    tabPageMultiple.AttachedDesignerProperties = model;
                                }
                            if (isDesignerContext)
                                if (tabPageMultiple.AttachedDesignerProperties != null)
                                    if (!tabPageMultiple.AttachedDesignerProperties.Uuid.HasValue)
                                        tabPageMultiple.AttachedDesignerProperties.Uuid = Guid.NewGuid(); // If no value exists, create a GUID and set it
                        }
                        fe.IsHitTestVisible = true;
                    }
                }
                else
                {
                    // A plain panel becomes a nested Grid filled recursively with the same flags,
                    // including the name text box focus flag.
                    var nestedPanel = (FormControlPanelViewModel)designerControl;
                    var fc = ControlFactory.CreateGrid(nestedPanel);
                    fe = fc;
                    wpfGrid.Children.Add(fe);
                    Generate(formWindowModel, nestedPanel, fc, isDesignerContext, isReadOnly, isFocusNameTextBox);
                    fe.IsHitTestVisible = true;
                }

                // fe is never null here: a null element was skipped above and the panel branch
                // always assigns one. Every element starts with no margin.
                fe.Margin = new Thickness(0, 0, 0, 0);

                // Spacing goes only between siblings: with a GridWidth of 8 pixels, the second and
                // later margin-using controls of a horizontal panel get Thickness(8,0,0,0), and
                // the first gets none.
                if (designerControl.IsMarginUsed && i > 0)
                {
                    fe.Margin = designerPanel.Orientation == OrientationKind.Horizontal ? new Thickness(GridWidth.Value, 0, 0, 0) : new Thickness(0, GridHeight.Value, 0, 0);
                }

                if (designerControl is FormControlLabeledViewModel labeledViewModel)
                {
                    // The parent argument is null when the panel's parent model isn't a panel.
                    SharedSizeGroupCalculator.UpdateSharedSizeGroup(designerPanel, labeledViewModel, (designerPanel.ParentViewModel as FormControlPanelViewModel));
                }

                // Put focus to the name text box
                if (isFocusNameTextBox && IsNameTextBox(designerControl))
                {
                    // The TextBox is looked up inside the built element and focused once it loads.
                    var textBox = fe.FindChild<TextBox>();
                    if (textBox != null) textBox.Loaded += SetFocusToFrameworkElement;
                }
            }
        }

        private static bool IsNameTextBox(FormControlViewModel designerControl)
        {
            return designerControl is FormControlTextBoxViewModel viewModel &&
                   viewModel.IsNameTextBox;
        }

        /// <summary>
        /// Unsubscribes after focusing, because Loaded can fire again when an element is reloaded,
        /// for example by switching tabs, and focus would jump back each time.
        /// </summary>
        private static void SetFocusToFrameworkElement(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                element.Focus();
                element.Loaded -= SetFocusToFrameworkElement;
            }
        }

        /// <summary>
        /// Puts focus to the first in-built focusable control of the main grid
        /// </summary>
        /// <param name="sender">Main grid</param>
        private static void SetFocusToFirstElement(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement element))
            {
                return;
            }
            element.Loaded -= SetFocusToFirstElement;

            // Focus is set in the child's own Loaded handler rather than at once, since the child
            // may not be loaded yet when the root grid is.
            if (element.GetLeafFocusableChild() is FrameworkElement firstFocusableChild)
            {
                firstFocusableChild.Loaded += SetFocusToFrameworkElement;
            }
        }

        private static void ContainedWpfGridOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            GenerateContainedGridOnFirstVisible(sender, false, ContainedWpfGridOnIsVisibleChanged);
        }

        private static void ContainedReadOnlyWpfGridOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            GenerateContainedGridOnFirstVisible(sender, true, ContainedReadOnlyWpfGridOnIsVisibleChanged);
        }

        /// <summary>
        /// Fills a tab page grid the first time it becomes visible. IsVisibleChanged also fires on
        /// hiding, and those events are ignored.
        /// </summary>
        private static void GenerateContainedGridOnFirstVisible(object sender, bool isReadOnly, DependencyPropertyChangedEventHandler handler)
        {
            if (!(sender is Grid wpfGrid))
                return;

            if (!wpfGrid.IsVisible)
                return;

            // The page grid's DataContext has to be the page's panel model; if it isn't, nothing
            // is built and the handler stays attached.
            if (!(wpfGrid.DataContext is FormControlPanelViewModel contained))
                return;

            // Built as non-designer, read-only as the form was created.
            Generate(contained.TopMostViewModel, contained, wpfGrid, false, isReadOnly);

            // Detaching after the build means showing the page again doesn't add a second copy of
            // its children.
            wpfGrid.IsVisibleChanged -= handler;
        }

        /// <summary>
        /// Order matters: shared-size groups are regenerated across the whole tree first, so the
        /// matching pass that follows copies fresh group names rather than stale ones left in a
        /// panel it has not yet reached.
        /// </summary>
        public static void UpdateAllControlLayouts(Grid wpfGrid, FormControlPanelViewModel designerPanel)
        {
            ResetSharedSizeGroups(wpfGrid, designerPanel);
            UpdateControlMarginsAndGroups(wpfGrid, designerPanel);
        }

        /// <summary>
        /// Walks an already built grid in step with its model. Elements are paired with models by
        /// reference equality of DataContext, and models without an element, such as tab pages not
        /// yet shown, are skipped.
        /// </summary>
        private static void ResetSharedSizeGroups(Grid wpfGrid, FormControlPanelViewModel designerPanel)
        {
            for (var i = 0; i < designerPanel.Controls.Count; i++)
            {
                var designerControl = designerPanel.Controls[i];

                // Cast<FrameworkElement> throws if the grid holds a child that isn't a
                // FrameworkElement.
                var fe = wpfGrid.Children.Cast<FrameworkElement>().FirstOrDefault(child => child.DataContext == designerControl);
                if (fe == null)
                    continue;

                if (designerControl is FormControlTabControlViewModel designerElementAsTabControl)
                {
                    // Finds the same element as fe. Each page's TabItem is found by DataContext,
                    // and First throws if a page has no TabItem. A page grid not yet filled has no
                    // children, so the recursion into it does nothing.
                    var tabControl = (TabControl)wpfGrid.Children.Cast<FrameworkElement>().First(child => child.DataContext == designerElementAsTabControl);
                    foreach (var tabPage in designerElementAsTabControl.TabPages)
                    {
                        // Get the tab item of the page
                        var grid = (Grid)tabControl.Items.Cast<TabItem>().First(child => child.DataContext == tabPage).Content;
                        ResetSharedSizeGroups(grid, (FormControlPanelViewModel)grid.DataContext);
                    }
                }
                else if (designerControl is FormControlGroupBoxViewModel)
                {
                    // The group box test has to come before the plain panel test: a group box
                    // model is also a panel model, but its element is a GroupBox, not a Grid. The
                    // content grid's DataContext is taken as the group box's panel model.
                    var grid = (Grid)((GroupBox)fe).Content;
                    ResetSharedSizeGroups(grid, (FormControlPanelViewModel)grid.DataContext);
                }
                else if (designerControl is FormControlPanelViewModel nestedPanelFormVm)
                {
                    ResetSharedSizeGroups((Grid)fe, nestedPanelFormVm);
                }
                else if (designerControl is FormControlLabeledViewModel labeledViewModel)
                {
                    // Labeled leaf controls regenerate their own group names. Other leaf controls
                    // are left as they are.
                    labeledViewModel.GenerateSharedSizeGroups();
                }
            }
        }

        /// <summary>
        /// Same walk and element matching as ResetSharedSizeGroups, but it reapplies what Generate
        /// set up: grid row and column bindings, zero-then-gap margins, and shared-size matching
        /// for labeled controls.
        /// </summary>
        private static void UpdateControlMarginsAndGroups(Grid wpfGrid, FormControlPanelViewModel designerPanel)
        {
            for (var i = 0; i < designerPanel.Controls.Count; i++)
            {
                var designerControl = designerPanel.Controls[i];

                var fe = wpfGrid.Children.Cast<FrameworkElement>().FirstOrDefault(child => child.DataContext == designerControl);
                if (fe == null)
                    continue;

                BindingHelper.SetGridColumnAndRowBindings(designerControl, fe);
                fe.Margin = new Thickness(0, 0, 0, 0);
                // Same spacing rule as in Generate, so moving a control to index 0 removes its gap
                // and moving it later adds one.
                if (designerControl.IsMarginUsed && i > 0)
                {
                    fe.Margin = designerPanel.Orientation == OrientationKind.Horizontal ? new Thickness(GridWidth.Value, 0, 0, 0) : new Thickness(0, GridHeight.Value, 0, 0);
                }

                if (designerControl is FormControlTabControlViewModel designerElementAsTabControl)
                {
                    var tabControl = (TabControl)wpfGrid.Children.Cast<FrameworkElement>().First(child => child.DataContext == designerElementAsTabControl);
                    foreach (var tabPage in designerElementAsTabControl.TabPages)
                    {
                        // Get the tab item of the page
                        var grid = (Grid)tabControl.Items.Cast<TabItem>().First(child => child.DataContext == tabPage).Content ;
                        UpdateControlMarginsAndGroups(grid, (FormControlPanelViewModel)grid.DataContext);
                    }
                }
                else if (designerControl is FormControlGroupBoxViewModel)
                {
                    var grid = (Grid)((GroupBox)fe).Content;
                    UpdateControlMarginsAndGroups(grid, (FormControlPanelViewModel)grid.DataContext);
                }
                else if (designerControl is FormControlPanelViewModel nestedPanelFormVm)
                {
                    UpdateControlMarginsAndGroups((Grid)fe, nestedPanelFormVm);
                }
                else if (designerControl is FormControlLabeledViewModel designerLabeledArea)
                {
                    SharedSizeGroupCalculator.UpdateSharedSizeGroup(designerPanel, designerLabeledArea, (designerPanel.ParentViewModel as FormControlPanelViewModel));
                }
            }
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call to it fails to compile. Its helpers
        /// below copy group names as described on each.
        /// </summary>
        [Obsolete("Use FormsCommon.SharedSizeGroupCalculator instead.", true)]
        private static void UpdateSharedSizeGroup(FormControlPanelViewModel designerPanel, FormControlLabeledViewModel designerControlLabeled, FrameworkElement wpfElement)
        {
            if (!(wpfElement is Grid wpfGrid))
            {
                return;
            }
            if (wpfGrid.ColumnDefinitions.Count != 3 && wpfGrid.RowDefinitions.Count != 3)
            {
                return;
            }
            wpfGrid.RowDefinitions[0].SharedSizeGroup = null;
            wpfGrid.RowDefinitions[2].SharedSizeGroup = null;
            var foundMatch = false;
            // Vertical panel: scans forward, then backward, from the control's index. Labeled
            // siblings with a visible top label are passed over, plain panels are searched for a
            // same-column match, and anything else ends that direction.
            if (designerPanel.Orientation == OrientationKind.Vertical)
            {
                for (var i = designerPanel.Controls.IndexOf(designerControlLabeled) + 1; i < designerPanel.Controls.Count; i++)
                {
                    if (!(designerPanel.Controls[i] is FormControlPanelViewModel siblingAsPanel))
                    {
                        if (!(designerPanel.Controls[i] is FormControlLabeledViewModel siblingAsArea))
                        {
                            break;
                        }
                        if (!siblingAsArea.Labels.Any(label => label.Location == LabelLocationKind.Top && label.Visibility != VisibilityKind.Collapsed))
                        {
                            break;
                        }
                    }
                    else
                    {
                        // Only an exact FormControlPanelViewModel is searched; a subclass such as
                        // a group box ends the scan.
                        if (siblingAsPanel.GetType() != typeof(FormControlPanelViewModel))
                        {
                            break;
                        }

                        SetSharedSizeGroupForSameColumnControl(siblingAsPanel, designerControlLabeled, ref foundMatch);
                    }
                }
                for (var i = designerPanel.Controls.IndexOf(designerControlLabeled) - 1; i >= 0; i--)
                {
                    if (!(designerPanel.Controls[i] is FormControlPanelViewModel siblingAsPanel))
                    {
                        if (!(designerPanel.Controls[i] is FormControlLabeledViewModel siblingAsArea))
                        {
                            break;
                        }
                        if (!siblingAsArea.Labels.Any(label => label.Location == LabelLocationKind.Top && label.Visibility != VisibilityKind.Collapsed))
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (siblingAsPanel.GetType() != typeof(FormControlPanelViewModel))
                        {
                            break;
                        }
                        
                        SetSharedSizeGroupForSameColumnControl(siblingAsPanel, designerControlLabeled, ref foundMatch);
                    }
                }
                // Without a match in a sibling panel, the control falls back to matching its
                // labeled neighbours in its own panel.
                if (!foundMatch)
                {
                    SetSharedSizeGroupFromPanel(designerPanel, designerControlLabeled);
                }
            }
            else
            {
                // Horizontal panel: the matches are in the parent's other plain panels, at the
                // same index as this control, so labels line up as columns across rows of panels.
                if (!(designerPanel.ParentViewModel is FormControlPanelViewModel parentPanel))
                {
                    return;
                }
                var indexOfControlInnerPanel = designerPanel.Controls.IndexOf(designerControlLabeled);
                for (var i = parentPanel.Controls.IndexOf(designerPanel) + 1; i < parentPanel.Controls.Count; i++)
                {
                    if (!(parentPanel.Controls[i] is FormControlPanelViewModel parentSibling) || parentSibling.GetType() != typeof(FormControlPanelViewModel))
                    {
                        break;
                    }

                    foundMatch = SetSharedSizeGroupForSameColumnControlHorizontal(designerPanel, designerControlLabeled, parentSibling, indexOfControlInnerPanel, ref foundMatch);
                }
                for (var i = parentPanel.Controls.IndexOf(designerPanel) - 1; i >= 0; i--)
                {
                    if (!(parentPanel.Controls[i] is FormControlPanelViewModel parentSibling) || parentSibling.GetType() != typeof(FormControlPanelViewModel))
                    {
                        break;
                    }
                    foundMatch = SetSharedSizeGroupForSameColumnControlHorizontal(designerPanel, designerControlLabeled, parentSibling, indexOfControlInnerPanel, ref foundMatch);
                }
            }
        }

        /// <summary>
        /// Copies group names between this control and the control at the same index in a sibling
        /// panel. The returned flag is true once any sibling panel qualifies, even when the control
        /// there isn't labeled.
        /// </summary>
        private static bool SetSharedSizeGroupForSameColumnControlHorizontal(FormControlPanelViewModel designerPanel, FormControlLabeledViewModel designerControlLabeled, FormControlViewModel formControlViewModel, int indexOfControl, ref bool matchFound)
        {
            if (formControlViewModel is FormControlPanelViewModel siblingPanel)
            {
                // && binds before ||: a sibling qualifies when the control is first and the
                // sibling is non-empty, or when both panels have the same count and the sibling
                // has that index. For example, index 2 against a sibling with 3 controls qualifies
                // only if this panel also has 3.
                if (indexOfControl == 0 && siblingPanel.Controls.Count > 0 || designerPanel.Controls.Count == siblingPanel.Controls.Count && siblingPanel.Controls.Count > indexOfControl)
                {
                    // Past the first position, every control pair in the two panels has to match
                    // in sizing before groups are shared.
                    if (indexOfControl > 0 && !EqualsSizingOfEachControlPair(designerPanel, siblingPanel, designerControlLabeled)) return matchFound;
                    if (siblingPanel.Controls[indexOfControl] is FormControlLabeledViewModel siblingLabeled)
                    {
                        // The first match adopts the sibling's group names, and later matches push
                        // those names onto their siblings, so every matched control ends up with
                        // the first match's names.
                        if (!matchFound)
                        {
                            designerControlLabeled.LeftLabelSharedSizeGroup = siblingLabeled.LeftLabelSharedSizeGroup;
                            designerControlLabeled.RightLabelSharedSizeGroup = siblingLabeled.RightLabelSharedSizeGroup;
                        }
                        else
                        {
                            siblingLabeled.LeftLabelSharedSizeGroup = designerControlLabeled.LeftLabelSharedSizeGroup;
                            siblingLabeled.RightLabelSharedSizeGroup = designerControlLabeled.RightLabelSharedSizeGroup;
                        }
                    }
                    // When that position holds a nested panel, the first labeled control found by
                    // a top-down search stands in for the sibling.
                    if (siblingPanel.Controls[indexOfControl] is FormControlPanelViewModel nestedPanelIfNecessary)
                    {
                        var matching = TryFindSameColumnControlFromTop(nestedPanelIfNecessary, designerControlLabeled);
                        if (matching != null)
                        {
                            if (!matchFound)
                            {
                                designerControlLabeled.LeftLabelSharedSizeGroup = matching.LeftLabelSharedSizeGroup;
                                designerControlLabeled.RightLabelSharedSizeGroup = matching.RightLabelSharedSizeGroup;
                            }
                            else
                            {
                                matching.LeftLabelSharedSizeGroup = designerControlLabeled.LeftLabelSharedSizeGroup;
                                matching.RightLabelSharedSizeGroup = designerControlLabeled.RightLabelSharedSizeGroup;
                            }
                        }
                    }
                    matchFound = true;
                }
            }
            return matchFound;
        }

        /// <summary>
        /// Looks for a labeled control in another panel, recursing into nested plain panels, to
        /// share the context control's group names. The same first-adopts, later-push rule applies.
        /// </summary>
        private static void SetSharedSizeGroupForSameColumnControl(FormControlPanelViewModel designerPanel, FormControlLabeledViewModel designerControlLabeled, ref bool matchFound)
        {
            if (!designerPanel.Controls.Any())
            {
                return;
            }

            // The context control is usually not in this panel, so this is -1 and the sizing check
            // below is lenient. Only when the control is first in this panel does the check become
            // strict.
            var indexOfControl = designerPanel.Controls.IndexOf(designerControlLabeled);

            foreach (var siblingControl in designerPanel.Controls)
            {
                if (siblingControl is FormControlLabeledViewModel siblingLabeled)
                {
                    // A labeled child with different sizing ends the whole search of this panel.
                    if (!EqualsSizing(designerControlLabeled, siblingLabeled, indexOfControl == 0))
                    {
                        return;
                    }
                    if (!matchFound)
                    {
                        designerControlLabeled.LeftLabelSharedSizeGroup = siblingLabeled.LeftLabelSharedSizeGroup;
                        designerControlLabeled.RightLabelSharedSizeGroup = siblingLabeled.RightLabelSharedSizeGroup;
                    }
                    else
                    {
                        siblingLabeled.LeftLabelSharedSizeGroup = designerControlLabeled.LeftLabelSharedSizeGroup;
                        siblingLabeled.RightLabelSharedSizeGroup = designerControlLabeled.RightLabelSharedSizeGroup;
                    }
    
                    matchFound = true;
                }
                else
                {
                    // Any child that is neither labeled nor a plain panel ends the search.
                    if (!(siblingControl is FormControlPanelViewModel siblingPanel) || siblingPanel.GetType() != typeof(FormControlPanelViewModel))
                    {
                        return;
                    }
                    SetSharedSizeGroupForSameColumnControl(siblingPanel, designerControlLabeled, ref matchFound);
                }


                // A panel that isn't vertical has only its first child examined. A vertical panel
                // goes on through every child.
                if (designerPanel.Orientation != OrientationKind.Vertical)
                {
                    return;
                }
            }
        }


        /// <summary>
        /// Depth-first search for the first labeled control with strictly equal sizing. Inside a
        /// nested panel only its first child is checked, and the search recurses while that first
        /// child is itself a panel. A null panel gives null.
        /// </summary>
        private static FormControlLabeledViewModel TryFindSameColumnControlFromTop(FormControlPanelViewModel panel, FormControlLabeledViewModel contextControl)
        {
            if (panel == null) {
                return null;
            }
            foreach (var siblingControl in panel.Controls) {
                if (siblingControl is FormControlLabeledViewModel siblingLabeled && EqualsSizing(contextControl, siblingLabeled)) {
                    return siblingLabeled;
                }
                if (siblingControl is FormControlPanelViewModel siblingPanel && (siblingPanel).Controls.Count != 0) {
                    if ((siblingPanel).Controls[0] is FormControlLabeledViewModel nestedLabeledFirst && EqualsSizing(contextControl, nestedLabeledFirst))
                    {
                        return nestedLabeledFirst;
                    }
                    if ((siblingPanel).Controls[0] is FormControlPanelViewModel nestedPanelFirst)
                    {
                        var recursiveMatch = TryFindSameColumnControlFromTop(nestedPanelFirst, contextControl);
                        if (recursiveMatch != null) return recursiveMatch;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Strict mode requires equal Width, HorizontalAlignment and HorizontalSizing. Lenient mode
        /// compares only alignment, with Left and Stretch counted as equal: Left against Stretch
        /// passes when lenient but fails when strict, and Left against Right fails in both modes.
        /// </summary>
        private static bool EqualsSizing(FormControlViewModel firstControl, FormControlViewModel secondControl, bool strictWidthCheck = true)
        {
            // Horizontal or vertical sizing
            if (strictWidthCheck && firstControl.Width != secondControl.Width)
            {
                return false;
            }

            if ((strictWidthCheck &&
                 firstControl.HorizontalAlignment != secondControl.HorizontalAlignment) 
                || (!strictWidthCheck &&
                    !((firstControl.HorizontalAlignment == HorizontalAlignmentKind.Left && secondControl.HorizontalAlignment == HorizontalAlignmentKind.Stretch) ||
                    (firstControl.HorizontalAlignment == HorizontalAlignmentKind.Stretch && secondControl.HorizontalAlignment == HorizontalAlignmentKind.Left)) &&
                    firstControl.HorizontalAlignment != secondControl.HorizontalAlignment))
            {
                // primarily, only Stretch and Left are allowed if widths are not checked, as they are synonymous
                return false;
            }

            if (strictWidthCheck && firstControl.HorizontalSizing != secondControl.HorizontalSizing)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Panels match only when they have the same count and the context control is in
        /// contextPanel. Each pair at the same index is then compared.
        /// </summary>
        private static bool EqualsSizingOfEachControlPair(FormControlPanelViewModel contextPanel, FormControlPanelViewModel otherPanel, FormControlViewModel contextControl)
        {
            if (contextPanel.Controls.Count != otherPanel.Controls.Count)
            {
                return false;
            }
            int indexOfContextControl = contextPanel.Controls.IndexOf(contextControl);
            if (indexOfContextControl == -1)
            {
                return false;
            }
            for (var i = 0; i < contextPanel.Controls.Count; i++)
            {
                // Every pair is compared strictly except the last one, and that pair is lenient
                // only when the context control is itself last. With 3 controls and the context
                // control at index 2, pairs 0 and 1 are strict and pair 2 is lenient; with it at
                // index 1, all three are strict.
                var contextViewModel = contextPanel.Controls[i];
                // Last control, last strict label check, inner controls of the last label are not necessarily equal widths
                if (contextPanel.Controls.Count-1 == indexOfContextControl && contextPanel.Controls.Count-1 == i)
                {
                    if (!EqualsSizing(contextViewModel, otherPanel.Controls[i], false))
                    {
                        return false;
                    }
                }
                else if (!EqualsSizing(contextViewModel, otherPanel.Controls[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Matches the control with neighbours in its own panel that have a visible top label,
        /// going outward in both directions and stopping at the first neighbour that lacks one. A
        /// control not in the panel is left unchanged.
        /// </summary>
        private static void SetSharedSizeGroupFromPanel(FormControlPanelViewModel designerPanel, FormControlLabeledViewModel designerControlLabeled)
        {
            var foundMatch = false;

            var index = designerPanel.Controls.IndexOf(designerControlLabeled);
            if (index == -1)
            {
                return;
            }
            for (var i = index + 1; i < designerPanel.Controls.Count; i++)
            {
                if (!(designerPanel.Controls[i] is FormControlLabeledViewModel siblingLabeled) || !siblingLabeled.Labels.Any(label => label.Location == LabelLocationKind.Top && label.Visibility != VisibilityKind.Collapsed))
                {
                    break;
                }
                // The match flag is carried from the forward scan into the backward scan, so names
                // found ahead are pushed onto matches behind.
                foundMatch = SetSharedSizeGroupForMatch(designerControlLabeled, siblingLabeled, designerPanel.Orientation, foundMatch);
            }
            for (var i = index - 1; i >= 0; i--)
            {
                if (!(designerPanel.Controls[i] is FormControlLabeledViewModel siblingLabeled) || !siblingLabeled.Labels.Any(label => label.Location == LabelLocationKind.Top && label.Visibility != VisibilityKind.Collapsed))
                {
                    break;
                }

                foundMatch = SetSharedSizeGroupForMatch(designerControlLabeled, siblingLabeled, designerPanel.Orientation, foundMatch);
            }
        }

        /// <summary>
        /// Width is checked strictly only for horizontal panels; in a vertical panel only alignment
        /// has to agree. The flag is passed by value, so callers have to store the returned value.
        /// </summary>
        private static bool SetSharedSizeGroupForMatch(FormControlLabeledViewModel designerControlLabeled, FormControlLabeledViewModel siblingLabeled, OrientationKind orientation, bool foundMatch)
        {
            if (EqualsSizing(designerControlLabeled, siblingLabeled, orientation == OrientationKind.Horizontal))
            {
                if (!foundMatch)
                {
                    designerControlLabeled.LeftLabelSharedSizeGroup = siblingLabeled.LeftLabelSharedSizeGroup;
                    designerControlLabeled.RightLabelSharedSizeGroup = siblingLabeled.RightLabelSharedSizeGroup;
                }
                else
                {
                    siblingLabeled.LeftLabelSharedSizeGroup = designerControlLabeled.LeftLabelSharedSizeGroup;
                    siblingLabeled.RightLabelSharedSizeGroup = designerControlLabeled.RightLabelSharedSizeGroup;
                }
                foundMatch = true;
            }
            return foundMatch;
        }

    }
}
