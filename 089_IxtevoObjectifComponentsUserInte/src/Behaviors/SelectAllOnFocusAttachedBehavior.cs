/*
 * Adds two attached boolean properties for a TextBox, both defaulting to false. SelectAllOnFocus
 * subscribes static GotFocus and GotKeyboardFocus handlers that select all the text.
 * SelectAllOnLoaded subscribes a Loaded handler that makes the box the focused element of its
 * focus scope and selects all. Setting either property back to false removes its handlers, and
 * elements that are not TextBoxes are ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class SelectAllOnFocusAttachedBehavior
    {
        public static readonly DependencyProperty SelectAllOnFocusProperty =
            DependencyProperty.RegisterAttached("SelectAllOnFocus", typeof (bool), typeof (SelectAllOnFocusAttachedBehavior),
                new UIPropertyMetadata(false, OnSelectAllOnFocusChanged));

        public static readonly DependencyProperty SelectAllOnLoadedProperty =
            DependencyProperty.RegisterAttached("SelectAllOnLoaded", typeof (bool), typeof (SelectAllOnFocusAttachedBehavior),
                new UIPropertyMetadata(false, OnSelectAllOnLoadChanged));

        public static bool GetSelectAllOnFocus(DependencyObject obj)
        {
            return (bool)obj.GetValue(SelectAllOnFocusProperty);
        }

        public static void SetSelectAllOnFocus(DependencyObject obj, bool value)
        {
            obj.SetValue(SelectAllOnFocusProperty, value);
        }

        public static bool GetSelectAllOnLoaded(DependencyObject obj)
        {
            return (bool)obj.GetValue(SelectAllOnLoadedProperty);
        }

        public static void SetSelectAllOnLoaded(DependencyObject obj, bool value)
        {
            obj.SetValue(SelectAllOnLoadedProperty, value);
        }

        /// <summary>
        /// The callback fires only when the value actually changes, so true is never applied twice
        /// in a row and each handler is added once.
        /// </summary>
        private static void OnSelectAllOnFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var txtBox = d as TextBox;
            if (txtBox == null)
            {
                return;
            }
            if (!(e.NewValue is bool))
            {
                return;
            }
            if ((bool) e.NewValue)
            {
                txtBox.GotFocus += OnGotFocus;
                txtBox.GotKeyboardFocus += OnGotKeyboardFocus;
            }
            else
            {
                txtBox.GotFocus -= OnGotFocus;
                txtBox.GotKeyboardFocus -= OnGotKeyboardFocus;
            }
        }

        private static void OnSelectAllOnLoadChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var txtBox = d as TextBox;
            if (txtBox == null)
            {
                return;
            }
            if (!(e.NewValue is bool))
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                txtBox.Loaded += OnLoaded;
            }
            else
            {
                txtBox.Loaded -= OnLoaded;
            }
        }

        /// <summary>
        /// With both handlers attached, one focus change can run SelectAll in each of them. Each
        /// handler also queues a ContextIdle Focus call, which runs after pending input and layout
        /// work.
        /// </summary>
        private static void OnGotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null || !textBox.IsEnabled)
            {
                return;
            }
            Keyboard.Focus(textBox); //workaround for tabbing
            // workaround for double click
            textBox.Dispatcher.BeginInvoke(
                DispatcherPriority.ContextIdle,
                new Action(() => textBox.Focus())
                );
            textBox.SelectAll();
        }

        /// <summary>
        /// Disabled boxes are skipped, but unlike OnLoaded, read-only boxes still get their text
        /// selected here.
        /// </summary>
        private static void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null || !textBox.IsEnabled)
            {
                return;
            }
            textBox.Dispatcher.BeginInvoke(
                DispatcherPriority.ContextIdle,
                new Action(() => textBox.Focus())
                );
            textBox.SelectAll();
            
        }

        /// <summary>
        /// Skips disabled and read-only boxes. For the others it sets logical focus within the
        /// box's focus scope before selecting, without calling Keyboard.Focus.
        /// </summary>
        private static void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var txtBox = sender as TextBox;
            if (txtBox == null)
            {
                return;
            }
            if (!txtBox.IsEnabled || txtBox.IsReadOnly)
            {
                return;
            }
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(txtBox), txtBox);
            txtBox.SelectAll();
        }
    }
}
