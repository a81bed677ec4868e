/*
 * Wraps a transition type, live or revision. The target state and event type are stored untyped,
 * and the event's name and an internal flag are derived at construction. GetEventType and
 * GetTargetState turn the stored objects back into wrappers on demand. The service passed at call
 * time supplies the session for them.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
    public class ITransitionTypeObject : ElementObject
    {
        private readonly object _targetState;
        private readonly object _eventType;
        private readonly bool _isInternal;
        private readonly string _eventTypeName;

        public ITransitionTypeObject(QueryPropertiesService service, ITransitionType entity) : base(service.Session, entity)
        {
            _targetState = entity.TargetState;
            // With no event type the constructor stops here, leaving the event and its name null
            // and IsInternal false; GetEventType then returns null.
            if (entity.EventType == null)
            {
                return;
            }

            _eventType = entity.EventType;
            _eventTypeName = entity.EventType.Name;
            // An event counts as internal when it belongs to no state machine or its name is in
            // the generic static event list. For example, an event with a machine and a name
            // outside that list is not internal.
            _isInternal = entity.EventType.StateMachine == null ||
                          GenericStateMachineEvents.GenericStaticEvents.Contains(_eventTypeName);
        }

        public ITransitionTypeObject(QueryPropertiesService service, ITransitionTypeRevision revision) : base(service.Session, revision)
        {
            _targetState = revision.TargetState;
            if (revision.EventType == null)
            {
                return;
            }

            _eventType = revision.EventType;
            _eventTypeName = revision.EventType.Name;
            _isInternal = revision.EventType.StateMachine == null ||
                          GenericStateMachineEvents.GenericStaticEvents.Contains(_eventTypeName);
        }

        public virtual IEventTypeObject GetEventType(QueryPropertiesService service)
        {
            switch (_eventType)
            {
                case IEventType entity:
                    // Builds a new wrapper on every call instead of going through
                    // ElementObjectProvider.
                    return new IEventTypeObject(service.Session, entity);
                case IEventTypeRevision revision:
                    return new IEventTypeObject(service.Session, revision);
            }

            return null;
        }

        public virtual IStateElementObject GetTargetState(QueryPropertiesService service)
        {
            // The IState cases come before the IStateElement cases because a type switch takes the
            // first match. A target that matches both therefore goes to GetState.
            switch (_targetState)
            {
                case IState entity:
                    return ElementObjectProvider.GetState(service, entity);
                case IStateRevision revision:
                    return ElementObjectProvider.GetState(service, revision);
                case IStateElement entity:
                    return ElementObjectProvider.GetStateElement(service, entity);
                case IStateElementRevision revision:
                    return ElementObjectProvider.GetStateElement(service, revision);
            }

            return null;
        }

        public virtual bool IsInternal => _isInternal;

        public virtual string EventTypeName => _eventTypeName;
    }
}
