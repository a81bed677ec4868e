/*
 * Code-behind for the messenger view: it links a MessengerViewModel data context to the chat list,
 * the message box and the message scroller. When a view model arrives, the control subscribes to
 * its property changes. On load it picks the first listed chat if none is selected yet. After
 * that, each non-null SelectedChat change shows the chat section, focuses the message box and
 * scrolls that chat into view. Key, focus, scroll and visibility handlers push UI state back to
 * the view model, and commands send messages, load older ones and start video conferences.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Controls
{
    public partial class MessengerControl
    {
        /// <summary>
        /// Set once the first chat has been chosen on load; HideNamesIfRecommended only acts after
        /// it is true, and each new MessengerViewModel context resets it to false.
        /// </summary>
        private bool _initialChatSelected;

        public MessengerControl()
        {
            InitializeComponent();

            this.DataContextChanged += (s, e) =>
            {
                if (!(e.NewValue is MessengerViewModel model))
                {
                    return;
                }

                // A new view model needs its own initial selection, so the flag is reset before
                // the property handler is attached.
                this._initialChatSelected = false;
                this.ChatSection.Visibility = Visibility.Visible;
                model.PropertyChanged += Messenger_PropertyChanged;
            };

            this.Loaded += (s, e) =>
            {
                var model = this.DataContext as MessengerViewModel;
                // The automatic pick only happens when the view model has no chat selected and the
                // list has items.
                if (model == null || model.SelectedChat != null)
                {
                    return;
                }

                if (this._initialChatSelected || !this.ChatList.HasItems)
                {
                    return;
                }

                if (this.ChatList.Items.GetItemAt(0) is ChatViewModel chatViewModel)
                {
                    model.SetInitialSelectedChat(chatViewModel);
                }

                // Set even when the first item is not a ChatViewModel, so the automatic pick is
                // tried at most once per data context, however often Loaded fires.
                this._initialChatSelected = true;
            };
        }

        private void Messenger_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is MessengerViewModel msger))
            {
                return;
            }

            // Only a non-null SelectedChat triggers the update; clearing the selection leaves the
            // view as it is.
            if (e.PropertyName == nameof(msger.SelectedChat) && msger.SelectedChat != null)
            {
                ChatSection.Visibility = Visibility.Visible;
                // The list's own selection is cleared, and the active chat is tracked through the
                // view model's SelectedChat instead.
                ChatList.UnselectAll();
                this.FocusMessageText();
                this.HideNamesIfRecommended(msger);
                ChatList.ScrollIntoView(msger.SelectedChat);
            }
        }

        private void HideNamesIfRecommended(MessengerViewModel messenger)
        {
            // Hides names when less than a third of the width is left beside the chat list.
            // Example: ActualWidth 900 and list 650 leave 250, which is under 300, so names are
            // hidden; a list of 500 leaves 400 and names stay. Names are never turned back on
            // here.
            if (this._initialChatSelected && !messenger.HideNames && ActualWidth-ChatList.ActualWidth < ActualWidth/3)
            {
                messenger.HideNames = true;
            }
        }

        private void SendMessage(object sender, EventArgs e)
        {
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var sv = (ScrollViewer) sender;
            var model = this.DataContext as MessengerViewModel;
            // Auto-scroll stays on while the view is within 20 units of the bottom. For example,
            // ScrollableHeight 500 with offset 485 leaves 15 and enables it; offset 400 leaves 100
            // and disables it.
            if (sv.ScrollableHeight - sv.VerticalOffset <= 20)
                model.AutoScrollEnabled = true;
            else
                model.AutoScrollEnabled = false;
        }

        private void Chat_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ListBox list))
            {
                return;
            }
            if (list.SelectedItem == null)
            {
                return;
            }

            if (!(list.SelectedItem is ChatViewModel chatViewModel))
            {
                return;
            }
            
            if (!(this.DataContext is MessengerViewModel messsenger))
            {
                return;
            }

            // Jumps to the newest messages before the view model's SelectedChat is changed.
            this.chatMessagesSV.ScrollToBottom();
            messsenger.SelectedChat = chatViewModel;
            this.HideNamesIfRecommended(messsenger);
        }
        private void FocusMessageText()
        {
            try
            {
                // Focus failures are swallowed so that handling a chat selection still completes.
                MessageText.Focus();
            }
            catch
            {
                // ignore 
            }
        }

        private void MessageText_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!(this.DataContext is MessengerViewModel model))
            {
                return;
            }

            // Mirrors keyboard focus into the view model; the LostKeyboardFocus handler below sets
            // it back to false.
            model.MessageTextBoxFocused = true;
        }

        private void MessageText_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!(this.DataContext is MessengerViewModel model))
            {
                return;
            }

            model.MessageTextBoxFocused = false;
        }

        private void MessageText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Plain Enter sends the text through the command and is marked handled, so no line
            // break reaches the box; send errors go to the error provider.
            if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.None &&
                this.DataContext is MessengerViewModel)
            {
                var cmd = new MessengerViewSendTextMessageCommand();
                try
                {
                    cmd.Execute(this.DataContext as MessengerViewModel, this);
                }
                catch (Exception ex)
                {
                    ErrorProvider.Instance.AddError(ex);
                }

                e.Handled = true;
            }
            else if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.Control)
            {
                var insertIndex = this.MessageText.CaretIndex;
                this.MessageText.Text = this.MessageText.Text.Insert(insertIndex, Environment.NewLine);
                this.MessageText.CaretIndex = insertIndex + 1;
            }
        }

        private void StartVideoConferenceForChat(object sender, RoutedEventArgs e)
        {
            if (!(this.DataContext is MessengerViewModel viewModel))
            {
                return;
            }

            // Nothing starts without a selected chat, and start failures are written as error
            // messages instead of being thrown.
            if (!(viewModel.SelectedChat is ViewModel chat))
            {
                return;
            }

            try
            {
                ChatCommandsInviteChatToVideoConferenceCommand.StartVideoConference(chat);
            }
            catch (Exception ex)
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, ex.Message);
            }
        }

        private void MessageText_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Every drag over the message box shows the move effect.
            e.Effects = DragDropEffects.Move;
        }

        private void MessengerControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is MessengerControl msgCtrl))
            {
                return;
            }
            if (!(msgCtrl.DataContext is MessengerViewModel messenger))
            {
                return;
            }
            // IsVisibleChanged carries a bool in NewValue, and it is copied to the view model on
            // every change.
            messenger.MessengerIsVisible = (bool) e.NewValue;
        }

        private void LoadChatMessages(object sender, RoutedEventArgs e)
        {
            var chat = (MessengerViewModel)this.DataContext;
            var messenger = (ChatViewModel) chat.SelectedChat;
            // The oldest message's id before this load is kept, so that message can be brought
            // back into view afterwards and the reader keeps their place.
            var prevOldestLoadedMessageId = messenger.OldestLoadedMessage?.EntityId;
            
            try
            {
                var loadedChat = new ChatViewLoadChatMessagesCommand().Execute(messenger, false) as ChatViewModel;
                messenger.OldestLoadedMessage = loadedChat.OldestLoadedMessage;

                // With no earlier oldest message, as on a first load, there is nothing to scroll
                // back to.
                if (prevOldestLoadedMessageId == null)
                    return;
                var msg = loadedChat.ChatMessages.FirstOrDefault(cm => cm.EntityId.EqualsIgnoreVersion(prevOldestLoadedMessageId));
                var gridViewItem = (FrameworkElement) chatMessages.ItemContainerGenerator.ContainerFromItem(msg);
                gridViewItem?.BringIntoView();
            }
            catch (Exception ex)
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, ex.Message);
            }
            finally
            {
                // Runs on success, early return and error alike, ending the loading state and
                // hiding the throbber that PreviewLoadMessages showed.
                chat.IsLoadingMessages = false;
                throbber.Visibility = Visibility.Hidden;
            }
        }

        private void PreviewLoadMessages(object sender, MouseButtonEventArgs e)
        {
            // Shows the throbber on mouse-up preview; LoadChatMessages hides it again when it
            // finishes.
            throbber.Visibility = Visibility.Visible;
        }
    }
}
