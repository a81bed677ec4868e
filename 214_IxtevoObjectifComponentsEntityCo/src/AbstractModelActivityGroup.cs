/*
 * Holds a group's references to model activity elements, plus static, class-wide hook chains for
 * validation, save, delete and property updates. The reference list is read through a snapshot
 * that resolves proxies. In this class it is changed only by the two Internal add and remove
 * methods; the public add and remove methods instead set or clear the reference's
 * ModelActivityGroup. Hooks are registered with the static Add and Remove methods and run from
 * Validate, OnSave, OnDelete and InvokeUpdatedMethods with the entity's _session. Because the hook
 * fields are static, one registration affects every instance of this class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NHibernate.Classic;
using NHibernate.Proxy;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	#region Entity Commons

	[SemanticEntityName("AbstractModelActivityGroup")]
	public class AbstractModelActivityGroup : IElement
  {
    /// <summary>
    /// Backing list for ModelActivityElementReferences; in this class it is changed only by
    /// InternalAddItemToModelActivityElementReferences and
    /// InternalRemoveItemFromModelActivityElementReferences.
    /// </summary>
    private IList<ModelActivityGroupElementReference> _modelActivityElementReferences = new List<ModelActivityGroupElementReference>();

    /// <summary>
    /// Gets modelActivityElementReferences
    /// </summary>
    public virtual ReadOnlyCollection<ModelActivityGroupElementReference> ModelActivityElementReferences
    {
      get
      {
        // Builds a fresh list on every read, so the returned collection is a snapshot that does
        // not follow later adds or removes.
        IList<ModelActivityGroupElementReference> result = new List<ModelActivityGroupElementReference>();
        for (int i = 0; i < _modelActivityElementReferences.Count; i++)
        {
          ModelActivityGroupElementReference item = _modelActivityElementReferences[i];
          // Lazy-loaded entries can be NHibernate proxies; initializing one loads it if needed,
          // and GetImplementation swaps in the real object, so callers get loaded instances rather
          // than proxies.
          INHibernateProxy itemProxy = item as INHibernateProxy;
          if (itemProxy != null)
          {
            var initializer = itemProxy.HibernateLazyInitializer;
            if (initializer.IsUninitialized)
            {
              initializer.Initialize();
            }
            item = (ModelActivityGroupElementReference) initializer.GetImplementation();
          }
          result.Add(item);
        }
        return new ReadOnlyCollection<ModelActivityGroupElementReference>(result);
      }
    }

    #region Validation

    /// <summary>
    /// Multicast chain of validators shared by all instances; each returns error text, or an empty
    /// or null string when the entity passes.
    /// </summary>
    private static Func<AbstractModelActivityGroup, NHibernate.ISession, string> _validationMethod;

    /// <summary>
    /// Gets the validation methods
    /// </summary>
    public static Func<AbstractModelActivityGroup, NHibernate.ISession, string> ValidationMethod
    {
      get { return _validationMethod; }
      // Writes the field with Interlocked.Exchange; only the static Add and Remove methods can
      // call this setter.
      private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
    }

    #endregion

    #region OnOperations

    protected override void OnLoad()
    {
      base.OnLoad();
    }

    protected override void OnSave()
    {
      // Save hooks run only after base.OnSave has completed.
      base.OnSave();
      if (SavedMethod != null)
      {
        SavedMethod(_session, this);
      }
    }

    protected override void OnUpdate()
    {
      base.OnUpdate();
    }

    protected override void OnDelete()
    {
      // Delete hooks run before base.OnDelete, so they see the entity as it was before the base
      // deletion logic.
      if (DeletedMethod != null)
      {
        DeletedMethod(_session, this);
      }
      base.OnDelete();
    }

    #endregion

    /// <summary>
    /// Validates the item
    /// </summary>
    public override void Validate()
    {
      base.Validate();

      if (ValidationMethod != null)
      {
        string errorMessage = string.Empty;
        // GetInvocationList runs each validator separately so every message is collected; invoking
        // the multicast delegate directly would yield only the last result.
        foreach (var item in ValidationMethod.GetInvocationList().Cast<Func<AbstractModelActivityGroup, NHibernate.ISession, string>>())
        {
          // Messages are joined with newlines: validators returning "", "A" and "B" build "A" and
          // then "A" + NewLine + "B", and a null result adds nothing to the text.
          errorMessage += (string.IsNullOrEmpty(errorMessage) ? "" : Environment.NewLine) + item(this, _session);
        }

        if (!string.IsNullOrEmpty(errorMessage))
        {
          // Any non-empty combined text aborts with ValidationFailure carrying all collected
          // messages.
          throw new ValidationFailure(errorMessage);
        }
      }
    }

    #region Associations

    #region ModelActivityGroupElementReference

    /// <summary>
    /// Adds item to modelActivityElementReferences
    /// </summary>
    public virtual void AddItemToModelActivityElementReferences(ModelActivityGroupElementReference item)
    {
      // Only sets the reference's ModelActivityGroup and does not touch the list here; an item
      // that already points to this group is left as is.
      if (item.ModelActivityGroup != this)
      {
        item.ModelActivityGroup = this;
      }
    }

    /// <summary>
    /// Removes item from modelActivityElementReferences
    /// </summary>
    public virtual void RemoveItemFromModelActivityElementReferences(ModelActivityGroupElementReference item)
    {
      // A deleted group ignores removal requests and keeps its list unchanged.
      if (IsEntityDeleted)
      {
        return;
      }
      // A deleted reference is dropped from the list directly instead of through its
      // ModelActivityGroup setter.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromModelActivityElementReferences(item);
        return;
      }
      // Otherwise the link is cleared only if the reference still points here, so a reference that
      // belongs to another group is not changed.
      if (item.ModelActivityGroup == this)
      {
        item.ModelActivityGroup = null;
      }
    }

    #endregion

    #endregion

    #region Additional Code

    #region HandWritten

    /// <summary>
    /// Adds the validation methods
    /// </summary>
    public static void AddValidationMethod(Func<AbstractModelActivityGroup, NHibernate.ISession, string> validationMethod)
    {
      // Delegate.Combine appends to the chain and treats a null chain as empty; registering the
      // same method twice makes it run twice.
      ValidationMethod = (Func<AbstractModelActivityGroup, NHibernate.ISession, string>) Delegate.Combine(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Removes the validation methods
    /// </summary>
    public static void RemoveValidationMethod(Func<AbstractModelActivityGroup, NHibernate.ISession, string> validationMethod)
    {
      // Delegate.Remove drops the last matching registration; removing the only one leaves the
      // chain null, which Validate treats as having no validators.
      ValidationMethod = (Func<AbstractModelActivityGroup, NHibernate.ISession, string>) Delegate.Remove(ValidationMethod, validationMethod);
    }

    #region Internal methods

    /// <summary>
    /// Adds item to modelActivityElementReferences without updating the item
    /// </summary>
    protected internal virtual void InternalAddItemToModelActivityElementReferences(ModelActivityGroupElementReference item)
    {
      // Appends without a duplicate check and without touching the item's ModelActivityGroup.
      _modelActivityElementReferences.Add(item);
    }

    /// <summary>
    /// Removes item from modelActivityElementReferences without updating the item
    /// </summary>
    protected internal virtual void InternalRemoveItemFromModelActivityElementReferences(ModelActivityGroupElementReference item)
    {
      // Skipped once this group is deleted, which matches the early return in
      // RemoveItemFromModelActivityElementReferences.
      if (!IsEntityDeleted)
      {
        _modelActivityElementReferences.Remove(item);
      }
    }

    #endregion

    #region DeletedMethod

    /// <summary>
    /// Shared chain of delete hooks, which OnDelete runs with the session and the entity being
    /// deleted.
    /// </summary>
    private static Action<NHibernate.ISession, AbstractModelActivityGroup> _deletedMethod;

    /// <summary>
    /// Gets the delete methods
    /// </summary>
    public static Action<NHibernate.ISession, AbstractModelActivityGroup> DeletedMethod
    {
      get { return _deletedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
    }

    /// <summary>
    /// Adds a delete method
    /// </summary>
    public static void AddDeletedMethod(Action<NHibernate.ISession, AbstractModelActivityGroup> deletedMethod)
    {
      DeletedMethod = (Action<NHibernate.ISession, AbstractModelActivityGroup>) Delegate.Combine(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Removes a delete method
    /// </summary>
    public static void RemoveDeletedMethod(Action<NHibernate.ISession, AbstractModelActivityGroup> deletedMethod)
    {
      DeletedMethod = (Action<NHibernate.ISession, AbstractModelActivityGroup>) Delegate.Remove(DeletedMethod, deletedMethod);
    }

    #endregion

    #region UpdatedMethod

    /// <summary>
    /// Shared chain of update hooks; each hook receives the session, the entity and the changed
    /// property name from InvokeUpdatedMethods.
    /// </summary>
    private static Action<NHibernate.ISession, AbstractModelActivityGroup, string> _updatedMethod;

    /// <summary>
    /// Gets the update methods
    /// </summary>
    public static Action<NHibernate.ISession, AbstractModelActivityGroup, string> UpdatedMethod
    {
      get { return _updatedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
    }

    /// <summary>
    /// Adds an update method
    /// </summary>
    public static void AddUpdatedMethod(Action<NHibernate.ISession, AbstractModelActivityGroup, string> updatedMethod)
    {
      UpdatedMethod = (Action<NHibernate.ISession, AbstractModelActivityGroup, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Removes an update method
    /// </summary>
    public static void RemoveUpdatedMethod(Action<NHibernate.ISession, AbstractModelActivityGroup, string> updatedMethod)
    {
      UpdatedMethod = (Action<NHibernate.ISession, AbstractModelActivityGroup, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    #endregion

    #region SavedMethod

    /// <summary>
    /// Shared chain of save hooks run by OnSave.
    /// </summary>
    private static Action<NHibernate.ISession, AbstractModelActivityGroup> _savedMethod;

    /// <summary>
    /// Gets the save methods
    /// </summary>
    public static Action<NHibernate.ISession, AbstractModelActivityGroup> SavedMethod
    {
      get { return _savedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
    }

    /// <summary>
    /// Adds a save method
    /// </summary>
    public static void AddSavedMethod(Action<NHibernate.ISession, AbstractModelActivityGroup> savedMethod)
    {
      SavedMethod = (Action<NHibernate.ISession, AbstractModelActivityGroup>) Delegate.Combine(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Removes a save method
    /// </summary>
    public static void RemoveSavedMethod(Action<NHibernate.ISession, AbstractModelActivityGroup> savedMethod)
    {
      SavedMethod = (Action<NHibernate.ISession, AbstractModelActivityGroup>) Delegate.Remove(SavedMethod, savedMethod);
    }

    #endregion
        
    #endregion

    public override void InvokeUpdatedMethods(string propertyName)
    {
      // This class's update hooks run before the base class's; the null-conditional call skips an
      // empty chain.
      UpdatedMethod?.Invoke(_session, this, propertyName);
      base.InvokeUpdatedMethods(propertyName);
    }

    #endregion
  }
	#endregion

}
