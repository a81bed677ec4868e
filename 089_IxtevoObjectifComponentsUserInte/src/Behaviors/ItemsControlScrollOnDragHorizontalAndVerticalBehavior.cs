/*
 * Scrolls views automatically while something is dragged over an ItemsControl that has the
 * ScrollOnDrag attached property set to true. Setting the property adds or removes a
 * PreviewDragOver handler. Each drag-over event nudges a ScrollViewer inside the control
 * vertically near its top or bottom edge. It also nudges a ScrollViewer named HorizontalScrollBar
 * sideways near the edges of a DockPanel named ViewMainContainer.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class ItemsControlScrollOnDragHorizontalAndVerticalBehavior
    {
        /// <summary>
        /// Defaults to false, so no handler is attached until the property is set to true.
        /// </summary>
        public static readonly DependencyProperty ScrollOnDragProperty =
            DependencyProperty.RegisterAttached("ScrollOnDrag", typeof(bool),
            typeof(ItemsControlScrollOnDragHorizontalAndVerticalBehavior), new PropertyMetadata(false, OnScrollOnDragChanged));

        public static bool GetScrollOnDrag(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollOnDragProperty);
        }

        public static void SetScrollOnDrag(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollOnDragProperty, value);
        }

        static void OnScrollOnDragChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var container = d as ItemsControl;

            if (container == null)
            {
                return;
            }

            // Removing before adding keeps a single subscription when true is set repeatedly, and
            // leaves none once the property becomes false.
            container.PreviewDragOver -= OnContainerPreviewDragOver;

            if ((bool)e.NewValue)
            {
                container.PreviewDragOver += OnContainerPreviewDragOver;
            }
        }

        static void OnContainerPreviewDragOver(object sender, DragEventArgs e)
        {
            var container = sender as ItemsControl;
            if (container == null)
            {
                return;
            }

            var scrollViewer = UiHelper.FindChild<ScrollViewer>(container);
            ScrollViewer horizontalScrollViewer = UiHelper.TryFindParent<ScrollViewer>(container, "HorizontalScrollBar");
            DockPanel viewMainContainer = UiHelper.TryFindParent<DockPanel>(container, "ViewMainContainer");

            var position = e.GetPosition(container);

            // Edge zones are 60 units inside the container; with ActualHeight 400, Y below 60
            // scrolls up 20 and Y above 340 scrolls down 20.
            if (scrollViewer != null && position.Y < 60)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 20);
            }
            else if (scrollViewer != null && position.Y > container.ActualHeight - 60)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 20);
            }

            // Vertical scrolling has already run, so a missing viewer or panel only skips the
            // horizontal step.
            if (horizontalScrollViewer == null || viewMainContainer == null)
            {
                return;
            }

            // Measured against the DockPanel, not the ItemsControl, so its 50-unit margins decide
            // the horizontal scroll.
            var horizontalPosition = e.GetPosition(viewMainContainer);

            if (horizontalPosition.X < 50)
            {
                horizontalScrollViewer.ScrollToHorizontalOffset(horizontalScrollViewer.HorizontalOffset - 25);
            }

            else if (horizontalPosition.X > viewMainContainer.ActualWidth - 50)
            {
                horizontalScrollViewer.ScrollToHorizontalOffset(horizontalScrollViewer.HorizontalOffset + 25);
            }
        }
    }
}
