/*
 * Models one activity port for an activity dialog: whether it is an input, the element it points
 * to, its stereotype, the current state (name, icon, id) of both element and port, and a child
 * list of accepted port states. Values arrive from ActivityDialogActivityPortViewData in
 * CopyFromViewData, or from Init, and always pass through the property setters so change
 * notifications fire. CopyToViewData writes back only IsInput, ElementId and the accepted states.
 * The accepted-state children live in one private collection that is exposed read-only and changed
 * only through the create, remove and AddChild paths, while the entity ids also supply the
 * observed-id and deviance-context lists the base class asks for.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModelAttribute((typeof(ActivityDialogActivityPortViewData)))]
    [ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class ActivityDialogActivityPortViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing fields for the properties below; each entity-id field is compared with
        /// EqualsIgnoreVersion in its setter rather than by reference.
        /// </summary>
        private bool _isInput;
        private string _elementName;
        private string _stereoTypeName;
        private EntityId _elementId;
        private EntityId _stereoTypeId;
        private byte[] _currentElementStateIcon;
        private string _currentElementStateName;
        private EntityId _currentElementStateId;
        private byte[] _currentPortStateIcon;
        private string _currentPortStateName;
        private EntityId _currentPortStateId;
        /// <summary>
        /// Sole owner of the accepted-state child view models; AcceptedStates only wraps it, so
        /// every change has to go through this field.
        /// </summary>
        private readonly ViewModelCollection<AcceptedActivityPortStateViewModel> _acceptedStates = new ViewModelCollection<AcceptedActivityPortStateViewModel>();
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityDialogActivityPortViewModel" />
        /// </summary>
        public ActivityDialogActivityPortViewModel()
        {
            // The wrapper is created once and reflects later Add and Remove calls on
            // _acceptedStates, so the property never needs reassigning.
            AcceptedStates = new ReadOnlyObservableCollection<AcceptedActivityPortStateViewModel>(_acceptedStates);

            // Hands the collection to the base class right after it is wrapped, before any item
            // can arrive through CreateItemInAcceptedStates, AddChild or CopyFromViewData.
            ObserveChildren(_acceptedStates);
        }

        /// <inheritdoc />
        public override CommandExtensionKind ValidCommandExtensionKinds => CommandExtensionKind.DeleteEntity | CommandExtensionKind.ChangeType | CommandExtensionKind.History | CommandExtensionKind.ViewData;

        public bool IsInput
        {
            get => _isInput;
            set
            {
                // Only a real change stores the value, runs the whole Validate pass and then
                // notifies; assigning the same bool does nothing.
                if (_isInput != value)
                {
                    _isInput = value;
                    Validate();      
                    FirePropertyChanged(nameof(IsInput));
                }
            }
        }

        public string ElementName
        {
            get => _elementName;
            // Internal and without validation: the name is filled from view data or Init and is
            // not copied back in CopyToViewData.
            internal set
            {
                if (_elementName != value)
                {
                    _elementName = value;
                    FirePropertyChanged(nameof(ElementName));
                }
            }
        }

        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        public EntityId ElementId
        {
            get => _elementId;
            set
            {
                // Unlike the bool setter, the id is stored and Validate runs on every assignment;
                // only the notification is conditional. Null to an id notifies, null to null does
                // not, and from an existing id it notifies when EqualsIgnoreVersion reports a
                // difference.
                var oldValue = _elementId;
                _elementId = value;
                Validate();
;
                if ((oldValue == null && _elementId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId)))
                {
                    FirePropertyChanged(nameof(ElementId));
                }
            }
        }

        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                // Same conditional notification as ElementId, but without running Validate.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

    #region Validate methods

        /// <summary>
        /// Runs every per-property validator in a fixed order, each reporting under its own
        /// property name through SetValidationError; the IsInput and ElementId setters trigger it.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsInput();
            ValidateElementName();
            ValidateStereoTypeName();
            ValidateElementId();
            ValidateStereoTypeId();
            ValidateAcceptedStates();
            ValidateCurrentElementStateIcon();
            ValidateCurrentElementStateName();
            ValidateCurrentElementStateId();
            ValidateCurrentPortStateIcon();
            ValidateCurrentPortStateName();
            ValidateCurrentPortStateId();
        }


        /// <summary>
        /// Each validator starts from a null message and passes it to SetValidationError for its
        /// property; a rule for that property belongs between those two statements.
        /// </summary>
        private void ValidateIsInput()
        {
            string errorMessage = null;


            SetValidationError(nameof(IsInput), errorMessage);
        }


        private void ValidateElementName()
        {
            string errorMessage = null;


            SetValidationError(nameof(ElementName), errorMessage);
        }


        private void ValidateStereoTypeName()
        {
            string errorMessage = null;


            SetValidationError(nameof(StereoTypeName), errorMessage);
        }


        private void ValidateElementId()
        {
            string errorMessage = null;


            SetValidationError(nameof(ElementId), errorMessage);
        }


        private void ValidateStereoTypeId()
        {
            string errorMessage = null;


            SetValidationError(nameof(StereoTypeId), errorMessage);
        }


    #endregion Validate methods

    #region Conversion to/from ViewData

        /// <summary>
        /// The cast requires an ActivityDialogActivityPortViewData. Values go through the setters,
        /// so each changed value notifies and the IsInput and ElementId assignments re-run Validate
        /// during the copy.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var source = (ActivityDialogActivityPortViewData)viewData;

            IsInput = source.IsInput;
            ElementName = source.ElementName;
            StereoTypeName = source.StereoTypeName;
            ElementId = source.ElementId;
            StereoTypeId = source.StereoTypeId;
            CurrentElementStateIcon = source.CurrentElementStateIcon;
            CurrentElementStateName = source.CurrentElementStateName;
            CurrentElementStateId = source.CurrentElementStateId;
            CurrentPortStateIcon = source.CurrentPortStateIcon;
            CurrentPortStateName = source.CurrentPortStateName;
            CurrentPortStateId = source.CurrentPortStateId;
            // Accepted states are copied last, with this view model handed to the collection
            // helper alongside the source list.
            _acceptedStates.CopyFromViewDataCollection(this, source.AcceptedStates);

        }

        /// <summary>
        /// Names, stereotype and current-state values are not written here; they only flow from
        /// view data into this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var target = (ActivityDialogActivityPortViewData)viewData;

            target.IsInput = IsInput;
            target.ElementId = ElementId;
            target.AcceptedStates = _acceptedStates.GetViewDataCollection<AcceptedActivityPortStateViewData>();

        }

    #endregion Conversion to/from ViewData

        /// <summary>
        /// Lazily yields only the non-null ids: own EntityId first, then element, stereotype,
        /// current element state and current port state. With only ElementId and CurrentPortStateId
        /// set, it yields those two in that order.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ElementId != null)
            {
                yield return ElementId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (CurrentElementStateId != null)
            {
                yield return CurrentElementStateId;
            }
            if (CurrentPortStateId != null)
            {
                yield return CurrentPortStateId;
            }
        }

        /// <summary>
        /// Yields exactly one id, the element id, without the null filtering used in
        /// GetObservedEntityIds.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return ElementId;
        }

        /// <summary>
        /// Assigns through the setters, so ElementId and IsInput validate and every changed value
        /// notifies; current-state values and accepted states are left as they are.
        /// </summary>
        internal void Init(EntityId elementId, string elementName, EntityId stereoTypeId, string stereoTypeName, bool isInput)
        {
            ElementId = elementId;
            ElementName = elementName;
            StereoTypeId = stereoTypeId;
            StereoTypeName = stereoTypeName;
            IsInput = isInput;
        }

        /// <summary>
        /// Read-only view over _acceptedStates, set once in the constructor; items are added or
        /// removed only through the methods below.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<AcceptedActivityPortStateViewModel> AcceptedStates
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates a new AcceptedStates viewmodel of type <see  cref="AcceptedActivityPortStateViewModel"/> and inits the viewmodel.
        /// </summary>
        /// <param name="localInitialization">specifies type of initialization. If set to true init will not query information from the backend.</param>
        /// <returns>new viewmodel</returns>
        public AcceptedActivityPortStateViewModel CreateItemInAcceptedStates(bool localInitialization)
        {
            AcceptedActivityPortStateViewModel viewModel;
            // A local child is built here, and InitNew receives this model's EntityId and this
            // model as parent. Otherwise ViewModelService.InitViewModel creates it from this model
            // and 0. Both paths then add it with this model as owner.
            if (localInitialization)
            {
                viewModel = new AcceptedActivityPortStateViewModel();
                viewModel.InitNew(this.EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<AcceptedActivityPortStateViewModel>(this, 0);
            }
            _acceptedStates.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Removes an acceptedStates ViewModel from  ActivityDialogActivityPortViewModel. 
        /// </summary>
        /// <param name="item">viewModel to remove</param>
        public void RemoveItemFromAcceptedStates(AcceptedActivityPortStateViewModel item)
        {
            // Removing from the private collection is enough, since the read-only AcceptedStates
            // reflects the change.
            this._acceptedStates.Remove(item);
        }

        /// <summary>
        /// Returns all child viewmodels (one to one and one to many).
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            // Base children come first, and accepted states are appended in their collection
            // order.
            var children = base.GetChildren();
            children.AddRange(_acceptedStates.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Adds child viewmodel for property.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The name must be exactly "AcceptedStates"; the cast then throws InvalidCastException
            // for any other child type. Every other name goes to the base implementation, and in
            // both branches the child's parent is set to this model afterwards.
            if (propertyName == "AcceptedStates")
            {
                _acceptedStates.Add((AcceptedActivityPortStateViewModel)childViewModel);                       
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }


        public byte[] CurrentElementStateIcon
        {
            get => _currentElementStateIcon;
            internal set
            {
                // Byte arrays compare by reference here, so a new array with the same contents
                // still counts as a change and notifies.
                if (_currentElementStateIcon != value)
                {
                    _currentElementStateIcon = value;
                    FirePropertyChanged(nameof(CurrentElementStateIcon));
                }
            }
        }

        public string CurrentElementStateName
        {
            get => _currentElementStateName;
            internal set
            {
                if (_currentElementStateName != value)
                {
                    _currentElementStateName = value;
                    FirePropertyChanged(nameof(CurrentElementStateName));
                }
            }
        }

        public EntityId CurrentElementStateId
        {
            get => _currentElementStateId;
            internal set
            {
                // Same conditional notification as the other id setters, without Validate.
                var oldValue = _currentElementStateId;
                _currentElementStateId = value;
                if ((oldValue == null && _currentElementStateId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentElementStateId)))
                {
                    FirePropertyChanged(nameof(CurrentElementStateId));
                }
            }
        }

        public byte[] CurrentPortStateIcon
        {
            get => _currentPortStateIcon;
            internal set
            {
                if (_currentPortStateIcon != value)
                {
                    _currentPortStateIcon = value;
                    FirePropertyChanged(nameof(CurrentPortStateIcon));
                }
            }
        }

        public string CurrentPortStateName
        {
            get => _currentPortStateName;
            internal set
            {
                if (_currentPortStateName != value)
                {
                    _currentPortStateName = value;
                    FirePropertyChanged(nameof(CurrentPortStateName));
                }
            }
        }

        public EntityId CurrentPortStateId
        {
            get => _currentPortStateId;
            internal set
            {
                var oldValue = _currentPortStateId;
                _currentPortStateId = value;
                if ((oldValue == null && _currentPortStateId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentPortStateId)))
                {
                    FirePropertyChanged(nameof(CurrentPortStateId));
                }
            }
        }

    #region Validate methods

        private void ValidateCurrentElementStateIcon()
        {
            string errorMessage = null;


            SetValidationError(nameof(CurrentElementStateIcon), errorMessage);
        }


        private void ValidateCurrentElementStateName()
        {
            string errorMessage = null;


            SetValidationError(nameof(CurrentElementStateName), errorMessage);
        }


        private void ValidateCurrentElementStateId()
        {
            string errorMessage = null;


            SetValidationError(nameof(CurrentElementStateId), errorMessage);
        }


        private void ValidateCurrentPortStateIcon()
        {
            string errorMessage = null;


            SetValidationError(nameof(CurrentPortStateIcon), errorMessage);
        }


        private void ValidateCurrentPortStateName()
        {
            string errorMessage = null;


            SetValidationError(nameof(CurrentPortStateName), errorMessage);
        }


        private void ValidateCurrentPortStateId()
        {
            string errorMessage = null;


            SetValidationError(nameof(CurrentPortStateId), errorMessage);
        }


        private void ValidateAcceptedStates()
        {
            string errorMessage = null;


            SetValidationError(nameof(AcceptedStates), errorMessage);
        }


    #endregion Validate methods

    }
}
