/*
 * Wraps a state-machine state element, live or revision, keeping its state machine, position,
 * any-state flag and, for live states, its outgoing transitions as wrapped objects. For a live
 * IState the constructor gathers the state's own non-programmable transitions plus those leaving
 * each any-state in the same machine. It wraps each one through ElementObjectProvider with the
 * service it was given. GetStateMachine later turns the stored machine back into a wrapper.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
    public class IStateElementObject : ElementObject
    {
        private readonly object _stateMachine;
        private readonly List<ITransitionTypeObject> _outgoingTransitions = new List<ITransitionTypeObject>();

        public IStateElementObject(QueryPropertiesService service, IStateElement entity) : base(service.Session, entity)
        {
            _stateMachine = entity.StateMachine;
            if (entity is IState stateEntity)
            {
                Position = stateEntity.Position;
                // Transitions whose stereotype name is ProgrammableTransitionType are dropped here
                // and again in the any-state query.
                var transitions = entity.OutgoingTransitions
                                        .Where(t => !IsProgrammableTransition(t))
                                        .ToList();
                // Distinct removes repeats only among the any-state transitions; it does not
                // compare them with the state's own list.
                var anyStateTransitions =
                    entity.StateMachine.States.Where(s => s.IsAnyState())
                          .SelectMany(s => s.OutgoingTransitions)
                          .Where(t => !IsProgrammableTransition(t) && t.TargetState != stateEntity) // exclude symmetric patterns
                          .Distinct();

                transitions.AddRange(anyStateTransitions);

                _outgoingTransitions.AddRange(transitions
                    .Select(t => ElementObjectProvider.GetTransitionType(service, t)));
            }

            IsAnyState = entity.IsAnyState();
        }

        /// <summary>
        /// For a revision no transitions are gathered, so OutgoingTransitions is empty. The
        /// any-state test compares the stereotype name with "AnyState" instead of calling
        /// IsAnyState.
        /// </summary>
        public IStateElementObject(QueryPropertiesService service, IStateElementRevision revision)
            : base(service.Session, revision)
        {
            _stateMachine = revision.StateMachine;
            if (revision is IStateRevision revisionEntity)
            {
                Position = revisionEntity.Position;
            }
            IsAnyState = revision.StereoType.Name == "AnyState";
        }

        public StateMachineObject GetStateMachine(QueryPropertiesService service)
        {
            // Matches on the stored machine's runtime type; null or any other type gives null.
            switch (_stateMachine)
            {
                case IStateMachine entity:
                    return ElementObjectProvider.GetStateMachine(service, entity);
                case IStateMachineRevision revision:
                    return ElementObjectProvider.GetStateMachine(service, revision);
            }

            return null;
        }

        /// <summary>
        /// Each read builds a new read-only view over the same list, so callers cannot add to or
        /// remove from it.
        /// </summary>
        public virtual ReadOnlyCollection<ITransitionTypeObject> OutgoingTransitions =>
            new ReadOnlyCollection<ITransitionTypeObject>(_outgoingTransitions);

        public virtual bool IsAnyState { get; }

        private static bool IsProgrammableTransition(ITransitionType transitionType)
        {
            return transitionType.StereoType.Name == "ProgrammableTransitionType";
        }
    }
}
