using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using NHibernate;
using NHibernate.Classic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Represents the point-in-time "historic" state of <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType">Events</see> within the model within the respective context.
    /// </summary>
    [RevisionedEntityType(typeof(IEventType))]
    public class IEventTypeRevision : IRevision, ILifecycle
    {
        /// <summary>
        /// Primary key of this revision row. Equality and hashing use only this value.
        /// </summary>
        private long _id;
        /// <summary>
        /// The unique id of the original entity in the database. Also known as the primary key.
        /// </summary>
        public virtual long Id { get { return _id; } }
        
        /// <summary>
        /// Id of the live event. The transition query keys on it.
        /// </summary>
        private long _iEventTypeId;
        /// <summary>
        /// The Id of this element on the version it revisioned.
        /// </summary>
        public virtual long IEventTypeId { get { return _iEventTypeId; } }
        
        /// <summary>
        /// Left parameterless so the mapper can create instances. Fields are filled in by the
        /// mapper.
        /// </summary>
        public IEventTypeRevision()
        {
        }
        
        /// <summary>
        /// Optimistic lock version, exposed read-only at this level.
        /// </summary>
        private long _version;
        /// <summary>
        /// Version of the object used for optimistic lock. This can't be increased within the Revision level.
        /// </summary>
        public virtual long Version { get { return _version; } }
        
        /// <summary>
        /// Change counter of the live entity at the time of this revision.
        /// </summary>
        private long _entityVersion;
        /// <summary>
        /// The entity version of an entity, this is incremented after every change of an entity.
        /// </summary>
        public virtual long EntityVersion { get { return _entityVersion; } }
        
        /// <summary>
        /// Lets callers tell a deletion revision apart from others. Collection lookups use it to
        /// drop deleted entries.
        /// </summary>
        private EntityRevisionKind _revisionKind;
        /// <summary>
        /// The kind revision
        /// </summary>
        public virtual EntityRevisionKind RevisionKind { get { return _revisionKind; } }
        
        /// <summary>
        /// Defines state of the Context Revision Point Id. Its function will vary depending on the nature of the revisioned entity.
        /// If it is a <see cref="IServerRevision">iServer revision</see>: Its value will equal the  'ContextRevisionPointId' value of the associated <see cref="IServerRevision">iServer revision</see> After the iServer revision has been declared, the revisioned entity will always contain a 'ContextRevisionPointId' value of 1 - because the <see cref="IServerRevision">iServer revision</see> will have 1 stated in the 'ContextRevisionPointId' field. While the <see cref="IServerRevision">iServer revision</see> is in its candidate state, the 'ContextRevisionPointId' will be referencing the corresponding preceding version instead.
        /// If the revisioned entity is not itself a <see cref="IServerRevision">iServer revision</see>: Its value will be the 'ContextRevisionPointId' of the predecessing version.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }
        
        /// <summary> 
        /// Readonly mapping for the original element Id 
        /// </summary> 
        public virtual long OriginalId { get { return IEventTypeId; } }
        
        /// <summary>
        /// uin.  Indicates if this object is the deleted stub for a revision.
        /// </summary>
        private bool _deletedRevisionStub;
        /// <summary>
        /// The only revision flag with a public setter. Changing it does not affect the vetoes
        /// below.
        /// </summary>
        public virtual bool DeletedRevisionStub 
        { 
            // Returns the flag as stored.
            get { return _deletedRevisionStub; } 
            // Sets the flag on this instance only.
            set { _deletedRevisionStub = value; } 
        }

        /// <summary>
        /// The commit unique id.  References the commit that created this object version.
        /// </summary>
        private Guid _cuid;
        /// <summary>
        /// Identifier of the commit that produced this revision. It is read-only.
        /// </summary>
        public virtual Guid Cuid 
        { 
            // Returns the stored identifier.
            get { return _cuid; } 
        }

        /// <summary>
        /// Gets the unique identifier of the original entity.
        /// </summary>
        private Guid _uuid;
        /// <summary>
        /// Stable identifier of the live event, the same across its revisions.
        /// </summary>
        public virtual Guid Uuid 
        { 
            // Returns the stored identifier.
            get { return _uuid; } 
        }
        
        /// <summary>
        /// The <see cref="IStateMachineRevision">state machine</see> which provides the context for this declaration.
        /// </summary>
        public virtual IStateMachineRevision StateMachine 
        { 
            // Resolves the owning machine at the current context point. The id may be null.
            get 
            {
                // A null _stateMachine is passed on to the query service unchanged.
                return RevisionQueryService.GetInverseRelationshipRevision<IStateMachineRevision>(_session, "IElementRevision", "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", _stateMachine, ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// It's the ID of the revision point as it is stored in the database.
        /// </summary>
        private long _iEventTypeRevisionPointId;
        /// <summary>
        /// The revision point id of ths revision
        /// </summary>
        public virtual long IEventTypeRevisionPointId { get { return _iEventTypeRevisionPointId; } }
        
        /// <summary>
        /// Stored identifier, exposed read-only.
        /// </summary>
        private Guid _ouid;
        /// <summary>
        /// Read-only accessor for the stored identifier.
        /// </summary>
        public virtual Guid Ouid 
        { 
            // Returns the stored identifier.
            get { return _ouid; } 
        }
        
        /// <summary>
        /// Stubbed out revision are used when it is necessary to navigate over a deleted parent to get children.
        /// </summary>
        private bool _stub;
        /// <summary>
        /// True for a placeholder revision kept so that children can be reached through a deleted
        /// parent.
        /// </summary>
        public virtual bool Stub 
        { 
            // Returns the stored flag.
            get { return _stub; } 
        }
        
        /// <summary>
        /// Gets the Revision Point Id of the Revision.
        /// </summary>
        public virtual long RevisionPointId { get { return IEventTypeRevisionPointId; } }
        
        /// <summary>
        /// The <see cref="ITransitionType">transitions</see> that define the valid flows depending upon an event.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ITransitionTypeRevision> TransitionTypes 
        { 
            // Builds a query that returns the transitions triggered by this event as they stood at
            // the context point.
            get 
            {
                // The outer query takes one revision row for each transition that passes both
                // sub-conditions.
                var queryString = "from ITransitionTypeRevision as rev " + Environment.NewLine;
                queryString += "where rev.ITransitionTypeRevisionPointId in" + Environment.NewLine;
                queryString += "    (" + Environment.NewLine;
                // For each transition, picks its newest revision at or before the context point
                // among the revisions whose EventType is this event.
                queryString += "       select MAX(sub.ITransitionTypeRevisionPointId)" + Environment.NewLine;
                queryString += "       from ITransitionTypeRevision as sub" + Environment.NewLine;
                queryString += "       where sub.EventType = :keyAttribute and" + Environment.NewLine;
                queryString += "             sub.ITransitionTypeRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
                // Correlation keeps the MAX per transition rather than across all transitions.
                queryString += "             sub.ITransitionTypeId = rev.ITransitionTypeId" + Environment.NewLine;
                queryString += "       group by sub.ITransitionTypeId" + Environment.NewLine;
                queryString += "    ) and" + Environment.NewLine;
                queryString += "    (" + Environment.NewLine;
                // Rejects a transition if a newer revision of it exists up to the context point.
                // This catches a transition that was switched to another event afterwards. For
                // example, one linked here at 150 and relinked at 180 appears at 170 but not at
                // 200.
                queryString += "       select count(*)" + Environment.NewLine;
                queryString += "       from ITransitionTypeRevision as futureRev" + Environment.NewLine;
                queryString += "       where futureRev.ITransitionTypeRevisionPointId > rev.ITransitionTypeRevisionPointId and" + Environment.NewLine;
                queryString += "             futureRev.ITransitionTypeRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
                queryString += "             futureRev.ITransitionTypeId = rev.ITransitionTypeId" + Environment.NewLine;
                queryString += "    ) = 0";
                // Keys on the live event id, so every revision of this event finds the same
                // transitions.
                var query = _session.CreateQuery(queryString).SetParameter<long>("keyAttribute", _iEventTypeId)
                    .SetParameter<long>("revisionAttribute", ContextRevisionPointId);
                // Runs immediately; the result is materialised into a list.
                var elementsForRevision = query.List<ITransitionTypeRevision>();
                // We need to filter deleted ones from the mapping relationships as NHibernate will return all latest instances of the mapping relationship (to account for reparent).
                // Even for deleted ones. See RM #25701.
                var elementsForRevisionList = new List<ITransitionTypeRevision>();
                // A deletion can be the latest revision, so deleted transitions are removed after
                // the query.
                foreach (var revision in elementsForRevision.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    // Returned transitions take this event's context point for further navigation.
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    elementsForRevisionList.Add(revision);
                }
                // Read-only view. No matches gives an empty collection.
                return new System.Collections.ObjectModel.ReadOnlyCollection<ITransitionTypeRevision>(elementsForRevisionList);
            }
        }

        #region Object basic overrides and operators

        /// <summary>
        /// Two revisions are equal only when their row Ids match. ContextRevisionPointId and all
        /// other fields are ignored.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            IEventTypeRevision item = obj as IEventTypeRevision;
            // Null or any other type is never equal.
            if (item == null) 
            {
                return false;
            }
            return this.Id == item.Id;
        }
        
        /// <summary>
        /// Value equality instead of reference equality, consistent with Equals.
        /// </summary>
        public static bool operator == (IEventTypeRevision item1, IEventTypeRevision item2) 
        {    
            // Casting to object avoids calling this operator again and looping.
            if (((object)item1) != null) 
            {
                return item1.Equals(item2);
            }

            // Two nulls are equal; null and non-null are not.
            return ((object)item2) == null;
        }

        /// <summary>
        /// Defined as the negation of == so the two operators cannot disagree.
        /// </summary>
        public static bool operator !=(IEventTypeRevision item1, IEventTypeRevision item2) 
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Uses only Id, matching Equals. The type name prefix keeps the hash apart from that of
        /// other revision types with the same Id.
        /// </summary>
        public override int GetHashCode() 
        {     
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IEventTypeRevision|" + this.Id.ToString()).GetHashCode();
        }
        #endregion

        #region ILifecycle implementation

        /// <summary>
        /// NHibernate calls this after loading the row. It attaches the session the lazy navigation
        /// queries will use.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, Object id)
        {
            // The session is reassigned only when a different one loads the object.
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }


            //ContextRevisionPointId should not be allowed to change
            //we restore it to original value on each load
            ContextRevisionPointId = _iEventTypeRevisionPointId;
        }

        /// <summary>
        /// Saving is allowed only inside a RiaSession whose mode includes ExplicitCommitValues.
        /// Otherwise the save is vetoed.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            Ixtevo.RiaFramework.RiaServices.RiaSession session;
            // A plain NHibernate session without a RiaSession always vetoes.
            if (!s.TryGetRiaSession(out session))
            {
                return LifecycleVeto.Veto;
            }
            // The mode is a flag set; any mode without this flag vetoes.
            if ((session.Mode & global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionAdd) == global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.None)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }
        
        /// <summary>
        /// Updating is allowed only in a RiaSession whose mode includes DeleteContextCleanUp.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            Ixtevo.RiaFramework.RiaServices.RiaSession session;
            if (!s.TryGetRiaSession(out session))
            {
                return LifecycleVeto.Veto;
            }
            // Any mode without DeleteContextCleanUp vetoes the update.
            if ((session.Mode & global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionUpdate) == global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.None)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }
        
        /// <summary>
        /// Deleting is allowed only in a RiaSession whose mode includes ImplicitRevisionDeletion.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            Ixtevo.RiaFramework.RiaServices.RiaSession session;
            if (!s.TryGetRiaSession(out session))
            {
                return LifecycleVeto.Veto;
            }
            // Any mode without ImplicitRevisionDeletion vetoes the delete.
            if ((session.Mode & global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionDelete) == global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.None)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        #endregion
        
        /// <summary>
        /// Event name as stored at this revision.
        /// </summary>
        private string _name;
        /// <summary>
        /// Gets the name of the event overall.
        /// </summary>
        public virtual string Name 
        { 
            // Returned as stored. It may be null.
            get 
            {
                return _name;
            }
        }
        
        /// <summary>
        /// Id of the owning machine. It may be null.
        /// </summary>
        protected long? _stateMachine;
        
        /// <summary>
        /// Set in OnLoad. Every navigation member depends on it, so an instance that was not loaded
        /// through NHibernate has no session to query with.
        /// </summary>
        protected ISession _session;
        
        
        /// <summary>
        /// Provides access to the referenced <see cref="IStateMachineRevision">state machine</see> revision of the event revision.
        /// </summary>
        /// <param name="contextRevisionPointId">The context revision point id to search for. This is the point in time of the references <see cref="IStateMachineRevision">state machine</see> revision.</param>
        /// <returns>The referenced <see cref="IStateMachineRevision">state machine</see> revision.</returns>
        /// <remarks>If you need to find the appropriate <see cref="IStateMachineRevision">state machine</see> revision of a specific tag this method should be used.
        /// Example:
        /// <code>
        /// var eventRevision = IEventTypeRevisionRepository.GetIEventByIEventIdAndRevisionStamp(123, 200);
        /// var stateMachineRevisionWithTag5 = eventRevision.GetStateMachine(5); // revision of the IStateMachineRevision will be 5
        /// var stateMachineRevisionWithTag200 = eventRevision.GetStateMachine(200); // revision of the IStateMachineRevision will be 200
        /// </code>
        /// </remarks>
        public virtual IStateMachineRevision GetStateMachine(long contextRevisionPointId)
        {
            // Uses the caller's point. This object's context point is not changed.
            return RevisionQueryService.GetInverseRelationshipRevision<IStateMachineRevision>(_session, "IElementRevision", "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", _stateMachine, contextRevisionPointId);
        }
        
        /// <summary>
        /// Id of the machine that uses this event as its default event, or null.
        /// </summary>
        protected long? _stateMachineWhereIAmDefaultEvent;
        
        /// <summary>
        /// For navigation from element revision to an state machine
        /// </summary>
        protected internal virtual IStateMachineRevision StateMachineWhereIAmDefaultEvent 
        { 
            // Non-public navigation at the current context point.
            get 
            {
                // A null id is passed on to the query service unchanged.
                return RevisionQueryService.GetInverseRelationshipRevision<IStateMachineRevision>(_session, "IElementRevision", "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", _stateMachineWhereIAmDefaultEvent, ContextRevisionPointId);
            } 
        }
        
        /// <summary>
        /// Provides access to the referenced <see cref="IStateMachineRevision">state machine</see> revision referenced by the event revision.
        /// </summary>
        /// <param name="contextRevisionPointId">The context revision point id to search for. This is the point in time of the references <see cref="IStateMachineRevision">state machine</see> revision.</param>
        /// <returns>The referenced <see cref="IStateMachineRevision">state machine</see> revision.</returns>
        /// <remarks>If you need to find the appropriate <see cref="IStateMachineRevision">state machine</see> revision of a specific tag this method should be used.
        /// Example:
        /// <code>
        /// var eventRevision = IEventTypeRevisionRepository.GetIEventByIEventIdAndRevisionStamp(123, 200);
        /// var stateMachineRevisionWithTag5 = eventRevision.GetStateMachineWhereIAmDefaultEvent(5);
        /// var stateMachineRevisionWithTag200 = eventRevision.GetStateMachineWhereIAmDefaultEvent(200);
        /// </code>
        /// </remarks>
        public virtual IStateMachineRevision GetStateMachineWhereIAmDefaultEvent(long contextRevisionPointId)
        {
            // Resolves at the caller's point.
            return RevisionQueryService.GetInverseRelationshipRevision<IStateMachineRevision>(_session, "IElementRevision", "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", _stateMachineWhereIAmDefaultEvent, contextRevisionPointId);
        }
        
        /// <summary>
        /// Id of the stereotype. It may be null.
        /// </summary>
        protected long? _stereoType;
        
        /// <summary>
        /// Provides access to the referenced <see cref="IStereoTypeRevision">class</see> revision.
        /// </summary>
        /// <returns>The referenced <see cref="IStereoTypeRevision">class</see> revision. The point in time of the references <see cref="IStereoTypeRevision">class</see> revision is based upon the current event revision's ContextRevisionPointId. Therefore the referenced <see cref="IStereoTypeRevision">class</see> revision will have the same tag as the event revision.</returns>
        /// <remarks>Example: 
        /// <code>
        /// var eventRevision = IEventTypeRevisionRepository.GetIEventByIEventIdAndRevisionStamp(123, 200);
        /// var classRevision = eventRevision.StereoType; // revision of the IStereoTypeRevision will be 200
        /// </code>
        /// </remarks>
        public virtual IStereoTypeRevision StereoType 
        { 
            // Resolved at this event's context point.
            get 
            {
                // A null id is passed on to the query service unchanged.
                return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Provides access to the referenced <see cref="IStereoTypeRevision">class</see> revision of the event revision.
        /// </summary>
        /// <param name="contextRevisionPointId">The context revision point id to search for. This is the point in time of the references <see cref="IStereoTypeRevision">class</see> revision.</param>
        /// <returns>The referenced <see cref="IStereoTypeRevision">class</see> revision.</returns>
        /// <remarks>If you need to find the appropriate <see cref="IStereoTypeRevision">class</see> revision of a specific tag this method should be used.
        /// Example:
        /// <code>
        /// var eventRevision = IEventTypeRevisionRepository.GetIEventByIEventIdAndRevisionStamp(123, 200);
        /// var classRevisionWithTag5 = eventRevision.GetStereoType(5); // revision of the IStereoTypeRevision will be 5
        /// var classRevisionWithTag200 = eventRevision.GetStereoType(200); // revision of the IStereoTypeRevision will be 200
        /// </code>
        /// </remarks>
        public virtual IStereoTypeRevision GetStereoType(long contextRevisionPointId)
        {
            // Resolves the stereotype at the caller's point.
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, contextRevisionPointId);
        }
        
        /// <summary>
        /// Provides access to the referenced <see cref="IStateMachine">state machine</see>s Id.
        /// </summary>
        /// <returns>The referenced <see cref="IStateMachine">state machine</see>s Id.</returns>
        public virtual long? GetStateMachineWhereIAmDefaultEventId()
        {
            // Returns the raw id without a database query.
            return _stateMachineWhereIAmDefaultEvent;
        }
        
        /// <summary>
        /// Provides access to the referenced <see cref="IStateMachine">state machine</see>s Id.
        /// </summary>
        /// <returns>The referenced <see cref="IStateMachine">state machine</see>s Id.</returns>
        public virtual long? GetStateMachineId()
        {
            // Returns the raw id without a database query.
            return _stateMachine;
        }
        
        /// <summary>
        /// Provides access to the referenced <see cref="IStereoType">class</see> id.
        /// </summary>
        /// <returns>The referenced <see cref="IStereoType">class</see>s Id.</returns>
        public virtual long? GetStereoTypeId()
        {
            // Returns the raw id without a database query.
            return _stereoType;
        }

        /// <summary>
        /// For navigation from element revision to an state machine
        /// </summary>
        public virtual IStateMachineRevision GetStateMachineWhereIAmDefaultEvent(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) 
        { 
            // Current context point, with the cache passed through so repeated lookups can reuse
            // loaded revisions.
            return RevisionQueryService.GetInverseRelationshipRevision<IStateMachineRevision>(_session, "IElementRevision", "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", _stateMachineWhereIAmDefaultEvent, ContextRevisionPointId, entityRevisionCache);
        }
        
        /// <summary>
        /// Same as StateMachine, with the cache passed through.
        /// </summary>
        public virtual IStateMachineRevision GetStateMachine(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) 
        { 
            // Current context point, with the cache passed through.
            return RevisionQueryService.GetInverseRelationshipRevision<IStateMachineRevision>(_session, "IElementRevision", "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", _stateMachine, ContextRevisionPointId, entityRevisionCache);
        }
        
        /// <summary>
        /// Same as StereoType, with the cache passed through.
        /// </summary>
        public virtual IStereoTypeRevision GetStereoType(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) 
        { 
            // Current context point, with the cache passed through.
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId, entityRevisionCache);
        }
    }
}
