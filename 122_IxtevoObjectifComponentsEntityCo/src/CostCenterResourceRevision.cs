/*
 * Read-only revision record of a cost-center resource, filled from stored fields and exposing the
 * resource's id, version, revision kind, stub flags and identifiers. Its User and CostCenter
 * references are held only as ids and resolved on every read through RevisionQueryService, using
 * the NHibernate session and revision point captured in OnLoad. An instance must therefore be
 * loaded by a session before those lookups can work. Equality and hashing rest solely on Id, and
 * the lifecycle hooks can veto save, update and delete depending on the mode flags of the attached
 * RiaSession.
 */
using log4net;
using NHibernate;
using NHibernate.Classic;
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(CostCenterResource))]
    public class CostCenterResourceRevision : ILifecycle, IRevision
    {
    	// Id and CostCenterResourceId is a property.
    	private long _id;
    	private long _costCenterResourceId;
    	// ReferenceToOne User is a property.
    	// ReferenceToOne CostCenter is a property.
    	// Version is a property.
    	private long _version;
    	// EntityVersion is a property.
    	private long _entityVersion;
    	// RevisionKind is a property.
    	private EntityRevisionKind _revisionKind;
    	// DeletedRevisionStub is a property.
    	private bool _deletedRevisionStub;
    	// Stub is a property.
    	private bool _stub;
    	// CostCenterResourceRevisionPointId is a property.
    	private long _costCenterResourceRevisionPointId;
    	// Uuid is a property.
    	private Guid _uuid;
    	// RevisionPointId is a property.
    	// Ouid is a property.
    	private Guid _ouid;
    	// Cuid is a property.
    	private Guid _cuid;
    	/// <summary>
    	/// Set only in OnLoad; every relationship lookup below passes it to RevisionQueryService,
    	/// so an instance created with the constructor and never loaded has no session for those
    	/// queries.
    	/// </summary>
    	protected ISession _session;
    	
    	#region Constructors
    	
    	public CostCenterResourceRevision() : base()
    	{
    	}
    	
    	#endregion
    	
    	#region Properties
    	
    	public virtual long Id
    	{
    		get { return _id; }
    	}
    	public virtual long CostCenterResourceId
    	{
    		get { return _costCenterResourceId; }
    	}
    	public virtual long Version
    	{
    		get { return _version; }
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
    	/// Revision point at which the related User and CostCenter are resolved by the
    	/// parameterless lookups; OnLoad seeds it with this record's own revision point, and
    	/// callers may reassign it to view the relations as of another point.
    	/// </summary>
    	public virtual long ContextRevisionPointId { get; set; }
    	/// <summary>
    	/// Id of the revisioned resource entity, as opposed to Id, which identifies this revision
    	/// row.
    	/// </summary>
    	public virtual long OriginalId { get { return this.CostCenterResourceId; } }
    	public virtual bool DeletedRevisionStub
    	{
    		get { return _deletedRevisionStub; }
    		set { _deletedRevisionStub = value; }
    	}
    	public virtual bool Stub
    	{
    		get { return _stub; }
    	}
    	public virtual long CostCenterResourceRevisionPointId
    	{
    		get { return _costCenterResourceRevisionPointId; }
    	}
    	public virtual Guid Uuid
    	{
    		get { return _uuid; }
    	}
    	/// <summary>
    	/// Same value as CostCenterResourceRevisionPointId.
    	/// </summary>
    	public virtual long RevisionPointId
    	{
    		get { return this.CostCenterResourceRevisionPointId; }
    	}
    	public virtual Guid Ouid
    	{
    		get { return _ouid; }
    	}
    	public virtual Guid Cuid
    	{
    		get { return _cuid; }
    	}
    	/// <summary>
    	/// Id of the referenced user, used as the key when resolving the User revision; read back
    	/// as-is by GetUserId.
    	/// </summary>
    	protected long _user;
    	public virtual UserRevision User
    	{
    		// Resolved anew on each read at ContextRevisionPointId, so changing that property
    		// changes which user revision is returned.
    		get { return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, "IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", _user, ContextRevisionPointId); }
    	}
    	
    	/// <summary>
    	/// Resolves the user at the given revision point instead of ContextRevisionPointId, leaving
    	/// the instance unchanged.
    	/// </summary>
    	public virtual UserRevision GetUser(long contextRevisionPointId)
    	{
    		return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, "IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", _user, contextRevisionPointId);
    	}
    	/// <summary>
    	/// Uses ContextRevisionPointId like the property, but also hands the cache to
    	/// RevisionQueryService.
    	/// </summary>
    	public virtual UserRevision GetUser(IEntityRevisionCache entityRevisionCache)
    	{
    		return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, "IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", _user, ContextRevisionPointId, entityRevisionCache);
    	}
    	/// <summary>
    	/// Id of the owning cost center; the column names passed below match those
    	/// CostCenterRevision exposes, which links a resource revision back to its cost center.
    	/// </summary>
    	protected long _costCenter;
    	public virtual CostCenterRevision CostCenter
    	{
    		get { return RevisionQueryService.GetInverseRelationshipRevision<CostCenterRevision>(_session, "IElementRevision", "CostCenterRevision", "CostCenterId", "CostCenterRevisionPointId", _costCenter, ContextRevisionPointId); }
    	}
    	
    	public virtual CostCenterRevision GetCostCenter(long contextRevisionPointId)
    	{
    		return RevisionQueryService.GetInverseRelationshipRevision<CostCenterRevision>(_session, "IElementRevision", "CostCenterRevision", "CostCenterId", "CostCenterRevisionPointId", _costCenter, contextRevisionPointId);
    	}
    	public virtual CostCenterRevision GetCostCenter(IEntityRevisionCache entityRevisionCache)
    	{
    		return RevisionQueryService.GetInverseRelationshipRevision<CostCenterRevision>(_session, "IElementRevision", "CostCenterRevision", "CostCenterId", "CostCenterRevisionPointId", _costCenter, ContextRevisionPointId, entityRevisionCache);
    	}
    	
        #endregion
        
    	#region Methods
    	
    	/// <summary>
    	/// Two revisions are equal when their Id values match, so two instances that were never
    	/// loaded, both with Id 0, compare equal.
    	/// </summary>
    	public override bool Equals(object obj)
    	{
    	    CostCenterResourceRevision item = obj as CostCenterResourceRevision;
    	
    	    if (item == null)
    	    {
    	        return false;
    	    }
    	
    	    return Id == item.Id;
    	}
    	
    	/// <summary>
    	/// Null-safe: two null operands are equal, a null and a non-null are not, otherwise Equals
    	/// decides.
    	/// </summary>
    	public static bool operator ==(CostCenterResourceRevision item1, CostCenterResourceRevision item2)
    	{
    	    if (ReferenceEquals(item1, null))
    	    {
    	        return ReferenceEquals(item2, null);
    	    }
    	
    	    return item1.Equals(item2);
    	}
    	
    	public static bool operator !=(CostCenterResourceRevision item1, CostCenterResourceRevision item2)
    	{
    	    return !(item1 == item2);
    	}

        /// <summary>
        /// Depends only on Id, matching Equals; for Id 42 it hashes the type name followed by
        /// "|42".
        /// </summary>
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CostCenterResourceRevision|" + this.Id.ToString()).GetHashCode();
        }
        
        #region ILifecycle
        /// <summary>
        /// Called by NHibernate after loading; keeps the session for later lookups and pins the
        /// lookup point to this revision's own point, so User and CostCenter show the relations as
        /// they were at this revision.
        /// </summary>
        void ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }

            this.ContextRevisionPointId = _costCenterResourceRevisionPointId;
        }

        /// <summary>
        /// Returns Veto when the session carries a RiaSession whose Mode has the AllowRevisionAdd
        /// bit set; with no RiaSession attached it returns NoVeto.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession session;
            if (s.TryGetRiaSession(out session) && (session.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
            {
                return LifecycleVeto.Veto;
            }

            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Same test as OnSave, using the AllowRevisionUpdate bit.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession session;
            if (s.TryGetRiaSession(out session) && (session.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
            {
                return LifecycleVeto.Veto;
            }

            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Same test as OnSave, using the AllowRevisionDelete bit.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession session;
            if (s.TryGetRiaSession(out session) && (session.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
            {
                return LifecycleVeto.Veto;
            }

            return LifecycleVeto.NoVeto;
        }
        #endregion
        
    	/// <summary>
    	/// Returns the stored id as a nullable value; since the field is a plain long this is never
    	/// null and is 0 when nothing was loaded.
    	/// </summary>
    	public virtual long? GetUserId()
    	{
    		return _user;
    	}
    	public virtual long? GetCostCenterId()
    	{
    		return _costCenter;
    	}
    	#endregion
    }
}
