/*
 * A plain button whose only change is pointing its default style lookup at its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class NavigationBarButton : Button
    {
        static NavigationBarButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationBarButton), new FrameworkPropertyMetadata(typeof(NavigationBarButton)));
        }
    }
}
