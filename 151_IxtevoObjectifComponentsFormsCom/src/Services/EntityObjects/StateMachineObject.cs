/*
 * Wraps a state machine or its revision. It keeps the initial state and default event type as raw
 * objects and turns them into StateObject and IEventTypeObject wrappers when asked. The
 * multiple-transitions flag is read from the wrapped instance on each access.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
  /// <summary>
  /// Class to efficiently compute certain properties in a client.
  /// </summary>
  public class StateMachineObject : ElementObject
  {
    readonly object _initialState;
    readonly object _defaultEventType;

    public StateMachineObject(QueryPropertiesService service, IStateMachine entity)
      : base(service.Session, entity)
    {
      // The as cast stores null when the initial state is not an IState; the revision constructor
      // does the same with IStateRevision.
      _initialState = entity.InitialState as IState;
      _defaultEventType = entity.DefaultEventType;
    }

    public StateMachineObject(QueryPropertiesService service, IStateMachineRevision revision)
      : base(service.Session, revision)
    {
      _initialState = revision.InitialState as IStateRevision;
      _defaultEventType = revision.DefaultEventType;
    }

    public StateObject GetInitialState(QueryPropertiesService service)
    {
      return ElementObjectProvider.GetState(service, _initialState);
    }

    public virtual IEventTypeObject GetDefaultEventType(QueryPropertiesService service)
    {
      // Pattern matching on the stored object chooses the live or revision constructor, so the
      // result follows whatever kind was recorded. Null, or any other kind, gives null.
      switch (_defaultEventType)
      {
        case IEventType eventType:
          return new IEventTypeObject(service.Session, eventType);

        case IEventTypeRevision eventTypeRevision:
          return new IEventTypeObject(service.Session, eventTypeRevision);

        default:
          return null;
      }
    }

    /// <summary>
    /// This is false when Instance is neither a state machine nor a state machine revision.
    /// </summary>
    public virtual bool AllowTriggeringMultipleStateTransitionsAtOnce =>
      Instance is IStateMachine iStateMachine
        ? iStateMachine.AllowTriggeringMultipleStateTransitionsAtOnce
        : Instance is IStateMachineRevision revision && revision.AllowTriggeringMultipleStateTransitionsAtOnce;
  }
}
