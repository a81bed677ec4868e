/*
 * Adds an attached bool property that makes an ItemsControl scroll its inner ScrollViewer while
 * something is dragged close to its top or bottom edge. Setting the property to true hooks
 * PreviewDragOver on the control. Each drag-over event whose pointer lies within 60 units of an
 * edge moves the vertical offset 20 units toward that edge.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class ItemsControlScrollOnDragBehavior
    {
        public static readonly DependencyProperty ScrollOnDragProperty =
            DependencyProperty.RegisterAttached(
                "ScrollOnDrag",
                typeof(bool),
                typeof(ItemsControlScrollOnDragBehavior),
                new PropertyMetadata(false, OnScrollOnDragChanged));

        public static bool GetScrollOnDrag(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollOnDragProperty);
        }

        public static void SetScrollOnDrag(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollOnDragProperty, value);
        }

        private static void OnScrollOnDragChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ItemsControl control))
                return;

            // Unhooking before hooking means the control holds at most one subscription, however
            // often the value changes, and setting false leaves it with none.
            control.PreviewDragOver -= OnContainerPreviewDragOver;

            if ((bool)e.NewValue)
            {
                control.PreviewDragOver += OnContainerPreviewDragOver;
            }
        }

        private static void OnContainerPreviewDragOver(object sender, DragEventArgs e)
        {
            if (!(sender is ItemsControl itemsControl))
                return;

            // If no ScrollViewer is found under the control, there is nothing to scroll and the
            // event is ignored.
            var scrollViewer = UiHelper.FindChild<ScrollViewer>(itemsControl);
            if (scrollViewer == null)
                return;

            var mousePosition = e.GetPosition(itemsControl);
            const double scrollMargin = 60.0;

            // With ActualHeight 400, Y below 60 scrolls up and Y above 340 scrolls down, while Y
            // from 60 to 340 does nothing. Speed depends on how often drag-over fires, because
            // each event adds one 20-unit step.
            if (mousePosition.Y < scrollMargin)
            {
                // Nach oben scrollen
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 20);
            }
            else if (mousePosition.Y > itemsControl.ActualHeight - scrollMargin)
            {
                // Nach unten scrollen
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 20);
            }
        }
    }
}
