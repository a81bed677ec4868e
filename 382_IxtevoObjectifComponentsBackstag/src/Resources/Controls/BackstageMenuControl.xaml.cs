/*
 * Keeps the backstage menu's checked item in step with the active menu view model, and closes the
 * enclosing popup when a command is clicked. When the DataContext becomes an ApplicationViewModel,
 * the control subscribes to its backstage menu view model's PropertyChanged and checks the item
 * for the current ActiveMenu; each later ActiveMenu change repeats that check. When the control
 * becomes visible, it resets ActiveMenu to the organization or project root menu if the current
 * one belongs to neither the active organization nor the active project. CheckActiveMenu reads the
 * active menu from ApplicationService.BackstageMenu, not from the DataContext.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Controls
{
    /// <summary>
    /// Interaction logic for BackstageMenuControl.xaml
    /// </summary>
    public partial class BackstageMenuControl : UserControl
    {
        #region Construction

        public BackstageMenuControl()
        {
            InitializeComponent();
            // Project is handled before organization, so when both items are visible the
            // organization item is the last one set to checked.
            if(ProjectMenuItem.IsVisible)
            {
                ProjectMenuItem.IsChecked = true;
            }
            if(OrganizationMenuItem.IsVisible)
            {
                OrganizationMenuItem.IsChecked = true;
            }
        }

        #endregion Construction

        #region Event handling
        
        private void OnCommandClick(object sender, RoutedEventArgs e)
        {
            // The control may be hosted outside a popup; then no parent is found and the click
            // closes nothing.
            Popup popup = UiHelper.TryFindParent<Popup>(this);
            if(popup != null)
            {
                popup.IsOpen = false;
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Any DataContext that is not an ApplicationViewModel is ignored here, and so are
            // menus that are null.
            if(e.Property.Name == "DataContext" && e.NewValue is ApplicationViewModel)
            {
                ApplicationViewModel applicationViewModel = e.NewValue as ApplicationViewModel;
                if(applicationViewModel.BackstageMenu != null)
                {
                    ViewModel backstageMenu = applicationViewModel.BackstageMenu as BackstageMenuViewModel;
                    // Removing the handler before adding it keeps a single subscription when the
                    // same menu view model arrives through repeated DataContext changes.
                    backstageMenu.PropertyChanged -= BackstageMenu_PropertyChanged;
                    backstageMenu.PropertyChanged += BackstageMenu_PropertyChanged;
                    // An already-set ActiveMenu raises no change event, so the checked item is
                    // synced directly.
                    CheckActiveMenu();
                }
            }
            else if(e.Property.Name == "IsVisible")
            {
                // Only acts on becoming visible. It assumes the DataContext is already an
                // ApplicationViewModel.
                if((bool)e.NewValue)
                {
                    BackstageMenuViewModel viewModel = ((ApplicationViewModel)DataContext).BackstageMenu as BackstageMenuViewModel;
                    // An active organization takes precedence: when both an organization and a
                    // project are active, only the organization branch runs.
                    if(ApplicationService.WorkspaceMenu.HasActiveOrganization())
                    {
                        // Any of the five organization pages is kept as it is; any other active
                        // menu is replaced by the organization root menu.
                        if(!(viewModel.ActiveMenu is OrganizationMenuViewModel) &&
                           !(viewModel.ActiveMenu is OrganizationSettingsMenuViewModel) &&
                           !(viewModel.ActiveMenu is OrganizationImportMenuViewModel) &&
                           !(viewModel.ActiveMenu is OrganizationExportMenuViewModel) &&
                           !(viewModel.ActiveMenu is OrganizationShareMenuViewModel))
                        {
                            // If the view model raises PropertyChanged for ActiveMenu, this
                            // assignment reaches CheckActiveMenu through
                            // BackstageMenu_PropertyChanged.
                            viewModel.ActiveMenu = viewModel.OrganizationMenu;
                        }
                    }
                    else if(ApplicationService.WorkspaceMenu.HasActiveProject())
                    {
                        // Same rule for projects, with six accepted pages including revisions.
                        if(!(viewModel.ActiveMenu is ProjectMenuViewModel) &&
                           !(viewModel.ActiveMenu is ProjectSettingsMenuViewModel) &&
                           !(viewModel.ActiveMenu is ProjectImportMenuViewModel) &&
                           !(viewModel.ActiveMenu is ProjectExportMenuViewModel) &&
                           !(viewModel.ActiveMenu is ProjectShareMenuViewModel) &&
                           !(viewModel.ActiveMenu is ProjectRevisionMenuViewModel))
                        {
                            viewModel.ActiveMenu = viewModel.ProjectMenu;
                        }
                    }
                }
            }
        }

        private void BackstageMenu_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names are ignored, so only a change of the active page updates the
            // check marks.
            if(e.PropertyName == "ActiveMenu")
            {
                CheckActiveMenu();
            }
        }

        /// <summary>
        /// Maps the active menu's runtime type to its menu item, and the first matching type wins.
        /// A null or unlisted ActiveMenu leaves every item as it is.
        /// </summary>
        private void CheckActiveMenu()
        {
            if(ApplicationService.BackstageMenu.ActiveMenu is OrganizationMenuViewModel)
            {
                OrganizationMenuItem.IsChecked = true;
            }
            else if(ApplicationService.BackstageMenu.ActiveMenu is OrganizationSettingsMenuViewModel)
            {
                OrganizationSettingsMenuItem.IsChecked = true;
            }
            else if(ApplicationService.BackstageMenu.ActiveMenu is OrganizationImportMenuViewModel)
            {
                OrganizationImportMenuItem.IsChecked = true;
            }
            else if(ApplicationService.BackstageMenu.ActiveMenu is OrganizationExportMenuViewModel)
            {
                OrganizationExportMenuItem.IsChecked = true;
            }
            else if(ApplicationService.BackstageMenu.ActiveMenu is OrganizationShareMenuViewModel)
            {
                OrganizationShareMenuItem.IsChecked = true;
            }
            else if(ApplicationService.BackstageMenu.ActiveMenu is ProjectMenuViewModel)
            {
                ProjectMenuItem.IsChecked = true;
            }
            else if(ApplicationService.BackstageMenu.ActiveMenu is ProjectSettingsMenuViewModel)
            {
                ProjectSettingsMenuItem.IsChecked = true;
            }
            else if(ApplicationService.BackstageMenu.ActiveMenu is ProjectImportMenuViewModel)
            {
                ProjectImportMenuItem.IsChecked = true;
            }
            else if(ApplicationService.BackstageMenu.ActiveMenu is ProjectExportMenuViewModel)
            {
                ProjectExportMenuItem.IsChecked = true;
            }
            else if(ApplicationService.BackstageMenu.ActiveMenu is ProjectShareMenuViewModel)
            {
                ProjectShareMenuItem.IsChecked = true;
            }
            else if(ApplicationService.BackstageMenu.ActiveMenu is ProjectRevisionMenuViewModel)
            {
                ProjectRevisionsMenuItem.IsChecked = true;
            }
        }

        #endregion Event handling
    }
}
