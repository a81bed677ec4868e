using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
    /// <summary>
    /// View model for one chat of the messenger, filled from ChatViewData: its users, project
    /// groups and the loaded page of messages, plus the text and shared element being written.
    /// </summary>
    [ViewModel(typeof(ChatViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ChatViewModel : ValidatingViewModel, IChatView
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService";
        private const string SetAllReadOperationId = "SetAllNotificationsStatusForDbUserToRead";

        private readonly ViewModelCollection<ChatProjectGroupViewModel> _chatProjectGroups = new ViewModelCollection<ChatProjectGroupViewModel>();
        private readonly ViewModelCollection<ChatUserViewModel> _chatUsers = new ViewModelCollection<ChatUserViewModel>();
        private readonly ViewModelCollection<ChatMessageViewModel> _chatMessages = new ViewModelCollection<ChatMessageViewModel>();
        private string _name;
        private bool _isGroupChat;
        private byte[] _chatIcon;
        private bool _hasStillOlderChatMessages;
        private bool _isSystemChat;
        private bool _isSetOldestUnreadMessageNotAllowed;
        private ChatMessageViewModel _oldestLoadedMessage;
        private ChatMessageViewModel _oldestUnreadMessage;
        private bool _isConferenceRunning;
        private int _unreadMessageCount;
        private string _messageText;
        private string _sharedElementName;
        private EntityId _sharedElementId;

        public ChatViewModel()
        {
            ChatProjectGroups = new ReadOnlyObservableCollection<ChatProjectGroupViewModel>(_chatProjectGroups);
            ChatUsers = new ReadOnlyObservableCollection<ChatUserViewModel>(_chatUsers);
            ChatMessages = new ReadOnlyObservableCollection<ChatMessageViewModel>(_chatMessages);
            ObserveChildren(_chatProjectGroups);
            ObserveChildren(_chatUsers);
            ObserveChildren(_chatMessages);
        }

        #region Properties

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public ReadOnlyObservableCollection<ChatProjectGroupViewModel> ChatProjectGroups { get; private set; }
        public ReadOnlyObservableCollection<ChatUserViewModel> ChatUsers { get; private set; }

        /// <summary>
        /// The loaded part of the history, oldest first; OldestLoadedMessage and
        /// HasStillOlderChatMessages tell where it ends.
        /// </summary>
        public ReadOnlyObservableCollection<ChatMessageViewModel> ChatMessages { get; private set; }

        public bool IsGroupChat
        {
            get { return _isGroupChat; }
            internal set
            {
                if (_isGroupChat != value)
                {
                    _isGroupChat = value;
                    FirePropertyChanged("IsGroupChat");
                }
            }
        }

        public byte[] ChatIcon
        {
            get { return _chatIcon; }
            internal set
            {
                if (_chatIcon != value)
                {
                    _chatIcon = value;
                    FirePropertyChanged("ChatIcon");
                }
            }
        }

        public bool HasStillOlderChatMessages
        {
            get { return _hasStillOlderChatMessages; }
            set
            {
                if (_hasStillOlderChatMessages != value)
                {
                    _hasStillOlderChatMessages = value;
                    FirePropertyChanged("HasStillOlderChatMessages");
                }
            }
        }

        public bool IsSystemChat
        {
            get { return _isSystemChat; }
            internal set
            {
                if (_isSystemChat != value)
                {
                    _isSystemChat = value;
                    FirePropertyChanged("IsSystemChat");
                }
            }
        }

        /// <summary>
        /// Set by the server when only the newest part of many unread messages was sent; the
        /// oldest unread marker is then not set on load.
        /// </summary>
        public bool IsSetOldestUnreadMessageNotAllowed
        {
            get { return _isSetOldestUnreadMessageNotAllowed; }
            internal set
            {
                if (_isSetOldestUnreadMessageNotAllowed != value)
                {
                    _isSetOldestUnreadMessageNotAllowed = value;
                    FirePropertyChanged("IsSetOldestUnreadMessageNotAllowed");
                }
            }
        }

        /// <summary>
        /// The paging marker: messages older than this one are asked for on the next load.
        /// </summary>
        public ChatMessageViewModel OldestLoadedMessage
        {
            get { return _oldestLoadedMessage; }
            set
            {
                if (_oldestLoadedMessage != value)
                {
                    _oldestLoadedMessage = value;
                    FirePropertyChanged("OldestLoadedMessage");
                    foreach (var message in _chatMessages)
                    {
                        message.UpdateIsOldestLoadedMessage();
                    }
                }
            }
        }

        public ChatMessageViewModel OldestUnreadMessage
        {
            get { return _oldestUnreadMessage; }
            set
            {
                if (_oldestUnreadMessage != value)
                {
                    var previous = _oldestUnreadMessage;
                    _oldestUnreadMessage = value;
                    FirePropertyChanged("OldestUnreadMessage");
                    previous?.UpdateIsOldestUnreadMessage();
                }
            }
        }

        public bool IsConferenceRunning
        {
            get { return _isConferenceRunning; }
            set
            {
                if (_isConferenceRunning != value)
                {
                    _isConferenceRunning = value;
                    FirePropertyChanged("IsConferenceRunning");
                }
            }
        }

        /// <summary>
        /// Loaded messages the active user has not read yet; recomputed by UpdateUnreadMessages.
        /// </summary>
        public int UnreadMessageCount
        {
            get { return _unreadMessageCount; }
            private set
            {
                if (_unreadMessageCount != value)
                {
                    _unreadMessageCount = value;
                    FirePropertyChanged("UnreadMessageCount");
                }
            }
        }

        /// <summary>
        /// True when nobody but the active user takes part, neither as chat user nor as member of
        /// a project group.
        /// </summary>
        public bool IsOnlyUserInChat
        {
            get
            {
                var currentUserId = ApplicationService.ActiveDatabaseUser?.EntityId;
                return !_chatUsers.Any(cu => cu.DatabaseUserId != null && !cu.DatabaseUserId.EqualsIgnoreVersion(currentUserId))
                    && !_chatProjectGroups.Any(pg => pg.DatabaseUserIds != null && pg.DatabaseUserIds.Any(id => !id.EqualsIgnoreVersion(currentUserId)));
            }
        }

        public string MessageText
        {
            get { return _messageText; }
            set
            {
                if (_messageText != value)
                {
                    _messageText = value;
                    FirePropertyChanged("MessageText");
                }
            }
        }

        public string SharedElementName
        {
            get { return _sharedElementName; }
            set
            {
                if (_sharedElementName != value)
                {
                    _sharedElementName = value;
                    FirePropertyChanged("SharedElementName");
                }
            }
        }

        public EntityId SharedElementId
        {
            get { return _sharedElementId; }
            set
            {
                EntityId oldValue = _sharedElementId;
                _sharedElementId = value;
                if ((oldValue == null && _sharedElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sharedElementId)))
                {
                    FirePropertyChanged("SharedElementId");
                }
            }
        }

        EntityId IChatView.EntityId => EntityId;
        string IChatView.Id => Id;

        #endregion

        #region Methods

        /// <summary>
        /// True when the active user takes part in the chat as chat user or as member of one of
        /// its project groups.
        /// </summary>
        public bool IsAssignedToCurrentDatabaseUser()
        {
            var currentUserId = ApplicationService.ActiveDatabaseUser?.EntityId;
            if (currentUserId == null)
            {
                return false;
            }
            return _chatUsers.Any(cu => currentUserId.EqualsIgnoreVersion(cu.DatabaseUserId))
                || _chatProjectGroups.Any(pg => pg.DatabaseUserIds != null && pg.DatabaseUserIds.Any(id => currentUserId.EqualsIgnoreVersion(id)));
        }

        public void UpdateIsOnlyUserInChat()
        {
            FirePropertyChanged("IsOnlyUserInChat");
        }

        /// <summary>
        /// Appends a message that arrived or was sent; a message already listed is not added again.
        /// </summary>
        public void AddItemInChatMessages(ChatMessageViewModel message)
        {
            if (message == null || _chatMessages.Contains(message))
            {
                return;
            }
            _chatMessages.Add(this, message);
        }

        /// <summary>
        /// Takes the oldest loaded message as the paging marker.
        /// </summary>
        public void InitOldestLoadedMessage()
        {
            OldestLoadedMessage = _chatMessages.OrderBy(m => m.SendDate).FirstOrDefault();
        }

        /// <summary>
        /// Recounts the unread messages and passes the new state on to the messenger.
        /// </summary>
        public void UpdateUnreadMessages()
        {
            UnreadMessageCount = _chatMessages.Count(m => !m.WasReadByCurrentUser);
            (ParentViewModel as MessengerViewModel)?.UpdateMessengerState();
        }

        /// <summary>
        /// Lets the views re-read the markers of the messages after messages came or went.
        /// </summary>
        public void OnMessagesChanged()
        {
            foreach (var message in _chatMessages)
            {
                message.UpdateIsOldestLoadedMessage();
                message.UpdateIsOldestUnreadMessage();
            }
            FirePropertyChanged("ChatMessages");
        }

        /// <summary>
        /// Marks the active user's status of every loaded message as read. With readAll the
        /// server sets all of the user's statuses in this chat to read as well; without it only
        /// the client follows what the server already did.
        /// </summary>
        public void SetNotificationStatusToWasRead(bool readAll)
        {
            foreach (var message in _chatMessages)
            {
                var status = message.CurrentUserReceivingStatus;
                if (status != null)
                {
                    status.WasReceived = true;
                    status.WasRead = true;
                }
            }
            if (readAll)
            {
                ViewModelService.ExecuteOperation(ModelServiceId, SetAllReadOperationId, this, new List<ViewModel>(), new List<ViewModel>(), false);
            }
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
            children.AddRange(_chatProjectGroups.Cast<ViewModel>());
            children.AddRange(_chatUsers.Cast<ViewModel>());
            children.AddRange(_chatMessages.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ChatProjectGroups":
                    _chatProjectGroups.Add((ChatProjectGroupViewModel)childViewModel);
                    break;
                case "ChatUsers":
                    _chatUsers.Add((ChatUserViewModel)childViewModel);
                    break;
                case "ChatMessages":
                    _chatMessages.Add((ChatMessageViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The text and shared element being written stay as they are; on load the oldest unread
        /// message becomes the marker unless the server forbade it.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ChatViewData)viewData;
            Name = data.Name;
            IsGroupChat = data.IsGroupChat;
            ChatIcon = data.ChatIcon;
            HasStillOlderChatMessages = data.HasStillOlderChatMessages;
            IsSystemChat = data.IsSystemChat;
            IsSetOldestUnreadMessageNotAllowed = data.IsSetOldestUnreadMessageNotAllowed;
            _chatProjectGroups.CopyFromViewDataCollection(this, data.ChatProjectGroups);
            _chatUsers.CopyFromViewDataCollection(this, data.ChatUsers);
            _chatMessages.CopyFromViewDataCollection(this, data.ChatMessages);
            if (data.OldestLoadedMessage != null)
            {
                OldestLoadedMessage = ViewModelFactory.GetOrCreate<ChatMessageViewModel>(this, data.OldestLoadedMessage);
            }
            else if (!_chatMessages.Contains(OldestLoadedMessage))
            {
                // The marker is kept on the client; it goes only with its message.
                OldestLoadedMessage = null;
            }
            if (!IsSetOldestUnreadMessageNotAllowed)
            {
                OldestUnreadMessage = _chatMessages.FirstOrDefault(m => !m.WasReadByCurrentUser);
            }
            UnreadMessageCount = _chatMessages.Count(m => !m.WasReadByCurrentUser);
            UpdateIsOnlyUserInChat();
            OnMessagesChanged();
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ChatViewData)viewData;
            data.Name = Name;
            data.IsGroupChat = IsGroupChat;
            data.ChatIcon = ChatIcon;
            data.HasStillOlderChatMessages = HasStillOlderChatMessages;
            data.IsSystemChat = IsSystemChat;
            data.ChatProjectGroups = _chatProjectGroups.GetViewDataCollection<ChatProjectGroupViewData>();
            data.ChatUsers = _chatUsers.GetViewDataCollection<ChatUserViewData>();
            data.ChatMessages = _chatMessages.GetViewDataCollection<ChatMessageViewData>();
            data.OldestLoadedMessage = OldestLoadedMessage?.GetViewData<ChatMessageViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion
    }
}
