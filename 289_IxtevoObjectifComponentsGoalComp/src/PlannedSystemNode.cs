using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

// Generated Wrapper for Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode
namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
  /// <summary>
  /// Wrapper class for IAbstractDiagramNode.
  /// </summary>
  [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode))]
  public class PlannedSystemNode : AbstractDomainEntityWrapper
  {

    /// <summary>
    /// The Ria session.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>
    /// The entity instance.
    /// </summary>
    public IAbstractDiagramNode Instance { get; private set; }

    /// <summary>
    /// Return the entity instace.
    /// </summary>
    public override object GetInstance()
    {
      // Returns the unproxied entity stored by the constructor, or the new node it created.
      return Instance;
    }

    /// <summary>
    /// Gets a value indicating whether the entity is transient.
    /// </summary>
    public override bool IsEntityTransient
    {
      get
      {
        return Instance.IsEntityTransient;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the entity is persistent.
    /// </summary>
    public override bool IsEntityPersistent
    {
      get
      {
        return Instance.IsEntityPersistent;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the entity is deleted.
    /// </summary>
    public override bool IsEntityDeleted
    {
      get
      {
        return Instance.IsEntityDeleted;
      }
    }

    #region Generated Properties

    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
    public long Id
    {
      get
      {
        // With no instance the Id reads as 0 instead of throwing.
        if (Instance != null)
        {
          return Instance.Id;
        }

        return 0;
      }
    }

    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
    public long Version
    {
      get
      {
        // With no instance the Version reads as 0.
        if (Instance != null)
        {
          return Instance.Version;
        }

        return 0;
      }
    }

    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
    public string Name
    {
      get
      {
        // Name has no null guard, unlike Id and Version, and reads straight from Instance.
        return Instance.Name;
      }

      set
      {
        Instance.Name = value;
      }
    }

    [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "StereoType")]
    public IStereoType StereoType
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

    [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties
    {
      get
      {
        // This returns the instance's read-only view. Changes go through AddItemToAllProperties
        // and RemoveItemFromAllProperties.
        return Instance.AllProperties;
      }
    }

    /// <summary>
    /// Adds a new item for the AllProperties association.
    /// </summary>
    /// <param name="item">The item.</param>
    public void AddItemToAllProperties(IProperty item)
    {
      Instance.AddItemToAllProperties(item);
    }

    /// <summary>
    /// Removes an existing item from the AllProperties association.
    /// </summary>
    /// <param name="item">The item.</param>
    public void RemoveItemFromAllProperties(IProperty item)
    {
      Instance.RemoveItemFromAllProperties(item);
    }

    [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")]
    public virtual PlannedSystem PlannedSystem
    {
      get
      {
        if (Instance == null)
        {
          return null;
        }

        // The semantic element is wrapped only when its SubtypeName matches exactly. Any other
        // subtype gives null, the same as having no element.
        var entity = Instance.GetSemanticElementAs<IDomainElement>();

        if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")
        {
          // Each read builds a new wrapper, so two reads return different wrapper objects over the
          // same entity.
          return new PlannedSystem(RiaSession, entity);
        }

        return null;
      }

      set
      {
        if (Instance == null)
        {
          return;
        }

        // Setting null clears the link to the semantic element rather than being ignored.
        if (value == null)
        {
          Instance.SemanticElement = null;

          return;
        }

        // The assignment happens only when the element really changes, which avoids rewriting an
        // unchanged reference.
        if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
        {
          Instance.SemanticElement = value.Instance;
        }
      }
    }

    [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
    public virtual SystemContextDiagram SystemContextDiagram
    {
      get
      {
        if (Instance == null)
        {
          return null;
        }

        var entity = Instance.GetParentAs<IAbstractDiagram>();

        // The owner counts only when it is a diagram whose subtype is SystemContextDiagram. Any
        // other parent reads as null, even though Parent is set.
        if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
        {
          return new SystemContextDiagram(RiaSession, entity);
        }

        return null;
      }

      set
      {
        if (Instance == null)
        {
          return;
        }

        if (value == null)
        {
          // Setting null detaches the node from its owning diagram.
          Instance.Parent = null;

          return;
        }

        // Parent is reassigned only when it differs from the given diagram.
        if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
        {
          Instance.Parent = value.Instance;
        }
      }
    }

    public virtual IList<ContextElementLink> IncomingContextElementLinks
    {
      get
      {
        // A new list is built on every read. Adding to or removing from it does not change the
        // node's edges.
        IList<ContextElementLink> result = new List<ContextElementLink>();
        if (Instance == null)
        {
          return result;
        }

        // Only incoming edges whose subtype is ContextElementLink are kept; other link kinds are
        // left out.
        foreach (var entity in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementLink"))
        {
          result.Add(new ContextElementLink(RiaSession, entity));
        }

        return result;
      }
    }

    public virtual IList<ContextRuleApplicationLink> ContextRuleApplicationLinks
    {
      get
      {
        IList<ContextRuleApplicationLink> result = new List<ContextRuleApplicationLink>();
        if (Instance == null)
        {
          return result;
        }

        // Only incoming edges whose subtype is ContextRuleApplicationLink are kept.
        foreach (var entity in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink"))
        {
          result.Add(new ContextRuleApplicationLink(RiaSession, entity));
        }

        return result;
      }
    }

    public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> ContextActorLinks
    {
      get
      {
        IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> result = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
        // This property also guards against a null IncomingSimpleEdges and returns an empty list
        // in that case.
        if (Instance == null || Instance.IncomingSimpleEdges == null)
        {
          return result;
        }

        foreach (var entity in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink"))
        {
          // These links come from another component, so the wrapper is resolved by subtype name
          // through EntityService and exposed only as IDomainEntityWrapper.
          result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink", entity));
        }

        return result;
      }
    }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="PlannedSystemNode"/> class.
    /// </summary>
    /// <param name="session">The session.</param>
    /// <param name="instance">The instance.</param>
    public PlannedSystemNode(RiaSession session, IAbstractDiagramNode instance)
    {
      if (session == null)
      {
        throw new ArgumentNullException("session");
      }

      if (instance == null)
      {
        throw new ArgumentNullException("instance");
      }

      RiaSession = session;
      // The unproxied entity is stored, so Instance refers to what EntityService returns rather
      // than to the argument as passed.
      Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PlannedSystemNode"/> class.
    /// </summary>
    /// <param name="session">The session.</param>
    public PlannedSystemNode(RiaSession session)
    {
      if (session == null)
      {
        throw new ArgumentNullException("session");
      }

      RiaSession = session;
      // A new node gets this subtype name so that subtype-filtered lookups, like the ones in this
      // class, recognise it as a PlannedSystemNode.
      Instance = new IAbstractDiagramNode() { SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode" };
    }

    /// <summary>
    /// Validates the specified session.
    /// </summary>
    /// <returns>A possible errors affounded. Normally string.Empty.</returns>
    public override string Validate()
    {
      // If no validator is registered, the result is string.Empty, which callers treat as valid.
      if (ValidationMethod != null)
      {
        var validationResult = string.Empty;
        // Each validator is called on its own, so every message is collected instead of only the
        // last delegate's return value. Empty or null results are skipped and the rest are joined
        // with new lines. For example, validators returning "A", "" and "B" give "A" + NewLine +
        // "B".
        foreach (Func<RiaSession, PlannedSystemNode, string> validationMethod in ValidationMethod.GetInvocationList())
        {
          var result = validationMethod(RiaSession, this);
          if (!string.IsNullOrEmpty(result))
          {
            validationResult += (string.IsNullOrEmpty(validationResult) ? "" : System.Environment.NewLine) + result;
          }
        }

        return validationResult;
      }

      return string.Empty;
    }

    /// <summary>
    /// This handler and the other static handlers below are shared by every PlannedSystemNode in
    /// every session. A registration affects all instances until it is removed.
    /// </summary>
    private static Func<RiaSession, PlannedSystemNode, string> _validationMethod = null;

    /// <summary>
    /// Gets the validation method.
    /// </summary>
    public static Func<RiaSession, PlannedSystemNode, string> ValidationMethod
    {
      get
      {
        return _validationMethod;
      }

      private set
      {
        // Interlocked.Exchange stores the new combined delegate as a single atomic write. Readers
        // see either the old invocation list or the new one.
        Interlocked.Exchange(ref _validationMethod, value);
      }
    }

    /// <summary>
    /// Update the entity.
    /// </summary>
    /// <param name="propertyName">The property name.</param>
    public override void EntityUpdated(string propertyName)
    {
      // Multicast invocation runs the handlers in registration order. An exception in one handler
      // stops the handlers after it.
      if (UpdatedMethod != null)
      {
        UpdatedMethod(RiaSession, this, propertyName);
      }
    }

    private static Action<RiaSession, PlannedSystemNode, string> _updatedMethod = null;

    /// <summary>
    /// Gets the updated method.
    /// </summary>
    public static Action<RiaSession, PlannedSystemNode, string> UpdatedMethod
    {
      get
      {
        return _updatedMethod;
      }

      private set
      {
        Interlocked.Exchange(ref _updatedMethod, value);
      }
    }

    /// <summary>
    /// Entity have been deleted.
    /// </summary>
    public override void EntityDeleted()
    {
      if (DeletedMethod != null)
      {
        DeletedMethod(RiaSession, this);
      }
    }

    private static Action<RiaSession, PlannedSystemNode> _deletedMethod = null;

    /// <summary>
    /// Gets the deleted method.
    /// </summary>
    public static Action<RiaSession, PlannedSystemNode> DeletedMethod
    {
      get
      {
        return _deletedMethod;
      }

      private set
      {
        Interlocked.Exchange(ref _deletedMethod, value);
      }
    }

    /// <summary>
    /// Add the validation function.
    /// </summary>
    /// <param name="validationMethod">The validation method.</param>
    public static void AddValidationMethod(Func<RiaSession, PlannedSystemNode, string> validationMethod)
    {
      // += builds a multicast delegate. Adding the same method twice makes it run twice, and
      // adding null leaves the list unchanged.
      ValidationMethod += validationMethod;
    }

    /// <summary>
    /// Remove the validation function.
    /// </summary>
    /// <param name="validationMethod">The validation method.</param>
    public static void RemoveValidationMethod(Func<RiaSession, PlannedSystemNode, string> validationMethod)
    {
      // -= removes only the last matching registration. A method that was never added is ignored.
      ValidationMethod -= validationMethod;
    }

    /// <summary>
    /// Add the updated function.
    /// </summary>
    /// <param name="updatedMethod">The updated method.</param>
    public static void AddUpdatedMethod(Action<RiaSession, PlannedSystemNode, string> updatedMethod)
    {
      UpdatedMethod += updatedMethod;
    }

    /// <summary>
    /// Removes the updated function.
    /// </summary>
    /// <param name="updatedMethod">The updated method.</param>
    public static void RemoveUpdatedMethod(Action<RiaSession, PlannedSystemNode, string> updatedMethod)
    {
      UpdatedMethod -= updatedMethod;
    }

    /// <summary>
    /// Entity have been saved.
    /// </summary>
    public override void EntitySaved()
    {
      if (SavedMethod != null)
      {
        SavedMethod(RiaSession, this);
      }
    }

    private static Action<RiaSession, PlannedSystemNode> _savedMethod = null;

    /// <summary>
    /// Gets the saved method.
    /// </summary>
    public static Action<RiaSession, PlannedSystemNode> SavedMethod
    {
      get
      {
        return _savedMethod;
      }

      private set
      {
        Interlocked.Exchange(ref _savedMethod, value);
      }
    }

    /// <summary>
    /// Add the saved function.
    /// </summary>
    /// <param name="savedMethod">The saved method.</param>
    public static void AddSavedMethod(Action<RiaSession, PlannedSystemNode> savedMethod)
    {
      SavedMethod += savedMethod;
    }

    /// <summary>
    /// Removes the saved function.
    /// </summary>
    /// <param name="savedMethod">The saved method.</param>
    public static void RemoveSavedMethod(Action<RiaSession, PlannedSystemNode> savedMethod)
    {
      SavedMethod -= savedMethod;
    }

    /// <summary>
    /// Add the deleted function.
    /// </summary>
    /// <param name="deletedMethod">The deleted method.</param>
    public static void AddDeletedMethod(Action<RiaSession, PlannedSystemNode> deletedMethod)
    {
      DeletedMethod += deletedMethod;
    }

    /// <summary>
    /// Removes the deleted function.
    /// </summary>
    /// <param name="deletedMethod">The deleted method.</param>
    public static void RemoveDeletedMethod(Action<RiaSession, PlannedSystemNode> deletedMethod)
    {
      DeletedMethod -= deletedMethod;
    }

    private static Action<RiaSession, PlannedSystemNode> _entityLifecycleUpdatedMethod = null;

    /// <summary>
    /// Gets the entityLifecycleUpdated method.
    /// </summary>
    public static Action<RiaSession, PlannedSystemNode> EntityLifecycleUpdatedMethod
    {
      get
      {
        return _entityLifecycleUpdatedMethod;
      }

      private set
      {
        Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
      }
    }

    /// <summary>
    /// Adds the entityLifecycleUpdated function.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">The entityLifecycleUpdated method.</param>
    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PlannedSystemNode> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
    }

    /// <summary>
    /// Removes the entityLifecycleUpdated function.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">The entityLifecycleUpdated method.</param>
    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PlannedSystemNode> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
    }

    /// <summary>
    /// Method called when the entity lifecycle updated status changed.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
      if (EntityLifecycleUpdatedMethod != null)
      {
        EntityLifecycleUpdatedMethod(RiaSession, this);
      }
    }

    /// <summary>
    /// Invoke the updated functions.
    /// </summary>
    /// <param name="propertyName">The property name.</param>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      // Passes the same arguments as EntityUpdated; the null-conditional call does nothing when no
      // handler is registered.
      UpdatedMethod?.Invoke(RiaSession, this, propertyName);
    }
  }

}
