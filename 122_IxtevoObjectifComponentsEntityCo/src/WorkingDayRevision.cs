/*
 * Read-only snapshot of one WorkingDay entity at one revision point. NHibernate fills its private
 * fields, and only getters expose them. Related revisions are not stored as objects: each
 * navigation member passes a foreign or owner id to RevisionQueryService, together with the
 * session captured in OnLoad and a revision point. The parameterless properties use
 * ContextRevisionPointId, the Int64 overloads take an explicit point, and the cache overloads add
 * an IEntityRevisionCache. Equality is by Id, and saves, updates and deletes are vetoed unless the
 * session's RiaSession mode allows them.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;
using System;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(WorkingDay))]
    public class WorkingDayRevision : ILifecycle, IRevision
    {
        /// <summary>
        /// Primary key of this revision row; Equals, the operators and GetHashCode look only at
        /// this value.
        /// </summary>
        private long _id;
        /// <summary>
        /// Id of the WorkingDay entity this revision belongs to; it is returned as OriginalId and
        /// used as the owner key when looking up time interval revisions.
        /// </summary>
        private long _workingDayId;
        private long _version;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private Guid _uuid;
        private Guid _cuid;
        private bool _deletedRevisionStub;
        private Guid _ouid;
        /// <summary>
        /// Revision point at which this snapshot was recorded; OnLoad copies it into
        /// ContextRevisionPointId.
        /// </summary>
        private long _workingDayRevisionPointId;
        private bool _stub;
        private DateTime _startDate;
        private string _description;
        private WorkingKind _workingKind;
        private DateTime _endDate;
        /// <summary>
        /// Foreign id of the related working type, null when there is none; WorkingType and its
        /// overloads resolve it on each call.
        /// </summary>
        protected Nullable<long> _workingType;
        /// <summary>
        /// Only OnLoad assigns this in the code here, so navigation members work on instances
        /// loaded through a session.
        /// </summary>
        protected ISession _session;
        /// <summary>
        /// Raw user id behind User; GetUserId returns it without a query.
        /// </summary>
        protected Nullable<long> _user;
        protected Nullable<long> _project;
        private bool _isHolidayICalImport;

        public virtual long Id => _id;
        public virtual long WorkingDayId => _workingDayId;
        public virtual long Version => _version;

        public WorkingDayRevision()
        {
            // empty contructor for Hibernate
        }

        public virtual long EntityVersion => _entityVersion;
        public virtual EntityRevisionKind RevisionKind => _revisionKind;
        /// <summary>
        /// Revision point that the parameterless navigation members and the cache overloads query
        /// at. OnLoad sets it to this revision's own point, and a caller can change it to read
        /// related revisions as of another point.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }
        /// <summary>
        /// The IRevision original id is the WorkingDay entity id, not this revision's Id.
        /// </summary>
        public virtual long OriginalId => WorkingDayId;
        public virtual Guid Cuid => _cuid;
        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }
        public virtual Guid Uuid => _uuid;
        public virtual Guid Ouid => _ouid;
        public virtual long WorkingDayRevisionPointId => _workingDayRevisionPointId;
        public virtual bool Stub => _stub;
        public virtual long RevisionPointId => WorkingDayRevisionPointId;
        public virtual DateTime StartDate => _startDate;

        [LargeTextFormat("RTF")]
        public virtual string Description => _description;
        public virtual WorkingKind WorkingKind => _workingKind;
        public virtual DateTime EndDate => _endDate;
        /// <summary>
        /// Looks up the working type revision for _workingType at ContextRevisionPointId; every
        /// read goes back to RevisionQueryService, because nothing is stored on the instance.
        /// </summary>
        public virtual WorkingTypeRevision WorkingType => RevisionQueryService.GetInverseRelationshipRevision<WorkingTypeRevision>(_session, nameof(WorkingTypeRevision), "WorkingTypeRevision", "WorkingTypeId", "WorkingTypeRevisionPointId", _workingType, ContextRevisionPointId);
        /// <summary>
        /// Same lookup at a caller-given point; ContextRevisionPointId is left untouched.
        /// </summary>
        public virtual WorkingTypeRevision GetWorkingType( Int64 contextRevisionPointId ) => RevisionQueryService.GetInverseRelationshipRevision<WorkingTypeRevision>(_session, nameof(WorkingTypeRevision), "WorkingTypeRevision", "WorkingTypeId", "WorkingTypeRevisionPointId", _workingType, contextRevisionPointId);
        /// <summary>
        /// Owner lookup: passes the entity id _workingDayId, not this revision's Id, under the
        /// owner name WorkingDay, at ContextRevisionPointId.
        /// </summary>
        public virtual ReadOnlyCollection<WorkingDayTimeIntervalRevision> WorkingDayTimeIntervals => RevisionQueryService.GetOwnerPersistenRelationshipRevisions<WorkingDayTimeIntervalRevision>(_session, nameof(WorkingDayTimeIntervalRevision), "WorkingDayTimeIntervalRevision", "WorkingDayTimeIntervalId", "WorkingDay", "WorkingDayTimeIntervalRevisionPointId", _workingDayId, ContextRevisionPointId);
        public virtual ReadOnlyCollection<WorkingDayTimeIntervalRevision> GetWorkingDayTimeIntervals( Int64 contextRevisionPointId ) => RevisionQueryService.GetOwnerPersistenRelationshipRevisions<WorkingDayTimeIntervalRevision>(_session, nameof(WorkingDayTimeIntervalRevision), "WorkingDayTimeIntervalRevision", "WorkingDayTimeIntervalId", "WorkingDay", "WorkingDayTimeIntervalRevisionPointId", _workingDayId, contextRevisionPointId);

        /// <summary>
        /// A null or an object of another type gives false; otherwise only the Ids count, so two
        /// instances with Id 7 loaded in different sessions are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            WorkingDayRevision other = obj as WorkingDayRevision;
            if (object.ReferenceEquals(other, null))
            {
                return false;
            }
            return this.Id == other.Id;
        }

        /// <summary>
        /// Checks for null before calling Equals: null == null is true, and null == x with x not
        /// null is false.
        /// </summary>
        public static bool operator ==(WorkingDayRevision item1, WorkingDayRevision item2)
        {
            if (!object.ReferenceEquals(item1, null))
            {
                return item1.Equals(item2);
            }
            return object.ReferenceEquals(item2, null);
        }

        public static bool operator !=(WorkingDayRevision item1, WorkingDayRevision item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Hashes the type name joined to the Id, for example "...WorkingDayRevision|42" for Id 42,
        /// so equal Ids always give equal hashes, as Equals requires.
        /// </summary>
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.WorkingDayRevision|" + this.Id.ToString()).GetHashCode();
        }

        #region ILifecycle Members

        /// <summary>
        /// NHibernate calls this after loading the fields. Capturing the session lets the
        /// navigation members query, and resetting ContextRevisionPointId makes them default to
        /// this revision's own point.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (!object.ReferenceEquals(_session, s))
            {
                _session = s;
            }
            ContextRevisionPointId = WorkingDayRevisionPointId;
        }

        /// <summary>
        /// Allows an insert only if the session carries a RiaSession whose Mode has
        /// AllowRevisionAdd; if there is no RiaSession or the flag is missing, the save is vetoed.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession) && riaSession.Mode.HasFlag(global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionAdd))
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }

        /// <summary>
        /// Same gate for updates, keyed on AllowRevisionUpdate.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession) && riaSession.Mode.HasFlag(global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionUpdate))
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }

        /// <summary>
        /// Same gate for deletes, keyed on AllowRevisionDelete.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession) && riaSession.Mode.HasFlag(global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionDelete))
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }
        #endregion ILifecycle Members

        #region Inverse 

        /// <summary>
        /// Resolves the user revision from _user at ContextRevisionPointId; unlike WorkingType, it
        /// passes nameof(IElementRevision) as the second argument.
        /// </summary>
        public virtual UserRevision User => RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, nameof(IElementRevision), "UserRevision", "UserId", "UserRevisionPointId", _user, ContextRevisionPointId);
        public virtual UserRevision GetUser( Int64 contextRevisionPointId ) => RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, nameof(IElementRevision), "UserRevision", "UserId", "UserRevisionPointId", _user, contextRevisionPointId);

        /// <summary>
        /// Built the same way as User, from _project.
        /// </summary>
        public virtual ProjectRevision Project => RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, nameof(IElementRevision), "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, ContextRevisionPointId);
        public virtual ProjectRevision GetProject( Int64 contextRevisionPointId ) => RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, nameof(IElementRevision), "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, contextRevisionPointId);
        #endregion Inverse

        public virtual bool IsHolidayICalImport => _isHolidayICalImport;

        #region Support for stored procedures

        /// <summary>
        /// Returns the stored id without a query; null means no working type is set.
        /// </summary>
        public virtual Nullable<long> GetWorkingTypeId()
        {
            return _workingType;
        }

        public virtual Nullable<long> GetUserId()
        {
            return _user;
        }

        public virtual Nullable<long> GetProjectId()
        {
            return _project;
        }

        #endregion

        #region APIs with cache support

        /// <summary>
        /// Cache variant of WorkingType; it still uses ContextRevisionPointId, because no overload
        /// takes both a cache and an explicit point.
        /// </summary>
        public virtual WorkingTypeRevision GetWorkingType( IEntityRevisionCache entityRevisionCache ) =>
                RevisionQueryService.GetInverseRelationshipRevision<WorkingTypeRevision>(
                    _session, nameof(WorkingTypeRevision), "WorkingTypeRevision", "WorkingTypeId",
                    "WorkingTypeRevisionPointId", _workingType, ContextRevisionPointId, entityRevisionCache);

        /// <summary>
        /// Cache variant of WorkingDayTimeIntervals, same owner key and point.
        /// </summary>
        public virtual ReadOnlyCollection<WorkingDayTimeIntervalRevision> GetWorkingDayTimeIntervals( IEntityRevisionCache entityRevisionCache ) =>
                RevisionQueryService.GetOwnerPersistenRelationshipRevisions<WorkingDayTimeIntervalRevision>(
                    _session, nameof(WorkingDayTimeIntervalRevision), "WorkingDayTimeIntervalRevision", "WorkingDayTimeIntervalId", "WorkingDay",
                    "WorkingDayTimeIntervalRevisionPointId", _workingDayId, ContextRevisionPointId, entityRevisionCache);

        /// <summary>
        /// Cache variant of User, same arguments plus the cache.
        /// </summary>
        public virtual UserRevision GetUser( IEntityRevisionCache entityRevisionCache ) =>
                RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(
                    _session, nameof(IElementRevision), "UserRevision", "UserId",
                    "UserRevisionPointId", _user, ContextRevisionPointId, entityRevisionCache);

        /// <summary>
        /// Cache variant of Project, same arguments plus the cache.
        /// </summary>
        public virtual ProjectRevision GetProject( IEntityRevisionCache entityRevisionCache ) =>
                RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(
                    _session, nameof(IElementRevision), "ProjectRevision", "ProjectId",
                    "ProjectRevisionPointId", _project, ContextRevisionPointId, entityRevisionCache);

        #endregion
    }
}
