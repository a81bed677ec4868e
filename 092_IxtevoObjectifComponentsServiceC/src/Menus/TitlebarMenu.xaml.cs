/*
 * Click handlers for title bar menu items. One opens the about box unless it is already open. The
 * other switches the localization culture to the CultureInfo carried in the clicked item's
 * CommandParameter.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Dialogs;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Globalization;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Menus
{
    public partial class TitlebarMenuCommands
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
            if (!(sender is MenuItem mitem))
            {
                return;
            }

            // A parameter that is not a CultureInfo, or a sender that is not a MenuItem, leaves
            // the culture unchanged.
            if (mitem.CommandParameter is CultureInfo cultureInfo)
            {
                LocalizationManager.Instance.CurrentCulture = cultureInfo;
            }
        }
    }
}
