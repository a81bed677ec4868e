using System;
using NHibernate;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Implementation class for WorkingDayTimeIntervalRevision
    /// </summary>
    [RevisionedEntityType(typeof(WorkingDayTimeInterval))]
    public class WorkingDayTimeIntervalRevision : NHibernate.Classic.ILifecycle, Ixtevo.RiaFramework.RiaServices.IRevision
    {
        #region Members

        // Backing field values
        private long _id;
        /// <summary>
        /// Nothing in this class assigns the backing fields apart from OnLoad, so their values come
        /// only from whatever loads the object; the revision is read as a snapshot.
        /// </summary>
        private long _workingDayTimeIntervalId;
        private long _version;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private System.Guid _cuid;
		private bool _deletedRevisionStub;
        private System.Guid _uuid;
		private bool _stub;
        private System.Guid _ouid;
		/// <summary>
		/// Revision point in which this snapshot was committed; OnLoad copies it into
		/// ContextRevisionPointId as the default point for relationship lookups.
		/// </summary>
		private long _workingDayTimeIntervalRevisionPointId;
        private System.DateTime _startTime;
        private System.DateTime _endTime;
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkingDayTimeIntervalType _workingDayTimeIntervalType;

        // Relationship identifiers
        protected System.Nullable<long> _workingWeekday;
		/// <summary>
		/// Only the id of the related day is held; it is resolved per access against a revision
		/// point. Null means no related day.
		/// </summary>
		protected System.Nullable<long> _workingDay;

        /// <summary>
        /// Set in OnLoad. Until then every relationship lookup receives a null session.
        /// </summary>
        protected ISession _session;
        
        #endregion

        #region Constructors, Endorsers and Validators
		
		public WorkingDayTimeIntervalRevision()
        {
        }

        #endregion

        #region Properties

        
        public virtual long Id
        {
            get { return _id; }
        }

        public virtual long WorkingDayTimeIntervalId
        {
            get { return _workingDayTimeIntervalId; }
        }

        public virtual long Version
        {
            get { return _version; }
        }
        

    	/// <summary>
        /// Property returning the value of EntityVersion for this WorkingDayTimeIntervalRevision.
        /// </summary>
        public virtual long EntityVersion
        {
            get { return _entityVersion; }
        }

        public virtual EntityRevisionKind RevisionKind
        {
            get { return _revisionKind; }
        }

        /// <summary>
        /// Property returning the current revision point id for this revisioned entity. This is either
        /// the revision point id in which this revision has been committed or the current active revision point id
        /// at runtime.
        /// </summary>
        
        public virtual long ContextRevisionPointId { get; set; }


        /// <summary>
        /// Property returning the id of matching Entity
        /// </summary>
        public virtual long OriginalId
        {
            get { return WorkingDayTimeIntervalId; }
        }


        /// <summary>
        /// Property returning cuid of WorkingDayTimeIntervalRevision
        /// </summary>
        public virtual System.Guid Cuid
        {
            get
            { 
				return this._cuid; 
            }
        }

		public virtual bool DeletedRevisionStub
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

        
        /// <summary>
        /// Property returning the value of Uuid for this WorkingDayTimeIntervalRevision.
        /// </summary>
        public virtual System.Guid Uuid
        {
            get { return _uuid; }
        }

		public virtual bool Stub
        {
            get { return _stub; }
        }

        
        /// <summary>
        /// Property returning the value of Ouid for this WorkingDayTimeIntervalRevision.
        /// </summary>
        public virtual System.Guid Ouid
        {
            get { return _ouid; }
        }

		public virtual long WorkingDayTimeIntervalRevisionPointId
        {
            get { return _workingDayTimeIntervalRevisionPointId; }
        }

        /// <summary>
        /// Implements the IRevision.RevisionPointId property.
        /// </summary>
		public virtual long RevisionPointId
        {
            get { return  WorkingDayTimeIntervalRevisionPointId; }
        }

        
        /// <summary>
        /// Property returning the value of StartTime for this WorkingDayTimeIntervalRevision.
        /// </summary>
        public virtual System.DateTime StartTime
        {
            get { return _startTime; }
        }
        

        public virtual System.DateTime EndTime
        {
            get { return _endTime; }
        }
        

        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkingDayTimeIntervalType WorkingDayTimeIntervalType
        {
            get { return _workingDayTimeIntervalType; }
        }
        

        /// <summary>
        /// Property accessing the matching WorkingWeekdayRevision for the WorkingWeekday composite relationship property. 
        /// </summary>
        // Get the matching entity revision.
        public virtual WorkingWeekdayRevision WorkingWeekday
        {
            get
            {
                // Resolves the weekday revision valid at ContextRevisionPointId, so the result
                // changes if that property is reassigned. Each read is a fresh lookup, so cache
                // the result when it is used in a loop.
                return Services.RevisionQueryService.GetInverseRelationshipRevision<WorkingWeekdayRevision>(_session, 
                    "WorkingWeekdayRevision", "WorkingWeekdayRevision", "WorkingWeekdayId", "WorkingWeekdayRevisionPointId", 
                    _workingWeekday, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Retrieve the matching WorkingWeekdayRevision.
        /// </summary>
        // Get the matching entity revision.
        public virtual WorkingWeekdayRevision GetWorkingWeekday(long contextRevisionPointId)
        {
            // Same lookup as the WorkingWeekday property, but at an explicit point, and it leaves
            // ContextRevisionPointId untouched.
            return Services.RevisionQueryService.GetInverseRelationshipRevision<WorkingWeekdayRevision>(_session, 
                "WorkingWeekdayRevision", "WorkingWeekdayRevision", "WorkingWeekdayId", "WorkingWeekdayRevisionPointId", 
                _workingWeekday, contextRevisionPointId);
        }



        /// <summary>
        /// Property accessing the matching WorkingDayRevision for the WorkingDay composite relationship property. 
        /// </summary>
        // Get the matching entity revision.
        public virtual WorkingDayRevision WorkingDay
        {
            get
            {
                // Resolves the day revision valid at ContextRevisionPointId; each read is a fresh
                // lookup.
                return Services.RevisionQueryService.GetInverseRelationshipRevision<WorkingDayRevision>(_session, 
                    "WorkingDayRevision", "WorkingDayRevision", "WorkingDayId", "WorkingDayRevisionPointId", 
                    _workingDay, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Retrieve the matching WorkingDayRevision.
        /// </summary>
        // Get the matching entity revision.
        public virtual WorkingDayRevision GetWorkingDay(long contextRevisionPointId)
        {
            // Explicit-point variant; ContextRevisionPointId is not changed.
            return Services.RevisionQueryService.GetInverseRelationshipRevision<WorkingDayRevision>(_session, 
                "WorkingDayRevision", "WorkingDayRevision", "WorkingDayId", "WorkingDayRevisionPointId", 
                _workingDay, contextRevisionPointId);
        }



        #endregion

        #region Methods

        /// <summary>
        /// Identity is the revision row Id alone, not the entity id or the revision point. Two
        /// revisions that have not been loaded both have Id 0 and therefore compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            WorkingDayTimeIntervalRevision other = obj as WorkingDayTimeIntervalRevision;
            if (other == null) return false;
            return Id == other.Id;
        }

        public static bool operator== ( WorkingDayTimeIntervalRevision item1, WorkingDayTimeIntervalRevision item2)
        {
            // The casts to object keep this null test from calling the overloaded operator and
            // recursing. Two null references compare equal.
            if ((object) item1 != null)
                return item1.Equals(item2);
            return (object) item2 == null;
        }
        public static bool operator!=( WorkingDayTimeIntervalRevision item1, WorkingDayTimeIntervalRevision item2)
        {
            return (!(item1 == item2));
        }

        public override int GetHashCode()
        {
            // Hashes the same key that Equals compares. For Id 42 the hashed string is the full
            // type name followed by "|42", so equal revisions always hash alike.
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.WorkingDayTimeIntervalRevision" + "|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// NHibernate ILifecycle interface implementation, see NHibernate.Classic.ILifecycle for detailed documentation.
        /// </summary>
        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            // Remembers the loading session, because the relationship getters and
            // GetWorkingWeekday/GetWorkingDay query through it.
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            
            // By default, related revisions are looked up at the point where this revision was
            // committed.
            ContextRevisionPointId = _workingDayTimeIntervalRevisionPointId;
            
		}

        /// <summary>
        /// NHibernate ILifecycle interface implementation, see NHibernate.Classic.ILifecycle for detailed documentation.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // Inserting is vetoed unless the NHibernate session carries a RiaSession; a plain
            // session can never write revisions.
            if (!s.TryGetRiaSession(out riaSession))
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }

            // Every bit of AllowGenericInsert must be set in Mode; a mode that has only some of
            // those bits still vetoes.
            if ((riaSession.Mode & RiaSessionMode.AllowRevisionAdd) != RiaSessionMode.AllowRevisionAdd)
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }

            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// NHibernate ILifecycle interface implementation, see NHibernate.Classic.ILifecycle for detailed documentation.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // Updates follow the same rule as saves: a RiaSession is required, or the update is
            // vetoed.
            if (!s.TryGetRiaSession(out riaSession))
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }

            // All bits of AllowGenericUpdate are required for the update to go through.
            if ((riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) != RiaSessionMode.AllowRevisionUpdate)
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }

            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// NHibernate ILifecycle interface implementation, see NHibernate.Classic.ILifecycle for detailed documentation.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // Deletes are vetoed when the session has no RiaSession.
            if (!s.TryGetRiaSession(out riaSession))
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }

            // All bits of AllowGenericDelete are required for the delete to go through.
            if ((riaSession.Mode & RiaSessionMode.AllowRevisionDelete) != RiaSessionMode.AllowRevisionDelete)
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }

            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
        

		/// <summary>
		/// Method returning the value of the WorkingWeekdayId for this entity.
		/// </summary>
		public virtual System.Nullable<long> GetWorkingWeekdayId()
        {
            return _workingWeekday;
        }
		/// <summary>
		/// Method returning the value of the WorkingDayId for this entity.
		/// </summary>
		public virtual System.Nullable<long> GetWorkingDayId()
        {
            return _workingDay;
        }


        /// <summary>
        /// Retrieve the matching WorkingWeekdayRevision with specified EntityRevisionCache.
        /// </summary>
        public virtual WorkingWeekdayRevision GetWorkingWeekday(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
        {
			// Same lookup as the WorkingWeekday property at ContextRevisionPointId, but routed
			// through the supplied cache, so repeated calls can share results.
			return Services.RevisionQueryService.GetInverseRelationshipRevision<WorkingWeekdayRevision>(_session, 
                "WorkingWeekdayRevision", "WorkingWeekdayRevision", "WorkingWeekdayId", "WorkingWeekdayRevisionPointId", 
                _workingWeekday, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Retrieve the matching WorkingDayRevision with specified EntityRevisionCache.
        /// </summary>
        public virtual WorkingDayRevision GetWorkingDay(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
        {
			// Same lookup as the WorkingDay property at ContextRevisionPointId, routed through the
			// supplied cache.
			return Services.RevisionQueryService.GetInverseRelationshipRevision<WorkingDayRevision>(_session, 
                "WorkingDayRevision", "WorkingDayRevision", "WorkingDayId", "WorkingDayRevisionPointId", 
                _workingDay, ContextRevisionPointId, entityRevisionCache);
        }

		#endregion
    }
}
