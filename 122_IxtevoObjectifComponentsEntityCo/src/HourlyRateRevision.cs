/*
 * Holds a read-only snapshot of an HourlyRate as stored at one revision point: its validity
 * window, internal and external rates, an RTF note, and optional links to a user, resource pool,
 * project user, project group and project. When NHibernate loads a row, OnLoad keeps the session
 * and sets ContextRevisionPointId to the row's own revision point. Each relation accessor then
 * queries RevisionQueryService through that session for the related revision, at that point or at
 * a point or with a cache the caller supplies. Writes are vetoed unless an attached RiaSession's
 * mode allows that kind of revision write. Equality and hashing use only Id.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using NHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Links this revision type to the HourlyRate entity it snapshots.
    /// </summary>
    [RevisionedEntityType(typeof(HourlyRate))]
    public class HourlyRateRevision : ILifecycle, IRevision
    {
        private long _id;
        private long _version;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private System.Guid _cuid;
        private bool _deletedRevisionStub;
        private System.Guid _uuid;
        /// <summary>
        /// This snapshot's revision point; OnLoad copies it into ContextRevisionPointId, and
        /// RevisionPointId returns it.
        /// </summary>
        private long _hourlyRateRevisionPointId;
        private bool _stub;
        private System.Guid _ouid;
        private System.Nullable<DateTime> _validFrom;
        private System.Nullable<DateTime> _validTo;
        private double _internalHourlyRate;
        private double _externalHourlyRate;
        /// <summary>
        /// Nullable ids of the related entities; the relation accessors pass a null id to
        /// RevisionQueryService unchanged, and the id getters return them without a query.
        /// </summary>
        protected System.Nullable<long> _user;
        protected System.Nullable<long> _resourcePool;
        protected System.Nullable<long> _projectUser;
        protected System.Nullable<long> _projectGroup;
        protected System.Nullable<long> _project;
        /// <summary>
        /// Session captured in OnLoad and passed by every relation accessor to
        /// RevisionQueryService.
        /// </summary>
        protected ISession _session;
        private string _note;
        /// <summary>
        /// Id of the live HourlyRate row, returned as OriginalId.
        /// </summary>
        private long _hourlyRateId;

        public virtual long Id
        {
            get { return _id; }
        }

        public virtual long Version
        {
            get { return _version; }
        }

        public HourlyRateRevision()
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
        /// Point at which related revisions are read; OnLoad sets it to this snapshot's own point,
        /// and a caller may set it to view relations as of another point.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }

        /// <summary>
        /// IRevision's id of the live entity, here HourlyRateId.
        /// </summary>
        public virtual long OriginalId
        {
            get { return HourlyRateId; }
        }

        public virtual System.Guid Cuid
        {
            get { return _cuid; }
        }

        /// <summary>
        /// The only stored flag with a setter, letting callers mark a revision as a deleted stub
        /// after load.
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }

        public virtual System.Guid Uuid
        {
            get { return _uuid; }
        }

        public virtual long HourlyRateRevisionPointId
        {
            get { return _hourlyRateRevisionPointId; }
        }

        public virtual bool Stub
        {
            get { return _stub; }
        }

        public virtual System.Guid Ouid
        {
            get { return _ouid; }
        }

        public virtual long RevisionPointId
        {
            get { return HourlyRateRevisionPointId; }
        }

        public virtual System.Nullable<DateTime> ValidFrom
        {
            get { return _validFrom; }
        }

        public virtual System.Nullable<DateTime> ValidTo
        {
            get { return _validTo; }
        }

        public virtual double InternalHourlyRate
        {
            get { return _internalHourlyRate; }
        }

        public virtual double ExternalHourlyRate
        {
            get { return _externalHourlyRate; }
        }

        public virtual UserRevision User
        {
            get
            {
                // Queries afresh on each read for the UserRevision matching _user at
                // ContextRevisionPointId; the other four relation properties follow the same
                // pattern with their own table and columns.
                return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, "IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", _user, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Point-explicit form of User; ContextRevisionPointId is left as it is, and the other Get
        /// methods taking a long work the same way.
        /// </summary>
        public virtual UserRevision GetUser(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, "IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", _user, contextRevisionPointId);
        }

        public virtual ResourcePoolRevision ResourcePool
        {
            get
            {
                return RevisionQueryService.GetInverseRelationshipRevision<ResourcePoolRevision>(_session, "IElementRevision", "ResourcePoolRevision", "ResourcePoolId", "ResourcePoolRevisionPointId", _resourcePool, ContextRevisionPointId);
            }
        }

        public virtual ResourcePoolRevision GetResourcePool(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ResourcePoolRevision>(_session, "IElementRevision", "ResourcePoolRevision", "ResourcePoolId", "ResourcePoolRevisionPointId", _resourcePool, contextRevisionPointId);
        }

        public virtual ProjectUserRevision ProjectUser
        {
            get
            {
                return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(_session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _projectUser, ContextRevisionPointId);
            }
        }

        public virtual ProjectUserRevision GetProjectUser(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(_session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _projectUser, contextRevisionPointId);
        }

        public virtual ProjectGroupRevision ProjectGroup
        {
            get
            {
                return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>(_session, "IElementRevision", "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", _projectGroup, ContextRevisionPointId);
            }
        }

        public virtual ProjectGroupRevision GetProjectGroup(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>(_session, "IElementRevision", "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", _projectGroup, contextRevisionPointId);
        }

        public virtual ProjectRevision Project
        {
            get
            {
                return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, ContextRevisionPointId);
            }
        }

        public virtual ProjectRevision GetProject(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, contextRevisionPointId);
        }

        /// <summary>
        /// Equal exactly when Ids match; null or any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            HourlyRateRevision revision = obj as HourlyRateRevision;
            if ((object)revision == null)
            {
                return false;
            }
            return Id == revision.Id;
        }

        /// <summary>
        /// Combines a fixed string prefix with Id and hashes that, so revisions equal under Equals
        /// hash alike; for Id 9 the prefix plus 9 is hashed.
        /// </summary>
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CostRateRevision|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// Binds the loading session and aligns ContextRevisionPointId with this row's revision
        /// point, so relation lookups default to the state at the same moment.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (_session != s)
            {
                _session = s;
            }
            ContextRevisionPointId = _hourlyRateRevisionPointId;
        }

        /// <summary>
        /// Vetoes the insert when no RiaSession is attached or its Mode lacks AllowRevisionInsert;
        /// the AND isolates that one flag.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionInsert) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Same gate for updates, keyed to AllowRevisionUpdate.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Same gate for deletes, keyed to AllowRevisionDelete.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// The attribute marks Note as large text in RTF format.
        /// </summary>
        [LargeTextFormat("RTF")]
        public virtual string Note
        {
            get { return _note; }
        }

        public virtual long HourlyRateId
        {
            get { return _hourlyRateId; }
        }

        /// <summary>
        /// Casts to object so the null checks don't recurse into this operator; two nulls are
        /// equal, otherwise Equals decides.
        /// </summary>
        public static bool operator ==(HourlyRateRevision item1, HourlyRateRevision item2)
        {
            if ((object)item1 != null)
            {
                return item1.Equals(item2);
            }
            return (object)item2 == null;
        }

        public static bool operator !=(HourlyRateRevision item1, HourlyRateRevision item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Returns the stored user id, possibly null, without querying; the four getters below do
        /// the same for their relations.
        /// </summary>
        public virtual System.Nullable<long> GetUserId()
        {
            return _user;
        }

        public virtual System.Nullable<long> GetResourcePoolId()
        {
            return _resourcePool;
        }

        public virtual System.Nullable<long> GetProjectUserId()
        {
            return _projectUser;
        }

        public virtual System.Nullable<long> GetProjectGroupId()
        {
            return _projectGroup;
        }

        public virtual System.Nullable<long> GetProjectId()
        {
            return _project;
        }

        /// <summary>
        /// Same lookup as User at ContextRevisionPointId, with entityRevisionCache also handed to
        /// RevisionQueryService; the four methods below do the same for their relations.
        /// </summary>
        public virtual UserRevision GetUser(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, "IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", _user, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual ResourcePoolRevision GetResourcePool(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ResourcePoolRevision>(_session, "IElementRevision", "ResourcePoolRevision", "ResourcePoolId", "ResourcePoolRevisionPointId", _resourcePool, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual ProjectUserRevision GetProjectUser(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(_session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _projectUser, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual ProjectGroupRevision GetProjectGroup(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>(_session, "IElementRevision", "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", _projectGroup, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual ProjectRevision GetProject(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, ContextRevisionPointId, entityRevisionCache);
        }
    }
}
