/*
 * Takes mouse-wheel handling away from a UIElement and passes the wheel on as a new MouseWheel
 * event raised from the same element, so enclosing elements can react instead. The IsEnabled
 * dependency property switches the PreviewMouseWheel hook on and off, both when the behavior is
 * attached and later through its change callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public sealed class IgnoreMouseWheelBehavior : Behavior<UIElement>
    {
        #region Dependency properties

        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(
            "IsEnabled",
            typeof (bool),
            typeof (IgnoreMouseWheelBehavior),
            new PropertyMetadata(true, OnIsEnabledChanged));

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement associatedObject = ((IgnoreMouseWheelBehavior)d).AssociatedObject;
            if (associatedObject == null)
                return;

            // Removing the handler before adding it again keeps it from being subscribed twice
            // when IsEnabled is set to true more than once.
            associatedObject.PreviewMouseWheel -= AssociatedObjectPreviewMouseWheel;
            if (((bool)e.NewValue))
                associatedObject.PreviewMouseWheel += AssociatedObjectPreviewMouseWheel;
        }

        #endregion

        protected override void OnAttached()
        {
            base.OnAttached();
            if (IsEnabled)
                AssociatedObject.PreviewMouseWheel += AssociatedObjectPreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseWheel -= AssociatedObjectPreviewMouseWheel;
            base.OnDetaching();
        }

        #region Event
        private static void AssociatedObjectPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the preview handled stops the original wheel event. The copy raised on the
            // sender bubbles upward from it, so elements inside the sender never see the wheel,
            // while its ancestors still do.
            e.Handled = true;
            MouseWheelEventArgs wheelArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            wheelArgs.RoutedEvent = UIElement.MouseWheelEvent;
            ((UIElement)sender).RaiseEvent(wheelArgs);
        }
        #endregion
    }
}
