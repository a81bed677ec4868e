/*
 * Builds and drives the right-click menu for the form designer's preview grid.
 * SetupGridContextMenu creates four named menu items and a named separator, wires their click
 * handlers, and hooks ContextMenuOpening on the grid. The opening handler later finds those
 * entries by the same names, so the names set here and the lookups must stay in step. Before each
 * opening, the menu is cancelled for read-only models, for an empty selection or when the toolbox
 * pointer is not active; otherwise the tab-page and generate-controls entries are shown or hidden
 * from the designer's current selection. Every click is passed on to an operation on the owning
 * FormDesignerPreviewPane.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers
{
    internal class DesignerContextMenuHelper
    {
        /// <summary>
        /// Owning preview pane: the opening handler reads selection state and flags from it, and
        /// every click handler delegates its action to it.
        /// </summary>
        private readonly FormDesignerPreviewPane _parentDesigner;

        public DesignerContextMenuHelper(FormDesignerPreviewPane parentDesigner)
        {
            _parentDesigner = parentDesigner;
        }

        public void SetupGridContextMenu(Grid grid)
        {
            var contextMenu = new ContextMenu();

            // The Name is the key Grid_ContextMenuOpening searches for; if the two differ, the
            // lookup returns null and the item keeps its default visibility.
            var addTabPageMenuItem = new MenuItem
            {
                Name = "AddTabPageMenuItem",
                Header = LocalizationService.Localize("FormDesignerContentPane_TabControl_AddTabItem"),
                Icon = new ContentControl
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(2),
                    UseLayoutRounding = true,
                    ContentTemplate = StringToIconConverter.Instance.Convert("TabControlAddTabItem", typeof(object), "ContextMenuIcon", System.Threading.Thread.CurrentThread.CurrentUICulture) as DataTemplate
                }
            };
            // Removing before adding guarantees at most one subscription of this handler on the
            // item.
            addTabPageMenuItem.Click -= AddMenuItem_Click;
            addTabPageMenuItem.Click += AddMenuItem_Click;
            contextMenu.Items.Add(addTabPageMenuItem);

            var removeTabPageMenuItem = new MenuItem
            {
                Name = "RemoveTabPageMenuItem",
                Header = LocalizationService.Localize("FormDesignerContentPane_TabControl_RemoveTabItem"),
                Icon = new ContentControl
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(2),
                    UseLayoutRounding = true,
                    ContentTemplate = StringToIconConverter.Instance.Convert("TabControlRemoveTabItem", typeof(object), "ContextMenuIcon", System.Threading.Thread.CurrentThread.CurrentUICulture) as DataTemplate
                }
            };
            removeTabPageMenuItem.Click -= RemoveMenuItem_Click;
            removeTabPageMenuItem.Click += RemoveMenuItem_Click;
            contextMenu.Items.Add(removeTabPageMenuItem);
            // Named so the opening handler can hide it together with the two tab-page items.
            contextMenu.Items.Add(new Separator { Name = "TabControlItemsSeparator" });

            var generateControlsMenuItem = new MenuItem
            {
                Name = "GenerateControlsMenuItem",
                Header = LocalizationService.Localize("FormDesignerContentPane_Grid_GenerateControls"),
                Icon = new ContentControl
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(2),
                    UseLayoutRounding = true,
                    ContentTemplate = StringToIconConverter.Instance.Convert("GridGenerateControls", typeof(object), "ContextMenuIcon", System.Threading.Thread.CurrentThread.CurrentUICulture) as DataTemplate
                }
            };
            generateControlsMenuItem.Click -= GenerateControlsMenuItem_Click;
            generateControlsMenuItem.Click += GenerateControlsMenuItem_Click;            
            contextMenu.Items.Add(generateControlsMenuItem);
            var removeControlsMenuItem = new MenuItem
            {
                Name = "RemoveControlsMenuItem",
                Header = LocalizationService.Localize("FormDesignerContentPane_Grid_RemoveControls"),
                Icon = new ContentControl
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(2),
                    UseLayoutRounding = true,
                    ContentTemplate = StringToIconConverter.Instance.Convert("GridRemoveControls", typeof(object), "ContextMenuIcon", System.Threading.Thread.CurrentThread.CurrentUICulture) as DataTemplate
                }
            };
            removeControlsMenuItem.Click -= RemoveControlsMenuItem_Click;
            removeControlsMenuItem.Click += RemoveControlsMenuItem_Click;
            // bind the IsEnabled property of the MenuItem to the IsEnabled property of the _parentDesigner.DeleteButton
            BindingHelper.SetBinding(removeControlsMenuItem, UIElement.IsEnabledProperty, "IsEnabled", System.Windows.Data.BindingMode.OneWay, _parentDesigner.DeleteButton);

            contextMenu.Items.Add(removeControlsMenuItem);
            // Assigning replaces any menu the grid already had, so each call installs a freshly
            // built menu.
            grid.ContextMenu = contextMenu;

            // The same remove-then-add pattern keeps a repeated setup on the same grid from
            // running the opening handler twice.
            grid.ContextMenuOpening -= Grid_ContextMenuOpening;
            grid.ContextMenuOpening += Grid_ContextMenuOpening;
        }

        /// <summary>
        /// Decides on every right-click whether the menu may open and which entries it shows;
        /// setting e.Handled to true cancels the opening.
        /// </summary>
        private void Grid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // At the moment this property is never assigned from Xaml, currently it's always from Code Behind
            Grid grid = sender as Grid;
            if (grid == null) return;
            if (grid.ContextMenu == null) return;

            // The model comes from the designer's DataContext, not the grid's; without one the
            // menu opens with whatever visibility was last set.
            FormDesignerWindowModel vm = _parentDesigner.DataContext as FormDesignerWindowModel;
            if (vm == null) return;
            if (vm.IsReadOnly)
            {
                e.Handled = true;
                return;
            }

            // True only if some toolbox group has a selected pointer item, so choosing any other
            // toolbox tool cancels the menu.
            var IsPointerSelected = vm.ToolboxPane.Groups.Any(group => group.Items.Any(item => item.IsPointer && item.IsSelected));
            // The menu needs a layout selection or at least one selected control, and also the
            // pointer. Example: no layout and 0 controls cancels; layout selected with the pointer
            // active proceeds.
            if ((!_parentDesigner.IsLayoutSelected && _parentDesigner.SelectedFormControls.Count == 0) || !IsPointerSelected)
            {
                e.Handled = true;
                return;
            }

            MenuItem addTabPageMenuItem = grid.ContextMenu.Items.OfType<MenuItem>().FirstOrDefault(item => item.Name == "AddTabPageMenuItem");
            MenuItem removeTabPageMenuItem = grid.ContextMenu.Items.OfType<MenuItem>().FirstOrDefault(item => item.Name == "RemoveTabPageMenuItem");
            Separator tabControlItemsSeparator = grid.ContextMenu.Items.OfType<Separator>().FirstOrDefault(item => item.Name == "TabControlItemsSeparator");

            // Counting separately from FirstOrDefault lets two selected tab controls hide the
            // tab-page items even though a first one exists.
            int selectedTabControlCount = _parentDesigner.SelectedFormControls.OfType<FormControlTabControlViewModel>().Count();
            FormControlTabControlViewModel selectedTabControl = _parentDesigner.SelectedFormControls.OfType<FormControlTabControlViewModel>().FirstOrDefault();

            // Make tabcontrol menu items visible in case where there is exactly one TabControl that is selected.
            bool isTabPageItemsVisible = !_parentDesigner.IsLayoutSelected && selectedTabControlCount == 1 && selectedTabControl != null;

            if (addTabPageMenuItem != null)
            {
                addTabPageMenuItem.Visibility = isTabPageItemsVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            if (removeTabPageMenuItem != null)
            {
                removeTabPageMenuItem.Visibility = isTabPageItemsVisible ? Visibility.Visible : Visibility.Collapsed;
                // The short-circuit on isTabPageItemsVisible makes TabPages read only when
                // selectedTabControl is non-null; a single tab control with 0 pages shows Remove
                // but disabled.
                removeTabPageMenuItem.IsEnabled = isTabPageItemsVisible && selectedTabControl.TabPages.Count > 0;
            }
            if (tabControlItemsSeparator != null)
            {
                tabControlItemsSeparator.Visibility = isTabPageItemsVisible ? Visibility.Visible : Visibility.Collapsed;
            }

            // Only the first selected panel is considered; with no panel selected, the header
            // keeps its normal text.
            FormControlPanelViewModel selectedFormControlPanelViewModel = _parentDesigner.SelectedFormControls.OfType<FormControlPanelViewModel>().FirstOrDefault();

            MenuItem generateControlsMenuItem = grid.ContextMenu.Items.OfType<MenuItem>().FirstOrDefault(item => item.Name == "GenerateControlsMenuItem");

            bool isGenerateControlsVisible = _parentDesigner.IsGenerateControlsPossible && _parentDesigner.IsLayoutGenerationEnabled;

            if (generateControlsMenuItem != null)
            {                
                // The "empty" header variant is used only when a selected panel has no controls at
                // all.
                generateControlsMenuItem.Header = selectedFormControlPanelViewModel != null && !selectedFormControlPanelViewModel.Controls.Any() ? 
                    LocalizationService.Localize("FormDesignerContentPane_Grid_GenerateControls_Empty") : LocalizationService.Localize("FormDesignerContentPane_Grid_GenerateControls");

                // Visibility depends only on the two designer flags, not on what is selected.
                generateControlsMenuItem.Visibility = isGenerateControlsVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Acts only when the sender is a MenuItem directly inside a ContextMenu; Handled stops the
        /// Click from bubbling further.
        /// </summary>
        public void AddMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // At the moment this property is never assigned from Xaml, currently it's always from Code Behind
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null) return;
            if (!(menuItem.Parent is ContextMenu)) return;

            _parentDesigner.CreateTabPageForSelectedTabControl();
            e.Handled = true;
        }

        /// <summary>
        /// Same sender checks as AddMenuItem_Click, then removes the selected tab page through the
        /// designer.
        /// </summary>
        public void RemoveMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // At the moment this property is never assigned from Xaml, currently it's always from Code Behind
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null) return;
            if (!(menuItem.Parent is ContextMenu)) return;

            _parentDesigner.DeleteSelectedTabPage();
            e.Handled = true;
        }

        public void GenerateControlsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The flag is checked again at click time, so a click does nothing if generation was
            // disabled after the menu opened.
            if (!_parentDesigner.IsLayoutGenerationEnabled) return;

            // At the moment this property is never assigned from Xaml, currently it's always from Code Behind
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null) return;

            _parentDesigner.GenerateControlsForSelectedPanel();
            e.Handled = true;
        }
        /// <summary>
        /// Reuses the designer's delete-button handler so the menu and the button delete in the
        /// same way; its enabled state follows the button through the binding set in setup.
        /// </summary>
        private void RemoveControlsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // At the moment this property is never assigned from Xaml, currently it's always from Code Behind
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null) return;
            _parentDesigner.DeleteButton_Click(menuItem, e);
        }
    }
}
