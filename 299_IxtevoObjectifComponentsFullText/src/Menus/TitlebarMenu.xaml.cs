/*
 * Title bar menu handlers that open the About box and switch the user interface culture.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Dialogs;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Menus
{
    using System.Globalization;

    public partial class TitlebarMenuCommands
    {
        public void MenuItemShowAboutBox(object sender, RoutedEventArgs e)
        {
            // Ignores the click while an AboutBox is already shown, so a repeated click does not
            // stack a second window.
            if (AboutBox.IsOpen) return;

            var box = new AboutBox();
            box.Show();
        }

        public void MenuItemSetCulture(object sender, RoutedEventArgs e)
        {
            var item = sender as MenuItem;
            if (item == null)
                return;

            // The culture comes from the clicked item's CommandParameter; any other sender or
            // parameter type is ignored.
            var culInfo = item.CommandParameter as CultureInfo;

            if (culInfo != null) LocalizationManager.Instance.CurrentCulture = culInfo;
        }
    }
}
