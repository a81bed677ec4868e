/*
 * Keeps one process-wide SignalR connection to a chat hub alive and turns the hub's push calls
 * into updates of the messenger view model: chat messages, chats added or removed, video
 * conference invites and state, and user presence. Connect builds a new HubConnection, registers
 * the hub handlers, starts it and logs in. The Closed event waits a delay taken from retrySpans
 * and calls Connect again, so the static fields connection, hubProxy, retryCounter, stopConnecting
 * and isClosed are shared by the whole retry loop. CloseConnection(true) ends that loop. Handlers
 * reach the messenger through ApplicationService.Messenger and marshal chat list changes onto the
 * WPF dispatcher when an Application exists.
 */
using Microsoft.AspNet.SignalR.Client;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using System.Windows;
using System.Threading;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Services
{
    public static class ChatService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ChatService));

        /// <summary>
        /// Proxy to "ChatHub", recreated on every Connect; Login and SendIsClientInCall invoke
        /// server methods through it.
        /// </summary>
        private static IHubProxy hubProxy;
        /// <summary>
        /// Current connection, replaced on every Connect and set to null by CloseConnection, after
        /// which CheckConnection reports false.
        /// </summary>
        private static HubConnection connection;
        /// <summary>
        /// Reconnect delays in seconds, indexed by retryCounter / 10, so each entry covers ten
        /// failed attempts.
        /// </summary>
        private static int[] retrySpans = new int[] { 5, 10, 30, 60, 120, 180, 240, 300 };
        /// <summary>
        /// Failed connect attempts, raised in Connect's catch and capped at 70 so retryCounter / 10
        /// stays within 0..7, the index range of retrySpans; reset to 0 after a successful refresh
        /// or a deliberate stop.
        /// </summary>
        private static int retryCounter;
        /// <summary>
        /// Set by CloseConnection before it stops the connection, so the Closed handler can tell a
        /// deliberate shutdown from a lost connection.
        /// </summary>
        private static bool stopConnecting = false;
        /// <summary>
        /// Set by the Closed handler so the next successful login knows it is a reconnection and
        /// refreshes the messenger; a first connect leaves it false and skips the refresh.
        /// </summary>
        private static bool isClosed = false;

        public static async Task Connect(string signalRAddress)
        {
            // Not connecting if ...
            if (string.IsNullOrEmpty(signalRAddress)
                || ApplicationService.AreCollaborationFeaturesDisabled
                || !ApplicationService.IsSignalRServerEnabled)
            {
                return;
            }

            // Cleared here so a stop requested for an earlier connection does not cancel the retry
            // loop of this one.
            stopConnecting = false;
            connection = new HubConnection(signalRAddress);

            // A reconnect is not kept: stopping the connection with stopReconnecting false raises
            // Closed, whose handler builds a brand new connection and logs in again.
            connection.Reconnected += () =>
            {
                LogSignalR("Connection reconnected");
                CloseConnection(false);
            };

            // Each close either ends the loop, when CloseConnection(true) asked for it, or
            // schedules a fresh Connect after a delay.
            connection.Closed += async () =>
            {
                LogSignalR("Connection closed");
                isClosed = true;

                if (stopConnecting)
                {
                    // Resetting all three flags leaves the service ready for a later Connect to
                    // start from scratch.
                    retryCounter = 0;
                    stopConnecting = false;
                    isClosed = false;
                    LogSignalR("Stop connecting");
                    return;
                }

                // Example: after 25 failed attempts the index is 25 / 10 = 2, so the wait is 30
                // seconds; at the cap of 70 it is 300 seconds.
                await Task.Delay(retrySpans[(retryCounter / 10)] * 1000);
                await Connect(signalRAddress);
            };

            // Handlers registered on the proxy can run off the UI thread, which is why the chat
            // list changes below go through the Dispatcher.
            hubProxy = connection.CreateHubProxy("ChatHub");

            hubProxy.On("SetOnClientAllMessagesOnRead", () => SetOnClientAllMessagesOnRead());

            hubProxy.On<SendMessageData>("ReceiveMessage", (msg) => NewTextMessage(msg));

            hubProxy.On<long, long>("NewChatCreated", (chatId, createrId) => AddNewChat(chatId, createrId));

            hubProxy.On<long>("ChatRemoved", (chatId) => RemoveChat(chatId));

            hubProxy.On<string, string, string, string, string, string>("VideoConferenceInvite", ReceiveVideoConferenceInvite);

            hubProxy.On<Dictionary<string, string>>("ReceiveRunningConferenceIds"
                , (conferenceIds) => ReceiveRunningConferenceIds(conferenceIds));

            hubProxy.On<string, string>("ReceiveAddRunningConference"
                , (chatId, conferenceId) => AddRunningConference(chatId, conferenceId));

            hubProxy.On<string>("ReceiveRemoveRunningConference", (chatId) => RemoveRunningConference(chatId));

            hubProxy.On("ReceiveClientHangedUp", () => HandleClientHangedUp());

            hubProxy.On("ReceiveQueryConference", () => HandleQueryConference());

            hubProxy.On("ReceiveConferenceIsNotAvailable", () => HandleConferenceIsNotAvailable());

            hubProxy.On("ReceiveVideoConferenceConnectionClosed", () => HandleVideoConferenceConnectionClosed());

            hubProxy.On("ReceiveClientHasConnected", () => HandleClientHasConnected());

            hubProxy.On<bool>("ReceiveClientIsScreenSharing", HandleClientIsScreenSharing);

            hubProxy.On<bool>("ReceiveIsCamMuted", HandleIsCamMuted);

            hubProxy.On<bool>("ReceiveIsMicMuted", HandleIsMicMuted);

            hubProxy.On<bool>("ReceiveIsOutputMuted", HandleIsOutputMuted);

            hubProxy.On<Guid>("IsClientInCall", SendIsClientInCall);

            hubProxy.On<string>("ReceiveClientHasDeclinedInvite", HandleClientHasDeclientInvite);

            hubProxy.On<string>("CloseInvite", CloseInvite);

            hubProxy.On<string>("UserConnected", (dbUserId) => HandleUserConnected(dbUserId));

            hubProxy.On<string>("UserDisconnected", dbUserId => HandleUserDisconnected(dbUserId));

            // Raises the process-wide limit of concurrent HTTP connections per host, set again on
            // each Connect.
            System.Net.ServicePointManager.DefaultConnectionLimit = 10;

            try
            {
                LogSignalR("SignalR-Connection: starting");
                await connection.Start();
                LogSignalR("SignalR-Connection: started");

                // Login's result is stored on the messenger; Login returns null when the
                // connection is not in the Connected state.
                var messenger = ApplicationService.Messenger as MessengerViewModel;

                messenger.ConnectionId = await Login();
                LogSignalR("SignalR-Connection: Logged in");

                messenger.QueryRunningConferences();

                // Only a reconnection after a Closed event with a real connection id refreshes the
                // messenger, and only then are the retry counter and isClosed reset.
                if (isClosed && !string.IsNullOrWhiteSpace(messenger.ConnectionId))
                {
                    LogSignalR("Refreshing Messenger");
                    retryCounter = 0;
                    isClosed = false;

                    messenger.RefreshMessenger();
                }
            }
            catch (Exception ex)
            {
                // Failures of Start, Login or the 30-second login timeout all land here and count
                // as one failed attempt.
                _logger.Error(ex);

                if (retryCounter < 70)
                {
                    retryCounter++;
                }
                // Stopping with stopReconnecting false lets a Closed event schedule the next
                // attempt with the longer delay.
                CloseConnection(false);
            }
        }

        public static void CloseConnection(bool stopReconnecting)
        {
            try
            {
                // Must be set before Stop so the Closed handler raised by stopping already sees
                // the request.
                stopConnecting = stopReconnecting;
                if (connection != null)
                {
                    connection.Stop();
                }
                // Cleared even when connection was already null, so repeated calls are harmless.
                connection = null;
            }
            catch (Exception ex)
            {
                LogSignalR("SignalR-Connection: Closing Connection");
                _logger.Error(ex);
            }
        }

        public static bool CheckConnection()
        {
            return connection != null && connection.State == ConnectionState.Connected;
        }

        /// <summary>
        /// Handles a pushed message: makes sure its chat is in the messenger, loads the message
        /// into it, updates read or received status and shows a notification. Returns null when the
        /// chat is not assigned to the current user, the chat view model when the chat had to be
        /// added, and otherwise the message view model.
        /// </summary>
        public static ViewModel NewTextMessage(SendMessageData messageData)
        {
            var chatEntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Chat", messageData.ChatId);

            var messenger = ApplicationService.Messenger as MessengerViewModel;

            ViewModel viewModel = null;

            // Version is ignored so a chat loaded at an older entity version still matches the
            // incoming id.
            var chat = messenger.Chats.FirstOrDefault(c => c.EntityId != null && c.EntityId.EqualsIgnoreVersion(chatEntityId));
            ChatMessageViewModel chatMessage = null;

            // The chat is not loaded yet, so it is queried, checked and added before the message
            // can be attached.
            if (chat == null)
            {
                chat = ViewModelService.QueryViewModel<ChatViewModel>(chatEntityId, 0);
                if (!chat.IsAssignedToCurrentDatabaseUser())
                {
                    return null;
                }

                var chatUser = chat.ChatUsers.FirstOrDefault(cu => cu.DatabaseUserId != null && cu.DatabaseUserId.Id == ApplicationService.ActiveDatabaseUser.EntityId.Id);
                // A user who had deleted the chat gets it back, and the cleared flag is saved so
                // the chat stays visible.
                if (chatUser?.HasChatDeleted == true)
                {
                    chatUser.HasChatDeleted = false;
                    ViewModelService.UpdateViewModel(chatUser);
                }

                // Without a WPF Application there is no dispatcher, so the list is changed on the
                // calling thread.
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        messenger.AddItemToChats(chat, false);
                    });
                }
                else
                {
                    messenger.AddItemToChats(chat, false);
                }

                viewModel = chat;
            }

            var messageEntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage", messageData.ChatMessageId);
            chatMessage = ViewModelService.QueryViewModel<ChatMessageViewModel>(messageEntityId, 0);
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    chat.AddItemInChatMessages(chatMessage);
                });
            }
            else
            {
                chat.AddItemInChatMessages(chatMessage);
            }

            if (viewModel == null)
            {
                viewModel = chatMessage;
            }

            var currentUserStatus = chatMessage.CurrentUserReceivingStatus;
            // Runs only on the first receipt of the message for this user, so a repeated push does
            // not count or notify twice.
            if (currentUserStatus != null && !currentUserStatus.WasReceived)
            {
                currentUserStatus.WasReceived = true;
                // The message is read at once only when the messenger is shown and this very chat
                // is selected; otherwise it is only marked received.
                if (messenger.MessengerIsVisible && messenger.SelectedChat != null && chat.Id == messenger.SelectedChat.Id
                    && messenger.SelectedChat is ChatViewModel currentChat)
                {
                    // Marks this message as the oldest unread one only if the open chat has none
                    // yet, so an earlier marker is kept.
                    if (currentChat.OldestUnreadMessage == null)
                    {
                        currentChat.OldestUnreadMessage = chatMessage;
                        chatMessage.UpdateIsOldestUnreadMessage();
                    }
                    currentUserStatus.WasRead = true;
                    chat.UpdateUnreadMessages();
                    chat.OnMessagesChanged();

                    SetNotificationStatusToWasRead(chat, currentUserStatus);
                }
                else
                {
                    chat.UpdateUnreadMessages();
                    chat.OnMessagesChanged();

                    SetNotificationStatusToWasReceived(chat, currentUserStatus);
                }
                // A notification is shown unless the user is already typing in the visible
                // messenger.
                if (!messenger.MessengerIsVisible || !messenger.MessageTextBoxFocused)
                {
                    SendNotificationForNewMessage(viewModel);
                }
            }

            return viewModel;
        }

        /// <summary>
        /// Saves the read status through the server operation; a MultiUserException is swallowed,
        /// so the local status stays as set.
        /// </summary>
        private static void SetNotificationStatusToWasRead(ChatViewModel chat, ReceivingUserMessageNotificationStatusViewModel status)
        {
            try
            {
                ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService",
                    "SetNotificationStatusToWasRead",
                    chat,
                    new List<ViewModel> { status },
                    new List<ViewModel> { status },
                    false);
            }
            catch (MultiUserException)
            {
            }
        }

        /// <summary>
        /// Same as SetNotificationStatusToWasRead but records only receipt; a MultiUserException is
        /// swallowed here too.
        /// </summary>
        private static void SetNotificationStatusToWasReceived(ChatViewModel chat, ReceivingUserMessageNotificationStatusViewModel status)
        {
            try
            {
                ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService",
                    "SetNotificationStatusToWasReceived",
                    chat,
                    new List<ViewModel> { status },
                    new List<ViewModel> { status },
                    false);
            }
            catch (MultiUserException)
            {
            }
        }

        /// <summary>
        /// Adds the pushed chat without selecting it and notifies only when another user created
        /// it.
        /// </summary>
        public static ChatViewModel AddNewChat(long chatId, long createrId)
        {
            var messenger = ApplicationService.Messenger as MessengerViewModel;
            var chat = AddChatToMessenger(chatId.ToString(), false);

            // Both ids are compared as strings, since the active user's id is held as a string.
            if (createrId.ToString() != ApplicationService.ActiveDatabaseUser.EntityId.Id)
            {
                if (!messenger.MessengerIsVisible || !messenger.MessageTextBoxFocused)
                {
                    SendNotificationForNewChat(chat);
                }
            }

            // Re-queried so running conference state takes the changed chat list into account.
            messenger.QueryRunningConferences();
            return chat;
        }

        public static void RemoveChat(long chatId)
        {
            var messenger = ApplicationService.Messenger as MessengerViewModel;

            RemoveChatFromMessenger(chatId.ToString());

            messenger.QueryRunningConferences();
        }

        /// <summary>
        /// Shows an incoming video conference invite; the chat is added first so the invite has a
        /// chat to belong to.
        /// </summary>
        private static void ReceiveVideoConferenceInvite(
           string createrName, string conferenceId, string conferenceName, string serverEndPoint
           , string chatId, string createrId)
        {
            if (!(ApplicationService.Messenger is MessengerViewModel messenger))
            {
                return;
            }

            AddChatToMessenger(chatId, false);

            var viewModel = new VideoConferenceInviteViewModel(isInvitee: true, fromServer: true);

            viewModel.InitNew(null);
            viewModel.CreaterName = createrName;
            viewModel.ServerEndpoint = serverEndPoint;
            viewModel.ConferenceId = conferenceId;
            viewModel.ConferenceName = conferenceName;
            viewModel.ChatId = chatId;
            viewModel.CreaterId = createrId;

            HighlightTaskBarItem();
            var view = ViewModelService.ViewService.Show(viewModel);

            // The close action is stored under the chat id so CloseInvite, including the call from
            // RemoveRunningConference, can dismiss this invite later.
            if (view != null)
            {
                messenger.CloseInviteActions.Add(new KeyValuePair<string, Action>(chatId, () => ViewModelService.ViewService.CloseView(view)));
            }
        }

        /// <summary>
        /// Replaces the whole chat-to-conference map and flags each loaded chat whose id the
        /// messenger reports as running.
        /// </summary>
        public static void ReceiveRunningConferenceIds(Dictionary<string, string> conferenceIds)
        {
            if (!(ApplicationService.Messenger is MessengerViewModel messenger))
            {
                return;
            }

            messenger.RunningConferenceIds = conferenceIds;

            foreach (var chat in messenger.Chats)
            {
                if (messenger.IsConferenceRunning(chat.Id))
                {
                    chat.IsConferenceRunning = true;
                }
            }
        }

        public static void AddRunningConference(string chatId, string conferenceId)
        {
            if (!(ApplicationService.Messenger is MessengerViewModel messenger))
            {
                return;
            }

            // A chat already present keeps its first conference id; the push is ignored.
            if (messenger.RunningConferenceIds.ContainsKey(chatId))
            {
                return;
            }

            messenger.RunningConferenceIds.Add(chatId, conferenceId);

            // The chat may not be loaded; then only the map is updated.
            var chat = messenger.Chats.FirstOrDefault(c => c.Id == chatId);
            if (chat != null)
            {
                chat.IsConferenceRunning = true;
            }
        }

        public static void HandleUserConnected(string dbUserId)
        {
            UpdateUserConnectionState(dbUserId, isConnected: true);
        }

        public static void HandleUserDisconnected(string dbUserId)
        {
            UpdateUserConnectionState(dbUserId, isConnected: false);
        }

        /// <summary>
        /// Shared by the connect and disconnect handlers; does nothing when the messenger is not a
        /// MessengerViewModel.
        /// </summary>
        private static void UpdateUserConnectionState(string dbUserId, bool isConnected)
        {
            if (!(ApplicationService.Messenger is MessengerViewModel messenger))
            {
                return;
            }
            messenger.UpdateUserConnectionState(dbUserId, isConnected);
        }

        public static void RemoveRunningConference(string chatId)
        {
            if (!(ApplicationService.Messenger is MessengerViewModel messenger))
            {
                return;
            }

            // Removing a chat id that is not in the map is a no-op.
            messenger.RunningConferenceIds.Remove(chatId);

            var chat = messenger.Chats.FirstOrDefault(c => c.Id == chatId);
            if (chat != null)
            {
                chat.IsConferenceRunning = false;
            }

            // The conference has ended, so any invite still open for this chat is dismissed.
            CloseInvite(chatId);
        }

        /// <summary>
        /// Runs and then drops every stored close action for the chat id; any error, including one
        /// from an action, is swallowed.
        /// </summary>
        public static void CloseInvite(string chatId)
        {
            try
            {
                if (!(ApplicationService.Messenger is MessengerViewModel messenger) || !messenger.CloseInviteActions.Any())
                {
                    return;
                }

                // Several invites can be stored for the same chat, so all matches are run.
                var closeInviteActionsForChat = messenger.CloseInviteActions.Where(a => a.Key == chatId);

                if (!closeInviteActionsForChat.Any())
                {
                    return;
                }

                foreach (var action in closeInviteActionsForChat.Select(a => a.Value))
                {
                    try
                    {
                        action?.Invoke();
                    }
                    catch
                    {
                        // this action would throw an exception if conference invite has been closed prior
                        // So just ignore.
                    }
                }
                // Removed only after the loop, because the lazy Where query reads the same list
                // while it is enumerated.
                messenger.CloseInviteActions.RemoveAll(a => a.Key == chatId);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Closes the open conference pane on the UI thread; without a WPF Application nothing
        /// happens.
        /// </summary>
        private static void HandleClientHangedUp()
        {
            if (!(ApplicationService.Messenger is MessengerViewModel messenger))
            {
                return;
            }

            try
            {
                if (messenger.RunningConference != null && Application.Current != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        WpfViewService.PaneService.CloseContextIndependentPaneInDocumentContentHost(messenger.RunningConference, "ConferenceViewModel");
                    });
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only the creator of the running conference answers a query, by sending the conference to
        /// the server operation again.
        /// </summary>
        public static void HandleQueryConference()
        {
            if (!(ApplicationService.Messenger is MessengerViewModel messenger))
            {
                return;
            }
            if (messenger.RunningConference == null || !messenger.RunningConference.IsCreater)
            {
                return;
            }

            ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService",
                "SendNewConferenceToCollaborationNodeJs",
                ApplicationService.ActiveDatabaseUser.ToViewModel(),
                messenger.RunningConference,
                new List<ViewModel>(),
                false);
        }

        public static void HandleConferenceIsNotAvailable()
        {
        }

        /// <summary>
        /// Each conference state handler below ignores the push when no conference is running.
        /// </summary>
        public static void HandleClientIsScreenSharing(bool isScreenSharing)
        {
            if (!(ApplicationService.Messenger is MessengerViewModel messenger))
            {
                return;
            }

            if (messenger.RunningConference == null)
            {
                return;
            }

            messenger.RunningConference.IsScreenSharing = isScreenSharing;
        }

        public static void HandleIsCamMuted(bool isCamMuted)
        {
            if (!(ApplicationService.Messenger is MessengerViewModel messenger))
            {
                return;
            }

            if (messenger.RunningConference == null)
            {
                return;
            }

            // The server sends muted, the view model keeps enabled, so the value is inverted:
            // muted true gives IsCameraEnabled false.
            messenger.RunningConference.IsCameraEnabled = !isCamMuted;
        }

        public static void HandleIsMicMuted(bool isMicMuted)
        {
            if (!(ApplicationService.Messenger is MessengerViewModel messenger))
            {
                return;
            }

            if (messenger.RunningConference == null)
            {
                return;
            }

            messenger.RunningConference.IsMicrophoneEnabled = !isMicMuted;
        }

        public static void HandleIsOutputMuted(bool isOutputMuted)
        {
            if (!(ApplicationService.Messenger is MessengerViewModel messenger))
            {
                return;
            }

            if (messenger.RunningConference == null)
            {
                return;
            }

            // Unlike camera and microphone, output keeps the muted sense, so the value is copied
            // as is.
            messenger.RunningConference.IsOutputDisabled = isOutputMuted;
        }

        public static void HandleVideoConferenceConnectionClosed()
        {
            if (!(ApplicationService.Messenger is MessengerViewModel messenger))
            {
                return;
            }

            if (messenger.RunningConference == null)
            {
                return;
            }

            messenger.RunningConference.HasConnected = false;
        }

        public static void HandleClientHasConnected()
        {
            if (!(ApplicationService.Messenger is MessengerViewModel messenger))
            {
                return;
            }

            if (messenger.RunningConference == null)
            {
                return;
            }

            messenger.RunningConference.HasConnected = true;
        }

        /// <summary>
        /// Answers the server's in-call query by echoing its Guid with whether this client is
        /// connected to a conference; no messenger or no conference yields false.
        /// </summary>
        public static void SendIsClientInCall(Guid indentificator)
        {
            var messenger = ApplicationService.Messenger as MessengerViewModel;
            var hasConnected = messenger != null && messenger.RunningConference != null && messenger.RunningConference.HasConnected;

            hubProxy.Invoke("SendIsClientInCall", indentificator, hasConnected);
        }

        /// <summary>
        /// A decline warning is shown only while a conference is running.
        /// </summary>
        public static void HandleClientHasDeclientInvite(string dbbUsername)
        {
            if (!(ApplicationService.Messenger is MessengerViewModel messenger))
            {
                return;
            }

            if (messenger.RunningConference == null)
            {
                return;
            }

            string message = "VideoConference_Warning_ClientHasDeclinedInvite";

            // The user name follows the key after a pipe in the "_MESSAGE_" string given to the
            // localizer.
            OutputProvider.Instance.AddMessage(MessageType.Warning, 
                LocalizationService.Localize($"_MESSAGE_|{message}|{dbbUsername}"));
        }


        /// <summary>
        /// Queries the chat and adds it unless a chat with that id is already listed; the queried
        /// instance is returned either way, and null for an empty id.
        /// </summary>
        public static ChatViewModel AddChatToMessenger(string chatId, bool selectNewChat)
        {
            if (string.IsNullOrEmpty(chatId))
            {
                return null;
            }

            var chatEntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Chat", chatId);
            var messenger = ApplicationService.Messenger as MessengerViewModel;

            var newChat = ViewModelService.QueryViewModel<ChatViewModel>(chatEntityId, 0);

            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The duplicate check runs inside the dispatcher call so check and add happen
                    // on the UI thread together.
                    if (messenger.Chats.FirstOrDefault(c => c.Id == chatId.ToString()) == null)
                    {
                        messenger.AddItemToChats(newChat, selectNewChat);
                    }
                });
            }
            else
            {
                if (messenger.Chats.FirstOrDefault(c => c.Id == chatId.ToString()) == null)
                {
                    messenger.AddItemToChats(newChat, selectNewChat);
                }
            }

            return newChat;
        }

        /// <summary>
        /// Removes the listed chat with that id on the UI thread when one exists; an empty id or an
        /// unlisted chat does nothing.
        /// </summary>
        public static void RemoveChatFromMessenger(string chatId)
        {
            if (string.IsNullOrEmpty(chatId))
            {
                return;
            }

            var messenger = ApplicationService.Messenger as MessengerViewModel;
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var viewModel = messenger.Chats.FirstOrDefault(c => c.Id == chatId.ToString());
                    if (viewModel != null)
                    {
                        messenger.RemoveItemFromChats(viewModel);
                    }
                });
            }
            else
            {
                var viewModel = messenger.Chats.FirstOrDefault(c => c.Id == chatId.ToString());
                if (viewModel != null)
                {
                    messenger.RemoveItemFromChats(viewModel);
                }
            }
        }

        /// <summary>
        /// Builds a notification from the raw hub data; the shared element id is wrapped in an
        /// EntityId only when present, otherwise null.
        /// </summary>
        public static NotificationMessageViewModel InitNotificationForNewMessage(SendMessageData messageData)
        {
            EntityId sharedElementId = null;
            if (!string.IsNullOrEmpty(messageData.SharedElementId))
            {
                sharedElementId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", messageData.SharedElementId);
            }
            return InitNotificationForNewMessage(sharedElementId, messageData.SharedElementName, messageData.AuthorName, messageData.Content);
        }

        private static NotificationMessageViewModel InitNotificationForNewMessage(EntityId sharedElementId, string sharedElementName, string authorName, string content)
        {
            var viewModel = new NotificationMessageViewModel();
            viewModel.InitNew(null);

            viewModel.Title = LocalizationService.Localize("Notification_NewMessage_Title");

            viewModel.SharedElementName = sharedElementName;
            viewModel.SharedElementId = sharedElementId;

            // The content becomes "author: text", for example author "Author" and content "Hello"
            // give "Author: Hello"; a blank author leaves only the text.
            if (!string.IsNullOrWhiteSpace(authorName))
            {
                viewModel.Content = authorName + ": ";
            }

            var localizedAttachmentContent = content;

            // Text beginning with "_MESSAGE_" is a localization key and is resolved before
            // display; other text is shown unchanged.
            if (!string.IsNullOrWhiteSpace(localizedAttachmentContent) && localizedAttachmentContent.StartsWith("_MESSAGE_"))
            {
                localizedAttachmentContent = LocalizationManager.Instance.LocalizeString(localizedAttachmentContent, true, false, false);
            }

            viewModel.Content += localizedAttachmentContent;
            return viewModel;
        }

        /// <summary>
        /// Accepts the result of NewTextMessage: a message is used as is, a newly added chat
        /// contributes the first entry of its ChatMessages, anything else shows nothing.
        /// </summary>
        private static void SendNotificationForNewMessage(ViewModel viewModel)
        {
            ChatMessageViewModel chatMessage;
            if (viewModel is ChatMessageViewModel)
            {
                chatMessage = viewModel as ChatMessageViewModel;
            }
            else if (viewModel is ChatViewModel)
            {
                chatMessage = (viewModel as ChatViewModel).ChatMessages.First();
            }
            else
            {
                return;
            }

            // System messages never raise a notification.
            if(chatMessage.IsSystemMessage)
                {return;}

            var newMessageNotification = InitNotificationForNewMessage(
               chatMessage.SharedElementId,
               chatMessage.SharedElementName,
               chatMessage.SendByUserFullName,
               chatMessage.DisplayContent);

            // Clicking the notification selects the message's parent chat and opens the messenger.
            newMessageNotification.NavigateFunction = () => NavigateToChat(chatMessage.ParentViewModel as ChatViewModel);

            HighlightTaskBarItem();
            ViewModelService.ViewService.Show(newMessageNotification);
        }

        /// <summary>
        /// Marks the taskbar entry by setting an error progress state at value 1; any failure is
        /// ignored so the notification is still shown.
        /// </summary>
        private static void HighlightTaskBarItem()
        {
            try
            {
                ViewModelService.ViewService.SetProgressState(ProgressState.Error);
                ViewModelService.ViewService.SetProgressValue(1);
            }
            catch
            {
            }
        }


        private static void NavigateToChat(ChatViewModel chat)
        {
            var messenger = ApplicationService.Messenger as MessengerViewModel;
            messenger.IntializeSelectedChat(chat);
            OpenMessenger(messenger);
        }

        /// <summary>
        /// A hidden workspace is first shown with its floating panes and marked visible before the
        /// messenger pane opens; the stack trace is logged to trace callers.
        /// </summary>
        private static void OpenMessenger(MessengerViewModel messenger)
        {
            _logger.Info("OpenMessenger method called. " + Environment.StackTrace);
            if (ApplicationService.WorkspaceIsVisible)
            {
                WpfViewService.PaneService.OpenBrowserPane(messenger, false);
            }
            else
            {
                WpfViewService.PaneService.ShowFloatingPanes();
                ApplicationService.WorkspaceIsVisible = true;
                WpfViewService.PaneService.OpenBrowserPane(messenger, false);
            }
        }

        /// <summary>
        /// The localized content is a format string whose first placeholder receives the chat name.
        /// </summary>
        public static NotificationMessageViewModel InitNotificationForNewChatCreated(ChatViewModel chat)
        {
            var viewModel = new NotificationMessageViewModel();
            viewModel.InitNew(null);

            viewModel.Title = LocalizationService.Localize("Notification_NewChatCreated_Title");

            viewModel.Content = string.Format(LocalizationService.Localize("Notification_NewChatCreated_Content"), chat.Name);
            return viewModel;
        }

        private static void SendNotificationForNewChat(ChatViewModel chat)
        {
            var messenger = ApplicationService.Messenger as MessengerViewModel;

            var newChatNotification = InitNotificationForNewChatCreated(chat);
            newChatNotification.NavigateFunction = () => NavigateToChat(chat);

            HighlightTaskBarItem();
            ViewModelService.ViewService.Show(newChatNotification);
        }

        /// <summary>
        /// Registers this user with the hub and returns the connection id the server hands back;
        /// the call fails with TimeoutException after 30 seconds, which Connect counts as a failed
        /// attempt.
        /// </summary>
        private static async Task<string> Login()
        {
            if (connection == null || connection.State != ConnectionState.Connected)
            {
                return null;
            }
            LogSignalR("Login");

            var dbUserId = ApplicationService.ActiveDatabaseUser.EntityId;
            var connectionId = await hubProxy.Invoke<string>("Login", dbUserId.Id).TimeoutAfter(TimeSpan.FromSeconds(30));

            LogSignalR("Logged in");
            return connectionId;
        }

        /// <summary>
        /// Races the task against a delay; if the delay finishes first a TimeoutException is
        /// thrown, otherwise the delay is cancelled to release its timer and the task's own result
        /// or exception is returned.
        /// </summary>
        public static async Task<TResult> TimeoutAfter<TResult>(this Task<TResult> task, TimeSpan timeout)
        {
            using (var cancellationTokenSource = new CancellationTokenSource())
            {
                var completedTask = await Task.WhenAny(task, Task.Delay(timeout, cancellationTokenSource.Token));
                if (completedTask != task)
                {
                    throw new TimeoutException();
                }
                cancellationTokenSource.Cancel();
                // Very important in order to propagate exceptions
                return await task;
            }
        }

        /// <summary>
        /// Prefixes each log line with the user name and connection id; either may be empty, and
        /// any failure while logging is swallowed so no handler is broken by it.
        /// </summary>
        private static void LogSignalR(string message)
        {
            try
            {
                var logMessage = $"User {ApplicationService.ActiveDatabaseUser?.FullName} - Connection Id {connection?.ConnectionId} : {message}";
                _logger.Info(logMessage);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies the server's all-read signal to the first system chat, if one is loaded, and
        /// recounts its unread messages.
        /// </summary>
        private static void SetOnClientAllMessagesOnRead()
        {
            var currentChat = (ApplicationService.Messenger as MessengerViewModel).Chats.FirstOrDefault(c => c.IsSystemChat);
            if(currentChat == null)
            {
                return;
            }
            currentChat.SetNotificationStatusToWasRead(readAll: false);
            currentChat.UpdateUnreadMessages();
        }
    }
}
