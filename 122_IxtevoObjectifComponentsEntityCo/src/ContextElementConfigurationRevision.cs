/*
 * Models one stored revision of a context element configuration and provides helpers that fetch
 * revisions of it and of two related stereotype link types. When NHibernate loads a revision, the
 * OnLoad hook keeps the session and sets ContextRevisionPointId to the revision's own point. Every
 * relationship member then hands that session, an id and a revision point to
 * Services.RevisionQueryService, together with the type, key and revision point names used to find
 * the rows. Writes pass through the other lifecycle hooks, which veto save, update and delete
 * unless the RiaSession behind the NHibernate session carries the matching Allow flag. The three
 * static extension classes add lookup methods to the live entities. They turn a RiaSession into
 * its NHibernate session, then call the same query service by revision point, by time range, for
 * the latest revision or for deleted entries.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using System.Collections;
    using System.Collections.ObjectModel;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;
    using NHibernate.Classic;

    /// <summary>
    /// Ties this revision type to the live ContextElementConfiguration entity whose history it
    /// records. The stored values sit in private fields that no member of the class writes.
    /// Relationship members need the session that OnLoad stores, so an instance built with the
    /// public constructor has a null session to pass along.
    /// </summary>
    [RevisionedEntityType(typeof(Entities.ContextElementConfiguration))]

    public class ContextElementConfigurationRevision : ILifecycle, IRevision
    {

        /// <summary>
        /// Primary key of this revision row; Equals, the == operator and GetHashCode depend on this
        /// value alone.
        /// </summary>
        private long _id;
        public virtual long Id { get { return _id; } }

        /// <summary>
        /// Id of the live configuration this revision belongs to; it is the owner id given to both
        /// child collection queries below and the value OriginalId returns.
        /// </summary>
        private long _contextElementConfigurationId;
        public virtual long ContextElementConfigurationId { get { return _contextElementConfigurationId; } }

        /// <summary>
        /// Leaves every field at its default, so Id is 0, both nullable ids are null and the
        /// session is null until the object comes back through OnLoad.
        /// </summary>
        public ContextElementConfigurationRevision()
        {
        }

        private long _version;
        public virtual long Version { get { return _version; } }

        private long _entityVersion;
        public virtual long EntityVersion { get { return _entityVersion; } }

        /// <summary>
        /// Only read by this class; nothing here assigns it.
        /// </summary>
        private EntityRevisionKind _revisionKind;
        public virtual EntityRevisionKind RevisionKind { get { return _revisionKind; } }


        #region Extra properties

        /// <summary>
        /// Revision point that the parameterless relationship properties and the cache-taking
        /// getters resolve against. OnLoad sets it to this revision's own point, but the public
        /// setter lets a caller move it. For example, after setting it to 500, Project,
        /// Organization and both collections are queried as of point 500, while GetProject(long)
        /// still uses whatever point it is handed.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }

        #endregion Extra properties

        /// <summary>
        /// Exposes ContextElementConfigurationId under a type-neutral name, so code handling
        /// revisions of several entity types can read the owner id in the same way.
        /// </summary>
        public virtual long OriginalId
        {
            get { return ContextElementConfigurationId; }
        }

        /// <summary>
        /// Backing flag for DeletedRevisionStub; it is the only stored value in the class with a
        /// public setter, so callers can change it after load.
        /// </summary>
        private bool _deletedRevisionStub;

        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }

        /// <summary>
        /// This revision's own point; OnLoad copies it into ContextRevisionPointId, and
        /// RevisionPointId returns it unchanged.
        /// </summary>
        private long _contextElementConfigurationRevisionPointId;

        public virtual long ContextElementConfigurationRevisionPointId
        {
            get { return _contextElementConfigurationRevisionPointId; }
        }

        private bool _stub;
        public virtual bool Stub
        {
            get { return _stub; }
        }

        private Guid _uuid;
        public virtual Guid Uuid
        {
            get { return _uuid; }
        }

        /// <summary>
        /// Same value as ContextElementConfigurationRevisionPointId under a type-neutral name;
        /// unlike ContextRevisionPointId it has no setter and cannot drift after load.
        /// </summary>
        public virtual long RevisionPointId
        {
            get { return ContextElementConfigurationRevisionPointId; }
        }

        private Guid _ouid;
        public virtual Guid Ouid
        {
            get { return _ouid; }
        }

        private Guid _cuid;
        public virtual Guid Cuid
        {
            get { return _cuid; }
        }

        /// <summary>
        /// Links to available hierarchical queries owned by this configuration, resolved as of
        /// ContextRevisionPointId. Each get calls the query service again instead of keeping a
        /// result in this object. The strings tell the service which revision type, key column and
        /// revision point column to use. The owner type string is the entity name, not the revision
        /// name, and the owner id is _contextElementConfigurationId.
        /// </summary>
        public virtual ReadOnlyCollection<AvailableHierarchicalQueryForStereotypeRevision> AvailableHierarchicalQueriesForStereotypes
        {
            get
            {
                return Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AvailableHierarchicalQueryForStereotypeRevision>(
                    _session,
                    /*revisionType*/ "AvailableHierarchicalQueryForStereotypeRevision", 
                    /*revisionEntityId*/ "AvailableHierarchicalQueryForStereotypeRevision",
                    /*revisionReferationName*/ "AvailableHierarchicalQueryForStereotypeId",
                    /*ownerEntityRevisionType*/ "ContextElementConfiguration", 
                    /*ownerEntityRevisionPointId*/ "AvailableHierarchicalQueryForStereotypeRevisionPointId",
                    /*ownerEntityId*/ _contextElementConfigurationId,
                    ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Same lookup as the property, but at a revision point the caller chooses. It leaves
        /// ContextRevisionPointId untouched, so other members keep resolving at the loaded point.
        /// </summary>
        public virtual ReadOnlyCollection<AvailableHierarchicalQueryForStereotypeRevision>  GetAvailableHierarchicalQueriesForStereotypes(long contextRevisionPointId)
        {
            return Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AvailableHierarchicalQueryForStereotypeRevision>(
                _session,
                /*revisionType*/ "AvailableHierarchicalQueryForStereotypeRevision", 
                /*revisionEntityId*/ "AvailableHierarchicalQueryForStereotypeRevision",
                /*revisionReferationName*/ "AvailableHierarchicalQueryForStereotypeId",
                /*ownerEntityRevisionType*/ "ContextElementConfiguration", 
                /*ownerEntityRevisionPointId*/ "AvailableHierarchicalQueryForStereotypeRevisionPointId",
                /*ownerEntityId*/ _contextElementConfigurationId,
                contextRevisionPointId);
        }
        /// <summary>
        /// Same lookup at ContextRevisionPointId, also handing the query service the caller's
        /// entity revision cache, passed on exactly as given.
        /// </summary>
        public virtual ReadOnlyCollection<AvailableHierarchicalQueryForStereotypeRevision> GetAvailableHierarchicalQueriesForStereotypes(Contracts.IEntityRevisionCache entityRevisionCache)
        {
            return Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AvailableHierarchicalQueryForStereotypeRevision>(
                _session,
                /*revisionType*/ "AvailableHierarchicalQueryForStereotypeRevision", 
                /*revisionEntityId*/ "AvailableHierarchicalQueryForStereotypeRevision",
                /*revisionReferationName*/ "AvailableHierarchicalQueryForStereotypeId",
                /*ownerEntityRevisionType*/ "ContextElementConfiguration", 
                /*ownerEntityRevisionPointId*/ "AvailableHierarchicalQueryForStereotypeRevisionPointId",
                /*ownerEntityId*/ _contextElementConfigurationId,
                ContextRevisionPointId,
                entityRevisionCache);
        }

        /// <summary>
        /// Document template counterpart of AvailableHierarchicalQueriesForStereotypes. It takes
        /// the same arguments apart from the template type, key and revision point names, and it is
        /// resolved at ContextRevisionPointId on every get.
        /// </summary>
        public virtual ReadOnlyCollection<AvailableDocumentTemplateForStereotypeRevision> AvailableDocumentTemplatesForStereotypes
        {
            get
            {
                return Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AvailableDocumentTemplateForStereotypeRevision>(
                    _session,
                    /*revisionType*/ "AvailableDocumentTemplateForStereotypeRevision", 
                    /*revisionEntityId*/ "AvailableDocumentTemplateForStereotypeRevision",
                    /*revisionReferationName*/ "AvailableDocumentTemplateForStereotypeId",
                    /*ownerEntityRevisionType*/ "ContextElementConfiguration", 
                    /*ownerEntityRevisionPointId*/ "AvailableDocumentTemplateForStereotypeRevisionPointId",
                    /*ownerEntityId*/ _contextElementConfigurationId,
                    ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Resolves the template links at an explicit revision point instead of
        /// ContextRevisionPointId; the stored context point is not changed.
        /// </summary>
        public virtual ReadOnlyCollection<AvailableDocumentTemplateForStereotypeRevision>  GetAvailableDocumentTemplatesForStereotypes(long contextRevisionPointId)
        {
            return Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AvailableDocumentTemplateForStereotypeRevision>(
                _session,
                /*revisionType*/ "AvailableDocumentTemplateForStereotypeRevision", 
                /*revisionEntityId*/ "AvailableDocumentTemplateForStereotypeRevision",
                /*revisionReferationName*/ "AvailableDocumentTemplateForStereotypeId",
                /*ownerEntityRevisionType*/ "ContextElementConfiguration", 
                /*ownerEntityRevisionPointId*/ "AvailableDocumentTemplateForStereotypeRevisionPointId",
                /*ownerEntityId*/ _contextElementConfigurationId,
                contextRevisionPointId);
        }
        /// <summary>
        /// Resolves the template links at ContextRevisionPointId and passes the supplied revision
        /// cache through to the query service.
        /// </summary>
        public virtual ReadOnlyCollection<AvailableDocumentTemplateForStereotypeRevision> GetAvailableDocumentTemplatesForStereotypes(Contracts.IEntityRevisionCache entityRevisionCache)
        {
            return Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AvailableDocumentTemplateForStereotypeRevision>(
                _session,
                /*revisionType*/ "AvailableDocumentTemplateForStereotypeRevision", 
                /*revisionEntityId*/ "AvailableDocumentTemplateForStereotypeRevision",
                /*revisionReferationName*/ "AvailableDocumentTemplateForStereotypeId",
                /*ownerEntityRevisionType*/ "ContextElementConfiguration", 
                /*ownerEntityRevisionPointId*/ "AvailableDocumentTemplateForStereotypeRevisionPointId",
                /*ownerEntityId*/ _contextElementConfigurationId,
                ContextRevisionPointId,
                entityRevisionCache);
        }


        /// <summary>
        /// Id of the related project as stored on this revision, or null when there is none. It is
        /// protected, so subclasses can reach it, and it is only read in this class.
        /// </summary>
        protected Nullable<long> _project;
        /// <summary>
        /// Looks up the revision of the referenced project as of ContextRevisionPointId. Unlike the
        /// collections, the lookup key is the stored project id rather than this configuration's
        /// id, and the revision type string is the shared element interface name.
        /// </summary>
        public virtual ProjectRevision Project
        {
            get
            {
                return Services.RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(
                    _session, 
                    /*revisionType*/ "IElementRevision", 
                    /*revisionEntityId*/ "ProjectRevision",
                    /*revisionReferationName*/ "ProjectId", 
                    /*revisionPointId_Key*/ "ProjectRevisionPointId",
                    /*revisionEntityID*/ _project, 
                    ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Project revision at a revision point the caller supplies, using the same stored project
        /// id.
        /// </summary>
        public virtual ProjectRevision GetProject(long contextRevisionPointId)
        {
            return Services.RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(
                _session, 
                /*revisionType*/ "IElementRevision", 
                /*revisionEntityId*/ "ProjectRevision",
                /*revisionReferationName*/ "ProjectId", 
                /*revisionPointId_Key*/ "ProjectRevisionPointId",
                /*revisionEntityID*/ _project, 
                contextRevisionPointId);
        }
        /// <summary>
        /// Project revision at ContextRevisionPointId, with the supplied revision cache handed to
        /// the query service.
        /// </summary>
        public virtual ProjectRevision GetProject(Contracts.IEntityRevisionCache entityRevisionCache)
        {
            return Services.RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(
                _session, 
                /*revisionType*/ "IElementRevision", 
                /*revisionEntityId*/ "ProjectRevision",
                /*revisionReferationName*/ "ProjectId", 
                /*revisionPointId_Key*/ "ProjectRevisionPointId",
                /*revisionEntityID*/ _project, 
                ContextRevisionPointId,
                entityRevisionCache);
        }
        /// <summary>
        /// Returns the stored id without any query, so it works even when no session has been set;
        /// null means this revision names no project.
        /// </summary>
        public virtual Nullable<long> GetProjectId()
        {
            return _project;
        }


        /// <summary>
        /// Organization id stored on this revision; nullable like _project and only read here.
        /// </summary>
        protected Nullable<long> _organization;
        /// <summary>
        /// Organization counterpart of Project: the same argument pattern with the organization
        /// names, keyed by _organization and resolved at ContextRevisionPointId.
        /// </summary>
        public virtual OrganizationRevision Organization
        {
            get
            {
                return Services.RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(
                    _session, 
                    /*revisionType*/ "IElementRevision", 
                    /*revisionEntityId*/ "OrganizationRevision",
                    /*revisionReferationName*/ "OrganizationId", 
                    /*revisionPointId_Key*/ "OrganizationRevisionPointId",
                    /*revisionEntityID*/ _organization, 
                    ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Organization revision at an explicit revision point, leaving ContextRevisionPointId as
        /// it is.
        /// </summary>
        public virtual OrganizationRevision GetOrganization(long contextRevisionPointId)
        {
            return Services.RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(
                _session, 
                /*revisionType*/ "IElementRevision", 
                /*revisionEntityId*/ "OrganizationRevision",
                /*revisionReferationName*/ "OrganizationId", 
                /*revisionPointId_Key*/ "OrganizationRevisionPointId",
                /*revisionEntityID*/ _organization, 
                contextRevisionPointId);
        }
        /// <summary>
        /// Organization revision at ContextRevisionPointId, passing the caller's revision cache
        /// through.
        /// </summary>
        public virtual OrganizationRevision GetOrganization(Contracts.IEntityRevisionCache entityRevisionCache)
        {
            return Services.RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(
                _session, 
                /*revisionType*/ "IElementRevision", 
                /*revisionEntityId*/ "OrganizationRevision",
                /*revisionReferationName*/ "OrganizationId", 
                /*revisionPointId_Key*/ "OrganizationRevisionPointId",
                /*revisionEntityID*/ _organization, 
                ContextRevisionPointId,
                entityRevisionCache);
        }
        /// <summary>
        /// Raw organization id with no query and no session needed; null when none is stored.
        /// </summary>
        public virtual Nullable<long> GetOrganizationId()
        {
            return _organization;
        }



        #region Standard

        /// <summary>
        /// Session this revision was loaded through. OnLoad stores it, and every relationship
        /// member passes it on; it is null for an instance that was never loaded.
        /// </summary>
        protected ISession _session;

        /// <summary>
        /// Two revisions are equal when their Ids match, whatever their other fields hold. Because
        /// of the as cast, a subclass instance equals a base instance with the same Id, and two
        /// never-saved instances, both with Id 0, are equal. Null or any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            ContextElementConfigurationRevision item = obj as ContextElementConfigurationRevision;
            // The object cast keeps this null test off the overloaded == operator, which would
            // call back into Equals.
            if ((object)item == null)
            {
                return false;
            }
            return Id == item.Id;
        }
        /// <summary>
        /// Null-tolerant equality: two nulls are equal, exactly one null gives false, and otherwise
        /// Equals decides by Id.
        /// </summary>
        public static bool operator ==(ContextElementConfigurationRevision item1, ContextElementConfigurationRevision item2)
        {
            // Casting to object compares references directly; without it this test would reenter
            // the operator and recurse without end.
            if ((object)item1 != null)
                return item1.Equals(item2);
            else
                return ((object)item2 == null);
        }
        /// <summary>
        /// Defined as the negation of ==, so the two operators always agree.
        /// </summary>
        public static bool operator !=(ContextElementConfigurationRevision item1, ContextElementConfigurationRevision item2)
        {
            return !(item1 == item2);
        }
        /// <summary>
        /// Hashes the full type name, a bar and the Id. For example, Id 42 yields text ending in
        /// ContextElementConfigurationRevision|42. It depends only on Id, so it stays consistent
        /// with Equals, and the type prefix gives revisions of other types with the same Id a
        /// different string.
        /// </summary>
        public override int GetHashCode()
        {
            return("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ContextElementConfigurationRevision|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// NHibernate calls this after the row is loaded. It stores the session for the later
        /// relationship queries and resets the context point to this revision's own point, so a
        /// freshly loaded revision shows its relations as they stood at that revision.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Reassigns only when a different session loads the object; a reload through the same
            // session leaves the reference alone.
            if(!ReferenceEquals(_session, s))
            {
                _session = s;
            }

            // Any value a caller had put in ContextRevisionPointId before this load is overwritten
            // here.
            ContextRevisionPointId = _contextElementConfigurationRevisionPointId;

            return;
        }

        /// <summary>
        /// Allows an insert only when the session yields a RiaSession whose Mode includes
        /// AllowRevisionAdd. A session with no RiaSession, or a mode lacking the flag, returns
        /// Veto, and NHibernate then does not save the object.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession))
            {
                // Masking with the flag and comparing the result to the flag checks that every bit
                // of it is set. For example, a Mode of AllowRevisionAdd | AllowRevisionUpdate
                // passes here and in OnUpdate but is vetoed in OnDelete.
                if ((riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == RiaSessionMode.AllowRevisionAdd)
                {
                    return LifecycleVeto.NoVeto;
                }
            }
            return LifecycleVeto.Veto;
        }
        /// <summary>
        /// Same rule as OnSave, keyed on AllowRevisionUpdate; a missing RiaSession also vetoes.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession))
            {
                if ((riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == RiaSessionMode.AllowRevisionUpdate)
                {
                    return LifecycleVeto.NoVeto;
                }
            }
            return LifecycleVeto.Veto;
        }
        /// <summary>
        /// Same rule keyed on AllowRevisionDelete, so a revision row can be removed only through a
        /// session whose mode grants that flag.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession))
            {
                if ((riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == RiaSessionMode.AllowRevisionDelete)
                {
                    return LifecycleVeto.NoVeto;
                }
            }
            return LifecycleVeto.Veto;
        }
        #endregion Standard
    }

    /// <summary>
    /// Revision lookups added to the live AvailableHierarchicalQueryForStereotype entity. Each
    /// RiaSession overload converts to the NHibernate session and forwards. The ISession overloads
    /// check the entity and call the query service with this type's fixed revision, key and
    /// revision point names.
    /// </summary>
    public static class AvailableHierarchicalQueryForStereotypeRevisionExtension
    {
        /// <summary>
        /// Converts the RiaSession and forwards; the null entity check happens in the ISession
        /// overload.
        /// </summary>
        public static AvailableHierarchicalQueryForStereotypeRevision GetRevisionByRevisionPointId(this Entities.AvailableHierarchicalQueryForStereotype entity, RiaSession session, long revisionPointId)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
        }
        /// <summary>
        /// Fetches the revision of this entity, found by its Id, at the given revision point. A
        /// null entity throws ArgumentException naming the entity parameter before any query runs.
        /// </summary>
        public static AvailableHierarchicalQueryForStereotypeRevision GetRevisionByRevisionPointId(this Entities.AvailableHierarchicalQueryForStereotype entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            return Services.RevisionQueryService.GetRevisionByRevisionPointId<AvailableHierarchicalQueryForStereotypeRevision>(
                session,
                /*revisionType*/ "AvailableHierarchicalQueryForStereotypeRevision",
                /*revisionEntityId*/ "AvailableHierarchicalQueryForStereotypeId",
                /*revisionPointId_Key*/ "AvailableHierarchicalQueryForStereotypeRevisionPointId",
                /*entityID*/ entity.Id,
                /*revisionPointId*/ revisionPointId);
        }

        /// <summary>
        /// Revisions within a time window. Unlike the Id-based lookups, it identifies the entity by
        /// its Uuid, and it checks both the entity and the session before converting the session.
        /// </summary>
        public static ReadOnlyCollection<AvailableHierarchicalQueryForStereotypeRevision> GetRevisionsByRevisionTime(this Entities.AvailableHierarchicalQueryForStereotype entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return Services.RevisionQueryService.GetRevisionsByRevisionTime<AvailableHierarchicalQueryForStereotypeRevision>(
                session.GetNHibernateSession(),
                /*revisionType*/ "AvailableHierarchicalQueryForStereotypeRevision",
                /*revisionPointId_Key*/ "AvailableHierarchicalQueryForStereotypeRevisionPointId",
                /*entityUID*/ entity.Uuid,
                /*revisionStartTime*/ startRevisionTime,
                /*revisionEndTime*/ endRevisionTime);
        }

        /// <summary>
        /// Converts the RiaSession and forwards to the ISession overload, which does the entity
        /// check.
        /// </summary>
        public static AvailableHierarchicalQueryForStereotypeRevision GetLastRevision(this Entities.AvailableHierarchicalQueryForStereotype entity, RiaSession session)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nHibernateSession);
        }
        /// <summary>
        /// Latest revision of the entity, found by its Id; a null entity throws ArgumentException.
        /// </summary>
        public static AvailableHierarchicalQueryForStereotypeRevision GetLastRevision(this Entities.AvailableHierarchicalQueryForStereotype entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            return Services.RevisionQueryService.GetLastRevision<AvailableHierarchicalQueryForStereotypeRevision>(
                session,
                /*revisionType*/ "AvailableHierarchicalQueryForStereotypeRevision",
                /*revisionEntityId*/ "AvailableHierarchicalQueryForStereotypeId",
                /*revisionPointId_Key*/ "AvailableHierarchicalQueryForStereotypeRevisionPointId",
                /*entityID*/ entity.Id);
        }

        /// <summary>
        /// Shorthand that starts at revision point 0. The literal 0 converts to long, so the call
        /// goes to the RiaSession overload that takes a start point, which repeats the session
        /// check and converts.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<AvailableHierarchicalQueryForStereotypeRevision> GetDeletedEntities(this Entities.AvailableHierarchicalQueryForStereotype entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }
        /// <summary>
        /// ISession shorthand with a start point of 0, forwarding to the four-argument ISession
        /// overload.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<AvailableHierarchicalQueryForStereotypeRevision> GetDeletedEntities(this Entities.AvailableHierarchicalQueryForStereotype entity, ISession session, Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }
        /// <summary>
        /// Checks the RiaSession, converts it to its NHibernate session and forwards the start
        /// point and system uuid unchanged.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<AvailableHierarchicalQueryForStereotypeRevision> GetDeletedEntities(this Entities.AvailableHierarchicalQueryForStereotype entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }
        /// <summary>
        /// Passes the start revision point and systemUuid to the query service together with this
        /// type's revision and revision point names.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<AvailableHierarchicalQueryForStereotypeRevision> GetDeletedEntities(this Entities.AvailableHierarchicalQueryForStereotype entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return Services.RevisionQueryService.GetDeletedEntities<AvailableHierarchicalQueryForStereotypeRevision>(
                session,
                /*revisionType*/ "AvailableHierarchicalQueryForStereotypeRevision",
                /*revisionPointId_Key*/ "AvailableHierarchicalQueryForStereotypeRevisionPointId",
                /*startRevisionPointId*/ startRevisionPointId,
                /*systemUuid*/ systemUuid);
        }
    }

    /// <summary>
    /// The same set of lookups for AvailableDocumentTemplateForStereotype, differing only in the
    /// revision type returned and the names given to the query service.
    /// </summary>
    public static class AvailableDocumentTemplateForStereotypeRevisionExtension
    {
        /// <summary>
        /// Converts the RiaSession and forwards; the entity check happens in the ISession overload.
        /// </summary>
        public static AvailableDocumentTemplateForStereotypeRevision GetRevisionByRevisionPointId(this Entities.AvailableDocumentTemplateForStereotype entity, RiaSession session, long revisionPointId)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
        }
        /// <summary>
        /// Template revision at a revision point, found by entity Id; a null entity throws
        /// ArgumentException.
        /// </summary>
        public static AvailableDocumentTemplateForStereotypeRevision GetRevisionByRevisionPointId(this Entities.AvailableDocumentTemplateForStereotype entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            return Services.RevisionQueryService.GetRevisionByRevisionPointId<AvailableDocumentTemplateForStereotypeRevision>(
                session,
                /*revisionType*/ "AvailableDocumentTemplateForStereotypeRevision",
                /*revisionEntityId*/ "AvailableDocumentTemplateForStereotypeId",
                /*revisionPointId_Key*/ "AvailableDocumentTemplateForStereotypeRevisionPointId",
                /*entityID*/ entity.Id,
                /*revisionPointId*/ revisionPointId);
        }

        /// <summary>
        /// Template revisions in a time window, keyed by the entity's Uuid; a null entity or
        /// session throws before any query.
        /// </summary>
        public static ReadOnlyCollection<AvailableDocumentTemplateForStereotypeRevision> GetRevisionsByRevisionTime(this Entities.AvailableDocumentTemplateForStereotype entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return Services.RevisionQueryService.GetRevisionsByRevisionTime<AvailableDocumentTemplateForStereotypeRevision>(
                session.GetNHibernateSession(),
                /*revisionType*/ "AvailableDocumentTemplateForStereotypeRevision",
                /*revisionPointId_Key*/ "AvailableDocumentTemplateForStereotypeRevisionPointId",
                /*entityUID*/ entity.Uuid,
                /*revisionStartTime*/ startRevisionTime,
                /*revisionEndTime*/ endRevisionTime);
        }

        /// <summary>
        /// Converts the RiaSession and forwards to the ISession form.
        /// </summary>
        public static AvailableDocumentTemplateForStereotypeRevision GetLastRevision(this Entities.AvailableDocumentTemplateForStereotype entity, RiaSession session)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nHibernateSession);
        }
        /// <summary>
        /// Latest template revision by entity Id; a null entity throws.
        /// </summary>
        public static AvailableDocumentTemplateForStereotypeRevision GetLastRevision(this Entities.AvailableDocumentTemplateForStereotype entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            return Services.RevisionQueryService.GetLastRevision<AvailableDocumentTemplateForStereotypeRevision>(
                session,
                /*revisionType*/ "AvailableDocumentTemplateForStereotypeRevision",
                /*revisionEntityId*/ "AvailableDocumentTemplateForStereotypeId",
                /*revisionPointId_Key*/ "AvailableDocumentTemplateForStereotypeRevisionPointId",
                /*entityID*/ entity.Id);
        }

        /// <summary>
        /// Start point 0 shorthand; it resolves to the RiaSession overload with a long start point,
        /// which checks and converts the session.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<AvailableDocumentTemplateForStereotypeRevision> GetDeletedEntities(this Entities.AvailableDocumentTemplateForStereotype entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }
        /// <summary>
        /// ISession shorthand with a start point of 0.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<AvailableDocumentTemplateForStereotypeRevision> GetDeletedEntities(this Entities.AvailableDocumentTemplateForStereotype entity, ISession session, Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }
        /// <summary>
        /// Checks the RiaSession, then converts and forwards.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<AvailableDocumentTemplateForStereotypeRevision> GetDeletedEntities(this Entities.AvailableDocumentTemplateForStereotype entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }
        /// <summary>
        /// Passes the start point and systemUuid with the template type's revision and revision
        /// point names.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<AvailableDocumentTemplateForStereotypeRevision> GetDeletedEntities(this Entities.AvailableDocumentTemplateForStereotype entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return Services.RevisionQueryService.GetDeletedEntities<AvailableDocumentTemplateForStereotypeRevision>(
                session,
                /*revisionType*/ "AvailableDocumentTemplateForStereotypeRevision",
                /*revisionPointId_Key*/ "AvailableDocumentTemplateForStereotypeRevisionPointId",
                /*startRevisionPointId*/ startRevisionPointId,
                /*systemUuid*/ systemUuid);
        }
    }

    /// <summary>
    /// The same lookups for ContextElementConfiguration itself, returning
    /// ContextElementConfigurationRevision objects whose relationship members then query through
    /// the session they were loaded with.
    /// </summary>
    public static class ContextElementConfigurationRevisionExtension
    {
        /// <summary>
        /// Converts the RiaSession and forwards; the entity check happens in the ISession overload.
        /// </summary>
        public static ContextElementConfigurationRevision GetRevisionByRevisionPointId(this Entities.ContextElementConfiguration entity, RiaSession session, long revisionPointId)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
        }
        /// <summary>
        /// Configuration revision at a revision point, found by entity Id; a null entity throws
        /// ArgumentException.
        /// </summary>
        public static ContextElementConfigurationRevision GetRevisionByRevisionPointId(this Entities.ContextElementConfiguration entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            return Services.RevisionQueryService.GetRevisionByRevisionPointId<ContextElementConfigurationRevision>(
                session,
                /*revisionType*/ "ContextElementConfigurationRevision",
                /*revisionEntityId*/ "ContextElementConfigurationId",
                /*revisionPointId_Key*/ "ContextElementConfigurationRevisionPointId",
                /*entityID*/ entity.Id,
                /*revisionPointId*/ revisionPointId);
        }

        /// <summary>
        /// Configuration revisions in a time window, keyed by Uuid; both the entity and the session
        /// are checked first.
        /// </summary>
        public static ReadOnlyCollection<ContextElementConfigurationRevision> GetRevisionsByRevisionTime(this Entities.ContextElementConfiguration entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return Services.RevisionQueryService.GetRevisionsByRevisionTime<ContextElementConfigurationRevision>(
                session.GetNHibernateSession(),
                /*revisionType*/ "ContextElementConfigurationRevision",
                /*revisionPointId_Key*/ "ContextElementConfigurationRevisionPointId",
                /*entityUID*/ entity.Uuid,
                /*revisionStartTime*/ startRevisionTime,
                /*revisionEndTime*/ endRevisionTime);
        }

        /// <summary>
        /// Converts the RiaSession and forwards to the ISession form.
        /// </summary>
        public static ContextElementConfigurationRevision GetLastRevision(this Entities.ContextElementConfiguration entity, RiaSession session)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nHibernateSession);
        }
        /// <summary>
        /// Latest configuration revision by entity Id; a null entity throws.
        /// </summary>
        public static ContextElementConfigurationRevision GetLastRevision(this Entities.ContextElementConfiguration entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            return Services.RevisionQueryService.GetLastRevision<ContextElementConfigurationRevision>(
                session,
                /*revisionType*/ "ContextElementConfigurationRevision",
                /*revisionEntityId*/ "ContextElementConfigurationId",
                /*revisionPointId_Key*/ "ContextElementConfigurationRevisionPointId",
                /*entityID*/ entity.Id);
        }

        /// <summary>
        /// Start point 0 shorthand routed through the RiaSession overload that takes a long start
        /// point.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<ContextElementConfigurationRevision> GetDeletedEntities(this Entities.ContextElementConfiguration entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }
        /// <summary>
        /// ISession shorthand with a start point of 0.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<ContextElementConfigurationRevision> GetDeletedEntities(this Entities.ContextElementConfiguration entity, ISession session, Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }
        /// <summary>
        /// Checks the RiaSession, then converts and forwards.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<ContextElementConfigurationRevision> GetDeletedEntities(this Entities.ContextElementConfiguration entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }
        /// <summary>
        /// Passes the start point and systemUuid with the configuration's revision and revision
        /// point names.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<ContextElementConfigurationRevision> GetDeletedEntities(this Entities.ContextElementConfiguration entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return Services.RevisionQueryService.GetDeletedEntities<ContextElementConfigurationRevision>(
                session,
                /*revisionType*/ "ContextElementConfigurationRevision",
                /*revisionPointId_Key*/ "ContextElementConfigurationRevisionPointId",
                /*startRevisionPointId*/ startRevisionPointId,
                /*systemUuid*/ systemUuid);
        }
    }
}
