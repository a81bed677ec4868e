/*
 * Represents one stored revision of an activity working time record as a read-only snapshot: date,
 * actual working time, internal and external costs, and links to a project user and an activity.
 * When NHibernate loads an instance, OnLoad keeps the loading session and sets
 * ContextRevisionPointId to the row's own revision point. The relationship properties then pass
 * that session and point to RevisionQueryService to fetch the related revision as of that point.
 * Overloads that take a revision point or an IEntityRevisionCache let callers pick another point
 * or a cache without changing that state. Equality and hashing depend only on Id, and the
 * lifecycle hooks veto any save, update or delete that the current RiaSession mode does not allow.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using NHibernate;
    using NHibernate.Classic;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
    using System.Xml.Serialization;
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    
    
    /// <summary>
    /// Most meta fields below have only getters. Apart from DeletedRevisionStub and
    /// ContextRevisionPointId, callers cannot change a loaded revision through this class.
    /// </summary>
    [RevisionedEntityType(typeof(ActivityWorkingTime))]
    [Serializable()]
    public class ActivityWorkingTimeRevision : IRevision, ILifecycle
    {
        
        #region Constructor

        /// <summary>
        /// Every field keeps its default here, including a null session, so the relationship
        /// getters only have a session to query once OnLoad has run.
        /// </summary>
        public ActivityWorkingTimeRevision()
        {
        }

        #endregion //Constructor
        
        #region Property
        
        #region Revision Meta
        
        private long _id;
        public virtual long Id { get { return _id; } }

        private long _version;
        public virtual long Version { get { return _version; } }

        private long _entityVersion;
        public virtual long EntityVersion { get { return _entityVersion; } }

        private EntityRevisionKind _revisionKind;
        public virtual EntityRevisionKind RevisionKind { get { return _revisionKind; } }

        /// <summary>
        /// The RevisionPoint id that was used to load this object.
        /// </summary>
        public virtual long ContextRevisionPointId
        {
            // The setter lets a caller move the point that the parameterless relationship
            // properties resolve against. OnLoad overwrites it with the row's own revision point
            // on every load.
            get;
            set;
        }

        /// <summary>
        /// The corresponding ActivityWorkingTimeId of our "direct ancestor" Element.
        /// Can be used to identify the revision belonging to the same history, but not the same change level.
        /// </summary>
        public virtual long OriginalId { get { return ActivityWorkingTimeId; } }

        private System.Guid _cuid;
        public virtual System.Guid Cuid { get { return _cuid; } }

        private bool _deletedRevisionStub;
        /// <summary>
        /// This is the only revision meta field with a public setter, so callers can mark a loaded
        /// revision as a deleted stub.
        /// </summary>
        public virtual bool DeletedRevisionStub { get { return _deletedRevisionStub; } set { _deletedRevisionStub = value; } }
        
        private System.Guid _uuid;
        public virtual System.Guid Uuid { get { return _uuid; } }
        
        private long _activityWorkingTimeRevisionPointId;
        public virtual long ActivityWorkingTimeRevisionPointId { get { return _activityWorkingTimeRevisionPointId; } }

        private bool _stub;
        public virtual bool Stub { get { return _stub; } }

        /// <summary>
        /// Same value that OnLoad copies into ContextRevisionPointId, so the two are equal right
        /// after a load until a caller changes the context point.
        /// </summary>
        public virtual long RevisionPointId { get { return ActivityWorkingTimeRevisionPointId; } }

        #endregion // Revision Meta
        
        private System.Guid _ouid;
        public virtual System.Guid Ouid { get { return _ouid; } }
        
        private long _activityTimeRevisionPointId;
        
        public virtual long ActivityTimeRevisionPointId { get { return _activityTimeRevisionPointId; } }
        
        private long _activityTimeId;
        
        public virtual long ActivityTimeId { get { return _activityTimeId; } }
        
        private System.Nullable<DateTime> _dateValue;
        
        public virtual System.Nullable<DateTime> DateValue { get { return _dateValue; } }
        
        private long _actualWorkingTime;
        
        public virtual long ActualWorkingTime { get { return _actualWorkingTime; } }
        
        private double _internalCosts;
        
        public virtual double InternalCosts { get { return _internalCosts; } }
        
        /// <summary>
        /// Holds the related project user's id as a plain long. The activity link below is
        /// nullable, so only it can be absent.
        /// </summary>
        protected long _projectUser;
        
        /// <summary>
        /// Returns the project user revision.
        /// </summary>
        public virtual ProjectUserRevision ProjectUser
        {
            get
            {
                // Passes the session, the revision type name, the id and revision point column
                // names, the stored project user id and the current context point. Because the
                // point is read on each access, two reads separated by a change to
                // ContextRevisionPointId can return different revisions.
                return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(_session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", this._projectUser, this.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Same lookup as ProjectUser, but the caller supplies the revision point, so
        /// ContextRevisionPointId is left untouched.
        /// </summary>
        public virtual ProjectUserRevision GetProjectUser(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(_session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", this._projectUser, contextRevisionPointId);
        }
        
        /// <summary>
        /// Nullable id of the related activity; it is null when no activity is linked, and that
        /// null is passed unchanged to the lookup and to GetActivityId.
        /// </summary>
        protected System.Nullable<long> _activity;

        /// <summary>
        /// Returns the
        ///  revision.
        /// </summary>
        public virtual ActivityRevision Activity
        {
            get
            {
                return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(_session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._activity, this.ContextRevisionPointId);
            }
        }

        public virtual ActivityRevision GetActivity(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(_session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._activity, contextRevisionPointId);
        }
        
        #endregion //Property
        
        #region Methods

		public override bool Equals(object obj)
		{
			// The as cast turns null or any object of another type into null, so those cases
			// return false without comparing ids.
			ActivityWorkingTimeRevision item = obj as ActivityWorkingTimeRevision;
			
			// This test goes through the overloaded == operator below. With a null left operand,
			// that operator returns without calling Equals, so the check cannot recurse.
			if (item == null) 
			{
				return false;
			}
			
			// Only Id decides equality, so two instances of the same row loaded under different
			// context revision points are equal.
			return (this.Id == item.Id);
		}

        public override int GetHashCode()
		{
			// The hash string is a fixed prefix joined to the Id text, so for Id 42 the prefix
			// followed by "|42" is hashed. Only Id varies, so instances that Equals treats as
			// equal always hash alike.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityTimeRevision|" + this.Id.ToString()).GetHashCode();
		}

        #region NHibernate ILifeCycle

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // The session is stored so the relationship getters can query through it; the
            // reference check skips the assignment when the same session loads the object again.
            if (!object.ReferenceEquals(_session, s))
            {
                _session = s;
            }

            // Assign the revision point that was used to load this object
            this.ContextRevisionPointId = _activityWorkingTimeRevisionPointId;
        }
		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			RiaSession riaSession;
            // Vetoes unless the session carries a RiaSession whose Mode includes the
            // AllowRevisionAdd flag. The || short-circuits, so Mode is never read when the lookup
            // fails. For example, a Mode holding only AllowRevisionUpdate masks to 0, and the
            // insert is vetoed.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == 0)
            {
                return LifecycleVeto.Veto;
            }
			return LifecycleVeto.NoVeto;
		}
		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
            RiaSession riaSession;
            // Same rule as OnSave, but updates require the AllowRevisionUpdate flag.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0)
            {
                return LifecycleVeto.Veto;
            }
			return LifecycleVeto.NoVeto;
		}
		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
            RiaSession riaSession;
            // Deletes go through only when the RiaSession mode includes AllowRevisionDelete.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
		}
        #endregion

        #endregion //Methods

        /// <summary>
        /// Set in OnLoad and shared by every relationship getter and overload in this class.
        /// </summary>
        protected NHibernate.ISession _session;

        private double _externalCosts;
        
        public virtual double ExternalCosts { get { return _externalCosts; } }

        /// <summary>
        /// Equals
        /// </summary>
        public static bool operator ==(ActivityWorkingTimeRevision item1, ActivityWorkingTimeRevision item2)
        {
            // If both operands are null, the result is true. If only the left one is null, the
            // result is false. Otherwise Equals decides, and it also returns false when the right
            // operand is null.
            if (object.ReferenceEquals(item1, null))
            {
                return object.ReferenceEquals(item2, null);
            }
            return item1.Equals(item2);
        }

        /// <summary>
        /// Not equals
        /// </summary>
        public static bool operator != (ActivityWorkingTimeRevision item1, ActivityWorkingTimeRevision item2)
        {
            return !(item1 == item2);
        }

        private long _activityWorkingTimeId;
        
        public virtual long ActivityWorkingTimeId { get { return _activityWorkingTimeId; } }

        public virtual System.Nullable<Int64> GetProjectUserId()
        {
            // The long field converts implicitly to a nullable value, so this result always has a
            // value.
            return this._projectUser;
        }

        public virtual System.Nullable<Int64> GetActivityId()
        {
            // Returns null when no activity is linked.
            return this._activity;
        }
        /// <summary>
        /// Resolves at the current ContextRevisionPointId and hands the cache to
        /// RevisionQueryService along with the usual lookup arguments.
        /// </summary>
        public virtual ProjectUserRevision GetProjectUser(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(_session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", this._projectUser, this.ContextRevisionPointId, entityRevisionCache);
        }

        public virtual ActivityRevision GetActivity(IEntityRevisionCache entityRevisionCache)
        {
            // Cache-backed counterpart of the Activity property; a null _activity is passed
            // through as it is.
            return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(_session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._activity, this.ContextRevisionPointId, entityRevisionCache);
        }
    }
}
