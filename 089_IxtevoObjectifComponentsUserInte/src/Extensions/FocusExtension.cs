using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions {
    /// <summary>
    /// Provides a Focus extension.
    /// </summary>
    public static class FocusExtension {
        /// <summary>
        /// Gets if a control should have focus.
        /// </summary>
        /// <param name="obj">The control.</param>
        /// <returns>
        /// True if the control should have focus; otherwise false.
        /// </returns>
        public static bool GetIsFocused(DependencyObject obj) {
            return (bool) obj.GetValue(IsFocusedProperty);
        }

        /// <summary>
        /// Sets if a control should have focus.
        /// </summary>
        /// <param name="obj">The control.</param>
        /// <param name="value">True if it should have focus; otherwise false.</param>
        public static void SetIsFocused(DependencyObject obj, bool value) {
            obj.SetValue(IsFocusedProperty, value);
        }

        /// <summary>
        /// Registers the attached property IsFocused.
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached(
                "IsFocused",
#pragma warning disable 612
                typeof (bool),
#pragma warning restore 612
                typeof (FocusExtension),
                new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));

        /// <summary>
        /// Sets the focus on <paramref name="d"/> or its child TextBox when its IsFocused attached property becomes true.
        /// </summary>
        /// <param name="d">The DependencyObject whose IsFocused attached property has changed.</param>
        /// <param name="e">The event data.</param>
        private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // Non-UIElements cannot take keyboard focus, so setting the property on them has no
            // effect.
            var uiElement = d as UIElement;
            if (uiElement == null) {
                return;
            }

            var newValue = (bool) e.NewValue;
            // Only the change to true acts; going back to false does not move focus away, and
            // setting true again while already true raises no change callback.
            if (!newValue) {
                return;
            }

            // Check if component itself can get focus and Attempt to move focus to child TextBox
            var target = uiElement as TextBox ?? UiHelper.FindChild<TextBox>(uiElement);
            if (target == null) {
                return;
            }

            // Focus is deferred to ContextIdle so it runs after layout and templates have been
            // applied; focusing at once can fail while the TextBox is not yet loaded or visible.
            target.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action) (() => target.Focus()));
        }
    }
}
