/*
 * Defines the link entity that places one element into an ElementGroup, persisted through
 * NHibernate's classic ILifecycle and IValidatable callbacks. Its two references, Group and
 * GroupItemTarget, keep both ends in step: each setter removes the item from the old owner's
 * collection and adds it to the new owner's. Version encodes the entity's state (zero transient,
 * positive persistent, negative deleted); OnDelete forces it to -1 and clears both references, so
 * the item leaves both collections. The lifecycle callbacks capture the session that validation,
 * Remove and the static saved, updated and deleted handler chains later use. Two transient items
 * are equal only by reference, and any other pair is compared by Id.
 */
using System;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Cfg;
using NHibernate.Criterion;
using NHibernate.Mapping;
using NHibernate.Proxy;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  [SemanticEntityName("ElementGroupItem")]
  public class ElementGroupItem : IValidatable, ILifecycle
  {
    #region Properties accessors

    /// <summary>
    /// Assigned by NHibernate; there is no public setter.
    /// </summary>
    private long _id;

    public virtual long Id
    {
      get { return _id; }
    }

    /// <summary>
    /// NHibernate's version counter. Its sign drives the IsEntity* state properties, and OnDelete
    /// overwrites it with -1.
    /// </summary>
    private long _version;
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public virtual long Version
    {
      get { return _version; }
    }

    /// <summary>
    /// Incremented only by Touch; none of the property setters here change it.
    /// </summary>
    private int _semanticVersion;

    public virtual void Touch()
    {
      this._semanticVersion++;
    }

    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    protected internal virtual int SemanticVersion
    {
      get { return this._semanticVersion; }
    }

    private Guid _cuid;

    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual Guid Cuid
    {
      get { return _cuid; }
      set
      {
        if (_cuid == value)
        {
          return;
        }
        _cuid = value;
      }
    }

    private bool _stub;

    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public virtual bool Stub
    {
      get { return _stub; }
      set { _stub = value; }
    }

    private Guid _uuid;

    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual Guid Uuid
    {
      get { return _uuid; }
      set { _uuid = value; }
    }

    private Guid _ouid;
    public virtual Guid Ouid
    {
      get { return _ouid; }
      set { _ouid = value; }
    }
    #endregion

    #region Children properties and relations

    private IElement _groupItemTarget;

    public virtual IElement GroupItemTarget
    {
      get
      {
        // A lazy proxy is initialized and unwrapped so callers get the real element, and doing so
        // may load it from the database.
        INHibernateProxy proxy = this._groupItemTarget as INHibernateProxy;
        if (!(proxy is null))
        {
          var initializer = proxy.HibernateLazyInitializer;
          if (initializer.IsUninitialized)
          {
            initializer.Initialize();
          }
          return (IElement) initializer.GetImplementation();
        }
        else
          return this._groupItemTarget;
      }
      set
      {
        // Interface-typed comparison, so by reference. On a change the old target drops this item
        // and the new target adds it, and null on either side skips that side.
        if (this._groupItemTarget != value)
        {
          if (this._groupItemTarget != null)
          {
            this._groupItemTarget.InternalRemoveItemFromElementGroupItems(this);
          }
          this._groupItemTarget = value;
          if (this._groupItemTarget != null)
          {
            this._groupItemTarget.InternalAddItemToElementGroupItems(this);
          }
        }
      }
    }

    private ElementGroup _group;

    public virtual ElementGroup Group
    {
      get
      {
        INHibernateProxy proxy = this._group as INHibernateProxy;
        if (!(proxy is null))
        {
          var initializer = proxy.HibernateLazyInitializer;
          if (initializer.IsUninitialized)
          {
            initializer.Initialize();
          }
          return (ElementGroup) initializer.GetImplementation();
        }
        else
          return this._group;
      }
      set
      {
        // When the group changes, the old group removes this item from its list and the new group
        // adds it, keeping GroupItems consistent on both sides; assigning null only removes.
        if (this._group != value)
        {
          if (this._group != null)
          {
            this._group.InternalRemoveItemFromGroupItems(this);
          }
          this._group = value;
          if (this._group != null)
          {
            this._group.InternalAddItemToGroupItems(this);
          }
        }
      }
    }

    #endregion
    /// <summary>
    /// Captured by the ILifecycle callbacks and null before any of them has run. In that state
    /// Remove throws, and handlers and validators receive null.
    /// </summary>
    protected NHibernate.ISession _session;

    #region Equals/GetHashCode implementation

    public override bool Equals(object obj)
    {
      ElementGroupItem that = obj as ElementGroupItem;
      if (that == null)
      {
        return false;
      }
      // Two unsaved items are compared by reference; once either is persisted, their Ids decide.
      if (this.IsEntityTransient && that.IsEntityTransient)
      {
        return ReferenceEquals(this, that);
      }
      else
      {
        return this.Id == that.Id;
      }
    }

    public override int GetHashCode()
    {
      // Derived only from the type name and Id, so items that are equal by Id produce the same
      // hash.
      return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroupItem|" + this.Id.ToString()).GetHashCode();
    }

    #endregion

    #region NHibernate ILifecycle implementation

    public virtual bool IsEntityTransient
    {
      // Example: Version 0 means transient, 3 means persistent, and -1 (set by OnDelete) means
      // deleted.
      get { return this.Version == 0; }
    }

    public virtual bool IsEntityPersistent
    {
      get { return this.Version > 0; }
    }

    public virtual bool IsEntityDeleted
    {
      get { return this.Version < 0; }
    }

    void ILifecycle.OnLoad(ISession s, object id)
    {
      // The session is refreshed on each callback so later hooks use the session currently
      // handling the item.
      if (this._session != s)
      {
        this._session = s;
      }
      OnLoad();
    }

    LifecycleVeto ILifecycle.OnSave(ISession s)
    {
      if (this._session != s)
      {
        this._session = s;
      }
      OnSave();
      // The classic lifecycle never vetoes the operation here; handlers can only abort it by
      // throwing.
      return LifecycleVeto.NoVeto;
    }

    LifecycleVeto ILifecycle.OnUpdate(ISession s)
    {
      if (this._session != s)
      {
        this._session = s;
      }
      OnUpdate();
      return LifecycleVeto.NoVeto;
    }

    LifecycleVeto ILifecycle.OnDelete(ISession s)
    {
      if (this._session != s)
      {
        this._session = s;
      }
      // Marking the item deleted before OnDelete makes IsEntityDeleted true inside the handlers
      // and inside ElementGroup's remove guards; if anything throws, the old version is restored
      // and the exception rethrown.
      var previousVersion = this._version;
      this._version = -1;
      try
      {
        OnDelete();
      }
      catch
      {
        this._version = previousVersion;
        throw;
      }
      return LifecycleVeto.NoVeto;
    }
    #endregion

    #region NHibernate IValidatable implementation

    private static Func<ElementGroupItem, NHibernate.ISession, string> _validationMethod;

    public static Func<ElementGroupItem, NHibernate.ISession, string> ValidationMethod
    {
      get { return _validationMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
    }
    public static void AddValidationMethod(Func<ElementGroupItem, NHibernate.ISession, string> validationMethod)
    {
      // Combining with a null chain yields just the new validator; one chain is shared by every
      // item.
      ValidationMethod = (Func<ElementGroupItem, NHibernate.ISession, string>) Delegate.Combine(ValidationMethod, validationMethod);
    }
    public static void RemoveValidationMethod(Func<ElementGroupItem, NHibernate.ISession, string> validationMethod)
    {
      ValidationMethod = (Func<ElementGroupItem, NHibernate.ISession, string>) Delegate.Remove(ValidationMethod, validationMethod);
    }

    void IValidatable.Validate()
    {
      Validate();
    }

    /// <summary> 
    /// Process any stuff marked 'OnLoad' in the model. This
    /// is called after the Nhibernate load
    /// </summary>
    protected virtual void OnLoad()
    {

    }

    /// <summary> 
    /// Process any stuff marked 'OnSave' in the model. This
    /// is called after the Nhibernate save
    /// </summary> 
    protected virtual void OnSave()
    {
      // A missing Uuid is generated on save, and an empty Cuid then defaults to that same Uuid, so
      // a new item gets equal Uuid and Cuid.
      if (this._uuid == Guid.Empty)
      {
        this._uuid = Guid.NewGuid();
      }

      if (this._cuid == Guid.Empty)
      {
        this._cuid = this._uuid;
      }

      if (SavedMethod != null)
      {
        SavedMethod(this._session, this);
      }

    }

    /// <summary> 
    /// Process any stuff marked 'OnUpdate' in the model. This
    /// is called after the Nhibernate update
    /// </summary> 
    protected virtual void OnUpdate()
    {

    }

    /// <summary> 
    /// Process any stuff marked 'OnDelete' in the model. This
    /// is called after the Nhibernate delete
    /// </summary>
    protected virtual void OnDelete()
    {
      // Validation runs first, so a failing validator aborts the delete before any handler or
      // reference change, and OnDelete in ILifecycle restores the version.
      Validate();
      if (DeletedMethod != null)
      {
        DeletedMethod(this._session, this);
      }
      // Clearing Group calls ElementGroup.InternalRemoveItemFromGroupItems, which removes this
      // item unless the group itself is already deleted.
      this.Group = null;
      // Clearing the target likewise makes the old element drop this item from its own collection.
      this.GroupItemTarget = null;
    }

    /// <summary>
    /// NHibernate Validate
    /// </summary>
    public virtual void Validate()
    {
      if (ValidationMethod != null)
      {
        var message = string.Empty;
        // Each validator is called separately so that all of their messages are collected, not
        // just the last one's.
        foreach (Func<ElementGroupItem, NHibernate.ISession, string> validate in ValidationMethod.GetInvocationList().Cast<Func<ElementGroupItem, NHibernate.ISession, string>>())
        {
          // Example: results "A" and "B" become "A" + NewLine + "B"; a null or empty first result
          // contributes nothing.
          message += (string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + validate(this, this._session);
        }

        if (!string.IsNullOrEmpty(message))
        {
          throw new NHibernate.Classic.ValidationFailure(message);
        }
      }
    }

    /// <summary> 
    /// NHibernate Delete 
    /// </summary> 
    /// <returns>void</returns>
    public virtual void Remove()
    {
      // Transient or already deleted items are ignored, since only a persistent item is handed to
      // the session.
      if (IsEntityPersistent)
      {
        if (_session == null)
        {
          throw new Exception("_session is null.");
        }
        // NHibernate's delete then invokes ILifecycle.OnDelete above with this session.
        _session.Delete(this);
      }
    
    }

    #endregion

    #region NHibernate Hook-ins
    #region DeletedMethod

    private static Action<NHibernate.ISession, ElementGroupItem> _deletedMethod;

    public static Action<NHibernate.ISession, ElementGroupItem> DeletedMethod
    {
      get { return _deletedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
    }
    public static void AddDeletedMethod(Action<NHibernate.ISession, ElementGroupItem> deletedMethod)
    {
      DeletedMethod = (Action<NHibernate.ISession, ElementGroupItem>) Delegate.Combine(DeletedMethod, deletedMethod);
    }
    public static void RemoveDeletedMethod(Action<NHibernate.ISession, ElementGroupItem> deletedMethod)
    {
      DeletedMethod = (Action<NHibernate.ISession, ElementGroupItem>) Delegate.Remove(DeletedMethod, deletedMethod);
    }
    #endregion

    #region UpdatedMethod

    private static Action<NHibernate.ISession, ElementGroupItem, string> _updatedMethod;

    public static Action<NHibernate.ISession, ElementGroupItem, string> UpdatedMethod
    {
      get { return _updatedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
    }
    public static void AddUpdatedMethod(Action<NHibernate.ISession, ElementGroupItem, string> updatedMethod)
    {
      UpdatedMethod = (Action<NHibernate.ISession, ElementGroupItem, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
    }
    public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ElementGroupItem, string> updatedMethod)
    {
      UpdatedMethod = (Action<NHibernate.ISession, ElementGroupItem, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
    }
    #endregion

    #region SavedMethod

    private static Action<NHibernate.ISession, ElementGroupItem> _savedMethod;

    public static Action<NHibernate.ISession, ElementGroupItem> SavedMethod
    {
      get { return _savedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
    }
    public static void AddSavedMethod(Action<NHibernate.ISession, ElementGroupItem> savedMethod)
    {
      SavedMethod = (Action<NHibernate.ISession, ElementGroupItem>) Delegate.Combine(SavedMethod, savedMethod);
    }
    public static void RemoveSavedMethod(Action<NHibernate.ISession, ElementGroupItem> savedMethod)
    {
      SavedMethod = (Action<NHibernate.ISession, ElementGroupItem>) Delegate.Remove(SavedMethod, savedMethod);
    }
    #endregion

    #endregion

    #region Operators

    /// <summary> 
    /// Operators overloading 
    /// </summary> 
    /// <param name="item1"></param>
    /// <param name="item2"></param>
    /// <returns>bool</returns>
    public static bool operator ==(ElementGroupItem item1, ElementGroupItem item2)
    {
      // Null-safe: two nulls are equal, a null left side equals only a null right side, and
      // otherwise Equals decides.
      if (!ReferenceEquals(null, item1))
        return item1.Equals(item2);
      else
        return ReferenceEquals(null, item2);
    }

    /// <summary> 
    /// Operators overloading 
    /// </summary> 
    /// <param name="item1"></param>
    /// <param name="item2"></param>
    /// <returns>bool</returns>
    public static bool operator !=(ElementGroupItem item1, ElementGroupItem item2)
    {
      return !(item1 == item2);
    }
    #endregion
  
    public virtual T GetGroupItemTargetAs<T>() 
    {
      // Starts from the stored reference, which may still be a lazy proxy.
      var entity = (object) _groupItemTarget;
      // With a proxy and a session, the target is re-fetched by Id as T and unproxied; without a
      // session the proxy itself is type-tested.
      if (_groupItemTarget is NHibernate.Proxy.INHibernateProxy && _session != null)
      {
        entity = _session.Get<T>(_groupItemTarget.Id);
        if (entity != null)
        {
          entity = (T) _session.GetSessionImplementation().PersistenceContext.Unproxy(entity);
        }
      }
      // A target that is not a T yields default(T), which is null for reference types.
      return entity is T ? (T) entity : default(T);
    }

    public virtual void InvokeUpdatedMethods(string propertyName)
    {
      // Only the static handlers are notified, with the captured session, which can be null.
      UpdatedMethod?.Invoke(this._session, this, propertyName);
    }

  }


} // namespace
