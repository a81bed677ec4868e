/*
 * Records that a DatabaseUser is to be notified about an observed element and state, and adds
 * NHibernate lifecycle callbacks and static hooks. NHibernate calls the explicit ILifecycle
 * methods, which keep the session they receive and forward to protected virtual handlers. On save,
 * missing identifiers are filled before the Saved hook runs. On delete, the version becomes -1,
 * validation and the Deleted hook run, and all three associations are cleared, with the version
 * restored if anything throws. GetObservedElementAs<T> lets callers get the observed element as a
 * concrete type even when the field holds a lazy proxy.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Proxy;


    /// <summary>
    /// The class-level NoAccess restriction applies to the whole entity, while the Guid properties
    /// below carry their own ReadWrite marks.
    /// </summary>
    [SemanticEntityName("ElementNotification")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public class ElementNotification : ILifecycle, IValidatable
    {
        /// <summary>
        /// No setter exists in this class. Equality for persistent instances and the hash code both
        /// come from it.
        /// </summary>
        private long _id;
        /// <summary>
        /// Zero means transient, positive means persistent, negative means deleted. Only the delete
        /// callback writes it here.
        /// </summary>
        private long _version;
        /// <summary>
        /// Separate from _version. Only Touch increments it.
        /// </summary>
        private int _semanticVersion;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
          get { return _version; }
        }
    
        /// <summary>
        /// Changes only the semantic counter and has no effect on the persistence state.
        /// </summary>
        public virtual void Touch()
        {
          _semanticVersion++;
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
          get { return _semanticVersion; }
        }
        private System.Guid _uuid;
        private bool _stub;
        private System.Guid _ouid;
        private System.Guid _cuid;
        /// <summary>
        /// Typed as an interface. Any object implementing IElement, including an NHibernate proxy,
        /// can be stored here.
        /// </summary>
        private IElement _observedElement;
        private IState _observedState;
        /// <summary>
        /// The one association whose setter also updates the other side's collection.
        /// </summary>
        private DatabaseUser _databaseUserToNotify;
        public ElementNotification()
        {
        }
    
    
        /// <summary>The unique id for this instance.</summary>
        public virtual long Id
        {
            get { return _id; }
        }
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual System.Guid Uuid
        {
            get { return _uuid; }
            set
            {
                // Skips the write when the value is the same. No hook is raised.
                if (_uuid == value)
                    return ;

                _uuid = value;
            }
        }
    
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }
        

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual System.Guid Ouid
        {
            get { return _ouid; }
            set
            {
                if (_ouid == value)
                    return ;

                _ouid = value;
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual System.Guid Cuid
        {
            get { return _cuid; }
            set
            {
                if (_cuid == value)
                    return ;

                _cuid = value;
            }
        }
        /// <summary>
        /// The many-to-one association of Element.
        /// </summary>
        public virtual IElement ObservedElement
        {
            get
            {
                // When the field is an uninitialized proxy, reading the property loads it and
                // returns the underlying implementation cast to IElement. Non-proxy values and
                // null pass through.
                var proxy = _observedElement as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();
                    return (IElement)initializer.GetImplementation();
                }
                return _observedElement;
            }
            set
            {
                // Both sides are typed as the interface, so this compares references. The setter
                // stores the value without touching the element.
                if (_observedElement != value)
                {
                    _observedElement = value;
                }
            }
        }
        /// <summary>
        /// The many-to-one association of State.
        /// </summary>
        public virtual IState ObservedState
        {
            get
            {
                // Same unwrapping as ObservedElement: an uninitialized proxy is loaded, then its
                // implementation is returned as IState.
                var proxy = _observedState as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();
                    return (IState)initializer.GetImplementation();
                }
                return _observedState;
            }
            set
            {
                if (_observedState != value)
                {
                    _observedState = value;
                }
            }
        }
        /// <summary>
        /// The many-to-one association of DatabaseUserToNotify.
        /// </summary>
        public virtual DatabaseUser DatabaseUserToNotify
        {
            get
            {
                // Unwraps a lazy proxy so callers get the concrete DatabaseUser.
                var proxy = _databaseUserToNotify as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();
                    return (DatabaseUser)initializer.GetImplementation();
                }
                return _databaseUserToNotify;
            }
            set
            {
                // Keeps the user's collection of notifications in step. Switching from user U1 to
                // U2 removes this from U1 and adds it to U2; assigning null only removes it from
                // U1.
                if (!ReferenceEquals(_databaseUserToNotify, value))
                {
                    if (!ReferenceEquals(_databaseUserToNotify, null))
                        _databaseUserToNotify.InternalRemoveItemFromElementNotifications(this);

                    _databaseUserToNotify = value;

                    if (!ReferenceEquals(_databaseUserToNotify, null))
                        _databaseUserToNotify.InternalAddItemToElementNotifications(this);
                }
            }
        }
        public override bool Equals(object obj)
        {
            var other = obj as ElementNotification;
    
            if (ReferenceEquals(other, null))
            {
                return false;
            }
    
            // Transient instances compare by identity; all other pairs compare by Id. Two loaded
            // copies with Id 7 are equal even if they are different objects.
            if (this.IsEntityTransient && other.IsEntityTransient)
                return ReferenceEquals(this, other);
            else
                return this.Id == other.Id;
        }
    
        /// <summary>
        /// Null on the left returns true only when the right side is also null. Otherwise Equals
        /// decides.
        /// </summary>
        public static bool operator == (ElementNotification item1, ElementNotification item2)
        {
          if (!ReferenceEquals(item1, null))
            return item1.Equals(item2);
    
          return Object.ReferenceEquals(item2, null);
        }
    
    
        public static bool operator != (ElementNotification item1, ElementNotification item2)
        {
            return !(item1 == item2);
        }
    
    
        /// <summary>
        /// When using hashed collections, such as Iesi.Collections.Generic.HashedSet&lt;&gt; or System.Collections.Generic.Dictionary&lt;&gt;
        /// the entities needs GetHashCode and Equals implemented. 
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Type name plus Id keeps equal instances on the same hash, because Equals never
            // matches two instances with different Ids.
            return (typeof(ElementNotification).FullName + "|" + Id.ToString()).GetHashCode();
        }
    
        /// <summary>
        /// Returns true if this instance is transient (meaning: not persisted in the DB).
        /// </summary>
        public virtual bool IsEntityTransient
        {
            get { return Version == 0; }
        }
    
        /// <summary>
        /// Returns true if this instance is persistent (meaning: has been persisted in the DB).
        /// </summary>
        public virtual bool IsEntityPersistent
        {
            get { return Version > 0; }
        }
    
        /// <summary>
        /// Returns true if this instance is deleted or scheduled to be deleted (meaning: has been persisted in the DB).
        /// </summary>
        public virtual bool IsEntityDeleted
        {
            // True from the moment the delete callback starts, so delete handlers can test for it.
            get { return Version < 0; }
        }
    
        /// <summary>
        /// Each callback records the session NHibernate hands in. Later hook calls, validation and
        /// GetObservedElementAs use that session.
        /// </summary>
        void ILifecycle.OnLoad(global::NHibernate.ISession s, object id)
        {
            if (!ReferenceEquals(_session, s))
                _session = s;
    
            OnLoad();
        }
    
        NHibernate.Classic.LifecycleVeto ILifecycle.OnSave(global::NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
                _session = s;
    
            OnSave();
            // NoVeto tells NHibernate to continue with the save.
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
    
        NHibernate.Classic.LifecycleVeto ILifecycle.OnUpdate(global::NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
                _session = s;
    
            OnUpdate();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
    
        NHibernate.Classic.LifecycleVeto ILifecycle.OnDelete(global::NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
                _session = s;
    
            // To make the order of events consistent when creating, updating and deleting entities
            // we set Version = -1 before calling OnDelete and raising the deleted event.
            long previousVersion = _version;
            // Marks the entity as deleted before OnDelete runs validation and the Deleted hook. On
            // any exception the version goes back (for example from -1 to 2) and the exception
            // propagates unchanged.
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
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
    
        /// <summary>
        /// Stays null until NHibernate invokes a lifecycle callback on this instance, so Remove on
        /// such an instance would throw.
        /// </summary>
        protected NHibernate.ISession _session = null;
        
        #region Validation
        
        /// <summary>
        /// Shared by all ElementNotification instances. Every registered validator is run on each
        /// Validate call.
        /// </summary>
        private static Func<ElementNotification, NHibernate.ISession, string> _validationMethod = null;


        public static Func<ElementNotification, NHibernate.ISession, string> ValidationMethod
        {
          get { return _validationMethod; }
          // Private, so the delegate chain changes only through AddValidationMethod and
          // RemoveValidationMethod. The final store is atomic.
          private set { System.Threading.Interlocked.Exchange<Func<ElementNotification, NHibernate.ISession, string>>(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<ElementNotification, NHibernate.ISession, string> validationMethod)
        {
          // Appends the handler to the multicast chain. Adding the same handler twice makes it run
          // twice.
          ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<ElementNotification, NHibernate.ISession, string> validationMethod)
        {
          ValidationMethod -= validationMethod;
        }

        #endregion
        
        #region Deleted
        
        private static Action<NHibernate.ISession, ElementNotification> _deletedMethod = null;


        public static Action<NHibernate.ISession, ElementNotification> DeletedMethod
        {
          get { return _deletedMethod; }
          private set { System.Threading.Interlocked.Exchange<Action<NHibernate.ISession, ElementNotification>>(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<NHibernate.ISession, ElementNotification> deletedMethod)
        {
          DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<NHibernate.ISession, ElementNotification> deletedMethod)
        {
          DeletedMethod -= deletedMethod;
        }
        
        #endregion

        #region Updated
        
        /// <summary>
        /// Takes the session, the instance and a property name, and fires only when
        /// InvokeUpdatedMethods is called.
        /// </summary>
        private static Action<NHibernate.ISession, ElementNotification, string> _updatedMethod = null;


        public static Action<NHibernate.ISession, ElementNotification, string> UpdatedMethod
        {
          get { return _updatedMethod; }
          private set { System.Threading.Interlocked.Exchange<Action<NHibernate.ISession, ElementNotification, string>>(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<NHibernate.ISession, ElementNotification, string> updatedMethod)
        {
          UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ElementNotification, string> updatedMethod)
        {
          UpdatedMethod -= updatedMethod;
        }
        
        #endregion

        #region Saved
        
        /// <summary>
        /// Invoked at the end of OnSave, after the identifiers have been filled.
        /// </summary>
        private static Action<NHibernate.ISession, ElementNotification> _savedMethod = null;


        public static Action<NHibernate.ISession, ElementNotification> SavedMethod
        {
          get { return _savedMethod; }
          private set { System.Threading.Interlocked.Exchange<Action<NHibernate.ISession, ElementNotification>>(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<NHibernate.ISession, ElementNotification> savedMethod)
        {
          SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<NHibernate.ISession, ElementNotification> savedMethod)
        {
          SavedMethod -= savedMethod;
        }
        #endregion
        
        void IValidatable.Validate()
        {
          this.Validate();
        }
    
        protected virtual void OnLoad()
        {
        }
    
        /// <summary>
        /// A missing Uuid gets a fresh Guid first. A missing Cuid then copies that Uuid, so a new
        /// instance ends up with Cuid equal to Uuid. An already set Cuid is kept, and Ouid is left
        /// as it is.
        /// </summary>
        protected virtual void OnSave()
        {
            if (_uuid == Guid.Empty)
                _uuid = Guid.NewGuid();
            if (_cuid == Guid.Empty)
                _cuid = _uuid;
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
            // Running validation first means a rejected delete throws before the Deleted hook runs
            // or any reference is cleared.
            Validate();
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            // Using the property clears the user's collection entry as well. The two observed
            // references are simply nulled.
            DatabaseUserToNotify = null;
            ObservedElement = null;
            ObservedState = null;
        }
    
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                var message = string.Empty;

                // Walks the invocation list so every validator's message is collected. Non-empty
                // results are joined with newlines, and empty or null results are skipped.
                foreach (Func<ElementNotification, NHibernate.ISession, string> handler in ValidationMethod.GetInvocationList())
                {
                    var result = handler(this, _session);
                    if (!string.IsNullOrEmpty(result))
                        message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + result;
                }

                // Throws only if at least one validator returned text. No validators, or all of
                // them returning empty, means the check passes.
                if (!string.IsNullOrEmpty(message))
                { 
                    throw new ValidationFailure(message);
                }
            }
        }

        /// <summary>Explicitly marks this instance for deletion.</summary>
        /// <remarks>
        /// May only be called on persistent instances.  On flush, this object
        /// will be deleted from the database and it's state will be changed to
        /// transient.
        /// <para>
        /// Do not modify the instance or reference it after calling this method.
        /// If you wish to persist data from this instance after calling this
        /// method, use <see cref="ISession.Persist"/> or <see cref="ISession.Merge"/>
        /// instead.
        /// </para>
        /// </remarks>
        public virtual void Remove()
        {
            // Only persistent instances are deleted. Transient and deleted ones are ignored, and a
            // persistent one without a session throws.
            if (IsEntityPersistent)
            {
                if (_session == null)
                    throw new Exception("_session is null.");
                _session.Delete(this);
            }
        }
        /// <summary>
        /// Reads the field directly rather than the property, so no proxy initialization happens
        /// through the getter.
        /// </summary>
        public virtual T GetObservedElementAs<T>()
        {
            object observedElement = this._observedElement;

            // A proxy is reloaded as T through the stored session using the element's Id, and a
            // non-null result is unproxied via the session's persistence context. Without a
            // session, the field is tested as it stands.
            if (observedElement is INHibernateProxy && _session != null)
            {
                observedElement = _session.Get<T>(_observedElement.Id);
                if (observedElement != null)
                    observedElement = _session.GetSessionImplementation().PersistenceContext.Unproxy(observedElement);
            }

            // Anything that is not a T, including a null from the session, gives default(T). For a
            // reference type T that means null.
            if (observedElement is T)
                return (T)observedElement;
            else
                return default(T);
        }
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
          // The hook is captured once so that the null check and the call use the same delegate.
          var handler = UpdatedMethod;

          if (handler != null)
          {
            handler(_session, this, propertyName);
          }
        }



    }
}
