/*
 * Holds the client state of the messenger: the chats of the active user, the selected chat, the
 * live connection and the running conferences. Server data arrives through CopyFromViewData, which
 * rebuilds the chat list and finds the selection again by entity id. The connection and conference
 * values are set from outside. Requests such as QueryMessenger, QueryRunningConferences and
 * SendCloseInvites go out through ViewModelService to the messenger service id. After changes to
 * the chat list or the conference, UpdateMessengerState raises the derived flags and passes the
 * state on to the application.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Interfaces;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
    /// <summary>
    /// View model of the messenger, filled from MessengerViewData: the chats of the active user,
    /// the selected chat, the live connection and the running video conferences.
    /// </summary>
    [ViewModel(typeof(MessengerViewData))]
    public class MessengerViewModel : ValidatingViewModel, IMessenger
    {
        /// <summary>
        /// Target service id of every operation this view model sends.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService";

        /// <summary>
        /// The only list of chats; Chats is a read-only view of it, so changes go through the
        /// methods here or through AddChild.
        /// </summary>
        private readonly ViewModelCollection<ChatViewModel> _chats = new ViewModelCollection<ChatViewModel>();
        private IChatView _selectedChat;
        /// <summary>
        /// Kept apart from the selection itself so that a chat can be found again by id after
        /// CopyFromViewData has refilled the list. It is null while the selected chat has no entity
        /// id.
        /// </summary>
        private EntityId _selectedChatId;
        private string _signalRAddress;
        private string _connectionId;
        private long _automaticRefreshTimeInSeconds;
        private bool _isWebRTCEnabled;
        private bool _showOnlineStatus;
        private ConferenceViewModel _runningConference;
        private bool _messengerIsVisible;
        private bool _messageTextBoxFocused;
        /// <summary>
        /// Starts as true, unlike the other flags.
        /// </summary>
        private bool _autoScrollEnabled = true;
        private bool _hideNames;
        private bool _isLoadingMessages;

        public MessengerViewModel()
        {
            Chats = new ReadOnlyObservableCollection<ChatViewModel>(_chats);
            ObserveChildren(_chats);
        }

        #region Properties

        public ReadOnlyObservableCollection<ChatViewModel> Chats { get; private set; }

        /// <summary>
        /// The chat shown and written to: a loaded chat, or a chat still being created.
        /// </summary>
        public IChatView SelectedChat
        {
            get { return _selectedChat; }
            set
            {
                if (_selectedChat != value)
                {
                    _selectedChat = value;
                    // A chat without an entity id clears the remembered id when it is selected.
                    _selectedChatId = value?.EntityId;
                    FirePropertyChanged("SelectedChat");
                    // A chat opened in the visible messenger counts as read.
                    if (MessengerIsVisible && value is ChatViewModel chat && chat.UnreadMessageCount > 0)
                    {
                        UpdateSelectedChatMessagesReadState();
                    }
                }
            }
        }

        public string SignalRAddress
        {
            get { return _signalRAddress; }
            set
            {
                if (_signalRAddress != value)
                {
                    _signalRAddress = value;
                    FirePropertyChanged("SignalRAddress");
                }
            }
        }

        /// <summary>
        /// Id of the live connection, sent with the operations so the server can tell this client.
        /// </summary>
        public string ConnectionId
        {
            get { return _connectionId; }
            set
            {
                if (_connectionId != value)
                {
                    _connectionId = value;
                    FirePropertyChanged("ConnectionId");
                    // IsConnectedToServer depends only on this id, so its change is raised here
                    // too.
                    FirePropertyChanged("IsConnectedToServer");
                }
            }
        }

        /// <summary>
        /// Whether the messenger is logged on to the server's SignalR hub: ChatService sets
        /// ConnectionId to the id its login returns (null when the connection was no longer open).
        /// </summary>
        public bool IsConnectedToServer
        {
            // An empty id or one of only whitespace counts as not connected.
            get { return !string.IsNullOrWhiteSpace(_connectionId); }
        }

        public long AutomaticRefreshTimeInSeconds
        {
            get { return _automaticRefreshTimeInSeconds; }
            set
            {
                if (_automaticRefreshTimeInSeconds != value)
                {
                    _automaticRefreshTimeInSeconds = value;
                    FirePropertyChanged("AutomaticRefreshTimeInSeconds");
                }
            }
        }

        public bool IsWebRTCEnabled
        {
            get { return _isWebRTCEnabled; }
            set
            {
                if (_isWebRTCEnabled != value)
                {
                    _isWebRTCEnabled = value;
                    FirePropertyChanged("IsWebRTCEnabled");
                }
            }
        }

        public bool ShowOnlineStatus
        {
            get { return _showOnlineStatus; }
            set
            {
                if (_showOnlineStatus != value)
                {
                    _showOnlineStatus = value;
                    FirePropertyChanged("ShowOnlineStatus");
                }
            }
        }

        /// <summary>
        /// The conference this client takes part in.
        /// </summary>
        public ConferenceViewModel RunningConference
        {
            get { return _runningConference; }
            set
            {
                if (_runningConference != value)
                {
                    _runningConference = value;
                    FirePropertyChanged("RunningConference");
                    // HasRunningConferences follows this property, so the derived flags and the
                    // application are refreshed.
                    UpdateMessengerState();
                }
            }
        }

        /// <summary>
        /// Conference id by chat id of every conference running in a chat of the active user.
        /// </summary>
        public Dictionary<string, string> RunningConferenceIds { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Closes an open invite window, by chat id.
        /// </summary>
        public List<KeyValuePair<string, Action>> CloseInviteActions { get; } = new List<KeyValuePair<string, Action>>();

        public bool MessengerIsVisible
        {
            get { return _messengerIsVisible; }
            set
            {
                if (_messengerIsVisible != value)
                {
                    _messengerIsVisible = value;
                    FirePropertyChanged("MessengerIsVisible");
                }
            }
        }

        public bool MessageTextBoxFocused
        {
            get { return _messageTextBoxFocused; }
            set
            {
                if (_messageTextBoxFocused != value)
                {
                    _messageTextBoxFocused = value;
                    FirePropertyChanged("MessageTextBoxFocused");
                }
            }
        }

        public bool AutoScrollEnabled
        {
            get { return _autoScrollEnabled; }
            set
            {
                if (_autoScrollEnabled != value)
                {
                    _autoScrollEnabled = value;
                    FirePropertyChanged("AutoScrollEnabled");
                }
            }
        }

        public bool HideNames
        {
            get { return _hideNames; }
            set
            {
                if (_hideNames != value)
                {
                    _hideNames = value;
                    FirePropertyChanged("HideNames");
                }
            }
        }

        public bool IsLoadingMessages
        {
            get { return _isLoadingMessages; }
            set
            {
                if (_isLoadingMessages != value)
                {
                    _isLoadingMessages = value;
                    FirePropertyChanged("IsLoadingMessages");
                }
            }
        }

        public bool HasUnreadMessages
        {
            // Computed on each read; UpdateMessengerState and CopyFromViewData raise its change.
            get { return _chats.Any(c => c.UnreadMessageCount > 0); }
        }

        public bool HasRunningConferences
        {
            // True exactly while RunningConference is set; RunningConferenceIds is not consulted.
            get { return GetRunningConference() != null; }
        }

        #endregion

        #region Connection

        public void Connect()
        {
            // Uses the address last copied from the view data.
            ChatService.Connect(SignalRAddress);
        }

        public void Disconnect()
        {
            ChatService.CloseConnection(true);
        }

        /// <summary>
        /// Loads the chats again; each chat gets the messages newer than its newest loaded one.
        /// </summary>
        public void RefreshMessenger()
        {
            var inputs = new List<ViewModel> { this };
            // Passes the newest message of every chat by SendDate, and a chat with no messages
            // adds nothing. For example, a chat whose messages were sent at times 1 and 2 passes
            // only the one sent at 2.
            inputs.AddRange(_chats.Select(c => c.ChatMessages.OrderBy(m => m.SendDate).LastOrDefault()).Where(m => m != null));
            ViewModelService.ExecuteOperation(ModelServiceId, "QueryMessenger", ApplicationService.Application.ToViewModel(), inputs, new List<ViewModel>(), false);
            // Raised right after the request is handed over, with the chat list as it stands at
            // that point.
            UpdateMessengerState();
        }

        #endregion

        #region Chats

        public void AddItemToChats(ViewModel viewModel, bool selectNewChat = true)
        {
            // Anything other than a ChatViewModel is ignored.
            var chat = viewModel as ChatViewModel;
            if (chat == null)
            {
                return;
            }
            // A chat counts as listed when it is the same object or has the same entity id
            // regardless of version. In that case the listed instance is kept and the passed one
            // is not added.
            var listed = _chats.FirstOrDefault(c => c == chat || (c.EntityId != null && c.EntityId.EqualsIgnoreVersion(chat.EntityId)));
            if (listed == null)
            {
                _chats.Add(this, chat);
                listed = chat;
            }
            // The conference flag is refreshed even for a chat that was already listed, by looking
            // up the chat's Id in RunningConferenceIds.
            listed.IsConferenceRunning = IsConferenceRunning(listed.Id);
            if (selectNewChat)
            {
                SelectedChat = listed;
            }
            UpdateMessengerState();
        }

        public void RemoveItemFromChats(ChatViewModel chat)
        {
            _chats.Remove(chat);
            UpdateMessengerState();
        }

        public void DeselectSelectedChat()
        {
            SelectedChat = null;
        }

        /// <summary>
        /// Selects the chat the messenger opens with, unless one is selected already.
        /// </summary>
        public void SetInitialSelectedChat(ChatViewModel chat)
        {
            if (SelectedChat == null)
            {
                SelectedChat = chat;
            }
        }

        /// <summary>
        /// Selects the listed instance of the chat a notification leads to and marks it read.
        /// </summary>
        public void IntializeSelectedChat(ChatViewModel chat)
        {
            if (chat == null)
            {
                return;
            }
            // Matched by Id; when the chat is not listed, the passed instance is selected as it
            // is.
            SelectedChat = _chats.FirstOrDefault(c => c.Id == chat.Id) ?? chat;
            // Runs even when the messenger is hidden, unlike the read marking in the SelectedChat
            // setter.
            UpdateSelectedChatMessagesReadState();
        }

        /// <summary>
        /// The one-to-one chat of the active user with the given database user, if listed.
        /// </summary>
        public ChatViewModel GetChatBetweenCurrentUserAndDatabaseUser(SelectDatabaseUserViewModel databaseUser)
        {
            // Group and system chats are skipped, and the first listed chat that has the user
            // among its chat users is returned, so a list holding two such chats gives the earlier
            // one.
            return _chats.FirstOrDefault(c => !c.IsGroupChat && !c.IsSystemChat
                && c.ChatUsers.Any(cu => databaseUser.EntityId.EqualsIgnoreVersion(cu.DatabaseUserId)));
        }

        public bool UpdateSelectedChatMessagesReadState()
        {
            // Returns false and marks nothing when nothing is selected, when the selection is not
            // a ChatViewModel, or when the chat has no entity id yet.
            var chat = SelectedChat as ChatViewModel;
            if (chat == null || chat.EntityId == null)
            {
                return false;
            }
            // All messages are marked read before the unread state is recalculated.
            chat.SetNotificationStatusToWasRead(readAll: true);
            chat.UpdateUnreadMessages();
            return true;
        }

        public void UpdateMessengerState()
        {
            FirePropertyChanged("HasUnreadMessages");
            FirePropertyChanged("HasRunningConferences");
            // Skipped when there is no application; the local flags are still raised.
            ApplicationService.Application?.UpdateMessengerState();
        }

        /// <summary>
        /// Sets the online state of the given database user in every chat.
        /// </summary>
        public void UpdateUserConnectionState(string dbUserId, bool isConnected)
        {
            // Matches on the id string of DatabaseUserId, so a user who is in several chats is
            // updated in each of them; chat users without a DatabaseUserId are skipped.
            foreach (var chatUser in _chats.SelectMany(c => c.ChatUsers).Where(cu => cu.DatabaseUserId != null && cu.DatabaseUserId.Id == dbUserId))
            {
                chatUser.IsConnected = isConnected;
            }
        }

        #endregion

        #region Conferences

        public ViewModel GetRunningConference()
        {
            return RunningConference;
        }

        public bool IsConferenceRunning(string chatId)
        {
            // A null chat id and a null RunningConferenceIds both give false.
            return chatId != null && RunningConferenceIds != null && RunningConferenceIds.ContainsKey(chatId);
        }

        /// <summary>
        /// Asks the server for the running conferences; they arrive over the live connection.
        /// </summary>
        public void QueryRunningConferences()
        {
            // Without a live connection or an active user, no request is sent.
            if (string.IsNullOrWhiteSpace(ConnectionId) || ApplicationService.ActiveDatabaseUser == null)
            {
                return;
            }
            // The connection id travels as the string result of a new ResultViewModel, which is
            // initialised as new before it is sent.
            var connectionId = new ResultViewModel { StringResult = ConnectionId };
            connectionId.InitNew();
            ViewModelService.ExecuteOperation(ModelServiceId, "QueryRunningConferences", ApplicationService.ActiveDatabaseUser.ToViewModel(), new List<ViewModel> { connectionId }, new List<ViewModel>(), false);
        }

        /// <summary>
        /// Closes the invites to the running conference at the users of its chat.
        /// </summary>
        public void SendCloseInviteForRunningConference()
        {
            // Nothing is sent when no conference is running or when its chat is not among the
            // listed chats.
            var chat = _chats.FirstOrDefault(c => RunningConference != null && c.Id == RunningConference.ChatId);
            if (chat == null)
            {
                return;
            }
            // The chat itself is the operation's target, and no further inputs go with it.
            ViewModelService.ExecuteOperation(ModelServiceId, "SendCloseInvites", chat, new List<ViewModel>(), new List<ViewModel>(), false);
        }

        #endregion

        #region Hierarchy and view data

        /// <summary>
        /// Nothing the user edits here has a rule to check.
        /// </summary>
        protected override void Validate()
        {
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // The chats are added after the base children.
            children.AddRange(_chats.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Chats":
                    _chats.Add((ChatViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Every child gets this view model as parent, including the ones the base class
            // stored.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The chat named by SelectedChatId is selected when the listed chats hold it; the
        /// client-side state (connection, conferences, view flags) stays as it is.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (MessengerViewData)viewData;
            SignalRAddress = data.SignalRAddress;
            AutomaticRefreshTimeInSeconds = data.AutomaticRefreshTimeInSeconds;
            IsWebRTCEnabled = data.IsWebRTCEnabled;
            ShowOnlineStatus = data.ShowOnlineStatus;
            // After the chat list is refilled, the conference flags are set again and the
            // selection is found by id rather than by object.
            _chats.CopyFromViewDataCollection(this, data.Chats);
            foreach (var chat in _chats)
            {
                chat.IsConferenceRunning = IsConferenceRunning(chat.Id);
            }
            // The id sent by the server takes priority, and without it the remembered id of the
            // current selection is used. For example, with no SelectedChatId in the data and chat
            // X selected before, the listed chat whose id equals X apart from its version becomes
            // the selection.
            var selectedChatId = data.SelectedChatId ?? _selectedChatId;
            var selectedChat = selectedChatId == null ? null : _chats.FirstOrDefault(c => selectedChatId.EqualsIgnoreVersion(c.EntityId));
            if (selectedChat != null)
            {
                // Goes through the setter, so the chat can be marked read when the messenger is
                // visible.
                SelectedChat = selectedChat;
            }
            else if (_selectedChat is ChatViewModel)
            {
                // A loaded chat that is no longer listed is deselected; a selection that is not a
                // ChatViewModel is kept.
                SelectedChat = null;
            }
            // Raised because the new chats can carry different unread counts;
            // HasRunningConferences is not raised here.
            FirePropertyChanged("HasUnreadMessages");
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (MessengerViewData)viewData;
            data.SignalRAddress = SignalRAddress;
            data.AutomaticRefreshTimeInSeconds = AutomaticRefreshTimeInSeconds;
            data.IsWebRTCEnabled = IsWebRTCEnabled;
            data.ShowOnlineStatus = ShowOnlineStatus;
            // Writes the remembered id, so a selected chat without an entity id is sent as no
            // selection; the connection and conference state are not written.
            data.SelectedChatId = _selectedChatId;
            data.Chats = _chats.GetViewDataCollection<ChatViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only the messenger's own id is observed, and nothing while it has none; the chats'
            // ids are not included.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion
    }
}
