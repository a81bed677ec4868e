using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;


namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers
{
  /// <summary>
  /// Generated wrapper class for the RestApiConfiguration entity.
  /// </summary>
  [DomainEntityWrapper(typeof(IDomainElement))]
  [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
  public partial class RestApiConfiguration : AbstractDomainEntityWrapper
  {
    /// <summary>
    /// Callbacks are static, so every registered handler runs for every RestApiConfiguration
    /// wrapper in the process, whatever session it belongs to.
    /// </summary>
    private static Func<RiaSession, RestApiConfiguration, string> _validationMethod;
    private static Action<RiaSession, RestApiConfiguration, string> _updatedMethod;
    private static Action<RiaSession, RestApiConfiguration> _savedMethod;
    private static Action<RiaSession, RestApiConfiguration> _deletedMethod;
    private static Action<RiaSession, RestApiConfiguration> _entityLifecycleUpdatedMethod;

    /// <summary>
    /// The RiaSession object.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>
    /// The wrapped IDomainElement entity.
    /// </summary>
    public IDomainElement Instance { get; private set; }

    /// <summary>
    /// Provides access to the wrapped entity.
    /// </summary>
    /// <returns>The wrapped IDomainElement entity.</returns>    
    public override object GetInstance()
    {
      return Instance;
    }

    /// <summary>
    /// Indicates whether the instance is transient.
    /// </summary>
    public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }

    /// <summary>
    /// Indicates whether the instance is persistent.
    /// </summary>
    public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }

    /// <summary>
    /// Indicates whether the instance has been marked as deleted.
    /// </summary>
    public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

    /// <summary>
    /// Set consistently by the infrastructure
    /// </summary>
    [DomainElementInstanceProperty]
    public Int64 Id { get { if (Instance != null) return Instance.Id; else return 0; } }

    /// <summary>
    /// Set by the infrastructure according to versioning strategy
    /// </summary>
    [DomainElementInstanceProperty]
    public Int64 Version { get { if (Instance != null) return Instance.Version; else return 0; } }
    
    /// <summary>
    /// Validates the wrapped entity using the registered validation methods.
    /// </summary>
    /// <returns>Validation error(s) or <c>string.Empty</c>.</returns>
    public override string Validate()
    {
      // With no validator registered the entity counts as valid and the empty string is returned.
      if (ValidationMethod != null)
      {
        string strResult = string.Empty;
        // Each registered validator is called one by one so that all of their messages are
        // collected, rather than only the result of the last delegate in the chain.
        foreach (Func<RiaSession, RestApiConfiguration, string> validationMethodDelegate in ValidationMethod.GetInvocationList())
        {
          // A newline is added only once the text so far is non-empty, so a validator that returns
          // empty text at the start leaves no blank line. A later empty result still adds a
          // trailing newline. For example, results "", "A" and "" give "A" followed by a newline.
          strResult += (string.IsNullOrEmpty(strResult) ? "" : Environment.NewLine) + validationMethodDelegate(RiaSession, this);
        }
        return strResult;
      }
      return string.Empty;
    }

    /// <summary>
    /// Generic method to check state of the wrapped entity.
    /// </summary>
    public static Func<RiaSession, RestApiConfiguration, string> ValidationMethod
    {
      get { return _validationMethod; }
      // Interlocked.Exchange makes the swap atomic, but Add and Remove read and then write in two
      // steps, so two registrations running at the same moment can still lose one of them.
      private set { Interlocked.Exchange(ref _validationMethod, value); }
    }

    /// <summary>
    /// Adds a method to be executed to check state of the wrapped entity.
    /// </summary>
    /// <param name="validationMethod">A method executed to check state of the wrapped entity.</param>
    public static void AddValidationMethod(Func<RiaSession, RestApiConfiguration, string> validationMethod)
    {
      // Delegate.Combine accepts a null current value. Adding the same method twice makes it run
      // twice.
      ValidationMethod = (Func<RiaSession, RestApiConfiguration, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Removes a validation method.
    /// </summary>
    /// <param name="validationMethod">A method executed to check state of the wrapped entity.</param>
    public static void RemoveValidationMethod(Func<RiaSession, RestApiConfiguration, string> validationMethod)
    {
      // Delegate.Remove drops the last matching registration. Removing the last handler sets the
      // property back to null, and removing a method that was never added changes nothing.
      ValidationMethod = (Func<RiaSession, RestApiConfiguration, string>)Delegate.Remove(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Generic method called when the wrapped entity has been updated.
    /// </summary>
    /// <param name="propertyName">The name of the updated property or null if the entire entity is updated.</param>
    public override void EntityUpdated(string propertyName)
    {
      // Only the getter is read here, so a handler removed on another thread between the check and
      // the call may still run once.
      if (UpdatedMethod != null)
      {
        // propertyName is passed through unchanged, and it may be null when the whole entity is
        // meant.
        UpdatedMethod(RiaSession, this, propertyName);
      }
    }

    /// <summary>
    /// Generic method to handle the EntityUpdated event.
    /// </summary>
    public static Action<RiaSession, RestApiConfiguration, string> UpdatedMethod
    {
      get { return _updatedMethod; }
      private set { Interlocked.Exchange(ref _updatedMethod, value); }
    }

    /// <summary>
    /// Adds a method to be executed when the wrapped entity has been updated.
    /// </summary>
    /// <param name="updatedMethod">A method executed when the wrapped entity has been updated.</param>
    public static void AddUpdatedMethod(Action<RiaSession, RestApiConfiguration, string> updatedMethod)
    {
      UpdatedMethod = (Action<RiaSession, RestApiConfiguration, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Removes an update method.
    /// </summary>
    /// <param name="updatedMethod">A method executed when the wrapped entity has been updated.</param>
    public static void RemoveUpdatedMethod(Action<RiaSession, RestApiConfiguration, string> updatedMethod)
    {
      UpdatedMethod = (Action<RiaSession, RestApiConfiguration, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Generic method called when the wrapped entity has been saved.
    /// </summary>
    public override void EntitySaved()
    {
      if (SavedMethod != null)
      {
        // Handlers run in the order they were registered, and an exception stops the handlers that
        // come after it.
        SavedMethod(RiaSession, this);
      }
    }
    
    /// <summary>
    /// Generic method to handle the EntitySaved event.
    /// </summary>
    public static Action<RiaSession, RestApiConfiguration> SavedMethod
    {
      get { return _savedMethod; }
      private set { Interlocked.Exchange(ref _savedMethod, value); }
    }

    /// <summary>
    /// Adds a method to be executed when the wrapped entity has been saved.
    /// </summary>
    /// <param name="savedMethod">A method executed when the wrapped entity has been saved.</param>
    public static void AddSavedMethod(Action<RiaSession, RestApiConfiguration> savedMethod)
    {
      SavedMethod = (Action<RiaSession, RestApiConfiguration>)Delegate.Combine(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Removes a save method.
    /// </summary>
    /// <param name="savedMethod">A method executed when the wrapped entity has been saved.</param>
    public static void RemoveSavedMethod(Action<RiaSession, RestApiConfiguration> savedMethod)
    {
      SavedMethod = (Action<RiaSession, RestApiConfiguration>)Delegate.Remove(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Generic method called when the wrapped entity has been marked as deleted.
    /// </summary>
    public override void EntityDeleted()
    {
      if (DeletedMethod != null)
      {
        DeletedMethod(RiaSession, this);
      }
    }

    /// <summary>
    /// Generic method to handle the EntityDeleted event.
    /// </summary>
    public static Action<RiaSession, RestApiConfiguration> DeletedMethod
    {
      get { return _deletedMethod; }
      private set { Interlocked.Exchange(ref _deletedMethod, value); }
    }

    /// <summary>
    /// Adds a method to be executed when the wrapped entity has been marked as deleted.
    /// </summary>
    /// <param name="deletedMethod">A method executed when the wrapped entity has been marked as deleted.</param>
    public static void AddDeletedMethod(Action<RiaSession, RestApiConfiguration> deletedMethod)
    {
      DeletedMethod = (Action<RiaSession, RestApiConfiguration>)Delegate.Combine(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Removes a deletion method.
    /// </summary>
    /// <param name="deletedMethod">A method executed when the wrapped entity has been marked as deleted.</param>
    public static void RemoveDeletedMethod(Action<RiaSession, RestApiConfiguration> deletedMethod)
    {
      DeletedMethod = (Action<RiaSession, RestApiConfiguration>)Delegate.Remove(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Generic method to handle the EntityLifecycleUpdated event.
    /// </summary>
    public static Action<RiaSession, RestApiConfiguration> EntityLifecycleUpdatedMethod
    {
      get { return _entityLifecycleUpdatedMethod; }
      private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
    }

    /// <summary>
    /// Adds a method to be executed when a lifecycle event is happening on the wrapped entity.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">A method executed when a lifecycle event is happening on the wrapped entity.</param>
    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RestApiConfiguration> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, RestApiConfiguration>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    /// <summary>
    /// Removes a lifecycle method.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">A method executed when a lifecycle event is happening on the wrapped entity.</param>
    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RestApiConfiguration> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, RestApiConfiguration>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    /// <summary>
    /// Generic method called when a lifecycle event is happening on the wrapped entity.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
      // Unlike the other events, this override is declared after its registration methods, but it
      // follows the same null check and then calls the whole chain.
      if (EntityLifecycleUpdatedMethod != null)
      {
        EntityLifecycleUpdatedMethod(RiaSession, this);
      }
    }

    /// <summary>
    /// Gets or sets the Name property on the wrapped IDomainElement.
    /// </summary>
    [DomainElementInstanceProperty]
    public String Name
    {
      // Name, StereoType and AllProperties pass straight through to the wrapped element, so
      // changing them neither raises EntityUpdated nor calls Touch.
      get { return Instance.Name; }
      set { Instance.Name = value; }
    }

    /// <summary>
    /// Gets or sets the StereoType property on the wrapped IDomainElement.
    /// </summary>
    [Subsets(typeof(IElement), "StereoType")]
    public IStereoType StereoType
    {
      get { return Instance.StereoType; }
      set { Instance.StereoType = value; }
    }

    /// <summary>
    /// Gets the AllProperties property on the wrapped IDomainElement.
    /// </summary>
    [Subsets(typeof(IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties { get { return Instance.AllProperties; } }

    /// <summary>
    /// Adds the item to the wrapped entity's AllProperties collection.
    /// </summary>
    /// <param name="item">The collection's new item.</param>
    public void AddItemToAllProperties(IProperty item)
    {
      // Properties added here go into the element's collection without this wrapper's change
      // notification. Adding one whose name matches a typed property changes what that property's
      // getter finds.
      Instance.AddItemToAllProperties(item);
    }

    /// <summary>
    /// Removes the item from the wrapped entity's AllProperties collection.
    /// </summary>
    /// <param name="item">The item to remove from the collection.</param>
    public void RemoveItemFromAllProperties(IProperty item)
    {
      Instance.RemoveItemFromAllProperties(item);
    }

  }
}
