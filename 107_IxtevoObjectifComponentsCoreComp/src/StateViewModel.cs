/*
 * A view model for one state of a state machine. It is filled from view data together with its
 * outgoing transition children, and it computes which other states can be reached from it.
 * CopyFromViewData copies the scalar values and the transitions, clears the cached reachable set,
 * and fills in missing icons on transitions that lead to pseudo-states. GetAccessibleStates
 * resolves transitions against the sibling states of the parent AvailableStateMachineViewModel and
 * keeps the result until the next copy. Only DefaultEventTypeId, Position and StateMachineId are
 * written back to view data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model for <see cref="StateViewData"/>.
    /// </summary>
    [ViewModel(typeof(StateViewData))]
    public class StateViewModel : ValidatingViewModel
    {
        private string _name;
        private EntityId _defaultEventTypeId;
        private EntityId _stateMachineId;
        private byte[] _icon;
        private long _position;
        /// <summary>
        /// Guards the AccessibleStates cache, so that computing it in GetAccessibleStates and
        /// resetting it in CopyFromViewData cannot interleave.
        /// </summary>
        private readonly object _accessibleStatesLockObject = new();

        protected override bool DisableFirePropertyChanged => true;

        /// <summary>
        /// Gets a read only list of <see cref="TransitionTypeViewModel"/>.
        /// </summary>
        public ReadOnlyObservableCollection<TransitionTypeViewModel> OutgoingTransitions { get; private set; }

        private readonly ViewModelCollection<TransitionTypeViewModel> _outgoingTransitions = new();

        /// <summary>
        /// Initializes a new instance of <see cref="StateViewModel"/>.
        /// </summary>
        public StateViewModel()
        {
            OutgoingTransitions = new ReadOnlyObservableCollection<TransitionTypeViewModel>(_outgoingTransitions);
            ObserveChildren(_outgoingTransitions);
        }

        /// <summary>
        /// Gets the Name of the <see cref="StateViewModel"/>.
        /// </summary>
        public string Name
        {
            get => _name;
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateOutgoingTransitions();
            ValidateDefaultEventTypeId();
            ValidateStateMachineId();
            ValidateIcon();
            ValidatePosition();
            ValidateAccessibleStates();
        }

        private void ValidateName()
        {
            const string validationError = null;

            SetValidationError(nameof(Name), validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            var viewModels = base.GetChildren();
            viewModels.AddRange(_outgoingTransitions);
            return viewModels;
        }

        /// <summary>
        /// Only the OutgoingTransitions property name adds to this state's own list; any other name
        /// goes to the base. In every case the child's parent becomes this state.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(OutgoingTransitions))
            {
                _outgoingTransitions.Add((TransitionTypeViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (StateViewData)viewData;
            Name = typedViewData.Name;
            DefaultEventTypeId = typedViewData.DefaultEventTypeId;
            Icon = typedViewData.Icon;
            Position = typedViewData.Position;
            StateMachineId = typedViewData.StateMachineId;
            _outgoingTransitions.CopyFromViewDataCollection(this, typedViewData.OutgoingTransitions);

            // Clears the cache after the transitions have been replaced, so the next
            // GetAccessibleStates call rebuilds the set from the new data.
            lock (_accessibleStatesLockObject)
            {
                AccessibleStates = null;
            }

            // Runs after Icon has been assigned above, which this order depends on. A transition
            // that has no target icon and targets the PseudoState entity type takes this state's
            // own icon; a transition that already has an icon keeps it.
            foreach (var transition in OutgoingTransitions)
            {
                if (transition.TargetStateIcon == null)
                {
                    if (transition.TargetStateId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.PseudoState")
                    {
                        transition.TargetStateIcon = Icon;
                    }
                }
            }
        }

        /// <summary>
        /// Name, Icon and the transitions are left out, so they are never pushed back to view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (StateViewData)viewData;
            typedViewData.DefaultEventTypeId = DefaultEventTypeId;
            typedViewData.Position = Position;
            typedViewData.StateMachineId = StateMachineId;
        }

        /// <summary>
        /// Observes this state, its default event type and its state machine, skipping any id that
        /// is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if(DefaultEventTypeId != null)
            {
                yield return DefaultEventTypeId;
            }

            if(StateMachineId != null)
            {
                yield return StateMachineId;
            }
        }

        /// <summary>
        /// Gets or sets the default <see cref="EventTypeViewModel">event type</see> id. There can only be one id per state.
        /// </summary>
        public EntityId DefaultEventTypeId
        {
            get => _defaultEventTypeId;
            set
            {
                // Validation runs on every assignment, even an unchanged one. The event depends
                // only on identity without version: null to X fires, while X version 1 to X
                // version 2 stores the new value silently.
                var oldDefaultEventTypeId = _defaultEventTypeId;
                _defaultEventTypeId = value;
                Validate();
                if (oldDefaultEventTypeId == null && _defaultEventTypeId != null ||
                    oldDefaultEventTypeId != null && !oldDefaultEventTypeId.EqualsIgnoreVersion(_defaultEventTypeId))
                {
                    FirePropertyChanged(nameof(DefaultEventTypeId));
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="StateMachineViewModel">state machine</see> id for the state.
        /// </summary>
        public EntityId StateMachineId
        {
            get => _stateMachineId;
            // Unlike DefaultEventTypeId, this private setter runs no validation; it is assigned
            // only from view data.
            private set
            {
                var oldStateMachineId = _stateMachineId;
                _stateMachineId = value;
                if (oldStateMachineId == null && _stateMachineId != null ||
                    oldStateMachineId != null && !oldStateMachineId.EqualsIgnoreVersion(_stateMachineId))
                {
                    FirePropertyChanged(nameof(StateMachineId));
                }
            }
        }

        private void ValidateDefaultEventTypeId()
        {
            const string validationError = null; //message if invalid;

            SetValidationError(nameof(DefaultEventTypeId), validationError);
        }

        private void ValidateStateMachineId()
        {
            const string validationError = null; //message if invalid;

            SetValidationError(nameof(StateMachineId), validationError);
        }

        private void ValidateOutgoingTransitions()
        {
            const string validationError = null; //message if invalid;

            SetValidationError(nameof(OutgoingTransitions), validationError);
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        public byte[] Icon
        {
            get => _icon;
            internal set
            {
                if (_icon != value)
                {
                    _icon = value;
                    FirePropertyChanged(nameof(Icon));
                }
            }
        }

        private void ValidateIcon()
        {
            const string validationError = null; //message if invalid;

            SetValidationError(nameof(Icon), validationError);
        }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        public long Position
        {
            get => _position;
            set
            {
                // Validate runs only when the value differs, and before the change event, so
                // observers see the refreshed validation state.
                if (_position != value)
                {
                    _position = value;
                    Validate();
                    FirePropertyChanged(nameof(Position));
                }
            }
        }

        private void ValidatePosition()
        {
            const string validationError = null; //message if invalid;

            SetValidationError(nameof(Position), validationError);
        }

        /// <summary>
        /// Cache of reachable states; null means it has not been computed. Once a set is built it
        /// is returned as the same instance until CopyFromViewData resets it to null.
        /// </summary>
        internal HashSet<StateViewModel> AccessibleStates { get; set; } = null;

        /// <summary>
        /// Returns a list of all accessible states from current state.
        /// </summary>
        /// <returns></returns>
        public HashSet<StateViewModel> GetAccessibleStates()
        {
            // The check, the computation and the store all happen under one lock, so concurrent
            // callers build the set at most once per reset.
            lock (_accessibleStatesLockObject)
            {
                if (AccessibleStates != null)
                {
                    return AccessibleStates;
                }

                AccessibleStates = new HashSet<StateViewModel>();

                // A state whose parent is not an AvailableStateMachineViewModel caches and returns
                // an empty set.
                if (ParentViewModel is not AvailableStateMachineViewModel stateMachineViewModel)
                {
                    return AccessibleStates;
                }

                // Maps each sibling state to its outgoing transitions, leaving out any marked
                // IsTargetAnyState, so such transitions never add a reachable state.
                var outgoingTransitionLookup =
                    stateMachineViewModel.States.ToDictionary(state => state,
                                                              state => state.OutgoingTransitions.Where(t => !t.IsTargetAnyState).ToList());
                var transitionCountBefore = 0;

                if (outgoingTransitionLookup.TryGetValue(this, out var transitions))
                {
                    // A target id with no matching state in the machine yields null, which is
                    // skipped.
                    var targetStates = transitions.Select(t => stateMachineViewModel.States.FirstOrDefault(item => item.EntityId == t.TargetStateId)).ToList();
                    foreach (var state in targetStates)
                    {
                        if (state != null && this != state)
                        {
                            AccessibleStates.Add(state);
                        }
                    }
                }

                // Without multiple transitions at once, the result is just the direct targets of
                // this state, excluding itself.
                if (!stateMachineViewModel.AllowTriggeringMultipleStateTransitionsAtOnce)
                {
                    return AccessibleStates;
                }

                var init = true;

                // Keeps expanding until a pass adds no new state. The set cannot grow past the
                // number of states in the machine, so the loop ends.
                while (AccessibleStates.Count != transitionCountBefore)
                {
                    transitionCountBefore = AccessibleStates.Count;

                    // Iterates over a snapshot, because adding to the HashSet while enumerating it
                    // directly would throw.
                    foreach (var state in AccessibleStates.ToList())
                    {
                        // Only the first pass skips reached states whose position is below this
                        // state's position; later passes expand them too. Example: with this state
                        // at 2 and direct targets A at 3 and B at 1, the first pass expands only
                        // A. B is expanded on the next pass.
                        if (init && Position > state.Position)
                        {
                            continue;
                        }

                        if (!outgoingTransitionLookup.TryGetValue(state, out transitions))
                        {
                            continue;
                        }

                        var targetStatesAbove = transitions.Select(t => stateMachineViewModel.States.FirstOrDefault(s => s.EntityId == t.TargetStateId)).ToList();

                        foreach (var sm in targetStatesAbove)
                        {
                            // Follows a transition only forward or level in position, so a state
                            // at 5 can add targets at 5 or above but not one at 4. This state
                            // itself is never added.
                            if (sm != null && this != sm && state.Position <= sm.Position)
                            {
                                AccessibleStates.Add(sm);
                            }
                        }
                    }

                    init = false;
                }
            }

            return AccessibleStates;
        }

        private void ValidateAccessibleStates()
        {
            const string validationError = null; //message if invalid;

            SetValidationError(nameof(AccessibleStates), validationError);
        }
    }
}
