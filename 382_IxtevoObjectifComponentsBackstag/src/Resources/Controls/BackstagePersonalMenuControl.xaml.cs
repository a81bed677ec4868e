/*
 * Drives the personal section of the backstage menu and its language switch. When the control
 * becomes visible, it makes the personal menu active on the shared backstage view model, and every
 * later ActiveMenu change checks the personal item again, whatever menu is active. Two toggles set
 * the localization manager's culture to en-US or de-DE. Their Unchecked handlers check an option
 * again when it is cleared while the other option is not checked. Clicking a command closes the
 * enclosing popup.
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
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Globalization;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for BackstagePersonalMenuControl.xaml
	/// </summary>
	public partial class BackstagePersonalMenuControl : UserControl
	{
        public BackstagePersonalMenuControl()
		{
			InitializeComponent();
            PersonalMenuItem.IsChecked = true;
            // The match is exact, so any other culture, such as en-GB or fr-FR, shows the German
            // option as checked.
            if (LocalizationManager.Instance.CurrentCulture.IetfLanguageTag == "en-US")
            {
                SwitchToEnglish.IsChecked = true;
            }
            else
            {
                SwitchToGerman.IsChecked = true;
            }
		}

		/// <summary>
		/// Closes the nearest Popup ancestor when there is one; outside a popup the click changes
		/// nothing here.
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
                    // Detaching first means a repeated assignment of the same view model still
                    // leaves one handler from this control, not two.
                    backstageMenu.PropertyChanged -= BackstageMenu_PropertyChanged;
                    backstageMenu.PropertyChanged += BackstageMenu_PropertyChanged;
                    CheckActiveMenu();
                }
            }

            if (e.Property.Name == "IsVisible")
            {
                // Only a boxed true passes; becoming hidden, or a null value, skips the
                // assignment.
                if (e.NewValue as bool? == true)
                {
                    BackstageMenuViewModel backstageMenuViewModel = (DataContext as ApplicationViewModel).BackstageMenu as BackstageMenuViewModel;
                    backstageMenuViewModel.ActiveMenu = backstageMenuViewModel.PersonalMenu;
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
        /// Checks the personal item on every ActiveMenu change without looking at which menu is now
        /// active.
        /// </summary>
        private void CheckActiveMenu()
        {
            PersonalMenuItem.IsChecked = true;
        }

        private void SwitchToGerman_Checked(object sender, RoutedEventArgs e)
        {
            // Looks up the culture by its IETF tag and hands it to the shared localization manager
            // instance, which the constructor also reads to pick the initial option.
            LocalizationManager.Instance.CurrentCulture = CultureInfo.GetCultureInfoByIetfLanguageTag("de-DE");
        }

        private void SwitchToEnglish_Checked(object sender, RoutedEventArgs e)
        {
            LocalizationManager.Instance.CurrentCulture = CultureInfo.GetCultureInfoByIetfLanguageTag("en-US");
        }

        private void SwitchToGerman_Unchecked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so this matches only an explicit false. If German is
            // cleared while English is false, German is checked again; if German is cleared
            // because English became true, it stays cleared.
            if (SwitchToEnglish.IsChecked == false)
            {
                SwitchToGerman.IsChecked = true;
            }
        }

        private void SwitchToEnglish_Unchecked(object sender, RoutedEventArgs e)
        {
            // Mirrors the German case, so that one of the two options stays checked after a plain
            // clear.
            if (SwitchToGerman.IsChecked == false)
            {
                SwitchToEnglish.IsChecked = true;
            }
        }
    }
}
