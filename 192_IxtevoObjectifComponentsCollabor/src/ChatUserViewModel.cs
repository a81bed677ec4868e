/*
 * Represents one participant of a chat: name, photo, initials, user id, stereotype hierarchy,
 * cleared date, deleted flag and connection state. Each setter revalidates and raises its event
 * only when the value changes. For the user id, the comparison ignores version. Changing the user
 * id also asks the parent ChatViewModel to recompute UpdateIsOnlyUserInChat. CopyFromViewData
 * loads all eight properties from ChatUserViewData, while CopyToViewData writes back six of them.
 * IsCurrentDatabaseUser compares the user id with the active database user from
 * ApplicationService.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
    /// <summary>
    /// Pairs this view model with ChatUserViewData, the type cast to in both copy methods.
    /// </summary>
    [ViewModel(typeof(ChatUserViewData))]
    public class ChatUserViewModel : ValidatingViewModel
    {
        #region Properties

        private string _databaseUserFullName;
        public string DatabaseUserFullName
        {
            get
            {
                return _databaseUserFullName;
            }
            set
            {
                if(_databaseUserFullName != value)
                {
                        _databaseUserFullName = value;
                            Validate();
                            FirePropertyChanged("DatabaseUserFullName");
                }
            }
        }

        /// <summary>
        /// Alias of DatabaseUserFullName that raises no event of its own.
        /// </summary>
        public string Name
        {
            get { return _databaseUserFullName; }
        }


        private byte[] _databaseUserPhoto;
        public byte[] DatabaseUserPhoto
        {
            get
            {
                return _databaseUserPhoto;
            }
            set
            {
                // Compares array references, not contents: assigning the same array with altered
                // bytes raises no event.
                if(_databaseUserPhoto != value)
                {
                        _databaseUserPhoto = value;
                            Validate();
                            FirePropertyChanged("DatabaseUserPhoto");
                }
            }
        }

        private string _databaseUserInitials;
        public string DatabaseUserInitials
        {
            get
            {
                return _databaseUserInitials;
            }
            set
            {
                if(_databaseUserInitials != value)
                {
                        _databaseUserInitials = value;
                            Validate();
                            FirePropertyChanged("DatabaseUserInitials");
                }
            }
        }

        private EntityId _databaseUserId;
        public EntityId DatabaseUserId
        {
            get
            {
                return _databaseUserId;
            }
            set
            {
                // The parent chat is asked to recompute UpdateIsOnlyUserInChat on every
                // assignment, before validation. The event is raised only when the id changes,
                // ignoring version; going from null to null raises nothing.
                EntityId oldValue = _databaseUserId;
                _databaseUserId = value;
                var chat = ParentViewModel as ChatViewModel;
                if(chat != null)
                {
                    chat.UpdateIsOnlyUserInChat();
                }
                Validate();
                if((oldValue == null && _databaseUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId)))
                {
                    FirePropertyChanged("DatabaseUserId");
                }
            }
        }

        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if(_stereoTypeHierarchy != value)
                {
                        _stereoTypeHierarchy = value;
                            Validate();
                            FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Each value goes through its setter, so every changed property triggers a full Validate
        /// pass plus its own event. Setting DatabaseUserId here also reaches the parent chat when
        /// one is set.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var chatUserViewData = (ChatUserViewData)viewData;
            DatabaseUserFullName = chatUserViewData.DatabaseUserFullName;
            DatabaseUserPhoto = chatUserViewData.DatabaseUserPhoto;
            DatabaseUserInitials = chatUserViewData.DatabaseUserInitials;
            DatabaseUserId = chatUserViewData.DatabaseUserId;
            StereoTypeHierarchy = chatUserViewData.StereoTypeHierarchy;
            ChatClearedDate = chatUserViewData.ChatClearedDate;
            HasChatDeleted = chatUserViewData.HasChatDeleted;
            IsConnected = chatUserViewData.IsConnected;
        }

        /// <summary>
        /// Yields this record's id and the user's id, skipping nulls.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }
            if(DatabaseUserId != null)
            {
                yield return DatabaseUserId;
            }
        }

        /// <summary>
        /// Runs all eight validators; each currently clears its property's error to null.
        /// </summary>
        protected override void Validate()
        {
            ValidateDatabaseUserFullName();
            ValidateDatabaseUserPhoto();
            ValidateDatabaseUserInitials();
            ValidateDatabaseUserId();
            ValidateStereoTypeHierarchy();
            ValidateChatClearedDate();
            ValidateHasChatDeleted();
            ValidateIsConnected();
        }

        private void ValidateDatabaseUserFullName()
        {
            string validationError = null;
            SetValidationError("DatabaseUserFullName", validationError);
        }

        private void ValidateDatabaseUserPhoto()
        {
            string validationError = null;
            SetValidationError("DatabaseUserPhoto", validationError);
        }

        private void ValidateDatabaseUserInitials()
        {
            string validationError = null;
            SetValidationError("DatabaseUserInitials", validationError);
        }

        private void ValidateDatabaseUserId()
        {
            string validationError = null;
            SetValidationError("DatabaseUserId", validationError);
        }

        private DateTime? _chatClearedDate;
        public DateTime? ChatClearedDate
        {
            get
            {
                return _chatClearedDate;
            }
            set
            {
                // Nullable comparison: a change between null and a date counts as a change, and so
                // does a change between two different dates.
                if(_chatClearedDate != value)
                {
                        _chatClearedDate = value;
                            Validate();
                            FirePropertyChanged("ChatClearedDate");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError("StereoTypeHierarchy", validationError);
        }

        private void ValidateChatClearedDate()
        {
            string validationError = null;
            SetValidationError("ChatClearedDate", validationError);
        }

        private bool _hasChatDeleted;
        public bool HasChatDeleted
        {
            get
            {
                return _hasChatDeleted;
            }
            set
            {
                if(_hasChatDeleted != value)
                {
                        _hasChatDeleted = value;
                            Validate();
                            FirePropertyChanged("HasChatDeleted");
                }
            }
        }

        private void ValidateHasChatDeleted()
        {
            string validationError = null;
            SetValidationError("HasChatDeleted", validationError);
        }

        /// <summary>
        /// StereoTypeHierarchy and IsConnected are not written back; the other six properties are.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var chatUserViewData = (ChatUserViewData)viewData;
            chatUserViewData.DatabaseUserFullName = DatabaseUserFullName;
            chatUserViewData.DatabaseUserPhoto = DatabaseUserPhoto;
            chatUserViewData.DatabaseUserInitials = DatabaseUserInitials;
            chatUserViewData.DatabaseUserId = DatabaseUserId;
            chatUserViewData.ChatClearedDate = ChatClearedDate;
            chatUserViewData.HasChatDeleted = HasChatDeleted;
        }

        private bool _isConnected;
        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
            set
            {
                // A change here raises the IsConnected event, which a parent
                // ChatProjectGroupViewModel observes to refresh AreChatUsersConnected.
                if(_isConnected != value)
                {
                        _isConnected = value;
                            Validate();
                            FirePropertyChanged("IsConnected");
                }
            }
        }

        private void ValidateIsConnected()
        {
            string validationError = null;
            SetValidationError("IsConnected", validationError);
        }
        #endregion

        #region ApplicationSpecific

        public bool IsCurrentDatabaseUser
        {
            // False when there is no active database user. Otherwise the ids are compared with
            // version ignored, so a newer version of the same user still matches.
            get { return ApplicationService.ActiveDatabaseUser != null && EntityId.AreEqualIgnoreVersion(DatabaseUserId, ApplicationService.ActiveDatabaseUser.EntityId); }
        }
        #endregion
    }
}
