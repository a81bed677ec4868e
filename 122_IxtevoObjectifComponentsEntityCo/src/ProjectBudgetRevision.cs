/*
 * Defines read-only revision snapshots for project budgets, value streams and assigned resource
 * pools, plus extension methods that fetch a project budget's stored revisions. Each snapshot
 * holds the values and related-entity ids of one entity at one revision point. It resolves related
 * revisions on demand by passing those ids, some table and column names, and a context revision
 * point to RevisionQueryService. The ILifecycle hooks keep the loading NHibernate session and set
 * the context point to the record's own point, and the relationship getters use both. Inserts,
 * updates and deletes are vetoed unless a RiaSession wrapping the session has the matching allow
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Linq;
using ProjectBudget = Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget;
using ValueStream = Ixtevo.Objectif.Components.EntityComponent.Entities.ValueStream;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    #region Revision entity

    /// <summary>
    /// Snapshot of one ProjectBudget at one revision point; the attribute ties it to the live
    /// entity type. Only DeletedRevisionStub and ContextRevisionPointId have setters, so callers
    /// can read a revision but can change only those two values.
    /// </summary>
    [RevisionedEntityType(typeof(ProjectBudget))]
    public class ProjectBudgetRevision : ILifecycle, IRevision
    {
        #region Primary key attributes

        /// <summary>
        /// Row identity of this revision record; Equals and GetHashCode use it and nothing else.
        /// </summary>
        private long _id;
        /// <summary>
        /// Id of the live ProjectBudget this snapshot belongs to. OriginalId returns it, and the
        /// extension lookups match the live entity's Id against the ProjectBudgetId column.
        /// </summary>
        private long _projectBudgetId;
        private long _version;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private bool _deletedRevisionStub;
        private Guid _uuid;
        /// <summary>
        /// Revision point this record belongs to. RevisionPointId exposes it, and OnLoad copies it
        /// into ContextRevisionPointId.
        /// </summary>
        private long _projectBudgetRevisionPointId;
        private bool _stub;
        private Guid _ouid;
        private Guid _cuid;

        #endregion Primary key attributes
		
        #region persistent attributes

        /// <summary>
        /// Value fields have getters only, so they keep whatever the record was loaded with.
        /// </summary>
        private double _budget;
        private DateTime? _validFrom;
        private DateTime? _validTo;

        #endregion persistent attributes

        #region mapped persistent relationship attributes

        /// <summary>
        /// Raw ids of the related project and value stream as stored in this revision; null means
        /// no relation was recorded. The Project and ValueStream getters resolve them into
        /// revisions, while GetProjectId and GetValueStreamId return them unresolved.
        /// </summary>
        protected long? _project;
        protected long? _valueStream;

        #endregion mapped persistent relationship attributes

        #region NHibernate ISession

        /// <summary>
        /// Session that loaded this revision, assigned in OnLoad. Every relationship getter queries
        /// through it, so an instance made with the public constructor has a null session until
        /// OnLoad runs.
        /// </summary>
        protected ISession _session;

        #endregion NHibernate ISession

        #region Public properties

        public virtual long Id
        {
            get { return _id; }
        }

        public virtual long ProjectBudgetId
        {
            get { return _projectBudgetId; }
        }

        public virtual long Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Leaves every field at its default: Id is 0, the ids are null and the session is null.
        /// </summary>
        public ProjectBudgetRevision()
        {
        }

        public virtual long EntityVersion
        {
            get { return _entityVersion; }
        }

        public virtual EntityRevisionKind RevisionKind
        {
            get { return _revisionKind; }
        }

        /// <summary>
        /// Revision point the parameterless relationship getters resolve against. OnLoad sets it to
        /// this record's own point; assigning another value makes Project and ValueStream return
        /// the related revisions for that point instead.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }

        /// <summary>
        /// Exposes ProjectBudgetId under the IRevision name, so generic revision code can reach the
        /// live entity id without knowing this type.
        /// </summary>
        public virtual long OriginalId
        {
            get { return ProjectBudgetId; }
        }

        /// <summary>
        /// The only persisted flag with a setter; the extension comments say the revision point and
        /// last revision lookups exclude records carrying it.
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }

        public virtual Guid Uuid
        {
            get { return _uuid; }
        }

        public virtual long ProjectBudgetRevisionPointId
        {
            get { return _projectBudgetRevisionPointId; }
        }

        public virtual bool Stub
        {
            get { return _stub; }
        }

        public virtual Guid Ouid
        {
            get { return _ouid; }
        }

        /// <summary>
        /// IRevision alias for ProjectBudgetRevisionPointId. Unlike ContextRevisionPointId, it
        /// cannot be reassigned through this class.
        /// </summary>
        public virtual long RevisionPointId
        {
            get { return ProjectBudgetRevisionPointId; }
        }

        public virtual Guid Cuid
        {
            get { return _cuid; }
        }
                
        public virtual double Budget
        {
            get { return _budget; }
        }
                
        public virtual DateTime? ValidFrom
        {
            get { return _validFrom; }
        }
                
        public virtual DateTime? ValidTo
        {
            get { return _validTo; }
        }
        
        /// <summary>
        /// Resolves the stored project id to a ProjectRevision at ContextRevisionPointId.
        /// RevisionQueryService is called on every read and nothing is cached in this object. The
        /// string arguments name the target type and the id and revision point columns of its
        /// table.
        /// </summary>
        public virtual ProjectRevision Project
        {
            get
            {
               return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._project, this.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Same lookup as Project but at an explicit point, leaving ContextRevisionPointId
        /// untouched. For a record written at point 100, passing 120 asks the service for the
        /// project revision at point 120.
        /// </summary>
        public virtual ProjectRevision GetProject(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._project, contextRevisionPointId);
        }

        /// <summary>
        /// Mirror of Project for the value stream id, using the ValueStreamRevision names and
        /// columns.
        /// </summary>
        public virtual ValueStreamRevision ValueStream
        {
            get
            {
               return RevisionQueryService.GetInverseRelationshipRevision<ValueStreamRevision>(this._session, "IElementRevision", "ValueStreamRevision", "ValueStreamId", "ValueStreamRevisionPointId", this._valueStream, this.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Explicit-point variant of ValueStream; the stored id is the same, only the revision
        /// point changes.
        /// </summary>
        public virtual ValueStreamRevision GetValueStream(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ValueStreamRevision>(this._session, "IElementRevision", "ValueStreamRevision", "ValueStreamId", "ValueStreamRevisionPointId", this._valueStream, contextRevisionPointId);
        }
        #endregion Public properties

        /// <summary>
        /// Equality by Id only. Two objects loaded separately for the same row compare equal, and
        /// null or another type gives false. Two instances built with the constructor both have Id
        /// 0 and so are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ProjectBudgetRevision;
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            return Id == other.Id;
        }

        /// <summary>
        /// Null-safe equality: two nulls are equal, a null on the left equals only null, and
        /// otherwise the call defers to Equals.
        /// </summary>
        public static bool operator ==(ProjectBudgetRevision item1, ProjectBudgetRevision item2)
        {
            return ReferenceEquals(item1, null) ? ReferenceEquals(item2, null) : item1.Equals(item2);
        }

        public static bool operator !=(ProjectBudgetRevision item1, ProjectBudgetRevision item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Hashes the type's full name joined to Id by a pipe, so equal Ids give equal hashes, as
        /// Equals requires. For Id 42 the hashed string ends in ProjectBudgetRevision|42.
        /// </summary>
        public override int GetHashCode()
        {
            return (typeof(ProjectBudgetRevision).FullName + "|" + Id).GetHashCode();
        }

        #region ILifecycle implementation

        /// <summary>
        /// Runs when NHibernate loads the record. It keeps the loading session for later
        /// relationship queries and resets the context point to the record's own point, so the
        /// relationship getters first resolve as of this revision.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            this.ContextRevisionPointId = this._projectBudgetRevisionPointId;
        }
        /// <summary>
        /// Gate for inserts. A save proceeds only if the session has a RiaSession whose Mode
        /// includes AllowRevisionAdd. A plain ISession with no RiaSession, or a mode without the
        /// flag, gets Veto, and NHibernate then skips the insert.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            // Mode is tested as a bit set: the AND isolates one flag, so a mode combining
            // AllowRevisionAdd with other flags still passes.
            if (s.TryGetRiaSession(out riaSession)
                && (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
            {
                // Allow insert
                return LifecycleVeto.NoVeto;
            }

            // Do not allow inserts outside of the revision component
            return LifecycleVeto.Veto;
        }
        /// <summary>
        /// Same gate as OnSave, keyed on AllowRevisionUpdate, so a session that may add revisions
        /// cannot modify them unless this flag is set too.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession)
                && (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
            {
                // Allow update
                return LifecycleVeto.NoVeto;
            }

            // Do not allow updates outside of the revision component
            return LifecycleVeto.Veto;
        }
        /// <summary>
        /// Same gate again for deletes, keyed on AllowRevisionDelete.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession)
                && (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
            {
                // Allow delete
                return LifecycleVeto.NoVeto;
            }

            // Do not allow deletes outside of the revision component
            return LifecycleVeto.Veto;
        }
        #endregion ILifecycle implementation

        #region Public methods
        
        /// <summary>
        /// Returns the stored project id without any query, for callers that need only the key;
        /// null when no project was recorded.
        /// </summary>
        public virtual long? GetProjectId()
        {
            return this._project;
        }

        /// <summary>
        /// Returns the stored value stream id without a query; null when none was recorded.
        /// </summary>
        public virtual long? GetValueStreamId()
        {
            return this._valueStream;
        }

        /// <summary>
        /// Cache-aware variant of Project. It resolves at ContextRevisionPointId and passes the
        /// cache to RevisionQueryService, so the service can reuse revisions already held there. No
        /// overload takes both a cache and an explicit point.
        /// </summary>
        public virtual ProjectRevision GetProject(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._project, this.ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Cache-aware variant of ValueStream, also fixed to ContextRevisionPointId.
        /// </summary>
        public virtual ValueStreamRevision GetValueStream(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ValueStreamRevision>(this._session, "IElementRevision", "ValueStreamRevision", "ValueStreamId", "ValueStreamRevisionPointId", this._valueStream, this.ContextRevisionPointId, entityRevisionCache);
        }

        #endregion Public methods
    }
    
    #endregion Revision entity

    #region Parent revision entity

    /// <summary>
    /// Snapshot of one ValueStream at one revision point, seen from the parent side: it lists the
    /// budget and assigned pool revisions that point to it. It queries through _session,
    /// ContextRevisionPointId and _owner in the same way as the two revision types that implement
    /// ILifecycle.
    /// </summary>
    [RevisionedEntityType(typeof(ValueStream))]
    public class ValueStreamRevision : IElementRevision
    {
        #region Primary key attributes

        private long _valueStreamRevisionPointId;
        /// <summary>
        /// Id of the live value stream. The child collections match budget and pool revisions on
        /// this value, not on a revision row id.
        /// </summary>
        private long _valueStreamId;

        #endregion Primary key attributes

        #region persistent attributes

        private string _identifier;
        private string _description;

        #endregion persistent attributes

        #region mapped persistent relationship attributes

        /// <summary>
        /// Project id stored with this revision, kept apart from the owner id that Container
        /// resolves.
        /// </summary>
        protected long? _valueStreamProject;

        #endregion mapped persistent relationship attributes

        #region Public properties

        public virtual long ValueStreamRevisionPointId
        {
            get { return _valueStreamRevisionPointId; }
        }

        public virtual long ValueStreamId
        {
            get { return _valueStreamId; }
        }
        public virtual string Identifier
        {
            get { return _identifier; }
        }
        
        [LargeTextFormat("RTF")]
        public virtual string Description
        {
            get { return _description; }
        }

        /// <summary>
        /// Resolves the stored project id at the context point, as ProjectBudgetRevision.Project
        /// does.
        /// </summary>
        public virtual ProjectRevision ValueStreamProject
        {
            get
            {
               return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._valueStreamProject, this.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Explicit-point variant of ValueStreamProject.
        /// </summary>
        public virtual ProjectRevision GetValueStreamProject(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._valueStreamProject, contextRevisionPointId);
        }

        /// <summary>
        /// Collects the budget revisions whose ValueStream column holds this value stream's id, as
        /// of ContextRevisionPointId. The result is read-only and the service is called again on
        /// each read.
        /// </summary>
        public virtual ReadOnlyCollection<ProjectBudgetRevision> Budgets 
        {
            get
            {
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectBudgetRevision>(this._session, "ProjectBudgetRevision", "ProjectBudgetRevision", "ProjectBudgetId", "ValueStream", "ProjectBudgetRevisionPointId", this._valueStreamId, this.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Same budget lookup at a caller-chosen point rather than the context point.
        /// </summary>
        public virtual ReadOnlyCollection<ProjectBudgetRevision> GetBudgets(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectBudgetRevision>(this._session, "ProjectBudgetRevision", "ProjectBudgetRevision", "ProjectBudgetId", "ValueStream", "ProjectBudgetRevisionPointId", this._valueStreamId, contextRevisionPointId);
        }
        /// <summary>
        /// Same owner lookup for assigned resource pool revisions, matched on their
        /// AssignedValueStream column.
        /// </summary>
        public virtual ReadOnlyCollection<AssignedResourcePoolRevision> AssignedResourcePools 
        {
            get
            {
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AssignedResourcePoolRevision>(this._session, "AssignedResourcePoolRevision", "AssignedResourcePoolRevision", "AssignedResourcePoolId", "AssignedValueStream", "AssignedResourcePoolRevisionPointId", this._valueStreamId, this.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Explicit-point variant of AssignedResourcePools.
        /// </summary>
        public virtual ReadOnlyCollection<AssignedResourcePoolRevision> GetAssignedResourcePools(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AssignedResourcePoolRevision>(this._session, "AssignedResourcePoolRevision", "AssignedResourcePoolRevision", "AssignedResourcePoolId", "AssignedValueStream", "AssignedResourcePoolRevisionPointId", this._valueStreamId, contextRevisionPointId);
        }

        /// <summary>
        /// Resolves _owner through the mapping-style lookup, which, unlike the other getters, takes
        /// no interface name. The Subsets attribute links this property to the Owner member of
        /// IElementRevision.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual ProjectRevision Container
        {
            get
            {
               return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(this._session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._owner, this.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Explicit-point variant of Container.
        /// </summary>
        public virtual ProjectRevision GetContainer(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(this._session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._owner, contextRevisionPointId);
        }
        
        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Returns the stored project id unresolved; null when none was recorded.
        /// </summary>
        public virtual long? GetValueStreamProjectId()
        {
            return this._valueStreamProject;
        }

        public virtual ProjectRevision GetValueStreamProject(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._valueStreamProject, this.ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Cache-aware budget lookup at ContextRevisionPointId. GetBudgets(long) is the only way to
        /// choose another point, and it takes no cache.
        /// </summary>
        public virtual ReadOnlyCollection<ProjectBudgetRevision> GetBudgets(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectBudgetRevision>(this._session, "ProjectBudgetRevision", "ProjectBudgetRevision", "ProjectBudgetId", "ValueStream", "ProjectBudgetRevisionPointId", this._valueStreamId, this.ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Cache-aware resource pool lookup at ContextRevisionPointId.
        /// </summary>
        public virtual ReadOnlyCollection<AssignedResourcePoolRevision> GetAssignedResourcePools(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AssignedResourcePoolRevision>(this._session, "AssignedResourcePoolRevision", "AssignedResourcePoolRevision", "AssignedResourcePoolId", "AssignedValueStream", "AssignedResourcePoolRevisionPointId", this._valueStreamId, this.ContextRevisionPointId, entityRevisionCache);
        }
        #endregion Public methods
    }
    
    #endregion Parent revision entity

    #region Toplevel stub revision for child entity

    /// <summary>
    /// Snapshot of one AssignedResourcePool at one revision point. It holds keys and relationship
    /// ids but no value fields of its own. Identity, lifecycle vetoes and relationship resolution
    /// follow the same rules as ProjectBudgetRevision.
    /// </summary>
    [RevisionedEntityType(typeof(AssignedResourcePool))]
    public class AssignedResourcePoolRevision : ILifecycle, IRevision
    {
        #region Primary key attributes

        private long _id;
        /// <summary>
        /// Id of the live assigned resource pool; OriginalId returns it.
        /// </summary>
        private long _assignedResourcePoolId;
        private long _version;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private bool _deletedRevisionStub;
        private Guid _uuid;
        private bool _stub;
        /// <summary>
        /// Revision point of this record; OnLoad copies it into ContextRevisionPointId and
        /// RevisionPointId exposes it.
        /// </summary>
        private long _assignedResourcePoolRevisionPointId;
        private Guid _ouid;
        private Guid _cuid;

        #endregion Primary key attributes
		
        #region mapped persistent relationship attributes

        /// <summary>
        /// Resource pool id is not nullable, so it always holds a value, unlike the project and
        /// value stream ids.
        /// </summary>
        protected long _resourcePool;
        protected long? _assignedProject;
        protected long? _assignedValueStream;

        #endregion mapped persistent relationship attributes

        #region NHibernate ISession

        /// <summary>
        /// Session from OnLoad that every relationship getter queries through; null for an instance
        /// made with the constructor.
        /// </summary>
        protected ISession _session;

        #endregion NHibernate ISession

        #region Public properties

        public virtual long Id
        {
            get { return _id; }
        }

        public virtual long AssignedResourcePoolId
        {
            get { return _assignedResourcePoolId; }
        }

        public virtual long Version
        {
            get { return _version; }
        }

        public AssignedResourcePoolRevision()
        {
        }

        public virtual long EntityVersion
        {
            get { return _entityVersion; }
        }

        public virtual EntityRevisionKind RevisionKind
        {
            get { return _revisionKind; }
        }

        /// <summary>
        /// Point the parameterless relationship getters resolve against; OnLoad sets it to this
        /// record's own point and callers may reassign it.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }

        /// <summary>
        /// IRevision alias for AssignedResourcePoolId.
        /// </summary>
        public virtual long OriginalId
        {
            get { return AssignedResourcePoolId; }
        }

        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }

        public virtual Guid Uuid
        {
            get { return _uuid; }
        }

        public virtual bool Stub
        {
            get { return _stub; }
        }

        public virtual long AssignedResourcePoolRevisionPointId
        {
            get { return _assignedResourcePoolRevisionPointId; }
        }

        public virtual Guid Ouid
        {
            get { return _ouid; }
        }

        public virtual long RevisionPointId
        {
            get { return AssignedResourcePoolRevisionPointId; }
        }

        public virtual Guid Cuid
        {
            get { return _cuid; }
        }
        
        /// <summary>
        /// Resolves the resource pool id to a ResourcePoolRevision at the context point;
        /// RevisionQueryService is called on each read.
        /// </summary>
        public virtual ResourcePoolRevision ResourcePool
        {
            get
            {
               return RevisionQueryService.GetInverseRelationshipRevision<ResourcePoolRevision>(this._session, "IElementRevision", "ResourcePoolRevision", "ResourcePoolId", "ResourcePoolRevisionPointId", this._resourcePool, this.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Explicit-point variant of ResourcePool.
        /// </summary>
        public virtual ResourcePoolRevision GetResourcePool(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ResourcePoolRevision>(this._session, "IElementRevision", "ResourcePoolRevision", "ResourcePoolId", "ResourcePoolRevisionPointId", this._resourcePool, contextRevisionPointId);
        }

        /// <summary>
        /// Resolves the assigned project id at the context point; the id may be null.
        /// </summary>
        public virtual ProjectRevision AssignedProject
        {
            get
            {
               return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._assignedProject, this.ContextRevisionPointId);
            }
        }
        public virtual ProjectRevision GetAssignedProject(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._assignedProject, contextRevisionPointId);
        }

        /// <summary>
        /// Resolves the assigned value stream id at the context point, the same column
        /// ValueStreamRevision.AssignedResourcePools matches against.
        /// </summary>
        public virtual ValueStreamRevision AssignedValueStream
        {
            get
            {
               return RevisionQueryService.GetInverseRelationshipRevision<ValueStreamRevision>(this._session, "IElementRevision", "ValueStreamRevision", "ValueStreamId", "ValueStreamRevisionPointId", this._assignedValueStream, this.ContextRevisionPointId);
            }
        }
        public virtual ValueStreamRevision GetAssignedValueStream(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ValueStreamRevision>(this._session, "IElementRevision", "ValueStreamRevision", "ValueStreamId", "ValueStreamRevisionPointId", this._assignedValueStream, contextRevisionPointId);
        }
        #endregion Public properties

        /// <summary>
        /// Equality by Id only; null or another type is unequal, and constructor-built instances
        /// with Id 0 are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as AssignedResourcePoolRevision;
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            return Id == other.Id;
        }

        /// <summary>
        /// Null-safe equality: two nulls are equal, otherwise Equals decides.
        /// </summary>
        public static bool operator ==(AssignedResourcePoolRevision item1, AssignedResourcePoolRevision item2)
        {
            return ReferenceEquals(item1, null) ? ReferenceEquals(item2, null) : item1.Equals(item2);
        }

        public static bool operator !=(AssignedResourcePoolRevision item1, AssignedResourcePoolRevision item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Hash from the type's full name, a pipe and Id, consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return (typeof(AssignedResourcePoolRevision).FullName + "|" + Id).GetHashCode();
        }

        #region ILifecycle implementation

        /// <summary>
        /// Keeps the loading session and resets the context point to this record's own revision
        /// point.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            this.ContextRevisionPointId = this._assignedResourcePoolRevisionPointId;
        }
        /// <summary>
        /// Insert gate: only a RiaSession whose Mode includes AllowRevisionAdd avoids the veto.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession)
                && (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
            {
                // Allow insert
                return LifecycleVeto.NoVeto;
            }

            // Do not allow inserts outside of the revision component
            return LifecycleVeto.Veto;
        }
        /// <summary>
        /// Update gate keyed on AllowRevisionUpdate.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession)
                && (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
            {
                // Allow update
                return LifecycleVeto.NoVeto;
            }

            // Do not allow updates outside of the revision component
            return LifecycleVeto.Veto;
        }
        /// <summary>
        /// Delete gate keyed on AllowRevisionDelete.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession)
                && (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
            {
                // Allow delete
                return LifecycleVeto.NoVeto;
            }

            // Do not allow deletes outside of the revision component
            return LifecycleVeto.Veto;
        }
        #endregion ILifecycle implementation

        #region Public methods
        
        /// <summary>
        /// Widens the non-nullable pool id to long?, so the result is never null, unlike the other
        /// two id getters.
        /// </summary>
        public virtual long? GetResourcePoolId()
        {
            return this._resourcePool;
        }

        public virtual long? GetAssignedProjectId()
        {
            return this._assignedProject;
        }

        public virtual long? GetAssignedValueStreamId()
        {
            return this._assignedValueStream;
        }

        /// <summary>
        /// Cache-aware variant of ResourcePool at ContextRevisionPointId.
        /// </summary>
        public virtual ResourcePoolRevision GetResourcePool(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ResourcePoolRevision>(this._session, "IElementRevision", "ResourcePoolRevision", "ResourcePoolId", "ResourcePoolRevisionPointId", this._resourcePool, this.ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Cache-aware variant of AssignedProject at ContextRevisionPointId.
        /// </summary>
        public virtual ProjectRevision GetAssignedProject(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._assignedProject, this.ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Cache-aware variant of AssignedValueStream at ContextRevisionPointId.
        /// </summary>
        public virtual ValueStreamRevision GetAssignedValueStream(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ValueStreamRevision>(this._session, "IElementRevision", "ValueStreamRevision", "ValueStreamId", "ValueStreamRevisionPointId", this._assignedValueStream, this.ContextRevisionPointId, entityRevisionCache);
        }
        #endregion Public methods
    }
    
    #endregion Toplevel stub revision for child entity

    /// <summary>
    /// Entry points from a live ProjectBudget to its stored revisions. Each RiaSession overload
    /// unwraps the NHibernate session and then forwards to the ISession overload or calls
    /// RevisionQueryService directly.
    /// </summary>
    public static class ProjectBudgetRevisionExtension
    {
        #region Revision point methods
        
        /// <summary>
        /// Gets the revision matching a specific revision time of the given entity.
        /// Excludes any entities marked DeletedRevisionStub
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="session">NHibernate session</param>
        /// <param name="revisionPointId">The revision point id</param>
        public static ProjectBudgetRevision GetRevisionByRevisionPointId(this ProjectBudget entity, RiaSession session, long revisionPointId)
        {
            // The session is unwrapped before the entity is checked, so the entity null check
            // happens in the ISession overload.
            var nhibernateSession = session.GetNHibernateSession();

            return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
        }

        /// <summary>
        /// Gets the revision matching a specific revision time of the given entity.
        /// Excludes any entities marked DeletedRevisionStub
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="session">NHibernate session</param>
        /// <param name="revisionPointId">The revision point id</param>
        public static ProjectBudgetRevision GetRevisionByRevisionPointId(this ProjectBudget entity, ISession session, long revisionPointId)
        {
            // A null entity raises ArgumentException naming the entity parameter; this overload
            // does not check the session.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            
            // Matches the live entity's Id against the ProjectBudgetId column. For entity Id 7 and
            // point 300, the service is asked for budget 7's revision at point 300.
            return RevisionQueryService.GetRevisionByRevisionPointId<ProjectBudgetRevision>(session, "ProjectBudgetRevision", "ProjectBudgetId", "ProjectBudgetRevisionPointId", entity.Id, revisionPointId);
        }
        
        #endregion Revision point methods

        #region Revision time methods
        
        /// <summary>
        /// Gets a list of revisions for a given time interval
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="session">NHibernate session</param>
        /// <param name="startRevisionTime">The start revision time of the interval</param>
        /// <param name="endRevisionTime">The end revision time of the interval</param>
        public static ReadOnlyCollection<ProjectBudgetRevision> GetRevisionsByRevisionTime(this ProjectBudget entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Both arguments are checked before the session is unwrapped, unlike the revision
            // point and last revision overloads.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Unlike the other lookups, this one matches on entity.Uuid rather than entity.Id and
            // passes no id column name; the interval bounds are passed through unchanged.
            return RevisionQueryService.GetRevisionsByRevisionTime<ProjectBudgetRevision>(session.GetNHibernateSession(), "ProjectBudgetRevision", "ProjectBudgetRevisionPointId",entity.Uuid, startRevisionTime, endRevisionTime);
        }
        #endregion Revision time methods

        #region Last revision methods

        /// <summary>
        /// Gets the latest revision of the given entity.
        /// Excludes any entities marked DeletedRevisionStub
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="session"></param>
        public static ProjectBudgetRevision GetLastRevision(this ProjectBudget entity, RiaSession session)
        {
            // The session is unwrapped first; the entity check runs in the ISession overload.
            var nhibernateSession = session.GetNHibernateSession();

            return GetLastRevision(entity, nhibernateSession);
        }
        
        /// <summary>
        /// Gets the latest revision of the given entity.
        /// Excludes any entities marked DeletedRevisionStub
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="session"></param>
        public static ProjectBudgetRevision GetLastRevision(this ProjectBudget entity, ISession session)
        {
            // A null entity raises ArgumentException before any query runs.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Asks the service for the newest revision of the budget whose Id is in the
            // ProjectBudgetId column.
            return RevisionQueryService.GetLastRevision<ProjectBudgetRevision>(session, "ProjectBudgetRevision", "ProjectBudgetId", "ProjectBudgetRevisionPointId", entity.Id);
        }

        #endregion Last revision methods
        #region Deleted revision methods

        /// <summary>
        /// Gets the revision entities with DeletedRevisionStub == true inside the given RiaSession from the beginning of time.
        /// </summary>
        /// <param name="entity">Restrict the return value to revisions referring to the given parent entity.</param>
        /// <param name="session">NHibernate session</param>
		/// <param name="systemUuid">System uuid</param>
        public static IEnumerable<ProjectBudgetRevision> GetDeletedEntities(this ProjectBudget entity, RiaSession session, Guid systemUuid)
        {
            // The session is checked here and again in the four-argument RiaSession overload that
            // this call reaches, which passes 0L as the start point.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return GetDeletedEntities(entity, session, 0L, systemUuid);
        }
        
        /// <summary>
        /// Gets the revision entities with DeletedRevisionStub == true inside the given ISession from the beginning of time.
        /// </summary>
        /// <param name="entity">Restrict the return value to revisions referring to the given parent entity.</param>
        /// <param name="session">NHibernate session</param>
		/// <param name="systemUuid">System uuid</param>
        public static IEnumerable<ProjectBudgetRevision> GetDeletedEntities(this ProjectBudget entity, ISession session, Guid systemUuid)
        {
            // Passes 0L as the start revision point and forwards with no argument checks.
            return GetDeletedEntities(entity, session, 0L, systemUuid);
        }
        
        /// <summary>
        /// Gets the revision entities with DeletedRevisionStub == true inside the given RiaSession and from the given revision point.
        /// </summary>
        /// <param name="entity">Restrict the return value to revisions referring to the given parent entity.</param>
        /// <param name="session">NHibernate session</param>
        /// <param name="startRevisionPointId">The revision point id from where to start looking for deleted entities. Only useful for an app revision component.</param>
		/// <param name="systemUuid">System uuid</param>
        public static IEnumerable<ProjectBudgetRevision> GetDeletedEntities(this ProjectBudget entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            // The session must be checked before GetNHibernateSession is called on it.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }
        
        /// <summary>
        /// Gets the revision entities with DeletedRevisionStub == true inside the given ISession and from the given revision point.
        /// </summary>
        /// <param name="entity">Restrict the return value to revisions referring to the given parent entity.</param>
        /// <param name="session">NHibernate session</param>
        /// <param name="startRevisionPointId">The revision point id from where to start looking for deleted entities. Only useful for an app revision component.</param>
		/// <param name="systemUuid">System uuid</param>
        public static IEnumerable<ProjectBudgetRevision> GetDeletedEntities(this ProjectBudget entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The query is built from the revision table name, its revision point column, the
            // start point and systemUuid.
            return RevisionQueryService.GetDeletedEntities<ProjectBudgetRevision>(session, "ProjectBudgetRevision", "ProjectBudgetRevisionPointId", startRevisionPointId, systemUuid);
        }
        #endregion Deleted revision methods
    }
}
