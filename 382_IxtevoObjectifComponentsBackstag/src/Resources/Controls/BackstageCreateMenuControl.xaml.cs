/*
 * Drives the create section of the backstage menu. It keeps the create menu item checked while the
 * shared backstage view model's active menu is a create menu, and it makes the create menu active
 * whenever the control becomes visible. A data context change hooks the backstage menu's
 * PropertyChanged event, so that ActiveMenu changes made elsewhere re-run the check. Clicking a
 * command closes the enclosing popup, if there is one.
 */
using System.ComponentModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for BackstageCreateMenuControl.xaml
	/// </summary>
	public partial class BackstageCreateMenuControl : UserControl
	{
		public BackstageCreateMenuControl()
		{
			InitializeComponent();
            // Starts checked so the item shows as selected before any data context or active menu
            // is known.
            CreateMenuItem.IsChecked = true;
        }

        /// <summary>
        /// Walks up from this control to the nearest Popup ancestor and closes it; when the control
        /// is not hosted in a popup, nothing happens.
        /// </summary>
        private void OnCommandClick(object sender, RoutedEventArgs e)
        {
            // workaround to close the popup
            var popup = UiHelper.TryFindParent<Popup>(this);
            if (popup != null)
            {
                popup.IsOpen = false;
            }
        }

        /// <summary>
        /// Runs for every dependency property change, so each branch filters by property name.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property.Name == "DataContext")
            {
                if (e.NewValue is ApplicationViewModel applicationViewModel && applicationViewModel.BackstageMenu != null)
                {
                    var backstageMenu = (ViewModel)(applicationViewModel.BackstageMenu as BackstageMenuViewModel);
                    // Removing before adding keeps this control to at most one subscription when
                    // the same view model is assigned again, because removing a handler that is
                    // not attached has no effect.
                    backstageMenu.PropertyChanged -= BackstageMenu_PropertyChanged;
                    backstageMenu.PropertyChanged += BackstageMenu_PropertyChanged;
                    // Syncs at once, because the active menu may already have been set before the
                    // subscription existed.
                    CheckActiveMenu();
                }

            }
            if (e.Property.Name == "IsVisible")
            {
                // The boxed new value matches only when it is true, so hiding the control leaves
                // ActiveMenu unchanged.
                if (e.NewValue as bool? == true)
                {
                    var backstageMenuViewModel = (this.DataContext as ApplicationViewModel).BackstageMenu as BackstageMenuViewModel;
                    backstageMenuViewModel.ActiveMenu = backstageMenuViewModel.CreateMenu;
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

        private void CheckActiveMenu()
        {
            // Reads the active menu from ApplicationService.BackstageMenu rather than from the
            // data context; any other menu type leaves the item's checked state as it is.
            if (ApplicationService.BackstageMenu.ActiveMenu is CreateMenuViewModel)
            {
                CreateMenuItem.IsChecked = true;
            }
        }
    }
}
