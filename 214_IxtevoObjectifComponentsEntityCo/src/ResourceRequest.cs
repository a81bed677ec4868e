using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  [SemanticEntityName("ResourceRequest")]
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
  public class ResourceRequest : IElement
  {
    #region Constructors & Finalizer

    /// <summary>
    /// Initializes a new instance of the <see cref="ResourceRequest"/> class.
    /// </summary>
    public ResourceRequest()
    {
    }

    #endregion //Constructors & Finalizer

    #region Strongly typed members

    #region Properties

    private string _creationDate;
    /// <summary>
    /// Gets or sets the CreationDate.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    public virtual string CreationDate
    {
      get { return _creationDate; }
      set { _creationDate = value; }
    }

    private string _requestDescription;
    /// <summary>
    /// Gets or sets the RequestDescription.
    /// </summary>
    [LargeTextFormat("RTF")]
    public virtual string RequestDescription
    {
      get { return _requestDescription; }
      set
      {
        _requestDescription = value;
        // Keeps the plain-text copy in step with the stored RTF on every assignment, including the
        // one made when the entity is loaded, so the copy is never set on its own from outside;
        // its setter is protected.
        RequestDescriptionAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
      }
    }

    private DateTime? _dateFrom;
    /// <summary>
    /// Gets or sets the DateFrom.
    /// </summary>
    public virtual DateTime? DateFrom
    {
      get { return _dateFrom; }
      set { _dateFrom = value; }
    }

    private DateTime? _dateTo;
    /// <summary>
    /// Gets or sets the DateTo.
    /// </summary>
    public virtual DateTime? DateTo
    {
      get { return _dateTo; }
      set { _dateTo = value; }
    }

    private long _workTime;
    /// <summary>
    /// Gets or sets the WorkTime.
    /// </summary>
    [RelatedUnit(typeof(WorkloadUnit))]
    public virtual long WorkTime
    {
      get { return _workTime; }
      set { _workTime = value; }
    }

    private string _parameter;
    /// <summary>
    /// Gets or sets the Parameter.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    [LargeTextFormat("Undefined")]
    public virtual string Parameter
    {
      get { return _parameter; }
      set { _parameter = value; }
    }

    private IList<ActivityResource> _activityResources = new List<ActivityResource>();
    /// <summary>
    /// Gets the ActivityResources.
    /// </summary>
    public virtual ReadOnlyCollection<ActivityResource> ActivityResources
    {
      get
      {
        // A new list is built on each call, so changes made to the backing list later are not seen
        // by a returned collection. Proxies are resolved here, so callers always get real
        // ActivityResource instances, at the cost of one initialization per uninitialized item.
        IList<ActivityResource> cloned = new List<ActivityResource>();
        for (int i = 0, n = _activityResources.Count; i < n; i++)
        {
          ActivityResource item = _activityResources[i];
          // If the entity is proxied by NHibernate, make sure the proxy object is fully initialized
          if (item is INHibernateProxy)
          {
            ILazyInitializer init = ((INHibernateProxy)item).HibernateLazyInitializer;
            if (init.IsUninitialized)
            {
              init.Initialize();
            }
            // The real object is returned in place of the proxy so that type checks and reference
            // comparisons against it behave as they would for a loaded entity.
            item = (ActivityResource)init.GetImplementation();
          }
          cloned.Add(item);
        }
        return new ReadOnlyCollection<ActivityResource>(cloned);
      }
    }

    private User _creatingUser;
    /// <summary>
    /// Gets or sets the CreatingUser.
    /// </summary>
    public virtual User CreatingUser
    {
      get
      {
        // If the entity is proxied by NHibernate, make sure the proxy object is fully initialized
        if (_creatingUser is INHibernateProxy)
        {
          ILazyInitializer init = ((INHibernateProxy)_creatingUser).HibernateLazyInitializer;
          if (init.IsUninitialized)
          {
            init.Initialize();
          }
          return (User)init.GetImplementation();
        }
        return _creatingUser;
      }
      set
      {
        if (_creatingUser != value)
        {
          _creatingUser = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the Project.
    /// </summary>
    [Subsets(typeof(IElement), "Owner")]
    public virtual Project Project
    {
      get
      {
        IElement element = InternalGetOwner();
        if (element is INHibernateProxy && _session != null)
        {
          // An owner proxy is swapped for the real Project loaded through the session and then
          // unproxied, so the "as Project" cast below does not fail on a proxy type. Without a
          // session, a proxied owner falls through to that cast as it is.
          element = _session.Get<Project>(element.Id);
          if (element != null)
            element = (Project)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
        }
        return element as Project;
      }
      set
      {
        // The owner is reassigned only when it actually changes, so setting the same project does
        // not repeat the owner-change work.
        if (Owner == null || !Owner.Equals(value))
        {
          Owner = value;
        }
      }
    }

    private static Func<ResourceRequest, ISession, string> _validationMethod;
    /// <summary>
    /// Gets or sets the validation method called when an entity of this type is about to be persisted.
    /// </summary>
    public static Func<ResourceRequest, ISession, string> ValidationMethod
    {
      get { return _validationMethod; }
      // The swap is atomic, but Combine followed by Exchange is not, so two registrations running
      // at the same moment can lose one of them. The other handler properties below work the same
      // way.
      private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
    }

    #region Lifecycle events

    /// <summary>
    /// Called when the entity is loaded by NHibernate.
    /// </summary>
    protected override void OnLoad()
    {
      base.OnLoad();
    }

    /// <summary>
    /// Called when the entity is saved by NHibernate.
    /// </summary>
    protected override void OnSave()
    {
      base.OnSave();
      // The save handlers run after the base save logic, with the current session.
      if (SavedMethod != null)
        SavedMethod(_session, this);
    }

    /// <summary>
    /// Called when the entity is updated by NHibernate.
    /// </summary>
    protected override void OnUpdate()
    {
      base.OnUpdate();
    }

    /// <summary>
    /// Called when the entity is deleted by NHibernate.
    /// </summary>
    protected override void OnDelete()
    {
      if (DeletedMethod != null)
        DeletedMethod(_session, this);
      // The delete handlers run first, so they still see the creating user and the resource pool.
      // Clearing ResourcePool afterwards also removes this request from the pool's collection
      // through that property's setter.
      CreatingUser = null;
      ResourcePool = null;
      // The base delete logic runs last, after the associations have been cleared.
      base.OnDelete();
    }

    /// <summary>
    /// Called when the entity is about to be persisted, this method performs a validation of the entity using the assigned validation method.
    /// </summary>
    public override void Validate()
    {
      base.Validate();
      if (ValidationMethod != null)
      {
        string total = string.Empty;
        // Each validator in the multicast chain is called on its own, because invoking the
        // combined delegate would return only the result of the last one.
        foreach (Func<ResourceRequest, ISession, string> method in ValidationMethod.GetInvocationList())
        {
          // The messages are joined with a line break between them.
          total += (string.IsNullOrEmpty(total) ? "" : Environment.NewLine) + method(this, _session);
        }
        // Persistence is stopped only when at least one validator returned text; all validators
        // run before the single exception is thrown.
        if (!string.IsNullOrEmpty(total)) throw new ValidationFailure(total);
      }
    }
    #endregion //Lifecycle events

    #endregion //Properties

    #region Methods

    /// <summary>
    /// ID.
    /// </summary>
    public virtual long ID
    {
      // Lets the debugger step over this getter, which only forwards to Id.
      [DebuggerStepThrough]
      get { return Id; }
    }

    /// <summary>
    /// Adds the supplied entity to this entity's collection of ActivityResources.
    /// </summary>
    /// <param name="item">The entity to add.</param>
    public virtual void AddItemToActivityResources(ActivityResource item)
    {
      // The collection is not changed here. Setting the item's ResourceRequest is what places it
      // in this collection, so both ends of the link stay in agreement.
      if (item.ResourceRequest != this)
      {
        item.ResourceRequest = this;
      }
    }
    /// <summary>
    /// Removes the supplied entity from this entity's collection of ActivityResources.
    /// </summary>
    /// <param name="item">The entity to remove.</param>
    public virtual void RemoveItemFromActivityResources(ActivityResource item)
    {
      // Once this request is deleted its collection is left untouched, which avoids changing a
      // collection NHibernate is already cascading over.
      if (IsEntityDeleted)
      {
        return;
      }
      // A deleted item is only dropped from the list; its own ResourceRequest reference is not
      // cleared.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromActivityResources(item);
        return;
      }
      // The reference is cleared only when the item points at this request, so an item that
      // already belongs to another request is left as it is.
      if (item.ResourceRequest == this)
      {
        item.ResourceRequest = null;
      }
    }

    /// <summary>
    /// Adds the supplied validationMethod to the collection of validation methods to be called before persisting this entity to the database.
    /// </summary>
    /// <param name="validationMethod">The validation method to add.</param>
    public static void AddValidationMethod(Func<ResourceRequest, ISession, string> validationMethod)
    {
      // Delegate.Combine treats a null current value as empty, so the first registration simply
      // stores the method. Adding the same method twice makes it run twice.
      ValidationMethod = (Func<ResourceRequest, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }
    /// <summary>
    /// Removes the supplied validationMethod from the collection of validation methods to be called before persisting this entity to the database.
    /// </summary>
    /// <param name="validationMethod">The validation method to remove.</param>
    public static void RemoveValidationMethod(Func<ResourceRequest, ISession, string> validationMethod)
    {
      // Delegate.Remove takes out the last occurrence only; removing the last handler leaves the
      // property null.
      ValidationMethod = (Func<ResourceRequest, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
    }
    #region Property headers

    private ResourcePool _resourcePool;
    /// <summary>
    /// Gets or sets the ResourcePool.
    /// </summary>
    public virtual ResourcePool ResourcePool
    {
      get
      {
        // If the entity is proxied by NHibernate, make sure the proxy object is fully initialized
        if (_resourcePool is INHibernateProxy)
        {
          ILazyInitializer init = ((INHibernateProxy)_resourcePool).HibernateLazyInitializer;
          if (init.IsUninitialized)
          {
            init.Initialize();
          }
          return (ResourcePool)init.GetImplementation();
        }
        return _resourcePool;
      }
      set
      {
        // The old pool loses this request before the new pool gains it. Assigning the same pool
        // again does nothing, so a request is never added twice.
        if (_resourcePool != value)
        {
          if (_resourcePool != null)
          {
            _resourcePool.InternalRemoveItemFromResourceRequests(this);
          }
          _resourcePool = value;
          if (_resourcePool != null)
          {
            _resourcePool.InternalAddItemToResourceRequests(this);
          }
        }
      }
    }

    #endregion //Property headers

    /// <summary>
    /// Add item to collection internally.
    /// </summary>
    /// <param name="item">Collection item to add.</param>
    protected internal virtual void InternalAddItemToActivityResources(ActivityResource item)
    {
      _activityResources.Add(item);
    }

    /// <summary>
    /// Remove item from collection internally.
    /// </summary>
    /// <param name="item">Collection item to remove.</param>
    protected internal virtual void InternalRemoveItemFromActivityResources(ActivityResource item)
    {
      // Mirrors the guard above: the collection is frozen once this request is deleted.
      if (!IsEntityDeleted)
      {
        _activityResources.Remove(item);
      }
    }
    #endregion

    #region Common members

    private long _confirmedWorkingTime;

    /// <summary>
    /// Gets or Sets the ConfirmedWorkingTime.
    /// </summary>
    [RelatedUnit(typeof(WorkloadUnit))]
    public virtual long ConfirmedWorkingTime
    {
      get { return _confirmedWorkingTime; }
      set
      {
        _confirmedWorkingTime = value;
        // Every assignment notifies the update handlers, even when the value is unchanged and even
        // while NHibernate fills the entity if it maps through this property.
        InvokeUpdatedMethods("ConfirmedWorkingTime");
      }
    }

    private long _probability;

    /// <summary>
    /// Gets or Sets the Probability.
    /// </summary>    
    public virtual long Probability
    {
      get { return _probability; }
      set
      {
        _probability = value;
        InvokeUpdatedMethods("Probability");
      }
    }

    private static Action<ISession, ResourceRequest> _deletedMethod;
    /// <summary>
    /// Gets or sets the method called when an entity of this type is deleted.
    /// </summary>
    public static Action<ISession, ResourceRequest> DeletedMethod
    {
      get { return _deletedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
    }

    /// <summary>
    /// Adds the supplied deletedMethod to the collection of delete methods to be called when an instance of this entity is deleted from the database.
    /// </summary>
    /// <param name="deletedMethod">The method to call when instances of this entity is deleted from the database.</param>
    public static void AddDeletedMethod(Action<ISession, ResourceRequest> deletedMethod)
    {
      DeletedMethod = (Action<ISession, ResourceRequest>)Delegate.Combine(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Removes the supplied deletedMethod from the collection of delete methods to be called when an instance of this entity is deleted from the database.
    /// </summary>
    /// <param name="deletedMethod">The method to remove.</param>
    public static void RemoveDeletedMethod(Action<ISession, ResourceRequest> deletedMethod)
    {
      DeletedMethod = (Action<ISession, ResourceRequest>)Delegate.Remove(DeletedMethod, deletedMethod);
    }

    private static Action<ISession, ResourceRequest, string> _updatedMethod;

    /// <summary>
    /// Gets or sets the method called when an entity of this type is updated.
    /// </summary>
    public static Action<ISession, ResourceRequest, string> UpdatedMethod
    {
      get { return _updatedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
    }

    /// <summary>
    /// Adds the supplied updatedMethod to the collection of updated methods to be called when an instance of this entity is saved to the database.
    /// </summary>
    /// <param name="updatedMethod">The method to call when instances of this entity is updated in the database.</param>
    public static void AddUpdatedMethod(Action<ISession, ResourceRequest, string> updatedMethod)
    {
      UpdatedMethod = (Action<ISession, ResourceRequest, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Removes the supplied updatedMethod from the collection of updated methods to be called when an instance of this entity is saved to the database.
    /// </summary>
    /// <param name="updatedMethod">The method to remove.</param>
    public static void RemoveUpdatedMethod(Action<ISession, ResourceRequest, string> updatedMethod)
    {
      UpdatedMethod = (Action<ISession, ResourceRequest, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    private static Action<ISession, ResourceRequest> _savedMethod;
    /// <summary>
    /// Gets or sets the method called when an entity of this type is saved.
    /// </summary>
    public static Action<ISession, ResourceRequest> SavedMethod
    {
      get { return _savedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
    }

    /// <summary>
    /// Adds the supplied savedMethod to the collection of saved methods to be called when an instance of this entity is saved to the database.
    /// </summary>
    /// <param name="savedMethod">The method to call when instances of this entity is saved to the database.</param>
    public static void AddSavedMethod(Action<ISession, ResourceRequest> savedMethod)
    {
      SavedMethod = (Action<ISession, ResourceRequest>)Delegate.Combine(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Removes the supplied savedMethod from the collection of saved methods to be called when an instance of this entity is saved to the database.
    /// </summary>
    /// <param name="savedMethod">The savedMethod to remove.</param>
    public static void RemoveSavedMethod(Action<ISession, ResourceRequest> savedMethod)
    {
      SavedMethod = (Action<ISession, ResourceRequest>)Delegate.Remove(SavedMethod, savedMethod);
    }

    private string _requestDescriptionAsPlainText;

    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    public virtual string RequestDescriptionAsPlainText
    {
      get
      {
        return _requestDescriptionAsPlainText;
      }
      protected set
      {
        _requestDescriptionAsPlainText = value;
      }
    }

    public override void InvokeUpdatedMethods(string propertyName)
    {
      // The update handlers run before the base notification, and they receive the name of the
      // property that changed.
      if (UpdatedMethod != null)
        UpdatedMethod(_session, this, propertyName);
      base.InvokeUpdatedMethods(propertyName);
    }

    #endregion //Common members

    #endregion //Strongly typed members
  }
}
