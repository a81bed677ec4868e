// ProcessStateMachineTransitionLinkSemanticViewModel.cs
//  
// HANDMADE
// This is a handmade file. The generator may overwrite some parts if there are changes in the data model.
// You may only change parts of this file that are wrapped with handmade sections.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels {
    // <summary>
    // TransitionLink, that realizes a transition.
    // </summary>
    [ViewModel(typeof(ProcessStateMachineTransitionLinkSemanticViewData))]
    public class ProcessStateMachineTransitionLinkSemanticViewModel : ValidatingViewModel {

        #region Properties

        /// <summary>
        /// Name of the transition's source state. Like the other names in this file, it is filled
        /// from view data through an internal setter, which raises a change event but skips
        /// Validate.
        /// </summary>
        string _sourceStateName;
        public string SourceStateName {
            get { return _sourceStateName; }
            internal set {
                if (_sourceStateName != value) {
                    _sourceStateName = value;
                    FirePropertyChanged(nameof(SourceStateName));
                }
            }
        }

        /// <summary>
        /// Filled only from view data and never written back by CopyToViewData.
        /// </summary>
        string _targetStateName;
        public string TargetStateName {
            get { return _targetStateName; }
            internal set {
                if (_targetStateName != value) {
                    _targetStateName = value;
                    FirePropertyChanged(nameof(TargetStateName));
                }
            }
        }

        /// <summary>
        /// One of the three properties with a public setter. It validates on change and is among
        /// the few values CopyToViewData sends back.
        /// </summary>
        string _transitionTypeName;
        public string TransitionTypeName {
            get { return _transitionTypeName; }
            set {
                if (_transitionTypeName != value) {
                    _transitionTypeName = value;
                    Validate();
                    FirePropertyChanged(nameof(TransitionTypeName));
                }
            }
        }

        /// <summary>
        /// Stereotype name, read one way from the view data. Its setter does not validate.
        /// </summary>
        private string _stereoTypeName;
        public string StereoTypeName {
            get { return _stereoTypeName; }
            internal set {
                if (_stereoTypeName != value) {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// Holds the source state's id. Unlike the string properties, this setter always stores the
        /// value and runs Validate, even when the id is unchanged.
        /// </summary>
        EntityId _sourceStateId;
        public EntityId SourceStateId {
            get { return _sourceStateId; }
            set {
                EntityId prevValue = _sourceStateId;
                _sourceStateId = value;
                Validate();
                // The change event fires only if the id appears, or if it differs from the old one
                // ignoring version. For example, null to an id fires; the same id with a newer
                // version stores silently; null to null fires nothing.
                if (prevValue == null && _sourceStateId != null ||
                prevValue != null && !prevValue.EqualsIgnoreVersion(_sourceStateId)) {
                    FirePropertyChanged(nameof(SourceStateId));
                }
            }
        }

        /// <summary>
        /// Holds the target state's id. It follows the same store-always, validate-always,
        /// notify-only-on-identity-change rule as SourceStateId.
        /// </summary>
        EntityId _targetStateId;
        public EntityId TargetStateId {
            get { return _targetStateId; }
            set {
                EntityId prevValue = _targetStateId;
                _targetStateId = value;
                Validate();
                if (prevValue == null && _targetStateId != null ||
                prevValue != null && !prevValue.EqualsIgnoreVersion(_targetStateId)) {
                    FirePropertyChanged(nameof(TargetStateId));
                }
            }
        }

        /// <summary>
        /// Stereotype id. It is compared ignoring version like the state ids, but its internal
        /// setter does not call Validate.
        /// </summary>
        EntityId _stereoTypeId;
        public EntityId StereoTypeId {
            get { return _stereoTypeId; }
            internal set {
                EntityId prevValue = _stereoTypeId;
                _stereoTypeId = value;
                if (prevValue == null && _stereoTypeId != null ||
                prevValue != null && !prevValue.EqualsIgnoreVersion(_stereoTypeId)) {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        #endregion Properties


        #region Validation

        /// <summary>
        /// Runs the validators for all fifteen tracked properties, including Guards and Actions.
        /// Each one passes a null error, so a call clears the recorded error for every property.
        /// </summary>
        protected override void Validate() {
            ValidateSourceStateName();
            ValidateTargetStateName();
            ValidateTransitionTypeName();
            ValidateStereoTypeName();
            ValidateSourceStateId();
            ValidateTargetStateId();
            ValidateStereoTypeId();
            ValidateSourceStereoTypeName();
            ValidateSourceStereoTypeId();
            ValidateTargetStereoTypeName();
            ValidateTargetStereoTypeId();
            ValidateEventTypeName();
            ValidateEventTypeId();
            ValidateGuards();
            ValidateActions();
        }

        void ValidateSourceStateName() {
            string error = null;
            SetValidationError(nameof(SourceStateName), error);
        }

        void ValidateTargetStateName() {
            string error = null;
            SetValidationError(nameof(TargetStateName), error);
        }

        void ValidateTransitionTypeName() {
            string error = null;
            SetValidationError(nameof(TransitionTypeName), error);
        }

        void ValidateStereoTypeName() {
            string error = null;
            SetValidationError(nameof(StereoTypeName), error);
        }

        void ValidateSourceStateId() {
            string error = null;
            SetValidationError(nameof(SourceStateId), error);
        }

        void ValidateTargetStateId() {
            string error = null;
            SetValidationError(nameof(TargetStateId), error);
        }

        void ValidateStereoTypeId() {
            string error = null;
            SetValidationError(nameof(StereoTypeId), error);
        }

        #endregion Validation


        #region CopyData

        /// <summary>
        /// The argument must be a ProcessStateMachineTransitionLinkSemanticViewData, or the cast
        /// throws InvalidCastException. The scalar values are copied through their setters first,
        /// then the guard and action collections, and only then is the parent told.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            ProcessStateMachineTransitionLinkSemanticViewData data = (ProcessStateMachineTransitionLinkSemanticViewData)viewData;

            SourceStateName = data.SourceStateName;
            TargetStateName = data.TargetStateName;
            TransitionTypeName = data.TransitionTypeName;
            StereoTypeName = data.StereoTypeName;
            SourceStateId = data.SourceStateId;
            TargetStateId = data.TargetStateId;
            StereoTypeId = data.StereoTypeId;
            SourceStereoTypeName = data.SourceStereoTypeName;
            SourceStereoTypeId = data.SourceStereoTypeId;
            TargetStereoTypeName = data.TargetStereoTypeName;
            TargetStereoTypeId = data.TargetStereoTypeId;
            EventTypeName = data.EventTypeName;
            EventTypeId = data.EventTypeId;

            // The guard and action collections are synchronised from the data's lists with this
            // model as the owner.
            _guards.CopyFromViewDataCollection(this, data.Guards);
            _actions.CopyFromViewDataCollection(this, data.Actions);

            // Runs last, so the parent link reacts to the fully loaded transition type and states.
            // With no parent, or a parent of another type, the is check is false and nothing is
            // called.
            if(ParentViewModel is ProcessStateMachineTransitionLinkViewModel) {
                (ParentViewModel as ProcessStateMachineTransitionLinkViewModel).TransitionTypeUpdated();
            }
        }

        /// <summary>
        /// Writes back only the transition type and the two state ids, the values with public
        /// setters. The names, stereotypes, event type, guards and actions flow only from view data
        /// into this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            ProcessStateMachineTransitionLinkSemanticViewData data = (ProcessStateMachineTransitionLinkSemanticViewData)viewData;

            data.TransitionTypeName = TransitionTypeName;
            data.SourceStateId = SourceStateId;
            data.TargetStateId = TargetStateId;
        }
        #endregion CopyData

        #region ValidityCheck

        /// <summary>
        /// A lazy iterator that yields up to seven ids: this entity's own id and the state,
        /// stereotype and event type ids it refers to. A null id is skipped, so an empty link
        /// yields nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if(EntityId != null) yield return EntityId;
            if(SourceStateId != null) yield return SourceStateId;
            if(TargetStateId != null) yield return TargetStateId;
            if(StereoTypeId != null) yield return StereoTypeId;
            if(SourceStereoTypeId != null) yield return SourceStereoTypeId;
            if(TargetStereoTypeId != null) yield return TargetStereoTypeId;
            if(EventTypeId != null) yield return EventTypeId;
        }
        #endregion ValidityCheck


        #region States

        /// <summary>
        /// Stereotype name of the source state. It is set only from view data and raises a change
        /// event without validating.
        /// </summary>
        string _sourceStereoTypeName;
        public string SourceStereoTypeName {
            get { return _sourceStereoTypeName; }
            internal set {
                if (_sourceStereoTypeName != value) {
                    _sourceStereoTypeName = value;
                    FirePropertyChanged(nameof(SourceStereoTypeName));
                }
            }
        }

        /// <summary>
        /// Source stereotype id, compared ignoring version. The event fires only on a real identity
        /// change, and the setter never validates.
        /// </summary>
        EntityId _sourceStereoTypeId;
        public EntityId SourceStereoTypeId {
            get { return _sourceStereoTypeId; }
            internal set {
                EntityId prevValue = _sourceStereoTypeId;
                _sourceStereoTypeId = value;
                if (prevValue == null && _sourceStereoTypeId != null ||
                prevValue != null && !prevValue.EqualsIgnoreVersion(_sourceStereoTypeId)) {
                    FirePropertyChanged(nameof(SourceStereoTypeId));
                }
            }
        }


        void ValidateStereoTypeName1() {
            string error = null;
            SetValidationError("StereoTypeName1", error);
        }

        void ValidateSourceStereoTypeName() {
            string error = null;
            SetValidationError(nameof(SourceStereoTypeName), error);
        }

        void ValidateStereoTypeId1() {
            string error = null;
            SetValidationError("StereoTypeId1", error);
        }

        void ValidateSourceStereoTypeId() {
            string error = null;
            SetValidationError(nameof(SourceStereoTypeId), error);
        }

        void ValidateTargetStereoTypeName() {
            string error = null;
            SetValidationError(nameof(TargetStereoTypeName), error);
        }

        /// <summary>
        /// Stereotype name of the target state, read one way from view data.
        /// </summary>
        string _targetStereoTypeName;
        public string TargetStereoTypeName {
            get { return _targetStereoTypeName; }
            internal set {
                if (_targetStereoTypeName != value) {
                    _targetStereoTypeName = value;
                    FirePropertyChanged(nameof(TargetStereoTypeName));
                }
            }
        }

        void ValidateTargetStereoTypeId() {
            string error = null;
            SetValidationError(nameof(TargetStereoTypeId), error);
        }

        /// <summary>
        /// Target stereotype id, using the same version-insensitive change check as the other ids.
        /// </summary>
        EntityId _targetStereoTypeId;
        public EntityId TargetStereoTypeId {
            get { return _targetStereoTypeId; }
            internal set {
                EntityId prevValue = _targetStereoTypeId;
                _targetStereoTypeId = value;
                if (prevValue == null && _targetStereoTypeId != null ||
                prevValue != null && !prevValue.EqualsIgnoreVersion(_targetStereoTypeId)) {
                    FirePropertyChanged(nameof(TargetStereoTypeId));
                }
            }
        }

        #endregion States

        #region Children
        /// <summary>
        /// The writable guard and action lists are kept private. Callers change them only through
        /// CreateItemIn… and RemoveItemFrom…, or via AddChild during loading.
        /// </summary>
        readonly ViewModelCollection<TransitionGuardViewModel> _guards = new ViewModelCollection<TransitionGuardViewModel>();
        readonly ViewModelCollection<TransitionActionViewModel> _actions = new ViewModelCollection<TransitionActionViewModel>();
        /// <summary>
        /// Read-only views over the private lists, assigned in the constructor. Because
        /// ReadOnlyObservableCollection wraps the underlying collection, additions and removals
        /// show through, along with their change events.
        /// </summary>
        public ReadOnlyObservableCollection<TransitionGuardViewModel> Guards { get; private set; }
        public ReadOnlyObservableCollection<TransitionActionViewModel> Actions { get; private set; }

        /// <summary>
        /// Field initializers run before this body, so both collections already exist when they are
        /// wrapped here.
        /// </summary>
        public ProcessStateMachineTransitionLinkSemanticViewModel() {
            Guards = new ReadOnlyObservableCollection<TransitionGuardViewModel>(_guards);
            Actions = new ReadOnlyObservableCollection<TransitionActionViewModel>(_actions);
        }

        void ValidateEventTypeName() {
            string error = null;
            SetValidationError(nameof(EventTypeName), error);
        }

        /// <summary>
        /// Event type name, set only from view data and never validated on change.
        /// </summary>
        string _eventTypeName;
        public string EventTypeName {
            get { return _eventTypeName; }
            internal set {
                if (_eventTypeName != value) {
                    _eventTypeName = value;
                    FirePropertyChanged(nameof(EventTypeName));
                }
            }
        }

        void ValidateEventTypeId() {
            string error = null;
            SetValidationError(nameof(EventTypeId), error);
        }

        /// <summary>
        /// Event type id, compared ignoring version. It is one of the ids reported to
        /// GetObservedEntityIds.
        /// </summary>
        EntityId _eventTypeId;
        public EntityId EventTypeId {
            get { return _eventTypeId; }
            internal set {
                EntityId prevValue = _eventTypeId;
                _eventTypeId = value;
                if (prevValue == null && _eventTypeId != null ||
                prevValue != null && !prevValue.EqualsIgnoreVersion(_eventTypeId)) {
                    FirePropertyChanged(nameof(EventTypeId));
                }
            }
        }


        /// <summary>
        /// Creates a guard, adds it to the collection and returns it. With localInitialization
        /// true, the guard is built directly and InitNew receives this entity's id and this model
        /// as parent. Otherwise ViewModelService initialises it.
        /// </summary>
        public TransitionGuardViewModel CreateItemInGuards(bool localInitialization) {
            TransitionGuardViewModel newVM;
            if (localInitialization) {
                newVM = new TransitionGuardViewModel();
                newVM.InitNew(EntityId, this);
            } else {
                newVM = ViewModelService.InitViewModel<TransitionGuardViewModel>(this);
            }
            // The two-argument Add passes this model as owner, unlike the single-argument Add used
            // in AddChild.
            _guards.Add(this, newVM);
            return newVM;
        }

        public void RemoveItemFromGuards(TransitionGuardViewModel item) {
            _guards.Remove(item);
        }

        /// <summary>
        /// Creates an action and adds it to the collection. It uses the same local or service-based
        /// initialisation as CreateItemInGuards.
        /// </summary>
        public TransitionActionViewModel CreateItemInActions(bool localInitialization) {
            TransitionActionViewModel newVM;
            if (localInitialization) {
                newVM = new TransitionActionViewModel();
                newVM.InitNew(EntityId, this);
            } else {
                newVM = ViewModelService.InitViewModel<TransitionActionViewModel>(this);
            }
            _actions.Add(this, newVM);
            return newVM;
        }

        /// <summary>
        /// Removes the action from the collection. The removal also shows through the Actions view.
        /// </summary>
        public void RemoveItemFromActions(TransitionActionViewModel item) {
            _actions.Remove(item);
        }

        /// <summary>
        /// Returns the base children first, then all guards, then all actions, in collection order.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_guards.Cast<ViewModel>());
            children.AddRange(_actions.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a loaded child by property name: "Guards" and "Actions" go into the matching
        /// collection, and any other name goes to the base class. The child must match the type for
        /// its name, or the cast throws InvalidCastException.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if (propertyName == "Guards") {
                _guards.Add((TransitionGuardViewModel)childViewModel);
            } else if (propertyName == "Actions") {
                _actions.Add((TransitionActionViewModel)childViewModel);
            } else {
                base.AddChild(childViewModel, propertyName);
            }
            // Every routed child ends up parented to this model.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Guards and Actions take part in Validate like the scalar properties. This validator also
        /// passes a null error, so it clears any stored error.
        /// </summary>
        void ValidateGuards() {
            string error = null;
            SetValidationError(nameof(Guards), error);
        }

        void ValidateActions() {
            string error = null;
            SetValidationError(nameof(Actions), error);
        }

        #endregion Children
    }
}
