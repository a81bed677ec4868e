/*
 * Title bar menu click handlers held in a resource dictionary: one shows the about box unless it
 * is already open, the other sets the localization manager's culture from the clicked menu item.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer.Dialogs;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer.Menus
{
    public class TitlebarMenuCommands : ResourceDictionary
    {
        public void MenuItemShowAboutBox(object sender, RoutedEventArgs e)
        {
            if (AboutBox.IsOpen) return;
            var aboutBox = new AboutBox();
            aboutBox.Show();
        }

        public void MenuItemSetCulture(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem menuItem)) return;
            var culture = menuItem.CommandParameter as CultureInfo;
            // A CommandParameter that is not a CultureInfo leaves the current culture unchanged.
            if (culture != null)
                LocalizationManager.Instance.CurrentCulture = culture;
        }
    }
}
