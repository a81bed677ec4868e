/*
 * Maps one persisted reference row that ties a code object to an element, and hooks into
 * NHibernate's classic lifecycle so that each load, save, update and delete runs through this
 * class and records the session doing it. Version doubles as the state flag: zero for a new
 * entity, positive once persisted, and -1 while a delete is running; Equals, Remove and the
 * IsEntity checks read it. Static delegate lists, shared by every instance, let outside code
 * register validators and saved, deleted or updated handlers. Saving fills in missing identifiers
 * and then calls the saved handlers. Deleting validates, calls the deleted handlers and then
 * detaches both references.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Proxy;
    using System;
    using System.Threading;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityName("FromCodeReference")]
    public class FromCodeReference : ILifecycle, IValidatable
    {
        private Int64 _id;
        /// <summary>
        /// Only ILifecycle.OnDelete writes this here: it sets -1 for the length of the delete and
        /// puts the old value back if the delete hooks throw.
        /// </summary>
        private Int64 _version;
        /// <summary>
        /// Counter raised by Touch; it is separate from _version and this class never resets it.
        /// </summary>
        private Int32 _semanticVersion;
        private Boolean _stub;
        private System.Guid _uuid;
        private Ixtevo.Objectif.Components.EntityComponent.Entities.IElement _element;
        private System.Guid _cuid;
        private System.Guid _ouid;
        /// <summary>
        /// Set by whichever lifecycle callback ran last. It stays null until NHibernate loads,
        /// saves, updates or deletes this instance. Remove needs it, and it is the session passed
        /// to validators and handlers.
        /// </summary>
        protected ISession _session;
        
        public FromCodeReference()
        {
        }
        
        /// <summary>
        /// NOEDIT<br />
        /// TIGHTINT
        /// </summary>
        public virtual Int64 Id
        {
            get
            {
                return this._id;
            }
        }
        
        /// <summary>
        /// TIGHTINT
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Int64 Version
        {
            get
            {
                return this._version;
            }
        }
        
        /// <summary>
        /// Changes only the semantic counter, not Version or any other field.
        /// </summary>
        public virtual void Touch()
        {
            this._semanticVersion = (this._semanticVersion + 1);
        }
        
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual Int32 SemanticVersion
        {
            get
            {
                return this._semanticVersion;
            }
        }
        
        /// <summary>
        /// INIT
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IElement Element
        {
            // Returns the real element, not an NHibernate proxy. An uninitialized proxy is loaded
            // first, which needs its session to still be open, and then the underlying
            // implementation is cast to IElement.
            get
            {
                INHibernateProxy proxy = (_element as INHibernateProxy);
                if ((proxy != null))
                {
                    ILazyInitializer lazyLoader = proxy.HibernateLazyInitializer;
                    if (lazyLoader.IsUninitialized)
                    {
                        lazyLoader.Initialize();
                    }
                    return (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)lazyLoader.GetImplementation();
                }
                return _element;
            }
            // Assigning the same reference writes nothing; unlike Code, no back-link on the
            // element is kept up to date.
            set
            {
                if ((_element != value))
                {
                    _element = value;
                }
            }
        }
        
        /// <summary>
        /// NOEDIT
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Boolean Stub
        {
            get
            {
                return this._stub;
            }
            set
            {
                this._stub = value;
            }
        }
        
        /// <summary>
        /// NOEDIT
        /// </summary>
        public virtual System.Guid Uuid
        {
            get
            {
                return this._uuid;
            }
            set
            {
                this._uuid = value;
            }
        }
        
        /// <summary>
        /// NOUPDATE
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Cuid
        {
            get
            {
                return this._cuid;
            }
            // Assigning the current value returns early. When no Cuid has been set before the
            // first save, OnSave copies Uuid here.
            set
            {
                if ((_cuid == value))
                {
                    return;
                }
                _cuid = value;
            }
        }
        
        /// <summary>
        /// Two unsaved instances are equal only when they are the same object. In every other case
        /// identity is the Id, so a persisted instance and its proxy or a reloaded copy compare
        /// equal.
        /// </summary>
        public override Boolean Equals(object obj)
        {
            FromCodeReference item = obj as FromCodeReference;
            if ((item is null))
            {
                return false;
            }
            if ((this.IsEntityTransient && item.IsEntityTransient))
            {
                // The cast to object makes this a reference comparison instead of a call back into
                // the user-defined operator == and Equals.
                return (this == (object)item);
            }
            return (this.Id == item.Id);
        }
        
        /// <summary>
        /// Two nulls are equal and a null and an instance are not; in every other case Equals
        /// decides.
        /// </summary>
        public static bool operator ==(FromCodeReference item1, FromCodeReference item2)
        {
            if ((item1 is null))
            {
                return (item2 is null);
            }
            return item1.Equals(item2);
        }
        
        public static bool operator !=(FromCodeReference item1, FromCodeReference item2)
        {
            return !(item1 == item2);
        }
        
        /// <summary>
        /// Plain stored value; unlike Cuid, OnSave does not fill it.
        /// </summary>
        public virtual System.Guid Ouid
        {
            get
            {
                return this._ouid;
            }
            set
            {
                this._ouid = value;
            }
        }
        
        /// <summary>
        /// Hashes only a fixed type prefix plus Id, so the hash agrees with Equals for persisted
        /// instances; for example Id 42 hashes the prefix followed by "42".
        /// </summary>
        public override Int32 GetHashCode()
        {
            return String.Concat("Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference|", this.Id.ToString()).GetHashCode();
        }
        
        public virtual bool IsEntityTransient
        {
            get
            {
                return (Version == 0);
            }
        }
        
        public virtual bool IsEntityPersistent
        {
            get
            {
                return (Version > 0);
            }
        }
        
        public virtual bool IsEntityDeleted
        {
            get
            {
                return (Version < 0);
            }
        }
        
        /// <summary>
        /// Each callback records the session first, so the hooks, validators, handlers and Remove
        /// that follow use the session that is acting on this instance.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if ((_session != s))
            {
                _session = s;
            }
            this.OnLoad();
        }
        
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if ((_session != s))
            {
                _session = s;
            }
            this.OnSave();
            return LifecycleVeto.NoVeto;
        }
        
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if ((_session != s))
            {
                _session = s;
            }
            this.OnUpdate();
            return LifecycleVeto.NoVeto;
        }
        
        /// <summary>
        /// Version goes to -1 before the delete hooks run, so IsEntityDeleted is true inside
        /// validators and handlers. If any of them throws, the previous version is restored and the
        /// exception propagates, which lets NHibernate's delete fail.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if ((_session != s))
            {
                _session = s;
            }
            Int64 previousVersion = _version;
            _version = -1;
            try
            {
                this.OnDelete();
            }
            catch
            {
                _version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }
        
        /// <summary>
        /// Multicast list of validators; each returns a message, and a null or empty message means
        /// no objection.
        /// </summary>
        private static Func<FromCodeReference, ISession, string> _validationMethod;
        
        public static Func<FromCodeReference, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        void IValidatable.Validate()
        {
            this.Validate();
        }
        
        protected virtual void OnLoad()
        {
        }
        
        /// <summary>
        /// When no Uuid has been assigned, a fresh one is created, and Cuid defaults to it, so both
        /// match after the first save. The saved handlers then run with the current session.
        /// </summary>
        protected virtual void OnSave()
        {
            if ((_uuid == System.Guid.Empty))
            {
                _uuid = System.Guid.NewGuid();
            }
            if ((_cuid == System.Guid.Empty))
            {
                _cuid = _uuid;
            }
            if ((SavedMethod != null))
            {
                SavedMethod(_session, this);
            }
        }
        
        protected virtual void OnUpdate()
        {
        }
        
        /// <summary>
        /// Validation runs first, so a validator can stop the delete by throwing. Handlers then see
        /// the entity while Code and Element are still set. Clearing Code afterwards also removes
        /// this reference from the code's FromCodeReferences collection through the Code setter.
        /// </summary>
        protected virtual void OnDelete()
        {
            this.Validate();
            if ((DeletedMethod != null))
            {
                DeletedMethod(_session, this);
            }
            Code = null;
            Element = null;
        }
        
        /// <summary>
        /// Each validator is called separately through the invocation list, because invoking a
        /// multicast Func directly returns only the last result.
        /// </summary>
        public virtual void Validate()
        {
            if ((ValidationMethod != null))
            {
                string validationFailureMessage = string.Empty;
                foreach (Func <FromCodeReference, ISession, string> validation in ValidationMethod.GetInvocationList())
                {
                    // Results are appended in registration order. A newline follows a result
                    // whenever earlier text already exists, and a null result adds no text.
                    validationFailureMessage = (validationFailureMessage + (validation(this, _session) + ((string.IsNullOrEmpty(validationFailureMessage) ? "" : Environment.NewLine))));
                }
                // Any non-empty combined text fails validation; with no validators registered,
                // nothing is checked.
                if ((string.IsNullOrEmpty(validationFailureMessage) == false))
                {
                    throw new ValidationFailure(validationFailureMessage);
                }
            }
        }
        
        /// <summary>
        /// INIT
        /// </summary>
        public virtual ICode Code
        {
            // Unwraps a lazy NHibernate proxy the same way the Element getter does.
            get
            {
                INHibernateProxy proxy = (_code as INHibernateProxy);
                if ((proxy != null))
                {
                    ILazyInitializer lazyLoader = proxy.HibernateLazyInitializer;
                    if (lazyLoader.IsUninitialized)
                    {
                        lazyLoader.Initialize();
                    }
                    return (ICode)lazyLoader.GetImplementation();
                }
                return _code;
            }
            // Keeps the two-way link consistent: the old code drops this reference from its
            // collection before the new code adds it. Assigning the same code does nothing, and
            // assigning null only detaches.
            set
            {
                if ((_code != value))
                {
                    if ((_code != null))
                    {
                        _code.InternalRemoveItemFromFromCodeReferences(this);
                    }
                    _code = value;
                    if ((_code != null))
                    {
                        _code.InternalAddItemToFromCodeReferences(this);
                    }
                }
            }
        }
        
        private ICode _code;
        
        /// <summary>
        /// Deletes through the recorded session only when the entity is persisted. A new or
        /// already-deleted entity is left alone, and a persisted one that has no session throws.
        /// </summary>
        public virtual void Remove()
        {
            if (this.IsEntityPersistent)
            {
                if ((_session == null))
                {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }
        
        /// <summary>
        /// Adds to the shared list. Registering the same delegate twice makes it run twice, and
        /// RemoveValidationMethod takes out its last occurrence.
        /// </summary>
        public static void AddValidationMethod(Func<FromCodeReference, ISession, string> validationMethod)
        {
            ValidationMethod = ((Func<FromCodeReference, ISession, string>)(Delegate.Combine(ValidationMethod, validationMethod)));
        }
        
        public static void RemoveValidationMethod(Func<FromCodeReference, ISession, string> validationMethod)
        {
            ValidationMethod = ((Func<FromCodeReference, ISession, string>)(Delegate.Remove(ValidationMethod, validationMethod)));
        }
        
        /// <summary>
        /// Reads the raw field instead of the Element getter. When the field holds a proxy and a
        /// session is known, the element is fetched as T by its Id and unproxied, so a concrete
        /// type behind a base-type proxy can still come back as T. In every other case the field
        /// value is type-tested directly, and default(T) is returned when the result is not a T.
        /// </summary>
        public virtual T GetElementAs<T>()
        {
            IElement element = _element;
            object elementAsT = element;
            if (((element is INHibernateProxy) 
                        && (_session != null)))
            {
                elementAsT = _session.Get<T>(element.Id);
                if ((elementAsT != null))
                {
                    elementAsT = ((T)(_session.GetSessionImplementation().PersistenceContext.Unproxy(elementAsT)));
                }
            }
            if ((elementAsT is T))
            {
                return ((T)(elementAsT));
            }
            return default(T);
        }
        
        /// <summary>
        /// Handlers called from OnDelete once validation has passed, while both references are
        /// still set.
        /// </summary>
        private static Action<ISession, FromCodeReference> _deletedMethod;
        
        public static Action<ISession, FromCodeReference> DeletedMethod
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
        
        public static void AddDeletedMethod(Action<ISession, FromCodeReference> deletedMethod)
        {
            DeletedMethod = ((Action<ISession, FromCodeReference>)(Delegate.Combine(DeletedMethod, deletedMethod)));
        }
        
        public static void RemoveDeletedMethod(Action<ISession, FromCodeReference> deletedMethod)
        {
            DeletedMethod = ((Action<ISession, FromCodeReference>)(Delegate.Remove(DeletedMethod, deletedMethod)));
        }
        
        /// <summary>
        /// Handlers reached only through InvokeUpdatedMethods, which passes them the changed
        /// property name; no setter in this class calls it.
        /// </summary>
        private static Action<ISession, FromCodeReference, string> _updatedMethod;
        
        public static Action<ISession, FromCodeReference, string> UpdatedMethod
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
        
        public static void AddUpdatedMethod(Action<ISession, FromCodeReference, string> updatedMethod)
        {
            UpdatedMethod = ((Action<ISession, FromCodeReference, string>)(Delegate.Combine(UpdatedMethod, updatedMethod)));
        }
        
        public static void RemoveUpdatedMethod(Action<ISession, FromCodeReference, string> updatedMethod)
        {
            UpdatedMethod = ((Action<ISession, FromCodeReference, string>)(Delegate.Remove(UpdatedMethod, updatedMethod)));
        }
        
        /// <summary>
        /// Handlers called at the end of OnSave, after Uuid and Cuid are filled in.
        /// </summary>
        private static Action<ISession, FromCodeReference> _savedMethod;
        
        public static Action<ISession, FromCodeReference> SavedMethod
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
        
        public static void AddSavedMethod(Action<ISession, FromCodeReference> savedMethod)
        {
            SavedMethod = ((Action<ISession, FromCodeReference>)(Delegate.Combine(SavedMethod, savedMethod)));
        }
        
        public static void RemoveSavedMethod(Action<ISession, FromCodeReference> savedMethod)
        {
            SavedMethod = ((Action<ISession, FromCodeReference>)(Delegate.Remove(SavedMethod, savedMethod)));
        }
        
        /// <summary>
        /// Lets callers announce a change to one property by name; nothing happens when no handler
        /// is registered.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if ((UpdatedMethod != null))
            {
                UpdatedMethod(_session, this, propertyName);
            }
        }
    }
}
