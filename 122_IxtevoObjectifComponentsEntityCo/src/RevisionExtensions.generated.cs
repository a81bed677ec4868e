/*
 * Gives read access to the stored revision history of three entity types and controls writes to
 * revision rows. Static extension classes add query methods to the live entities. Each overload
 * that takes a RiaSession unwraps it to an NHibernate session and forwards to the ISession
 * overload. That overload passes fixed revision type and column names, plus the entity's key, to
 * RevisionQueryService. The revision classes are read-only snapshots: on load they keep the
 * loading session and their own revision point, which their relationship getters later use to
 * fetch related revisions as of that point. Their save, update and delete hooks veto persistence
 * unless the owning RiaSession's mode grants the matching permission.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    
    /// <summary>
    ///  Retrieves entity revisions and its associated revisions
    /// </summary>
    public static class UseCaseAttachRshipRevisionExtension
    {
        /// <summary>
        /// Gets the revision of the entity with RevisionPointId <paramref name="revisionPointId"/>
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="session"></param>
        /// <param name="revisionPointId"></param>
        /// <returns></returns>
        public static UseCaseAttachRshipRevision GetRevisionByRevisionPointId(this UseCaseAttachRship entity, RiaSession session, System.Int64 revisionPointId)
        {
            // Unwraps the RiaSession to its NHibernate session so the query logic lives only in
            // the ISession overload; the entity null check happens there, after this call.
            ISession _nhSession = session.GetNHibernateSession(); 
            return GetRevisionByRevisionPointId(entity, _nhSession, revisionPointId);
        }
        

        /// <summary>
        /// Looks up one revision of this entity by its Id and an exact revision point id. The
        /// revision type name and its id and revision point column names go to RevisionQueryService
        /// as query parameters, and the service decides what comes back when no row matches.
        /// </summary>
        public static UseCaseAttachRshipRevision GetRevisionByRevisionPointId(this UseCaseAttachRship entity, ISession session, System.Int64 revisionPointId)
        {
            // The entity is tested through its IElement interface, which is also how its Id and
            // Uuid are read below; a null entity is reported as ArgumentException with the
            // parameter name "entity".
            if (((IElement)entity) == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            
            // The name strings must match the revision type's mapping and its column names;
            // because they are plain strings, a mismatch only shows when the query runs, not at
            // compile time.
            return RevisionQueryService.GetRevisionByRevisionPointId<UseCaseAttachRshipRevision>(session, "UseCaseAttachRshipRevision", "UseCaseAttachRshipId", "UseCaseAttachRshipRevisionPointId", ((IElement)entity).Id, revisionPointId);
        }



        /// <summary>
        /// Gets the revision of the entity with RevisionTime <paramref name="startRevisionTime"/>
        /// OR Revision time <paramref name="endRevisionTime"/>.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="session"></param>
        /// <param name="startRevisionTime"></param>
        /// <param name="endRevisionTime"></param>
        /// <returns></returns>
        public static ReadOnlyCollection<UseCaseAttachRshipRevision> GetRevisionsByRevisionTime(this UseCaseAttachRship entity, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
        {
            // Both checks run before the session is unwrapped, so a null argument is reported here
            // before GetNHibernateSession is reached.
            if (((IElement)entity) == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Unlike the point-id lookups, this query identifies the entity by its Uuid and passes
            // only the revision point column, not the entity id column. The two DateTime bounds go
            // to the service unchanged, so the service decides how they are compared.
            return RevisionQueryService.GetRevisionsByRevisionTime<UseCaseAttachRshipRevision>(session.GetNHibernateSession(), "UseCaseAttachRshipRevision", "UseCaseAttachRshipRevisionPointId", ((IElement)entity).Uuid, startRevisionTime, endRevisionTime);
        }


        /// <summary>
        /// Gets the last revision based on revision point id
        /// </summary>
        public static UseCaseAttachRshipRevision GetLastRevision(this UseCaseAttachRship entity, RiaSession session)
        {
            // No argument check happens here; the entity is checked in the ISession overload
            // called next.
            ISession _nhSession = session.GetNHibernateSession();
            
            return entity.GetLastRevision(_nhSession);
        }
        
        public static UseCaseAttachRshipRevision GetLastRevision(this UseCaseAttachRship entity, NHibernate.ISession session)
        {
            if (((IElement)entity) == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            
            // Only the entity id and the revision point column are given, with no point value, so
            // choosing the latest row by that column is left to the service.
            return RevisionQueryService.GetLastRevision<UseCaseAttachRshipRevision>(session, "UseCaseAttachRshipRevision", "UseCaseAttachRshipId", "UseCaseAttachRshipRevisionPointId", ((IElement)entity).Id);
        }


        /// <summary>
        /// Get all deleted revisions since the start of the timeframe. 
        /// For more information about deleted revisoins read the documentation about the 'GetDeletedElements' method.
        /// In order to get all deleted revisions of an entity you need to iterate over all revisions of the entity. 
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="session"></param>
        /// <param name="systemUuid"></param>
        /// <returns></returns>
        public static IEnumerable<UseCaseAttachRshipRevision> GetDeletedEntities(this UseCaseAttachRship entity, RiaSession session, System.Guid systemUuid)
        {
            // Only the session is checked; along this chain the entity is never dereferenced, so a
            // null entity does not throw here.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Forwards with a start revision point of 0, so the window starts at the very
            // beginning; the call then goes through the RiaSession overload that takes an explicit
            // start point.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }


        /// <summary>
        /// Get all deleted revisions since the start of the timeframe.
        /// For more information about deleted revisoins read the documentation about the 'GetDeletedEntity' method.
        /// In order to get all deleted revisions of an entity you need to iterate over all revisions of the entity. 
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="session"></param>
        /// <param name="systemUuid"></param>
        /// <returns></returns>
        public static IEnumerable<UseCaseAttachRshipRevision> GetDeletedEntities(this UseCaseAttachRship entity, NHibernate.ISession session, System.Guid systemUuid)
        {
            // Uses the same default start of 0 as the RiaSession overload, but goes straight to
            // the ISession overload with an explicit start point, without any null checks.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }


        /// <summary>
        /// Get all deleted revisions for a certain time frame.
        /// 
        /// For more information about deleted revisoins read the documentation about the 'GetDeletedEntities' method.
        /// In order to get all deleted revisions of an entity you need to iterate over all revisions of the entity. 
        /// </summary>
        public static IEnumerable<UseCaseAttachRshipRevision> GetDeletedEntities(this UseCaseAttachRship entity, RiaSession session, System.Int64 startRevisionPointId, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Unwraps the session and passes the start point and systemUuid on unchanged.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }
        

        /// <summary>
        /// Get all deleted revisions for a certain time frame.
        /// 
        /// For more information about deleted revisoins read the documentation about the 'GetDeletedEntity' method.
        /// In order to get all deleted revisions of an entity you need to iterate over all revisions of the entity. 
        /// </summary>
        public static IEnumerable<UseCaseAttachRshipRevision> GetDeletedEntities(this UseCaseAttachRship entity, ISession session, System.Int64 startRevisionPointId, System.Guid systemUuid)
        {
            // The entity itself is not passed to the service. The query is bounded only by the
            // revision type name, its revision point column, the start point and systemUuid, so
            // the receiver only picks the entity type. For example, a start of 0 asks for deleted
            // rows from the first revision point on, while 500 narrows the window to points from
            // 500 on, by the service's rules.
            return RevisionQueryService.GetDeletedEntities<UseCaseAttachRshipRevision>(session, "UseCaseAttachRshipRevision", "UseCaseAttachRshipRevisionPointId", startRevisionPointId, systemUuid);
        }
            
    }
    
    
    /// <summary>
    /// Read-only snapshot of one stored ElementGroupCriterion revision. Apart from
    /// DeletedRevisionStub and ContextRevisionPointId, nothing in this class assigns its fields, so
    /// they hold whatever the persistence layer loads. Relationships are kept as raw ids and
    /// resolved on demand through the session captured in OnLoad.
    /// </summary>
    [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroupCriterion))]
    public class ElementGroupCriterionRevision : NHibernate.Classic.ILifecycle, IRevision
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public ElementGroupCriterionRevision()
        {
        }

        /// <summary>
        /// Key of the revision row itself, distinct from ElementGroupCriterionId, which is the key
        /// of the entity this revision records; equality and hashing use only this value.
        /// </summary>
        public virtual System.Int64 Id
        {
            get
            {
                return this._id;
            }
        }
        private System.Int64 _id;
        
        /// <summary>
        /// Id of the live entity this revision belongs to; OriginalId returns the same value.
        /// </summary>
        public virtual System.Int64 ElementGroupCriterionId
        {
            get
            {
                return this._elementGroupCriterionId;
            }
        }
        private System.Int64 _elementGroupCriterionId;
        
        public virtual System.Int64 Version
        {
            get
            {
                return this._version;
            }
        }
        private System.Int64 _version;
        
        public virtual System.Int64 EntityVersion
        {
            get
            {
                return this._entityVersion;
            }
        }
        private System.Int64 _entityVersion;
        
        public virtual EntityRevisionKind RevisionKind
        {
            get
            {
                return this._revisionKind;
            }
        }
        private EntityRevisionKind _revisionKind;
        
        /// <summary>
        /// Revision point used as the as-of moment by StereoType and ElementGroup. OnLoad sets it
        /// to this revision's own point. Assigning another value makes later reads of those
        /// properties resolve related revisions at that point instead, without reloading this
        /// object.
        /// </summary>
        public virtual System.Int64 ContextRevisionPointId
        {
            get;
            set;
        }
        
        /// <summary>
        /// Computed alias that returns ElementGroupCriterionId; no separate value is stored.
        /// </summary>
        public virtual System.Int64 OriginalId
        {
            get
            {
                return ElementGroupCriterionId;
            }
        }
        
        public virtual System.Guid Cuid
        {
            get
            {
                return this._cuid;
            }
        }
        private System.Guid _cuid;
        
        /// <summary>
        /// One of only two stored values with a public setter. A change affects this in-memory
        /// object, and writing it back needs OnUpdate to allow it, which requires
        /// AllowRevisionUpdate mode.
        /// </summary>
        public virtual System.Boolean DeletedRevisionStub
        {
            get
            {
                return this._deletedRevisionStub;
            }
            set
            {
                this._deletedRevisionStub = value;
            }
        }
        private System.Boolean _deletedRevisionStub;
        
        public virtual System.Guid Uuid
        {
            get
            {
                return this._uuid;
            }
        }
        private System.Guid _uuid;
        
        public virtual System.Boolean Stub
        {
            get
            {
                return this._stub;
            }
        }
        private System.Boolean _stub;
        
        public virtual System.Int64 ElementGroupCriterionRevisionPointId
        {
            get
            {
                return this._elementGroupCriterionRevisionPointId;
            }
        }
        private System.Int64 _elementGroupCriterionRevisionPointId;
        
        public virtual System.Guid Ouid
        {
            get
            {
                return this._ouid;
            }
        }
        private System.Guid _ouid;

        /// <summary>
        /// Computed alias for ElementGroupCriterionRevisionPointId, so both names always return the
        /// same value.
        /// </summary>
        public virtual System.Int64 RevisionPointId
        {
            get
            {
                return ElementGroupCriterionRevisionPointId;
            }
        }

        /// <summary>
        /// Each read calls RevisionQueryService again, since this class keeps no cached result, so
        /// repeated access in a loop repeats the lookup. The stored stereotype id and
        /// ContextRevisionPointId choose which revision of the related stereotype is returned.
        /// </summary>
        public virtual IStereoTypeRevision StereoType
        {
            get
            {
                return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, this.ContextRevisionPointId );
            }
        }
        /// <summary>
        /// Raw id of the related stereotype as recorded in this revision; it is non-nullable, so it
        /// reads 0 if never assigned.
        /// </summary>
        protected System.Int64 _stereoType;

        /// <summary>
        /// Same lookup as StereoType, but at the caller's revision point instead of
        /// ContextRevisionPointId, which is left unchanged.
        /// </summary>
        public virtual IStereoTypeRevision GetStereoType(System.Int64 contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, contextRevisionPointId );
        }
        
        /// <summary>
        /// Resolves the related element group as of ContextRevisionPointId. Here the first two name
        /// arguments differ, while the stereotype lookup passes the same name twice.
        /// </summary>
        public virtual ElementGroupRevision ElementGroup
        {
            get
            {
                return RevisionQueryService.GetInverseRelationshipRevision<ElementGroupRevision>(this._session, "IElementRevision", "ElementGroupRevision", "ElementGroupId", "ElementGroupRevisionPointId", _elementGroup, this.ContextRevisionPointId );
            }
        }
        /// <summary>
        /// Raw id of the related element group as recorded in this revision.
        /// </summary>
        protected System.Int64 _elementGroup;

        public virtual ElementGroupRevision GetElementGroup(System.Int64 contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ElementGroupRevision>(this._session, "IElementRevision", "ElementGroupRevision", "ElementGroupId", "ElementGroupRevisionPointId", _elementGroup, contextRevisionPointId );
        }
        
        /// <summary>
        /// Assigned only in OnLoad; on an instance not loaded through NHibernate it stays null and
        /// is handed as null to every relationship lookup.
        /// </summary>
        protected ISession _session;

        /// <summary>
        /// Equality compares only the revision row Id, so two objects loaded in different sessions
        /// for the same row are equal. Because of the 'as' cast, a subclass instance also compares
        /// by Id. Two instances that never got an Id both hold 0 and compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ElementGroupCriterionRevision;
            if (other == null)
            {
                return false;
            }
            return this.Id == other.Id;
        }

        /// <summary>
        /// Casting to object keeps this operator from calling itself. Example: null == null gives
        /// true, null == x gives false, and x == y defers to Equals, giving true when both Ids
        /// match.
        /// </summary>
        public static bool operator ==(ElementGroupCriterionRevision item1, ElementGroupCriterionRevision item2)
        {
            if (((object)item1) != null)
            {
                return item1.Equals(item2);
            }
            return ((object)item2) == null;
        }

        public static bool operator !=(ElementGroupCriterionRevision item1, ElementGroupCriterionRevision item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Hashes the full type name, a '|' and the Id as one string, e.g. Id 42 gives text ending
        /// in '|42'. Like Equals it depends only on Id, so equal objects hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (typeof(ElementGroupCriterionRevision).ToString() + "|" + this.Id.ToString()).GetHashCode();
        }

        #region ILifeCycle

        /// <summary>
        /// Called by NHibernate after loading. It keeps the loading session for the relationship
        /// getters and resets the context point to this revision's own point, so StereoType and
        /// ElementGroup return related revisions as they stood at this revision. Any context value
        /// set before loading is overwritten here.
        /// </summary>
        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            // The assignment only happens when a different session does the loading; either way
            // _session ends up as s.
            if (!ReferenceEquals(this._session, s))
            {
                this._session = s;
            }
            this.ContextRevisionPointId = this._elementGroupCriterionRevisionPointId;
        }

        /// <summary>
        /// Allows an insert only when the NHibernate session maps to a RiaSession whose Mode has
        /// the AllowRevisionAdd flag. Every other case returns Veto, including a plain session with
        /// no RiaSession attached, and NHibernate then skips the insert.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            RiaSession session;
            if (s.TryGetRiaSession(out session))
            {
                // (Mode & flag) == flag holds only when every bit of the flag is set. Example: a
                // mode with AllowRevisionAdd and AllowRevisionDelete passes here and in OnDelete,
                // but OnUpdate still vetoes.
                if ((session.Mode & RiaSessionMode.AllowRevisionAdd) == RiaSessionMode.AllowRevisionAdd)
                {
                    return NHibernate.Classic.LifecycleVeto.NoVeto;
                }
            }
            return NHibernate.Classic.LifecycleVeto.Veto;
        }

        /// <summary>
        /// Same gate for updates, keyed on AllowRevisionUpdate. In-memory changes such as
        /// DeletedRevisionStub are only written back in that mode.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            RiaSession session;
            if (s.TryGetRiaSession(out session))
            {
                if ((session.Mode & RiaSessionMode.AllowRevisionUpdate) == RiaSessionMode.AllowRevisionUpdate)
                {
                    return NHibernate.Classic.LifecycleVeto.NoVeto;
                }
            }
            return NHibernate.Classic.LifecycleVeto.Veto;
        }

        /// <summary>
        /// Same gate for deletes, keyed on AllowRevisionDelete; without that flag, deleting a
        /// revision through the session is vetoed.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
        {
            RiaSession session;
            if (s.TryGetRiaSession(out session))
            {
                if ((session.Mode & RiaSessionMode.AllowRevisionDelete) == RiaSessionMode.AllowRevisionDelete)
                {
                    return NHibernate.Classic.LifecycleVeto.NoVeto;
                }
            }
            return NHibernate.Classic.LifecycleVeto.Veto;
        }
        #endregion

        #region Extra methods

        /// <summary>
        /// Wraps the non-nullable stored id, so the result always has a value (0 if never set).
        /// This differs from GetActivityId in KeyPerformanceIndicatorRevision, which can return
        /// null.
        /// </summary>
        public virtual System.Nullable<System.Int64> GetStereoTypeId()
        {
            return this._stereoType;
        }

        public virtual System.Nullable<System.Int64> GetElementGroupId()
        {
            return this._elementGroup;
        }

        /// <summary>
        /// Hands the caller's IEntityRevisionCache to the service along with
        /// ContextRevisionPointId; what the cache stores or reuses is up to the service.
        /// </summary>
        public virtual IStereoTypeRevision GetStereoType(Contracts.IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, this.ContextRevisionPointId, entityRevisionCache );
        }

        /// <summary>
        /// Cache-aware counterpart of ElementGroup, with the same name arguments and context point.
        /// </summary>
        public virtual ElementGroupRevision GetElementGroup(Contracts.IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ElementGroupRevision>(this._session, "IElementRevision", "ElementGroupRevision", "ElementGroupId", "ElementGroupRevisionPointId", _elementGroup, this.ContextRevisionPointId, entityRevisionCache );
        }

        #endregion
    }
    
    /// <summary>
    ///  Retrieves entity revisions and its associated revisions
    /// </summary>
    public static class ElementGroupCriterionRevisionExtension
    {
        /// <summary>
        /// Gets the revision of the entity with RevisionPointId <paramref name="revisionPointId"/>
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="session"></param>
        /// <param name="revisionPointId"></param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public static ElementGroupCriterionRevision GetRevisionByRevisionPointId(this ElementGroupCriterion entity, RiaSession session, System.Int64 revisionPointId)
        {
            // The entity check is done by the ISession overload this forwards to.
            ISession _nhSession = session.GetNHibernateSession(); 
            return GetRevisionByRevisionPointId(entity, _nhSession, revisionPointId);
        }
        
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public static ElementGroupCriterionRevision GetRevisionByRevisionPointId(this ElementGroupCriterion entity, ISession session, System.Int64 revisionPointId)
        {
            // Checks the entity directly and reads Id and Uuid from it without an IElement cast,
            // unlike the UseCaseAttachRship extensions.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            
            // The key is the entity Id plus the exact revision point; the names select the
            // ElementGroupCriterionRevision mapping and its id and revision point columns.
            return RevisionQueryService.GetRevisionByRevisionPointId<ElementGroupCriterionRevision>(session, "ElementGroupCriterionRevision", "ElementGroupCriterionId", "ElementGroupCriterionRevisionPointId", entity.Id, revisionPointId);
        }
        /// <summary>
        /// Gets the revision of the entity with RevisionTime <paramref name="startRevisionTime"/>
        /// OR Revision time <paramref name="endRevisionTime"/>.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="session"></param>
        /// <param name="startRevisionTime"></param>
        /// <param name="endRevisionTime"></param>
        /// <returns></returns>
        public static ReadOnlyCollection<ElementGroupCriterionRevision> GetRevisionsByRevisionTime(this ElementGroupCriterion entity, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
        {
            // Both arguments are checked before the session is unwrapped.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // The entity is identified by its Uuid rather than its Id, as in the
            // UseCaseAttachRship version; the start and end times are passed unchanged.
            return RevisionQueryService.GetRevisionsByRevisionTime<ElementGroupCriterionRevision>(session.GetNHibernateSession(), "ElementGroupCriterionRevision", "ElementGroupCriterionRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }
        /// <summary>
        /// Gets the last revision based on revision point id
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public static ElementGroupCriterionRevision GetLastRevision(this ElementGroupCriterion entity, RiaSession session)
        {
            // No checks here; the ISession overload tests the entity.
            ISession _nhSession = session.GetNHibernateSession();
            
            return entity.GetLastRevision(_nhSession);
        }
        
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public static ElementGroupCriterionRevision GetLastRevision(this ElementGroupCriterion entity, NHibernate.ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            
            // The service picks the latest revision from the entity id and the revision point
            // column.
            return RevisionQueryService.GetLastRevision<ElementGroupCriterionRevision>(session, "ElementGroupCriterionRevision", "ElementGroupCriterionId", "ElementGroupCriterionRevisionPointId", entity.Id);
        }
        /// <summary>
        /// Get all deleted revisions since the start of the timeframe. 
        /// For more information about deleted revisoins read the documentation about the 'GetDeletedElements' method.
        /// In order to get all deleted revisions of an entity you need to iterate over all revisions of the entity. 
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="session"></param>
        /// <param name="systemUuid"></param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public static IEnumerable<ElementGroupCriterionRevision> GetDeletedEntities(this ElementGroupCriterion entity, RiaSession session, System.Guid systemUuid)
        {
            // Only the session is checked; the default start point of 0 is filled in next.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }
        /// <summary>
        /// Get all deleted revisions since the start of the timeframe.
        /// For more information about deleted revisoins read the documentation about the 'GetDeletedEntity' method.
        /// In order to get all deleted revisions of an entity you need to iterate over all revisions of the entity. 
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="session"></param>
        /// <param name="systemUuid"></param>
        /// <returns></returns>
        public static IEnumerable<ElementGroupCriterionRevision> GetDeletedEntities(this ElementGroupCriterion entity, NHibernate.ISession session, System.Guid systemUuid)
        {
            // Defaults the start point to 0 and calls the ISession overload directly.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }
        /// <summary>
        /// Get all deleted revisions for a certain time frame.
        /// 
        /// For more information about deleted revisoins read the documentation about the 'GetDeletedEntities' method.
        /// In order to get all deleted revisions of an entity you need to iterate over all revisions of the entity. 
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public static IEnumerable<ElementGroupCriterionRevision> GetDeletedEntities(this ElementGroupCriterion entity, RiaSession session, System.Int64 startRevisionPointId, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Unwraps the session and forwards the start point and systemUuid unchanged.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }
        /// <summary>
        /// Get all deleted revisions for a certain time frame.
        /// 
        /// For more information about deleted revisoins read the documentation about the 'GetDeletedEntity' method.
        /// In order to get all deleted revisions of an entity you need to iterate over all revisions of the entity. 
        /// </summary>
        public static IEnumerable<ElementGroupCriterionRevision> GetDeletedEntities(this ElementGroupCriterion entity, ISession session, System.Int64 startRevisionPointId, System.Guid systemUuid)
        {
            // As for UseCaseAttachRship, the entity is not part of the query. The result covers
            // deleted ElementGroupCriterion revisions from the start point on for systemUuid, by
            // the service's rules.
            return RevisionQueryService.GetDeletedEntities<ElementGroupCriterionRevision>(session, "ElementGroupCriterionRevision", "ElementGroupCriterionRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
    
    /// <summary>
    /// Snapshot of one stored KeyPerformanceIndicator revision, built like
    /// ElementGroupCriterionRevision. It has getter-only schedule and cost measures and one
    /// activity relationship, resolved on demand through the session captured in OnLoad. Equality
    /// uses the Id, and the write hooks are gated by the RiaSession mode.
    /// </summary>
    [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.KeyPerformanceIndicator))]
    public class KeyPerformanceIndicatorRevision : IRevision, NHibernate.Classic.ILifecycle
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public KeyPerformanceIndicatorRevision()
        {
        }

        /// <summary>
        /// Revision row key; it is the only value Equals and GetHashCode use.
        /// </summary>
        public virtual System.Int64 Id
        {
            get
            {
                return this._id;
            }
        }
        private System.Int64 _id;
        
        /// <summary>
        /// Key of the KPI entity this revision records; OriginalId returns the same value.
        /// </summary>
        public virtual System.Int64 KeyPerformanceIndicatorId
        {
            get
            {
                return this._keyPerformanceIndicatorId;
            }
        }
        private System.Int64 _keyPerformanceIndicatorId;
        
        public virtual System.Int64 Version
        {
            get
            {
                return this._version;
            }
        }
        private System.Int64 _version;
        
        public virtual System.Int64 EntityVersion
        {
            get
            {
                return this._entityVersion;
            }
        }
        private System.Int64 _entityVersion;
        
        public virtual EntityRevisionKind RevisionKind
        {
            get
            {
                return this._revisionKind;
            }
        }
        private EntityRevisionKind _revisionKind;
        
        /// <summary>
        /// As-of point for Activity. OnLoad sets it to this revision's own point; setting another
        /// point makes Activity return the activity as it stood there.
        /// </summary>
        public virtual System.Int64 ContextRevisionPointId
        {
            get;
            set;
        }
        
        public virtual System.Int64 OriginalId
        {
            get
            {
                return KeyPerformanceIndicatorId;
            }
        }
        
        /// <summary>
        /// Settable in memory; persisting the change depends on OnUpdate allowing it.
        /// </summary>
        public virtual System.Boolean DeletedRevisionStub
        {
            get
            {
                return this._deletedRevisionStub;
            }
            set
            {
                this._deletedRevisionStub = value;
            }
        }
        private System.Boolean _deletedRevisionStub;
        
        public virtual System.Boolean Stub
        {
            get
            {
                return this._stub;
            }
        }
        private System.Boolean _stub;
        
        public virtual System.Int64 KeyPerformanceIndicatorRevisionPointId
        {
            get
            {
                return this._keyPerformanceIndicatorRevisionPointId;
            }
        }
        private System.Int64 _keyPerformanceIndicatorRevisionPointId;

        public virtual System.Guid Uuid
        {
            get
            {
                return this._uuid;
            }
        }
        private System.Guid _uuid;

        /// <summary>
        /// Computed alias for KeyPerformanceIndicatorRevisionPointId.
        /// </summary>
        public virtual System.Int64 RevisionPointId
        {
            get
            {
                return KeyPerformanceIndicatorRevisionPointId;
            }
        }
        
        public virtual System.Guid Cuid
        {
            get
            {
                return this._cuid;
            }
        }
        private System.Guid _cuid;
        
        public virtual System.Guid Ouid
        {
            get
            {
                return this._ouid;
            }
        }
        private System.Guid _ouid;
        
        /// <summary>
        /// These measures are stored values read from the revision; none is computed from another
        /// here, so a change to one does not update the others.
        /// </summary>
        public virtual System.Double PlannedValue
        {
            get
            {
                return this._plannedValue;
            }
        }
        private System.Double _plannedValue;
        
        public virtual System.Double EarnedValue
        {
            get
            {
                return this._earnedValue;
            }
        }
        private System.Double _earnedValue;
        
        public virtual System.Double StoriesCompletedWorkload
        {
            get
            {
                return this._storiesCompletedWorkload;
            }
        }
        private System.Double _storiesCompletedWorkload;
        
        public virtual System.Double ScheduledPerformanceIndex
        {
            get
            {
                return this._scheduledPerformanceIndex;
            }
        }
        private System.Double _scheduledPerformanceIndex;
        
        public virtual System.DateTime Date
        {
            get
            {
                return this._date;
            }
        }
        private System.DateTime _date;
        
        public virtual System.Double EstimatedCompletion
        {
            get
            {
                return this._estimatedCompletion;
            }
        }
        private System.Double _estimatedCompletion;
        
        public virtual System.Double EstimateAtComplete
        {
            get
            {
                return this._estimateAtComplete;
            }
        }
        private System.Double _estimateAtComplete;
        
        public virtual System.Double WorkloadPerformanceIndex
        {
            get
            {
                return this._workloadPerformanceIndex;
            }
        }
        private System.Double _workloadPerformanceIndex;
        
        public virtual System.Double ActualWorkload
        {
            get
            {
                return this._actualWorkload;
            }
        }
        private System.Double _actualWorkload;
        
        public virtual System.Double StoriesPlannedWorkload
        {
            get
            {
                return this._storiesPlannedWorkload;
            }
        }
        private System.Double _storiesPlannedWorkload;
        
        /// <summary>
        /// Each read asks RevisionQueryService for the activity revision as of
        /// ContextRevisionPointId. When no activity was recorded, _activity is null, that null goes
        /// to the service, and the service decides the result.
        /// </summary>
        public virtual ActivityRevision Activity
        {
            get
            {
                return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(this._session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", _activity, this.ContextRevisionPointId );
            }
        }
        /// <summary>
        /// Nullable, unlike the relationship ids in ElementGroupCriterionRevision, so a revision
        /// may record no activity at all.
        /// </summary>
        protected System.Nullable<System.Int64> _activity;

        /// <summary>
        /// Reads the activity at a revision point the caller gives, without changing
        /// ContextRevisionPointId.
        /// </summary>
        public virtual ActivityRevision GetActivity(System.Int64 contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(this._session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", _activity, contextRevisionPointId );
        }
        
        /// <summary>
        /// Assigned only in OnLoad; it stays null on instances not loaded through NHibernate.
        /// </summary>
        protected ISession _session;

        /// <summary>
        /// Compares only the revision row Id. Subclass instances match through the 'as' cast, and
        /// two instances without an Id both hold 0 and compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as KeyPerformanceIndicatorRevision;
            if (other == null)
            {
                return false;
            }
            return this.Id == other.Id;
        }

        /// <summary>
        /// Both null gives true, exactly one null gives false, otherwise the result comes from
        /// Equals; the object casts keep the operator from calling itself.
        /// </summary>
        public static bool operator ==(KeyPerformanceIndicatorRevision item1, KeyPerformanceIndicatorRevision item2)
        {
            if (((object)item1) != null)
            {
                return item1.Equals(item2);
            }
            return ((object)item2) == null;
        }

        public static bool operator !=(KeyPerformanceIndicatorRevision item1, KeyPerformanceIndicatorRevision item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Hashes the type name, a '|' and the Id, e.g. Id 7 gives text ending in '|7'; this is
        /// consistent with Equals because both use only Id.
        /// </summary>
        public override int GetHashCode()
        {
            return (typeof(KeyPerformanceIndicatorRevision).ToString() + "|" + this.Id.ToString()).GetHashCode();
        }

        #region ILifeCycle

        /// <summary>
        /// Keeps the loading session and resets the context point to this revision's own point,
        /// overwriting any value set before loading.
        /// </summary>
        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            if (!ReferenceEquals(this._session, s))
            {
                this._session = s;
            }
            this.ContextRevisionPointId = this._keyPerformanceIndicatorRevisionPointId;
        }

        /// <summary>
        /// An insert is allowed only through a RiaSession whose Mode contains AllowRevisionAdd;
        /// otherwise it is vetoed.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            RiaSession session;
            if (s.TryGetRiaSession(out session))
            {
                if ((session.Mode & RiaSessionMode.AllowRevisionAdd) == RiaSessionMode.AllowRevisionAdd)
                {
                    return NHibernate.Classic.LifecycleVeto.NoVeto;
                }
            }
            return NHibernate.Classic.LifecycleVeto.Veto;
        }

        /// <summary>
        /// An update is allowed only when the RiaSession mode contains AllowRevisionUpdate.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            RiaSession session;
            if (s.TryGetRiaSession(out session))
            {
                if ((session.Mode & RiaSessionMode.AllowRevisionUpdate) == RiaSessionMode.AllowRevisionUpdate)
                {
                    return NHibernate.Classic.LifecycleVeto.NoVeto;
                }
            }
            return NHibernate.Classic.LifecycleVeto.Veto;
        }

        /// <summary>
        /// A delete is allowed only when the RiaSession mode contains AllowRevisionDelete.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
        {
            RiaSession session;
            if (s.TryGetRiaSession(out session))
            {
                if ((session.Mode & RiaSessionMode.AllowRevisionDelete) == RiaSessionMode.AllowRevisionDelete)
                {
                    return NHibernate.Classic.LifecycleVeto.NoVeto;
                }
            }
            return NHibernate.Classic.LifecycleVeto.Veto;
        }
        #endregion
        
        
        /// <summary>
        /// Cost counterparts of the measures above, also plain stored values with no calculation.
        /// </summary>
        public virtual System.Double PlannedValueCosts
        {
            get
            {
                return this._plannedValueCosts;
            }
        }
        private System.Double _plannedValueCosts;
        
        public virtual System.Double EarnedValueCosts
        {
            get
            {
                return this._earnedValueCosts;
            }
        }
        private System.Double _earnedValueCosts;
        
        public virtual System.Double ScheduledPerformanceIndexCosts
        {
            get
            {
                return this._scheduledPerformanceIndexCosts;
            }
        }
        private System.Double _scheduledPerformanceIndexCosts;
        
        public virtual System.Double EstimatedCompletionCosts
        {
            get
            {
                return this._estimatedCompletionCosts;
            }
        }
        private System.Double _estimatedCompletionCosts;
        
        public virtual System.Double EstimateAtCompleteCosts
        {
            get
            {
                return this._estimateAtCompleteCosts;
            }
        }
        private System.Double _estimateAtCompleteCosts;
        
        public virtual System.Double ActualCosts
        {
            get
            {
                return this._actualCosts;
            }
        }
        private System.Double _actualCosts;
        
        public virtual System.Double CostsPerformanceIndex
        {
            get
            {
                return this._costsPerformanceIndex;
            }
        }
        private System.Double _costsPerformanceIndex;


        #region Extra methods

        /// <summary>
        /// Returns the stored nullable id as is, so callers must handle null when no activity was
        /// recorded.
        /// </summary>
        public virtual System.Nullable<System.Int64> GetActivityId()
        {
            return this._activity;
        }

        /// <summary>
        /// Cache-aware Activity lookup at ContextRevisionPointId; the cache is passed on to the
        /// service unchanged.
        /// </summary>
        public virtual ActivityRevision GetActivity(Contracts.IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(this._session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", _activity, this.ContextRevisionPointId, entityRevisionCache );
        }

        #endregion
    }
}
