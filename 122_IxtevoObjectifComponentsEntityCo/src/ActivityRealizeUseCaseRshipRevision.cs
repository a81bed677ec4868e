/*
 * Exposes one stored revision of an activity-realizes-use-case relationship as read-only values:
 * its keys, its RelativeWorkload, and lookups of the linked element revisions. Each navigation
 * member calls RevisionQueryService.GetInverseMappingRelationshipRevision with _session, the
 * target revision's name and column names, one stored key (_owner, _clientElement or
 * _serverElement) and a revision point. The properties resolve at ContextRevisionPointId, while
 * the Get methods take the revision point from the caller.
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

  [RevisionedEntityType(typeof(ActivityRealizeUseCaseRship))]
  public partial class ActivityRealizeUseCaseRshipRevision : IDependsRelationshipRevision
  {
// Generated implementation of RevisionedEntity

    private long _activityRealizeUseCaseRshipRevisionPointId; 
	
	/// <summary>
	/// Identifies this particular revision. The extension queries use this name as the
	/// revision-point column.
	/// </summary>
	public virtual long ActivityRealizeUseCaseRshipRevisionPointId
	{
	  get
	  {
	    return _activityRealizeUseCaseRshipRevisionPointId;
	  }
	}
	
    private long _activityRealizeUseCaseRshipId; 
	
	/// <summary>
	/// Key of the relationship this revision belongs to. The extension lookups match it against the
	/// live entity's Id.
	/// </summary>
	public virtual long ActivityRealizeUseCaseRshipId
	{
	  get
	  {
	    return _activityRealizeUseCaseRshipId;
	  }
	}
	
    private double _relativeWorkload; 
	
	/// <summary>
	/// Workload value as stored in this revision. Only a getter exists, and it applies no range
	/// check or rounding.
	/// </summary>
	public virtual double RelativeWorkload
	{
	  get
	  {
	    return _relativeWorkload;
	  }
	}
	
    /// <summary>
    /// Owning activity, resolved from _owner at ContextRevisionPointId. Each read issues the
    /// service call again.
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
    /// Same query as ParentActivity, with the revision point supplied by the caller.
    /// </summary>
    public virtual ActivityRevision GetParentActivity(long contextRevisionPointId)
    {  
      return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityRevision>(this._session,"ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._owner, contextRevisionPointId);
    }
    
    /// <summary>
    /// Client end of the depends relationship, read from _clientElement. It uses the same
    /// ActivityRevision names as ParentActivity but a different key, so the results can differ.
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
    /// Server end, read from _serverElement and resolved through the interface-prefixed
    /// IUseCaseRevision names.
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
    public virtual IUseCaseRevision UseCase 
    {
          get 
          {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IUseCaseRevision>(this._session,"IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", this._serverElement, this.ContextRevisionPointId);
          }
    }
    
    /// <summary>
    /// For example, passing ContextRevisionPointId makes this return the same revision as the
    /// UseCase property.
    /// </summary>
    public virtual IUseCaseRevision GetUseCase(long contextRevisionPointId)
    {  
      return RevisionQueryService.GetInverseMappingRelationshipRevision<IUseCaseRevision>(this._session,"IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", this._serverElement, contextRevisionPointId);
    }
    
  // End generated implementation of RevisionedEntity
}
}
