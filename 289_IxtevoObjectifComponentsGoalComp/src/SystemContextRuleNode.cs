/*
 * Wraps an IAbstractDiagramNode entity as a typed system-context rule node, passing identity,
 * name, stereotype and property reads and writes straight through to the wrapped instance.
 * Relations are worked out again on every read: the semantic element and the parent come back as
 * wrappers only when their SubtypeName equals the expected full type name, and outgoing edges are
 * filtered by SubtypeName into new link wrappers. The validate, update, delete, save and lifecycle
 * callbacks go to static multicast delegates shared by all instances, built up and taken apart
 * through the static Add and Remove methods. One constructor wraps an existing entity; the other
 * creates a new entity tagged with this class's subtype name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
  [DomainEntityWrapper(typeof(IAbstractDiagramNode))]
  public class SystemContextRuleNode : AbstractDomainEntityWrapper
  {
    /// <summary>
    /// Static handler fields shared by every instance and session; each holds a multicast delegate
    /// assembled by the Add/Remove methods, or null when no handler is registered.
    /// </summary>
    private static Func<RiaSession, SystemContextRuleNode, string> _validationMethod;
    private static Action<RiaSession, SystemContextRuleNode, string> _updatedMethod;
    private static Action<RiaSession, SystemContextRuleNode> _deletedMethod;
    private static Action<RiaSession, SystemContextRuleNode> _entityLifecycleUpdatedMethod;

    #region ReadonlyProperties

    /// <summary>
    /// Session handed to every callback and to each related wrapper that the relation getters
    /// create.
    /// </summary>
    protected RiaSession RiaSession
    {
      get;
      private set;
    }
    
    public IAbstractDiagramNode Instance
    {
      get;
      private set;
    }
    
    public override object GetInstance()
    {
      return Instance;
    }

    /// <summary>
    /// The lifecycle flags read the wrapped entity directly, with no null fallback as Id and
    /// Version have.
    /// </summary>
    public override bool IsEntityTransient
    {
      get { return Instance.IsEntityTransient; }
    }
    public override bool IsEntityPersistent
    {
      get { return Instance.IsEntityPersistent; }
    }
    public override bool IsEntityDeleted
    {
      get { return Instance.IsEntityDeleted; }
    }
    /// <summary>
    /// Returns 0 instead of throwing when Instance is null; Version below does the same.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Id
    {
      get
      {
        if (Instance != null)
        {
          return Instance.Id;
        }
        return 0;
      }
    }
    [DomainElementInstanceProperty]
    public long Version
    {
      get
      {
        if (Instance != null)
        {
          return Instance.Version;
        }
        return 0;
      }
    }
    #endregion

    #region Properties


    /// <summary>
    /// Writes go straight to the entity; this setter does not call EntityUpdated or the update
    /// handlers itself.
    /// </summary>
    [DomainElementInstanceProperty]
    public string Name
    {
      get { return Instance.Name; }
      set
      { 
        Instance.Name = value; 
      }
    }

    [Subsets(typeof(IElement), "StereoType")]
    public IStereoType StereoType
    {
      get { return Instance.StereoType; }
      set
      { 
        Instance.StereoType = value; 
      }
    }

    /// <summary>
    /// The collection is read-only, so changes must go through AddItemToAllProperties and
    /// RemoveItemFromAllProperties, which delegate to the entity.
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
 
    #endregion
    #region Constructors

    /// <summary>
    /// Wraps an existing entity, throwing ArgumentNullException on a null session or instance.
    /// Instance holds what EntityService.UnproxyEntity returns, not the argument, and the relation
    /// setters of other wrappers compare against that stored object.
    /// </summary>
    public SystemContextRuleNode(RiaSession session, IAbstractDiagramNode instance)
    {
      if (session == null)
      {
        throw new ArgumentNullException("session");
      }
      if (instance == null)
      {
        throw new ArgumentNullException("instance");
      }
      this.RiaSession = session;
      this.Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
    }
    
    /// <summary>
    /// Creates a fresh entity. The SubtypeName stamped here must be this class's exact full name,
    /// because relation getters, like the ones below, match related entities by comparing this
    /// string.
    /// </summary>
    public SystemContextRuleNode(RiaSession session)
    {
      if (session == null)
      {
        throw new ArgumentNullException("session");
      }
      this.RiaSession = session;

      this.Instance = new IAbstractDiagramNode();
      Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRuleNode";
    }
    
    #endregion

    #region Relationpoints

    /// <summary>
    /// Every read builds a new SystemContextRule wrapper, so two reads return distinct objects. The
    /// getter returns null when there is no semantic element or its SubtypeName names another type;
    /// for example, a semantic element tagged with the SystemContextDiagram name yields null here.
    /// </summary>
    [Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule")]
    public virtual SystemContextRule SystemContextRule {
      get
      {
        if (Instance == null) return null;
        IDomainElement entity = Instance.GetSemanticElementAs<IDomainElement>();
        if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule")
          {
            return new SystemContextRule(this.RiaSession, entity);
          }
        return null;
      }
      // Null clears the semantic element. Otherwise the entity is written only when its current
      // semantic element differs from value.Instance, so assigning the same rule twice leaves the
      // entity untouched.
      set
      {
        if (Instance == null) return;
        if (value == null)
        {
          Instance.SemanticElement = null;
        } else
        {
          if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
          {
            Instance.SemanticElement = value.Instance;
          }
        }
      }
    }
    /// <summary>
    /// Same pattern as SystemContextRule, but over the entity's Parent: the getter returns a
    /// wrapper only for a parent tagged as SystemContextDiagram, and the setter writes only on a
    /// change.
    /// </summary>
    [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
    public virtual SystemContextDiagram SystemContextDiagram {
      get
      {
        if (Instance == null) return null;
        IAbstractDiagram entity = Instance.GetParentAs<IAbstractDiagram>();
        if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
          {
            return new SystemContextDiagram(this.RiaSession, entity);
          }
        return null;
      }
      set
      {
        if (Instance == null) return;
        if (value == null)
        {
          Instance.Parent = null;
        } else
        {
          if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
          {
            Instance.Parent = value.Instance;
          }
        }
      }
    }

    /// <summary>
    /// Builds a new list on each read, so adding to or removing from it does not change the entity.
    /// Edges with other subtypes are skipped: a node with three outgoing simple edges, one tagged
    /// ContextRuleApplicationLink, yields a one-element list. An empty list is returned when
    /// Instance is null.
    /// </summary>
    public virtual global::System.Collections.Generic.IList<ContextRuleApplicationLink> ContextRuleApplicationLinks {
      get
      {
        IList<ContextRuleApplicationLink> result = new global::System.Collections.Generic.List<ContextRuleApplicationLink>();
        if (Instance == null) return result;
        foreach (IAbstractDiagramEdge entity in Instance.OutgoingSimpleEdges.Where(p=> p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink"))
        {
          result.Add(new ContextRuleApplicationLink(this.RiaSession, entity));
        }
        return result;
      }
    }

    /// <summary>
    /// Same filtering as ContextRuleApplicationLinks, keeping only outgoing simple edges tagged
    /// ContextElementRuleApplicationLink; each read yields a fresh list of new wrappers.
    /// </summary>
    public virtual global::System.Collections.Generic.IList<ContextElementRuleApplicationLink> ContextElementRuleApplicationLinks {
      get
      {
        IList<ContextElementRuleApplicationLink> result = new global::System.Collections.Generic.List<ContextElementRuleApplicationLink>();
        if (Instance == null) return result;
        foreach (IAbstractDiagramEdge entity in Instance.OutgoingSimpleEdges.Where(p=> p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplicationLink"))
        {
          result.Add(new ContextElementRuleApplicationLink(this.RiaSession, entity));
        }
        return result;
      }
    }

    #endregion
    #region Event Dispatchers

    #region Validate
    /// <summary>
    /// Runs each validation handler in registration order and joins the messages with newlines. A
    /// separator is added only once the running result is non-empty: handlers returning "", then
    /// "B" give "B"; handlers returning "A", then "" give "A" plus a trailing newline. With no
    /// handlers the result is empty.
    /// </summary>
    public override string Validate()
    {
      if (ValidationMethod != null) {
        string result = string.Empty;
        // GetInvocationList is needed because invoking a multicast Func directly would return only
        // the last handler's string.
        foreach (Func<RiaSession, SystemContextRuleNode, string> eventHandler in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, SystemContextRuleNode, string>>())
        {
          result = result + (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + eventHandler.Invoke(this.RiaSession, this);
        }
        return result;
      }
      return string.Empty;
    }

    /// <summary>
    /// Only Add/Remove replace the delegate; Interlocked.Exchange makes each whole replacement a
    /// single atomic write.
    /// </summary>
    public static Func<RiaSession, SystemContextRuleNode, string> ValidationMethod {
      get { return _validationMethod; }
      private set { Interlocked.Exchange(ref _validationMethod, value); }
    }
    #endregion
    #region EntityUpdated

    /// <summary>
    /// Passes the changed property name to every registered update handler; does nothing when none
    /// are registered.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
      if (UpdatedMethod != null) {
        UpdatedMethod(this.RiaSession, this, propertyName);
      }
    }

    public static Action<RiaSession, SystemContextRuleNode, string> UpdatedMethod {
      get { return _updatedMethod; }
      private set { Interlocked.Exchange(ref _updatedMethod, value); }
    }
    #endregion
    #region EntityDeleted

    /// <summary>
    /// Notifies every registered delete handler with the session and this wrapper; does nothing
    /// when none are registered.
    /// </summary>
    public override void EntityDeleted()
    {
      if (DeletedMethod != null) {
        DeletedMethod(this.RiaSession, this);
      }
    }

    public static Action<RiaSession, SystemContextRuleNode> DeletedMethod {
      get { return _deletedMethod; }
      private set { Interlocked.Exchange(ref _deletedMethod, value); }
    }
    #endregion
    #region AddMethods

    /// <summary>
    /// Delegate.Combine with a null current value simply returns the new handler. Adding the same
    /// handler twice registers it twice, so it runs twice.
    /// </summary>
    public static void AddValidationMethod(Func<RiaSession, SystemContextRuleNode, string> validationMethod)
    {
      ValidationMethod = (Func<RiaSession, SystemContextRuleNode, string>) Delegate.Combine(ValidationMethod, validationMethod);
    }

    
    /// <summary>
    /// Delegate.Remove takes out the last matching registration. When none is left the property
    /// becomes null and Validate returns an empty string.
    /// </summary>
    public static void RemoveValidationMethod(Func<RiaSession, SystemContextRuleNode, string> validationMethod)
    {
      ValidationMethod = (Func<RiaSession, SystemContextRuleNode, string>) Delegate.Remove(ValidationMethod, validationMethod);
    }

    public static void AddUpdatedMethod(Action<RiaSession, SystemContextRuleNode, string> updatedMethod)
    {
      UpdatedMethod = (Action<RiaSession, SystemContextRuleNode, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    
    public static void RemoveUpdatedMethod(Action<RiaSession, SystemContextRuleNode, string> updatedMethod)
    {
      UpdatedMethod = (Action<RiaSession, SystemContextRuleNode, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
    }
    #endregion
    #region EntitySavedMethod
    /// <summary>
    /// Notifies every registered save handler; does nothing when none are registered.
    /// </summary>
    public override void EntitySaved()
    {
      if (SavedMethod != null) {
        SavedMethod(this.RiaSession, this);
      }
    }

    public static Action<RiaSession, SystemContextRuleNode> SavedMethod {
      get { return _savedMethod; }
      private set { Interlocked.Exchange(ref _savedMethod, value); }
    }

    public static void AddSavedMethod(Action<RiaSession, SystemContextRuleNode> savedMethod)
    {
      SavedMethod = (Action<RiaSession, SystemContextRuleNode>) Delegate.Combine(SavedMethod, savedMethod);
    }

    
    public static void RemoveSavedMethod(Action<RiaSession, SystemContextRuleNode> savedMethod)
    {
      SavedMethod = (Action<RiaSession, SystemContextRuleNode>) Delegate.Remove(SavedMethod, savedMethod);
    }

    public static void AddDeletedMethod(Action<RiaSession, SystemContextRuleNode> deletedMethod)
    {
      DeletedMethod = (Action<RiaSession, SystemContextRuleNode>) Delegate.Combine(DeletedMethod, deletedMethod);
    }

    
    public static void RemoveDeletedMethod(Action<RiaSession, SystemContextRuleNode> deletedMethod)
    {
      DeletedMethod = (Action<RiaSession, SystemContextRuleNode>) Delegate.Remove(DeletedMethod, deletedMethod);
    }
    
    /// <summary>
    /// Backing field for SavedMethod. It is null until AddSavedMethod is first called and, like the
    /// other handler fields, is shared by all instances.
    /// </summary>
    private static Action<RiaSession, SystemContextRuleNode> _savedMethod;
    #endregion
    #region EntityLifecycleUpdatedMethod
    
    public static Action<RiaSession, SystemContextRuleNode> EntityLifecycleUpdatedMethod {
      get { return _entityLifecycleUpdatedMethod; }
      private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
    }
    
    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, SystemContextRuleNode> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, SystemContextRuleNode>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, SystemContextRuleNode> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, SystemContextRuleNode>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    /// <summary>
    /// Notifies every registered lifecycle handler with the session and this wrapper; does nothing
    /// when none are registered.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
      if (EntityLifecycleUpdatedMethod != null)
      {
        EntityLifecycleUpdatedMethod(this.RiaSession, this);
      }
    }
    #endregion
        
    /// <summary>
    /// Has the same effect as EntityUpdated, calling every update handler through a
    /// null-conditional invoke.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      UpdatedMethod?.Invoke(RiaSession, this, propertyName);
    }
    #endregion

  }
}
