namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.DataAnnotations;
  using System.Linq;
  using System.Collections.ObjectModel;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

  /// <summary>
  /// Wraps the Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instances.
  /// </summary>
  [DomainEntityWrapperAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge))]
  public class ProcessStateMachineTransitionLink : AbstractDomainEntityWrapper
  {
    private static Func<RiaSession, ProcessStateMachineTransitionLink, string> _validationMethod;
    private static Action<RiaSession, ProcessStateMachineTransitionLink, string> _updatedMethod;
    private static Action<RiaSession, ProcessStateMachineTransitionLink> _deletedMethod;
    private static Action<RiaSession, ProcessStateMachineTransitionLink> _savedMethod;
    private static Action<RiaSession, ProcessStateMachineTransitionLink> _entityLifecycleUpdatedMethod;

    #region custom event properties
    /// <summary>
    /// Gets the only Rias session
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>
    /// Gets the wrapped IElement
    /// </summary>
    /// <value>The Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance.</value>
    public Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge Instance { get; private set; }  

    /// <summary>
    /// Returns the Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance.
    /// </summary>
    /// <returns>The Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance</returns>
    public override object GetInstance()
    {
      return Instance;
    }

    /// <summary>
    /// Gets a value indicating whether the object is transient.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the instance is transient; otherwise, <c>false</c>.
    /// </value>
    public override bool IsEntityTransient
    {
      get
      {
        return Instance.IsEntityTransient;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the object is persistent.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the instance is persistent; otherwise, <c>false</c>.
    /// </value>
    public override bool IsEntityPersistent
    {
      get
      {
        return Instance.IsEntityPersistent;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the object is deleted.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the instance is deleted; otherwise, <c>false</c>.
    /// </value>
    public override bool IsEntityDeleted
    {
      get
      {
        return Instance.IsEntityDeleted;
      }
    }

    #endregion

    /// <summary>
    ///  Gets or sets the Id of the wrapped Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance
    /// </summary>
    [DomainElementInstancePropertyAttribute()]
    public long Id
    {
      get
      {
        // Unlike Name, Id falls back to 0 when there is no instance instead of throwing.
        if ((Instance != null))
        {
          return Instance.Id;
        }
        else
        {
          return default(long);
        }
      }
    }

    /// <summary>
    ///  Gets or sets the Version of the wrapped Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance
    /// </summary>
    [DomainElementInstancePropertyAttribute()]
    public long Version
    {
      get
      {
        if ((Instance != null))
        {
          return Instance.Version;
        }
        else
        {
          return default(long);
        }
      }
    }

    /// <summary>
    ///  Gets or sets the Name of the wrapped Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance
    /// </summary>
    [DomainElementInstancePropertyAttribute()]
    public string Name
    {
      get
      {
        // Name, StereoType and AllProperties pass straight through to the wrapped edge without a
        // null check.
        return Instance.Name;
      }
      set
      {
        Instance.Name = value;
      }
    }

    /// <summary>
    ///  Gets or sets the StereoType of the wrapped Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance
    /// </summary>
    [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
    public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
    {
      get
      {
        return Instance.StereoType;
      }
      set
      {
        Instance.StereoType = value;
      }
    }

    /// <summary>
    ///  Gets or sets the AllProperties of the wrapped Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance
    /// </summary>
    [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
    public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
    {
      get
      {
        return Instance.AllProperties;
      }
    }
/// <summary>
    /// Adds an item to the Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdgetem on AllProperties
    /// </summary>
    public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
    {
      // Properties are changed only through the edge's add and remove methods, because
      // AllProperties is exposed read-only.
      Instance.AddItemToAllProperties(item);
    }
    
    /// <summary>
    /// Removes an item to the Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdgetem on AllProperties
    /// </summary>
    public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
    {
      Instance.RemoveItemFromAllProperties(item);
    }
    
    /// <summary>
    ///  Gets or sets the StateMachineDiagram of the wrapped Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance
    /// </summary>
    [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")]
    public virtual Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram StateMachineDiagram
    {
      get
      {
        if ((Instance == null))
        {
          return null;
        }
        // The owner is exposed only when the parent is a diagram whose SubtypeName marks it as a
        // process state machine diagram. Any other parent reads as null even though
        // Instance.Parent is set.
        Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram localIElement = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();
        if ((((localIElement != null) 
                    && (localIElement.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram"))))
        {
          return new Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram(RiaSession, localIElement);
        }
        return null;
      }
      set
      {
        if ((Instance == null))
        {
          return;
        }
        if ((value == null))
        {
          // Assigning null detaches the link from its diagram by clearing Parent.
          Instance.Parent = null;
          return;
        }
        // The parent is written only when it actually differs, so assigning the same diagram again
        // does not touch the entity.
        if (((Instance.Parent == null) 
                    || (Instance.Parent.Equals(value.Instance) == false)))
        {
          Instance.Parent = value.Instance;
        }
      }
    }
    
    /// <summary>
    ///  Gets or sets the SourceStateNode of the wrapped Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance
    /// </summary>
    public virtual Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineStateNode SourceStateNode
    {
      get
      {
        Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement mandatory = this.Instance?.Source;
        if ((mandatory == null))
        {
          return null;
        }
        // The source may be held as a plain diagram element rather than a node. In that case the
        // node is loaded by Id through the session before its subtype can be checked.
        Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode result = mandatory as Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode;
        if ((result == null))
        {
          result = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(RiaSession, mandatory.Id);
        }
        // A source whose SubtypeName is not the state node subtype reads as null. The same link
        // can therefore report a SourceStateNode or a SourceAnyStateNode, but never both at once.
        if ((((result != null) 
                    && (result.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineStateNode"))))
        {
          return new Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineStateNode(RiaSession, result);
        }
        return null;
      }
      set
      {
        if ((Instance == null))
        {
          return;
        }
        if ((value == null))
        {
          // Assigning null clears the Source of the underlying edge, whichever wrapper property
          // was used to set it.
          this.Instance.Source = null;
          return;
        }
        // Assigning the node already set is skipped, so no update is raised for an unchanged
        // source.
        if (((this.Instance.Source == null) 
                    || (this.Instance.Source.Equals(value.Instance) == false)))
        {
          this.Instance.Source = value.Instance;
        }
      }
    }
    
    /// <summary>
    ///  Gets or sets the TargetFinalNode of the wrapped Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance
    /// </summary>
    public virtual Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineFinalNode TargetFinalNode
    {
      get
      {
        Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement mandatory = this.Instance?.Target;
        if ((mandatory == null))
        {
          return null;
        }
        Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode result = mandatory as Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode;
        if ((result == null))
        {
          result = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(RiaSession, mandatory.Id);
        }
        // TargetFinalNode and TargetStateNode both read the single Target of the edge and differ
        // only in the subtype they accept. At most one of them is non-null.
        if ((((result != null) 
                    && (result.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineFinalNode"))))
        {
          return new Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineFinalNode(RiaSession, result);
        }
        return null;
      }
      set
      {
        if ((Instance == null))
        {
          return;
        }
        if ((value == null))
        {
          // Assigning null clears the shared Target, which also makes TargetStateNode read as
          // null.
          this.Instance.Target = null;
          return;
        }
        if (((this.Instance.Target == null) 
                    || (this.Instance.Target.Equals(value.Instance) == false)))
        {
          // Setting this replaces any target set through TargetStateNode, because both properties
          // write the same Target field.
          this.Instance.Target = value.Instance;
        }
      }
    }
    
    /// <summary>
    ///  Gets or sets the TargetStateNode of the wrapped Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance
    /// </summary>
    public virtual Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineStateNode TargetStateNode
    {
      get
      {
        Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement mandatory = this.Instance?.Target;
        if ((mandatory == null))
        {
          return null;
        }
        Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode result = mandatory as Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode;
        if ((result == null))
        {
          result = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(RiaSession, mandatory.Id);
        }
        if ((((result != null) 
                    && (result.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineStateNode"))))
        {
          return new Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineStateNode(RiaSession, result);
        }
        return null;
      }
      set
      {
        if ((Instance == null))
        {
          return;
        }
        if ((value == null))
        {
          // Assigning null clears the shared Target, which also makes TargetFinalNode read as
          // null.
          this.Instance.Target = null;
          return;
        }
        if (((this.Instance.Target == null) 
                    || (this.Instance.Target.Equals(value.Instance) == false)))
        {
          // Setting this replaces any target set through TargetFinalNode, because both properties
          // write the same Target field.
          this.Instance.Target = value.Instance;
        }
      }
    }
    
    /// <summary>
    ///  Gets or sets the TransitionType of the wrapped Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance
    /// </summary>
    [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement")]
    public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType TransitionType
    {
      get
      {
        if ((Instance == null))
        {
          return null;
        }
        // The transition type is stored as the semantic element of the edge. A semantic element of
        // another type reads as null.
        return Instance.GetSemanticElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType>();
      }
      set
      {
        if ((Instance == null))
        {
          return;
        }
        if ((value == null))
        {
          Instance.SemanticElement = null;
          return;
        }
        // The write is skipped when the same transition type is already set. Equality here
        // compares against the value itself, not a wrapper's Instance.
        if (((Instance.SemanticElement == null) 
                    || (Instance.SemanticElement.Equals(value) == false)))
        {
          Instance.SemanticElement = value;
        }
      }
    }

    /// <summary>
    /// Initializes a new instance of the Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink class.
    /// </summary>
    /// <param name="session">The Rias session</param>
    /// <param name="instance">The Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance.</param>
    public ProcessStateMachineTransitionLink(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance)
    {
      // Both arguments are required. A wrapper is never built without a session or an entity, so
      // Instance is non-null after construction.
      if ((session == null))
      {
        throw new System.ArgumentNullException("session");
      }
      if ((instance == null))
      {
        throw new System.ArgumentNullException("instance");
      }
      RiaSession = session;
      // The given edge is unproxied through the session before being stored, so Instance always
      // holds the underlying entity rather than a proxy.
      Instance = RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>(session, instance);
    }

    /// <summary>
    /// Initializes a new instance of the Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink class.
    /// </summary>
    /// <param name="session">The Rias session</param>
    public ProcessStateMachineTransitionLink(RiaSession session)
    {
      if ((session == null))
      {
        throw new System.ArgumentNullException("session");
      }
      RiaSession = session;
      Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge();
      // The subtype name is what the typed getters on other wrappers compare against to recognise
      // this edge as a process state machine transition. Without it, a new link would not be found
      // as one.
      this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink";
    }

    /// <summary>
    ///  Validation method. Validates a Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance with the user defined validation methods.
    /// </summary>
    public override string Validate()
    {
      // Each registered validation hook is called in registration order, and their messages are
      // joined with Environment.NewLine. For example, hooks returning "A" and "B" give "A" +
      // NewLine + "B". A separator is added only once the accumulated text is non-empty, so
      // leading hooks that return empty or null add nothing.
      if ((Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink.ValidationMethod != null))
      {
        string result = string.Empty;
        foreach (Func<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink, string> item in Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink.ValidationMethod.GetInvocationList())
          {
           // Concatenating a null hook result yields an empty string rather than throwing, so a
           // hook may return null to mean no message.
           result += (string.IsNullOrEmpty(result)?"":System.Environment.NewLine) + item(this.RiaSession, this);
          };
        return result;
      }
      else
      {
        // With no hooks registered, validation always passes with an empty string.
        return string.Empty;
      }
    }

    /// <summary>
    /// Gets or sets the user defined validation method that is triggered from entity validation method.
    /// </summary>
    /// <value>The user defined validation method.</value>
    public static Func<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink, string> ValidationMethod
    {
      get
      {
        return _validationMethod;
      }
      private set
      {
        // The hook lists are static, so every wrapper instance in every session shares them. The
        // exchange replaces the whole delegate reference in one step, so invokers see either the
        // old list or the new one.
        System.Threading.Interlocked.Exchange(ref _validationMethod, value);
      }
    }

    /// <summary>
    /// User code to be executed when Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge is updated.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
      // Only one update hook list is fired per changed property, with the property name passed
      // through unchanged.
      if ((Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink.UpdatedMethod != null))
      {
        Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink.UpdatedMethod(this.RiaSession, this, propertyName);
      }
    }

    /// <summary>
    /// Gets or sets the user defined Updated method that is triggered from entity updated method.
    /// </summary>
    /// <value>The user defined updated method.</value>
    public static Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink, string> UpdatedMethod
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
    /// User code to be executed when Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge is deleted.
    /// </summary>
    public override void EntityDeleted()
    {
      if ((Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink.DeletedMethod != null))
      {
        // Delete, save and lifecycle hooks receive no property name, only the session and this
        // wrapper.
        Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink.DeletedMethod(this.RiaSession, this);
      }
    }

    /// <summary>
    /// Gets or sets the user defined delete method that is triggered from entity delete method.
    /// </summary>
    /// <value>The user defined delete method.</value>
    public static Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink> DeletedMethod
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
    /// Adds an user defined validation method to the Validate method.
    /// </summary>
    /// <param name="validationMethod">The user defined validation method.</param>
    public static void AddValidationMethod(Func<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink, string> validationMethod)
    {
      // Delegate.Combine treats a null side as absent, so the first registration simply becomes
      // the whole list. Registering the same delegate twice makes it run twice.
      ValidationMethod = ((Func<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink, string>)((object)System.Delegate.Combine(ValidationMethod, validationMethod)));
    }

    /// <summary>
    /// Removes the user defined validation method to the Validate method.
    /// </summary>
    /// <param name="validationMethod">The user defined validation method.</param>
    public static void RemoveValidationMethod(Func<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink, string> validationMethod)
    {
       // Delegate.Remove drops the last matching occurrence only. Removing the final hook leaves
       // the list null, which the invokers treat as no hooks.
       ValidationMethod = ((Func<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink, string>)((object)System.Delegate.Remove(ValidationMethod, validationMethod)));
    }

    /// <summary>
    /// Adds an user defined method to the EntityModified method.
    /// </summary>
    /// <param name="updatedMethod">The user defined updated method.</param>
    public static void AddUpdatedMethod(Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink, string> updatedMethod)
    {
       UpdatedMethod = ((Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink, string>)((object)System.Delegate.Combine(UpdatedMethod, updatedMethod)));
    }

    /// <summary>
    /// Removes the user defined updated method from the EntityModified method.
    /// </summary>
    /// <param name="updatedMethod">The user defined updated method.</param>
    public static void RemoveUpdatedMethod(Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink, string> updatedMethod)
    {
       UpdatedMethod = ((Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink, string>)((object)System.Delegate.Remove(UpdatedMethod, updatedMethod)));
    }

    /// <summary>
    /// User code to be executed when Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge is saved.
    /// </summary>
    public override void EntitySaved()
    {
      if ((Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink.SavedMethod != null))
      {
        Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink.SavedMethod(this.RiaSession, this);
      }
    }

    /// <summary>
    /// Gets or sets the user defined Saved method that is triggered from entity saved method.
    /// </summary>
    /// <value>The user defined saved method.</value>
    public static Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink> SavedMethod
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
    /// Adds an user defined method to the EntitySaved method.
    /// </summary>
    /// <param name="savedMethod">The user defined saved method.</param>
    public static void AddSavedMethod(Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink> savedMethod)
    {
       SavedMethod = ((Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink>)((object)System.Delegate.Combine(SavedMethod, savedMethod)));
    }

    /// <summary>
    /// Removes the user defined saved method from the EntitySaved method.
    /// </summary>
    /// <param name="savedMethod">The user defined saved method.</param>
    public static void RemoveSavedMethod(Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink> savedMethod)
    {
       SavedMethod = ((Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink>)((object)System.Delegate.Remove(SavedMethod, savedMethod)));
    }

    /// <summary>
    /// Adds an user defined deleted method to the EntityDeleted method.
    /// </summary>
    /// <param name="deletedMethod">The user defined deleted method.</param>
    public static void AddDeletedMethod(Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink> deletedMethod)
    {
       DeletedMethod = ((Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink>)((object)System.Delegate.Combine(DeletedMethod, deletedMethod)));
    }

    /// <summary>
    /// Removes the user defined deleted method from the EntityDeleted method.
    /// </summary>
    /// <param name="deletedMethod">The user defined deleted method.</param>
    public static void RemoveDeletedMethod(Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink> deletedMethod)
    {
       DeletedMethod = ((Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink>)((object)System.Delegate.Remove(DeletedMethod, deletedMethod)));
    }

    /// <summary>
    /// Gets or sets the user defined entity lifecycle updated method that is triggered from entity lifecycle updated method.
    /// </summary>
    /// <value>The user defined entity lifecycle updated method.</value>
    public static Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink> EntityLifecycleUpdatedMethod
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

    /// <summary>
    /// Adds an user defined method to the EntityLifecycleUpdated method.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">The user defined entity lifecycle updated method.</param>
    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink> entityLifecycleUpdatedMethod)
    {
       EntityLifecycleUpdatedMethod = ((Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink>)((object)System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod)));
    }

    /// <summary>
    /// Removes the user defined entity lifecycle updated method from the EntityLifecycleUpdated method.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">The user defined entity lifecycle updated method.</param>
    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink> entityLifecycleUpdatedMethod)
    {
       EntityLifecycleUpdatedMethod = ((Action<RiaSession, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink>)((object)System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod)));
    }

    /// <summary>
    /// User code to be executed when the lifecycle of Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge is updated.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
      if ((Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink.EntityLifecycleUpdatedMethod != null))
      {
        Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink.EntityLifecycleUpdatedMethod(this.RiaSession, this);
      }
    }

    /// <summary>
    /// Triggers the value changed event on all user defined modified methods for the given property.
    /// </summary>
    /// <param name="propertyName">Name of the modified property.</param>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      // This does the same as EntityUpdated. A null hook list is skipped.
      ProcessStateMachineTransitionLink.UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
    }

    /// <summary>
    ///  Gets or sets the SourceAnyStateNode of the wrapped Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance
    /// </summary>
    public virtual Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineAnyStateNode SourceAnyStateNode
    {
      get
      {
        Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement mandatory = this.Instance?.Source;
        if ((mandatory == null))
        {
          return null;
        }
        Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode result = mandatory as Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode;
        if ((result == null))
        {
          result = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(RiaSession, mandatory.Id);
        }
        // This accepts only sources whose SubtypeName marks them as any state nodes, and it shares
        // Source with SourceStateNode.
        if ((((result != null) 
                    && (result.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineAnyStateNode"))))
        {
          return new Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineAnyStateNode(RiaSession, result);
        }
        return null;
      }
      set
      {
        if ((Instance == null))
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
          // Setting this replaces any source set through SourceStateNode.
          this.Instance.Source = value.Instance;
        }
      }
    }
  }

    /// <summary>
    /// Wraps the Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine instances.
    /// </summary>
    [EntityWrapperExtensionAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine))]
    public static class ProcessStateMachineEntityWrappersStateMachineExt
    {

      /// <summary>
            ///  Gets or sets the StateMachineDiagrams of the wrapped Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine instance
            /// </summary>
            [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ChildDiagramElements")]
            [ExtensionMethodWrapperTypeAttribute(typeof(Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram))]
            public static IList<Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram> GetStateMachineDiagrams(this Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine iStateMachine, Ixtevo.RiaFramework.RiaServices.RiaSession session)
            {
                IList<Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram> result = new List<Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram>();
                // Only child diagrams whose SubtypeName marks them as process state machine
                // diagrams are wrapped; other child diagram elements are skipped. A fresh wrapper
                // is built for each one on every call, and an empty list is returned when none
                // match.
                foreach (var item in iStateMachine.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>().Where((p) => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram"))
                {
                    result.Add(new Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram(session, item));
                }
                return result;
            }
    }

} // end of root namespace
