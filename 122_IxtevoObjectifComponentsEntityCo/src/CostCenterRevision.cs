/*
 * Read-only revision record of a cost center, holding its id, revision point, two flags and short
 * name, with owned child collections of resource and working-time revisions fetched on demand.
 * Each collection is queried through RevisionQueryService with this cost center's id, either at
 * the instance's ContextRevisionPointId, at a point the caller gives, or at the context point
 * together with an entity revision cache. Nothing is stored between calls, so every read of a
 * collection property runs a new query.
 */
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Marks this class as the revision type of the CostCenter entity.
    /// </summary>
    [RevisionedEntityType(typeof(CostCenter))]
    public class CostCenterRevision : IElementRevision
    {
    	// CostCenterRevisionPointId and CostCenterId are properties.
    	private long _costCenterRevisionPointId;
    	/// <summary>
    	/// Id of the revisioned cost center; used as the owner key in every child-collection query
    	/// below.
    	/// </summary>
    	private long _costCenterId;
    	// AssignUsersAutomatically is a property.
    	private bool _assignUsersAutomatically;
    	// IsDisabled is a property.
    	private bool _isDisabled;
    	// ShortName is a property.
    	private string _shortName;
    	// OwnerRelationship CostCenterResources is a property.
    	
    	#region Constructors
    	
    	public CostCenterRevision() : base()
    	{
    	}
    	
    	#endregion
    	
    	#region Properties
    	
    	public virtual long CostCenterRevisionPointId
    	{
    		get { return _costCenterRevisionPointId; }
    	}
    	public virtual long CostCenterId
    	{
    		get { return _costCenterId; }
    	}
    	public virtual bool AssignUsersAutomatically
    	{
    		get { return _assignUsersAutomatically; }
    	}
    	public virtual bool IsDisabled
    	{
    		get { return _isDisabled; }
    	}
    	/// <summary>
    	/// Passes the child revision type, its id and revision-point names and the name of its
    	/// CostCenter reference, so resource revisions that point at this cost center are returned
    	/// as of ContextRevisionPointId.
    	/// </summary>
    	public virtual ReadOnlyCollection<CostCenterResourceRevision> CostCenterResources
    	{
    		get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CostCenterResourceRevision>(_session, "CostCenterResourceRevision", "CostCenterResourceRevision", "CostCenterResourceId", "CostCenter", "CostCenterResourceRevisionPointId", _costCenterId, ContextRevisionPointId); }
    	}
    	
    	/// <summary>
    	/// Same query at an explicit revision point, leaving ContextRevisionPointId untouched.
    	/// </summary>
    	public virtual ReadOnlyCollection<CostCenterResourceRevision> GetCostCenterResources(long contextRevisionPointId)
    	{
    		return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CostCenterResourceRevision>(_session, "CostCenterResourceRevision", "CostCenterResourceRevision", "CostCenterResourceId", "CostCenter", "CostCenterResourceRevisionPointId", _costCenterId, contextRevisionPointId);
    	}
    	/// <summary>
    	/// Same query at ContextRevisionPointId, with the cache also handed to
    	/// RevisionQueryService.
    	/// </summary>
    	public virtual ReadOnlyCollection<CostCenterResourceRevision> GetCostCenterResources(IEntityRevisionCache entityRevisionCache)
    	{
    		return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CostCenterResourceRevision>(_session, "CostCenterResourceRevision", "CostCenterResourceRevision", "CostCenterResourceId", "CostCenter", "CostCenterResourceRevisionPointId", _costCenterId, ContextRevisionPointId, entityRevisionCache);
    	}
    	// OwnerRelationship CostCenterWorkingTimes is a property.
    	public virtual ReadOnlyCollection<CostCenterWorkingTimeRevision> CostCenterWorkingTimes
    	{
    		// Same pattern as CostCenterResources, for working-time revisions whose CostCenter
    		// reference points at this cost center.
    		get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CostCenterWorkingTimeRevision>(_session, "CostCenterWorkingTimeRevision", "CostCenterWorkingTimeRevision", "CostCenterWorkingTimeId", "CostCenter", "CostCenterWorkingTimeRevisionPointId", _costCenterId, ContextRevisionPointId); }
    	}
    	
    	public virtual ReadOnlyCollection<CostCenterWorkingTimeRevision> GetCostCenterWorkingTimes(long contextRevisionPointId)
    	{
    		return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CostCenterWorkingTimeRevision>(_session, "CostCenterWorkingTimeRevision", "CostCenterWorkingTimeRevision", "CostCenterWorkingTimeId", "CostCenter", "CostCenterWorkingTimeRevisionPointId", _costCenterId, contextRevisionPointId);
    	}
    	/// <summary>
    	/// Working-time query at ContextRevisionPointId, with the cache also handed to
    	/// RevisionQueryService.
    	/// </summary>
    	public virtual ReadOnlyCollection<CostCenterWorkingTimeRevision> GetCostCenterWorkingTimes(IEntityRevisionCache entityRevisionCache)
    	{
    		return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CostCenterWorkingTimeRevision>(_session, "CostCenterWorkingTimeRevision", "CostCenterWorkingTimeRevision", "CostCenterWorkingTimeId", "CostCenter", "CostCenterWorkingTimeRevisionPointId", _costCenterId, ContextRevisionPointId, entityRevisionCache);
    	}
    	public virtual string ShortName
    	{
    		get { return _shortName; }
    	}
    	
    	#endregion
    	
    	#region Methods
    	
    	#endregion
    }
}
