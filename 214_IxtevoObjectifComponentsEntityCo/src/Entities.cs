/*
 * Defines two entities mapped with NHibernate and derived from IElement: a resource pool, and the
 * users who belong to it. Each class keeps private lists for its child associations and exposes
 * them as read-only snapshots in which NHibernate proxies are initialized and unwrapped. Links
 * between parent and child are changed from the child side. AddItemTo and RemoveItemFrom methods
 * set or clear the child's back-reference, while the matching Internal methods edit the list
 * itself; the ResourcePoolUser.User setter shows this pattern against User. Each class also holds
 * static delegate chains for validation, save, delete and update events, shared by all instances,
 * which its OnSave, OnDelete, Validate and InvokeUpdatedMethods overrides call with the entity's
 * session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

using Ixtevo.RiaFramework.RiaEntityAttributes;

using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using NHibernate.SqlCommand;



namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    #region ResourcePool
    /// <summary>
    /// A pool of resources that can be requested for tasks (s. a. work breakdown structure)
    /// </summary>
    [SemanticEntityName("ResourcePool")]
    [AllowedCopyMoveAction(Ixtevo.RiaFramework.RiaEntityAttributes.CopyMoveAction.None)]
    public class ResourcePool : IElement
    {
        #region Constructor
        /// <summary>
        /// Creates an empty pool. The four child lists start empty rather than null, so the
        /// collection getters and the Internal add and remove methods work on a new entity before
        /// anything is loaded into it.
        /// </summary>
        public ResourcePool()
            : base()
        {
            // The getters loop on Count, so a null list here would throw on the first read of
            // ResourceRequests.
            _resourcePoolUsers = new List<ResourcePoolUser>();
            _resourceRequests = new List<ResourceRequest>();
            _hourlyRates = new List<HourlyRate>();
            _assignedTo = new List<AssignedResourcePool>();
        }
        #endregion

        #region Persistent Fields
        /// <summary>
        /// The organization (recursive) who owns the resource pool.
        /// </summary>
        private long _orgUnitRecursive;
        /// <summary>
        /// The type of the resource pool, standard, virtual or external
        /// </summary>
        private long _resourcePoolType;

        /// <summary>
        /// Holds the pool's users, but ResourcePoolUsers does not read this list; it filters
        /// OwnedElements instead.
        /// </summary>
        private IList<ResourcePoolUser> _resourcePoolUsers;
        /// <summary>
        /// Backing list for ResourceRequests. It is only changed through
        /// InternalAddItemToResourceRequests and InternalRemoveItemFromResourceRequests, and it may
        /// hold NHibernate proxies until the getter unwraps them.
        /// </summary>
        private IList<ResourceRequest> _resourceRequests;
        /// <summary>
        /// Backing list for HourlyRates. It is only changed by the Internal hourly-rate methods and
        /// may contain uninitialized proxies.
        /// </summary>
        private IList<HourlyRate> _hourlyRates;
        /// <summary>
        /// Backing list for AssignedTo. It is only changed by the Internal assigned-to methods and
        /// may contain uninitialized proxies.
        /// </summary>
        private IList<AssignedResourcePool> _assignedTo;
        #endregion

        #region Persistent Properties
        /// <summary>
        /// The organization (recursive) who owns the resource pool.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual long OrgUnitRecursive
        {
            get
            {
                return _orgUnitRecursive;
            }
            set
            {
                _orgUnitRecursive = value;
            }
        }
        /// <summary>
        /// The type of the resource pool, standard, virtual or external
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual long ResourcePoolType
        {
            get
            {
                return _resourcePoolType;
            }
            set
            {
                _resourcePoolType = value;
            }
        }
        #endregion

        #region Subsets
        /// <summary>
        ///  The resource pool users of a resource pool.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<ResourcePoolUser> ResourcePoolUsers
        {
            // Builds a new list on each read by keeping the OwnedElements entries that are
            // ResourcePoolUser instances. A null OwnedElements yields an empty collection rather
            // than an exception. Because the snapshot is copied, later changes to OwnedElements do
            // not show up in a collection already returned.
            get
            {
                IList<ResourcePoolUser> subsetList = new List<ResourcePoolUser>();

                if (OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        // Using as filters out other element types silently. For example, owned
                        // elements of [user, request, user] give a collection of two users.
                        ResourcePoolUser subsetItem = element as ResourcePoolUser;

                        if (subsetItem != null)
                        {
                            subsetList.Add(subsetItem);
                        }
                    }
                }

                return new ReadOnlyCollection<ResourcePoolUser>(subsetList);
            }
        }
        #endregion

        #region Validation
        /// <summary>
        /// A static multicast chain shared by every ResourcePool in the process. Validate runs each
        /// handler in it, and its result decides whether a ValidationFailure is thrown.
        /// </summary>
        private static Func<ResourcePool, ISession, string> _validationMethod;
        /// <summary>
        /// Gets or sets the validation method list.
        /// </summary>
        public static Func<ResourcePool, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The setter is private, so handlers are only added or removed through
            // AddValidationMethod and RemoveValidationMethod. Interlocked.Exchange makes the swap
            // of the delegate reference atomic.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }
        #endregion

        #region Callbacks
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        /// Runs the base save handling first, then notifies every registered saved handler with
        /// this entity's session.
        /// </summary>
        protected override void OnSave()
        {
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

        /// <summary>
        /// Deleted handlers run before base.OnDelete, so they see the entity before the base
        /// class's delete handling takes place.
        /// </summary>
        protected override void OnDelete()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            base.OnDelete();
        }
        #endregion

        #region Validate
        /// <summary>
        /// Runs the base validation, then calls each validation handler one at a time and joins
        /// their messages. Each handler returning null or an empty string means the entity is
        /// valid. For example, handlers returning "A" then "B" produce "A", newline, "B". Handlers
        /// returning "" then "A" produce just "A". Handlers returning "A" then "" produce "A"
        /// followed by a newline, which is still non-empty and still throws.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            if (ValidationMethod != null)
            {
                string message = String.Empty;
                // GetInvocationList is used instead of one multicast call, because calling the
                // chain directly would only return the last handler's string.
                foreach (Func<ResourcePool, ISession, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<ResourcePool, ISession, string>>())
                {
                    // A newline separator is added only once the message already has text. This
                    // keeps empty results from earlier handlers from leaving leading blank lines.
                    message = message + (String.IsNullOrEmpty(message) ? "" : System.Environment.NewLine)
                        + validationMethod.Invoke(this, _session);
                }
                if (!String.IsNullOrEmpty(message))
                    throw new ValidationFailure(message);
            }
        }
        #endregion

        #region Id Property
        /// <summary>
        /// Exposes the base class's Id under the name ID as a read-only value.
        /// </summary>
        public virtual long ID
        {
            get
            {
                return this.Id;
            }
        }
        #endregion

        #region Property ParentOrganization
        /// <summary>
        /// Provides access to the parent organization (organization).
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual Organization ParentOrganization
        {
            // Returns the owner as an Organization. When the owner is an NHibernate proxy and a
            // session exists, the owner is reloaded by Id through Get<Organization> and unproxied,
            // so the as cast sees the real type instead of the proxy type. An owner of any other
            // type gives null. Without a session, a proxy owner is cast as it stands.
            get
            {
                IElement result = InternalGetOwner();

                if (result is INHibernateProxy && _session != null)
                {
                    result = _session.Get<Organization>(result.Id);
                    if (result != null)
                        result = (Organization)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                }
                return result as Organization;
            }
            set
            {
                // Assigns only when the value differs, so setting the same organization again does
                // not touch Owner. When Owner is null, the assignment always happens, even for a
                // null value.
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }
        #endregion


        /// <summary>
        /// A static chain of handlers that OnDelete calls for every ResourcePool being deleted.
        /// </summary>
        private static Action<ISession, ResourcePool> _deletedMethod;
        public static Action<ISession, ResourcePool> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, ResourcePool> deletedMethod)
        {
            // Delegate + builds a new combined chain. Adding the same handler twice makes it run
            // twice, and adding to a null chain simply yields the handler.
            DeletedMethod = DeletedMethod + deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<ISession, ResourcePool> deletedMethod)
        {
            // Delegate - removes the last occurrence of the handler. Removing a handler that was
            // never added leaves the chain unchanged, and removing the only handler sets the chain
            // to null.
            DeletedMethod = DeletedMethod - deletedMethod;
        }

        public static void AddValidationMethod(Func<ResourcePool, ISession, string> validationMethod)
        {
            ValidationMethod = ValidationMethod + validationMethod;
        }

        #region Property ResourceRequests
        /// <summary>
        /// Returns all resource requests of a resource pool.
        /// </summary>
        public virtual ReadOnlyCollection<ResourceRequest> ResourceRequests
        {
            // Copies the backing list into a new read-only snapshot. Any element that is an
            // NHibernate proxy is initialized, which can load it from the database, and is
            // replaced by its real implementation. Callers therefore get concrete ResourceRequest
            // objects, and the snapshot does not change when the pool's list changes later.
            get
            {
                IList<ResourceRequest> result = new List<ResourceRequest>();
                for (int ii = 0; ii < _resourceRequests.Count; ii++)
                {
                    ResourceRequest item = _resourceRequests[ii];
                    INHibernateProxy proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized) initializer.Initialize();
                        item = (ResourceRequest)initializer.GetImplementation();
                    }
                    result.Add(item);
                }

                return new ReadOnlyCollection<ResourceRequest>(result);
            }
        }
        #endregion

        /// <summary>
        /// A static chain that InvokeUpdatedMethods calls with the name of the changed property.
        /// </summary>
        private static Action<ISession, ResourcePool, string> _updatedMethod;
        public static Action<ISession, ResourcePool, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void RemoveValidationMethod(Func<ResourcePool, ISession, string> validationMethod)
        {
            ValidationMethod = ValidationMethod - validationMethod;
        }

        public static void AddUpdatedMethod(Action<ISession, ResourcePool, string> updatedMethod)
        {
            UpdatedMethod = UpdatedMethod + updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<ISession, ResourcePool, string> updatedMethod)
        {
            UpdatedMethod = UpdatedMethod - updatedMethod;
        }

        private static Action<ISession, ResourcePool> _savedMethod;
        public static Action<ISession, ResourcePool> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, ResourcePool> savedMethod)
        {
            SavedMethod = SavedMethod + savedMethod;
        }

        #region AddItemToResourceRequests
        /// <summary>
        /// Adds a ResourceRequest to the ResourceRequests collection. Also sets this ResourcePool
        /// as the new ResourcePool of the added resource request.
        /// </summary>
        /// <param name="item">The resource request to add.</param>
        public virtual void AddItemToResourceRequests(ResourceRequest item)
        {
            // Only the item's back-reference is set here; the pool's list itself is changed by
            // InternalAddItemToResourceRequests. If the item already points at this pool, nothing
            // happens, so repeated calls do not trigger the setter again.
            if (!Object.ReferenceEquals(item.ResourcePool, this))
            {
                item.ResourcePool = this;
            }
        }

        /// <summary>
        /// Internal use only!
        /// </summary>
        protected internal virtual void InternalAddItemToResourceRequests(ResourceRequest item)
        {
            // Adds without a duplicate check, so the caller has to make sure an item is not added
            // twice.
            _resourceRequests.Add(item);
        }
        #endregion


        public static void RemoveSavedMethod(Action<ISession, ResourcePool> savedMethod)
        {
            SavedMethod = SavedMethod - savedMethod;
        }

        #region RemoveItemFromResourceRequests
        /// <summary>
        /// Removes a ResourceRequest from the ResourceRequests collection.
        /// Also removes this ResourcePool as the ResourcePool of the removed ResourceRequest.
        /// </summary>
        /// <param name="item">The ResourceRequest to remove.</param>
        public virtual void RemoveItemFromResourceRequests(ResourceRequest item)
        {
            // A deleted pool ignores removal requests, and InternalRemoveItemFromResourceRequests
            // also refuses to change its list. The collection of a deleted pool is therefore left
            // as it was.
            if (IsEntityDeleted)
                return;

            // A deleted item is taken out of the list directly instead of having its
            // back-reference cleared. No call is made into the deleted item's ResourcePool setter.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromResourceRequests(item);
                return;
            }
            // The back-reference is cleared only when the item really points at this pool. An item
            // that belongs to another pool is left alone.
            if (Object.ReferenceEquals(item.ResourcePool, this))
            {
                item.ResourcePool = null;
            }
        }

        /// <summary>
        /// Internal use only!
        /// </summary>
        protected internal virtual void InternalRemoveItemFromResourceRequests(ResourceRequest item)
        {
            if (!IsEntityDeleted)
                _resourceRequests.Remove(item);
        }
        #endregion
        #region Property HourlyRates
        /// <summary>
        /// Returns all hourly rates of a resource pool.
        /// </summary>
        public virtual ReadOnlyCollection<HourlyRate> HourlyRates
        {
            // Same snapshot pattern as ResourceRequests: proxies are initialized and unwrapped to
            // HourlyRate before they are copied into a new read-only collection.
            get
            {
                IList<HourlyRate> result = new List<HourlyRate>();
                for (int ii = 0; ii < _hourlyRates.Count; ii++)
                {
                    HourlyRate item = _hourlyRates[ii];
                    INHibernateProxy proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized) initializer.Initialize();
                        item = (HourlyRate)initializer.GetImplementation();
                    }
                    result.Add(item);
                }

                return new ReadOnlyCollection<HourlyRate>(result);
            }
        }
        #endregion

        #region AddItemToHourlyRates
        /// <summary>
        /// Adds an hourly rate to the hourly rates collection. Also sets this resource pool
        /// as the new resource pool of the added hourly rate.
        /// </summary>
        /// <param name="item">The hourly rate to add.</param>
        public virtual void AddItemToHourlyRates(HourlyRate item)
        {
            // Only sets the hourly rate's back-reference when it does not already point at this
            // pool. The list is changed through InternalAddItemToHourlyRates.
            if (!Object.ReferenceEquals(item.ResourcePool, this))
            {
                item.ResourcePool = this;
            }
        }

        /// <summary>
        /// Internal use only!
        /// </summary>
        protected internal virtual void InternalAddItemToHourlyRates(HourlyRate item)
        {
            _hourlyRates.Add(item);
        }
        #endregion
        #region RemoveItemFromHourlyRates
        /// <summary>
        /// Removes an hourly rate from the hourly rates collection.
        /// Also removes this resource pool as the resource pool of the removed hourly rate.
        /// </summary>
        /// <param name="item">The hourly rate to remove.</param>
        public virtual void RemoveItemFromHourlyRates(HourlyRate item)
        {
            // No change is made when this pool is deleted. A deleted rate is removed from the list
            // directly, and a live rate that points here has its ResourcePool cleared.
            if (IsEntityDeleted)
                return;

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromHourlyRates(item);
                return;
            }
            if (Object.ReferenceEquals(item.ResourcePool, this))
            {
                item.ResourcePool = null;
            }
        }

        /// <summary>
        /// Internal use only!
        /// </summary>
        protected internal virtual void InternalRemoveItemFromHourlyRates(HourlyRate item)
        {
            // Skipped on a deleted pool. List.Remove removes the first matching entry and does
            // nothing if the item is absent.
            if (!IsEntityDeleted)
                _hourlyRates.Remove(item);
        }
        #endregion
        #region Property AssignedTo
        /// <summary>
        /// Gets all assigned resource pools of a resource pool.
        /// </summary>
        public virtual ReadOnlyCollection<AssignedResourcePool> AssignedTo
        {
            // Same snapshot pattern as ResourceRequests: proxies are initialized and unwrapped to
            // AssignedResourcePool, and the result is a fresh read-only copy.
            get
            {
                IList<AssignedResourcePool> result = new List<AssignedResourcePool>();
                for (int ii = 0; ii < _assignedTo.Count; ii++)
                {
                    AssignedResourcePool item = _assignedTo[ii];
                    INHibernateProxy proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized) initializer.Initialize();
                        item = (AssignedResourcePool)initializer.GetImplementation();
                    }
                    result.Add(item);
                }

                return new ReadOnlyCollection<AssignedResourcePool>(result);
            }
        }
        #endregion

        #region AddItemToAssignedTo
        /// <summary>
        /// Adds an assigned resource pool to the assigned resource pools collection. Also sets this resource pool
        /// as the new resource pool of the added assigned resource pool.
        /// </summary>
        /// <param name="item">The assigned resource pool to add.</param>
        public virtual void AddItemToAssignedTo(AssignedResourcePool item)
        {
            // Only sets the item's back-reference when it differs from this pool. The list itself
            // is changed by InternalAddItemToAssignedTo.
            if (!Object.ReferenceEquals(item.ResourcePool, this))
            {
                item.ResourcePool = this;
            }
        }

        /// <summary>
        /// Internal use only!
        /// </summary>
        protected internal virtual void InternalAddItemToAssignedTo(AssignedResourcePool item)
        {
            _assignedTo.Add(item);
        }
        #endregion


        #region RemoveItemFromAssignedTo
        /// <summary>
        /// Removes an assigned resource pool from the assigned resource pools collection.
        /// Also removes this resource pool as the resource pool of the removed assigned resource pool.
        /// </summary>
        /// <param name="item">The assigned resource pool to remove.</param>
        public virtual void RemoveItemFromAssignedTo(AssignedResourcePool item)
        {
            // Follows the same rules as the other removals: nothing happens on a deleted pool, a
            // deleted item goes straight out of the list, and a live item pointing here has its
            // ResourcePool set to null.
            if (IsEntityDeleted)
                return;

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromAssignedTo(item);
                return;
            }
            if (Object.ReferenceEquals(item.ResourcePool, this))
            {
                item.ResourcePool = null;
            }
        }

        /// <summary>
        /// Internal use only!
        /// </summary>
        protected internal virtual void InternalRemoveItemFromAssignedTo(AssignedResourcePool item)
        {
            if (!IsEntityDeleted)
                _assignedTo.Remove(item);
        }
        #endregion


        #region InvokeUpdatedMethods
        /// <summary>
        /// Notifies this class's static updated handlers first, with the session, the entity and
        /// the property name, and then passes the call on to the base implementation.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);
        }
        #endregion
    }
    #endregion

    #region ResourcePoolUser
    /// <summary>
    /// A user of a resource pool.
    /// </summary>
    [SemanticEntityName("ResourcePoolUser")]
    public class ResourcePoolUser : IElement
    {
        #region Constructor
        /// <summary>
        /// Creates a user with an empty calendar list, so Calendars and the Internal calendar
        /// methods work on a new entity.
        /// </summary>
        public ResourcePoolUser()
            : base()
        {
            _calendars = new List<Calendar>();
        }
        #endregion

        #region Persistent Fields
        /// <summary>
        /// A static validation chain shared by all ResourcePoolUser instances, kept separate from
        /// ResourcePool's chain.
        /// </summary>
        private static Func<ResourcePoolUser, ISession, string> _validationMethod;
        /// <summary>
        /// Persistend field user of the ResourcePoolUser.
        /// </summary>
        private User _user;

        /// <summary>
        /// A static chain of handlers called by OnDelete for every ResourcePoolUser being deleted.
        /// </summary>
        private static Action<ISession, ResourcePoolUser> _deletedMethod;

        /// <summary>
        /// A static chain called by InvokeUpdatedMethods, for example with "RelativeAvailability"
        /// when that property is set.
        /// </summary>
        private static Action<ISession, ResourcePoolUser, string> _updatedMethod;
        /// <summary>
        /// The relative availability of a resource pool user.
        /// The unit of the availability is per mill.
        /// The value can be between 0 and 1000.
        /// 0 means the resource is not available, 1000 means the
        /// resource is 100% available.
        /// </summary>
        private long _relativeAvailability;

        /// <summary>
        /// A static chain called by OnSave after the base save handling.
        /// </summary>
        private static Action<ISession, ResourcePoolUser> _savedMethod;

        /// <summary>
        /// Backing list for Calendars, changed only through InternalAddItemToCalendars and
        /// InternalRemoveItemFromCalendars.
        /// </summary>
        private IList<Calendar> _calendars;
        #endregion

        #region Subsets
        /// <summary>
        /// The resource pool a resource pool user is assigned to.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual ResourcePool ResourcePool
        {
            // Resolves the owner as a ResourcePool. A proxied owner is reloaded by Id and
            // unproxied when a session is available, and an owner of another type gives null.
            get
            {
                IElement result = InternalGetOwner();

                if (result is INHibernateProxy && _session != null)
                {
                    result = _session.Get<ResourcePool>(result.Id);
                    if (result != null)
                        result = (ResourcePool)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                }
                return result as ResourcePool;
            }
            set
            {
                // Writes Owner only when the pool differs from the current owner, so reassigning
                // the same pool has no effect.
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }
        #endregion

        #region Validation
        /// <summary>
        /// Gets or sets the validation method list.
        /// </summary>
        public static Func<ResourcePoolUser, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }
        #endregion

        #region Callbacks
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        protected override void OnSave()
        {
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

        /// <summary>
        /// Deleted handlers run first. Setting User to null then removes this entry from the old
        /// user's collection through the User setter before the base delete runs.
        /// </summary>
        protected override void OnDelete()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            this.User = null;
            base.OnDelete();
        }
        #endregion

        #region Validate
        public override void Validate()
        {
            base.Validate();
            if (ValidationMethod != null)
            {
                string message = String.Empty;
                // Runs each validation handler separately and joins non-empty results with
                // newlines, as in ResourcePool.Validate. Any non-empty result leads to a
                // ValidationFailure.
                foreach (Func<ResourcePoolUser, ISession, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<ResourcePoolUser, ISession, string>>())
                {
                    message = message + (String.IsNullOrEmpty(message) ? "" : System.Environment.NewLine)
                        + validationMethod.Invoke(this, _session);
                }
                if (!String.IsNullOrEmpty(message))
                    throw new ValidationFailure(message);
            }
        }
        #endregion

        #region Id Property
        public virtual long ID
        {
            get
            {
                return this.Id;
            }
        }
        #endregion

        public static void AddValidationMethod(Func<ResourcePoolUser, ISession, string> validationMethod)
        {
            ValidationMethod = ValidationMethod + validationMethod;
        }

        public static void RemoveValidationMethod(Func<ResourcePoolUser, ISession, string> validationMethod)
        {
            ValidationMethod = ValidationMethod - validationMethod;
        }

        #region Property Calendars
        /// <summary>
        /// Returns all calendars of the resource pool user.
        /// </summary>
        public virtual ReadOnlyCollection<Calendar> Calendars
        {
            // Returns a new read-only copy of the calendars. Proxies are initialized, possibly
            // with a database load, and replaced by their Calendar implementation.
            get
            {
                IList<Calendar> result = new List<Calendar>();
                for (int ii = 0; ii < _calendars.Count; ii++)
                {
                    Calendar item = _calendars[ii];
                    INHibernateProxy proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized) initializer.Initialize();
                        item = (Calendar)initializer.GetImplementation();
                    }
                    result.Add(item);
                }

                return new ReadOnlyCollection<Calendar>(result);
            }
        }
        #endregion

        #region AddItemToCalendars
        /// <summary>
        /// Adds a calendar to the calendars collection. Also sets this resource pool user
        /// as the new resource pool user of the added calendar.
        /// </summary>
        /// <param name="item">The calendar to add.</param>
        public virtual void AddItemToCalendars(Calendar item)
        {
            // Only the calendar's back-reference is set here, and only when it differs from this
            // user. The list is changed by InternalAddItemToCalendars.
            if (!Object.ReferenceEquals(item.ResourcePoolUser, this))
            {
                item.ResourcePoolUser = this;
            }
        }

        /// <summary>
        /// Internal use only!
        /// </summary>
        protected internal virtual void InternalAddItemToCalendars(Calendar item)
        {
            _calendars.Add(item);
        }
        #endregion

        #region RemoveItemFromCalendars
        /// <summary>
        /// Removes a calendar from the calendars collection.
        /// Also removes this resource pool user as the resource pool user of the removed calendar.
        /// </summary>
        /// <param name="item">The calendar to remove.</param>
        public virtual void RemoveItemFromCalendars(Calendar item)
        {
            // A deleted user ignores the request. A deleted calendar is removed from the list
            // directly, and a live calendar pointing here has its ResourcePoolUser cleared.
            if (IsEntityDeleted)
                return;

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromCalendars(item);
                return;
            }
            if (Object.ReferenceEquals(item.ResourcePoolUser, this))
            {
                item.ResourcePoolUser = null;
            }
        }
        #endregion

        #region Property User
        /// <summary>
        /// Provides access to the referenced user (user).
        /// </summary>
        public virtual User User
        {
            // Initializes a proxied user on first access and returns its real User implementation.
            // A plain reference or null is returned as it is.
            get
            {
                INHibernateProxy proxy = _user as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) initializer.Initialize();
                    return (User)initializer.GetImplementation();
                }
                else
                {
                    return _user;
                }
            }
            set
            {
                // Keeps both sides of the link in step. For example, changing from user A to user
                // B removes this entry from A's list, stores B, and adds this entry to B's list.
                // Assigning the same reference does nothing, and assigning null only detaches from
                // the old user.
                if (!Object.ReferenceEquals(_user, value))
                {
                    if (!Object.ReferenceEquals(_user, null))
                    {
                        _user.InternalRemoveItemFromResourcePoolUsers(this);
                    }
                    _user = value;
                    if (!Object.ReferenceEquals(_user, null))
                    {
                        _user.InternalAddItemToResourcePoolUsers(this);
                    }
                }
            }
        }
        #endregion

        #region InternalRemoveItemFromCalendars
        /// <summary>
        /// Internal use only!
        /// </summary>
        protected internal virtual void InternalRemoveItemFromCalendars(Calendar item)
        {
            // Skipped when this user is deleted. Otherwise the first matching calendar is removed,
            // and an absent item is ignored.
            if (!IsEntityDeleted)
                _calendars.Remove(item);
        }
        #endregion

        /// <summary>
        /// Handlers are changed only through AddDeletedMethod and RemoveDeletedMethod. The private
        /// setter swaps the chain reference atomically.
        /// </summary>
        public static Action<ISession, ResourcePoolUser> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, ResourcePoolUser> deletedMethod)
        {
            DeletedMethod = DeletedMethod + deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<ISession, ResourcePoolUser> deletedMethod)
        {
            DeletedMethod = DeletedMethod - deletedMethod;
        }

        /// <summary>
        /// Read by InvokeUpdatedMethods. It stays null until AddUpdatedMethod registers a handler.
        /// </summary>
        public static Action<ISession, ResourcePoolUser, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<ISession, ResourcePoolUser, string> updatedMethod)
        {
            UpdatedMethod = UpdatedMethod + updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<ISession, ResourcePoolUser, string> updatedMethod)
        {
            UpdatedMethod = UpdatedMethod - updatedMethod;
        }

        public static Action<ISession, ResourcePoolUser> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, ResourcePoolUser> savedMethod)
        {
            SavedMethod = SavedMethod + savedMethod;
        }

        public static void RemoveSavedMethod(Action<ISession, ResourcePoolUser> savedMethod)
        {
            SavedMethod = SavedMethod - savedMethod;
        }

        #region InvokeUpdatedMethods
        /// <summary>
        /// Calls this class's updated handlers with the property name and then calls the base
        /// implementation. It is the path that the RelativeAvailability setter uses to announce a
        /// change.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);
        }
        #endregion

        /// <summary>
        /// The value is per mill, so 500 means the user is half available and 1000 means fully
        /// available. The setter stores the value as given, then calls InvokeUpdatedMethods, even
        /// when the new value equals the old one.
        /// </summary>
        public virtual long RelativeAvailability
        {
            get
            {
                return _relativeAvailability;
            }
            set
            {
                _relativeAvailability = value;
                InvokeUpdatedMethods("RelativeAvailability");
            }
        }
    }
    #endregion
}
