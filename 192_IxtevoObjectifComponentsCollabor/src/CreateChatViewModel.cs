/*
 * Holds a chat being created as a view model: a name, a shared element name and id, a message
 * text, and three child lists of project groups, users and messages. Each list lives in a private
 * ViewModelCollection and is published through a read-only wrapper set up in the constructor.
 * Children enter through the CreateItemIn methods, AddItemInChatMessages or AddChild, and
 * GetChildren hands all three lists to the base hierarchy. Copying from view data fills Name and
 * the lists, while copying back writes only the lists. No scalar setter here calls Validate; they
 * only raise change events.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Interfaces;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
    /// <summary>
    /// The attribute pairs this view model with CreateChatViewData, the type both copy overrides
    /// cast to. IChatView is satisfied by the explicit members at the end.
    /// </summary>
    [ViewModel(typeof(CreateChatViewData))]
    public class CreateChatViewModel : ValidatingViewModel, IChatView
    {
        #region definitions
        #region instance variables

        private  string _name;
        private readonly ViewModelCollection<ChatProjectGroupViewModel> _chatProjectGroups = new ViewModelCollection<ChatProjectGroupViewModel>();
        private readonly ViewModelCollection<ChatUserViewModel> _chatUsers = new ViewModelCollection<ChatUserViewModel>();
        private readonly ViewModelCollection<CreateChatMessageViewModel> _chatMessages = new ViewModelCollection<CreateChatMessageViewModel>();
        private string _sharedElementName;
        private EntityId _sharedElementId;
        private string _messageText;

        #endregion
        #region construction and disposal
        public CreateChatViewModel()
        {
            // Each wrapper reads through to its private list, so later additions and removals
            // become visible without rebuilding the wrappers.
            ChatProjectGroups = new ReadOnlyObservableCollection<ChatProjectGroupViewModel>(_chatProjectGroups);
            ChatUsers = new ReadOnlyObservableCollection<ChatUserViewModel>(_chatUsers);
            ChatMessages = new ReadOnlyObservableCollection<CreateChatMessageViewModel>(_chatMessages);

            ObserveChildren(_chatProjectGroups);
            ObserveChildren(_chatUsers);
            ObserveChildren(_chatMessages);
        }
        /// <summary>
        /// The call to this() runs first, so the lists and wrappers exist before Name is assigned
        /// through its setter.
        /// </summary>
        public CreateChatViewModel(string name)
            : this()
        {
            Name = name;
        }
        #endregion
        #endregion

        #region properties
        #region scalars
        public string Name
        {
            get { return _name; }
            // The internal setter limits renaming to this assembly. Assigning an equal string
            // raises nothing.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        public string SharedElementName
        {
            get { return _sharedElementName; }
            set
            {
                // No setter in this class calls Validate, so a change here only raises
                // PropertyChanged.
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
                // The new id is stored even when the event is suppressed. The event fires for null
                // to id, or for an id that EqualsIgnoreVersion does not match; null to null stays
                // quiet.
                EntityId oldValue = _sharedElementId;
                _sharedElementId = value;
                if ((oldValue == null && _sharedElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sharedElementId)))
                {
                    FirePropertyChanged("SharedElementId");
                }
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
        #endregion
        #region composites
        public ReadOnlyObservableCollection<ChatProjectGroupViewModel> ChatProjectGroups { get; private set; }
        public ReadOnlyObservableCollection<ChatUserViewModel> ChatUsers { get; private set; }
        public ReadOnlyObservableCollection<CreateChatMessageViewModel> ChatMessages { get; private set; }
        #endregion
        #endregion

        #region validation

        /// <summary>
        /// Runs the seven checks in a fixed order. No setter in this class calls it, unlike in
        /// CreateChatMessageViewModel.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateChatProjectGroups();
            ValidateChatUsers();
            ValidateChatMessages();
            ValidateSharedElementName();
            ValidateSharedElementId();
            ValidateMessageText();
        }
        private void ValidateName()
        {
            string error = null;
            // Records a null error under this key. Each of the seven checks here does the same
            // under its own key.
            SetValidationError("Name", error);
        }
        private void ValidateChatProjectGroups()
        {
            string error = null;
            SetValidationError("ChatProjectGroups", error);
        }
        private void ValidateChatUsers()
        {
            string error = null;
            SetValidationError("ChatUsers", error);
        }
        private void ValidateChatMessages()
        {
            string error = null;
            SetValidationError("ChatMessages", error);
        }
        private void ValidateSharedElementName()
        {
            string error = null;
            SetValidationError("SharedElementName", error);
        }
        private void ValidateSharedElementId()
        {
            string error = null;
            SetValidationError("SharedElementId", error);
        }
        private void ValidateMessageText()
        {
            string error = null;
            SetValidationError("MessageText", error);
        }
        #endregion

        #region hierarchy methode overrides


        /// <summary>
        /// Returns base children first, then project groups, users and messages, each in list
        /// order.
        /// </summary>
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

            // Names are matched by ordinal, case-sensitive equality. An unmatched name falls
            // through to the base class, and a child whose type doesn't fit the chosen list makes
            // the cast throw InvalidCastException.
            if (propertyName == "ChatProjectGroups")
            {
                _chatProjectGroups.Add((ChatProjectGroupViewModel)childViewModel);
            }
            else if (propertyName == "ChatUsers")
            {
                _chatUsers.Add((ChatUserViewModel)childViewModel);
            }
            else if (propertyName == "ChatMessages")
            {
                _chatMessages.Add((CreateChatMessageViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs after every branch, so every child passed in gets this chat as parent.
            childViewModel.SetParentViewModel(this);
        }

        #endregion
        #region view data handler overrides

        /// <summary>
        /// Only Name and the three lists are read. SharedElementName, SharedElementId and
        /// MessageText keep whatever values they already had.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            CreateChatViewData data = (CreateChatViewData)viewData;

            Name = data.Name;
            _chatProjectGroups.CopyFromViewDataCollection(this, data.ChatProjectGroups);
            _chatUsers.CopyFromViewDataCollection(this, data.ChatUsers);
            _chatMessages.CopyFromViewDataCollection(this, data.ChatMessages);
        }

        /// <summary>
        /// Writes the three lists back as view-data collections. Name and the other scalars are not
        /// written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            CreateChatViewData data = (CreateChatViewData)viewData;

            data.ChatProjectGroups = _chatProjectGroups.GetViewDataCollection<ChatProjectGroupViewData>();
            data.ChatUsers = _chatUsers.GetViewDataCollection<ChatUserViewData>();
            data.ChatMessages = _chatMessages.GetViewDataCollection<CreateChatMessageViewData>();
        }

        /// <summary>
        /// Only this chat's own id is yielded. SharedElementId is not included even when it is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
        }
        #endregion

        #region collection methods code

        /// <summary>
        /// Creates an instance of 'ChatProjectGroupViewModel' and adds it to the read-only list 'ChatProjectGroups'.
        /// </summary>
        /// <returns>The instance of 'ChatProjectGroupViewModel'.</returns>
        public ChatProjectGroupViewModel CreateItemInChatProjectGroups(bool localInitialization)
        {
            ChatProjectGroupViewModel viewModel;
            // When true, the group is built here and InitNew is called with this chat's EntityId
            // and this as parent. When false, ViewModelService.InitViewModel creates it with this
            // as argument. Either way it is added through Add(this, ...) and returned.
            if (localInitialization)
            {
                viewModel = new ChatProjectGroupViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ChatProjectGroupViewModel>(this);
            }
            _chatProjectGroups.Add(this, viewModel);
            return viewModel;
        }
        /// <summary>
        /// Removes 'item' from 'ChatProjectGroups'.
        /// </summary>
        public void RemoveItemFromChatProjectGroups(ChatProjectGroupViewModel item)
        {
            _chatProjectGroups.Remove(item);
        }
        /// <summary>
        /// Adds 'message' to 'ChatMessages'.
        /// </summary>
        public void AddItemInChatMessages(CreateChatMessageViewModel message)
        {
            // Uses the same two-argument Add as the create methods, but with no InitNew or service
            // step for the message.
            _chatMessages.Add(this, message);
        }
        /// <summary>
        /// Creates an instance of 'ChatUserViewModel' and adds it to the read-only list 'ChatUsers'.
        /// </summary>
        /// <returns>The instance of 'ChatUserViewModel'.</returns>
        public ChatUserViewModel CreateItemInChatUsers(bool localInitialization)
        {
            ChatUserViewModel viewModel;
            // Takes the same two initialization paths as CreateItemInChatProjectGroups.
            if (localInitialization)
            {
                viewModel = new ChatUserViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ChatUserViewModel>(this);
            }
            _chatUsers.Add(this, viewModel);
            return viewModel;
        }
        /// <summary>
        /// Removes 'item' from 'ChatUsers'.
        /// </summary>
        public void RemoveItemFromChatUsers(ChatUserViewModel item)
        {
            _chatUsers.Remove(item);
        }

        /// <summary>
		/// Creates an instance of 'CreateChatMessageViewModel' and adds it to the read-only list 'ChatMessages'.
		/// </summary>
		/// <returns>The instance of 'CreateChatMessageViewModel'.</returns>
		public CreateChatMessageViewModel CreateItemInChatMessages(bool localInitialization)
        {
            CreateChatMessageViewModel viewModel;
            // Takes the same two paths. A locally built message receives this chat's EntityId
            // through InitNew.
            if (localInitialization)
            {
                viewModel = new CreateChatMessageViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<CreateChatMessageViewModel>(this);
            }
            _chatMessages.Add(this, viewModel);
            return viewModel;
        }
        /// <summary>
        /// Removes 'item' from 'ChatMessages'.
        /// </summary>
        public void RemoveItemFromChatMessages(CreateChatMessageViewModel item)
        {
            _chatMessages.Remove(item);
        }
        #endregion
        #region IChatView implementation

        /// <summary>
        /// These explicit implementations forward to the inherited EntityId and Id, so callers
        /// holding an IChatView see the same values as direct callers.
        /// </summary>
        EntityId IChatView.EntityId => EntityId;
        string IChatView.Id => Id;
        public bool IsSystemChat { get; }
        #endregion


    }
}
