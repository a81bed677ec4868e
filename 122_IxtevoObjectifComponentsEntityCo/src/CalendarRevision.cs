/*
 * Holds one stored revision of a calendar: scalar values such as working time, time unit, type and
 * validity dates, plus the ids of the user, project user, resource pool user and project it
 * referred to at that point. NHibernate loads the fields, and ILifecycle.OnLoad keeps the loading
 * session and sets ContextRevisionPointId to this revision's own point. Each relationship member
 * passes that session and a revision point to RevisionQueryService, so related revisions are
 * resolved as of that point unless the caller supplies another point or an IEntityRevisionCache.
 * Relationship members need OnLoad to have run first, because _session is only assigned there.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions {
    /// <summary>
    /// Ties this revision class to the Calendar entity type it records revisions of.
    /// </summary>
    [RevisionedEntityType(typeof(Calendar))]
    public class CalendarRevision: IRevision, ILifecycle {
        #region Field definitions.

        /// <summary>
        /// Row id of this revision record, which Equals, GetHashCode and both operators compare on;
        /// it differs from _calendarId, which identifies the calendar entity itself.
        /// </summary>
        private long _id;
        private long _version;
        private long _entityVersion;
        private long _availabilityId;
        private EntityRevisionKind _revisionKind;
        private System.Guid _cuid;
        private bool _deletedRevisionStub;
        private System.Guid _uuid;
        private System.Guid _ouid;
        private long _calendarRevisionPointId;
        private bool _stub;
        private long _availabilityRevisionPointId;
        private TimeUnit _availableWorkingTimeUnit;
        private CalendarType _calendarType;
        private long _availableWorkingTime;
        private System.Nullable<System.DateTime> _validFromDate;
        private System.Nullable<System.DateTime> _validToDate;
        /// <summary>
        /// Nullable foreign keys of related entities, read as stored in this revision; the matching
        /// Get...Id methods return them without querying.
        /// </summary>
        protected System.Nullable<long> _user;
        protected System.Nullable<long> _projectUser;
        protected System.Nullable<long> _resourcePoolUser;
        /// <summary>
        /// Session captured in OnLoad and reused by every relationship query; it stays null on
        /// instances that were not loaded through NHibernate.
        /// </summary>
        protected ISession _session;
        /// <summary>
        /// Id of the calendar entity this revision belongs to; it is the owner key for the working
        /// weekday query and is exposed as both CalendarId and OriginalId.
        /// </summary>
        private long _calendarId;
        protected System.Nullable<long> _project;
        
        #endregion

        #region Construcors

         /// <summary>
         /// Members are virtual so NHibernate can build lazy-loading proxies that override them.
         /// </summary>
         public virtual long Id{
            get { return _id; }
        }

        public virtual long AvailabilityId {
            get { return _availabilityId; }
        }
        
        /// <summary>
        /// Parameterless constructor that NHibernate uses to create instances before filling the
        /// fields.
        /// </summary>
        public CalendarRevision():base() {
            
        }
       
        #endregion

        /// <summary>
        /// global operation number deduced from OperationType
        /// - operation version for deleted entities contains the persisted entity data.
        /// - globalset version containt he last occurance of globalset
        /// </summary>
        public virtual long Version {
             get { return _version; }
        }

        public virtual long EntityVersion {
            get { return _entityVersion; }
        }

        public virtual EntityRevisionKind RevisionKind {
            get { return _revisionKind; }
        }

        /// <summary>
        /// Revision point used by the parameterless relationship properties; OnLoad overwrites it
        /// with _calendarRevisionPointId on every load, so set it after loading to view related
        /// data at another point.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }
        
        /// <summary>
        /// Returns the calendar entity id rather than Id, which is the id of this revision row.
        /// </summary>
        public virtual long OriginalId{
            get { return CalendarId; }
        }

        public virtual System.Guid Cuid {
            get { return _cuid; }
        }
        public virtual bool DeletedRevisionStub {
            get { return _deletedRevisionStub; }
            set {
                _deletedRevisionStub = value;
            }
        }

        public virtual System.Guid Uuid {
            get { return _uuid; }
        }
        public virtual System.Guid Ouid {
            get { return _ouid; }
        }
        
        public virtual bool Stub {
            get { return _stub; }
        }

        public virtual long CalendarRevisionPointId {
            get { return _calendarRevisionPointId; }
        }
        
        /// <summary>
        /// Same value as CalendarRevisionPointId, exposed under the name the revision contract
        /// uses.
        /// </summary>
        public virtual long RevisionPointId {
            get { return CalendarRevisionPointId; }
        }

        public virtual long AvailabilityRevisionPointId {
            get { return _availabilityRevisionPointId; }
        }

        public virtual TimeUnit AvailableWorkingTimeUnit {
            get { return _availableWorkingTimeUnit; }
        }

        public virtual CalendarType CalendarType {
            get { return _calendarType; }
        }

        public virtual long AvailableWorkingTime {
            get { return _availableWorkingTime; }
        }

        public virtual System.Nullable<System.DateTime> ValidFromDate {
            get { return _validFromDate; }
        }

        public virtual System.Nullable<System.DateTime> ValidToDate {
            get { return _validToDate; }
        }

        /// <summary>
        /// Collects the weekday revisions owned by this calendar (owner key _calendarId) as they
        /// stood at ContextRevisionPointId; every read runs the query again.
        /// </summary>
        public virtual ReadOnlyCollection<WorkingWeekdayRevision> WorkingWeekdays {
            get {
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<WorkingWeekdayRevision>(
                    _session,"WorkingWeekdayRevision","WorkingWeekdayRevision","WorkingWeekdayId", "Calendar", "WorkingWeekdayRevisionPointId",
                    _calendarId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Same query as WorkingWeekdays, but at the given revision point instead of
        /// ContextRevisionPointId.
        /// </summary>
        public virtual ReadOnlyCollection<WorkingWeekdayRevision> GetWorkingWeekdays(long contextRevisionPointId) {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<WorkingWeekdayRevision>(
                    _session,"WorkingWeekdayRevision","WorkingWeekdayRevision","WorkingWeekdayId", "Calendar", "WorkingWeekdayRevisionPointId",
                    _calendarId, contextRevisionPointId);
        }

        /// <summary>
        /// Resolves the user revision that _user points to, as it stood at ContextRevisionPointId;
        /// ProjectUser, ResourcePoolUser and Project below follow the same pattern with their own
        /// key fields.
        /// </summary>
        public virtual UserRevision User {
            get {
                return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(
                    _session,
                    "IElementRevision", 
                    "UserRevision",
                    "UserId", 
                    "UserRevisionPointId",
                    _user, ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Variant taking an explicit revision point, which leaves ContextRevisionPointId
        /// unchanged.
        /// </summary>
        public virtual UserRevision GetUser(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(
                    _session,
                    "IElementRevision", 
                    "UserRevision",
                    "UserId", 
                    "UserRevisionPointId",
                    _user, contextRevisionPointId);
        }

        public virtual ProjectUserRevision ProjectUser {
            get {
                return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(
                    _session,
                    "IElementRevision", 
                    "ProjectUserRevision",
                    "ProjectUserId", 
                    "ProjectUserRevisionPointId",
                    _projectUser, ContextRevisionPointId);
            }
        }
        
        public virtual ProjectUserRevision GetProjectUser(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(
                    _session,
                    "IElementRevision", 
                    "ProjectUserRevision",
                    "ProjectUserId", 
                    "ProjectUserRevisionPointId",
                    _projectUser, contextRevisionPointId);
        }

        public virtual ResourcePoolUserRevision ResourcePoolUser {
            get {
                return RevisionQueryService.GetInverseRelationshipRevision<ResourcePoolUserRevision>(
                    _session,
                    "IElementRevision", 
                    "ResourcePoolUserRevision",
                    "ResourcePoolUserId", 
                    "ResourcePoolUserRevisionPointId",
                    _resourcePoolUser, ContextRevisionPointId);
            }
        }
        
        public virtual ResourcePoolUserRevision GetResourcePoolUser(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<ResourcePoolUserRevision>(
                    _session,
                    "IElementRevision", 
                    "ResourcePoolUserRevision",
                    "ResourcePoolUserId", 
                    "ResourcePoolUserRevisionPointId",
                    _resourcePoolUser, contextRevisionPointId);
        }

        /// <summary>
        /// Two revisions are equal when their revision row Ids match; the calendar id and the other
        /// fields are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            CalendarRevision other = obj as CalendarRevision;
            
            if (other == null)
            {
                return false;
            }

            return this.Id == other.Id;
        }

        /// <summary>
        /// Hashes a string built from the type prefix and Id, so instances with equal Ids get equal
        /// hash codes, as Equals requires; for Id 42 the hashed string ends in "|42".
        /// </summary>
        public override int GetHashCode()
        {
            return String.Format(@"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.AvailabilityRevision|{0}", Id).GetHashCode();
        }
        
        /// <summary>
        /// NHibernate calls this after loading the object, which gives the relationship members the
        /// session they query through.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Replaces the stored session only when a different session loaded the object.
            if (!Object.ReferenceEquals(_session, s)) {
                _session = s;
            }
            // Makes the relationship properties default to the revision point at which this
            // calendar revision was recorded.
            this.ContextRevisionPointId = _calendarRevisionPointId;
            return;
        }
        
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            // Without a RiaSession attached to the NHibernate session, the operation goes ahead
            // without a veto.
            if (!s.TryGetRiaSession(out riaSession))
            {
                return LifecycleVeto.NoVeto;
            }

            // Mode is a flag set; the AND result is zero when AllowRevisionAdd is not among its
            // flags, and the method then returns NoVeto.
            if ((riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == 0)
            {
                return LifecycleVeto.NoVeto;
            }

            return LifecycleVeto.Veto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            if (!s.TryGetRiaSession(out riaSession))
            {
                return LifecycleVeto.NoVeto;
            }

            // Same flag test as OnSave, using AllowRevisionUpdate.
            if ((riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0)
            {
                return LifecycleVeto.NoVeto;
            }

            return LifecycleVeto.Veto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            if (!s.TryGetRiaSession(out riaSession))
            {
                return LifecycleVeto.NoVeto;
            }

            // Same flag test as OnSave, using AllowRevisionDelete.
            if ((riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0)
            {
                return LifecycleVeto.NoVeto;
            }

            return LifecycleVeto.Veto;
        }

        
        #region Relationship Properties

        public virtual long CalendarId {
            get { return _calendarId; }
        }

        /// <summary>
        /// Resolves the project revision that _project points to, as it stood at
        /// ContextRevisionPointId.
        /// </summary>
        public virtual ProjectRevision Project {
            get {
                return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session,"IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, ContextRevisionPointId);
            }
        }

        public virtual ProjectRevision GetProject(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session,"IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, contextRevisionPointId);
        }

        #endregion

        /// <summary>
        /// Handles null on either side without throwing: a non-null left operand defers to Equals,
        /// which returns false for a null right operand, and two nulls compare equal.
        /// </summary>
        public static bool operator ==(CalendarRevision item1, CalendarRevision item2) {
            if (!object.ReferenceEquals(item1, null))
                    return item1.Equals(item2);
            else 
                 return object.ReferenceEquals(item2, null);
        }

        /// <summary>
        /// Defined as the negation of ==, so both operators share the same null handling.
        /// </summary>
        public static bool operator != (CalendarRevision item1, CalendarRevision item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Raw stored foreign key without any revision lookup; null when this revision had no user.
        /// </summary>
        public virtual System.Nullable<long> GetUserId() {
            return _user;
        }

        public virtual System.Nullable<long> GetProjectUserId() {
            return _projectUser;
        }

        public virtual System.Nullable<long> GetResourcePoolUserId() {
            return _resourcePoolUser;
        }

        public virtual System.Nullable<long> GetProjectId() {
            return _project;
        }

        /// <summary>
        /// Cache-aware variant of WorkingWeekdays at ContextRevisionPointId; the cache is passed
        /// through to RevisionQueryService together with the same keys.
        /// </summary>
        public virtual ReadOnlyCollection<WorkingWeekdayRevision> GetWorkingWeekdays(IEntityRevisionCache entityRevisionCache) {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<WorkingWeekdayRevision>(
                    _session,"WorkingWeekdayRevision","WorkingWeekdayRevision","WorkingWeekdayId", "Calendar", "WorkingWeekdayRevisionPointId",
                    _calendarId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Cache-aware variants of the inverse lookups, all resolved at ContextRevisionPointId
        /// rather than at an explicit point.
        /// </summary>
        public virtual UserRevision GetUser(IEntityRevisionCache entityRevisionCache) {
            return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(
                    _session,"IElementRevision", "UserRevision", "UserId",
                    "UserRevisionPointId",
                    _user, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual ProjectUserRevision GetProjectUser(IEntityRevisionCache entityRevisionCache) {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(
                    _session,"IElementRevision", "ProjectUserRevision", "ProjectUserId",
                    "ProjectUserRevisionPointId",
                    _projectUser, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual ResourcePoolUserRevision GetResourcePoolUser(IEntityRevisionCache entityRevisionCache) {
            return RevisionQueryService.GetInverseRelationshipRevision<ResourcePoolUserRevision>(
                    _session,"IElementRevision", "ResourcePoolUserRevision", "ResourcePoolUserId",
                    "ResourcePoolUserRevisionPointId",
                    _resourcePoolUser, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual ProjectRevision GetProject(IEntityRevisionCache entityRevisionCache) {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(
                    _session,"IElementRevision", "ProjectRevision", "ProjectId",
                    "ProjectRevisionPointId",
                    _project, ContextRevisionPointId, entityRevisionCache);
        }
    }
}
