using System;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections.ObjectModel;
using NHibernate;
using NHibernate.Classic;
using System.Collections.Generic;
using NHibernate.Proxy;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  /// <summary>
  /// Represents a Update entity
  /// </summary>
  [SemanticEntityName("Update")]
  public class Update : ILifecycle, IValidatable
  {
    private static Func<Update, ISession, string> _validationMethod;

    private long _id;
    
    private long _version;
    
    private int _semanticVersion;
    
    private bool _stub;
    
    private System.Guid _uuid;
    
    private System.Guid _ouid;
    
    private System.Guid _cuid;
    
    private string _path;
    
    private bool _isRelativePath;
    
    private global::System.Nullable<long> _updateVersion;
    
    private ProductionSnapshot _productionSnapshot;

    private static Action<ISession, Update> _deletedMethod;

    private static Action<ISession, Update, string> _updatedMethod;

    private static Action<ISession, Update> _savedMethod;

    private string _name;

    protected ISession _session;

    private IList<Release> _extendingRelease = new List<Release>();

    private IList<ComponentReference> _componentReferences = new List<ComponentReference>();

    private IList<DevTemplateReference> _devTemplateReferences = new List<DevTemplateReference>();

    private Release _release;

    private IList<SystemTemplateUpdate> _systemTemplateUpdates = new List<SystemTemplateUpdate>();

    private IList<Patch> _patches = new List<Patch>();

    public Update() : base() {
    }

    /// <summary>
    /// Gets the Id value of the Update instance.
    /// </summary>
    /// <value>The Id value of the Update instance.</value>
    /// <remarks>
    /// Value: Unique ID that identifies an instance of the Update instance.
    /// Rule: The setter of the property is private.
    ///  Call documentation for more info.
    /// </remarks>
    public virtual long Id {
      get {
        return _id; 
      }
    }
    public static Func<Update, ISession, string> ValidationMethod {
		get { return _validationMethod; }
		private set {
      // The exchange replaces the reference atomically, but the read in Add and the write here are
      // separate, so two concurrent registrations can lose one of them.
      System.Threading.Interlocked.Exchange(ref _validationMethod, value);
		}
	}
    
    protected virtual void OnLoad() {
    }

    /// <summary>
    /// Gets the Version value of the Update instance.
    /// </summary>
    /// <value>The Version value of the Update instance.</value>
    /// <remarks>
    /// Value: The version value of the entity instance.
    /// Rule: The setter of the property is private.
    ///  Call documentation for more info.
    /// </remarks>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public virtual long Version {
      get {
        return _version; 
      }
    }
    protected virtual void OnSave() {
      // A new Uuid is created only when none was assigned, so a Uuid mapped during import is kept.
      if (_uuid == global::System.Guid.Empty)
      {
        _uuid = global::System.Guid.NewGuid();
      }
      if (_cuid == global::System.Guid.Empty)
      {
        // Cuid defaults to the Uuid, so both are equal on a fresh save unless Cuid was set
        // beforehand.
        _cuid = _uuid;
      }
      // The callback runs after the identifiers are filled, so it always sees a non-empty Uuid and
      // Cuid.
      if (SavedMethod!=null) {
        SavedMethod(_session, this);
      }
    }
    /// <summary>
    /// This method increase the SemanticVersion property.
    /// </summary>
    public virtual void Touch() 
    {
      // This only bumps the in-memory counter; the change is persisted with the next flush of the
      // entity.
      _semanticVersion++;
    }
    protected virtual void OnUpdate() {
    }
    protected virtual void OnDelete() {
      // Validation runs before the delete callbacks, so a registered validator that returns text
      // throws ValidationFailure and stops the delete before any DeletedMethod runs or any link is
      // cleared.
      Validate();
      if(DeletedMethod!=null)
      {
        DeletedMethod(_session, this);
      }
		  // Clearing Release goes through the setter, which calls InternalRemoveItemFromUpdates on
		  // the old release so its Updates collection no longer holds this entity.
		  this.Release = null;
      // The snapshot is only told to drop its back-reference when it is not itself being deleted;
      // the field is cleared either way so this entity keeps no link after delete.
      if ((_productionSnapshot != null) && (! _productionSnapshot.IsEntityDeleted))
      {
        _productionSnapshot.SetUpdate(null);
      }
      _productionSnapshot = null;
    }
    /// <summary>
    /// Gets the SemanticVersion value of the Update instance.
    /// </summary>
    /// <value>The SemanticVersion value of the Update instance.</value>
    /// <remarks>
    /// Value: The semantic version value of the entity instance.
    /// Rule: The setter of the property is private.
    ///  Call documentation for more info.
    /// </remarks>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    protected internal virtual int SemanticVersion {
      get {
        return _semanticVersion; 
      }
    }
    /// <summary>
    /// Validates the entity before saving or updating the entity.
    /// </summary>
    public virtual void Validate() {
      if (ValidationMethod != null) {
        string result = string.Empty;
        // Each delegate in the combined list is invoked separately; calling the multicast delegate
        // directly would return only the last validator's string.
        foreach(Func<Update, ISession, string> singleValidationMethod in ValidationMethod.GetInvocationList().Cast<Func<Update, ISession, string>>()) {
          // The messages are joined with a line break between them.
          result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + singleValidationMethod(this, _session);
        }
        if (! string.IsNullOrEmpty(result)) {
          // Any non-empty combined text fails validation, so a validator signals success only by
          // returning null or an empty string.
          throw new ValidationFailure(result);
        }
      }
    }
    /// <summary>
    /// Gets or sets the Stub value of the Update instance.
    /// </summary>
    /// <value>The Stub value of the Update instance.</value>
    /// <remarks>
    /// Value: Indicates that this component is only available as a node in the tree.
    /// </remarks>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public virtual bool Stub {
      get {
        return _stub; 
      }
      set {
        _stub = value;
      }
    }
    /// <summary>
    /// Gets or sets the Uuid value of the Update instance.
    /// </summary>
    /// <value>The Uuid value of the Update instance.</value>
    /// <remarks>
    /// Value: When importing component, the uuid can be mapped on another uuid.
    /// Rule: Not null and unique.
    /// </remarks>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual System.Guid Uuid {
      get {
        return _uuid; 
      }
      set {
        if (_uuid == value)
          return;
        _uuid = value;
      }
    }
    /// <summary>
    /// Gets or sets the Ouid value of the Update instance.
    /// </summary>
    /// <value>The Ouid value of the Update instance.</value>
    /// <remarks>
    /// Value: The uuid each child component refers to.
    /// Rule: Must be a valid uuid of another component.
    /// </remarks>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual System.Guid Ouid {
      get {
        return _ouid; 
      }
      set {
        if (_ouid == value)
          return;
        _ouid = value;
      }
    }
    /// <summary>
    /// Gets or sets the Path value of the Update instance.
    /// </summary>
    /// <value>The Path value of the Update instance.</value>
    /// <remarks>
    /// Value: The path to the component relative or absolute.
    /// Rule: Not required.
    /// </remarks>
    public virtual string Path {
      get {
        return _path; 
      }
      set {
        _path = value;
      }
    }
    /// <summary>
    /// Gets or sets the Cuid value of the Update instance.
    /// </summary>
    /// <value>The Cuid value of the Update instance.</value>
    /// <remarks>
    /// Value: An unique identifier for a component, created for local usage.
    /// Rule: Not null.
    /// </remarks>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual System.Guid Cuid {
      get {
        return _cuid; 
      }
      set {
        if (_cuid == value)
          return;
        _cuid = value;
      }
    }
    /// <summary>
    /// Gets or sets the IsRelativePath value of the Update instance.
    /// </summary>
    /// <value>The IsRelativePath value of the Update instance.</value>
    /// <remarks>
    /// Value: If the path to the component is relative or absolute.
    /// Rule: Defaults to false.
    /// </remarks>
    public virtual bool IsRelativePath {
      get {
        return _isRelativePath; 
      }
      set {
        _isRelativePath = value;
      }
    }
    /// <summary>
    /// Gets or sets the UpdateVersion value of the Update instance.
    /// </summary>
    /// <value>The UpdateVersion value of the Update instance.</value>
    /// <remarks>
    /// Value: The version of the current update.
    /// Rule: Not required.
    /// </remarks>
    public virtual long? UpdateVersion {
      get {
        return _updateVersion; 
      }
      set {
        _updateVersion = value;
      }
    }
    /// <summary>
    /// Gets or sets the ProductionSnapshot value of the Update instance.
    /// </summary>
    /// <value>The ProductionSnapshot value of the Update instance.</value>
    /// <remarks>
    /// Value: ProductionSnapshot provides a reference to the release from which a copy was made for production.
    /// Rule: Not required.
    /// </remarks>
    public virtual ProductionSnapshot ProductionSnapshot {
      get {
        // A lazy proxy is initialized and unwrapped so callers always get the real
        // ProductionSnapshot object, not the proxy.
        ProductionSnapshot result = (_productionSnapshot as INHibernateProxy) as ProductionSnapshot;
        if(result != null)
        {
          ILazyInitializer hibernateLazyInitializer = ((INHibernateProxy)result).HibernateLazyInitializer;
          if(hibernateLazyInitializer.IsUninitialized)
          {
            hibernateLazyInitializer.Initialize();
          }
          return (ProductionSnapshot)hibernateLazyInitializer.GetImplementation();
        }
        return _productionSnapshot;
      }
      set {
        // Once deleted, assignments are ignored. The old snapshot is unlinked before the new one
        // is linked, so the one-to-one pairing never leaves two snapshots pointing at this update.
        if(!this.IsEntityDeleted && _productionSnapshot != value)
        {
          if(_productionSnapshot != null)
          {
            _productionSnapshot.SetUpdate(null);
          }
          _productionSnapshot = value;
          if(value != null)
          {
            value.SetUpdate(this);
          }
        }
      }
    }
    /// <summary>
    /// Sets the ProductionSnapshot item in this Update without
    /// executing any logic.
    /// It is more efficient to directly call ProductionSnapshot = with
    /// the item to add.
    /// </summary>
    /// <param name="item">The item which is to be set.</param>
    protected internal virtual void SetProductionSnapshot(ProductionSnapshot item)
    {
      // A null item clears only this side; the previous snapshot is not touched.
      if(item == null)
      {
        _productionSnapshot = null;
        return;
      }
      if(item != _productionSnapshot)
      {
        var previousUpdate = _productionSnapshot;
        _productionSnapshot = item;
        // The previous snapshot is unlinked only if it still points at this update and is not
        // deleted, which stops the call from undoing a link the snapshot already moved elsewhere.
        if(previousUpdate != null && !previousUpdate.IsEntityDeleted && this.Equals(previousUpdate.Update))
        {
          previousUpdate.SetUpdate(null);
        }
      }
    }
    /// <summary>
    /// Gets or sets the ExtendingRelease (one-to-many) value of the Update instance.
    /// </summary>
    /// <value>The ExtendingRelease (one-to-many) value of the Update instance.</value>
    /// <remarks>
    /// Value: Updates which this one extends.
    /// Rule: After having added it will be necessary to call session.Flush() to ensure a correct updated revision bonification.
    /// </remarks>
    public virtual Release ExtendingRelease {
      get {
        Release result = null;
        // The collection is treated as holding at most one release; only the first element is
        // returned, and an empty collection yields null.
        if(_extendingRelease.Count > 0)
        {
          result = _extendingRelease[0];
          INHibernateProxy proxy = result as INHibernateProxy;
          if(proxy != null)
          {
            ILazyInitializer hibernateLazyInitializer = proxy.HibernateLazyInitializer;
            if(hibernateLazyInitializer.IsUninitialized)
            {
              hibernateLazyInitializer.Initialize();
            }
            result = (Release)hibernateLazyInitializer.GetImplementation();
          }
        }
        return result;
      }
      set {
        if (!this.IsEntityDeleted) {
          if (value == null)
          {
            // Iterating over a copy lets items be removed from the underlying list inside the loop
            // without invalidating the enumerator.
            foreach(Release release in new List<Release>(_extendingRelease))
            {
              _extendingRelease.Remove(release);
              release.SetExtendedUpdate(null);
            }
          } else {
            // Adding an existing release again does nothing, so repeated assignment of the same
            // value sets no back-reference twice.
            if (! _extendingRelease.Contains(value)) {
              _extendingRelease.Add(value);
              value.SetExtendedUpdate(this);
            }
            // After adding, any other releases are removed and unlinked, which keeps the
            // one-element rule for this relationship.
            if (_extendingRelease.Count > 1) {
              foreach(Release release in new List<Release>(_extendingRelease)) {
                if (release != value) {
                  _extendingRelease.Remove(release);
                  release.SetExtendedUpdate(null);
                }
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// Sets the ExtendingRelease item in this Update without
    /// executing any logic.
    /// It is more efficient to directly call ExtendingRelease = with
    /// the item to add.
    /// </summary>
    /// <param name="item">The item which is to be set.</param>
    protected internal virtual void SetExtendingRelease(Release item) {
      if (item == null) {
        foreach(Release release in new List<Release>(_extendingRelease)) {
          _extendingRelease.Remove(release);
        }
      } else {
        if (!(_extendingRelease.Contains(item))) {
          _extendingRelease.Add(item);
        }
        if(_extendingRelease.Count > 1) {
          foreach(Release release in new List<Release>(_extendingRelease)) {
            // Unlike the setter, this removes other releases only when they are not deleted and
            // still name this update as extended, and it never calls back into them.
            if (release != item && ! release.IsEntityDeleted && this.Equals(release.ExtendedUpdate)) {
              _extendingRelease.Remove(release);
            }
          }
        }
      }
    }
    /// <summary>
    /// Registers a validation method with the entity to ensure
    /// that the entity is validated before saving and updating.
    /// </summary>
    /// <param name="validationMethod">
    /// The method that should be used for validation.
    /// </param>
    public static void AddValidationMethod(Func<Update, ISession, string> validationMethod)
    {
      // Delegate.Combine appends to the invocation list, so adding the same method twice runs it
      // twice; Remove drops only the last matching occurrence.
      ValidationMethod = (Func<Update, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Removes a registered validation method.
    /// </summary>
    /// <param name="validationMethod">
    /// The method that should be removed and no longer used for validation.
    /// </param>
    public static void RemoveValidationMethod(Func<Update, ISession, string> validationMethod)
    {
      ValidationMethod = (Func<Update, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
    }
    public static Action<ISession, Update> DeletedMethod {
      get { return _deletedMethod; }
      private set {
        System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
      }
    }
    /// <summary>
    /// Stores a reference to the method that should be run whenever
    /// an entity is deleted. Use RemoveDeletedMethod to stop invocation,
    /// and DeletedMethod to get the current method.
    /// </summary>
    /// <param name="deletedMethod">
    /// Method to run when the entity is deleted.
    /// </param>
    public static void AddDeletedMethod(Action<ISession, Update> deletedMethod)
    {
      DeletedMethod = (Action<ISession, Update>)Delegate.Combine(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Removes a reference to the method that should be run whenever
    /// an entity is deleted.
    /// </summary>
    /// <param name="deletedMethod">
    /// Method to stop running when an entity is deleted.
    /// </param>
    public static void RemoveDeletedMethod(Action<ISession, Update> deletedMethod)
    {
      DeletedMethod = (Action<ISession, Update>)Delegate.Remove(DeletedMethod, deletedMethod);
    }
    public static Action<ISession, Update, string> UpdatedMethod {
      get { return _updatedMethod; }
      private set {
        System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
      }
    }
    
    /// <summary>
    /// Stores a reference to the method that should be run whenever
    /// a property in the entity is updated. Use RemoveUpdatedMethod to stop invocation,
    /// and UpdatedMethod to get the current method.
    /// </summary>
    /// <param name="updatedMethod">
    /// Method to run when the property in the entity is updated.
    /// </param>
    public static void AddUpdatedMethod(Action<ISession, Update, string> updatedMethod)
    {
      UpdatedMethod = (Action<ISession, Update, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Removes a reference to the method that should be run whenever
    /// a property in the entity is updated.
    /// </summary>
    /// <param name="updatedMethod">
    /// Method to stop running when a property in the entity is updated.
    /// </param>
    public static void RemoveUpdatedMethod(Action<ISession, Update, string> updatedMethod)
    {
      UpdatedMethod = (Action<ISession, Update, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }
    /// <summary>
    /// Gets a collection of all items of type ComponentReference, that are candidates to be added to the ComponentReferences collection.
    /// </summary>
    /// <value>A readonly collection</value>
    public virtual ReadOnlyCollection<ComponentReference> ComponentReferences {
      get {
        // Each access builds a new list and initializes any proxied items, so reading this can hit
        // the database and the returned collection does not follow later changes.
        IList<ComponentReference> newList = new List<ComponentReference>();
        for (int i = 0; i < _componentReferences.Count; i++)
        {
          ComponentReference item = _componentReferences[i];
          INHibernateProxy proxy = item as INHibernateProxy;
          if(proxy != null)
          {
            ILazyInitializer hibernateLazyInitializer = proxy.HibernateLazyInitializer;
            if(hibernateLazyInitializer.IsUninitialized)
            {
              hibernateLazyInitializer.Initialize();
            }
            item = (ComponentReference)hibernateLazyInitializer.GetImplementation();
          }
          newList.Add(item);
        }
        return new ReadOnlyCollection<ComponentReference>(newList);
      }
    }
    public static Action<ISession, Update> SavedMethod {
      get { return _savedMethod; }
      private set {
        System.Threading.Interlocked.Exchange(ref _savedMethod, value);
      }
    }
    
    /// <summary>
    /// Stores a reference to the method that should be run whenever
    /// an entity is saved. Use RemoveSavedMethod to stop invocation,
    /// and SavedMethod to get the current method.
    /// </summary>
    /// <param name="savedMethod">
    /// Method to run when the entity is saved.
    /// </param>
    public static void AddSavedMethod(Action<ISession, Update> savedMethod)
    {
      SavedMethod = (Action<ISession, Update>)Delegate.Combine(SavedMethod, savedMethod);
    }
    /// <summary>
    /// Gets a collection of all items of type DevTemplateReference, that are candidates to be added to the DevTemplateReferences collection.
    /// </summary>
    /// <value>A readonly collection</value>
    public virtual ReadOnlyCollection<DevTemplateReference> DevTemplateReferences {
      get {
        IList<DevTemplateReference> newList = new List<DevTemplateReference>();
        for (int i = 0; i < _devTemplateReferences.Count; i++)
        {
          DevTemplateReference item = _devTemplateReferences[i];
          INHibernateProxy proxy = item as INHibernateProxy;
          if(proxy != null)
          {
            ILazyInitializer hibernateLazyInitializer = proxy.HibernateLazyInitializer;
            if(hibernateLazyInitializer.IsUninitialized)
            {
              hibernateLazyInitializer.Initialize();
            }
            item = (DevTemplateReference)hibernateLazyInitializer.GetImplementation();
          }
          newList.Add(item);
        }
        return new ReadOnlyCollection<DevTemplateReference>(newList);
      }
    }
    /// <summary>
    /// Removes a reference to the method that should be run whenever
    /// an entity is saved.
    /// </summary>
    /// <param name="savedMethod">
    /// Method to stop running when an entity is saved.
    /// </param>
    public static void RemoveSavedMethod(Action<ISession, Update> savedMethod)
    {
      SavedMethod = (Action<ISession, Update>)Delegate.Remove(SavedMethod, savedMethod);
    }
    /// <summary>
    /// Gets a collection of all items of type SystemTemplateUpdate, that are candidates to be added to the SystemTemplateUpdates collection.
    /// </summary>
    /// <value>A readonly collection</value>
    public virtual ReadOnlyCollection<SystemTemplateUpdate> SystemTemplateUpdates {
      get {
        IList<SystemTemplateUpdate> newList = new List<SystemTemplateUpdate>();
        for (int i = 0; i < _systemTemplateUpdates.Count; i++)
        {
          SystemTemplateUpdate item = _systemTemplateUpdates[i];
          INHibernateProxy proxy = item as INHibernateProxy;
          if(proxy != null)
          {
            ILazyInitializer hibernateLazyInitializer = proxy.HibernateLazyInitializer;
            if(hibernateLazyInitializer.IsUninitialized)
            {
              hibernateLazyInitializer.Initialize();
            }
            item = (SystemTemplateUpdate)hibernateLazyInitializer.GetImplementation();
          }
          newList.Add(item);
        }
        return new ReadOnlyCollection<SystemTemplateUpdate>(newList);
      }
    }
    /// <summary>
    /// Add an item of type ComponentReference to the ComponentReferences collection.
    /// </summary>
    /// <param name="item">
    /// The item to add to the collection.
    /// </param>
    public virtual void AddItemToComponentReferences(ComponentReference item)
    {
      // Adding goes through the item's Update setter, which owns the link; the item is expected to
      // call back into InternalAddItemToComponentReferences, so this method never writes the list
      // itself.
      if(item.Update != this)
      {
       item.Update = this;
      }
    }

    /// <summary>
    /// Adds the ComponentReference item to the collection of ComponentReferences
    /// without executing any logic.
    /// It is more efficient to directly call AddItemTo<ComponentReferences> with
    /// the item to add.
    /// </summary>
    /// <param name="item">The item which is to be added.</param>
    protected internal virtual void InternalAddItemToComponentReferences(ComponentReference item)
    {
      _componentReferences.Add(item);
    }

    /// <summary>
    /// Removes an item of type ComponentReference from the ComponentReferences collection.
    /// Sets the previously linked to Update to null instead of removing it
    /// if it is persistent.
    /// </summary>
    /// <param name="item">
    /// The item to remove from the collection.
    /// </param>
    public virtual void RemoveItemFromComponentReferences(ComponentReference item)
    {
      if (this.IsEntityDeleted) {
        return;
      }
      // A deleted item is removed from the list directly, since its own setter would not run the
      // usual unlink.
      if(item.IsEntityDeleted)
      {
        //Called from CascadeCascade = delete-orphan
        InternalRemoveItemFromComponentReferences(item);
        return;
      }
      //Called from client
      if(item.Update == this)
      {
        item.Update = null;
      }
    }

    /// <summary>
    ///  This method should only be called inside the setter method of its counterpart.
    ///  When the method is called it will call all methods registered with the UpdatedMethod.
    /// </summary>
    /// <param name="propertyName">
    /// The Updated method being executed counts the name of the property that was changed.
    /// </param>
    public virtual void InvokeUpdatedMethods(String propertyName)
    {
      if (UpdatedMethod != null) {
        UpdatedMethod(_session, this, propertyName);
      }
    }

    /// <summary>
    /// Removes an item of type ComponentReference from the ComponentReferences collection.
    /// </summary>
    /// <param name="item">
    /// The item to remove from the collection.
    /// </param>
    protected internal virtual void InternalRemoveItemFromComponentReferences(ComponentReference item)
    {
      // A deleted update keeps its collection contents, so a cascade during delete does not change
      // the list being processed.
      if(!IsEntityDeleted)
      {
        _componentReferences.Remove(item);
      }
    }
    /// <summary>
    /// Add an item of type DevTemplateReference to the DevTemplateReferences collection.
    /// </summary>
    /// <param name="item">
    /// The item to add to the collection.
    /// </param>
    public virtual void AddItemToDevTemplateReferences(DevTemplateReference item)
    {
      if(item.Update != this)
      {
       item.Update = this;
      }
    }

    /// <summary>
    /// Adds the DevTemplateReference item to the collection of DevTemplateReferences
    /// without executing any logic.
    /// It is more efficient to directly call AddItemTo<DevTemplateReferences> with
    /// the item to add.
    /// </summary>
    /// <param name="item">The item which is to be added.</param>
    protected internal virtual void InternalAddItemToDevTemplateReferences(DevTemplateReference item)
    {
      _devTemplateReferences.Add(item);
    }

    /// <summary>
    /// Removes an item of type DevTemplateReference from the DevTemplateReferences collection.
    /// Sets the previously linked to Update to null instead of removing it
    /// if it is persistent.
    /// </summary>
    /// <param name="item">
    /// The item to remove from the collection.
    /// </param>
    public virtual void RemoveItemFromDevTemplateReferences(DevTemplateReference item)
    {
      if (this.IsEntityDeleted) {
        return;
      }
      if(item.IsEntityDeleted)
      {
        //Called from CascadeCascade = delete-orphan
        InternalRemoveItemFromDevTemplateReferences(item);
        return;
      }
      //Called from client
      if(item.Update == this)
      {
        item.Update = null;
      }
    }

    /// <summary>
    /// Removes an item of type DevTemplateReference from the DevTemplateReferences collection.
    /// </summary>
    /// <param name="item">
    /// The item to remove from the collection.
    /// </param>
    protected internal virtual void InternalRemoveItemFromDevTemplateReferences(DevTemplateReference item)
    {
      if(!IsEntityDeleted)
      {
        _devTemplateReferences.Remove(item);
      }
    }
    /// <summary>
    /// Add an item of type SystemTemplateUpdate to the SystemTemplateUpdates collection.
    /// </summary>
    /// <param name="item">
    /// The item to add to the collection.
    /// </param>
    public virtual void AddItemToSystemTemplateUpdates(SystemTemplateUpdate item)
    {
      if(item.Update != this)
      {
       item.Update = this;
      }
    }

    /// <summary>
    /// Adds the SystemTemplateUpdate item to the collection of SystemTemplateUpdates
    /// without executing any logic.
    /// It is more efficient to directly call AddItemTo<SystemTemplateUpdates> with
    /// the item to add.
    /// </summary>
    /// <param name="item">The item which is to be added.</param>
    protected internal virtual void InternalAddItemToSystemTemplateUpdates(SystemTemplateUpdate item)
    {
      _systemTemplateUpdates.Add(item);
    }

    /// <summary>
    /// Removes an item of type SystemTemplateUpdate from the SystemTemplateUpdates collection.
    /// Sets the previously linked to Update to null instead of removing it
    /// if it is persistent.
    /// </summary>
    /// <param name="item">
    /// The item to remove from the collection.
    /// </param>
    public virtual void RemoveItemFromSystemTemplateUpdates(SystemTemplateUpdate item)
    {
      if (this.IsEntityDeleted) {
        return;
      }
      if(item.IsEntityDeleted)
      {
        //Called from CascadeCascade = delete-orphan
        InternalRemoveItemFromSystemTemplateUpdates(item);
        return;
      }
      //Called from client
      if(item.Update == this)
      {
        item.Update = null;
      }
    }

    /// <summary>
    /// Removes an item of type SystemTemplateUpdate from the SystemTemplateUpdates collection.
    /// </summary>
    /// <param name="item">
    /// The item to remove from the collection.
    /// </param>
    protected internal virtual void InternalRemoveItemFromSystemTemplateUpdates(SystemTemplateUpdate item)
    {
      if(!IsEntityDeleted)
      {
        _systemTemplateUpdates.Remove(item);
      }
    }
    /// <summary>
    /// Gets or sets  the Name value of the Update instance.
    /// </summary>
    /// <value>The Name value of the Update instance.</value>
    public virtual string Name {
      get {
        return _name; 
      }
      set {
        _name = value;
        // Every assignment raises the updated callbacks, even when the name is unchanged.
        InvokeUpdatedMethods("Name");
      }
    }
    
    public override System.Boolean Equals(System.Object obj) {
      Update other = obj as Update;
      if(other == null)
      {
        return false;
      }
      // Two unsaved instances have no usable Id, so they are equal only when they are the same
      // object.
      if(this.IsEntityTransient && other.IsEntityTransient)
      {
        return (object)this == other;
      }
      // Instances with matching Id are equal, so a transient and a persistent instance compare by
      // Id too; an unsaved entity has Id 0.
      return this.Id == other.Id;
    }
    
    public static System.Boolean operator ==(Update item1, Update item2) {
      return ((object)item1 == null) ? ((object)item2 == null) : (item1.Equals(item2));
    }
    
    public static System.Boolean operator !=(Update item1, Update item2) {
      return ! (item1 == item2);
    }
    
    public override int GetHashCode() {
      // The hash uses only the Id, so it changes when a transient entity gets its Id on save; an
      // entity placed in a hash set before saving can no longer be found after.
      return ("Ixtevo.Objectif.Components.EntityComponent.Entities.Update" + "|" + this.Id.ToString()).GetHashCode();
    }
    
    public virtual bool IsEntityTransient {
      get {
        // Version 0 means never saved, a positive value persistent, and -1 deleted, as set in
        // ILifecycle.OnDelete.
        return this.Version == 0;
      }
    }
    
    public virtual bool IsEntityPersistent {
      get {
        return this.Version > 0;
      }
    }
    
    public virtual bool IsEntityDeleted {
      get {
        return this.Version < 0;
      }
    }
    
    void ILifecycle.OnLoad(ISession s, object id) {
      // The session is captured on every lifecycle event so callbacks and Remove use the session
      // that loaded or saved the entity.
      if(_session != s) {
        _session = s;
      }
      OnLoad();
    }
    
    LifecycleVeto ILifecycle.OnSave(ISession s) {
      if(_session != s) {
        _session = s;
      }
      OnSave();
      return LifecycleVeto.NoVeto;
    }
    
    LifecycleVeto ILifecycle.OnUpdate(ISession s) {
      if(_session != s) {
        _session = s;
      }
      OnUpdate();
      return LifecycleVeto.NoVeto;
    }
    
    LifecycleVeto ILifecycle.OnDelete(ISession s) {
      if(_session != s) {
        _session = s;
      }
      // The version is set to -1 before OnDelete runs, so IsEntityDeleted is already true inside
      // it; the ProductionSnapshot and ExtendingRelease setters and the Internal remove methods
      // then skip their work, which keeps the cleanup from re-entering the relationship logic on a
      // deleted entity.
      long previousVersion = _version;
      _version = -1;
      try {
        OnDelete();
      } catch {
        _version = previousVersion;
        throw;
      }
      return LifecycleVeto.NoVeto;
    }
    
    void IValidatable.Validate() {
      Validate();
    }
    
    /// <summary>
    /// Removes this persistent Update instance from the underlying database.
    /// The database is not updated until the next Save() or SaveOrUpdate().
    /// </summary>
    public virtual void Remove() {
      // A transient or already deleted entity is silently ignored; a persistent one without a
      // session throws.
      if(this.IsEntityPersistent) {
        if(_session == null) {
          throw new Exception("_session is null.");
        }
        _session.Delete(this);
      }
    }
    /// <summary>
    /// Gets a collection of all items of type Patch, that are candidates to be added to the Patches collection.
    /// </summary>
    /// <value>A readonly collection</value>
    public virtual ReadOnlyCollection<Patch> Patches {
      get {
        IList<Patch> newList = new List<Patch>();
        for (int i = 0; i < _patches.Count; i++)
        {
          Patch item = _patches[i];
          INHibernateProxy proxy = item as INHibernateProxy;
          if(proxy != null)
          {
            ILazyInitializer hibernateLazyInitializer = proxy.HibernateLazyInitializer;
            if(hibernateLazyInitializer.IsUninitialized)
            {
              hibernateLazyInitializer.Initialize();
            }
            item = (Patch)hibernateLazyInitializer.GetImplementation();
          }
          newList.Add(item);
        }
        return new ReadOnlyCollection<Patch>(newList);
      }
    }
    /// <summary>
    /// Gets or sets the Release (many-to-one) value of the Update instance.
    /// </summary>
    /// <value>The Release (many-to-one) value of the Update instance.</value>
    ///<remarks>
    /// Recommend to use InsertNewUpdate() in Release class to add a new Update to a Release.
    ///</remarks>
    public virtual Release Release {
      get {
        Release result = (_release as INHibernateProxy) as Release;
        if(result != null)
        {
          ILazyInitializer hibernateLazyInitializer = ((INHibernateProxy)result).HibernateLazyInitializer;
          if(hibernateLazyInitializer.IsUninitialized)
          {
            hibernateLazyInitializer.Initialize();
          }
          return (Release)hibernateLazyInitializer.GetImplementation();
        }
        return _release;
      }
      set {
        // The old release drops this update from its list before the new one adds it, so the
        // update appears in at most one release's collection.
        if(_release != value)
        {
          if(_release != null)
          {
            _release.InternalRemoveItemFromUpdates(this);
          }
          _release = value;
          if(_release != null)
          {
            _release.InternalAddItemToUpdates(this);
          }
        }
      }
    }

    /// <summary>
    /// Add an item of type Patch to the Patches collection.
    /// </summary>
    /// <param name="item">
    /// The item to add to the collection.
    /// </param>
    public virtual void AddItemToPatches(Patch item)
    {
      if(item.Update != this)
      {
       item.Update = this;
      }
    }

    /// <summary>
    /// Adds the Patch item to the collection of Patches
    /// without executing any logic.
    /// It is more efficient to directly call AddItemTo<Patches> with
    /// the item to add.
    /// </summary>
    /// <param name="item">The item which is to be added.</param>
    protected internal virtual void InternalAddItemToPatches(Patch item)
    {
      _patches.Add(item);
    }

    /// <summary>
    /// Removes an item of type Patch from the Patches collection.
    /// Sets the previously linked to Update to null instead of removing it
    /// if it is persistent.
    /// </summary>
    /// <param name="item">
    /// The item to remove from the collection.
    /// </param>
    public virtual void RemoveItemFromPatches(Patch item)
    {
      if (this.IsEntityDeleted) {
        return;
      }
      if(item.IsEntityDeleted)
      {
        //Called from CascadeCascade = delete-orphan
        InternalRemoveItemFromPatches(item);
        return;
      }
      //Called from client
      if(item.Update == this)
      {
        item.Update = null;
      }
    }

    /// <summary>
    /// Removes an item of type Patch from the Patches collection.
    /// </summary>
    /// <param name="item">
    /// The item to remove from the collection.
    /// </param>
    protected internal virtual void InternalRemoveItemFromPatches(Patch item)
    {
      if(!IsEntityDeleted)
      {
        _patches.Remove(item);
      }
    }
  }
}
