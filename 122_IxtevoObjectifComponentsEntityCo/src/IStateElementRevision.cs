using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using System.Collections.Generic;
using NHibernate;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    ///<summary>
    ///Represents the point-in-time "historic" state of <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement">State elements</see> upon which <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IState">states</see>, <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.PseudoState">pseudo states</see>, etc. are based.
    ///</summary>
    [RevisionedEntityType(typeof(IStateElement))]
    public class IStateElementRevision : IElementRevision
    {
        /// <summary>
        /// Identifies the revision point at which this state element snapshot was written; it is
        /// kept apart from the context point used for navigation.
        /// </summary>
        private long _iStateElementRevisionPointId;
        /// <summary>
        /// Id of the live state element, shared by every revision of that element. Transition
        /// lookups key on it, so they find transitions of the element, not of this single snapshot.
        /// </summary>
        private long _iStateElementId;
        
        /// <summary>
        /// Id of the state machine that has this element as its initial state at this revision, or
        /// null when it is no state machine's initial state.
        /// </summary>
        protected long? _stateMachineWhereIAmInitialState;
        
        
        /// <summary>
        /// The revision point id of ths revision
        /// </summary>
        public virtual long IStateElementRevisionPointId { get { return _iStateElementRevisionPointId; } }

        /// <summary>
        /// The Id of this element on the version it revisioned.
        /// </summary>
        public virtual long IStateElementId { get { return _iStateElementId; } }
        
        
        /// <summary>
        /// The <see cref="IStateMachineRevision">state machine</see> that owns me.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IStateMachineRevision StateMachine 
        { 
            // The owner is resolved at this object's current ContextRevisionPointId, so the
            // machine returned is as it stood at the point being viewed. This may differ from the
            // point at which this element revision was written.
            get 
            {
                // Resolved through the inherited owner id with the owner mapping columns. A null
                // owner is passed on unchanged to the query service.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<IStateMachineRevision>(_session, "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", _owner, ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// <see cref="ITransitionType">Transitions</see> that go from me.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ITransitionTypeRevision> OutgoingTransitions 
        { 
            // Every access runs a fresh query, so repeated reads cost one database round trip each
            // and may differ if the context point changes in between.
            get 
            {
                // We need to filter deleted ones from the mapping relationships as NHibernate will return all latest instances of the mapping relationship (to account for reparent).
                // Even for deleted ones. See RM #25701.
                var inverseRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ITransitionTypeRevision>(_session, "ITransitionTypeRevision", "ITransitionTypeId", "ITransitionTypeRevisionPointId", "ClientElement", _iStateElementId, ContextRevisionPointId);
                // A new list is built so the returned read-only wrapper is not tied to the query
                // result. An element with no outgoing transitions yields an empty collection, not
                // null.
                var inverseRevisionsList = new List<ITransitionTypeRevision>();
                // The query service can return the latest revision of a transition even when that
                // revision is a deletion. Those entries are dropped here so a transition deleted
                // before the context point does not show up.
                foreach (var revision in inverseRevisions.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    // Each transition is stamped with this element's context point, so navigating
                    // further from it stays at the same point in time. This writes to the shared
                    // revision objects handed back by the session.
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    inverseRevisionsList.Add(revision);
                }
                // Callers get a read-only view. The revision objects inside are still mutable
                // through their own setters.
                return new System.Collections.ObjectModel.ReadOnlyCollection<ITransitionTypeRevision>(inverseRevisionsList);
            }
        }
        
        /// <summary>
        /// <see cref="ITransitionType">Transitions</see> that go into me.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ITransitionTypeRevision> IncomingTransitions 
        { 
            // Same as OutgoingTransitions but matched on the transition's server end, so it finds
            // transitions that arrive at this element.
            get 
            {
                // We need to filter deleted ones from the mapping relationships as NHibernate will return all latest instances of the mapping relationship (to account for reparent).
                // Even for deleted ones. See RM #25701.
                var inverseRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ITransitionTypeRevision>(_session, "ITransitionTypeRevision", "ITransitionTypeId", "ITransitionTypeRevisionPointId", "ServerElement", _iStateElementId, ContextRevisionPointId);
                // An element with no incoming transitions yields an empty collection, not null.
                var inverseRevisionsList = new List<ITransitionTypeRevision>();
                // Deleted latest revisions are dropped, for the same reason as in
                // OutgoingTransitions.
                foreach (var revision in inverseRevisions.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    // Keeps the returned transitions at this element's point in time for any
                    // further navigation.
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    inverseRevisionsList.Add(revision);
                }
                // Callers get a read-only view over a list built for this call only.
                return new System.Collections.ObjectModel.ReadOnlyCollection<ITransitionTypeRevision>(inverseRevisionsList);
            }
        }
        
        
        /// <summary>
        /// Provides access to the referenced <see cref="IStateMachineRevision">state machine</see> revision of the state element revision.
        /// </summary>
        /// <param name="contextRevisionPointId">The context revision point id to search for. This is the point in time of the references <see cref="IStateMachineRevision">state machine</see> revision.</param>
        /// <returns>The referenced <see cref="IStateMachineRevision">state machine</see> revision.</returns>
        /// <remarks>If you need to find the appropriate <see cref="IStateMachineRevision">state machine</see> revision of a specific tag this method should be used.
        /// Example:
        /// <code>
        /// var stateElementRevision = IStateElementRevisionRepository.GetIStateElementByIStateElementIdAndRevisionStamp(123, 200);
        /// var stateMachineRevisionWithTag5 = stateElementRevision.GetStateMachine(5); // revision of the IStateMachineRevision will be 5
        /// var stateMachineRevisionWithTag200 = stateElementRevision.GetStateMachine(200); // revision of the IStateMachineRevision will be 200
        /// </code>
        /// </remarks>
        public virtual IStateMachineRevision GetStateMachine(long contextRevisionPointId)
        {
            // Unlike StateMachine, the lookup point comes from the caller. The owner can therefore
            // be seen at a different revision than this element. The element's own context point
            // is left unchanged.
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IStateMachineRevision>(_session, "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", _owner, contextRevisionPointId);
        }
        
        /// <summary>
        /// For navigation from element revision to an state machine
        /// </summary>
        protected internal virtual IStateMachineRevision StateMachineWhereIAmInitialState 
        { 
            // Non-public navigation used for inverse mapping. It resolves at the current context
            // point.
            get 
            {
                // A null id, meaning the element is not an initial state, is passed on to the
                // query service unchanged.
                return RevisionQueryService.GetInverseRelationshipRevision<IStateMachineRevision>(_session, "IElementRevision", "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", _stateMachineWhereIAmInitialState, ContextRevisionPointId);
            } 
        }
        
        /// <summary>
        /// Provides access to the referenced <see cref="ITransitionType">transition</see> revisions that go from me.
        /// </summary>
        /// <param name="contextRevisionPointId">The context revision point id to search for. This is the point in time of the references <see cref="ITransitionType">transition</see> revision.</param>
        /// <returns>The referenced <see cref="ITransitionType">transition</see> revision collection.</returns>
        /// <remarks>If you need to find the appropriate <see cref="ITransitionType">transition</see> revisions of a specific tag this method should be used.
        /// Example:
        /// <code>
        /// var stateElementRevision = IStateElementRevisionRepository.GetIStateElementByIStateElementIdAndRevisionStamp(123, 200);
        /// var outgoingTransitionTypeRevisionsWithTag5 = stateElementRevision.GetOutgoingTransitions(5);
        /// var outgoingTransitionTypeRevisionsWithTag200 = stateElementRevision.GetOutgoingTransitions(200);
        /// </code>
        /// </remarks>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ITransitionTypeRevision> GetOutgoingTransitions(long contextRevisionPointId)
        {
            // We need to filter deleted ones from the mapping relationships as NHibernate will return all latest instances of the mapping relationship (to account for reparent).
            // Even for deleted ones. See RM #25701.
            var inverseRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ITransitionTypeRevision>(_session, "ITransitionTypeRevision", "ITransitionTypeId", "ITransitionTypeRevisionPointId", "ClientElement", _iStateElementId, contextRevisionPointId);
            // Built fresh for each call. No matches gives an empty collection.
            var inverseRevisionsList = new List<ITransitionTypeRevision>();
            // Deleted latest revisions are excluded so that only transitions still present at the
            // requested point remain.
            foreach (var revision in inverseRevisions.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
            {
                // The returned transitions take the caller's point, not this element's. Later
                // navigation from them therefore continues at the requested point.
                revision.ContextRevisionPointId = contextRevisionPointId;
                inverseRevisionsList.Add(revision);
            }
            // Read-only wrapper over a list owned by this call.
            return new System.Collections.ObjectModel.ReadOnlyCollection<ITransitionTypeRevision>(inverseRevisionsList);
        }
        
        /// <summary>
        /// Provides access to the referenced <see cref="ITransitionType">transition</see> revisions that go into me.
        /// </summary>
        /// <param name="contextRevisionPointId">The context revision point id to search for. This is the point in time of the references <see cref="ITransitionType">transition</see> revision.</param>
        /// <returns>The referenced <see cref="ITransitionType">transition</see> revision collection.</returns>
        /// <remarks>If you need to find the appropriate <see cref="ITransitionType">transition</see> revisions of a specific tag this method should be used.
        /// Example:
        /// <code>
        /// var stateElementRevision = IStateElementRevisionRepository.GetIStateElementByIStateElementIdAndRevisionStamp(123, 200);
        /// var incomingTransitionTypeRevisionsWithTag5 = stateElementRevision.GetIncomingTransitions(5);
        /// var incomingTransitionTypeRevisionsWithTag200 = stateElementRevision.GetIncomingTransitions(200);
        /// </code>
        /// </remarks>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ITransitionTypeRevision> GetIncomingTransitions(long contextRevisionPointId)
        {
            // We need to filter deleted ones from the mapping relationships as NHibernate will return all latest instances of the mapping relationship (to account for reparent).
            // Even for deleted ones. See RM #25701.
            var inverseRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ITransitionTypeRevision>(_session, "ITransitionTypeRevision", "ITransitionTypeId", "ITransitionTypeRevisionPointId", "ServerElement", _iStateElementId, contextRevisionPointId);
            // Built fresh for each call. No matches gives an empty collection.
            var inverseRevisionsList = new List<ITransitionTypeRevision>();
            // Deleted latest revisions are excluded so that only transitions still present at the
            // requested point remain.
            foreach (var revision in inverseRevisions.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
            {
                // The returned transitions take the caller's point, so the snapshot is consistent
                // at that revision.
                revision.ContextRevisionPointId = contextRevisionPointId;
                inverseRevisionsList.Add(revision);
            }
            // Read-only wrapper over a list owned by this call.
            return new System.Collections.ObjectModel.ReadOnlyCollection<ITransitionTypeRevision>(inverseRevisionsList);
        }

        /// <summary>
        /// Provides access to the referenced <see cref="IStateMachineRevision">state machine</see> revision referenced by the state element revision.
        /// </summary>
        /// <param name="contextRevisionPointId">The context revision point id to search for. This is the point in time of the references <see cref="IStateMachineRevision">state machine</see> revision.</param>
        /// <returns>The referenced <see cref="IStateMachineRevision">state machine</see> revision.</returns>
        /// <remarks>If you need to find the appropriate <see cref="IStateMachineRevision">state machine</see> revision of a specific tag this method should be used.
        /// Example:
        /// <code>
        /// var stateElementRevision = IStateElementRevisionRepository.GetIStateElementByIStateElementIdAndRevisionStamp(123, 200);
        /// var stateMachineRevisionWithTag5 = stateElementRevision.GetStateMachineWhereIAmInitialState(5);
        /// var stateMachineRevisionWithTag200 = stateElementRevision.GetStateMachineWhereIAmInitialState(200);
        /// </code>
        /// </remarks>
        public virtual IStateMachineRevision GetStateMachineWhereIAmInitialState(long contextRevisionPointId)
        {
            // Resolves at the caller's point, using the stored initial-state machine id, which may
            // be null.
            return RevisionQueryService.GetInverseRelationshipRevision<IStateMachineRevision>(_session, "IElementRevision", "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", _stateMachineWhereIAmInitialState, contextRevisionPointId);
        }
        
        /// <summary>
        /// Provides access to the referenced <see cref="IStateMachine">state machine</see>s Id.
        /// </summary>
        /// <returns>The referenced <see cref="IStateMachine">state machine</see>s Id.</returns>
        public virtual long? GetStateMachineWhereIAmInitialStateId()
        {
            // Returns the raw id without a database query. Null means this element is not an
            // initial state.
            return _stateMachineWhereIAmInitialState;
        }
        
        /// <summary>
        /// Resolves at the current context point, passing the cache so repeated lookups of the same
        /// machine revision can be served from it.
        /// </summary>
        public virtual IStateMachineRevision GetStateMachineWhereIAmInitialState(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) 
        { 
            // Same lookup as the property, with the cache passed through to the query service.
            return RevisionQueryService.GetInverseRelationshipRevision<IStateMachineRevision>(_session, "IElementRevision", "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", _stateMachineWhereIAmInitialState, ContextRevisionPointId, entityRevisionCache);
        }
    }
}
