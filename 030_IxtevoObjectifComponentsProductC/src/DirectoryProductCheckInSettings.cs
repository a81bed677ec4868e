using System;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaServices;
using system = global::System;
using collections = global::System.Collections;
using generic = global::System.Collections.Generic;
using linq = global::System.Linq;
using text = global::System.Text;
using threading = global::System.Threading;
using riaEntityAttributes = global::Ixtevo.RiaFramework.RiaEntityAttributes;
using riaServices = global::Ixtevo.RiaFramework.RiaServices;
using riaServicesEntityWrapper = global::Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using objectifProductComponent = global::Ixtevo.Objectif.Components.ProductComponent;
using objectifProductComponentProductEntityWrappers = global::Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;
using objectifEntityComponent = global::Ixtevo.Objectif.Components.EntityComponent;
using objectifEntityComponentEntities = global::Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers
{
  /// <summary>
  /// Represents a wrapper around the Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.DirectoryProductCheckInSettings entity.
  /// </summary>
  [riaServicesEntityWrapper::DomainEntityWrapperAttribute(typeof(objectifEntityComponentEntities::IDomainElement))]
  [riaEntityAttributes::QueryAccessRestrictionAttribute(riaEntityAttributes::QueryAccessRestrictionKind.ReadWrite)]
  [riaEntityAttributes::RemovableEntityAttribute(riaEntityAttributes::RemovableEntityKind.RemovableEntity)]
  public partial class DirectoryProductCheckInSettings : riaServices::AbstractDomainEntityWrapper
  {
    #region Base entity methods and properties
    /// <summary>
    /// Gets the riaSession.
    /// </summary>
    protected riaServices::RiaSession RiaSession { get; private set; }

    /// <summary>
    /// Gets the instance.
    /// </summary>
    public objectifEntityComponentEntities::IDomainElement Instance { get; private set; }

    /// <summary>
    /// Gets the instance as object.
    /// </summary>
    public override object GetInstance()
    {
      return this.Instance;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is entity transient.
    /// </summary>
    public override bool IsEntityTransient
    {
      get { return this.Instance.IsEntityTransient; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is entity persistent.
    /// </summary>
    public override bool IsEntityPersistent
    {
      get { return this.Instance.IsEntityPersistent; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is entity deleted.
    /// </summary>
    public override bool IsEntityDeleted
    {
      get { return this.Instance.IsEntityDeleted; }
    }

    /// <summary>
    /// Gets the ID.
    /// </summary>
    [riaServicesEntityWrapper::DomainElementInstancePropertyAttribute()]
    public long Id
    {
      get
      {
        // Reads as 0 when no instance is wrapped, so a default Id cannot be told apart from a real
        // Id of 0.
        return Instance != null ? Instance.Id : default(System.Int64);
      }
    }

    /// <summary>
    /// Gets the version.
    /// </summary>
    [riaServicesEntityWrapper::DomainElementInstancePropertyAttribute()]
    public long Version
    {
      get
      {
        // Like Id, this reads as 0 when no instance is wrapped.
        return Instance != null ? Instance.Version : default(System.Int64);
      }
    }

    /// <summary>
    /// Validates this instance.
    /// </summary>
    public override string Validate()
    {
      // With no validator registered this returns an empty string, never null, so callers can
      // treat empty as "valid".
      if (ValidationMethod != null)
      {
        var errors = string.Empty;
        // Each registered validator runs in order, and its message is appended on a new line once
        // earlier messages are non-empty. With validators returning "A", "B" and "C", the result
        // is "A\nB\nC" (NewLine between). A validator returning an empty string adds no text, but
        // if it runs first, the next message is appended with no separator.
        foreach (var validator in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, DirectoryProductCheckInSettings, string>>())
        {
          errors += (string.IsNullOrEmpty(errors) ? "" : System.Environment.NewLine) + validator(this.RiaSession, this);
        }
        return errors;
      }
      return string.Empty;
    }
    /// <summary>
    /// Gets or sets the validation method.
    /// </summary>
    /// <value>The validation method.</value>
    public static Func<RiaSession, DirectoryProductCheckInSettings, System.String> ValidationMethod
    {
      get
      {
        return _validationMethod;
      }
      private set
      {
        // The exchange publishes the new delegate chain as a whole, so a reader sees either the
        // old chain or the new one, never a partly built one.
        Interlocked.Exchange(ref _validationMethod, value);
      }
    }
    static Func<RiaSession, DirectoryProductCheckInSettings, System.String> _validationMethod;
    /// <summary>
    /// Adds the validation method.
    /// </summary>
    /// <param name="validationMethod">The validation method.</param>
    public static void AddValidationMethod(Func<RiaSession, DirectoryProductCheckInSettings, System.String> validationMethod)
    {
      // Delegates are immutable, so combining builds a new chain that replaces the old one. Adding
      // the same method twice makes it run twice.
      ValidationMethod = ValidationMethod + validationMethod;
    }

    /// <summary>
    /// Removes the validation method.
    /// </summary>
    /// <param name="validationMethod">The validation method.</param>
    public static void RemoveValidationMethod(Func<RiaSession, DirectoryProductCheckInSettings, System.String> validationMethod)
    {
      // Removes the last occurrence of the method from the chain. A method that was never added
      // leaves the chain unchanged.
      ValidationMethod = ValidationMethod - validationMethod;
    }

    /// <summary>
    /// Invoked after a property of the instance was updated.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    public override void EntityUpdated(string propertyName)
    {
      // Only one delegate is invoked here, but it may be a chain built by AddUpdatedMethod, so
      // every registered handler runs with the property name.
      if (UpdatedMethod != null)
      {
        UpdatedMethod(this.RiaSession, this, propertyName);
      }
    }
    /// <summary>
    /// Gets or sets the updated method.
    /// </summary>
    /// <value>The updated method.</value>
    public static Action<RiaSession, DirectoryProductCheckInSettings, System.String> UpdatedMethod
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
    static Action<RiaSession, DirectoryProductCheckInSettings, System.String> _updatedMethod;
    /// <summary>
    /// Adds the updated method.
    /// </summary>
    /// <param name="updatedMethod">The updated method.</param>
    public static void AddUpdatedMethod(Action<RiaSession, DirectoryProductCheckInSettings, System.String> updatedMethod)
    {
      UpdatedMethod += updatedMethod;
    }

    /// <summary>
    /// Removes the updated method.
    /// </summary>
    /// <param name="updatedMethod">The updated method.</param>
    public static void RemoveUpdatedMethod(Action<RiaSession, DirectoryProductCheckInSettings, System.String> updatedMethod)
    {
      UpdatedMethod -= updatedMethod;
    }

    /// <summary>
    /// Invoked after the instance was saved.
    /// </summary>
    public override void EntitySaved()
    {
      // Handlers run after the save, not before it, so they cannot veto it; vetoing is left to
      // Validate.
      if (SavedMethod != null)
      {
        SavedMethod(this.RiaSession, this);
      }
    }
    /// <summary>
    /// Gets or sets the saved method.
    /// </summary>
    /// <value>The saved method.</value>
    public static Action<RiaSession, DirectoryProductCheckInSettings> SavedMethod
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
    static Action<RiaSession, DirectoryProductCheckInSettings> _savedMethod;
    /// <summary>
    /// Adds the saved method.
    /// </summary>
    /// <param name="savedMethod">The saved method.</param>
    public static void AddSavedMethod(Action<RiaSession, DirectoryProductCheckInSettings> savedMethod)
    {
      SavedMethod += savedMethod;
    }

    /// <summary>
    /// Removes the saved method.
    /// </summary>
    /// <param name="savedMethod">The saved method.</param>
    public static void RemoveSavedMethod(Action<RiaSession, DirectoryProductCheckInSettings> savedMethod)
    {
      SavedMethod -= savedMethod;
    }

    /// <summary>
    /// Invoked after the instance was deleted.
    /// </summary>
    public override void EntityDeleted()
    {
      // Runs after deletion; handlers should expect IsEntityDeleted to hold for this instance.
      if (DeletedMethod != null)
      {
        DeletedMethod(this.RiaSession, this);
      }
    }
    /// <summary>
    /// Gets or sets the deleted method.
    /// </summary>
    /// <value>The deleted method.</value>
    public static Action<RiaSession, DirectoryProductCheckInSettings> DeletedMethod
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
    static Action<RiaSession, DirectoryProductCheckInSettings> _deletedMethod;
    /// <summary>
    /// Adds the deleted method.
    /// </summary>
    /// <param name="deletedMethod">The deleted method.</param>
    public static void AddDeletedMethod(Action<RiaSession, DirectoryProductCheckInSettings> deletedMethod)
    {
      DeletedMethod += deletedMethod;
    }

    /// <summary>
    /// Removes the deleted method.
    /// </summary>
    /// <param name="deletedMethod">The deleted method.</param>
    public static void RemoveDeletedMethod(Action<RiaSession, DirectoryProductCheckInSettings> deletedMethod)
    {
      DeletedMethod -= deletedMethod;
    }

    #endregion Base entity methods and properties

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    [riaServicesEntityWrapper::DomainElementInstancePropertyAttribute()]
    public System.String Name
    {
      get
      {
        return Instance.Name;
      }
      set
      {
        Instance.Name = value;
      }
    }
    
    /// <summary>
    /// Gets or sets the stereo type.
    /// </summary>
    [riaEntityAttributes::SubsetsAttribute(typeof(objectifEntityComponentEntities::IElement), "StereoType")]
    public objectifEntityComponentEntities::IStereoType StereoType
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
    /// Gets the all properties.
    /// </summary>
    [riaEntityAttributes::SubsetsAttribute(typeof(objectifEntityComponentEntities::IElement), "AllProperties")]
    public collections::ObjectModel.ReadOnlyCollection<objectifEntityComponentEntities::IProperty> AllProperties
    {
      get
      {
        return Instance.AllProperties;
      }
    }
    
    /// <summary>
    /// Adds to all properties.
    /// </summary>
    /// <param name="item">The item.</param>
    public void AddItemToAllProperties(objectifEntityComponentEntities::IProperty item)
    {
      this.Instance.AddItemToAllProperties(item);
    }
    
    /// <summary>
    /// Removes from all properties.
    /// </summary>
    /// <param name="item">The item.</param>
    public void RemoveItemFromAllProperties(objectifEntityComponentEntities::IProperty item)
    {
      this.Instance.RemoveItemFromAllProperties(item);
    }
    /// <summary>
    /// Initializes a new instance of the DirectoryProductCheckInSettings class.
    /// </summary>
    /// <param name="session">The RiaSession.</param>
    /// <exception cref="System.ArgumentNullException">If session is null.</exception>
    public DirectoryProductCheckInSettings(riaServices::RiaSession session)
    {
      if (session == null)
        throw new ArgumentNullException("session");
      
      RiaSession = session;
      // A new element is created locally with no Id; SubtypeName records which wrapper type the
      // element belongs to, and must match this class's full name.
      Instance = new objectifEntityComponentEntities::IDomainElement();
      Instance.SubtypeName = "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.DirectoryProductCheckInSettings";
    }

    /// <summary>
    /// Initializes a new instance of the DirectoryProductCheckInSettings class.
    /// </summary>
    /// <param name="session">The RiaSession.</param>
    /// <param name="instance">The wrapped instance.</param>
    /// <exception cref="System.ArgumentNullException">If session or instance is null.</exception>
    public DirectoryProductCheckInSettings(riaServices::RiaSession session, objectifEntityComponentEntities::IDomainElement instance)
    {
      if (session == null)
        throw new ArgumentNullException("session");
      if (instance == null)
        throw new ArgumentNullException("instance");
      
      RiaSession = session;
      // The stored instance is the unproxied entity, so later property reads and writes go
      // straight to it rather than through a proxy.
      Instance = riaServices::EntityService.UnproxyEntity<objectifEntityComponentEntities::IDomainElement>(session, instance);
    }
	  
    /// <summary>
    /// Gets or sets the import new products.
    /// </summary>
    [riaServicesEntityWrapper::DomainElementPropertyAttribute()]
    public System.Boolean ImportNewProducts
    {
      get 
      {
        // False is the default, both when no property row exists and when the stored value is
        // null, so an unset flag reads as false.
        Boolean d = false;
        var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ImportNewProducts");
        if(property != null) 
        {
          if(property.ValueAsBool != null)
          {
            d = property.ValueAsBool.Value;
          }
        }
        return d;
      }
      set
      {
        // Only the first property with this name is used; any later duplicates are neither read
        // nor changed.
        var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ImportNewProducts");
        if ( property == null)
        {
          // On first write the property row is created and linked to the element through
          // DomainElement. Update notifications fire even if the written value equals the default
          // false, because the row itself is new.
          property = new objectifEntityComponentEntities::IDomainElementProperty();
          property.PropertyName = "ImportNewProducts";
          property.DomainElement = Instance;
          property.ValueAsBool = value;
          // Handlers run before Touch, so they see the new value already on the property.
          EntityUpdated("ImportNewProducts");
          Instance.Touch();
        }
        else if (property.ValueAsBool != value)
        {
          property.ValueAsBool = value;
          EntityUpdated("ImportNewProducts");
          Instance.Touch();
        }
      }
    }
    
    /// <summary>
    /// Gets or sets the include empty directories.
    /// </summary>
    [riaServicesEntityWrapper::DomainElementPropertyAttribute()]
    public System.Boolean IncludeEmptyDirectories
    {
      get 
      {
        // Same rules as ImportNewProducts: a missing row or a null value reads as false.
        Boolean d = false;
        var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IncludeEmptyDirectories");
        if(property != null) 
        {
          if(property.ValueAsBool != null)
          {
            d = property.ValueAsBool.Value;
          }
        }
        return d;
      }
      set
      {
        var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IncludeEmptyDirectories");
        if ( property == null)
        {
          // As with ImportNewProducts, the first write creates the row and always notifies, even
          // when the value written is false.
          property = new objectifEntityComponentEntities::IDomainElementProperty();
          property.PropertyName = "IncludeEmptyDirectories";
          property.DomainElement = Instance;
          property.ValueAsBool = value;
          EntityUpdated("IncludeEmptyDirectories");
          Instance.Touch();
        }
        else if (property.ValueAsBool != value)
        {
          property.ValueAsBool = value;
          EntityUpdated("IncludeEmptyDirectories");
          Instance.Touch();
        }
      }
    }
        /// <summary>
    /// Gets or sets the owner.
    /// </summary>
    [riaEntityAttributes::SubsetsAttribute(typeof(objectifEntityComponentEntities::IElement), "Owner")]
    public virtual objectifEntityComponentEntities::ProjectUser ProjectUser
	{
      get
      {	
        if (Instance == null) return null;
        // The owner is the element's parent, read as a ProjectUser. A null result may also mean
        // the parent is of another type.
        return Instance.GetParentAs<objectifEntityComponentEntities::ProjectUser>();
      }
      set
      {
        // With no wrapped instance, the assignment is silently ignored.
        if (Instance == null) return;
        if (value == null)
        {
          // Assigning null detaches the settings from their owner.
          Instance.Parent = null;
        }
        else
        {
          // The parent is reassigned only when it actually differs, so setting the same user again
          // causes no parent change.
          if (Instance.Parent == null || !Instance.Parent.Equals(value))
          {
          Instance.Parent = value;
          }
        }
      }
    }
	
    /// <summary>
    /// Gets or sets the entity lifecycle updated method.
    /// </summary>
    /// <value>The entity lifecycle updated method.</value>
    public static Action<RiaSession, DirectoryProductCheckInSettings> EntityLifecycleUpdatedMethod
    {
      get
      {
        return _entityLifecycleUpdatedMethod;
      }
      private set
      {
        // Published by exchange, like the other callback chains.
        Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
      }
    }
    static Action<RiaSession, DirectoryProductCheckInSettings> _entityLifecycleUpdatedMethod;
    /// <summary>
    /// Adds the entity lifecycle updated method.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method.</param>
    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, DirectoryProductCheckInSettings> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
    }

    /// <summary>
    /// Removes the entity lifecycle updated method.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method.</param>
    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, DirectoryProductCheckInSettings> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
    }
	
    /// <summary>
    /// Entities the lifecycle updated.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
      if (EntityLifecycleUpdatedMethod != null)
      {
        // The whole registered chain runs, one handler after another. If a handler throws, the
        // handlers after it in the chain do not run.
        EntityLifecycleUpdatedMethod(this.RiaSession, this);
      }
    }
	
    /// <summary>
    /// Invokes the updated methods for the given property.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      // This invokes the same handler chain as EntityUpdated, so handlers cannot tell the two
      // callers apart by their arguments.
      if (UpdatedMethod != null)
      {
        UpdatedMethod(this.RiaSession, this, propertyName);
      }
    }
  }

}
