/*
 * Click handlers for title-bar menu items, attached to a resource dictionary. One opens the About
 * window unless one is already loaded. The other switches the UI language by assigning the menu
 * item's CultureInfo to the shared LocalizationManager.
 */
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.Dialogs;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.Menus
{
    /// <summary>
    /// Interaction logic for TitlebarMenuCommands.xaml
    /// </summary>
    public partial class TitlebarMenuCommands : ResourceDictionary
    {
        public void MenuItemShowAboutBox(object sender, RoutedEventArgs e)
        {
            if (AboutBox.IsOpen)
            {
                return;
            }

            var aboutBox = new AboutBox();
            aboutBox.Show();
        }

        public void MenuItemSetCulture(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem menu))
            {
                return;
            }

            // The target culture comes from the item's CommandParameter, and items without a
            // CultureInfo there are ignored.
            if (!(menu.CommandParameter is CultureInfo neededUiCulture))
            {
                return;
            }

            if (neededUiCulture != null)
            {
                LocalizationManager.Instance.CurrentCulture = neededUiCulture;
            }
        }

    }
}
