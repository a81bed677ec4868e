/*
 * Gives every context menu item the menu item style found from its container. Separators get an
 * empty Style so that style does not reach them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Selectors
{
    /// <summary>
    /// Selects a style for anything that isn't a separator
    /// </summary>
    public class SeparatedContextMenuStyleSelector : StyleSelector
    {
        public static SeparatedContextMenuStyleSelector Instance = new SeparatedContextMenuStyleSelector();

        public override Style SelectStyle(object item, DependencyObject container)
        {
            // The container must be a FrameworkElement; otherwise this cast throws.
            var contentControl = (FrameworkElement)container;
            if (item is Separator)
            {
                return new Style();
            }

            return contentControl.TryFindResource("WorkspaceTabContextMenuItemStyle") as Style;
        }
    }
}
