namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using System.Linq;
    
    using NHibernate;
    
    using Contracts;
    using Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Services;
    
    /// <summary>
    /// Read-only snapshot of one YearlyHolidays record at one revision point. Writes go through the
    /// same RiaSession mode checks as GeographicalRegionRevision.
    /// </summary>
    [RevisionedEntityType(typeof(YearlyHolidays))]
    public class YearlyHolidaysRevision : NHibernate.Classic.ILifecycle, IRevision
    {
        #region Constructors and destructors
        /// <summary>
        /// Default constructor for YearlyHolidaysRevision
        /// </summary>
        public YearlyHolidaysRevision() : base()
        { }
        #endregion
        #region Properties
        /// <summary>
        /// Id on revision table for YearlyHolidays
        /// </summary>
        public virtual long Id
        {
            get
            {
                return this._id;
            }// public get
        }
        
        /// <summary>
        /// Original id for YearlyHolidays
        /// </summary>
        public virtual long YearlyHolidaysId
        {
            get
            {
                return this._yearlyHolidaysId;
            }// public get
        }
        
        /// <summary>
        /// Revision version for YearlyHolidays
        /// </summary>
        public virtual long Version
        {
            get
            {
                return this._version;
            }// public get
        }
        
        /// <summary>
        /// Original version for YearlyHolidays
        /// </summary>
        public virtual long EntityVersion
        {
            get
            {
                return this._entityVersion;
            }// public get
        }
        
        /// <summary>
        /// Revision kind of the revision.
        /// </summary>
        public virtual EntityRevisionKind RevisionKind
        {
            get
            {
                return this._revisionKind;
            }// public get
        }
        
        /// <summary>
        /// Gets or sets the ContextRevisionPointId of the Revision.
        /// </summary>
        public virtual long ContextRevisionPointId
        {
            // Revision point used to resolve GeographicalRegion. OnLoad sets it to this snapshot's
            // own point, and it can be reassigned afterwards.
            get;
            set;
        }
        
        /// <summary>
        /// Gets the original id.
        /// </summary>
        public virtual long OriginalId
        {
            get
            {
                // Satisfies IRevision with the live YearlyHolidays id, not the revision row Id.
                return YearlyHolidaysId;
            }// public get
        }
        
        /// <summary>
        /// Cuid for YearlyHolidays
        /// </summary>
        public virtual System.Guid Cuid
        {
            get
            {
                return this._cuid;
            }// public get
        }
        
        /// <summary>
        /// Deleted revision stub for YearlyHolidays
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get
            {
                return this._deletedRevisionStub;
            }// public get
            // Only stored field with a setter, so a snapshot can be flagged as a deleted stub
            // after loading.
            set
            {
                this._deletedRevisionStub = value;
            }// public set
        }
        
        /// <summary>
        /// Uuid for YearlyHolidays
        /// </summary>
        public virtual System.Guid Uuid
        {
            get
            {
                return this._uuid;
            }// public get
        }
        
        /// <summary>
        /// Stub for YearlyHolidays
        /// </summary>
        public virtual bool Stub
        {
            get
            {
                return this._stub;
            }// public get
        }
        
        /// <summary>
        /// Revision point id for YearlyHolidays
        /// </summary>
        public virtual long YearlyHolidaysRevisionPointId
        {
            get
            {
                return this._yearlyHolidaysRevisionPointId;
            }// public get
        }
        
        /// <summary>
        /// Ouid for YearlyHolidays
        /// </summary>
        public virtual System.Guid Ouid
        {
            get
            {
                return this._ouid;
            }// public get
        }
        
        /// <summary>
        /// Revision point id for YearlyHolidays
        /// </summary>
        public virtual long RevisionPointId
        {
            get
            {
                return YearlyHolidaysRevisionPointId;
            }// public get
        }
        
        /// <summary>
        /// Gets the Year from revisions.
        /// </summary>
        public virtual long Year
        {
            get
            {
                return this._year;
            }// public get
        }
        
        /// <summary>
        /// Gets the HolidaysAsICal from revisions.
        /// </summary>
        [LargeTextFormat("Undefined")]
        public virtual string HolidaysAsICal
        {
            // Raw holiday text as stored. Nothing here parses it.
            get
            {
                return this._holidaysAsICal;
            }// public get
        }
        
        /// <summary>
        /// Gets the GeographicalRegion from revisions which this entity is referring to.
        /// </summary>
        public virtual GeographicalRegionRevision GeographicalRegion
        {
            get
            {
                // Resolves the region this snapshot points to, as it stood at
                // ContextRevisionPointId. It queries on every read through the session set in
                // OnLoad.
                return RevisionQueryService.GetInverseRelationshipRevision<GeographicalRegionRevision>(this._session, "GeographicalRegionRevision", "GeographicalRegionRevision", "GeographicalRegionId", "GeographicalRegionRevisionPointId", this._geographicalRegion, ContextRevisionPointId);
            }// public get
        }
        
        /// <summary>
        /// Gets the GeographicalRegion from revisions which this entity is referring to.
        /// </summary>
        public virtual GeographicalRegionRevision GetGeographicalRegion(long contextRevisionPointId)
        {
            // Same lookup at an explicit revision point, and the stored context is left unchanged.
            return RevisionQueryService.GetInverseRelationshipRevision<GeographicalRegionRevision>(this._session, "GeographicalRegionRevision", "GeographicalRegionRevision", "GeographicalRegionId", "GeographicalRegionRevisionPointId", this._geographicalRegion, contextRevisionPointId);
        }// GetGeographicalRegion
        #endregion
        #region Public methods
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        public override bool Equals(object obj)
        {
            YearlyHolidaysRevision item = obj as YearlyHolidaysRevision;
            if (item == null)
            {
                return false;
            }// if
            // Equality is by revision row Id alone, matching GetHashCode below.
            return this.Id == item.Id;
        }// Equals
        
        /// <summary>
        /// Equality operator for YearlyHolidaysRevision.
        /// </summary>
        public static bool operator ==(YearlyHolidaysRevision item1, YearlyHolidaysRevision item2)
        {
            // ReferenceEquals avoids calling this operator again when checking for null.
            if (ReferenceEquals(item1, null))
            {
                return ReferenceEquals(item2, null);
            }// if
            return item1.Equals(item2);
        }// operator ==
        
        /// <summary>
        /// Inequality operator for YearlyHolidaysRevision.
        /// </summary>
        public static bool operator !=(YearlyHolidaysRevision item1, YearlyHolidaysRevision item2)
        {
            return !(item1 == item2);
        }// operator !=
        
        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // The type-name prefix keeps hashes apart from other revision types that share the
            // same Id. For example, Id 7 hashes "...YearlyHolidaysRevision|7".
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.YearlyHolidaysRevision|" + this.Id.ToString()).GetHashCode();
        }// GetHashCode
        
        /// <summary>
        /// Performs additional custom processes after loading an entity from the database.
        /// </summary>
        void NHibernate.Classic.ILifecycle.OnLoad(ISession s, object id)
        {
            // Must run before any GeographicalRegion read, because the lookup queries through this
            // session.
            if (!ReferenceEquals(this._session, s))
            {
                this._session = s;
            }// if
            // Related records default to the state at this snapshot's own revision point.
            ContextRevisionPointId = this._yearlyHolidaysRevisionPointId;
        }// OnLoad
        
        /// <summary>
        /// Perform additional actions when saving an entity to the database.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            // Without a RiaSession, the insert is vetoed.
            if (!s.TryGetRiaSession(out riaSession))
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }// if
            // The RevisionInsert flag must be set in Mode. Other flags set alongside it do not
            // matter.
            if ((riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == 0)
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }// if
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }// OnSave
        
        /// <summary>
        /// Perform additional actions when updating an entity in the database.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            if (!s.TryGetRiaSession(out riaSession))
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }// if
            // The update is allowed only when the RevisionUpdate flag is set.
            if ((riaSession.Mode & RiaSessionMode.RevisionUpdate) == 0)
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }// if
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }// OnUpdate
        
        /// <summary>
        /// Perform additional actions when deleting an entity in the database.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            if (!s.TryGetRiaSession(out riaSession))
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }// if
            // The delete is allowed only when the RevisionDelete flag is set.
            if ((riaSession.Mode & RiaSessionMode.RevisionDelete) == 0)
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }// if
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }// OnDelete
        #endregion

    #region Custom code

        /// <summary>
        /// Exposes the stored region id without running a query. The backing field is a
        /// non-nullable long, so the result always has a value.
        /// </summary>
        public virtual long? GetGeographicalRegionId()
        {
            return _geographicalRegion;
        }// GetGeographicalRegionId
    

        public virtual GeographicalRegionRevision GetGeographicalRegion(IEntityRevisionCache entityRevisionCache)
        {
            // Cache-backed lookup that always uses the stored ContextRevisionPointId.
            return RevisionQueryService.GetInverseRelationshipRevision<GeographicalRegionRevision>(this._session, "GeographicalRegionRevision", "GeographicalRegionRevision", "GeographicalRegionId", "GeographicalRegionRevisionPointId", this._geographicalRegion, ContextRevisionPointId, entityRevisionCache);
        }


    #endregion  // Custom code

        #region Private member variables
        private long _id;
        private long _yearlyHolidaysId;
        private long _version;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private Guid _uuid;
        private bool _deletedRevisionStub;
        private Guid _cuid;
        private bool _stub;
        private long _yearlyHolidaysRevisionPointId;
        private Guid _ouid;
        private long _year;
        private string _holidaysAsICal;
        /// <summary>
        /// Holds the live GeographicalRegion id, which the relationship lookups use to find the
        /// region revisions.
        /// </summary>
        protected long _geographicalRegion;
        protected NHibernate.ISession _session;

        #endregion
    }
}
