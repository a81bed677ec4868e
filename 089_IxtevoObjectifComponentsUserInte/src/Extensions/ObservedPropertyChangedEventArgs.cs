/*
 * Routed event arguments carrying the name of a changed property, which UiElementPropertyObserver
 * writes in before raising them.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    public class ObservedPropertyChangedEventArgs : RoutedEventArgs
    {
        public string ChangedProperty { get; set; }

        public ObservedPropertyChangedEventArgs(RoutedEvent routedEvent, string changedProperty) : base(routedEvent)
        {
            ChangedProperty = changedProperty;
        }
    }
}
