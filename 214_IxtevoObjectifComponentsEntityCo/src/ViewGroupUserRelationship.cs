using System;
using System.Linq;
using System.Threading;
using NHibernate;
using NHibernate.Id;
using NHibernate.Mapping;
using NHibernate.Proxy;
using NHibernate.Classic;
using NHibernate.Criterion;
using NHibernate.Intercept;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  [
  SemanticEntityName("ViewGroupUserRelationship")
  ]
  public class ViewGroupUserRelationship : ILifecycle, IValidatable
  {
    #region Static

    private static Func<ViewGroupUserRelationship, ISession, string> _validationMethod;
    private static Action<ISession, ViewGroupUserRelationship> _deletedMethod;
    private static Action<ISession, ViewGroupUserRelationship, string> _updatedMethod;
    private static Action<ISession, ViewGroupUserRelationship> _savedMethod;

    #endregion

    #region Fields

    private long _id;
    private long _version;
    private int _semanticVersion;
    private Guid _uuid;
    private bool _stub = false;
    private Guid _cuid;
    private bool _isHidden;
    #region Naked Objectif
    private Guid _ouid;
    #endregion
    private ViewGroup _viewGroup = null;
    private User _user = null;
    private ProjectUser _projectUser = null;
    protected ISession _session = null;

    #endregion

    public ViewGroupUserRelationship()
    {
    }

    #region Properties

    public virtual long Id
    {
      get
      {
        return _id;
      }
    }

    /// <summary>
    /// Increments with one each time an entity is saved or updated. Used to check for
    /// updated entities client side.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public virtual long Version
    {
      get
      {
        return _version;
      }
    }
    /// <summary>
    /// Call this method instead of updating Version. It's more future safe. 
    /// </summary>
    public virtual void Touch()
    {
      ++_semanticVersion;
    }
    /// <summary>
    /// Within the RIA context of use, this field will represent a semantic version. For Touch persistent types
    /// the semantic version is only changed when the Touch-method is explicitly called or an ObservesAttribute
    /// triggers it through one of its properties. For other entities every update is also a change of
    /// version.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    protected internal virtual int SemanticVersion
    {
      get
      {
        return _semanticVersion;
      }
    }
    /// <summary>
    /// Read only. Set during fetch if a referenced entity isn't found in the database.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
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

    /// <summary> 
    /// Returns true for items where the IsHidden flag is set (e.g. 
    /// dependencies to hidden packages). 
    /// </summary> 
    public virtual bool IsHidden
    {
      get
      {
        return _isHidden;
      }
      set
      {
        _isHidden = value;
        // Every assignment fires UpdatedMethod with "IsHidden", even when the value does not
        // change. The callbacks receive _session, which is null until NHibernate has loaded, saved
        // or updated this instance.
        InvokeUpdatedMethods("IsHidden");
      }
    }

    /// <summary>
    /// Read/write. The instance may be persisted at any time by assigning a value.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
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

    /// <summary>
    /// Read/write. The instance may be persisted at any time by assigning a value.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    public virtual Guid Cuid
    {
      get
      {
        return _cuid;
      }
      set
      {
        // An assignment of the current value is ignored.
        if (_cuid == value)
          return;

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

    public virtual ViewGroup ViewGroup
    {
      get
      {
        // A lazy NHibernate proxy is unwrapped and initialized here, so callers get the real
        // ViewGroup instance rather than the proxy. Reading this property can therefore hit the
        // database.
        INHibernateProxy proxy = _viewGroup as INHibernateProxy;
        if (proxy != null)
        {
          ILazyInitializer initializer = proxy.HibernateLazyInitializer;
          if (initializer.IsUninitialized)
            initializer.Initialize();
          return (ViewGroup)initializer.GetImplementation();
        }
        return _viewGroup;
      }
      set
      {
        // The comparison is done through IElement, which uses that type's equality and not the
        // entity operator overloads. Assigning the same reference, or null to null, skips the
        // back-collection updates. When the value does change, the old owner is detached before
        // the new one is attached, so the instance is never listed under both.
        if (_viewGroup != value)
        {
          if (_viewGroup != null)
            _viewGroup.InternalRemoveItemFromViewGroupUserRelationships(this);
          _viewGroup = value;
          if (_viewGroup != null)
            _viewGroup.InternalAddItemToViewGroupUserRelationships(this);
        }
      }
    }

    public virtual User User
    {
      get
      {
        INHibernateProxy proxy = _user as INHibernateProxy;
        if (proxy != null)
        {
          ILazyInitializer initializer = proxy.HibernateLazyInitializer;
          if (initializer.IsUninitialized)
            initializer.Initialize();
          return (User)initializer.GetImplementation();
        }
        return _user;
      }
      set
      {
        if (_user != value)
        {
          if (_user != null)
            _user.InternalRemoveItemFromViewGroupUserRelationships(this);
          _user = value;
          if (_user != null)
            _user.InternalAddItemToViewGroupUserRelationships(this);
        }
      }
    }

    public virtual ProjectUser ProjectUser
    {
      get
      {
        INHibernateProxy proxy = _projectUser as INHibernateProxy;
        if (proxy != null)
        {
          ILazyInitializer initializer = proxy.HibernateLazyInitializer;
          if (initializer.IsUninitialized)
            initializer.Initialize();
          return (ProjectUser)initializer.GetImplementation();
        }
        return _projectUser;
      }
      set
      {
        if (_projectUser != value)
        {
          if (_projectUser != null)
            _projectUser.InternalRemoveItemFromViewGroupUserRelationships(this);
          _projectUser = value;
          if (_projectUser != null)
            _projectUser.InternalAddItemToViewGroupUserRelationships(this);
        }
      }
    }

    #endregion
    #region Equals and GetHashCode implementation
    /// <summary>
    /// Local override of Equals. Two Objects are the same if their Ids are the same,
    /// unless both are transient.
    /// </summary>
    /// <param name="obj">The object to compare this instance with.</param>
    /// <returns>Returns true iff this equals <paramref name="obj"/>.</returns>
    public override bool Equals(Object obj)
    {
      ViewGroupUserRelationship that = obj as ViewGroupUserRelationship;
      if ((object)that == null)
      {
        return false;
      }
      
      // Transient instances have no reliable Id, because Version is still 0. Without the reference
      // check, two different unsaved objects with Id 0 would compare equal.
      if (this.IsEntityTransient && that.IsEntityTransient)
      {
        // If both objects are defined as transient we use reference compare to 
        // test if this is the same object (this is the same behaviour as in .Net)
        // 
        // This is because a transient object does not have a reliable identifier.
        return this == (object)that;
      }
      // A transient instance compared with a persistent one falls through to the Id check. This is
      // false unless their Ids happen to match.
      return Id == that.Id;
    }

    /// <summary>
    /// Equality operator. Calls Equals which take care of the default semantics.
    /// </summary>
    /// <param name="item1">The object to base equality on (asymmetric operator).</param>
    /// <param name="item2">The object to test the equality of.</param>
    /// <returns>True iff the two objects are equal.</returns>
    public static bool operator == (
		ViewGroupUserRelationship item1, 
		ViewGroupUserRelationship item2)
    {
      // A null left operand is equal only to a null right operand. Otherwise the check goes to
      // Equals, which returns false for a null argument.
      if ((object)item1 != null)
      {
	      return item1.Equals(item2);
      }
      return (object) item2 == null;
    }

    /// <summary>
    /// Inequality operator.
    /// </summary>
    /// <param name="item1">The object to base equality on (asymmetric operator).</param>
    /// <param name="item2">The object to test the equality of.</param>
    /// <returns>True iff the two object are not equal.</returns>
    public static bool operator != (
		ViewGroupUserRelationship item1, 
		ViewGroupUserRelationship item2)
    {
      return !(item1 == item2);
    }

    /// <summary>
    /// Get the hash code for this object.
    /// </summary>
    /// <returns>A hash code based on type name and the object id.</returns>
    public override int GetHashCode()
    {
      // The hash depends only on the type name and Id, so it changes when a transient instance
      // gets its Id on save. Such an instance should not be kept in a hashed set or dictionary
      // across the first save. It also means every unsaved instance shares the Id-0 hash.
      return (
        "Ixtevo.Objectif.Components.EntityComponent.Entities." + 
        "ViewGroupUserRelationship" + 
        "|" + 
        Id.ToString()).GetHashCode();
    }
    #endregion

    #region Object state (TRANSIENT, PERSISTENT, DELETED)
    /// <summary>
    /// Returns true for new entity instances that haven't been persisted yet.
    /// </summary>
    public virtual bool IsEntityTransient
    {
      get
      {
        // Version 0 means never saved, a positive value means persisted, and -1 is set on delete.
        // The three state properties rely on this encoding.
        return Version == 0;
      }
    }

    /// <summary>
    /// Returns true for entity instances that have been persisted.
    /// </summary>
    public virtual bool IsEntityPersistent
    {
      get
      {
        return Version > 0;
      }
    }

    /// <summary>
    /// Returns true for entity instances that have been deleted.
    /// </summary>
    public virtual bool IsEntityDeleted
    {
      get
      {
        return Version < 0;
      }
    }
    #endregion

    #region ILifecycle Members

    /// <see cref="ILifecycle.OnLoad" />
    void ILifecycle.OnLoad(ISession session, object id)
    {
      // The session passed in by NHibernate is kept so that Remove, Validate and the static
      // callbacks can use it later.
      if (_session != session)
      {
        _session = session;
      }
      OnLoad();
    }

    /// <see cref="ILifecycle.OnSave" />
    LifecycleVeto ILifecycle.OnSave(ISession session)
    {
      if (_session != session)
      {
        _session = session;
      }
      OnSave();

      // This entity never vetoes a lifecycle operation. A rejection can only happen by throwing,
      // for example from the ValidationFailure raised in OnDelete.
      return LifecycleVeto.NoVeto;
    }

    /// <see cref="ILifecycle.OnUpdate" />
    LifecycleVeto ILifecycle.OnUpdate(ISession session)
    {
      if (_session != session)
      {
        _session = session;
      }
      OnUpdate();

      return LifecycleVeto.NoVeto;
    }

    /// <see cref="ILifecycle.OnDelete" />
    LifecycleVeto ILifecycle.OnDelete(ISession session)
    {
      if (_session != session)
      {
        _session = session;
      }

      // Setting Version to -1 before OnDelete makes IsEntityDeleted true for the Validate call and
      // for any DeletedMethod callback. It also makes IsEntityPersistent false, so a second Remove
      // call on this instance does nothing.
      long previousVersion = _version;
      _version = -1;

      try
      {
        OnDelete();
      }
      catch
      {
        _version = previousVersion;
        throw;
      }

      return LifecycleVeto.NoVeto;
    }

    #endregion

    #region Methods

    /// <summary>
    /// A collection of validation methods that will return null, unless validation fails.
    /// </summary>
    public static Func<ViewGroupUserRelationship, ISession, string> ValidationMethod
    {
        get
        {
            return _validationMethod;
        }

        private set
        {
            // The Add and Remove methods read the delegate, combine it with the new one, then swap
            // the result in. Only the final write is atomic, so two concurrent registrations can
            // lose one of the handlers.
            Interlocked.Exchange(ref _validationMethod, value);
        }
    }

    /// <summary>
    /// Adds a method to the <see cref="ValidationMethod"/>.
    /// </summary>
    /// <param name="validationMethod">The validation method to add.</param>
    public static void AddValidationMethod(Func<ViewGroupUserRelationship, ISession, string> validationMethod)
    {
      // Adding the same delegate twice registers it twice, so it runs twice. Removing it takes out
      // only the last occurrence.
      ValidationMethod += validationMethod;
    }

    /// <summary>
    /// Removes a method from the <see cref="ValidationMethod"/>.
    /// </summary>
    /// <param name="validationMethod">The validation method to remove.</param>
    public static void RemoveValidationMethod(Func<ViewGroupUserRelationship, ISession, string> validationMethod)
    {
      ValidationMethod -= validationMethod;
    }

    /// <summary>
    /// Will be executed the instance is removed. Should only be executed from Accessibility
    /// and Rules.
    /// </summary>
    public static Action<ISession, ViewGroupUserRelationship> DeletedMethod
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
    /// Register a new delete method.
    /// </summary>
    /// <param name="deletedMethod">The callback.</param>
    public static void AddDeletedMethod(Action<ISession, ViewGroupUserRelationship> deletedMethod)
    {
      DeletedMethod += deletedMethod;
    }
    
    /// <summary>
    /// Unregister a delete method.
    /// </summary>
    /// <param name="deletedMethod">The callback to unregister.</param>
    public static void RemoveDeletedMethod(Action<ISession, ViewGroupUserRelationship> deletedMethod)
    {
      DeletedMethod -= deletedMethod;
    }

    /// <summary>
    /// Will be executed after an instance is changed. Should only be executed from objects.
    /// </summary>
    public static Action<ISession, ViewGroupUserRelationship, string> UpdatedMethod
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
    /// Register a new updated method.
    /// </summary>
    /// <param name="updatedMethod">The callback.</param>
    public static void AddUpdatedMethod(Action<ISession, ViewGroupUserRelationship, string> updatedMethod)
    {
      UpdatedMethod += updatedMethod;
    }
    
    /// <summary>
    /// Unregister an updated method.
    /// </summary>
    /// <param name="updatedMethod">The callback to unregister.</param>
    public static void RemoveUpdatedMethod(Action<ISession, ViewGroupUserRelationship, string> updatedMethod)
    {
      UpdatedMethod -= updatedMethod;
    }

    /// <summary>
    /// Will be executed after an instance have been created and persisted in the database. Should only be executed from Accessibility
    /// and Rules.
    /// </summary>
    public static Action<ISession, ViewGroupUserRelationship> SavedMethod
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
    /// Register a new saved method.
    /// </summary>
    /// <param name="savedMethod">The callback.</param>
    public static void AddSavedMethod(Action<ISession, ViewGroupUserRelationship> savedMethod)
    {
      SavedMethod += savedMethod;
    }
    
    /// <summary>
    /// Unregister a saved method.
    /// </summary>
    /// <param name="savedMethod">The callback to unregister.</param>
    public static void RemoveSavedMethod(Action<ISession, ViewGroupUserRelationship> savedMethod)
    {
      SavedMethod -= savedMethod;
    }
 
    #endregion

    #region IValidatible Members

    void IValidatable.Validate()
    {
      Validate();
    }

    #endregion

    #region Methods for external partial classes

    /// <summary>
    /// Method will be called to load an entity
    /// </summary>
    protected virtual void OnLoad()
    {
    }

    /// <summary>
    /// Method will be called when an entity instance is saved
    /// for the first time.
    /// </summary>
    protected virtual void OnSave()
    {
      // The Uuid and Cuid are only filled in when they are still empty, so a value assigned before
      // the first save is kept. A new Cuid copies the Uuid, which makes the two equal for records
      // created here. This runs before SavedMethod, so callbacks always see non-empty ids.
      if (_uuid == Guid.Empty)
        _uuid = Guid.NewGuid();
      if (_cuid == Guid.Empty)
        _cuid = _uuid;

      if ( SavedMethod !=  null )
      {
        SavedMethod(_session, this);
      }
    }

    /// <summary>
    /// Method will be called for every update.
    /// </summary>
    protected virtual void OnUpdate()
    {
    }

    /// <summary>
    /// Method will be called before an entity instance is deleted.
    /// </summary>
    protected virtual void OnDelete()
    {
      // Validation runs before the deleted callbacks and before the links are cleared. A
      // ValidationFailure here therefore leaves the three associations and their back-collections
      // untouched.
      Validate();

      if ( DeletedMethod !=  null )
      {
        DeletedMethod(_session, this);
      }

      // Clearing each reference goes through its setter. That removes this instance from the
      // owner's ViewGroupUserRelationships collection, so no in-memory collection keeps pointing
      // at the deleted row.
      ProjectUser = null;
      User = null;
      ViewGroup = null;
    }

    /// <summary>
    /// Call any assigned validation function, and throws a ValidationFailure if it is not valid.
    /// </summary>
    public virtual void Validate()
    {
      if ( ValidationMethod != null )
      {
        string missingCriterias = string.Empty;
        // GetInvocationList is used instead of invoking the delegate directly. A multicast Func
        // returns only the last validator's value, so every other validator's message would be
        // lost.
        foreach ( Func<ViewGroupUserRelationship, ISession, string> method in ValidationMethod.GetInvocationList().Cast<Func<ViewGroupUserRelationship, ISession, string>>() )
        {
          // The messages are joined with a line break between them.
          missingCriterias += (string.IsNullOrEmpty(missingCriterias) ? "" : Environment.NewLine) + method(this, _session);
        }
        if ( !string.IsNullOrEmpty(missingCriterias) )
        {
          throw new ValidationFailure(missingCriterias);
        }
      }
    }

    /// <summary>
    /// Alias for session.Delete(this);
    /// </summary>
    public virtual void Remove()
    {
      // Remove does nothing on transient or already-deleted instances. A persistent instance that
      // was not obtained through an NHibernate session has no _session and throws.
      if ( IsEntityPersistent )
      {
        if (_session == null)
        {
          throw new Exception("_session is null.");
        }
        _session.Delete(this);
      }
    }
 
    /// <summary>
    /// Invoke all methods invoked when the DB instance is changed.
    /// </summary>
    public virtual void InvokeUpdatedMethods(string propertyName)
    {
      if ( UpdatedMethod !=  null )
      {
        UpdatedMethod(_session, this, propertyName);
      }
    }
    #endregion
  }
}
