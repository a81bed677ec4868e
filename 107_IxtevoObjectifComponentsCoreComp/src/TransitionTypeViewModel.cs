using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model for <see cref="TransitionTypeViewData"/>.
    /// </summary>
    [ViewModel(typeof(TransitionTypeViewData))]
    public class TransitionTypeViewModel : ViewModel
    {
        /// <summary>
        /// Fields mirror TransitionTypeViewData one to one and are filled by CopyFromViewData.
        /// </summary>
        private string _eventTypeName;
        private EntityId _eventTypeId;
        private byte[] _targetStateIcon;
        private string _targetStateName;
        private EntityId _targetStateId;
        private EntityId _stateMachineId;
        private long _targetStatePosition;
        private bool _isTargetAnyState;

        /// <summary>
        /// Change notifications are turned off for this type, so the FirePropertyChanged calls
        /// below depend on that setting.
        /// </summary>
        protected override bool DisableFirePropertyChanged => true;

        /// <summary>
        /// Initializes a new instance of <see cref="TransitionTypeViewModel"/>.
        /// </summary>
        public TransitionTypeViewModel()
        { }

        /// <summary>
        /// Gets the name of the event.
        /// </summary>
        public string EventTypeName
        {
            get => _eventTypeName;
            internal set
            {
                if (_eventTypeName != value)
                {
                    _eventTypeName = value;
                    FirePropertyChanged(nameof(EventTypeName));
                }
            }
        }

        /// <summary>
        /// Gets the event id.
        /// </summary>
        public EntityId EventTypeId
        {
            get => _eventTypeId;
            internal set
            {
                var oldEventTypeId = _eventTypeId;
                _eventTypeId = value;

                // Raises a change only when the id really changes; ids that differ only by version
                // count as equal.
                if (oldEventTypeId == null && _eventTypeId != null ||
                    oldEventTypeId != null && !oldEventTypeId.EqualsIgnoreVersion(_eventTypeId))
                {
                    FirePropertyChanged(nameof(EventTypeId));
                }
            }
        }

        /// <summary>
        /// Copies every field from the view data; there is no copy back, so these properties are
        /// read-only for callers.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (TransitionTypeViewData)viewData;
            EventTypeName = typedViewData.EventTypeName;
            EventTypeId = typedViewData.EventTypeId;
            // A null icon here may later be filled in by the owning state when the target is a
            // pseudo state.
            TargetStateIcon = typedViewData.TargetStateIcon;
            TargetStateName = typedViewData.TargetStateName;
            TargetStateId = typedViewData.TargetStateId;
            StateMachineId = typedViewData.StateMachineId;
            TargetStatePosition = typedViewData.TargetStatePosition;
            // Set last; transitions with this flag are left out of accessible-state calculation.
            IsTargetAnyState = typedViewData.IsTargetAnyState;
        }

        /// <summary>
        /// Gets the icon of the target <see cref="StateViewModel">state</see>.
        /// </summary>
        public byte[] TargetStateIcon
        {
            get => _targetStateIcon;
            internal set
            {
                if (_targetStateIcon != value)
                {
                    _targetStateIcon = value;
                    FirePropertyChanged(nameof(TargetStateIcon));
                }
            }
        }

        /// <summary>
        /// Observes the transition itself and every referenced entity that is set, so updates to
        /// any of them reach this view model.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (EventTypeId != null)
            {
                yield return EventTypeId;
            }

            if (TargetStateId != null)
            {
                yield return TargetStateId;
            }

            if (StateMachineId != null)
            {
                yield return StateMachineId;
            }
        }

        /// <summary>
        /// Gets the name of the target <see cref="StateViewModel">state</see> in the transition.
        /// </summary>
        public string TargetStateName
        {
            get => _targetStateName;
            internal set
            {
                if (_targetStateName != value)
                {
                    _targetStateName = value;
                    FirePropertyChanged(nameof(TargetStateName));
                }
            }
        }

        /// <summary>
        /// Gets the id of the target <see cref="StateViewModel">state</see>.
        /// </summary>
        public EntityId TargetStateId
        {
            get => _targetStateId;
            internal set
            {
                var oldTargetStateId = _targetStateId;
                _targetStateId = value;

                // Null to set raises a change, and set to another id raises one unless only the
                // version differs.
                if (oldTargetStateId == null && _targetStateId != null ||
                    oldTargetStateId != null && !oldTargetStateId.EqualsIgnoreVersion(_targetStateId))
                {
                    FirePropertyChanged(nameof(TargetStateId));
                }
            }
        }

        /// <summary>
        /// Gets the id of the <see cref="StateMachineViewModel">state machine</see> in which the transition exists.
        /// </summary>
        public EntityId StateMachineId
        {
            get => _stateMachineId;
            internal set
            {
                var oldStateMachineId = _stateMachineId;
                _stateMachineId = value;

                // Same version-insensitive comparison as the other id properties.
                if (oldStateMachineId == null && _stateMachineId != null ||
                    oldStateMachineId != null && !oldStateMachineId.EqualsIgnoreVersion(_stateMachineId))
                {
                    FirePropertyChanged(nameof(StateMachineId));
                }
            }
        }

        /// <summary>
        /// Gets the value indicating whether the <see cref="TargetStateId">target state</see> has not been set and
        /// should be handled as a transition to the current state.
        /// </summary>
        public bool IsTargetAnyState
        {
            get => _isTargetAnyState;
            internal set
            {
                if (_isTargetAnyState != value)
                {
                    _isTargetAnyState = value;
                    FirePropertyChanged(nameof(IsTargetAnyState));
                }
            }
        }

        /// <summary>
        /// Gets the position of the <see cref="StateViewModel">state</see>, position together with <see cref="IsTargetAnyState"/> set to true indicates that
        /// the target state should be handled as a transition to any state in state machine.
        /// </summary>
        public long TargetStatePosition
        {
            get => _targetStatePosition;
            internal set
            {
                // Plain value comparison; a position of zero is treated like any other value.
                if (_targetStatePosition != value)
                {
                    _targetStatePosition = value;
                    FirePropertyChanged(nameof(TargetStatePosition));
                }
            }
        }
    }
}
