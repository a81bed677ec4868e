/*
 * Exposes whether the left mouse button is currently held down on this content control through the
 * IsPressed dependency property, so styles and triggers can react to a press. A static constructor
 * registers class-wide preview handlers for mouse down and mouse up. The down handler sets the
 * flag, the up handler clears it, and both ignore every button except the left one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class ExtendedContentControl : ContentControl
    {
        /// <summary>
        /// Starts false; within this class only the two preview handlers below write it.
        /// </summary>
        public static readonly DependencyProperty IsPressedProperty =
            DependencyProperty.Register("IsPressed",
                typeof(bool),
                typeof(ExtendedContentControl),
                new FrameworkPropertyMetadata(false));

        public bool IsPressed
        {
            get { return (bool)GetValue(IsPressedProperty); }
            set { SetValue(IsPressedProperty, value); }
        }

        static ExtendedContentControl()
        {
            // Passing true for handledEventsToo makes these handlers run even after a child
            // element has marked the tunnelling preview event handled.
            EventManager.RegisterClassHandler(
                typeof(ExtendedContentControl),
                Mouse.PreviewMouseDownEvent,
                new MouseButtonEventHandler(OnPreviewMouseButtonDown),
                true);

            EventManager.RegisterClassHandler(
                typeof(ExtendedContentControl),
                Mouse.PreviewMouseUpEvent,
                new MouseButtonEventHandler(OnPreviewMouseButtonUp),
                true);
        }

        private static void OnPreviewMouseButtonDown(object sender,
            MouseButtonEventArgs e)
        {
            var c = sender as ExtendedContentControl;
            if (c == null) return;

            if (e.ChangedButton == MouseButton.Left)
            {
                c.SetValue(IsPressedProperty, true);
            }
        }

        private static void OnPreviewMouseButtonUp(object sender,
            MouseButtonEventArgs e)
        {
            var c = sender as ExtendedContentControl;
            if (c == null) return;

            if (e.ChangedButton == MouseButton.Left)
            {
                c.SetValue(IsPressedProperty, false);
            }
        }
    }
}
