/*
 * Read-only snapshot of one WorkingWeekday entity at one revision point, holding its Weekday value
 * and the id of its calendar. The time intervals it owns and its calendar are fetched on demand
 * through RevisionQueryService, with the session and ContextRevisionPointId that OnLoad sets.
 * Overloads take an explicit revision point or an IEntityRevisionCache instead. Equality is by Id,
 * and saves, updates and deletes are vetoed unless the session's RiaSession mode allows them.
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
using NHibernate.Criterion;
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(WorkingWeekday))]
    public class WorkingWeekdayRevision : IRevision, ILifecycle
    {
        /// <summary>
        /// Primary key of this revision row; equality and hashing use only this.
        /// </summary>
        private long _id;
        private long _version;
        /// <summary>
        /// Id of the WorkingWeekday entity; it is returned as OriginalId and used as the owner key
        /// for the time interval lookup.
        /// </summary>
        private long _workingWeekdayId;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private Guid _cuid;
        private bool _deletedRevisionStub;
        private Guid _uuid;
        private bool _stub;
        /// <summary>
        /// Revision point at which this snapshot was recorded; OnLoad copies it into
        /// ContextRevisionPointId.
        /// </summary>
        private long _workingWeekdayRevisionPointId;
        private Guid _ouid;
        private Weekday _weekday;
        /// <summary>
        /// Foreign id of the calendar, null when there is none; Calendar and GetCalendar resolve it
        /// on each call.
        /// </summary>
        protected Nullable<long> _calendar;
        /// <summary>
        /// Only OnLoad assigns this in the code here; every navigation member passes it to
        /// RevisionQueryService.
        /// </summary>
        protected ISession _session;

        public virtual long Id => _id;
        public virtual long WorkingWeekdayId => _workingWeekdayId;
        public virtual long Version => _version;
        public WorkingWeekdayRevision()
        {
            // empty contructor for Hibernate
        }

        public virtual long EntityVersion => _entityVersion;
        public virtual EntityRevisionKind RevisionKind => _revisionKind;
        /// <summary>
        /// Point used by Calendar, WorkingDayTimeIntervals and the cache overloads; after OnLoad it
        /// is this revision's own point.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }
        /// <summary>
        /// The IRevision original id is the WorkingWeekday entity id, not this revision's Id.
        /// </summary>
        public virtual long OriginalId => WorkingWeekdayId;
        public virtual Guid Cuid => _cuid;
        public virtual Guid Uuid => _uuid;
        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }
        public virtual bool Stub => _stub;
        public virtual Guid Ouid => _ouid;
        public virtual long WorkingWeekdayRevisionPointId => _workingWeekdayRevisionPointId;
        public virtual long RevisionPointId => WorkingWeekdayRevisionPointId;
        public virtual Weekday Weekday => _weekday;

        /// <summary>
        /// Owner lookup with the entity id _workingWeekdayId under the owner name WorkingWeekday;
        /// WorkingDayRevision queries the same interval revision type under the owner name
        /// WorkingDay.
        /// </summary>
        public virtual ReadOnlyCollection<WorkingDayTimeIntervalRevision> WorkingDayTimeIntervals => RevisionQueryService.GetOwnerPersistenRelationshipRevisions<WorkingDayTimeIntervalRevision>(_session, nameof(WorkingDayTimeIntervalRevision), "WorkingDayTimeIntervalRevision", "WorkingDayTimeIntervalId", "WorkingWeekday", "WorkingDayTimeIntervalRevisionPointId", _workingWeekdayId, ContextRevisionPointId);
        /// <summary>
        /// Same interval lookup at a caller-given point, leaving ContextRevisionPointId as it is.
        /// </summary>
        public virtual ReadOnlyCollection<WorkingDayTimeIntervalRevision> GetWorkingDayTimeIntervals( Int64 contextRevisionPointId ) => RevisionQueryService.GetOwnerPersistenRelationshipRevisions<WorkingDayTimeIntervalRevision>(_session, nameof(WorkingDayTimeIntervalRevision), "WorkingDayTimeIntervalRevision", "WorkingDayTimeIntervalId", "WorkingWeekday", "WorkingDayTimeIntervalRevisionPointId", _workingWeekdayId, contextRevisionPointId);
        /// <summary>
        /// Resolves the calendar revision from _calendar at ContextRevisionPointId, querying again
        /// on each read.
        /// </summary>
        public virtual CalendarRevision Calendar => RevisionQueryService.GetInverseRelationshipRevision<CalendarRevision>(_session, nameof(CalendarRevision), "CalendarRevision", "CalendarId", "CalendarRevisionPointId", _calendar, ContextRevisionPointId);        
        
        /// <summary>
        /// A null or another type gives false; otherwise two revisions are equal exactly when their
        /// Ids match.
        /// </summary>
        public override bool Equals(object obj)
        {
            WorkingWeekdayRevision other = obj as WorkingWeekdayRevision;
            if (object.ReferenceEquals(other, null))
            {
                return false;
            }
            return this.Id == other.Id;
        }

        /// <summary>
        /// Null-safe comparison: both null gives true, and only one null gives false.
        /// </summary>
        public static bool operator ==(WorkingWeekdayRevision item1, WorkingWeekdayRevision item2)
        {
            if (!object.ReferenceEquals(item1, null))
            {
                return item1.Equals(item2);
            }
            return object.ReferenceEquals(item2, null);
        }

        public static bool operator !=(WorkingWeekdayRevision item1, WorkingWeekdayRevision item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Hashes the type name plus Id, for example "...WorkingWeekdayRevision|3" for Id 3, so
        /// equal Ids hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.WorkingWeekdayRevision|" + this.Id.ToString()).GetHashCode();
        }

        #region CalendarRevision

        /// <summary>
        /// Calendar lookup at an explicit revision point instead of ContextRevisionPointId.
        /// </summary>
        public virtual CalendarRevision GetCalendar( Int64 contextRevisionPointId ) => RevisionQueryService.GetInverseRelationshipRevision<CalendarRevision>(_session, nameof(CalendarRevision), "CalendarRevision", "CalendarId", "CalendarRevisionPointId", _calendar, contextRevisionPointId);

        #endregion CalendarRevision

        #region ILifecycle Members

        /// <summary>
        /// Called by NHibernate after loading; it stores the session for the lookups and sets their
        /// default point to this revision's own.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (!object.ReferenceEquals(_session, s))
            {
                _session = s;
            }
            ContextRevisionPointId = WorkingWeekdayRevisionPointId;
        }

        /// <summary>
        /// Allows an insert only with a RiaSession whose Mode has AllowRevisionAdd; otherwise it is
        /// vetoed.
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
        /// Update gate, keyed on AllowRevisionUpdate.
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
        /// Delete gate, keyed on AllowRevisionDelete.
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

        #region Support for stored procedures

        /// <summary>
        /// Returns the raw calendar id without a query; null means no calendar.
        /// </summary>
        public virtual Nullable<long> GetCalendarId()
        {
            return _calendar;
        }

        #endregion

        #region APIs with cache support

        /// <summary>
        /// Cache variant of WorkingDayTimeIntervals, still at ContextRevisionPointId.
        /// </summary>
        public virtual ReadOnlyCollection<WorkingDayTimeIntervalRevision> GetWorkingDayTimeIntervals( IEntityRevisionCache entityRevisionCache ) =>
                RevisionQueryService.GetOwnerPersistenRelationshipRevisions<WorkingDayTimeIntervalRevision>(
                    _session, nameof(WorkingDayTimeIntervalRevision), "WorkingDayTimeIntervalRevision", "WorkingDayTimeIntervalId", "WorkingWeekday",
                    "WorkingDayTimeIntervalRevisionPointId", _workingWeekdayId, ContextRevisionPointId, entityRevisionCache);

        /// <summary>
        /// Cache variant of Calendar; the point is ContextRevisionPointId, since this overload
        /// takes no explicit point.
        /// </summary>
        public virtual CalendarRevision GetCalendar( IEntityRevisionCache entityRevisionCache ) =>
                RevisionQueryService.GetInverseRelationshipRevision<CalendarRevision>(
                    _session, nameof(CalendarRevision), "CalendarRevision", "CalendarId", "CalendarRevisionPointId", _calendar, 
                    ContextRevisionPointId, entityRevisionCache);

        #endregion
    }
}
