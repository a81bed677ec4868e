/*
 * Persistent NHibernate entity that sits under one Profile parent and owns five child collections.
 * It also runs pluggable static hooks at points in its lifecycle. Changes to a link between parent
 * and child go through property setters on the other side, which call back into the protected
 * internal InternalAdd/InternalRemove methods to keep both sides' lists in step. NHibernate's
 * ILifecycle callbacks store the active session in _session. Validation, the saved, deleted and
 * updated hooks, and Remove all read that session. The Version field drives the transient,
 * persistent and deleted state checks used by Equals and by the removal guards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Criterion;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  [SemanticEntityNameAttribute("ProfileComponent")]
  public class ProfileComponent : IValidatable, ILifecycle
  {
#pragma warning disable
    /// <summary>
    /// Read only through Id. Nothing in this class assigns it, so it stays 0 unless set from
    /// outside the shown properties; Equals and GetHashCode rely on it.
    /// </summary>
    private long _id;
    /// <summary>
    /// Sign encodes state: 0 means transient, positive means persistent, and -1, which OnDelete
    /// sets, means deleted.
    /// </summary>
    private long _version;
    /// <summary>
    /// Bumped by Touch so the entity differs from its loaded state without changing any mapped
    /// property.
    /// </summary>
    private int _semanticVersion;
    private Guid _cuid;
    private bool _stub;
    private bool _isActive;
    private Guid _uuid;
    private Guid _ouid;
    private Guid _componentUuid;
    private Profile _profile;
    #region ProfileViewTypes
    /// <summary>
    /// Each child list starts empty so the read-only getters and the Internal add/remove methods
    /// work on a new, unsaved entity.
    /// </summary>
    private IList<ProfileViewType> _profileViewTypes = new List<ProfileViewType>();
    #endregion
    #region ProfileViewAttributes
    private IList<ProfileViewAttribute> _profileViewAttributes = new List<ProfileViewAttribute>();
    #endregion
    #region ProfileCommandTypes
    private IList<ProfileCommandType> _profileCommandTypes = new List<ProfileCommandType>();
    #endregion
    #region ProfileViewTypeExtensions
    private IList<ProfileViewTypeExtension> _profileViewTypeExtensions = new List<ProfileViewTypeExtension>();
    #endregion
    #region ProfileViewTypeCompositions
    private IList<ProfileViewTypeComposition> _profileViewTypeCompositions = new List<ProfileViewTypeComposition>();
    #endregion
#pragma warning restore
    /// <summary>
    /// Captured from the session NHibernate passes to each ILifecycle callback. It stays null for
    /// an entity that has never been loaded, saved, updated or deleted, which Remove checks and
    /// validators and hooks may receive.
    /// </summary>
    protected ISession _session;
    /// <summary>
    /// These static delegate chains are shared by every ProfileComponent instance. Only the
    /// Add/Remove methods below change them, through private setters.
    /// </summary>
    private static Func<ProfileComponent, ISession, string> _validationMethod;
    private static Action<ISession, ProfileComponent> _deletedMethod;
    private static Action<ISession, ProfileComponent, string> _updatedMethod;
    private static Action<ISession, ProfileComponent> _savedMethod;
    public ProfileComponent()
    {
    }
#pragma warning disable
    public virtual long Id
    {
      get
      {
        return _id;
      }
    }
    [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
    public virtual long Version
    {
      get
      {
        return _version;
      }
    }
    #region public MADL Implemented Methods for Semantic Controlled Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntity Elements
    // This method is used to Touch an entity, i.e. making a change to the entity without marking
    // any property as changed.

    public virtual void Touch()
    {
      // Unchecked increment, so it wraps from int.MaxValue to int.MinValue rather than throwing.
      _semanticVersion++;
    }
    #endregion

    #region Object graph Navigation propoerties.
    [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
    protected internal virtual int SemanticVersion
    {
      get
      {
        return _semanticVersion;
      }
    }
    #endregion

    [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
    public virtual bool Stub
    {
      get
      {
        return _stub;
      }
      set
      {
        _stub = value;
      }
    }
    public virtual bool IsActive
    {
      get
      {
        return _isActive;
      }
      set
      {
        _isActive = value;
      }
    }
    public virtual Guid Uuid
    {
      get
      {
        return _uuid;
      }
      set
      {
        _uuid = value;
      }
    }
    [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
    public virtual Guid Cuid
    {
      get
      {
        return _cuid;
      }
      set
      {
        // Skips the write when the value is unchanged.
        if (_cuid == value) return;
        _cuid = value;
      }
    }
    public virtual Guid Ouid
    {
      get
      {
        return _ouid;
      }
      set
      {
        _ouid = value;
      }
    }
    public virtual Guid ComponentUuid
    {
      get
      {
        return _componentUuid;
      }
      set
      {
        _componentUuid = value;
      }
    }
    public virtual ReadOnlyCollection<ProfileViewType> ProfileViewTypes
    {
      get
      {
        // Builds a fresh snapshot list, so adding to or removing from the returned collection is
        // impossible. Changes must go through AddItemTo/RemoveItemFrom.
        IList<ProfileViewType> items = new List<ProfileViewType>();

        for (int i = 0; i < _profileViewTypes.Count; i++)
        {
          ProfileViewType item = _profileViewTypes[i];

          // Lazy-loaded elements may be NHibernate proxies. Each one is forced to load and
          // replaced by the real object, so callers get concrete instances. Loading a proxy needs
          // its session to still be open.
          INHibernateProxy proxy = item as INHibernateProxy;
          if (proxy != null)
          {
            var inhibern = proxy.HibernateLazyInitializer;
            if (inhibern.IsUninitialized)
              inhibern.Initialize();

            item = (ProfileViewType) inhibern.GetImplementation();
          }

          items.Add(item);
        }
        return new System.Collections.ObjectModel.ReadOnlyCollection<ProfileViewType>(items);
      }
    }
    public virtual ReadOnlyCollection<ProfileViewAttribute> ProfileViewAttributes
    {
      get
      {
        IList<ProfileViewAttribute> items = new List<ProfileViewAttribute>();

        for (int i = 0; i < _profileViewAttributes.Count; i++)
        {
          ProfileViewAttribute item = _profileViewAttributes[i];

          INHibernateProxy proxy = item as INHibernateProxy;
          if (proxy != null)
          {
            var inhibern = proxy.HibernateLazyInitializer;
            if (inhibern.IsUninitialized)
              inhibern.Initialize();

            item = (ProfileViewAttribute) inhibern.GetImplementation();
          }

          items.Add(item);
        }
        return new System.Collections.ObjectModel.ReadOnlyCollection<ProfileViewAttribute>(items);
      }
    }
    public virtual ReadOnlyCollection<ProfileCommandType> ProfileCommandTypes
    {
      get
      {
        IList<ProfileCommandType> items = new List<ProfileCommandType>();

        for (int i = 0; i < _profileCommandTypes.Count; i++)
        {
          ProfileCommandType item = _profileCommandTypes[i];

          INHibernateProxy proxy = item as INHibernateProxy;
          if (proxy != null)
          {
            var inhibern = proxy.HibernateLazyInitializer;
            if (inhibern.IsUninitialized)
              inhibern.Initialize();

            item = (ProfileCommandType) inhibern.GetImplementation();
          }

          items.Add(item);
        }
        return new System.Collections.ObjectModel.ReadOnlyCollection<ProfileCommandType>(items);
      }
    }
    public virtual Profile Profile
    { 
      get
      {
        // The parent is unwrapped the same way as the child collection elements, forcing a lazy
        // load when needed so the getter returns the real Profile.
        var proxy = _profile as INHibernateProxy;
        if (proxy != null)
        {
          var inhibern = proxy.HibernateLazyInitializer;
          if (inhibern.IsUninitialized)
            inhibern.Initialize();

          return (Profile) inhibern.GetImplementation();
        }
        return _profile;
      }
      set
      {
        // Reference comparison avoids the overloaded == operator. Assigning the current parent
        // again is a no-op instead of a remove followed by a re-add.
        if ((object) _profile != (object) value)
        {
          // Remove old value.
          if ((object) _profile != null)
            _profile.InternalRemoveItemFromProfileComponents(this);

          // The old parent drops this item before the field changes, and the new parent adds it
          // afterwards. Setting null only detaches it, and that is how OnDelete breaks the link.
          _profile = value;

          // Add new value.
          if ((object) _profile != null)
            _profile.InternalAddItemToProfileComponents(this);
        }
      }
    }

    public override bool Equals(object obj)
    {
      ProfileComponent item = obj as ProfileComponent;
      if ((object) item == null)
        return false;

      // If the entity is transient..
      if (this.IsEntityTransient && item.IsEntityTransient)
      {
        // Two unsaved entities have no usable Id (both 0 by default), so they are equal only if
        // they are the same object. If either one has a version, Ids are compared. For example, a
        // transient entity with Id 0 equals a persistent one whose Id is 0.
        return ((object) this == (object) item);
      }

      // Or does the id match?
      return (this.Id == item.Id);
    }
    public static bool operator ==(ProfileComponent item1, ProfileComponent item2)
    {
      // Only item1 is null-checked here, because Equals handles a null item2. Traced: null == null
      // gives true, and null == x gives false.
      if ((object) item1 != null)
        return (item1.Equals(item2));

      return (((object) item2) == null);
    }
    public static bool operator !=(ProfileComponent item1, ProfileComponent item2)
    {
      return (!(item1 == item2));
    }
    public override int GetHashCode()
    {
      // Hashing on type name plus Id agrees with Equals for persistent entities. Every entity with
      // Id 0 shares one hash, which fits Equals treating unsaved entities as equal only by
      // reference.
      return (String.Format("{0}|{1}", "Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileComponent", this.Id.ToString()).GetHashCode());
    }
    public virtual bool IsEntityTransient
    {
      get
      {
        // A new object has _version 0 from the field default, so it counts as transient until its
        // version becomes positive.
        return (this.Version == 0);
      }
    }
    public virtual bool IsEntityPersistent
    {
      get
      {
        return (this.Version > 0);
      }
    }
    public virtual bool IsEntityDeleted
    {
      get
      {
        // True only after OnDelete has set the version to -1.
        return (this.Version < 0);
      }
    }

    // ILifecycle interface
    void ILifecycle.OnLoad(ISession s, object id)
    {
      // Each callback stores the session first, so the On* method it calls, along with any hooks,
      // validators and Remove, sees the current session.
      if (_session != s)
        _session = s;
      OnLoad();
    }
    LifecycleVeto ILifecycle.OnSave(ISession s)
    {
      if (_session != s)
        _session = s;
      OnSave();
      // Never vetoes. Any failure has to come from an exception thrown in OnSave or the saved
      // hooks.
      return LifecycleVeto.NoVeto;
    }
    LifecycleVeto ILifecycle.OnUpdate(ISession s)
    {
      if (_session != s)
        _session = s;
      OnUpdate();
      return LifecycleVeto.NoVeto;
    }
    LifecycleVeto ILifecycle.OnDelete(ISession s)
    {
      if (_session != s)
        _session = s;
      // Marking deleted before OnDelete runs means that, while this entity detaches from its
      // Profile, the RemoveItemFrom and InternalRemoveItemFrom methods on this entity see
      // IsEntityDeleted and leave its own lists alone.
      _version = (-1);
      OnDelete();
      return LifecycleVeto.NoVeto;
    }

    public static Func<ProfileComponent, ISession, string> ValidationMethod
    {
      get
      {
        return _validationMethod;
      }
      private set
      {
        // Interlocked.Exchange makes the store of the new chain reference atomic.
        Interlocked.Exchange(ref _validationMethod, value);
      }
    }
    void IValidatable.Validate()
    {
      Validate();
    }

    #region Semantic entity methods
    // Methods for handling semantic entity lifecycle.
    protected virtual void OnLoad()
    {
    }
    protected virtual void OnSave()
    {
      // Identity is fixed at first save. A missing Uuid gets a fresh Guid, and a missing Cuid
      // falls back to that Uuid. Both stay as given when already set.
      if (_uuid == Guid.Empty)
        _uuid = Guid.NewGuid();
      if (_cuid == Guid.Empty)
        _cuid = _uuid;
      // Saved hooks run after the Guids are filled in, so they see the final Uuid and Cuid.
      if (SavedMethod != null)
        SavedMethod.Invoke(_session, this);
    }
    protected virtual void OnUpdate()
    {
    }
    protected virtual void OnDelete()
    {
      // Runs the validators before deletion, and a ValidationFailure here stops the delete before
      // the deleted hooks or the parent unlink run.
      Validate();
      if (DeletedMethod != null)
        DeletedMethod.Invoke(_session, this);

      // Need to clear composite links to other entities before deletion.
      this.Profile = null;  
    }
    #endregion Semantic entity methods.
    
    public virtual void Validate()
    {
      // Validation.
      if (ValidationMethod != null)
      {
        string errorMessage = string.Empty;
        // Each delegate in the multicast chain is called on its own, because invoking the chain
        // directly would keep only the last return value. Every validator therefore runs and every
        // message is kept.
        foreach (Func<ProfileComponent, ISession, string> invMethod in ValidationMethod.GetInvocationList().Cast<Func<ProfileComponent, ISession, string>>())
        {
          string message = invMethod.Invoke(this, this._session);
          if (!String.IsNullOrEmpty(message))
            errorMessage = string.Format("{0}{1}{2}", errorMessage, (String.IsNullOrEmpty(errorMessage) ? "" : System.Environment.NewLine), message);
        }

        // The combined text is thrown once, after all validators have run. With no validators or
        // only empty messages, Validate returns normally.
        if (!String.IsNullOrEmpty(errorMessage))
          throw new ValidationFailure(errorMessage);
      }
    }
#pragma warning restore
    public virtual void Remove()
    {
      // Only a persistent entity (Version > 0) is deleted. Transient and already-deleted entities
      // are silently ignored.
      if (this.IsEntityPersistent)
      {
        // Check that the session isn't null before trying to delete the entity!
        if (this._session == null) throw new Exception("_session is null.");

        // Delete triggers NHibernate's OnDelete callback, which runs validation, the deleted hooks
        // and the parent unlink above.
        this._session.Delete(this);
      }
    }

    #region Methods matching the 'many' side of bidirectional compositions.
    public virtual void AddItemToProfileViewTypes(ProfileViewType item)
    {
      // This method never touches _profileViewTypes itself. It hands the link to the item's
      // ProfileComponent setter, and is a no-op when the item already points here.
      if (item.ProfileComponent != this)
      {
        item.ProfileComponent = this;
      }
    }
    public virtual void RemoveItemFromProfileViewTypes(ProfileViewType item)
    {
      // Once this entity is deleted, removal requests coming back from cascading child deletes are
      // ignored.
      if (this.IsEntityDeleted)
        // Avoid infinite recursion/looping if deletion cascades further up the tree..
        return;

      // A deleted child is dropped from this list directly. A live child is detached through its
      // own setter instead, and only if it still points at this entity.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromProfileViewTypes(item);
      }
      else
      {
        if (item.ProfileComponent == this)
        {
          item.ProfileComponent = null;
        }
      }
    }
    public virtual void AddItemToProfileViewAttributes(ProfileViewAttribute item)
    {
      if (item.ProfileComponent != this)
      {
        item.ProfileComponent = this;
      }
    }
    public virtual void RemoveItemFromProfileViewAttributes(ProfileViewAttribute item)
    {
      if (this.IsEntityDeleted)
        // Avoid infinite recursion/looping if deletion cascades further up the tree..
        return;

      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromProfileViewAttributes(item);
      }
      else
      {
        if (item.ProfileComponent == this)
        {
          item.ProfileComponent = null;
        }
      }
    }
    public virtual void AddItemToProfileCommandTypes(ProfileCommandType item)
    {
      if (item.ProfileComponent != this)
      {
        item.ProfileComponent = this;
      }
    }
    public virtual void RemoveItemFromProfileCommandTypes(ProfileCommandType item)
    {
      if (this.IsEntityDeleted)
        // Avoid infinite recursion/looping if deletion cascades further up the tree..
        return;

      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromProfileCommandTypes(item);
      }
      else
      {
        if (item.ProfileComponent == this)
        {
          item.ProfileComponent = null;
        }
      }
    }
    #endregion

    #region Methods adding and removing validation methods.
    public static void AddValidationMethod(Func<ProfileComponent, ISession, string> validationMethod)
    {
      // Delegate.Combine treats a null chain as empty, so the first validator added becomes the
      // whole chain. Adding the same delegate twice makes it run twice.
      ValidationMethod = (Func<ProfileComponent, ISession, string>) Delegate.Combine(ValidationMethod, validationMethod);
    }
    public static void RemoveValidationMethod(Func<ProfileComponent, ISession, string> validationMethod)
    {
      // Delegate.Remove drops the last matching occurrence. Removing the only validator leaves
      // null, which Validate treats as having no validators.
      ValidationMethod = (Func<ProfileComponent, ISession, string>) Delegate.Remove(ValidationMethod, validationMethod);
    }
    #endregion	

    #region InternalAdd/RemoveItemFromProfileViewTypes
    protected internal virtual void InternalAddItemToProfileViewTypes(ProfileViewType item)
    {
      // Does not check for duplicates. Callers must keep the link consistent, as the AddItemTo
      // methods do by checking the item's current ProfileComponent first.
      _profileViewTypes.Add(item);
    }
    protected internal virtual void InternalRemoveItemFromProfileViewTypes(ProfileViewType item)
    {
      // The list is kept intact while this entity is deleted, so the deletion cascade does not
      // change it.
      if (!this.IsEntityDeleted)
      {
        _profileViewTypes.Remove(item);
      }
    }
    #endregion	

    #region InternalAdd/RemoveItemFromProfileViewAttributes
    protected internal virtual void InternalAddItemToProfileViewAttributes(ProfileViewAttribute item)
    {
      _profileViewAttributes.Add(item);
    }
    protected internal virtual void InternalRemoveItemFromProfileViewAttributes(ProfileViewAttribute item)
    {
      if (!this.IsEntityDeleted)
      {
        _profileViewAttributes.Remove(item);
      }
    }
    #endregion	

    #region InternalAdd/RemoveItemFromProfileCommandTypes
    protected internal virtual void InternalAddItemToProfileCommandTypes(ProfileCommandType item)
    {
      _profileCommandTypes.Add(item);
    }
    protected internal virtual void InternalRemoveItemFromProfileCommandTypes(ProfileCommandType item)
    {
      if (!this.IsEntityDeleted)
      {
        _profileCommandTypes.Remove(item);
      }
    }
    #endregion	
#pragma warning disable
    #region Methods matching the 'many' side of bidirectional compositions.
    public virtual ReadOnlyCollection<ProfileViewTypeExtension> ProfileViewTypeExtensions
    {
      get
      {
        // Same snapshot-and-unwrap approach as ProfileViewTypes: proxies are loaded and replaced,
        // and the returned collection is read-only.
        IList<ProfileViewTypeExtension> items = new List<ProfileViewTypeExtension>();

        for (int i = 0; i < _profileViewTypeExtensions.Count; i++)
        {
          ProfileViewTypeExtension item = _profileViewTypeExtensions[i];

          INHibernateProxy proxy = item as INHibernateProxy;
          if (proxy != null)
          {
            var inhibern = proxy.HibernateLazyInitializer;
            if (inhibern.IsUninitialized)
              inhibern.Initialize();

            item = (ProfileViewTypeExtension) inhibern.GetImplementation();
          }

          items.Add(item);
        }
        return new System.Collections.ObjectModel.ReadOnlyCollection<ProfileViewTypeExtension>(items);
      }
    }
    public virtual ReadOnlyCollection<ProfileViewTypeComposition> ProfileViewTypeCompositions
    {
      get
      {
        IList<ProfileViewTypeComposition> items = new List<ProfileViewTypeComposition>();

        for (int i = 0; i < _profileViewTypeCompositions.Count; i++)
        {
          ProfileViewTypeComposition item = _profileViewTypeCompositions[i];

          INHibernateProxy proxy = item as INHibernateProxy;
          if (proxy != null)
          {
            var inhibern = proxy.HibernateLazyInitializer;
            if (inhibern.IsUninitialized)
              inhibern.Initialize();

            item = (ProfileViewTypeComposition) inhibern.GetImplementation();
          }

          items.Add(item);
        }
        return new System.Collections.ObjectModel.ReadOnlyCollection<ProfileViewTypeComposition>(items);
      }
    }
#pragma warning restore
    #region Adding and removing methods for ProfileViewTypeExtensions.
    /// <summary>
    /// The link is made through the item's ProfileComponent setter. Nothing happens if the item
    /// already references this entity.
    /// </summary>
    public virtual void AddItemToProfileViewTypeExtensions(ProfileViewTypeExtension item)
    {
      if (item.ProfileComponent != this)
      {
        item.ProfileComponent = this;
      }
    }
    #region InternalAddItemToProfileViewTypeExtensions
    protected internal virtual void InternalAddItemToProfileViewTypeExtensions(ProfileViewTypeExtension item)
    {
      _profileViewTypeExtensions.Add(item);
    }
    #endregion	

    /// <summary>
    /// Follows the same rules as the other RemoveItemFrom methods: ignored while this entity is
    /// deleted, direct list removal for a deleted child, setter-based detach otherwise.
    /// </summary>
    public virtual void RemoveItemFromProfileViewTypeExtensions(ProfileViewTypeExtension item)
    {
      if (this.IsEntityDeleted)
        // Avoid infinite recursion/looping if deletion cascades further up the tree..
        return;

      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromProfileViewTypeExtensions(item);
      }
      else
      {
        if (item.ProfileComponent == this)
        {
          item.ProfileComponent = null;
        }
      }
    }
    #region InternalRemoveItemFromProfileViewTypeExtensions
    /// <summary>
    /// Guarded by IsEntityDeleted for the same cascade reason as the other internal removers.
    /// </summary>
    protected internal virtual void InternalRemoveItemFromProfileViewTypeExtensions(ProfileViewTypeExtension item)
    {
      if (!this.IsEntityDeleted)
      {
        _profileViewTypeExtensions.Remove(item);
      }
    }
    #endregion	

    #endregion
#pragma warning restore
    #region Adding and removing methods for ProfileViewTypeCompositions.
    /// <summary>
    /// Same pattern as the other AddItemTo methods, going through the item's setter rather than the
    /// list.
    /// </summary>
    public virtual void AddItemToProfileViewTypeCompositions(ProfileViewTypeComposition item)
    {
      if (item.ProfileComponent != this)
      {
        item.ProfileComponent = this;
      }
    }
    #region InternalAddItemToProfileViewTypeCompositions
    protected internal virtual void InternalAddItemToProfileViewTypeCompositions(ProfileViewTypeComposition item)
    {
      _profileViewTypeCompositions.Add(item);
    }
    #endregion	

    /// <summary>
    /// Ignored once this entity is deleted. Otherwise a deleted child leaves the list and a live
    /// child that points here is detached.
    /// </summary>
    public virtual void RemoveItemFromProfileViewTypeCompositions(ProfileViewTypeComposition item)
    {
      if (this.IsEntityDeleted)
        // Avoid infinite recursion/looping if deletion cascades further up the tree..
        return;

      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromProfileViewTypeCompositions(item);
      }
      else
      {
        if (item.ProfileComponent == this)
        {
          item.ProfileComponent = null;
        }
      }
    }
    #region InternalRemoveItemFromProfileViewTypeCompositions
    /// <summary>
    /// Removing an item that is not in the list does nothing, because List.Remove simply returns
    /// false.
    /// </summary>
    protected internal virtual void InternalRemoveItemFromProfileViewTypeCompositions(ProfileViewTypeComposition item)
    {
      if (!this.IsEntityDeleted)
      {
        _profileViewTypeCompositions.Remove(item);
      }
    }
    #endregion	

    #endregion
    #endregion    

    #region Deleted Methods
    public static Action<ISession, ProfileComponent> DeletedMethod
    {
      get
      {
        return _deletedMethod;
      }
      private set
      {
        // Atomic reference store. A null value means no deleted hooks, and OnDelete checks for
        // that.
        Interlocked.Exchange(ref _deletedMethod, value);
      }
    }
    public static void AddDeletedMethod(Action<ISession, ProfileComponent> deletedMethod)
    {
      // Added hooks run in the order they were added when OnDelete invokes the chain.
      DeletedMethod = (Action<ISession, ProfileComponent>) Delegate.Combine(DeletedMethod, deletedMethod);
    }
    public static void RemoveDeletedMethod(Action<ISession, ProfileComponent> deletedMethod)
    {
      DeletedMethod = (Action<ISession, ProfileComponent>) Delegate.Remove(DeletedMethod, deletedMethod);
    }
    #endregion Deleted Methods

    #region Updated Methods
    public static Action<ISession, ProfileComponent, string> UpdatedMethod
    {
      get
      {
        return _updatedMethod;
      }
      private set
      {
        // Atomic store of the updated-hook chain read by InvokeUpdatedMethods.
        Interlocked.Exchange(ref _updatedMethod, value);
      }
    }
    public static void AddUpdatedMethod(Action<ISession, ProfileComponent, string> updatedMethod)
    {
      // Each hook receives the session, the entity, and the property name passed to
      // InvokeUpdatedMethods.
      UpdatedMethod = (Action<ISession, ProfileComponent, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
    }
    public static void RemoveUpdatedMethod(Action<ISession, ProfileComponent, string> updatedMethod)
    {
      UpdatedMethod = (Action<ISession, ProfileComponent, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
    }
    #endregion Updated Methods

    #region Saved Methods
    public static Action<ISession, ProfileComponent> SavedMethod
    {
      get
      {
        return _savedMethod;
      }
      private set
      {
        // Atomic store of the saved-hook chain, which OnSave invokes.
        Interlocked.Exchange(ref _savedMethod, value);
      }
    }
    public static void AddSavedMethod(Action<ISession, ProfileComponent> savedMethod)
    {
      // Saved hooks run from OnSave after Uuid and Cuid defaults are applied.
      SavedMethod = (Action<ISession, ProfileComponent>) Delegate.Combine(SavedMethod, savedMethod);
    }
    public static void RemoveSavedMethod(Action<ISession, ProfileComponent> savedMethod)
    {
      SavedMethod = (Action<ISession, ProfileComponent>) Delegate.Remove(SavedMethod, savedMethod);
    }
    #endregion Saved Methods

    #region Updated methods

    public virtual void InvokeUpdatedMethods(String propertyName)
    {
      // Passes whatever session was last captured, which may be null if no lifecycle callback has
      // run yet. An exception from any hook stops the rest of the chain.
      if (UpdatedMethod != null)
        UpdatedMethod.Invoke(this._session, this, propertyName);
    }

    #endregion // Updated methods
  } // End entity
} // End namespace
