/*
 * Attached properties for TabControl. MarkFirstTab flags the first visible TabItem through
 * ExtendedTabItem and, if a hidden tab is selected, selects that first visible tab instead.
 * FixCtrlTabBug hooks PreviewKeyDown so that Ctrl+Tab is marked handled at the tab control and
 * re-raised as a KeyDown on the nearest ContentPane ancestor, or on the Window if there is none.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    public class ExtendedTabControl : DependencyObject
    {
        public static readonly DependencyProperty FixCtrlTabBugProperty =
            DependencyProperty.RegisterAttached("FixCtrlTabBug", typeof(bool), typeof(ExtendedTabControl),
                new PropertyMetadata(false, OnFixCtrlTabBug));

        public static readonly DependencyProperty MarkFirstTabProperty =
            DependencyProperty.RegisterAttached("MarkFirstTab",
                typeof(bool), typeof(ExtendedTabControl),
                new FrameworkPropertyMetadata(false, OnMarkFirstTabChanged));

        [AttachedPropertyBrowsableForType(typeof(TabControl))]
        public static bool GetMarkFirstTab(DependencyObject obj)
        {
            return (bool)obj.GetValue(MarkFirstTabProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(TabControl))]
        public static void SetMarkFirstTab(DependencyObject obj, bool value)
        {
            obj.SetValue(MarkFirstTabProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(TabControl))]
        public static bool GetFixCtrlTabBug(DependencyObject obj)
        {
            return (bool)obj.GetValue(FixCtrlTabBugProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(TabControl))]
        public static void SetFixCtrlTabBug(DependencyObject obj, bool value)
        {
            obj.SetValue(FixCtrlTabBugProperty, value);
        }

        /// <summary>
        /// Runs on every change of the value and does not read it. Only items that are TabItem
        /// instances are considered, and with no items or no visible tab nothing happens.
        /// </summary>
        private static void OnMarkFirstTabChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tabControl = d as ItemsControl;
            if (tabControl == null || tabControl.Items.Count == 0)
            {
                return;
            }

            var tabItems = tabControl.Items.OfType<TabItem>();
            var firstVisibleTabItem = tabItems.FirstOrDefault(i => i.Visibility == Visibility.Visible);
            // True when the selected tab is not Visible (hidden or collapsed); the selection move
            // below replaces that selection.
            bool willSelectNewTabAfterFirstVisibleSet = tabItems.Any(item => item.Visibility != Visibility.Visible &&
                                                                             Selector.GetIsSelected(item));

            if (firstVisibleTabItem != null)
            {
                ExtendedTabItem.SetIsFirstTab(firstVisibleTabItem, true);
                if (willSelectNewTabAfterFirstVisibleSet)
                {
                    Selector.SetIsSelected(firstVisibleTabItem, true);
                }
            }
        }

        /// <summary>
        /// Removing the handler when the old value was true and adding it when the new value is
        /// true keeps at most one subscription per tab control across toggles. The handlers are
        /// static, so no per-instance state is kept.
        /// </summary>
        private static void OnFixCtrlTabBug(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tabControl = d as TabControl;
            if (tabControl == null)
            {
                return;
            }

            if ((bool)e.OldValue)
            {
                tabControl.PreviewKeyDown -= OnCtrlTabPreviewKeyDown;
            }

            if ((bool)e.NewValue)
            {
                tabControl.PreviewKeyDown += OnCtrlTabPreviewKeyDown;
            }
        }

        private static void OnCtrlTabPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var tabControl = sender as TabControl;
            if (tabControl == null)
            {
                return;
            }

            try
            {
                // Passing the TabControl-typed variable selects the overload below rather than
                // calling this method again; any exception it throws is discarded.
                OnCtrlTabPreviewKeyDown(tabControl, e);
            }
            catch (Exception)
            {
                // If key hit while focus in tab control
            }
        }

        private static void OnCtrlTabPreviewKeyDown(TabControl tabControl, KeyEventArgs e)
        {
            // Ctrl tab switching within a docking pane crashes, so this is a work around.
            if (e.Key != Key.Tab || Keyboard.Modifiers != ModifierKeys.Control)
            {
                return;
            }

            // Stop bubbling and crashing
            e.Handled = true;

            // raise the event on the parent, where it should be caught by the top tab control
            KeyEventArgs eventArg = new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key)
            {
                RoutedEvent = Keyboard.KeyDownEvent,
                Source = e.OriginalSource
            };

            // Prefers the enclosing docking ContentPane and falls back to the Window. With
            // neither, the key press stays handled and goes nowhere.
            UIElement parent = ((UIElement)UiHelper.TryFindParent<Infragistics.Windows.DockManager.ContentPane>(tabControl)) ?? UiHelper.TryFindParent<Window>(tabControl);
            if (parent == null)
            {
                return;
            }

            parent.RaiseEvent(eventArg);
        }
    }
}
