/*
 * Wraps one chat message for display and change notification, and is filled from a
 * ChatMessageViewData through CopyFromViewData. That copy sets each property through its setter,
 * so listeners are told only about values that really change, then it syncs the per-recipient
 * status children and refreshes DisplayContent. Several flags are computed on read against the
 * active database user or the parent ChatViewModel. Because they have no backing field, the parent
 * must call the Update methods to tell listeners when they change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
    /// <summary>
    /// Pairs this view model with ChatMessageViewData, the type that CopyFromViewData casts its
    /// argument to.
    /// </summary>
    [ViewModel(typeof(ChatMessageViewData))]
    public class ChatMessageViewModel : ViewModel
    {
        #region Properties

        private string _sendByUserFullName;
        public string SendByUserFullName
        {
            get
            {
                return _sendByUserFullName;
            }
            internal set
            {
                // Ordinal string comparison, so only a real text change raises the event;
                // assigning the same name again stays silent.
                if(_sendByUserFullName != value)
                {
                        _sendByUserFullName = value;
                            FirePropertyChanged("SendByUserFullName");
                }
            }
        }

        private string _content;
        public string Content
        {
            get
            {
                return _content;
            }
            internal set
            {
                if(_content != value)
                {
                        _content = value;
                            FirePropertyChanged("Content");
                }
            }
        }
        /// <summary>
        /// Content that starts with "_MESSAGE_" is treated as a localization key; for example
        /// "_MESSAGE_X" is passed to LocalizationManager, while "Hello" is returned as is. Null,
        /// empty or whitespace content is returned unchanged. This property raises no event when
        /// Content changes; CopyFromViewData fires it once at the end.
        /// </summary>
        public string DisplayContent
        {
            get
            {
                if(!string.IsNullOrWhiteSpace(Content) && Content.StartsWith("_MESSAGE_"))
                {
                    return LocalizationManager.Instance.LocalizeString(Content, true, false, false);
                }
                else
                {
                    return Content;
                }
            }
        }

        private DateTime _sendDate;
        public DateTime SendDate
        {
            get
            {
                return _sendDate;
            }
            internal set
            {
                if(_sendDate != value)
                {
                        _sendDate = value;
                            FirePropertyChanged("SendDate");
                }
            }
        }

        private string _sharedElementName;
        public string SharedElementName
        {
            get
            {
                return _sharedElementName;
            }
            internal set
            {
                if(_sharedElementName != value)
                {
                        _sharedElementName = value;
                            FirePropertyChanged("SharedElementName");
                }
            }
        }

        private EntityId _sendByUserId;
        public EntityId SendByUserId
        {
            get
            {
                return _sendByUserId;
            }
            internal set
            {
                // The field is stored before the comparison, so a new id that differs only in
                // version replaces the old one without raising an event.
                EntityId oldValue = _sendByUserId;
                _sendByUserId = value;
                if((oldValue == null && _sendByUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sendByUserId)))
                {
                    FirePropertyChanged("SendByUserId");
                }
            }
        }

        public bool IsCurrentAuthor
        {
            get
            {
                // Compares only the Id parts and ignores version; when no sender is set, the
                // null-conditional makes the right side null.
                return ApplicationService.ActiveDatabaseUser.EntityId.Id == _sendByUserId?.Id;
            }
        }

        public ReceivingUserMessageNotificationStatusViewModel CurrentUserReceivingStatus
        {
            get
            {
                // Finds the first receiving-status entry whose receiver matches the active user,
                // ignoring version; it returns null if none matches.
                return ReceivingUserMessageNotificationStatus.FirstOrDefault(s => s.ReceivedByUserId != null && s.ReceivedByUserId.EqualsIgnoreVersion(ApplicationService.ActiveDatabaseUser.EntityId));
            }
        }

        public bool WasReadByCurrentUser
        {
            get
            {
                // A message with no receiving entry for the current user counts as read, so it is
                // never shown as unread for that user.
                return CurrentUserReceivingStatus == null ? true : CurrentUserReceivingStatus.WasRead;
            }
        }

        public void UpdateIsOldestUnreadMessage()
        {
            FirePropertyChanged("IsOldestUnreadMessage");
        }

        /// <summary>
        /// Reference equality with the parent chat's OldestUnreadMessage; false when the parent is
        /// not a ChatViewModel.
        /// </summary>
        public bool IsOldestUnreadMessage
        {
            get
            {
                ChatViewModel chat = ParentViewModel as ChatViewModel;
                return (chat != null) && (chat.OldestUnreadMessage == this);
            }
        }

        /// <summary>
        /// Matches by entity id ignoring version rather than by reference, so a reloaded instance
        /// of the same message still qualifies. It is false when there is no parent chat or this
        /// message has no id yet.
        /// </summary>
        public bool IsOldestLoadedMessage
        {
            get
            {
                var chat = ParentViewModel as ChatViewModel;
                if(chat != null && EntityId != null)
                {
                    return  EntityId.EqualsIgnoreVersion(chat.OldestLoadedMessage?.EntityId);
                }
                return false;
            }
        }

        public void UpdateIsOldestLoadedMessage()
        {
            FirePropertyChanged("IsOldestLoadedMessage");
        }

        public ChatViewModel Chat
        {
            get
            {
                return ParentViewModel as ChatViewModel;
            }
        }

        private EntityId _sharedElementId;
        public EntityId SharedElementId
        {
            get
            {
                return _sharedElementId;
            }
            internal set
            {
                EntityId oldValue = _sharedElementId;
                _sharedElementId = value;
                if((oldValue == null && _sharedElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sharedElementId)))
                {
                    FirePropertyChanged("SharedElementId");
                }
            }
        }

        /// <summary>
        /// Read-only view over the private collection below; the wrapper is created in the
        /// constructor and tracks later adds.
        /// </summary>
        public ReadOnlyObservableCollection<ReceivingUserMessageNotificationStatusViewModel> ReceivingUserMessageNotificationStatus { get; private set; }
        private readonly ViewModelCollection<ReceivingUserMessageNotificationStatusViewModel> _receivingUserMessageNotificationStatus = new ViewModelCollection<ReceivingUserMessageNotificationStatusViewModel>();

        public ChatMessageViewModel()
        {
            ReceivingUserMessageNotificationStatus = new ReadOnlyObservableCollection<ReceivingUserMessageNotificationStatusViewModel>(_receivingUserMessageNotificationStatus);
        }

        /// <summary>
        /// Adds the status entries to the framework's child list so they are walked along with this
        /// view model.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_receivingUserMessageNotificationStatus.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child by the property name it belongs to. The parent link is set after either
        /// branch, so base-handled children are reparented too.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch(propertyName)
            {
                case "ReceivingUserMessageNotificationStatus":
                    _receivingUserMessageNotificationStatus.Add((ReceivingUserMessageNotificationStatusViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Adds directly to the collection; unlike AddChild, this does not call SetParentViewModel
        /// on the item.
        /// </summary>
        public void AddItemToReceivingStatus(ReceivingUserMessageNotificationStatusViewModel item)
        {
            _receivingUserMessageNotificationStatus.Add(item);
        }

        /// <summary>
        /// Scalars are assigned through their setters, so each raises its own event only on change.
        /// The status collection is then synced from the view data, and DisplayContent is fired
        /// last because it is derived from Content.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var chatMessageViewData = (ChatMessageViewData)viewData;
            SendByUserFullName = chatMessageViewData.SendByUserFullName;
            Content = chatMessageViewData.Content;
            SendDate = chatMessageViewData.SendDate;
            SharedElementName = chatMessageViewData.SharedElementName;
            SendByUserId = chatMessageViewData.SendByUserId;
            SharedElementId = chatMessageViewData.SharedElementId;
            IsSystemMessage = chatMessageViewData.IsSystemMessage;
            IsSystemNotificationMessage = chatMessageViewData.IsSystemNotificationMessage;
            _receivingUserMessageNotificationStatus.CopyFromViewDataCollection<ReceivingUserMessageNotificationStatusViewData>(this, chatMessageViewData.ReceivingUserMessageNotificationStatus);
            FirePropertyChanged("DisplayContent");
        }

        /// <summary>
        /// Yields this message's id, the sender's id and the shared element's id, skipping any that
        /// are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }
            if(SendByUserId != null)
            {
                yield return SendByUserId;
            }
            if(SharedElementId != null)
            {
                yield return SharedElementId;
            }
        }

        private bool _isSystemMessage;
        public bool IsSystemMessage
        {
            get
            {
                return _isSystemMessage;
            }
            internal set
            {
                if(_isSystemMessage != value)
                {
                    _isSystemMessage = value;
                    FirePropertyChanged("IsSystemMessage");
                }
            }
        }

        private bool _isSystemNotificationMessage;
        public bool IsSystemNotificationMessage
        {
            get
            {
                return _isSystemNotificationMessage;
            }
            internal set
            {
                if(_isSystemNotificationMessage != value)
                {
                    _isSystemNotificationMessage = value;
                    FirePropertyChanged("IsSystemNotificationMessage");
                }
            }
        }
        #endregion
    }
}
