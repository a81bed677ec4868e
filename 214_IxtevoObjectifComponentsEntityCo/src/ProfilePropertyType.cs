/*
 * Persistent entity tying a Profile to an IPropertyType, driven by NHibernate's classic ILifecycle
 * callbacks. Only the Profile link is two-way: setting it moves this item between profiles'
 * ProfilePropertyTypes collections, while PropertyType is a plain reference. The lifecycle
 * callbacks cache the session, OnSave assigns missing identifiers and fires the save listeners,
 * and OnDelete marks the version negative, validates, notifies and clears both links. Listener
 * chains are static, so a registration applies to every instance.
 */
using System;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("ProfilePropertyType")]
    public   class ProfilePropertyType : IValidatable, ILifecycle
    {

        #region Fields
        private long _id;
        /// <summary>
        /// Sign encodes state for the IsEntity* flags: 0 (the default) is transient, positive is
        /// persisted, and OnDelete sets -1.
        /// </summary>
        private long _version;
        private int _semanticVersion;
        private Guid _uuid;
        private Boolean _stub;
        private Guid _cuid;
        private Guid _ouid;
        private IPropertyType _propertyType;
        private Profile _profile;
        /// <summary>
        /// Static listener chains shared by every ProfilePropertyType; null means none registered.
        /// </summary>
        private static Func<ProfilePropertyType, ISession, String> _validationMethod;
        private static Action<ISession, ProfilePropertyType> _deletedMethod;
        private static Action<ISession, ProfilePropertyType, String> _updatedMethod;
        private static Action<ISession, ProfilePropertyType> _savedMethod;
        /// <summary>
        /// Set by each lifecycle callback and passed to the listeners and to Remove; null until
        /// NHibernate calls one of them.
        /// </summary>
        protected ISession _session;

        #endregion Fields

        #region Functions

                  
        public virtual long Id { get { return _id; } }
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version { get { return _version; } }


        /// <summary>
        /// Raises only the semantic counter, for example 0 to 1; _version and the links are
        /// untouched.
        /// </summary>
        public virtual void Touch()
        {
        	_semanticVersion++;
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion { get { return _semanticVersion; } }


        public virtual Guid Uuid { get { return _uuid; } set { _uuid = value; } }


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


        public virtual IPropertyType PropertyType
        {
        	get
        	{
        		// An uninitialized NHibernate proxy is loaded here and its real implementation
        		// returned; a non-proxy value, including null, comes back unchanged.
        		var proxy = _propertyType as INHibernateProxy;
        		if (proxy == null)
        		{
        			return _propertyType;
        		}
        		
        		var handler = proxy.HibernateLazyInitializer;
        		if (handler.IsUninitialized)
        		{
        			handler.Initialize();
        		}
        		return (IPropertyType)handler.GetImplementation();
        	}
        	set
        	{
        		// Unlike Profile, this link has no back-reference, so the property type is not
        		// told about the change.
        		if (_propertyType != value)
        		{
        			_propertyType = value;
        		}
        	}
        }


        public virtual Profile Profile
        {
        	get
        	{
        		var proxy = _profile as INHibernateProxy;
        		if (proxy == null)
        		{
        			return _profile;
        		}
        		
        		var handler = proxy.HibernateLazyInitializer;
        		if (handler.IsUninitialized)
        		{
        			handler.Initialize();
        		}
        		return (Profile)handler.GetImplementation();
        	}
        	set
        	{
        		// Changes are ignored when the reference is the same. Otherwise the old profile
        		// removes this item before the new one adds it, so the item sits in at most the
        		// current profile's collection.
        		if (_profile != value)
        		{
        			
        			if (_profile != null)
        			{
        				_profile.InternalRemoveItemFromProfilePropertyTypes(this);
        			}
        			_profile = value;
        			if (_profile != null)
        			{
        				_profile.InternalAddItemToProfilePropertyTypes(this);
        			}
        		}
        	}
        }


        public override Boolean Equals(System.Object obj)
        {
        	var other = obj as ProfilePropertyType;
        	if (other == null)
        	{
        		return false;
        	}
        	// Two transient instances are equal only when they are the same object; otherwise the
        	// Ids decide, even between a transient and a persistent instance.
        	if (IsEntityTransient && other.IsEntityTransient)
        	{
        		// The cast to Object forces reference comparison and avoids recursing into
        		// operator == below.
        		return this == (Object)other;
        	}
        	return Id == other.Id;
        }

        public static Boolean operator == (ProfilePropertyType item1, ProfilePropertyType item2)
        {
        	// A null left side is equal only to a null right side; otherwise Equals runs.
        	return (Object)item1 != null ? item1.Equals(item2) : ((Object)item2 == null);
        }

        public static Boolean operator != (ProfilePropertyType item1, ProfilePropertyType item2)
        {
        	return !(item1 == item2);
        }
        public override Int32 GetHashCode()
        {
            // Uses the type name and Id, so Id 7 hashes a string ending in "|7", matching Equals
            // for instances compared by Id.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ProfilePropertyType|" + Id).GetHashCode();
        }

        public virtual bool IsEntityTransient { get { return this.Version == 0; } }
        public virtual bool IsEntityPersistent { get { return this.Version > 0; } }
        public virtual bool IsEntityDeleted { get { return this.Version < 0; } }

        /// <summary>
        /// The callbacks record the session before running the hooks, so the hooks and Remove see
        /// the session that triggered them.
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
            var previousVersion = _version;
            // Marking -1 first lets the delete hooks observe IsEntityDeleted; a thrown exception
            // restores the earlier version before propagating.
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

        public static Func<ProfilePropertyType, ISession, String> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The setter is private; only AddValidationMethod and RemoveValidationMethod
                // replace the chain.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        void IValidatable.Validate()
        {
            Validate();
        }

        
        protected virtual void OnLoad()
        {
        }
        
        protected virtual void OnSave()
        {
            // Generates a Uuid only when empty, then copies it into an empty Cuid; the save
            // listeners run after both are set.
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
        	// Validators run with Version already -1, and any failure stops the delete before
        	// listeners run or links are cleared.
        	Validate();
            if (DeletedMethod != null) DeletedMethod(_session, this);
            // Setting Profile to null removes this item from the profile's collection; clearing
            // PropertyType only drops the reference.
            Profile = null;
            PropertyType = null;
        }

        /// <summary>
        /// Calls each validator in registration order and joins their answers with newlines,
        /// skipping the separator while the text is still empty; any non-empty result throws
        /// ValidationFailure.
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                var validationMessage = String.Empty;
                foreach (var item in ValidationMethod.GetInvocationList().Cast<Func<ProfilePropertyType, ISession, String>>())
                {
                    validationMessage += (String.IsNullOrEmpty(validationMessage) ? String.Empty : System.Environment.NewLine) + item(this, _session);
                }
                if (!String.IsNullOrEmpty(validationMessage))
                {
                    throw new ValidationFailure(validationMessage);
                }
            }
        }

        /// <summary>
        /// Only a persisted instance is deleted through the recorded session; one with no session
        /// throws, and transient or deleted ones are ignored.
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

        public static void AddValidationMethod(Func<ProfilePropertyType, ISession, String> validationMethod)
        {
            // Combining with a null chain returns the new delegate alone, and adding the same
            // delegate twice calls it twice.
            ValidationMethod = (Func<ProfilePropertyType, ISession, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<ProfilePropertyType, ISession, String> validationMethod)
        {
            // Removes the last matching occurrence; removing an unregistered delegate changes
            // nothing.
            ValidationMethod = (Func<ProfilePropertyType, ISession, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        #endregion Validation

        #region Deleted

        public static Action<ISession, ProfilePropertyType> DeletedMethod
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

        public static void AddDeletedMethod(Action<ISession, ProfilePropertyType> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ProfilePropertyType>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, ProfilePropertyType> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ProfilePropertyType>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        #endregion Deleted

        #region Updated

        public static Action<ISession, ProfilePropertyType, String> UpdatedMethod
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

        public static void AddUpdatedMethod(Action<ISession, ProfilePropertyType, String> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ProfilePropertyType, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, ProfilePropertyType, String> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ProfilePropertyType, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion Updated

        #region Saved

        public static Action<ISession, ProfilePropertyType> SavedMethod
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

        public static void AddSavedMethod(Action<ISession, ProfilePropertyType> savedMethod)
        {
            SavedMethod = (Action<ISession, ProfilePropertyType>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, ProfilePropertyType> savedMethod)
        {
            SavedMethod = (Action<ISession, ProfilePropertyType>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion Saved

        public virtual void InvokeUpdatedMethods(String propertyName)
        {
            // The null-conditional call does nothing when no update listener is registered.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }
        #endregion Functions
    }
}
