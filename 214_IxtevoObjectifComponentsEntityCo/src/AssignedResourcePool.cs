/*
 * Defines a persistent NHibernate entity that links a ResourcePool to a Project and to a
 * ValueStream. Its three link setters keep each side's back-collection in step through the
 * Internal add and remove calls. NHibernate's ILifecycle callbacks cache the current session and
 * route into the overridable OnLoad, OnSave, OnUpdate and OnDelete hooks: saving fills in the
 * identifiers, and deleting validates and then detaches all three links. Version encodes the
 * state: zero means transient, a positive value means persistent and a negative value means
 * deleted. Static multicast delegates, shared by every instance, let other code hook validation,
 * save, delete and update notifications, and they are called with the cached session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    // Default implementation for the AssignedResourcePool type.
    [SemanticEntityName("AssignedResourcePool")]
[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    public class AssignedResourcePool : ILifecycle, IValidatable
    {
    
        #region ORMAPPING
        /// <summary>
        /// Never assigned in this class; Equals compares it and GetHashCode hashes it once an
        /// entity is no longer transient.
        /// </summary>
        private long _id;
        
        public virtual long Id
        {
            get { return _id; }
        }
        /// <summary>
        /// Drives the lifecycle state read by IsEntityTransient, IsEntityPersistent and
        /// IsEntityDeleted; the only writes in this class are the temporary -1 and its restore in
        /// ILifecycle.OnDelete.
        /// </summary>
        private long _version;
        
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get { return _version; }
        }
        
        /// <summary>
        /// Bumps the counter behind SemanticVersion; nothing else in this class changes that
        /// counter.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;
        }
        private int _semanticVersion;
        
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }
        /// <summary>
        /// OnSave replaces Guid.Empty with a fresh Guid, so every entity that has gone through a
        /// save has a non-empty Uuid.
        /// </summary>
        private Guid _uuid;
        
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Uuid
        {
            get { return _uuid; }
            set
            {
                if (_uuid == value) return;
                _uuid = value;
            }
        }
        private bool _stub;
        
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }
        private Guid _ouid;
        
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set
            {
                if (_ouid == value) return;
                _ouid = value;
            }
        }
        /// <summary>
        /// Defaults to the Uuid on save when left empty. For example, a new entity saved with both
        /// empty ends up with Cuid equal to the Uuid generated in the same call.
        /// </summary>
        private Guid _cuid;
        
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Cuid
        {
            get { return _cuid; }
            set
            {
                if (_cuid == value) return;
                _cuid = value;
            }
        }
        private ResourcePool _resourcePool;
            
        public virtual ResourcePool ResourcePool
        {
            get
            {
                // If the field holds a lazy NHibernate proxy, force it to load and return the real
                // ResourcePool, so callers get the concrete object rather than the proxy.
                NHibernate.Proxy.INHibernateProxy proxy = _resourcePool as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) { initializer.Initialize(); }
                    return (ResourcePool)initializer.GetImplementation();
                }
                return _resourcePool;
            }
            set
            {
                // The inequality check keeps a repeat assignment from adding this entity to the
                // same pool's collection a second time.
                if (_resourcePool != value)
                {
                    // Detach from the old pool before the field is overwritten; once the field
                    // changes, the old pool would no longer be reachable and would keep its entry.
                    if (_resourcePool != null) { _resourcePool.InternalRemoveItemFromAssignedTo(this); }
                    _resourcePool = value;
                    // Register with the new pool; assigning null leaves the entity detached after
                    // the removal.
                    if (_resourcePool != null) { _resourcePool.InternalAddItemToAssignedTo(this); }
                }}
        }
        
        private Project _assignedProject;
            
        public virtual Project AssignedProject
        {
            get
            {
                // Same proxy unwrapping as ResourcePool, returning the loaded Project.
                NHibernate.Proxy.INHibernateProxy proxy = _assignedProject as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) { initializer.Initialize(); }
                    return (Project)initializer.GetImplementation();
                }
                return _assignedProject;
            }
            set
            {
                if (_assignedProject != value)
                {
                    // Same remove-then-add order as ResourcePool, so the project's
                    // AssignedResourcePools collection follows this reference.
                    if (_assignedProject != null) { _assignedProject.InternalRemoveItemFromAssignedResourcePools(this); }
                    _assignedProject = value;
                    if (_assignedProject != null) { _assignedProject.InternalAddItemToAssignedResourcePools(this); }
                }}
        }
        
        private ValueStream _assignedValueStream;
            
        public virtual ValueStream AssignedValueStream
        {
            get
            {
                NHibernate.Proxy.INHibernateProxy proxy = _assignedValueStream as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) { initializer.Initialize(); }
                    return (ValueStream)initializer.GetImplementation();
                }
                return _assignedValueStream;
            }
            set
            {
                if (_assignedValueStream != value)
                {
                    // For example, moving from value stream A to B first calls
                    // A.InternalRemoveItemFromAssignedResourcePools(this). It then calls
                    // B.InternalAddItemToAssignedResourcePools(this), which appends this entity to
                    // B's list.
                    if (_assignedValueStream != null) { _assignedValueStream.InternalRemoveItemFromAssignedResourcePools(this); }
                    _assignedValueStream = value;
                    if (_assignedValueStream != null) { _assignedValueStream.InternalAddItemToAssignedResourcePools(this); }
                }}
        }
        
        #region BUSINESSKEY
        /// <summary>
        /// Two transient entities have no saved Id yet, so they are equal only when they are the
        /// same instance. In every other case, including one transient and one persistent entity,
        /// the Ids are compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            AssignedResourcePool item = obj as AssignedResourcePool;
            
            if (ReferenceEquals(item, null))
            {
                return false;
            }
            
            if ((IsEntityTransient) &&
                (item.IsEntityTransient))
            {
                return (ReferenceEquals(this, item));
            }

            return Id == item.Id;
        }
        
        /// <summary>
        /// Handles null on the left: null == null is true, null == x is false, and otherwise the
        /// comparison defers to Equals.
        /// </summary>
        public static bool operator ==(AssignedResourcePool item1, AssignedResourcePool item2)
        {
            return !ReferenceEquals(item1, null) ? item1.Equals(item2) : ReferenceEquals(item2, null);
        }
        
        public static bool operator !=(AssignedResourcePool item1, AssignedResourcePool item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Hashes the type name joined to the Id, so Id 42 hashes a string ending in "|42".
        /// Persistent entities that are Equal by Id therefore produce the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.AssignedResourcePool" + "|" + Id.ToString()).GetHashCode();
        }
        #endregion

        public AssignedResourcePool()
        {
        }

        /// <summary>
        /// Zero marks an entity that was never saved; the -1 set during OnDelete makes
        /// IsEntityDeleted true instead.
        /// </summary>
        public virtual bool IsEntityTransient
        {
            get
            {
                    return Version == 0;
            }
        }
        
        public virtual bool IsEntityPersistent
        {
            get
            {
                    return Version > 0;
            }
        }
        
        public virtual bool IsEntityDeleted
        {
            get
            {
                    return Version < 0;
            }
        }

        /// <summary>
        /// Captured by the ILifecycle callbacks and used by the static delegates, Validate's
        /// handlers and Remove; it stays null until NHibernate calls one of those callbacks.
        /// </summary>
        protected ISession _session;
        
        /// <summary>
        /// Stores the session only when a different one is supplied, then runs the overridable
        /// hook; the other three callbacks follow the same pattern.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnLoad();
            
        }
        
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnSave();
            // NoVeto lets NHibernate continue with the save once the hook and the SavedMethod
            // handlers have run.
            return LifecycleVeto.NoVeto;
            
        }
        
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnUpdate();
            return LifecycleVeto.NoVeto;
            
        }
        
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            // Marks the entity deleted before OnDelete runs, so code it reaches sees
            // IsEntityDeleted as true. For example,
            // ValueStream.RemoveItemFromAssignedResourcePools then drops the item from its list
            // directly instead of resetting the item's reference.
            long previousVersion = _version;
            _version = -1;
            try
            {
                OnDelete();
            }
            catch
            {
                // On failure, such as a ValidationFailure from Validate, the previous version is
                // restored so the entity still reports as persistent, and the exception is
                // rethrown.
                _version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }
        
        // Provides a method for iterating over assigned ValidationMethod delegates.
        private static Func<AssignedResourcePool, ISession, string> _validationMethod;
        
        /// <summary>
        /// Shared by every instance; the private setter swaps the field atomically with
        /// Interlocked.Exchange.
        /// </summary>
        public static Func<AssignedResourcePool, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<AssignedResourcePool, ISession, string> validationMethod)
        {
            // Delegate.Combine appends to the invocation list; when nothing is registered yet, the
            // result is just the new delegate.
            ValidationMethod = (Func<AssignedResourcePool, ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<AssignedResourcePool, ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching entry; removing the only one leaves null,
            // which every caller tests before invoking.
            ValidationMethod = (Func<AssignedResourcePool, ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        // Provides a method for iterating over assigned DeletedMethod delegates.
        private static Action<ISession, AssignedResourcePool> _deletedMethod;
        
        /// <summary>
        /// Invoked from OnDelete after validation succeeds and before the links are cleared.
        /// </summary>
        public static Action<ISession, AssignedResourcePool> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, AssignedResourcePool> deletedMethod)
        {
            DeletedMethod = (Action<ISession, AssignedResourcePool>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, AssignedResourcePool> deletedMethod)
        {
            DeletedMethod = (Action<ISession, AssignedResourcePool>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }
        
        // Provides a method for iterating over assigned UpdatedMethod delegates.
        private static Action<ISession, AssignedResourcePool, string> _updatedMethod;
        
        /// <summary>
        /// Receives the session, the entity and the property name passed to InvokeUpdatedMethods.
        /// </summary>
        public static Action<ISession, AssignedResourcePool, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<ISession, AssignedResourcePool, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, AssignedResourcePool, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, AssignedResourcePool, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, AssignedResourcePool, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        // Provides a method for iterating over assigned SavedMethod delegates.
        private static Action<ISession, AssignedResourcePool> _savedMethod;
        
        public static Action<ISession, AssignedResourcePool> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, AssignedResourcePool> savedMethod)
        {
            SavedMethod = (Action<ISession, AssignedResourcePool>)System.Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, AssignedResourcePool> savedMethod)
        {
            SavedMethod = (Action<ISession, AssignedResourcePool>)System.Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion
        
        /// <summary>
        /// Explicit interface member that routes NHibernate's validation through the overridable
        /// Validate.
        /// </summary>
        void IValidatable.Validate()
        {
            Validate();
        }
        protected virtual void OnLoad()
        {
        }

        protected virtual void OnSave()
        {
            // Fills the Uuid first and then defaults the Cuid to it, before the save handlers run,
            // so those handlers see both values filled.
            if (_uuid == Guid.Empty) { _uuid = Guid.NewGuid(); }
            if (_cuid == Guid.Empty) { _cuid = _uuid; }
            
            // Handlers receive the session that ILifecycle.OnSave cached just before this call.
            if (SavedMethod != null) { SavedMethod(_session, this); }
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDelete()
        {
            // Validation runs first, so a failure throws out of OnDelete before any handler runs
            // or any link is touched.
            Validate();

            // Delete handlers run while the project, value stream and pool links are still set, so
            // they can inspect them.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }

            // Each assignment goes through its property setter, which removes this entity from the
            // related object's collection.
            AssignedProject = null;
            AssignedValueStream = null;


            ResourcePool = null;
        }

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string validationResult = string.Empty;
                // Every handler runs, and the results are joined with line breaks. For example,
                // results "" then "B" give "B", while "A" and "B" give "A", a line break and "B".
                // If every handler returns null or empty, nothing is thrown.
                foreach (var item in ValidationMethod.GetInvocationList().Cast<Func<AssignedResourcePool, ISession, string>>())
                {
                    validationResult += (string.IsNullOrEmpty(validationResult) ? "" : Environment.NewLine) + item(this, _session);
                }
                if (!string.IsNullOrEmpty(validationResult))
                {
                    // All messages are reported in one ValidationFailure; when this is raised
                    // inside OnDelete, the version rollback follows.
                    throw new NHibernate.Classic.ValidationFailure(validationResult);
                }
            }
        }
        /// <summary>
        /// Only a persistent entity is passed to the session for deletion; a transient or already
        /// deleted entity is left alone.
        /// </summary>
        public virtual void Remove()
        {
            if (IsEntityPersistent)
            {
                // Throws when no session was ever captured, which is the case when no lifecycle
                // callback has run for this instance.
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }
        
        /// <summary>
        /// Raises UpdatedMethod with the cached session; callers pass the name of the property that
        /// changed.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if ( UpdatedMethod != null )
            {
                UpdatedMethod(_session, this, propertyName);
            }
        }
    }
    
}
