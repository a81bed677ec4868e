/*
 * Attached boolean property that, when set on a ScrollViewer, keeps a message list pinned to the
 * bottom as content grows, or brings the oldest unread message into view when the selected chat
 * changes. Setting it to true subscribes to ScrollChanged and jumps to the end at once, and
 * setting it to false unsubscribes. The handler acts only under three conditions: the extent
 * height changed, the content is an ItemsControl whose DataContext is a MessengerViewModel, and
 * the list's actual height differs from the last one seen. The last height and the last selected
 * chat live in static fields, so every ScrollViewer using the behavior shares them.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Behaviors
{
    public static class AutoScrollBehavior
    {
        // Using a DependencyProperty as the backing store for AutoScrollProperty.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty AutoScrollProperty = DependencyProperty.RegisterAttached("AutoScroll", typeof(bool), typeof(AutoScrollBehavior), new PropertyMetadata(false, new PropertyChangedCallback(AutoScrollPropertyChanged)));
        /// <summary>
        /// Actual height of the items control at the last handled change. An equal height means
        /// items were only rearranged, so no scrolling happens.
        /// </summary>
        private static double _prevHeight = 0;
        /// <summary>
        /// Chat selected at the last handled change. A different Id marks a chat switch, which is
        /// what triggers the jump to the oldest unread message.
        /// </summary>
        private static ChatViewModel _currentSelectChat = null;

        public static void AutoScrollPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var scrollViewer = obj as ScrollViewer;
            // Targets that are not ScrollViewers are ignored for both true and false.
            if (scrollViewer != null && (bool)args.NewValue == true)
            {
                scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
                scrollViewer.ScrollToEnd();
            }
            else if (scrollViewer != null)
            {
                scrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
            }
        }

        private static void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.ExtentHeightChange == 0)
            {
                // there's no change to the content height of the scroll viewer (solves problem of sometimes running this method twice with loadmessages)
                return;
            }

            ScrollViewer scrollViewer = sender as ScrollViewer;
            if (scrollViewer == null)
            {
                return;
            }

            ItemsControl itemsControl = scrollViewer.Content as ItemsControl;
            if (itemsControl == null)
            {
                return;
            }

            MessengerViewModel messenger = itemsControl.DataContext as MessengerViewModel;
            if (messenger == null)
            {
                return;
            }

            if (_prevHeight == itemsControl.ActualHeight)
            {
                // rearrangement of messages without changing height (for example during threading)
                return;
            }

            _prevHeight = itemsControl.ActualHeight;

            // On a switch the field is updated even when the new selection is not a ChatViewModel.
            // It then becomes null, so the next handled change counts as a switch again.
            if (_currentSelectChat == null || _currentSelectChat.Id != messenger.SelectedChat?.Id)
            {
                _currentSelectChat = messenger.SelectedChat as ChatViewModel;
                if (_currentSelectChat != null && _currentSelectChat.OldestUnreadMessage != null)
                {
                    // ContainerFromItem gives null when no container has been generated for the
                    // item. In that case the code falls through to the bottom scroll below.
                    FrameworkElement oldestUnreadMessageControl = (FrameworkElement)itemsControl.ItemContainerGenerator.ContainerFromItem(_currentSelectChat.OldestUnreadMessage);
                    if (oldestUnreadMessageControl != null)
                    {
                        oldestUnreadMessageControl.BringIntoView();
                        // Returning here keeps the unread message in view instead of anchoring to
                        // the bottom.
                        return;
                    }
                }
            }

            if (messenger.AutoScrollEnabled)
            {
                // In case the height of a control changes, anchor to the bottom
                scrollViewer.ScrollToBottom();
            }
        }

        public static bool GetAutoScroll(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollProperty);
        }

        public static void SetAutoScroll(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollProperty, value);
        }
    }
}
