/*
 * Menu handlers defined in a resource dictionary. One opens the About box, and the other switches
 * the application culture from the clicked menu item.
 */
using System.Threading;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Globalization;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Menus
{
    /// <summary>
    /// Interaction logic for WorkspaceMenu.xaml
    /// </summary>
    public partial class WorkspaceMenuCommands : ResourceDictionary
    {
        public void MenuItemShowAboutBox(object sender, RoutedEventArgs e)
        {
            // if the About dialog is already showing, do not display another one 
            if (AboutBox.IsOpen)
            {
                return;
            }
            var aboutBox = new AboutBox();
            // Show is not modal, so the AboutBox.IsOpen check above is the only thing that limits
            // the box to a single instance.
            aboutBox.Show();
        }


        public void MenuItemSetCulture(object sender, RoutedEventArgs e)
        {
            var item = sender as MenuItem;
            // Only a MenuItem sender can carry the culture, so any other sender does nothing.
            if (item == null)
            {
                return;
            }
            var requestedCulture = item.CommandParameter as CultureInfo;
            var currentUiCulture = Thread.CurrentThread.CurrentUICulture;
            if (requestedCulture != null)
            {
                // The culture is changed through the LocalizationManager singleton. A
                // CommandParameter that is not a CultureInfo leaves the culture as it is.
                LocalizationManager.Instance.CurrentCulture = requestedCulture;
            }
        }
    }
}
