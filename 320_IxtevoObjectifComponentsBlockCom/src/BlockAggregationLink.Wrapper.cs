/*
 * Wraps an IAbstractDiagramEdge entity as a block aggregation link. It passes persistence flags
 * and element properties through to the wrapped instance, and gives typed access to the owning
 * diagram, both end nodes and the semantic element. Each typed getter compares the related
 * entity's SubtypeName with a fixed class-name string and builds a new wrapper only on a match,
 * otherwise returning null; each setter writes the given wrapper's Instance. Static delegate
 * chains for validation, update, delete, save and lifecycle events are shared by all instances,
 * filled through the Add/Remove methods and run by the override hooks with the wrapper's own
 * session.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
  using System;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
  using System.Collections.ObjectModel;

  [DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
  public partial class BlockAggregationLink : AbstractDomainEntityWrapper
  {
    /// <summary>
    /// Every wrapper built by the navigation getters receives this session, and every callback gets
    /// it as its first argument, so related wrappers and handlers work in the same session as this
    /// one.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
    /// <summary>
    /// Only the constructors assign this; all other members read or write the entity through it.
    /// </summary>
    public IAbstractDiagramEdge Instance { get; private set; }
    
    public override object GetInstance()
    {
      return this.Instance;
    }
    
    /// <summary>
    /// These three flags read straight through Instance, without the null check that Id and Version
    /// use.
    /// </summary>
    public override bool IsEntityTransient
    {
      get
      {
        return this.Instance.IsEntityTransient;
      }
    }
    
    public override bool IsEntityPersistent
    {
      get
      {
        return this.Instance.IsEntityPersistent;
      }
    }
    
    public override bool IsEntityDeleted
    {
      get
      {
        return this.Instance.IsEntityDeleted;
      }
    }
    
    /// <summary>
    /// Returns 0 rather than reading through when there is no instance; Version below does the
    /// same.
    /// </summary>
    [DomainElementInstanceProperty()]
    public long Id
    {
      get
      {
        if ((this.Instance != null))
        {
          return this.Instance.Id;
        }
        return 0;
      }
    }
    
    [DomainElementInstanceProperty()]
    public long Version
    {
      get
      {
        if ((this.Instance != null))
        {
          return this.Instance.Version;
        }
        return 0;
      }
    }
    
    [DomainElementInstanceProperty()]
    public string Name
    {
      get
      {
        return this.Instance.Name;
      }
      set
      {
        this.Instance.Name = value;
      }
    }
    
    [Subsets(typeof(IElement), "StereoType")]
    public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
    {
      get
      {
        return this.Instance.StereoType;
      }
      set
      {
        this.Instance.StereoType = value;
      }
    }
    
    /// <summary>
    /// The collection is read-only, so properties are added or removed through the two methods that
    /// follow, which forward to the instance.
    /// </summary>
    [Subsets(typeof(IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties
    {
      get
      {
        return Instance.AllProperties;
      }
    }
    
    public void AddItemToAllProperties(IProperty item)
    {
      Instance.AddItemToAllProperties(item);
    }
    
    public void RemoveItemFromAllProperties(IProperty item)
    {
      Instance.RemoveItemFromAllProperties(item);
    }
    
    /// <summary>
    /// Both arguments are checked before anything is assigned. The given entity is passed through
    /// EntityService.UnproxyEntity with the session, and the result becomes Instance.
    /// </summary>
    public BlockAggregationLink(RiaSession session, IAbstractDiagramEdge instance)
    {
      if ((session == null))
      {
        throw new ArgumentNullException("session");
      }
      if ((instance == null))
      {
        throw new ArgumentNullException("instance");
      }
      this.RiaSession = session;
      this.Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
    }
    
    /// <summary>
    /// Sets SubtypeName to this wrapper's full class name. That is the same kind of marker the
    /// getters below compare against for diagrams, nodes and aggregations.
    /// </summary>
    public BlockAggregationLink(RiaSession session)
    {
      if ((session == null))
      {
        throw new ArgumentNullException("session");
      }
      this.RiaSession = session;
      this.Instance = new IAbstractDiagramEdge();
      this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink";
    }
    
    [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
    public virtual BlockDiagram BlockDiagram
    {
      get
      {
        if ((this.Instance == null))
        {
          return null;
        }
        // The parent is read as an IAbstractDiagram and accepted only if its SubtypeName names
        // BlockDiagram. Each read builds a new BlockDiagram wrapper, so two reads return two
        // distinct objects over the same entity.
        IAbstractDiagram owner = Instance.GetParentAs<IAbstractDiagram>();
        if (((owner != null) 
              && (owner.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")))
        {
          return new BlockDiagram(this.RiaSession, owner);
        }
        return null;
      }
      // A null value clears Parent. Otherwise Parent is written only when it is null or not equal
      // to value.Instance, so setting the same diagram again writes nothing.
      set
      {
        if ((this.Instance == null))
        {
          return;
        }
        if ((value == null))
        {
          this.Instance.Parent = null;
          return;
        }
        if (((this.Instance.Parent == null) 
              || (this.Instance.Parent.Equals(value.Instance) == false)))
        {
          this.Instance.Parent = value.Instance;
        }
      }
    }
    
    public virtual BlockNode TargetNode
    {
      get
      {
        // If Target is not itself an IAbstractDiagramNode, the node is queried by the element's Id
        // through EntityService in this session. A node whose SubtypeName is not BlockNode, or a
        // failed lookup, gives null.
        IDiagramElement element = this.Instance?.Target;
        if ((element == null))
        {
          return null;
        }
        IAbstractDiagramNode node = (element as IAbstractDiagramNode);
        if ((node == null))
        {
          node = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, element.Id);
        }
        if (((node != null) 
              && (node.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")))
        {
          return new BlockNode(this.RiaSession, node);
        }
        return null;
      }
      // Same pattern as the diagram setter: null clears Target, and an equal instance is not
      // written again.
      set
      {
        if ((this.Instance == null))
        {
          return;
        }
        if ((value == null))
        {
          this.Instance.Target = null;
          return;
        }
        if (((this.Instance.Target == null) 
              || (this.Instance.Target.Equals(value.Instance) == false)))
        {
          this.Instance.Target = value.Instance;
        }
      }
    }
    
    /// <summary>
    /// Mirrors TargetNode for the Source end, with the same Id query when the element is not
    /// already a node.
    /// </summary>
    public virtual BlockNode SourceNode
    {
      get
      {
        IDiagramElement element = this.Instance?.Source;
        if ((element == null))
        {
          return null;
        }
        IAbstractDiagramNode node = (element as IAbstractDiagramNode);
        if ((node == null))
        {
          node = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, element.Id);
        }
        if (((node != null) 
              && (node.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")))
        {
          return new BlockNode(this.RiaSession, node);
        }
        return null;
      }
      set
      {
        if ((this.Instance == null))
        {
          return;
        }
        if ((value == null))
        {
          this.Instance.Source = null;
          return;
        }
        if (((this.Instance.Source == null) 
              || (this.Instance.Source.Equals(value.Instance) == false)))
        {
          this.Instance.Source = value.Instance;
        }
      }
    }
    
    [Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")]
    public virtual BlockAggregation BlockAggregation
    {
      get
      {
        if ((this.Instance == null))
        {
          return null;
        }
        // The semantic element is read as an IDomainDependency and wrapped only when its
        // SubtypeName names BlockAggregation.
        IDomainDependency semanticElement = Instance.GetSemanticElementAs<IDomainDependency>();
        if (((semanticElement != null) 
              && (semanticElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")))
        {
          return new BlockAggregation(this.RiaSession, semanticElement);
        }
        return null;
      }
      set
      {
        if ((this.Instance == null))
        {
          return;
        }
        if ((value == null))
        {
          this.Instance.SemanticElement = null;
          return;
        }
        if (((this.Instance.SemanticElement == null) 
              || (this.Instance.SemanticElement.Equals(value.Instance) == false)))
        {
          this.Instance.SemanticElement = value.Instance;
        }
      }
    }
    /// <summary>
    /// Static, so one chain of validators is shared by every BlockAggregationLink in every session.
    /// </summary>
    private static Func<RiaSession, BlockAggregationLink, string> _validationMethod;
    
    /// <summary>
    /// Walks the invocation list instead of calling the chain once, because calling a multicast
    /// Func returns only the last result. Results are joined with a newline only after a non-empty
    /// message. For example, "A" then "B" gives "A", newline, "B"; "" then "B" gives "B"; and "A"
    /// then "" gives "A" followed by a trailing newline. With no validators the result is an empty
    /// string.
    /// </summary>
    public override string Validate()
    {
      if ((ValidationMethod != null))
      {
        string msg = string.Empty;
        foreach (Func<RiaSession, BlockAggregationLink, string> method in ValidationMethod.GetInvocationList())
        {
          msg = (msg 
                + ((string.IsNullOrEmpty(msg) ? "" : Environment.NewLine)) 
                + method(this.RiaSession, this));
        }
        return msg;
      }
      return string.Empty;
    }
    
    /// <summary>
    /// The private setter swaps the field with Interlocked.Exchange, so the reference is replaced
    /// atomically. Outside code can change the chain only through AddValidationMethod and
    /// RemoveValidationMethod.
    /// </summary>
    public static Func<RiaSession, BlockAggregationLink, string> ValidationMethod
    {
      get
      {
        return _validationMethod;
      }
      private set
      {
        System.Threading.Interlocked.Exchange(ref _validationMethod, value);
      }
    }
    
    /// <summary>
    /// Calling the multicast Action runs every registered handler in the order it was added. A null
    /// chain means no handlers and nothing is called.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
      if ((UpdatedMethod != null))
      {
        UpdatedMethod(this.RiaSession, this, propertyName);
      }
    }
    private static Action<RiaSession, BlockAggregationLink, string> _updatedMethod;
    
    public static Action<RiaSession, BlockAggregationLink, string> UpdatedMethod
    {
      get
      {
        return _updatedMethod;
      }
      private set
      {
        System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
      }
    }
    
    /// <summary>
    /// Runs the delete handlers with the session and this wrapper. It does nothing when no handler
    /// is registered.
    /// </summary>
    public override void EntityDeleted()
    {
      if ((DeletedMethod != null))
      {
        DeletedMethod(this.RiaSession, this);
      }
    }
    private static Action<RiaSession, BlockAggregationLink> _deletedMethod;
    
    public static Action<RiaSession, BlockAggregationLink> DeletedMethod
    {
      get
      {
        return _deletedMethod;
      }
      private set
      {
        System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
      }
    }
    
    /// <summary>
    /// Delegate.Combine with a null chain yields just the new delegate. Adding the same delegate
    /// twice makes it run twice.
    /// </summary>
    public static void AddValidationMethod(Func<RiaSession, BlockAggregationLink, string> validationMethod)
    {
      ValidationMethod = (Func<RiaSession, BlockAggregationLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }
    
    /// <summary>
    /// Delegate.Remove takes out the last occurrence. If the delegate is not in the chain, the
    /// chain is unchanged. Removing the only entry leaves null, which the hooks' null checks
    /// handle.
    /// </summary>
    public static void RemoveValidationMethod(Func<RiaSession, BlockAggregationLink, string> validationMethod)
    {
      ValidationMethod = (Func<RiaSession, BlockAggregationLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
    }
    
    public static void AddUpdatedMethod(Action<RiaSession, BlockAggregationLink, string> updatedMethod)
    {
      UpdatedMethod = (Action<RiaSession, BlockAggregationLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }
    
    public static void RemoveUpdatedMethod(Action<RiaSession, BlockAggregationLink, string> updatedMethod)
    {
      UpdatedMethod = (Action<RiaSession, BlockAggregationLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }
    
    /// <summary>
    /// Runs the save handlers, following the same null-guarded pattern as EntityDeleted.
    /// </summary>
    public override void EntitySaved()
    {
      if ((SavedMethod != null))
      {
        SavedMethod(this.RiaSession, this);
      }
    }
    private static Action<RiaSession, BlockAggregationLink> _savedMethod;
    
    public static Action<RiaSession, BlockAggregationLink> SavedMethod
    {
      get
      {
        return _savedMethod;
      }
      private set
      {
        System.Threading.Interlocked.Exchange(ref _savedMethod, value);
      }
    }
    
    /// <summary>
    /// Same combine and remove rules as the validation methods, applied to the save chain. The
    /// delete and lifecycle pairs below follow them too.
    /// </summary>
    public static void AddSavedMethod(Action<RiaSession, BlockAggregationLink> savedMethod)
    {
      SavedMethod = (Action<RiaSession, BlockAggregationLink>)Delegate.Combine(SavedMethod, savedMethod);
    }
    
    public static void RemoveSavedMethod(Action<RiaSession, BlockAggregationLink> savedMethod)
    {
      SavedMethod = (Action<RiaSession, BlockAggregationLink>)Delegate.Remove(SavedMethod, savedMethod);
    }
    
    public static void AddDeletedMethod(Action<RiaSession, BlockAggregationLink> deletedMethod)
    {
      DeletedMethod = (Action<RiaSession, BlockAggregationLink>)Delegate.Combine(DeletedMethod, deletedMethod);
    }
    
    public static void RemoveDeletedMethod(Action<RiaSession, BlockAggregationLink> deletedMethod)
    {
      DeletedMethod = (Action<RiaSession, BlockAggregationLink>)Delegate.Remove(DeletedMethod, deletedMethod);
    }
    private static Action<RiaSession, BlockAggregationLink> _entityLifecycleUpdatedMethod;
    
    public static Action<RiaSession, BlockAggregationLink> EntityLifecycleUpdatedMethod
    {
      get
      {
        return _entityLifecycleUpdatedMethod;
      }
      private set
      {
        System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
      }
    }
    
    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, BlockAggregationLink> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockAggregationLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }
    
    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, BlockAggregationLink> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockAggregationLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }
    
    /// <summary>
    /// Runs the lifecycle handlers with no property name, unlike the update chain.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
      if ((EntityLifecycleUpdatedMethod != null))
      {
        EntityLifecycleUpdatedMethod(this.RiaSession, this);
      }
    }
    
    /// <summary>
    /// Runs the same UpdatedMethod chain as EntityUpdated with the given property name.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      if ((UpdatedMethod != null))
      {
        UpdatedMethod(this.RiaSession, this, propertyName);
      }
    }
  }
}
