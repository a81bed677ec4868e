/*
 * Holds the values of one chat message as a bindable view model. It keeps the sender's name and
 * id, the text, the send date, details of a shared element and the notification reason, plus a
 * child list of per-recipient notification status view models. Values come in through
 * CopyFromViewData, which sends each one through its property setter, and go out through
 * CopyToViewData, which writes the same fields and a view-data copy of the status list. Each
 * scalar setter reruns the whole Validate pass before it raises its change event, so any
 * assignment refreshes the validation keys of all properties. Status children enter through the
 * Add and Create methods or through AddChild, and GetChildren reports them to the base hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
    /// <summary>
    /// The attribute pairs this view model with CreateChatMessageViewData, the type both copy
    /// overrides cast their argument to.
    /// </summary>
    [ViewModel(typeof(CreateChatMessageViewData))]
    public class CreateChatMessageViewModel : ValidatingViewModel
    {
        #region definitions
        #region instance variables

        private string _sendByUserFullName;
        private string _content;
        private DateTime _sendDate;
        /// <summary>
        /// The writable list of status children. Outside code sees it only through the read-only
        /// wrapper built in the constructor, so additions and removals must go through the methods
        /// of this class.
        /// </summary>
        private readonly ViewModelCollection<ReceivingUserMessageNotificationStatusViewModel> _receivingUserMessageNotificationStatus = new ViewModelCollection<ReceivingUserMessageNotificationStatusViewModel>();
        private string _sharedElementName;
        private EntityId _sendByUserId;
        private EntityId _sharedElementId;
        private Guid? _sharedElementUuid;
        private string _sharedElementStereoTypeName;
        private string _sharedElementCurrentStateName;
        private string _sharedElementTargetStateName;
        private string _sharedElementOwnerName;
        private ReasonForSendingSystemNotification _reasonForSendingNotification;
        #endregion
        #region construction and disposal
        public CreateChatMessageViewModel()
        {
            // ReadOnlyObservableCollection wraps the list rather than copying it. Items added to
            // or removed from the private collection later show up here and raise the wrapper's
            // collection-changed events.
            ReceivingUserMessageNotificationStatus = new ReadOnlyObservableCollection<ReceivingUserMessageNotificationStatusViewModel>(_receivingUserMessageNotificationStatus);
            ObserveChildren(_receivingUserMessageNotificationStatus);
        }
        #endregion
        #endregion

        #region properties
        #region scalars
        public string SendByUserFullName
        {
            get { return _sendByUserFullName; }
            set
            {
                // String inequality compares contents, so assigning an equal string, or null over
                // null, skips both validation and the change event.
                if (_sendByUserFullName != value)
                {
                    _sendByUserFullName = value;
                    // Validation for the new value has already run by the time listeners receive
                    // PropertyChanged on the next line.
                    Validate();
                    FirePropertyChanged("SendByUserFullName");
                }
            }
        }
        public string Content
        {
            get { return _content; }
            set
            {
                if (_content != value)
                {
                    _content = value;
                    Validate();
                    FirePropertyChanged("Content");
                }
            }
        }
        public DateTime SendDate
        {
            get { return _sendDate; }
            set
            {
                // DateTime equality compares ticks only, so the same instant with a different Kind
                // counts as unchanged and raises nothing.
                if (_sendDate != value)
                {
                    _sendDate = value;
                    Validate();
                    FirePropertyChanged("SendDate");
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
                    Validate();
                    FirePropertyChanged("SharedElementName");
                }
            }
        }
        public EntityId SendByUserId
        {
            get { return _sendByUserId; }
            set
            {
                // Unlike the string setters, this one stores and validates the value every time
                // and gates only the change event. The event fires when going from null to an id,
                // or when the old id fails EqualsIgnoreVersion against the new one. Replacing an
                // id with one that EqualsIgnoreVersion treats as equal updates the stored
                // reference without an event. Null to null fires nothing.
                EntityId oldValue = _sendByUserId;
                _sendByUserId = value;
                Validate();
                if ((oldValue == null && _sendByUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sendByUserId)))
                {
                    FirePropertyChanged("SendByUserId");
                }
            }
        }
        public EntityId SharedElementId
        {
            get { return _sharedElementId; }
            set
            {
                // Same rule as SendByUserId: the id is stored and validated on every assignment,
                // and the event fires only for null to id or for a difference that
                // EqualsIgnoreVersion counts.
                EntityId oldValue = _sharedElementId;
                _sharedElementId = value;
                Validate();
                if ((oldValue == null && _sharedElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sharedElementId)))
                {
                    FirePropertyChanged("SharedElementId");
                }
            }
        }
        public Guid? SharedElementUuid
        {
            get { return _sharedElementUuid; }
            set
            {
                // This is a nullable Guid comparison: null against a value counts as a change,
                // while null against null and equal Guids do not.
                if (_sharedElementUuid != value)
                {
                    _sharedElementUuid = value;
                    Validate();
                    FirePropertyChanged("SharedElementUuid");
                }
            }
        }
        public string SharedElementStereoTypeName
        {
            get { return _sharedElementStereoTypeName; }
            set
            {
                if (_sharedElementStereoTypeName != value)
                {
                    _sharedElementStereoTypeName = value;
                    Validate();
                    FirePropertyChanged("SharedElementStereoTypeName");
                }
            }
        }
        public string SharedElementCurrentStateName
        {
            get { return _sharedElementCurrentStateName; }
            set
            {
                if (_sharedElementCurrentStateName != value)
                {
                    _sharedElementCurrentStateName = value;
                    Validate();
                    FirePropertyChanged("SharedElementCurrentStateName");
                }
            }
        }
        public string SharedElementTargetStateName
        {
            get { return _sharedElementTargetStateName; }
            set
            {
                if (_sharedElementTargetStateName != value)
                {
                    _sharedElementTargetStateName = value;
                    Validate();
                    FirePropertyChanged("SharedElementTargetStateName");
                }
            }
        }
        public string SharedElementOwnerName
        {
            get { return _sharedElementOwnerName; }
            set
            {
                if (_sharedElementOwnerName != value)
                {
                    _sharedElementOwnerName = value;
                    Validate();
                    FirePropertyChanged("SharedElementOwnerName");
                }
            }
        }
        public ReasonForSendingSystemNotification ReasonForSendingNotification
        {
            get { return _reasonForSendingNotification; }
            set
            {
                // Enum values compare by their underlying number, so only a different member
                // passes this check.
                if (_reasonForSendingNotification != value)
                {
                    _reasonForSendingNotification = value;
                    Validate();
                    FirePropertyChanged("ReasonForSendingNotification");
                }
            }
        }
        #endregion
        #region composites
        /// <summary>
        /// Set once in the constructor. The private setter keeps callers from swapping in another
        /// wrapper.
        /// </summary>
        public ReadOnlyObservableCollection<ReceivingUserMessageNotificationStatusViewModel> ReceivingUserMessageNotificationStatus
        { get; private set; }
        #endregion
        #endregion

        #region validation

        /// <summary>
        /// Runs every property check in a fixed order. Each scalar setter calls it, so one
        /// assignment re-checks all thirteen keys, not just the changed one.
        /// </summary>
        protected override void Validate()
        {
            ValidateSendByUserFullName();
            ValidateContent();
            ValidateSendDate();
            ValidateSharedElementName();
            ValidateSendByUserId();
            ValidateSharedElementId();
            ValidateReceivingUserMessageNotificationStatus();
            ValidateSharedElementUuid();
            ValidateSharedElementStereoTypeName();
            ValidateSharedElementCurrentStateName();
            ValidateSharedElementTargetStateName();
            ValidateSharedElementOwnerName();
            ValidateReasonForSendingNotification();

        }
        private void ValidateSendByUserFullName()
        {
            string error = null;
            // Records a null error under this property's key. Every check in this class does the
            // same under its own key.
            SetValidationError("SendByUserFullName", error);
        }
        private void ValidateContent()
        {
            string error = null;
            SetValidationError("Content", error);
        }
        private void ValidateSendDate()
        {
            string error = null;
            SetValidationError("SendDate", error);
        }
        private void ValidateSharedElementName()
        {
            string error = null;
            SetValidationError("SharedElementName", error);
        }
        private void ValidateSendByUserId()
        {
            string error = null;
            SetValidationError("SendByUserId", error);
        }
        private void ValidateSharedElementId()
        {
            string error = null;
            SetValidationError("SharedElementId", error);
        }
        #endregion

        #region view data handler overrides

        /// <summary>
        /// Assigns through the public setters rather than the fields. Each value that differs
        /// therefore triggers a full Validate pass and its own change event, which can mean up to
        /// twelve passes per copy. The cast throws InvalidCastException if it is handed any other
        /// ViewData type.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            CreateChatMessageViewData data = (CreateChatMessageViewData)viewData;

            SendByUserFullName = data.SendByUserFullName;
            Content = data.Content;
            SendDate = data.SendDate;
            SharedElementName = data.SharedElementName;
            SendByUserId = data.SendByUserId;
            SharedElementId = data.SharedElementId;
            SharedElementUuid = data.SharedElementUuid;
            SharedElementStereoTypeName = data.SharedElementStereoTypeName;
            SharedElementCurrentStateName = data.SharedElementCurrentStateName;
            SharedElementTargetStateName = data.SharedElementTargetStateName;
            SharedElementOwnerName = data.SharedElementOwnerName;
            ReasonForSendingNotification = data.ReasonForSendingNotification;
            // The status list is filled last, from the view data's collection, with this view
            // model passed in alongside it.
            _receivingUserMessageNotificationStatus.CopyFromViewDataCollection(this, data.ReceivingUserMessageNotificationStatus);
        }

        /// <summary>
        /// Mirrors CopyFromViewData field for field. The status list is turned back into a
        /// collection of ReceivingUserMessageNotificationStatusViewData items.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            CreateChatMessageViewData data = (CreateChatMessageViewData)viewData;

            data.SendByUserFullName = SendByUserFullName;
            data.Content = Content;
            data.SendDate = SendDate;
            data.SharedElementName = SharedElementName;
            data.SendByUserId = SendByUserId;
            data.SharedElementId = SharedElementId;
            data.SharedElementUuid = SharedElementUuid;
            data.SharedElementStereoTypeName = SharedElementStereoTypeName;
            data.SharedElementCurrentStateName = SharedElementCurrentStateName;
            data.SharedElementTargetStateName = SharedElementTargetStateName;
            data.SharedElementOwnerName = SharedElementOwnerName;
            data.ReasonForSendingNotification = ReasonForSendingNotification;
            data.ReceivingUserMessageNotificationStatus = _receivingUserMessageNotificationStatus.GetViewDataCollection<ReceivingUserMessageNotificationStatusViewData>();
        }

        /// <summary>
        /// Lazily yields up to three ids (its own EntityId, the sender and the shared element) and
        /// skips nulls. For example, a message with only SharedElementId unset yields two. Nothing
        /// is deduplicated, so equal ids are yielded more than once.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
            if (SendByUserId != null) yield return SendByUserId;
            if (SharedElementId != null) yield return SharedElementId;
        }
        #endregion



        #region collection methods code

        /// <summary>
        /// Adds 'item' to 'ReceivingUserMessageNotificationStatus'.
        /// </summary>
        public void AddItemToReceivingStatus(ReceivingUserMessageNotificationStatusViewModel item)
        {
            // Adds the item as given, through the one-argument Add, with no InitNew or service
            // step. CreateItemInReceivingUserMessageNotificationStatus, by contrast, runs one of
            // those steps.
            _receivingUserMessageNotificationStatus.Add(item);
        }
        /// <summary>
        /// Creates an instance of 'ReceivingUserMessageNotificationStatusViewModel' and adds it to the read-only list 'ReceivingUserMessageNotificationStatus'.
        /// </summary>
        /// <returns>The instance of 'ReceivingUserMessageNotificationStatusViewModel'.</returns>
        public ReceivingUserMessageNotificationStatusViewModel CreateItemInReceivingUserMessageNotificationStatus(bool localInitialization)
        {
            ReceivingUserMessageNotificationStatusViewModel viewModel;
            // When true, the child is built here and InitNew is called with this view model's
            // EntityId and this as parent. When false, construction and setup are left to
            // ViewModelService.InitViewModel. Both paths then add the child with the same call and
            // return it.
            if (localInitialization)
            {
                viewModel = new ReceivingUserMessageNotificationStatusViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ReceivingUserMessageNotificationStatusViewModel>(this);
            }
            _receivingUserMessageNotificationStatus.Add(this, viewModel);
            return viewModel;
        }
        /// <summary>
        /// Removes 'item' from 'ReceivingUserMessageNotificationStatus'.
        /// </summary>
        public void RemoveItemFromReceivingUserMessageNotificationStatus(ReceivingUserMessageNotificationStatusViewModel item)
        {
            _receivingUserMessageNotificationStatus.Remove(item);
        }
        #endregion
        private void ValidateReceivingUserMessageNotificationStatus()
        {
            string error = null;
            SetValidationError("ReceivingUserMessageNotificationStatus", error);
        }

        #region hierarchy methode overrides


        /// <summary>
        /// Extends the base list, so base children come first and the status items follow in list
        /// order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_receivingUserMessageNotificationStatus.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {

            // The name must match exactly, because string equality is ordinal and case-sensitive.
            // Any other name, including one that differs only in case, goes to the base class.
            if (propertyName == "ReceivingUserMessageNotificationStatus")
            {
                // The cast throws InvalidCastException if a child of another type is filed under
                // this name.
                _receivingUserMessageNotificationStatus.Add((ReceivingUserMessageNotificationStatusViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs after either branch, so every child passed in gets this view model as parent,
            // whether it is kept here or handed to the base.
            childViewModel.SetParentViewModel(this);
        }
        #endregion
        private void ValidateSharedElementUuid()
        {
            string error = null;
            SetValidationError("SharedElementUuid", error);
        }
        private void ValidateSharedElementStereoTypeName()
        {
            string error = null;
            SetValidationError("SharedElementStereoTypeName", error);
        }
        private void ValidateSharedElementCurrentStateName()
        {
            string error = null;
            SetValidationError("SharedElementCurrentStateName", error);
        }
        private void ValidateSharedElementTargetStateName()
        {
            string error = null;
            SetValidationError("SharedElementTargetStateName", error);
        }
        private void ValidateSharedElementOwnerName()
        {
            string error = null;
            SetValidationError("SharedElementOwnerName", error);
        }
        private void ValidateReasonForSendingNotification()
        {
            string error = null;
            SetValidationError("ReasonForSendingNotification", error);
        }
    }
}
