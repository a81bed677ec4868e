namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    
    using NHibernate;
    
    using Contracts;
    using Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Services;
    
    /// <summary>
    /// Read-only snapshot of one GeographicalRegion at one revision point. NHibernate fills the
    /// private fields, and only DeletedRevisionStub and ContextRevisionPointId can be set from
    /// outside.
    /// </summary>
    [RevisionedEntityType(typeof(GeographicalRegion))]
    public class GeographicalRegionRevision : NHibernate.Classic.ILifecycle, IRevision
    {
        #region Constructors and destructors
        /// <summary>
        /// Default constructor for GeographicalRegionRevision
        /// </summary>
        public GeographicalRegionRevision() : base()
        { }
        #endregion
        #region Properties
        /// <summary>
        /// Id on revision table for GeographicalRegion
        /// </summary>
        public virtual long Id
        {
            get
            {
                return this._id;
            }// public get
        }
        
        /// <summary>
        /// Original id for GeographicalRegion
        /// </summary>
        public virtual long GeographicalRegionId
        {
            get
            {
                return this._geographicalRegionId;
            }// public get
        }
        
        /// <summary>
        /// Revision version for GeographicalRegion
        /// </summary>
        public virtual long Version
        {
            get
            {
                return this._version;
            }// public get
        }
        
        /// <summary>
        /// Original version for GeographicalRegion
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
            // Revision point that the relationship properties resolve against. OnLoad sets it to
            // this snapshot's own revision point, and callers may move it to see related records
            // as they stood at another point.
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
                // Satisfies IRevision with the id of the live GeographicalRegion, not the row id
                // of this revision table (Id).
                return GeographicalRegionId;
            }// public get
        }
        
        /// <summary>
        /// Cuid for GeographicalRegion
        /// </summary>
        public virtual System.Guid Cuid
        {
            get
            {
                return this._cuid;
            }// public get
        }
        
        /// <summary>
        /// Deleted revision stub for GeographicalRegion
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get
            {
                return this._deletedRevisionStub;
            }// public get
            // The only writable stored field, so a loaded snapshot can be marked as a deleted stub
            // without touching its other values.
            set
            {
                this._deletedRevisionStub = value;
            }// public set
        }
        
        /// <summary>
        /// Uuid for GeographicalRegion
        /// </summary>
        public virtual System.Guid Uuid
        {
            get
            {
                return this._uuid;
            }// public get
        }
        
        /// <summary>
        /// Ouid for GeographicalRegion
        /// </summary>
        public virtual System.Guid Ouid
        {
            get
            {
                return this._ouid;
            }// public get
        }
        
        /// <summary>
        /// Revision point id for GeographicalRegion
        /// </summary>
        public virtual long GeographicalRegionRevisionPointId
        {
            get
            {
                return this._geographicalRegionRevisionPointId;
            }// public get
        }
        
        /// <summary>
        /// Stub for GeographicalRegion
        /// </summary>
        public virtual bool Stub
        {
            get
            {
                return this._stub;
            }// public get
        }
        
        /// <summary>
        /// Revision point id for GeographicalRegion
        /// </summary>
        public virtual long RevisionPointId
        {
            get
            {
                // Satisfies IRevision, so generic revision code can read the revision point
                // without knowing the entity-specific property name.
                return GeographicalRegionRevisionPointId;
            }// public get
        }
        
        /// <summary>
        /// Gets the Name from revisions.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return this._name;
            }// public get
        }
        
        /// <summary>
        /// Gets the Culture from revisions.
        /// </summary>
        public virtual string Culture
        {
            get
            {
                return this._culture;
            }// public get
        }
        
        /// <summary>
        /// Gets all the OrganizationRevision from revisions which refers to this entity.
        /// </summary>
        public virtual ReadOnlyCollection<OrganizationRevision> Organizations
        {
            get
            {
                // Runs a query on every read, using the session captured in OnLoad. An instance
                // that was never loaded through NHibernate has no session to query with.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<OrganizationRevision>(this._session, "IElementRevision", "OrganizationRevision", "OrganizationId", "GeographicalRegion", "OrganizationRevisionPointId", this._geographicalRegionId, ContextRevisionPointId);
            }// public get
        }
        
        /// <summary>
        /// Gets all the OrganizationRevision from revisions which refers to this entity.
        /// </summary>
        public virtual ReadOnlyCollection<OrganizationRevision> GetOrganizations(long contextRevisionPointId)
        {
            // Same query as Organizations, but at the given revision point instead of
            // ContextRevisionPointId, and without changing the stored context.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<OrganizationRevision>(this._session, "IElementRevision", "OrganizationRevision", "OrganizationId", "GeographicalRegion", "OrganizationRevisionPointId", this._geographicalRegionId, contextRevisionPointId);
        }// GetOrganizations
        
        /// <summary>
        /// Gets all the ProjectRevision from revisions which refers to this entity.
        /// </summary>
        public virtual ReadOnlyCollection<ProjectRevision> Projects
        {
            get
            {
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "GeographicalRegion", "ProjectRevisionPointId", this._geographicalRegionId, ContextRevisionPointId);
            }// public get
        }
        
        /// <summary>
        /// Gets all the ProjectRevision from revisions which refers to this entity.
        /// </summary>
        public virtual ReadOnlyCollection<ProjectRevision> GetProjects(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "GeographicalRegion", "ProjectRevisionPointId", this._geographicalRegionId, contextRevisionPointId);
        }// GetProjects
        
        /// <summary>
        /// Gets all the YearlyHolidaysRevision from revisions which refers to this entity.
        /// </summary>
        public virtual ReadOnlyCollection<YearlyHolidaysRevision> YearlyHolidays
        {
            get
            {
                // Unlike the Organization, Project and User lookups, the first name argument here
                // is "YearlyHolidaysRevision" rather than "IElementRevision". Keep each pair of
                // property and Get method in step when changing one of them.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<YearlyHolidaysRevision>(this._session, "YearlyHolidaysRevision", "YearlyHolidaysRevision", "YearlyHolidaysId", "GeographicalRegion", "YearlyHolidaysRevisionPointId", this._geographicalRegionId, ContextRevisionPointId);
            }// public get
        }
        
        /// <summary>
        /// Gets all the YearlyHolidaysRevision from revisions which refers to this entity.
        /// </summary>
        public virtual ReadOnlyCollection<YearlyHolidaysRevision> GetYearlyHolidays(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<YearlyHolidaysRevision>(this._session, "YearlyHolidaysRevision", "YearlyHolidaysRevision", "YearlyHolidaysId", "GeographicalRegion", "YearlyHolidaysRevisionPointId", this._geographicalRegionId, contextRevisionPointId);
        }// GetYearlyHolidays
        #endregion
        #region Public methods
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        public override bool Equals(object obj)
        {
            // A subclass or NHibernate proxy of this type still matches, because "as" accepts
            // derived types.
            GeographicalRegionRevision item = obj as GeographicalRegionRevision;
            if (item == null)
            {
                return false;
            }// if
            // Identity is the revision row Id only. Two snapshots with the same Id are equal even
            // if their other fields differ.
            return this.Id == item.Id;
        }// Equals
        
        /// <summary>
        /// Equality operator for GeographicalRegionRevision.
        /// </summary>
        public static bool operator ==(GeographicalRegionRevision item1, GeographicalRegionRevision item2)
        {
            // ReferenceEquals is used because "item1 == null" would call this operator again and
            // recurse without end.
            if (ReferenceEquals(item1, null))
            {
                return ReferenceEquals(item2, null);
            }// if
            return item1.Equals(item2);
        }// operator ==
        
        /// <summary>
        /// Inequality operator for GeographicalRegionRevision.
        /// </summary>
        public static bool operator !=(GeographicalRegionRevision item1, GeographicalRegionRevision item2)
        {
            return !(item1 == item2);
        }// operator !=
        
        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the type name plus Id, consistent with Equals. For example, Id 42 hashes the
            // string
            // "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.GeographicalRegionRevision|42",
            // so revisions of different types with the same Id get different hashes.
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.GeographicalRegionRevision|" + this.Id.ToString()).GetHashCode();
        }// GetHashCode
        
        /// <summary>
        /// Performs additional custom processes after loading an entity from the database.
        /// </summary>
        void NHibernate.Classic.ILifecycle.OnLoad(ISession s, object id)
        {
            // Keeps the loading session so the relationship properties can query later. It must be
            // set before anything reads those properties.
            if (!ReferenceEquals(this._session, s))
            {
                this._session = s;
            }// if
            // Defaults the relationship context to this snapshot's own point, so related records
            // come back as they stood when this revision was taken.
            ContextRevisionPointId = this._geographicalRegionRevisionPointId;
        }// OnLoad
        
        /// <summary>
        /// Perform additional actions when saving an entity to the database.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            // Vetoes the insert when the session carries no RiaSession, so plain NHibernate
            // sessions cannot write revision rows.
            if (!s.TryGetRiaSession(out riaSession))
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }// if
            // Mode is a flag set; the insert goes through only when the RevisionInsert bit is
            // present, whatever other bits are set too.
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
            // Same rule as OnSave, but requires the RevisionUpdate bit.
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
            // Same rule as OnSave, but requires the RevisionDelete bit.
            if ((riaSession.Mode & RiaSessionMode.RevisionDelete) == 0)
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }// if
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }// OnDelete
        #endregion

    #region Custom code

    /// <summary>
    /// Gets all the UserRevision from revisions which refers to this entity.
    /// </summary>
    public virtual ReadOnlyCollection<UserRevision> Users
    {
        get
        {
            // User lookup at the stored ContextRevisionPointId, built the same way as the
            // Organization and Project lookups.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<UserRevision>(this._session, "IElementRevision", "UserRevision", "UserId", "GeographicalRegion", "UserRevisionPointId", this._geographicalRegionId, ContextRevisionPointId);
        }
    }

    /// <summary>
    /// Gets all the UserRevision from revisions which refers to this entity.
    /// </summary>
    public virtual ReadOnlyCollection<UserRevision> GetUsers(long contextRevisionPointId)
    {
        return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<UserRevision>(this._session, "IElementRevision", "UserRevision", "UserId", "GeographicalRegion", "UserRevisionPointId", this._geographicalRegionId, contextRevisionPointId);
    }


        /// <summary>
        /// Gets the DefaultWebserviceAccessUrl from revisions.
        /// </summary>
        public virtual string DefaultWebserviceAccessUrl
        {
            get
            {
                return _defaultWebserviceAccessUrl;
            }// public get
        }
    
        
    /// <summary>
    /// Cache-backed variant. It always uses the stored ContextRevisionPointId, because it has no
    /// revision point parameter.
    /// </summary>
    public virtual ReadOnlyCollection<OrganizationRevision> GetOrganizations(IEntityRevisionCache entityRevisionCache)
    {
        return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<OrganizationRevision>(this._session, "IElementRevision", "OrganizationRevision", "OrganizationId", "GeographicalRegion", "OrganizationRevisionPointId", this._geographicalRegionId, ContextRevisionPointId, entityRevisionCache);
    }


    public virtual ReadOnlyCollection<ProjectRevision> GetProjects(IEntityRevisionCache entityRevisionCache)
    {
        return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "GeographicalRegion", "ProjectRevisionPointId", this._geographicalRegionId, ContextRevisionPointId, entityRevisionCache);
    }


    public virtual ReadOnlyCollection<UserRevision> GetUsers(IEntityRevisionCache entityRevisionCache)
    {
        return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<UserRevision>(this._session, "IElementRevision", "UserRevision", "UserId", "GeographicalRegion", "UserRevisionPointId", this._geographicalRegionId, ContextRevisionPointId, entityRevisionCache);
    }


    public virtual ReadOnlyCollection<YearlyHolidaysRevision> GetYearlyHolidays(IEntityRevisionCache entityRevisionCache)
    {
        // Uses the same name arguments as YearlyHolidays, with the cache passed through.
        return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<YearlyHolidaysRevision>(this._session, "YearlyHolidaysRevision", "YearlyHolidaysRevision", "YearlyHolidaysId", "GeographicalRegion", "YearlyHolidaysRevisionPointId", this._geographicalRegionId, ContextRevisionPointId, entityRevisionCache);
    }


    #endregion  // Custom code

        #region Private member variables
        private long _id;
        private long _geographicalRegionId;
        private long _version;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private Guid _cuid;
        private bool _deletedRevisionStub;
        private Guid _uuid;
        private bool _stub;
        private long _geographicalRegionRevisionPointId;
        private Guid _ouid;
        private string _name;
        private string _culture;
        /// <summary>
        /// Protected and set only in OnLoad, and every relationship query depends on it.
        /// </summary>
        protected NHibernate.ISession _session;
        private string _defaultWebserviceAccessUrl;

        #endregion
    }
}
