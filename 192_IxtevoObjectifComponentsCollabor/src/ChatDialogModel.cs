/*
 * Holds the editable state of a chat dialog: a name, an icon, the project groups and users taking
 * part, an optional element the chat was created from, and a read-only flag. Data comes in through
 * CopyFromViewData and goes out through CopyToViewData. Each participant list is kept in a private
 * ViewModelCollection, shown to callers as a read-only wrapper, and joined into SubElements.
 * Setters assign the value, rerun the whole Validate pass and then raise change notification, so
 * errors are up to date when listeners react. While both participant lists are empty,
 * ChatProjectGroups and ChatUsers both carry an error.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.AspNet.SignalR.Client;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;



namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
	/// <summary>
	/// Ties this model to ChatDialogData, the type that CopyFromViewData and CopyToViewData cast
	/// to.
	/// </summary>
	[ViewModel(typeof(ChatDialogData))]
	public class ChatDialogModel : ValidatingViewModel
	{

		private string _name;

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Strings compare by value here, so assigning the same name again skips Validate
				// and the notification.
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

        /// <summary>
        /// Mutable list behind ChatProjectGroups; this class changes it through the create and
        /// remove methods, AddChild and CopyFromViewData, while callers only see the read-only
        /// wrapper.
        /// </summary>
        private readonly ViewModelCollection<ChatProjectGroupViewModel> _chatProjectGroups = new ViewModelCollection<ChatProjectGroupViewModel>();

        public ReadOnlyObservableCollection<ChatProjectGroupViewModel> ChatProjectGroups { get; private set; }

        private readonly ViewModelCollection<ChatUserViewModel> _chatUsers = new ViewModelCollection<ChatUserViewModel>();

        public ReadOnlyObservableCollection<ChatUserViewModel> ChatUsers { get; private set; }

        public ChatDialogModel()
        {
            // The wrappers are views over the private lists, so later additions appear in them
            // without reassigning the properties.
            ChatProjectGroups = new ReadOnlyObservableCollection<ChatProjectGroupViewModel>(_chatProjectGroups);
            ChatUsers = new ReadOnlyObservableCollection<ChatUserViewModel>(_chatUsers);
            // Builds SubElements over both lists before anything can add to them.
            InitSubElements();
            // This first Validate runs before the participant handlers are attached. The
            // empty-participant errors are set here and are updated by later collection changes.
            Validate();

            // Adding or removing a group or user raises HasChatParticipants; ObserveChildren below
            // reruns Validate, so the participant errors follow the current collections.
            _chatProjectGroups.CollectionChanged += UpdateHasChatParticipants;
            _chatUsers.CollectionChanged += UpdateHasChatParticipants;

            ObserveChildren(_chatProjectGroups);
            ObserveChildren(_chatUsers);
        }

        /// <summary>
        /// Only raises notification; HasChatParticipants is computed on each read, so no cached
        /// flag needs updating.
        /// </summary>
        private void UpdateHasChatParticipants(object sender, NotifyCollectionChangedEventArgs e)
        {
            FirePropertyChanged("HasChatParticipants");
        }

        public bool HasChatParticipants
        {
            // One item in either list is enough; for example, zero groups and one user gives true,
            // which clears both participant errors at the next Validate.
            get { return _chatProjectGroups.Any() || _chatUsers.Any(); }
        }

		private ObservableCompositeList _subElements;

		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}

		private void InitSubElements()
		{
			_subElements = new ObservableCompositeList();
            // Groups are registered with the composite list before users.
            _subElements.AddList(_chatProjectGroups);
            _subElements.AddList(_chatUsers);
        }

		private ViewModel _selectedSubElement;

		public ViewModel SelectedSubElement
		{
			get
			{
				return _selectedSubElement;
			}
			set
			{
				if (_selectedSubElement != value)
				{
					_selectedSubElement = value;
					// Validates before notifying, so a listener reacting to SelectedSubElement
					// already sees the refreshed errors.
					Validate();
					FirePropertyChanged("SelectedSubElement");
				}
			}
		}

		private bool _isReadOnly;

		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				if (_isReadOnly != value)
				{
                    _isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
					// CanChangeChatName is derived from IsReadOnly, so its listeners need a
					// separate notification each time the flag flips.
					FirePropertyChanged("CanChangeChatName");
				}
			}
		}

		/// <summary>
		/// The chat's name and icon can be changed unless the dialog is read-only.
		/// </summary>
		public bool CanChangeChatName
		{
			get
			{
				return !IsReadOnly;
			}
		}

		/// <summary>
		/// Every check runs on each call, so any setter refreshes all errors and not only its own;
		/// each check writes its own key, so their order does not matter.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
            ValidateChatProjectGroups();
            ValidateChatUsers();
			ValidateSelectedSubElement();
			ValidateIsReadOnly();
			ValidateChatIcon();
			ValidateCreatedFromElement();
		}

		private void ValidateName()
		{
			string errorMessage = null;
			// Null and empty both fail; a name made only of spaces passes.
			if (string.IsNullOrEmpty(_name))
			{
				errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}
			SetValidationError("Name", errorMessage);
		}

		private void ValidateChatProjectGroups()
        {
			string errorMessage = null;
            // Both participant checks use the same combined test, so one group with no users
            // clears the errors on ChatProjectGroups and on ChatUsers together.
            if (!HasChatParticipants)
            {
				errorMessage = "<ChatProjectGroups> must not be null.";
            }
			SetValidationError("ChatProjectGroups", errorMessage);
        }

        private void ValidateChatUsers()
        {
			string errorMessage = null;
            if (!HasChatParticipants)
            {
				errorMessage = "<ChatUsers> must not be null.";
            }
			SetValidationError("ChatUsers", errorMessage);
        }

		/// <summary>
		/// Extends the base children with all groups, then all users, then the created-from
		/// element.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
            children.AddRange(_chatProjectGroups.Cast<ViewModel>());
            children.AddRange(_chatUsers.Cast<ViewModel>());
            children.Add(_createdFromElement);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Routes the child by the property it belongs to, and unknown names go to the base
			// class; a child whose type does not match its case makes the cast throw
			// InvalidCastException.
			switch (propertyName)
			{
                case "ChatProjectGroups":
                    _chatProjectGroups.Add((ChatProjectGroupViewModel) childViewModel);
                    break;
                case "ChatUsers":
                    _chatUsers.Add((ChatUserViewModel) childViewModel);
                    break;
                case "CreatedFromElement":
					// Writes the field directly and skips the setter, so no Validate or
					// notification happens here; the parent is set at the end of the method.
					_createdFromElement = (SimpleElementViewModel)childViewModel;
					break;
                default:
					base.AddChild(childViewModel, propertyName);
					break;
			}

			// Runs for every case, including the default one, so each added child gets this model
			// as its parent.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ChatDialogData data = (ChatDialogData)viewData;
			// Name and ChatIcon go through their setters, so each one that changes triggers a
			// Validate pass and a notification.
			Name = data.Name;
            ChatIcon = data.ChatIcon;
            _chatProjectGroups.CopyFromViewDataCollection(this, data.ChatProjectGroups);
            _chatUsers.CopyFromViewDataCollection(this, data.ChatUsers);
			// The factory reuses or builds a SimpleElementViewModel for the data; missing data
			// clears the element through the setter.
			CreatedFromElement = data.CreatedFromElement != null ? ViewModelFactory.GetOrCreate<SimpleElementViewModel>(this, data.CreatedFromElement) : null;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ChatDialogData data = ((ChatDialogData)(viewData));
			data.Name = Name;
            data.ChatIcon = ChatIcon;
            data.ChatProjectGroups = _chatProjectGroups.GetViewDataCollection<ChatProjectGroupViewData>();
            data.ChatUsers = _chatUsers.GetViewDataCollection<ChatUserViewData>();
			// The element is converted back only when present; otherwise the data gets null.
			data.CreatedFromElement = CreatedFromElement != null ? CreatedFromElement.GetViewData<CoreComponent.CoreViewDatas.SimpleElementViewData>() : null;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only this model's own entity is observed; nothing is yielded while EntityId is null.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

        public ChatProjectGroupViewModel CreateItemInChatProjectGroups(bool localInitialization = true)
        {
            ChatProjectGroupViewModel item;

            // True builds the item here and initializes it as new under this dialog's EntityId;
            // false lets ViewModelService create it. In both cases adding it raises
            // HasChatParticipants through the collection handler.
            if (localInitialization)
            {
                item = new ChatProjectGroupViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ChatProjectGroupViewModel>(this); 
            }
            _chatProjectGroups.Add(this, item); 

            return item;
        }

        public void RemoveItemFromChatProjectGroups(ChatProjectGroupViewModel item)
        {
            _chatProjectGroups.Remove(item);
        }
		private void ValidateSelectedSubElement()
		{
			string errorMessage = null;
			// Never reports an error, so this key is always cleared; the same holds for the
			// IsReadOnly, ChatIcon and CreatedFromElement checks.
			SetValidationError("SelectedSubElement", errorMessage);
		}

        public ChatUserViewModel CreateItemInChatUsers(bool localInitialization = true)
        {
            ChatUserViewModel item;

            if (localInitialization)
            {
                item = new ChatUserViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ChatUserViewModel>(this); 
            }
            _chatUsers.Add(this, item); 

            return item;
        }

		private void ValidateIsReadOnly()
		{
			string errorMessage = null;
			SetValidationError("IsReadOnly", errorMessage);
		}
        public void RemoveItemFromChatUsers(ChatUserViewModel item)
        {
            _chatUsers.Remove(item);
        }

		private byte[] _chatIcon;

        public byte[] ChatIcon
		{
			get
			{
				return _chatIcon;
			}
			set
			{
				// Arrays compare by reference, so a new array holding the same bytes still counts
				// as a change and triggers Validate.
				if (_chatIcon != value)
				{
					_chatIcon = value;
					Validate();
					FirePropertyChanged("ChatIcon");
				}
			}
		}

		private void ValidateChatIcon()
		{
			string errorMessage = null;
			SetValidationError("ChatIcon", errorMessage);
		}

		private SimpleElementViewModel _createdFromElement;

		public SimpleElementViewModel CreatedFromElement
		{
			get
			{
				return _createdFromElement;
			}
			set
			{
				if (_createdFromElement != value)
				{
					_createdFromElement = value;
					// A non-null element is re-parented to this model; clearing the property
					// leaves the previous element's parent as it was.
					if (_createdFromElement != null)
					{
						_createdFromElement.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("CreatedFromElement");
				}
			}
		}

		public bool IsCreatedFromElement
		{
			// Derived on each read from CreatedFromElement.
			get { return CreatedFromElement != null; }
		}

		private void ValidateCreatedFromElement()
		{
			string errorMessage = null;
			SetValidationError("CreatedFromElement", errorMessage);
		}

        public bool CanStartVideoConference
        {
            get
            {
                // Needs the application messenger to be a MessengerViewModel with WebRTC enabled,
                // and the SignalR server enabled; any other messenger, or none, gives false.
                MessengerViewModel messenger = ApplicationService.Messenger as MessengerViewModel;
                if (messenger != null)
                {
                    return messenger.IsWebRTCEnabled && ApplicationService.IsSignalRServerEnabled;
                }
                return false;
            }
        }


    }
}
