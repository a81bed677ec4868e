/*
 * Stops an element from handling the mouse wheel itself. Its preview wheel event is marked
 * handled, and a new MouseWheel event with the same device, timestamp and delta is raised on its
 * visual parent instead.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class PassMouseWheelToParentBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseWheel += OnPreviewMouseWheel;
        }

        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // An event that is already handled is neither changed nor forwarded.
            if (e.Handled) { return; }

            // The element keeps none of the wheel input; only the copy raised below carries it on.
            e.Handled = true;
            var eventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent,
                Source = sender
            };
            // If the visual parent is missing or is not a UIElement, the event is swallowed and
            // goes nowhere.
            if (VisualTreeHelper.GetParent((DependencyObject)sender) is UIElement parent)
            {
                parent.RaiseEvent(eventArgs);
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseWheel -= OnPreviewMouseWheel;
            base.OnDetaching();
        }
    }
}
