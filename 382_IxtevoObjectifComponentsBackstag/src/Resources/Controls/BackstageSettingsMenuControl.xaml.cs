/*
 * Drives the system section of the backstage menu, which has two items: system and system
 * settings. When the control becomes visible, it makes the system menu active unless one of these
 * two menus is already active. Each ActiveMenu change on the shared backstage view model checks
 * the item that matches the active menu type. A data context change hooks that PropertyChanged
 * event, and clicking a command closes the enclosing popup.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.ComponentModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for BackstageSettingsMenuControl.xaml
	/// </summary>
	public partial class BackstageSettingsMenuControl : UserControl
	{
		public BackstageSettingsMenuControl()
		{
			InitializeComponent();
            // The system item starts checked, matching the menu that becoming visible normally
            // activates.
            SystemMenuItem.IsChecked = true;
        }

        /// <summary>
        /// Closes the nearest Popup ancestor, if any.
        /// </summary>
        private void OnCommandClick(object sender, RoutedEventArgs e)
        {
            // workaround to close the popup
            Popup popup = UiHelper.TryFindParent<Popup>(this);
            if (popup != null)
            {
                popup.IsOpen = false;
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property.Name == "DataContext")
            {
                if (e.NewValue is ApplicationViewModel applicationViewModel && applicationViewModel.BackstageMenu != null)
                {
                    var backstageMenu = (ViewModel)(applicationViewModel.BackstageMenu as BackstageMenuViewModel);
                    // Detach then attach, so that reassigning the same view model does not add a
                    // second handler.
                    backstageMenu.PropertyChanged -= BackstageMenu_PropertyChanged;
                    backstageMenu.PropertyChanged += BackstageMenu_PropertyChanged;
                    CheckActiveMenu();
                }
            }

            if (e.Property.Name == "IsVisible")
            {
                if (e.NewValue as bool? == true)
                {
                    var backstageMenuViewModel = (DataContext as ApplicationViewModel).BackstageMenu as BackstageMenuViewModel;

                    // We need a check here as ActiveMenu might already have been set to SystemMenu.
                    if (!(backstageMenuViewModel.ActiveMenu is SystemMenuViewModel || backstageMenuViewModel.ActiveMenu is SystemSettingsMenuViewModel))
                    {
                        // Example: when ActiveMenu is a SystemSettingsMenuViewModel, the guard
                        // skips this line, the settings submenu stays active, and CheckActiveMenu
                        // keeps SystemSettingsMenuItem checked; when ActiveMenu is a create menu,
                        // it switches to the system menu.
                        backstageMenuViewModel.ActiveMenu = backstageMenuViewModel.SystemMenu;
                    }
                }
            }
        }

        private void BackstageMenu_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ActiveMenu")
            {
                CheckActiveMenu();
            }
        }

        /// <summary>
        /// Reads the active menu from ApplicationService.BackstageMenu. The first matching type
        /// wins, and any other menu type leaves both items as they are.
        /// </summary>
        private void CheckActiveMenu()
        {
            if (ApplicationService.BackstageMenu.ActiveMenu is SystemMenuViewModel)
            {
                SystemMenuItem.IsChecked = true;
            }
            else if (ApplicationService.BackstageMenu.ActiveMenu is SystemSettingsMenuViewModel)
            {
                SystemSettingsMenuItem.IsChecked = true;
            }
        }
    }
}
