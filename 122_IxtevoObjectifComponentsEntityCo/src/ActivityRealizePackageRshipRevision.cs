/*
 * Exposes one stored revision of an activity-realizes-package relationship as read-only values,
 * and looks up the revisions of the elements it links when asked. Every navigation member makes
 * the same RevisionQueryService.GetInverseMappingRelationshipRevision call. It passes _session,
 * the target revision name, that target's id and revision-point column names, one stored key
 * (_owner, _clientElement or _serverElement) and a revision point. The properties use
 * ContextRevisionPointId, while the Get methods take the revision point from the caller.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  using NHibernate;
  using NHibernate.Criterion;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServicesNHibernate;
  using Ixtevo.RiaFramework.RiaServices;

  [RevisionedEntityType(typeof(ActivityRealizePackageRship))]
  public partial class ActivityRealizePackageRshipRevision : IDependsRelationshipRevision
  {
// Generated implementation of RevisionedEntity

    private long _activityRealizePackageRshipRevisionPointId; 
	
	/// <summary>
	/// Identifies this one revision. The extension queries pass this property's name as the
	/// revision-point column. It has only a getter, so the value can come only from the backing
	/// field.
	/// </summary>
	public virtual long ActivityRealizePackageRshipRevisionPointId
	{
	  get
	  {
	    return _activityRealizePackageRshipRevisionPointId;
	  }
	}
	
    private long _activityRealizePackageRshipId; 
	
	/// <summary>
	/// Key of the relationship this revision belongs to. The extension lookups match this column
	/// against the live entity's Id.
	/// </summary>
	public virtual long ActivityRealizePackageRshipId
	{
	  get
	  {
	    return _activityRealizePackageRshipId;
	  }
	}
	
    /// <summary>
    /// Resolves the owning activity from _owner at ContextRevisionPointId. Nothing here caches the
    /// result, so every read calls the service again through _session.
    /// </summary>
    [Subsets(typeof(IElementRevision), "Owner")]
    public virtual ActivityRevision ParentActivity 
    {
          get 
          {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityRevision>(this._session,"ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._owner, this.ContextRevisionPointId);
          }
    }
    
    /// <summary>
    /// Same query as ParentActivity, but at the revision point the caller passes instead of
    /// ContextRevisionPointId.
    /// </summary>
    public virtual ActivityRevision GetParentActivity(long contextRevisionPointId)
    {  
      return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityRevision>(this._session,"ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._owner, contextRevisionPointId);
    }
    
    /// <summary>
    /// Client end of the depends relationship, resolved from _clientElement. It queries the same
    /// ActivityRevision names as ParentActivity but with a different key, so the two can return
    /// different activities.
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
    public virtual ActivityRevision Activity 
    {
          get 
          {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityRevision>(this._session,"ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._clientElement, this.ContextRevisionPointId);
          }
    }
    
    public virtual ActivityRevision GetActivity(long contextRevisionPointId)
    {  
      return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityRevision>(this._session,"ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._clientElement, contextRevisionPointId);
    }
    
    /// <summary>
    /// Server end, resolved from _serverElement. It is typed and queried through the
    /// interface-prefixed IPackageRevision names rather than a concrete revision class.
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
    public virtual IPackageRevision Package 
    {
          get 
          {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(this._session,"IPackageRevision", "IPackageId", "IPackageRevisionPointId", this._serverElement, this.ContextRevisionPointId);
          }
    }
    
    /// <summary>
    /// The caller picks the revision point. For example, passing ContextRevisionPointId gives the
    /// same result as the Package property.
    /// </summary>
    public virtual IPackageRevision GetPackage(long contextRevisionPointId)
    {  
      return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(this._session,"IPackageRevision", "IPackageId", "IPackageRevisionPointId", this._serverElement, contextRevisionPointId);
    }
    
  // End generated implementation of RevisionedEntity
}
}
