/*
 * Stores the link between one hierarchical query and one context element as an NHibernate entity.
 * NHibernate calls the ILifecycle hooks, and each hook records its session; Validate, Remove,
 * GetContextElementAs and the static callback lists later use that session. Saving fills in
 * missing identifiers. Deleting marks the entity deleted, validates it, runs the delete callbacks
 * and detaches it from its query and element. Static delegate lists let other code validate the
 * entity or react to saves, deletes and property updates. Once either side has been saved,
 * equality follows the Id, and getters unwrap NHibernate proxies before returning a reference.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("HierarchicalQueryContextElement")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    [RemovableEntity(RemovableEntityKind.RemovableEntity)]
    public class HierarchicalQueryContextElement
        : ILifecycle, IValidatable
    {
        #region Fields

        /// <summary>
        /// _id is never assigned in this class, so it keeps whatever value is set from outside it;
        /// Equals and GetHashCode depend on it.
        /// </summary>
        private Int64 _id;
        /// <summary>
        /// _version encodes the entity state read by IsEntityTransient, IsEntityPersistent and
        /// IsEntityDeleted; the only write in this class is the temporary -1 in
        /// ILifecycle.OnDelete.
        /// </summary>
        private Int64 _version;
        /// <summary>
        /// Counter kept apart from Version; only Touch changes it here.
        /// </summary>
        private Int32 _semanticVersion;
        private Guid _uuid;
        private Boolean _stub;
        private Guid _cuid;
        private Guid _ouid;
        private IElement _contextElement;
        private HierarchicalQuery _hierarchicalQuery;
        /// <summary>
        /// Holds the session last handed to any lifecycle hook. It stays null for an entity that no
        /// hook has seen yet, which makes Remove throw and makes GetContextElementAs skip proxy
        /// loading.
        /// </summary>
        protected ISession _session;

        #endregion

        #region Constructors

        public HierarchicalQueryContextElement()
        { }

        #endregion

        #region Id

        /// <summary> 
        /// Gets the Id value.
        /// </summary> 
        public virtual Int64 Id
        {
            get { return _id; }
        }

        #endregion

        #region Version

        /// <summary> 
        /// Gets the Version value.
        /// </summary> 
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Int64 Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Raises SemanticVersion by one and leaves Version alone, so the transient, persistent or
        /// deleted state does not change.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;
        }

        /// <summary> 
        /// Gets the SemanticVersion value.
        /// </summary> 
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual Int32 SemanticVersion
        {
            get { return _semanticVersion; }
        }

        #endregion

        #region Stub

        /// <summary> 
        /// Gets or sets the Stub value.
        /// </summary> 
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Boolean Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }

        #endregion

        #region Uuid

        /// <summary> 
        /// Gets or sets the Uuid value.
        /// </summary> 
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Uuid
        {
            get { return _uuid; }
            set { _uuid = value; }
        }

        #endregion

        #region Cuid

        /// <summary> 
        /// Gets or sets the Cuid value.
        /// </summary> 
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

        #endregion

        #region Ouid

        /// <summary> 
        /// Gets or sets the Ouid value.
        /// </summary> 
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set { _ouid = value; }
        }

        #endregion

        #region ContextElement

        /// <summary> 
        /// Gets or sets the ContextElement
        /// </summary> 
        public virtual IElement ContextElement
        {
            get
            {
                // A proxy is forced to load, which needs a usable session, and the real object
                // behind it is returned so callers can type-test or cast it. A non-proxy or null
                // reference is returned as stored.
                INHibernateProxy proxy = _contextElement as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer li = proxy.HibernateLazyInitializer;

                    if (li.IsUninitialized)
                        li.Initialize();

                    return (IElement)li.GetImplementation();
                }

                return _contextElement;
            }
            set
            {
                // IElement is an interface with no operator overloads, so this compares references
                // and assigning the same instance does nothing.
                if (_contextElement != value)
                {
                    _contextElement = value;
                }
            }
        }

        #endregion

        #region HierarchicalQuery

        /// <summary> 
        /// Gets or sets the HierarchicalQuery
        /// </summary> 
        public virtual HierarchicalQuery HierarchicalQuery
        {
            get
            {
                INHibernateProxy proxy = _hierarchicalQuery as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer li = proxy.HibernateLazyInitializer;

                    if (li.IsUninitialized)
                        li.Initialize();

                    return (HierarchicalQuery)li.GetImplementation();
                }

                return _hierarchicalQuery;
            }
            set
            {
                // The cast to object forces a reference comparison, so only a different instance,
                // or null versus non-null, starts the relinking below.
                if (_hierarchicalQuery != (object)value)
                {
                    // The old query's internal remove method runs before the field changes and the
                    // new query's internal add method runs after it, so the query is notified of
                    // both sides of the move; assigning null only detaches.
                    if (_hierarchicalQuery != null)
                    {
                        _hierarchicalQuery.InternalRemoveItemFromContextElements(this);
                    }
                    _hierarchicalQuery = value;
                    if (_hierarchicalQuery != null)
                    {
                        _hierarchicalQuery.InternalAddItemToContextElements(this);
                    }
                }
            }
        }

        #endregion

        public override bool Equals(object obj)
        {
            // Two entities with Version 0 are equal only if they are the same instance; in every
            // other case the Ids decide, e.g. a transient entity against a persisted one with Id 7
            // compares their Ids.
            HierarchicalQueryContextElement other = obj as HierarchicalQueryContextElement;
            if ((object)other == null)
            {
                return false;
            }

            if (IsEntityTransient && other.IsEntityTransient)
            {
                // Casting one side to object selects reference equality instead of re-entering the
                // overloaded operator.
                return this == (object)other;
            }

            return this.Id == other.Id;
        }

        public static bool operator ==(HierarchicalQueryContextElement item1, HierarchicalQueryContextElement item2)
        {
            // A null left side equals only a null right side; otherwise Equals decides, so it is
            // never called on null.
            if ((object)item1 != null)
            {
                return item1.Equals(item2);
            }

            return (object)item2 == null;
        }

        public static bool operator !=(HierarchicalQueryContextElement item1, HierarchicalQueryContextElement item2)
        {
            return !(item1 == item2);
        }
        public override int GetHashCode()
        {
            // Builds the hash from the type's full name and the Id, e.g. the full name followed by
            // "|7" for Id 7, so persisted entities that are equal by Id hash alike.
            return (typeof(HierarchicalQueryContextElement).FullName + "|" + this.Id.ToString()).GetHashCode();
        }

        public virtual Boolean IsEntityTransient
        {
            // Version 0 means transient, above 0 persistent, below 0 deleted.
            get { return this.Version == 0; }
        }

        public virtual Boolean IsEntityPersistent
        {
            get { return this.Version > 0; }
        }

        public virtual Boolean IsEntityDeleted
        {
            get { return this.Version < 0; }
        }

        #region ILifecycle Members

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Every hook first records the session it receives so that later validation, callbacks
            // and Remove use the current one.
            if (_session != s)
            {
                _session = s;
            }

            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (_session != s)
            {
                _session = s;
            }

            OnSave();
            // The hooks always return NoVeto, so none of them blocks the operation; problems
            // surface only as exceptions.
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (_session != s)
            {
                _session = s;
            }

            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (_session != s)
            {
                _session = s;
            }

            // Version is set to -1 before OnDelete so the entity already reports IsEntityDeleted
            // during validation and the callbacks; if anything throws, the old Version is restored
            // and the exception reaches the caller.
            Int64 previousVersion = _version;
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

        protected virtual void OnLoad()
        { }

        protected virtual void OnSave()
        {
            // An empty Uuid gets a new Guid, and then an empty Cuid copies Uuid, so a fresh entity
            // ends with Cuid equal to Uuid before the save callbacks see it.
            if (this.Uuid == Guid.Empty)
            {
                this.Uuid = System.Guid.NewGuid();
            }

            if (this.Cuid == Guid.Empty)
            {
                this.Cuid = this.Uuid;
            }

            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

        protected virtual void OnUpdate()
        {

        }

        protected virtual void OnDelete()
        {
            // Validation runs first, so a ValidationFailure stops the delete before any callback
            // runs or any reference is cleared. Clearing HierarchicalQuery goes through its
            // setter, which removes this element from the query's side.
            Validate();

            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }

            this.HierarchicalQuery = null;
            this.ContextElement = null;
        }

        #endregion

        #region ValidationMethod

        /// <summary>
        /// One static multicast delegate shared by every instance. Add and Remove build a new
        /// delegate with Delegate.Combine or Delegate.Remove, and the setter publishes it with
        /// Interlocked.Exchange.
        /// </summary>
        private static Func<HierarchicalQueryContextElement, ISession, string> _validationMethod;

        public static Func<HierarchicalQueryContextElement, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<HierarchicalQueryContextElement, ISession, string> validationMethod)
        {
            // Combining with a null list yields just the new delegate.
            ValidationMethod = (Func<HierarchicalQueryContextElement, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<HierarchicalQueryContextElement, ISession, string> validationMethod)
        {
            // Removing a delegate that is not registered leaves the list unchanged; removing the
            // last one leaves null.
            ValidationMethod = (Func<HierarchicalQueryContextElement, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        #endregion

        #region DeletedMethod

        private static Action<ISession, HierarchicalQueryContextElement> _deletedMethod;

        public static Action<ISession, HierarchicalQueryContextElement> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, HierarchicalQueryContextElement> deletedMethod)
        {
            DeletedMethod = (Action<ISession, HierarchicalQueryContextElement>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, HierarchicalQueryContextElement> deletedMethod)
        {
            DeletedMethod = (Action<ISession, HierarchicalQueryContextElement>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        #endregion

        #region UpdatedMethod

        private static Action<ISession, HierarchicalQueryContextElement, string> _updatedMethod;

        public static Action<ISession, HierarchicalQueryContextElement, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }


        public static void AddUpdatedMethod(Action<ISession, HierarchicalQueryContextElement, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, HierarchicalQueryContextElement, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, HierarchicalQueryContextElement, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, HierarchicalQueryContextElement, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion

        #region SavedMethod

        private static Action<ISession, HierarchicalQueryContextElement> _savedMethod;

        public static Action<ISession, HierarchicalQueryContextElement> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, HierarchicalQueryContextElement> savedMethod)
        {
            SavedMethod = (Action<ISession, HierarchicalQueryContextElement>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, HierarchicalQueryContextElement> savedMethod)
        {
            SavedMethod = (Action<ISession, HierarchicalQueryContextElement>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion

        void IValidatable.Validate()
        {
            Validate();
        }

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string message = string.Empty;
                // The invocation list is walked one by one because calling a multicast Func
                // directly returns only the last validator's string. Two validators returning "A"
                // and "B" produce "A", a line break, then "B". Null or empty results add nothing
                // while the message is still empty.
                foreach (Func<HierarchicalQueryContextElement, ISession, string> validation in
                    ValidationMethod.GetInvocationList().Cast<Func<HierarchicalQueryContextElement, ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + validation(this, _session);
                }

                // Any non-empty combined text is thrown as a ValidationFailure; if every validator
                // returns null or empty, the entity is valid.
                if (!string.IsNullOrEmpty(message))
                {
                    throw new ValidationFailure(message);
                }
            }
        }

        #region Remove

        public virtual void Remove()
        {
            // Only a persisted entity (Version above 0) is passed to session.Delete, which in turn
            // raises the ILifecycle OnDelete hook above; a transient or deleted entity is left
            // alone.
            if (IsEntityPersistent)
            {
                if (_session == null)
                    throw new Exception("_session is null.");

                _session.Delete(this);
            }
        }

        #endregion

        #region GetContextElementAs method

        /// <summary> 
        /// Gets the ContextElement casted the given type.
        /// </summary> 
        public virtual T GetContextElementAs<T>()
        {
            // Reads the field rather than the property, so nothing loads unless a session is
            // present. For a proxy with a session, the element is fetched by its Id as T and
            // unproxied; otherwise the stored object is used. If the result is not a T, default(T)
            // is returned, e.g. null for a class type the element is not.
            IElement current = _contextElement;
            object retVal = current;

            // initialize poxy if any
            if (current is INHibernateProxy && _session != null)
            {
                retVal = _session.Get<T>(current.Id);
                if (retVal != null)
                    retVal = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(retVal);
            }

            if (retVal is T)
                return (T)retVal;

            return default(T);
        }

        #endregion

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Sends the session, this entity and the given property name to every registered
            // update callback, and does nothing when none is registered.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }
    }
}
