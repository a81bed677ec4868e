/*
 * Exposes one stored revision of a CustomizedViewTypeContext as read-only values: two keys, the
 * Hierarchical and IsSource flags, and lookups of the linked element revisions.
 * ParentCustomizedViewType and CustomizedViewType query the same CustomizedViewTypeRevision names
 * but use different keys, _owner and _clientElement, so they can return different view types.
 * ContextElement resolves _serverElement as a general IElementRevision. The properties use
 * ContextRevisionPointId, while the Get methods take the revision point as an argument.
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

  [RevisionedEntityType(typeof(CustomizedViewTypeContext))]
  public partial class CustomizedViewTypeContextRevision : IDependsRelationshipRevision
  {
// Generated implementation of RevisionedEntity

    private long _customizedViewTypeContextRevisionPointId; 
	
	/// <summary>
	/// Identifies this revision. Its name is the revision-point column used by the extension
	/// lookups.
	/// </summary>
	public virtual long CustomizedViewTypeContextRevisionPointId
	{
	  get
	  {
	    return _customizedViewTypeContextRevisionPointId;
	  }
	}
	
    private long _customizedViewTypeContextId; 
	
	/// <summary>
	/// Key of the context this revision belongs to. The extension lookups compare it with the live
	/// entity's Id.
	/// </summary>
	public virtual long CustomizedViewTypeContextId
	{
	  get
	  {
	    return _customizedViewTypeContextId;
	  }
	}
	
    /// <summary>
    /// Resolved from _owner at ContextRevisionPointId through _session. The result is not stored,
    /// so each read queries again.
    /// </summary>
    [Subsets(typeof(IElementRevision), "Owner")]
    public virtual CustomizedViewTypeRevision ParentCustomizedViewType 
    {
          get 
          {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<CustomizedViewTypeRevision>(this._session,"CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", this._owner, this.ContextRevisionPointId);
          }
    }
    
    /// <summary>
    /// Same lookup as ParentCustomizedViewType, at a revision point the caller chooses.
    /// </summary>
    public virtual CustomizedViewTypeRevision GetParentCustomizedViewType(long contextRevisionPointId)
    {  
      return RevisionQueryService.GetInverseMappingRelationshipRevision<CustomizedViewTypeRevision>(this._session,"CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", this._owner, contextRevisionPointId);
    }
    
    /// <summary>
    /// Client end of the depends relationship, read from _clientElement rather than _owner.
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
    public virtual CustomizedViewTypeRevision CustomizedViewType 
    {
          get 
          {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<CustomizedViewTypeRevision>(this._session,"CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", this._clientElement, this.ContextRevisionPointId);
          }
    }
    
    /// <summary>
    /// For example, calling this with ContextRevisionPointId returns what the CustomizedViewType
    /// property returns.
    /// </summary>
    public virtual CustomizedViewTypeRevision GetCustomizedViewType(long contextRevisionPointId)
    {  
      return RevisionQueryService.GetInverseMappingRelationshipRevision<CustomizedViewTypeRevision>(this._session,"CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", this._clientElement, contextRevisionPointId);
    }
    
    /// <summary>
    /// Server end, read from _serverElement. It uses the IElementRevision names, so the result is
    /// only known to be some element revision.
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
    public virtual IElementRevision ContextElement 
    {
          get 
          {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(this._session,"IElementRevision", "IElementId", "IElementRevisionPointId", this._serverElement, this.ContextRevisionPointId);
          }
    }
    
    /// <summary>
    /// Same ContextElement lookup, but with the revision point passed in instead of
    /// ContextRevisionPointId.
    /// </summary>
    public virtual IElementRevision GetContextElement(long contextRevisionPointId)
    {  
      return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(this._session,"IElementRevision", "IElementId", "IElementRevisionPointId", this._serverElement, contextRevisionPointId);
    }
    
    private bool _hierarchical; 
	
	/// <summary>
	/// Flag as stored in this revision. It has only a getter and applies no logic beyond returning
	/// _hierarchical.
	/// </summary>
	public virtual bool Hierarchical
	{
	  get
	  {
	    return _hierarchical;
	  }
	}
	
    private bool _isSource; 
	
	/// <summary>
	/// Second stored flag of this revision, also returned straight from its field.
	/// </summary>
	public virtual bool IsSource
	{
	  get
	  {
	    return _isSource;
	  }
	}
	
  // End generated implementation of RevisionedEntity
}
}
