/*
 * Holds one project group in a chat: its name, id, stereotype hierarchy, user ids and a child
 * collection of members. Every setter runs Validate before raising its change event. Each
 * per-property validator currently clears its error to null. Members' IsConnected changes are
 * observed so that AreChatUsersConnected is re-announced. CopyFromViewData and CopyToViewData move
 * state to and from ChatProjectGroupViewData, and CopyToViewData writes back fewer fields than
 * CopyFromViewData reads.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
    /// <summary>
    /// Pairs this view model with ChatProjectGroupViewData, the type cast to in both copy methods.
    /// </summary>
    [ViewModel(typeof(ChatProjectGroupViewData))]
    public class ChatProjectGroupViewModel : ValidatingViewModel
    {
        #region Properties

        private string _projectGroupName;
        public string ProjectGroupName
        {
            get
            {
                return _projectGroupName;
            }
            set
            {
                // Validation runs before the event, so listeners reacting to the change already
                // see the updated error state.
                if(_projectGroupName != value)
                {
                        _projectGroupName = value;
                            Validate();
                            FirePropertyChanged("ProjectGroupName");
                }
            }
        }

        /// <summary>
        /// Alias of ProjectGroupName with no event of its own; binders get no notification when it
        /// changes.
        /// </summary>
        public string Name
        {
            get { return _projectGroupName; }
        }


        private EntityId _projectGroupId;
        public EntityId ProjectGroupId
        {
            get
            {
                return _projectGroupId;
            }
            set
            {
                // The parent chat is asked to recompute UpdateIsOnlyUserInChat on every
                // assignment, even an unchanged one, and before validation. The event is raised
                // only when the id changes, ignoring version.
                EntityId oldValue = _projectGroupId;
                _projectGroupId = value;
                var chat = ParentViewModel as ChatViewModel;
                if(chat != null)
                {
                    chat.UpdateIsOnlyUserInChat();
                }
                Validate();
                if((oldValue == null && _projectGroupId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectGroupId)))
                {
                    FirePropertyChanged("ProjectGroupId");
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

        private List<EntityId> _databaseUserIds;
        public List<EntityId> DatabaseUserIds
        {
            get
            {
                return _databaseUserIds;
            }
            set
            {
                // Reference comparison: changing the same list in place raises no event and does
                // not revalidate.
                if(_databaseUserIds != value)
                {
                        _databaseUserIds = value;
                            Validate();
                            FirePropertyChanged("DatabaseUserIds");
                }
            }
        }

        public ReadOnlyObservableCollection<ChatProjectGroupMemberViewModel> ChatProjectGroupMembers { get; private set; }
        private readonly ViewModelCollection<ChatProjectGroupMemberViewModel> _chatProjectGroupMembers = new ViewModelCollection<ChatProjectGroupMemberViewModel>();

        public ChatProjectGroupViewModel()
        {
            ChatProjectGroupMembers = new ReadOnlyObservableCollection<ChatProjectGroupMemberViewModel>(_chatProjectGroupMembers);
            // Whenever any member's IsConnected changes, OnChatProjectGroupMembersChanged
            // re-announces AreChatUsersConnected.
            _chatProjectGroupMembers.Observe(this, OnChatProjectGroupMembersChanged, "IsConnected");
        }

        private void OnChatProjectGroupMembersChanged()
        {
            FirePropertyChanged("AreChatUsersConnected");
        }

        /// <summary>
        /// With local initialization the member is created and initialized with this group's
        /// EntityId; otherwise the view model service builds it with argument 0. Either way it is
        /// added to the members with this group as owner.
        /// </summary>
        public ChatProjectGroupMemberViewModel CreateItemInChatProjectGroupMembers(bool localInitialization)
        {
            ChatProjectGroupMemberViewModel child;
            if(localInitialization == true)
            {
                child = new ChatProjectGroupMemberViewModel();
                child.InitNew(EntityId, this);
            }
            else
            {
                child = ViewModelService.InitViewModel<ChatProjectGroupMemberViewModel>(this, 0);
            }
            _chatProjectGroupMembers.Add(this, child);
            return child;
        }

        public void RemoveItemFromChatProjectGroupMembers(ChatProjectGroupMemberViewModel item)
        {
            _chatProjectGroupMembers.Remove(item);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Runs all five validators in turn. Each clears its property's error, so this never leaves
        /// an error set.
        /// </summary>
        protected override void Validate()
        {
            ValidateProjectGroupName();
            ValidateProjectGroupId();
            ValidateStereoTypeHierarchy();
            ValidateDatabaseUserIds();
            ValidateChatProjectGroupMembers();
        }

        private void ValidateProjectGroupName()
        {
            string validationError = null;
            SetValidationError("ProjectGroupName", validationError);
        }

        /// <summary>
        /// The members collection is synced after the scalar setters. AreChatUsersConnected is then
        /// announced explicitly, because a bulk sync may not fire the per-member IsConnected
        /// observation.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var chatProjectGroupViewData = (ChatProjectGroupViewData)viewData;
            ProjectGroupName = chatProjectGroupViewData.ProjectGroupName;
            ProjectGroupId = chatProjectGroupViewData.ProjectGroupId;
            StereoTypeHierarchy = chatProjectGroupViewData.StereoTypeHierarchy;
            DatabaseUserIds = chatProjectGroupViewData.DatabaseUserIds;
            _chatProjectGroupMembers.CopyFromViewDataCollection(this, chatProjectGroupViewData.ChatProjectGroupMembers);
            OnChatProjectGroupMembersChanged();
        }

        private void ValidateProjectGroupId()
        {
            string validationError = null;
            SetValidationError("ProjectGroupId", validationError);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError("StereoTypeHierarchy", validationError);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }
            if(ProjectGroupId != null)
            {
                yield return ProjectGroupId;
            }
        }

        private void ValidateDatabaseUserIds()
        {
            string validationError = null;
            SetValidationError("DatabaseUserIds", validationError);
        }

        /// <summary>
        /// Writes back only the name, the id and the members; StereoTypeHierarchy and
        /// DatabaseUserIds are not copied into the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var chatProjectGroupViewData = (ChatProjectGroupViewData)viewData;
            chatProjectGroupViewData.ProjectGroupName = ProjectGroupName;
            chatProjectGroupViewData.ProjectGroupId = ProjectGroupId;
            chatProjectGroupViewData.ChatProjectGroupMembers = _chatProjectGroupMembers.GetViewDataCollection<ChatProjectGroupMemberViewData>();
        }

        private void ValidateChatProjectGroupMembers()
        {
            string validationError = null;
            SetValidationError("ChatProjectGroupMembers", validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_chatProjectGroupMembers.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Children arriving under "ChatProjectGroupMembers" join the member collection, and any
        /// other name goes to the base. Both get this group as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch(propertyName)
            {
                case "ChatProjectGroupMembers":
                    _chatProjectGroupMembers.Add((ChatProjectGroupMemberViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }
        #endregion

        #region ApplicationSpecific

        /// <summary>
        /// True when at least one member other than the current user is connected. For example,
        /// members {me: connected, B: offline} give false, and adding C connected gives true. An
        /// empty group gives false.
        /// </summary>
        public bool AreChatUsersConnected
        {
            get
            {
                return ChatProjectGroupMembers.Any(gm => gm.IsCurrentDatabaseUser == false && gm.IsConnected == true);
            }
        }

        #endregion
    }
}
