/*
 * Persistent entity linking one ModelActivity to one IUseCase, managed by NHibernate through the
 * classic ILifecycle callbacks. Changing either link also updates the matching collection on the
 * other object. NHibernate calls the explicit OnLoad/OnSave/OnUpdate/OnDelete implementations,
 * which cache the session and forward to overridable hooks. OnSave fills in missing identifiers,
 * and OnDelete validates, notifies listeners and detaches both links. Validation, save, delete and
 * update listeners are static multicast delegates shared by every instance, registered through the
 * Add/Remove methods and called with the cached session.
 */
using System;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("ModelActivityUseCaseReference")]
    public   class ModelActivityUseCaseReference : ILifecycle, IValidatable
    {

        #region Fields
        /// <summary>
        /// Exposed read-only through Id; nothing in this class writes it.
        /// </summary>
        private long _id;
        /// <summary>
        /// Starts at 0, which means transient; a positive value means persisted, and OnDelete sets
        /// it to -1. The IsEntity* flags read their state from its sign.
        /// </summary>
        private long _version;
        /// <summary>
        /// Counter raised only by Touch; it is separate from _version, which this class writes only
        /// during delete.
        /// </summary>
        private int _semanticVersion;
        private Boolean _stub;
        private Guid _cuid;
        private Guid _uuid;
        private IUseCase _useCase;
        private Guid _ouid;
        private ModelActivity _modelActivity;
        /// <summary>
        /// Static hook chains shared by all instances of this type. Each may hold several delegates
        /// combined by the Add methods, or be null when none is registered.
        /// </summary>
        private static Func<ModelActivityUseCaseReference, ISession, String> _validationMethod;
        private static Action<ISession, ModelActivityUseCaseReference> _deletedMethod;
        private static Action<ISession, ModelActivityUseCaseReference, String> _updatedMethod;
        private static Action<ISession, ModelActivityUseCaseReference> _savedMethod;
        /// <summary>
        /// Session recorded by the most recent lifecycle callback and passed to every hook and to
        /// Remove; it stays null until NHibernate calls one of those callbacks.
        /// </summary>
        protected ISession _session;

        #endregion Fields

        #region Functions

                  
        public virtual long Id { get { return _id; } }

            
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version { get { return _version; } }

        /// <summary>
        /// Raises the semantic counter by one (for example 3 becomes 4) and changes neither
        /// _version nor any association.
        /// </summary>
        public virtual void Touch()
        {
        	_semanticVersion++;
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion { get { return _semanticVersion; } }

            
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Uuid { get { return _uuid; } set { _uuid = value; } }

            
        public virtual IUseCase UseCase
        {
        	get
        	{
        		// When the field holds an NHibernate lazy proxy, the getter forces it to load and
        		// returns the real object, so callers never receive the proxy type. A plain object
        		// is returned as is.
        		var proxy = _useCase as INHibernateProxy;
        		if (proxy == null)
        		{
        			return _useCase;
        		}
        		
        		var handler = proxy.HibernateLazyInitializer;
        		if (handler.IsUninitialized)
        		{
        			handler.Initialize();
        		}
        		return (IUseCase)handler.GetImplementation();
        	}
        	set
        	{
        		// Assigning the same reference again does nothing, so the use case's collection
        		// never gets this item twice. The old use case drops this item before the field
        		// changes and the new one adds it afterwards; assigning null only detaches.
        		if (_useCase != value)
        		{
        			
        			if (_useCase != null)
        			{
        				_useCase.InternalRemoveItemFromModelActivityReferences(this);
        			}
        			_useCase = value;
        			if (_useCase != null)
        			{
        				_useCase.InternalAddItemToModelActivityReferences(this);
        			}
        		}
        	}
        }

            
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Boolean Stub { get { return _stub; } set { _stub = value; } }

            
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Cuid
        {
        	get
        	{
        		return _cuid;
        	}
        	set
        	{
        		if (_cuid != value)
        		{
        			_cuid = value;
        		}
        	}
        }

            
        public virtual Guid Ouid { get { return _ouid; } set { _ouid = value; } }

            
        public virtual ModelActivity ModelActivity
        {
        	get
        	{
        		var proxy = _modelActivity as INHibernateProxy;
        		if (proxy == null)
        		{
        			return _modelActivity;
        		}
        		
        		var handler = proxy.HibernateLazyInitializer;
        		if (handler.IsUninitialized)
        		{
        			handler.Initialize();
        		}
        		return (ModelActivity)handler.GetImplementation();
        	}
        	set
        	{
        		// Same two-way bookkeeping as UseCase, against the activity's use-case reference
        		// collection: remove from the old activity first, then add to the new one.
        		if (_modelActivity != value)
        		{
        			
        			if (_modelActivity != null)
        			{
        				_modelActivity.InternalRemoveItemFromUseCaseReferences(this);
        			}
        			_modelActivity = value;
        			if (_modelActivity != null)
        			{
        				_modelActivity.InternalAddItemToUseCaseReferences(this);
        			}
        		}
        	}
        }


        /// <summary>
        /// When both instances are transient (Version 0), they match only if they are the same
        /// object. In every other case, including one transient and one persistent, they match when
        /// their Ids are equal.
        /// </summary>
        public override Boolean Equals(System.Object obj)
        {
        	var other = obj as ModelActivityUseCaseReference;
        	if (other == null)
        	{
        		return false;
        	}
        	if (IsEntityTransient && other.IsEntityTransient)
        	{
        		// Casting to Object selects reference equality, so this line does not re-enter the
        		// overloaded == operator below.
        		return this == (Object)other;
        	}
        	return Id == other.Id;
        }

        public static Boolean operator == (ModelActivityUseCaseReference item1, ModelActivityUseCaseReference item2)
        {
        	// The Object casts keep the null checks out of this operator. A null left side equals
        	// only a null right side; otherwise Equals decides.
        	return (Object)item1 != null ? item1.Equals(item2) : ((Object)item2 == null);
        }

        public static Boolean operator != (ModelActivityUseCaseReference item1, ModelActivityUseCaseReference item2)
        {
        	return !(item1 == item2);
        }
        public override Int32 GetHashCode()
        {
            // The hash comes from the type name plus Id, so Id 42 hashes a string ending in "|42".
            // Instances with equal Ids therefore hash alike.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityUseCaseReference|" + Id).GetHashCode();
        }

        public virtual bool IsEntityTransient { get { return this.Version == 0; } }
        public virtual bool IsEntityPersistent { get { return this.Version > 0; } }
        public virtual bool IsEntityDeleted { get { return this.Version < 0; } }

        /// <summary>
        /// Each NHibernate callback first records the session it was called with, so the hooks and
        /// Remove use that session.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, Object id)
        {
        	if (_session != s) _session = s;
            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
        	if (_session != s) _session = s;
            OnSave();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (_session != s) _session = s;
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
        	if (_session != s) _session = s;
            long previousVersion = _version;
            // Version becomes -1 before OnDelete, so validators and delete listeners already see
            // IsEntityDeleted as true. If any of them throws, the previous version is restored and
            // the exception is rethrown.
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

        #region Validation

        public static Func<ModelActivityUseCaseReference, ISession, String> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The setter is private, so the chain changes only through AddValidationMethod and
                // RemoveValidationMethod.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        void IValidatable.Validate()
        {
            Validate();
        }

        
        /// <summary>
        /// Empty hook that subclasses can override to react after NHibernate loads the entity.
        /// </summary>
        protected virtual void OnLoad()
        {
        }
        
        protected virtual void OnSave()
        {
            // A missing Uuid is generated on save, and an empty Cuid then takes that Uuid, so both
            // are non-empty before the save listeners run. Values set earlier are kept.
            if (_uuid == Guid.Empty)
            {
                _uuid = Guid.NewGuid();
            }
        	if (_cuid == Guid.Empty)
        	{
        		_cuid = _uuid;
        	}
            if (SavedMethod != null) SavedMethod(_session, this);
        }
        
        protected virtual void OnUpdate()
        {
        }
        
        protected virtual void OnDelete()
        {
        	// Validation runs first, with Version already -1; a failure throws before any listener
        	// runs or any link is cleared.
        	Validate();
            if (DeletedMethod != null) DeletedMethod(_session, this);
            // Clearing both links through their setters removes this item from the activity's and
            // the use case's collections.
            ModelActivity = null;
            UseCase = null;
        }

        /// <summary>
        /// Runs every registered validator in order and joins their results with newlines; for
        /// example, results "A" and "B" give "A", a newline, then "B". If every result is empty or
        /// null, there is no message and nothing is thrown.
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                var validationMessage = String.Empty;
                foreach (var item in ValidationMethod.GetInvocationList().Cast<Func<ModelActivityUseCaseReference, ISession, String>>())
                {
                    // A separator is added only after text has built up, so an empty first result
                    // followed by "B" gives just "B". An empty result after text still appends a
                    // newline, and any non-empty total throws ValidationFailure.
                    validationMessage += (String.IsNullOrEmpty(validationMessage) ? String.Empty : System.Environment.NewLine) + item(this, _session);
                }
                if (!String.IsNullOrEmpty(validationMessage))
                {
                    throw new ValidationFailure(validationMessage);
                }
            }
        }

        /// <summary>
        /// Deletes through the cached session only when the entity is persisted; transient or
        /// deleted instances are left alone. A persisted instance with no recorded session throws.
        /// </summary>
        public virtual void Remove()
        {
            if (IsEntityPersistent)
            {
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }

        public static void AddValidationMethod(Func<ModelActivityUseCaseReference, ISession, String> validationMethod)
        {
            // Delegate.Combine appends to the chain, or starts it when the chain is empty;
            // registering the same delegate twice makes it run twice.
            ValidationMethod = (Func<ModelActivityUseCaseReference, ISession, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<ModelActivityUseCaseReference, ISession, String> validationMethod)
        {
            // Delegate.Remove drops the last matching registration. An unknown delegate leaves the
            // chain unchanged, and removing the only entry leaves null.
            ValidationMethod = (Func<ModelActivityUseCaseReference, ISession, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        #endregion Validation

        #region Deleted

        public static Action<ISession, ModelActivityUseCaseReference> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(Action<ISession, ModelActivityUseCaseReference> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ModelActivityUseCaseReference>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, ModelActivityUseCaseReference> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ModelActivityUseCaseReference>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        #endregion Deleted

        #region Updated

        public static Action<ISession, ModelActivityUseCaseReference, String> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        public static void AddUpdatedMethod(Action<ISession, ModelActivityUseCaseReference, String> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ModelActivityUseCaseReference, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, ModelActivityUseCaseReference, String> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ModelActivityUseCaseReference, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion Updated

        #region Saved

        public static Action<ISession, ModelActivityUseCaseReference> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<ISession, ModelActivityUseCaseReference> savedMethod)
        {
            SavedMethod = (Action<ISession, ModelActivityUseCaseReference>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, ModelActivityUseCaseReference> savedMethod)
        {
            SavedMethod = (Action<ISession, ModelActivityUseCaseReference>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion Saved

        public virtual void InvokeUpdatedMethods(String propertyName)
        {
            // Calls the update listeners with the cached session and the given property name; does
            // nothing when none are registered.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }
        #endregion Functions
    }
}
