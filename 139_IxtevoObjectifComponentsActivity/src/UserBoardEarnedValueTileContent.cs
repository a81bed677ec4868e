namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
  using System;
  using System.Linq;
  using System.Threading;
  using System.Collections.Generic;
  using System.ComponentModel.DataAnnotations;
  using System.Collections.ObjectModel;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.Query;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using NHibernate;

  using Ixtevo.Objectif.Components.EntityComponent.Entities;

  /// <summary>
  /// Entity wrapper class for domain entities of subtype <see cref="UserBoardEarnedValueTileContent"/>
  /// </summary>
  [DomainEntityWrapper(typeof(IDomainElement))]
  [RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.ForeignKey)]
  [QueryAccessRestriction]
  public class UserBoardEarnedValueTileContent : AbstractDomainEntityWrapper
  {
    private static Func<RiaSession, UserBoardEarnedValueTileContent, string> validationMethod;
    private static Action<RiaSession, UserBoardEarnedValueTileContent, string> updatedMethod;
    private static Action<RiaSession, UserBoardEarnedValueTileContent> savedMethod;
    private static Action<RiaSession, UserBoardEarnedValueTileContent> deletedMethod;
    private static Action<RiaSession, UserBoardEarnedValueTileContent> entityLifecycleUpdatedMethod;

    #region RiaSession
    /// <summary>
    /// [Infrastructure Code] Gets the session.
    /// </summary>
    /// <value>The session.</value>
    protected RiaSession RiaSession { get; private set; }
    #endregion RiaSession

    #region Instance
    /// <summary>
    /// The inner entity instance.
    /// </summary>
    public IDomainElement Instance { get; private set; }
    #endregion Instance

    #region GetInstance method

    /// <summary>
    /// Returns the underlying entity instance.
    /// </summary>
    /// <returns>The underlying entity instance.</returns>
    public override object GetInstance()
    {
      // Returns the inner domain element, which other code uses for persistence and for
      // comparisons such as the parent check in UserBoardTile.
      return Instance;
    }

    #endregion GetInstance method

    #region IsEntityTransient property

    /// <summary>
    /// [Infrastructure Code] Gets a value indicating whether the current instance is transient (i.e new, not yet persisted).
    /// </summary>
    /// <value> <c>true</c> if the the current instance is transient; otherwise, <c>false</c>.</value>
    public override bool IsEntityTransient
    {
      // Transient, persistent and deleted states all come directly from the inner element, which
      // must not be null here.
      get { return Instance.IsEntityTransient; }
    }
    #endregion IsEntityTransient property

    #region IsEntityPersistent property

    /// <summary>
    /// [Infrastructure Code] Gets a value indicating whether the current instance is persistent (i.e saved to database).
    /// </summary>
    /// <value> <c>true</c> if the current instance is persistent; otherwise, <c>false</c>.</value>
    public override bool IsEntityPersistent
    {
      get { return Instance.IsEntityPersistent; }
    }
    #endregion IsEntityPersistent property

    #region IsEntityDeleted property

    /// <summary>
    /// [Infrastructure Code] gets a value indicating whether this entity has been deleted.
    /// </summary>
    /// <value><c>true</c> if this entity has been deleted; otherwise, <c>false</c>.</value>
    public override bool IsEntityDeleted
    {
      get { return Instance.IsEntityDeleted; }
    }
    #endregion IsEntityDeleted property
    
    
    #region Id property
    [DomainElementInstancePropertyAttribute]
    public long Id
    {
      get
      {
        // Reads 0 when there is no inner element, whereas the members that go straight to Instance
        // would throw in that case.
        return Instance != null ? Instance.Id : 0L;
      }
    }
    #endregion Id property
    
    #region Version property
    [DomainElementInstancePropertyAttribute]
    public long Version
    {
      get
      {
        // Reads 0 when there is no inner element, matching Id.
        return Instance != null ? Instance.Version : 0L;
      }
    }
    #endregion Version property
    #region Validate method

    /// <summary>
    /// Gets a validation error message or an string.empty if valid.
    /// </summary>
    /// <returns>a validation error message</returns>
    public override string Validate()
    {
      // With no handlers registered the element is always valid and gets the empty string.
      if (ValidationMethod != null)
      {
        string errors = string.Empty;
        // Each handler in the multicast chain is called separately, so every handler's message is
        // kept instead of only the last return value that a direct multicast call would give.
        foreach (Func<RiaSession, UserBoardEarnedValueTileContent, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, UserBoardEarnedValueTileContent, string>>())
        {
          // The messages are joined with a line break between them.
          errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + validationMethod(this.RiaSession, this);
        }
        return errors;
      }
      return string.Empty;
    }

    /// <summary>
    /// Gets the validation method.
    /// </summary>
    /// <value>
    /// The validation method.
    /// </value>
    public static Func<RiaSession, UserBoardEarnedValueTileContent, string> ValidationMethod
    {
      get { return validationMethod; }
      // Interlocked.Exchange makes the swap of the shared handler chain atomic. The whole class
      // shares one set of handlers across all instances and sessions.
      private set { Interlocked.Exchange(ref validationMethod, value); }
    }

    /// <summary>
    /// Adds the validation method.
    /// </summary>
    /// <param name="validationMethod">The validation method.</param>
    public static void AddValidationMethod(Func<RiaSession, UserBoardEarnedValueTileContent, string> validationMethod)
    {
      // Delegate.Combine returns a new chain and treats a null operand as empty, so the first
      // registration works. Adding the same handler twice makes it run twice.
      ValidationMethod = (Func<RiaSession, UserBoardEarnedValueTileContent, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Removes the validation method.
    /// </summary>
    /// <param name="validationMethod">The validation method.</param>
    public static void RemoveValidationMethod(Func<RiaSession, UserBoardEarnedValueTileContent, string> validationMethod)
    {
      // Delegate.Remove drops the last matching occurrence only and returns null once the chain is
      // empty. Removing a handler that was never added leaves the chain unchanged.
      ValidationMethod = (Func<RiaSession, UserBoardEarnedValueTileContent, string>)Delegate.Remove(ValidationMethod, validationMethod);
    }

    #endregion Validate method

    #region EntityUpdated method

    /// <summary>
    /// Called right after an entity property of this instance has been updated.
    /// </summary>
    /// <param name="propertyName">The name of the property that was updated.</param>
    public override void EntityUpdated(string propertyName)
    {
      // The chain is read through the property twice. If another thread removes the last handler
      // in between, the second read can be null.
      if (UpdatedMethod != null)
      {
        UpdatedMethod(RiaSession, this, propertyName);
      }
    }

    /// <summary>
    /// Gets the updated method.
    /// </summary>
    /// <value>
    /// The updated method.
    /// </value>
    public static Action<RiaSession, UserBoardEarnedValueTileContent, string> UpdatedMethod
    {
      get { return updatedMethod; }
      private set { Interlocked.Exchange(ref updatedMethod, value); }
    }

    /// <summary>
    /// Adds the updated method.
    /// </summary>
    /// <param name="updatedMethod">The updated method.</param>
    public static void AddUpdatedMethod(Action<RiaSession, UserBoardEarnedValueTileContent, string> updatedMethod)
    {
      // Update handlers receive the changed property name, which is one of the literal names used
      // by the setters below.
      UpdatedMethod = (Action<RiaSession, UserBoardEarnedValueTileContent, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Removes the updated method.
    /// </summary>
    /// <param name="updatedMethod">The updated method.</param>
    public static void RemoveUpdatedMethod(Action<RiaSession, UserBoardEarnedValueTileContent, string> updatedMethod)
    {
      UpdatedMethod = (Action<RiaSession, UserBoardEarnedValueTileContent, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    #endregion EntityUpdated method

    #region EntitySaved method

    /// <summary>
    /// Called right after this entity instance has been saved.
    /// </summary>
    public override void EntitySaved()
    {
      // Saved handlers are optional; with none registered, saving raises no callback.
      if (SavedMethod != null)
      {
        SavedMethod(RiaSession, this);
      }
    }

    /// <summary>
    /// Gets the saved method.
    /// </summary>
    /// <value>
    /// The saved method.
    /// </value>
    public static Action<RiaSession, UserBoardEarnedValueTileContent> SavedMethod
    {
      get { return savedMethod; }
      private set { Interlocked.Exchange(ref savedMethod, value); }
    }

    /// <summary>
    /// Adds the saved method.
    /// </summary>
    /// <param name="savedMethod">The saved method.</param>
    public static void AddSavedMethod(Action<RiaSession, UserBoardEarnedValueTileContent> savedMethod)
    {
      SavedMethod = (Action<RiaSession, UserBoardEarnedValueTileContent>)Delegate.Combine(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Removes the saved method.
    /// </summary>
    /// <param name="savedMethod">The saved method.</param>
    public static void RemoveSavedMethod(Action<RiaSession, UserBoardEarnedValueTileContent> savedMethod)
    {
      SavedMethod = (Action<RiaSession, UserBoardEarnedValueTileContent>)Delegate.Remove(SavedMethod, savedMethod);
    }

    #endregion EntitySaved method

    #region EntityDeleted method

    /// <summary>
    /// Called right after this entity instance has been deleted.
    /// </summary>
    public override void EntityDeleted()
    {
      // Deleted handlers are optional; with none registered, deleting raises no callback.
      if (DeletedMethod != null)
      {
        DeletedMethod(RiaSession, this);
      }
    }

    /// <summary>
    /// Gets the deleted method.
    /// </summary>
    /// <value>
    /// The deleted method.
    /// </value>
    public static Action<RiaSession, UserBoardEarnedValueTileContent> DeletedMethod
    {
      get { return deletedMethod; }
      private set { Interlocked.Exchange(ref deletedMethod, value); }
    }

    /// <summary>
    /// Adds the deleted method.
    /// </summary>
    /// <param name="deletedMethod">The deleted method.</param>
    public static void AddDeletedMethod(Action<RiaSession, UserBoardEarnedValueTileContent> deletedMethod)
    {
      DeletedMethod = (Action<RiaSession, UserBoardEarnedValueTileContent>)Delegate.Combine(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Removes the deleted method.
    /// </summary>
    /// <param name="deletedMethod">The deleted method.</param>
    public static void RemoveDeletedMethod(Action<RiaSession, UserBoardEarnedValueTileContent> deletedMethod)
    {
      DeletedMethod = (Action<RiaSession, UserBoardEarnedValueTileContent>)Delegate.Remove(DeletedMethod, deletedMethod);
    }

    #endregion EntityDeleted method
    #region Name property

    /// <summary>
    /// The element name.
    /// </summary>
    [DomainElementInstancePropertyAttribute]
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
    #endregion
    
    #region StereoType property

    /// <summary>
    /// Gets or sets the element type that defined how an element may extend a UML metaclass.
    /// </summary>
    [Subsets(typeof(IElement), "StereoType")]
    public IStereoType StereoType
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
    #endregion
    
    #region AllProperties property

    /// <summary>
    /// The set of properties.
    /// </summary>
    [Subsets(typeof(IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties
    {
      get
      {
        return this.Instance.AllProperties;
      }
    }

    /// <summary>
    /// [Infrastructure Code] Proper way to insert elements to the <see cref="AllProperties"/> collection.
    /// </summary>
    /// <param name="item">The item.</param>
    public void AddItemToAllProperties(IProperty item)
    {
      this.Instance.AddItemToAllProperties(item);
    }

    /// <summary>
    /// [Infrastructure Code] Proper way to remove elements from the <see cref="AllProperties"/> collection.
    /// </summary>
    /// <param name="item">The item.</param>
    public void RemoveItemFromAllProperties(IProperty item)
    {
      this.Instance.RemoveItemFromAllProperties(item);
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="UserBoardEarnedValueTileContent"/> class.
    /// Creates a new entity instance and a new entity wrapper instance.
    /// </summary>
    /// <param name="session">The session (Do not pass null).</param>
    /// <exception cref="ArgumentNullException">session parameter cannot be null</exception>
    public UserBoardEarnedValueTileContent(RiaSession session)
    {
      if (session == null)
      {
        throw new ArgumentNullException("session");
      }
      RiaSession = session;

      // A fresh element has no properties, so every long-backed property reads 0 until it is
      // written.
      Instance = new IDomainElement();
      // The subtype name tags the stored element with this wrapper's full type name. It must match
      // the type's namespace and name exactly for lookups by subtype name to recognise it.
      Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardEarnedValueTileContent";
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="UserBoardEarnedValueTileContent"/> class.
    /// The entity wrapper is wrapped around the existing entity instance.
    /// </summary>
    /// <param name="session">The session (Do not pass null).</param>
    /// <param name="instance">The inner entity instance (Do not pass a null instance).</param>
    /// <exception cref="ArgumentNullException">session parameter cannot be null</exception>
    /// <exception cref="ArgumentNullException">instance parameter cannot be null</exception>
    public UserBoardEarnedValueTileContent(RiaSession session, IDomainElement instance)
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

      // The stored reference is the unproxied entity returned by the entity service, not
      // necessarily the object that was passed in.
      Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
    }
    #endregion Constructors    
    #region PlanningRevisionPoint property
    /// <summary>
    /// Date until cost proposals have been confirmed.
    /// </summary>
    [DomainElementProperty()]
    public long PlanningRevisionPoint
    {
      get
      {
        long result = 0;
        // Only the first property entry named "PlanningRevisionPoint" is read; any later entries
        // with the same name are ignored. A missing entry and an entry whose long value is null
        // both read as 0, so 0 cannot be told apart from "never set".
        IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PlanningRevisionPoint");
        if (prop != null)
        {
          if (prop.ValueAsLong.HasValue)
          {
            result = (long)prop.ValueAsLong;
          }
        }
        return result;
      }
      set
      {
        // The setter looks up the entry under the same name the getter reads, so both name strings
        // must stay identical or writes will not be seen by reads.
        IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PlanningRevisionPoint");
        // With no entry yet, a new one is created and linked to this element even when the value
        // is 0. After this, a 0 that was written can no longer be told apart from a missing entry
        // through the getter.
        if (prop == null)
        {
          prop = new IDomainElementProperty();
          prop.PropertyName = "PlanningRevisionPoint";
          prop.DomainElement = Instance;
          prop.ValueAsLong = value;
          // Handlers are notified before Touch is called, so an update handler runs while the
          // element has not yet been touched.
          this.EntityUpdated("PlanningRevisionPoint");
          Instance.Touch();
        }
        else if (prop.ValueAsLong != value)
        {
          prop.ValueAsLong = value;
          this.EntityUpdated("PlanningRevisionPoint");
          Instance.Touch();
        }
      }
    }
    #endregion PlanningRevisionPoint property
    #region EarnedValueCalculationMode property
    /// <summary>
    /// Metrics of EV
    /// </summary>
    [DomainElementProperty()]
    public long EarnedValueCalculationMode
    {
      get
      {
        long result = 0;
        // Reads the same way as PlanningRevisionPoint: a missing entry or a null value gives 0.
        IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EarnedValueCalculationMode");
        if (prop != null)
        {
          if (prop.ValueAsLong.HasValue)
          {
            result = (long)prop.ValueAsLong;
          }
        }
        return result;
      }
      set
      {
        // Creates the entry on first write, including a write of 0. Changes to an existing entry
        // notify handlers and touch the element only when the stored value differs.
        IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EarnedValueCalculationMode");
        if (prop == null)
        {
          prop = new IDomainElementProperty();
          prop.PropertyName = "EarnedValueCalculationMode";
          prop.DomainElement = Instance;
          prop.ValueAsLong = value;
          this.EntityUpdated("EarnedValueCalculationMode");
          Instance.Touch();
        }
        else if (prop.ValueAsLong != value)
        {
          prop.ValueAsLong = value;
          this.EntityUpdated("EarnedValueCalculationMode");
          Instance.Touch();
        }
      }
    }
    #endregion EarnedValueCalculationMode property

    /// <summary>
    /// Gets or sets polymorphic property instance value. The property instance is a domain entity of type Ixtevo.Objectif.Components.EntityComponent.Entities.Activity.
    /// </summary>
    /// <value>A reference to an element that is represented.</value>
    [Subsets(typeof(IElement), "ReferencedElement")]
    public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Activity ContextActivity
    {
      get
      {
        if (Instance == null)
        {
          return null;
        }
        // The getter reads the generic referenced element as an Activity. The setter stores any
        // non-null value by casting it to IElement.
        return Instance.GetReferencedElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Activity>();
      }
      set
      {
        if (Instance == null)
        {
          return;
        }
        if (value == null)
        {
          // Null clears the reference outright without comparing it first.
          Instance.ReferencedElement = null;
          return;
        }
        // Assignment is skipped when the current reference already equals the new value, which
        // avoids a redundant write to the inner element.
        if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value))
        {
          Instance.ReferencedElement = value;
  }
      }
    }
    /// <summary>
    /// Gets or sets polymorphic property instance value. The property instance wraps a domain entity of type Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile.
    /// </summary>
    /// <value>A reference to an element that owns the owned element.</value>
    [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile")]
    public virtual IDomainEntityWrapper UserBoardTile
    {
      get
      {
        if (Instance == null)
        {
          return null;
        }
        // The parent is returned as a tile wrapper only when its subtype name is exactly the
        // UserBoardTile name. Any other parent, or no parent, gives null.
        IDomainElement domainElement = Instance.GetParentAs<IDomainElement>();
        if (domainElement?.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile")
        {
          // The wrapper is resolved by type name through the entity service, so this assembly
          // needs no compile-time reference to the tile wrapper type.
          return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile", domainElement);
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
          // A null wrapper detaches the element from its owner.
          Instance.Parent = null;
          return;
        }
        // The parent is compared against and set to the inner element of the given wrapper. If
        // that inner object is not an IDomainElement, the cast gives null and the parent ends up
        // null.
        if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance() as IDomainElement))
        {
          Instance.Parent = value.GetInstance() as IDomainElement;
        }
      }
    }
    #region EntityLifecycleUpdatedMethod

    /// <summary>
    /// Gets the EntityLifecycleUpdatedMethod Action.
    /// </summary>
    /// <value>
    /// The updated method.
    /// </value>
    public static Action<RiaSession, UserBoardEarnedValueTileContent> EntityLifecycleUpdatedMethod
    {
      get { return entityLifecycleUpdatedMethod; }
      private set { Interlocked.Exchange(ref entityLifecycleUpdatedMethod, value); }
    }

    /// <summary>
    /// Adds the EntityLifecycleUpdatedMethod.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">The EntityLifecycleUpdated method.</param>
    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UserBoardEarnedValueTileContent> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, UserBoardEarnedValueTileContent>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    /// <summary>
    /// Removes the EntityLifecycleUpdatedMethod.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">The EntityLifecycleUpdated method.</param>
    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UserBoardEarnedValueTileContent> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, UserBoardEarnedValueTileContent>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    #endregion EntityLifecycleUpdatedMethod

    #region EntityLifecycleUpdated method

    /// <summary>
    /// Called right after this entity instance has been updated.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
      // Lifecycle handlers form a separate chain from the per-property update handlers and receive
      // no property name.
      if (EntityLifecycleUpdatedMethod != null)
      {
        EntityLifecycleUpdatedMethod(RiaSession, this);
      }
    }
    #endregion EntityLifecycleUpdated method
    #region EarnedValueKind property
    /// <summary>
    /// Specifies whether an EV is Integrated or IntegratedDetailed
    /// </summary>
    [DomainElementProperty()]
    public long EarnedValueKind
    {
      get
      {
        long result = 0;
        // A missing entry or a null value reads as 0, the same as the other long-backed
        // properties.
        IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EarnedValueKind");
        if (prop != null)
        {
          if (prop.ValueAsLong.HasValue)
          {
            result = (long)prop.ValueAsLong;
          }
        }
        return result;
      }
      set
      {
        // Follows the same create-or-update rule as the other long-backed properties. A repeated
        // equal value does not notify or touch.
        IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EarnedValueKind");
        if (prop == null)
        {
          prop = new IDomainElementProperty();
          prop.PropertyName = "EarnedValueKind";
          prop.DomainElement = Instance;
          prop.ValueAsLong = value;
          this.EntityUpdated("EarnedValueKind");
          Instance.Touch();
        }
        else if (prop.ValueAsLong != value)
        {
          prop.ValueAsLong = value;
          this.EntityUpdated("EarnedValueKind");
          Instance.Touch();
        }
      }
    }
    #endregion EarnedValueKind property

    /// <inheritdoc />
    public override void InvokeUpdatedMethods(string propertyName)
    {
      // The property is read once here with a null-conditional call, so an empty chain does
      // nothing.
      UpdatedMethod?.Invoke(RiaSession, this, propertyName);
    }
  }
}
