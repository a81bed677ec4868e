/*
 * Holds one authorization record as an NHibernate entity: it links two DatabaseUser references and
 * carries two permission flags, CanAccessEmployeePresence and CanEditEmployeeCalendar. NHibernate
 * drives it through the ILifecycle callbacks, which store the current session in _session and then
 * run the protected OnLoad, OnSave, OnUpdate and OnDelete hooks. Static delegate chains are shared
 * by every instance and let other code plug in validation, saved, deleted and updated handlers.
 * OnDelete runs Validate before it detaches both user references. The two reference setters keep
 * the matching collections on each DatabaseUser in step by calling that user's internal add and
 * remove methods.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Proxy;

    [SemanticEntityName("EmployeeDataAuthorization")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public class EmployeeDataAuthorization :  
        ILifecycle, IValidatable // generate-entity-statement-auto-implementation-specification
        // end-generate-entity-statement-auto-implementation-specification
    {
        

        /// <summary>
        /// Database identifier. It is only read in this class, and Equals and GetHashCode depend on
        /// it once the entity is no longer transient.
        /// </summary>
        private long _id;
        /// <summary>
        /// Only ILifecycle.OnDelete writes this field here. Its sign drives IsEntityTransient,
        /// IsEntityPersistent and IsEntityDeleted.
        /// </summary>
        private long _version;
        /// <summary>
        /// Only Touch raises this counter, by one per call, and it moves independently of _version.
        /// </summary>
        private int _semanticVersion;
        private Guid _uuid;
        private bool _stub;
        private Guid _ouid;
        private bool _canAccessEmployeePresence;
        /// <summary>
        /// OnSave fills this from _uuid when it is still empty, so a new record gets Cuid equal to
        /// Uuid unless a value was set before saving.
        /// </summary>
        private Guid _cuid;

        private DatabaseUser _authorizedForDatabaseUser;
        private DatabaseUser _authorizedDatabaseUser;


        /// <summary>
        /// Every ILifecycle callback rebinds this field. Handlers receive it and Remove deletes
        /// through it, and it stays null on an instance NHibernate has not yet loaded or saved.
        /// </summary>
        protected ISession _session = null;

        /// <summary>
        /// These chains are static, so a handler registered once applies to every instance. Each
        /// chain is a multicast delegate that is null while nothing is registered.
        /// </summary>
        private static Func<EmployeeDataAuthorization, ISession, string> _validationMethod;
        private static Action<ISession, EmployeeDataAuthorization> _deletedMethod;
        private static Action<ISession, EmployeeDataAuthorization> _savedMethod;
        private static Action<ISession, EmployeeDataAuthorization, string> _updatedMethod;

        private bool _canEditEmployeeCalendar;


        public EmployeeDataAuthorization()
        {
        }

        public virtual long Id
        {
            get { return _id; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Changes only the semantic counter and leaves _version and the persistence state
        /// untouched.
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

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Uuid
        {
            get { return _uuid; }
            set
            {
                // Assigning the same value returns early. Uuid changes never raise the updated
                // handlers, unlike the two flag setters.
                if (_uuid == value) { return; }
                _uuid = value;
            }
        }

		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual bool CanAccessEmployeePresence
        {
            get { return _canAccessEmployeePresence; }
            // The updated handlers run on every assignment, even when the value is unchanged, and
            // receive "CanAccessEmployeePresence" as the property name.
            set { _canAccessEmployeePresence = value; InvokeUpdatedMethods("CanAccessEmployeePresence"); }
        }

        

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set
            {
                if (_ouid == value) { return; }
                _ouid = value;
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Cuid
        {
            get { return _cuid; }
            set
            {
                if (_cuid == value) { return; }
                _cuid = value;
            }
        }


        

        // generate-single-reference-property-auto-implementation-specification
        // RIA-ID -47eef704-633b-4c0c-a234-2c4f781ca765

        public virtual DatabaseUser AuthorizedForDatabaseUser
        {
            get
            {
                // When NHibernate left a lazy proxy in the field, the getter loads it if needed
                // and returns the underlying DatabaseUser, so callers get the real object rather
                // than the proxy.
                var proxy = _authorizedForDatabaseUser as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    
                    return (DatabaseUser)initializer.GetImplementation();
                }

                return _authorizedForDatabaseUser;
            }
            set
            {
                // On a real change, this record is first dropped from the old user's
                // EmployeeDataAuthorizations collection and then added to the new user's. Setting
                // null therefore only removes it, and assigning the same user changes nothing.
                if (_authorizedForDatabaseUser != value) 
                {
                    if (_authorizedForDatabaseUser != null) 
                    {
                        _authorizedForDatabaseUser.InternalRemoveItemFromEmployeeDataAuthorizations(this);
                    }
                    _authorizedForDatabaseUser = value;
                    if (_authorizedForDatabaseUser != null)                    
                    {
                        _authorizedForDatabaseUser.InternalAddItemToEmployeeDataAuthorizations(this);
                    }
                }
            }
        }
        // end-generate-single-reference-property-auto-implementation-specification

        // generate-single-reference-property-auto-implementation-specification
        // RIA-ID -7df7309b-a955-4d63-8045-2fd72c780a30

        public virtual DatabaseUser AuthorizedDatabaseUser
        {
            get
            {
                var proxy = _authorizedDatabaseUser as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    
                    return (DatabaseUser)initializer.GetImplementation();
                }

                return _authorizedDatabaseUser;
            }
            set
            {
                // Uses the same pattern as AuthorizedForDatabaseUser but keeps the user's
                // GrantedEmployeeDataAuthorizations collection in step, so each reference
                // maintains a different collection on DatabaseUser.
                if (_authorizedDatabaseUser != value) 
                {
                    if (_authorizedDatabaseUser != null) 
                    {
                        _authorizedDatabaseUser.InternalRemoveItemFromGrantedEmployeeDataAuthorizations(this);
                    }
                    _authorizedDatabaseUser = value;
                    if (_authorizedDatabaseUser != null)                    
                    {
                        _authorizedDatabaseUser.InternalAddItemToGrantedEmployeeDataAuthorizations(this);
                    }
                }
            }
        }
        // end-generate-single-reference-property-auto-implementation-specification
        // generate-entity-statement-auto-implementation-specification
        public override bool Equals(object obj) 
        {
            var item = obj as EmployeeDataAuthorization;
            if (ReferenceEquals(item, null))
            {
                return false;
            }

            // Unsaved instances all have Id 0, so two of them are equal only if they are the same
            // object. Otherwise the Ids decide: a new record compared with a loaded one of Id 5
            // compares 0 with 5 and is unequal.
            if (IsEntityTransient && item.IsEntityTransient)
            {
                return ReferenceEquals(this, item);
            }

            return Id == item.Id;
        }

        public static bool operator ==(EmployeeDataAuthorization item1, EmployeeDataAuthorization item2)
        {
            // Two nulls are equal, and a null and a non-null are not; otherwise Equals decides.
            return ReferenceEquals(item1, null) ? ReferenceEquals(item2, null) : item1.Equals(item2);
        }

		public static bool operator !=(EmployeeDataAuthorization item1, EmployeeDataAuthorization item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode() 
		{
			// The hash comes from the class name plus Id, for example the text ending in "|42" for
			// Id 42, which agrees with Equals for saved records. Every unsaved instance gets the
			// hash for Id 0.
			return new StringBuilder().Append("Ixtevo.Objectif.Components.EntityComponent.Entities.EmployeeDataAuthorization|").Append(Id.ToString()).ToString().GetHashCode();
		}

		/// <summary>
		/// Version 0 means never saved, a positive value means persisted, and -1 is the marker
		/// ILifecycle.OnDelete writes.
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

		void ILifecycle.OnLoad(ISession s, object id) 
		{
			// Rebinding here means later handler calls and Remove act on the session NHibernate is
			// currently using for this entity.
			if (s != _session) 
			{
				_session = s;
			}
			OnLoad();
		}

		/// <summary>
		/// The result is always NoVeto, so OnSave or a saved handler can stop the save only by
		/// throwing.
		/// </summary>
		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if (s != _session) 
			{
				_session = s;
			}
			OnSave();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			if (s != _session) 
			{
				_session = s;
			}
			OnUpdate();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			if (s != _session) 
			{
				_session = s;
			}
			// The version is set to -1 before OnDelete so IsEntityDeleted is already true while
			// the hooks run. If validation or a handler throws, the earlier version is restored
			// and the exception rethrown, so the entity keeps its previous transient or persistent
			// state.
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

        public static Func<EmployeeDataAuthorization, ISession, string> ValidationMethod
        {
        	get { return _validationMethod; }
            // Only the Add and Remove methods below assign this, and the exchange stores each new
            // chain in one atomic write.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

		public static void AddValidationMethod(Func<EmployeeDataAuthorization, ISession, string> validationMethod)
		{
			// Delegate.Combine appends to the chain and ignores a null argument. Registering the
			// same handler twice makes it run twice.
			ValidationMethod = (Func<EmployeeDataAuthorization, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<EmployeeDataAuthorization, ISession, string> validationMethod)
		{
			// Delegate.Remove drops the last occurrence of the handler, and removing the only one
			// turns the chain back into null.
			ValidationMethod = (Func<EmployeeDataAuthorization, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static Action<ISession, EmployeeDataAuthorization> DeletedMethod
		{
        	get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<ISession, EmployeeDataAuthorization> deletedMethod)
		{
			DeletedMethod = (Action<ISession, EmployeeDataAuthorization>) Delegate.Combine (DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<ISession, EmployeeDataAuthorization> deletedMethod)
		{
			DeletedMethod = (Action<ISession, EmployeeDataAuthorization>) Delegate.Remove (DeletedMethod, deletedMethod);
		}

		public static Action<ISession, EmployeeDataAuthorization> SavedMethod
		{
        	get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<ISession, EmployeeDataAuthorization> savedMethod)
		{
			SavedMethod = (Action<ISession, EmployeeDataAuthorization>) Delegate.Combine (SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<ISession, EmployeeDataAuthorization> savedMethod)
		{
			SavedMethod = (Action<ISession, EmployeeDataAuthorization>) Delegate.Remove (SavedMethod, savedMethod);
		}

		public static Action<ISession, EmployeeDataAuthorization, string> UpdatedMethod
		{ 
		      get{return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static void AddUpdatedMethod(Action<ISession, EmployeeDataAuthorization, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, EmployeeDataAuthorization, string>) Delegate.Combine (UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<ISession, EmployeeDataAuthorization, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, EmployeeDataAuthorization, string>) Delegate.Remove (UpdatedMethod, updatedMethod);
		}

		public virtual void InvokeUpdatedMethods(string propertyName)
		{
            // Each handler in the chain receives the current session, which is null before
            // NHibernate has touched the entity, together with the assigned property's name.
            if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
		}

		void IValidatable.Validate()
		{
			// The NHibernate IValidatable entry point forwards to the public Validate, so both
			// paths run the same handlers.
			Validate();
		}

		protected virtual void OnLoad() 
		{		
        }

		protected virtual void OnSave() 
		{
			// A new record gets a fresh Uuid at its first save, and Cuid defaults to that Uuid;
			// values set beforehand are kept. The saved handlers run after both are filled, so
			// they see the final identifiers.
			if (_uuid.Equals(Guid.Empty)) _uuid = Guid.NewGuid();
            if (_cuid.Equals(Guid.Empty)) _cuid = _uuid;
	        if (SavedMethod != null) SavedMethod(_session, this);
		}

		protected virtual void OnUpdate() 
		{
		}

		protected virtual void OnDelete() 
		{
			// Validation runs first, so a failing validator aborts the delete before any deleted
			// handler runs or any reference is cleared. Handlers still see both users attached.
			// The two setters then remove this record from each user's collection.
			Validate();

			if (DeletedMethod != null) DeletedMethod(_session, this);
            AuthorizedDatabaseUser = null;
            AuthorizedForDatabaseUser = null;
		}

		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				var validationErrors = string.Empty;
                // Each handler is invoked on its own so all messages are kept. Non-empty results
                // are joined with Environment.NewLine: "A" then "B" becomes "A", a newline, then
                // "B". Any non-empty total raises ValidationFailure.
                foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<EmployeeDataAuthorization, ISession, string>>())
                {
			        validationErrors += (string.IsNullOrEmpty(validationErrors) ? "" : Environment.NewLine) + validationMethod(this, _session);
                }

				if (!string.IsNullOrEmpty(validationErrors)) 
				{
					throw new ValidationFailure(validationErrors);
				}
			}
		}

        public virtual void Remove()
        {
            // Only persistent records go to the session, so Remove on a transient or already
            // deleted record does nothing. The session's Delete leads NHibernate to call
            // ILifecycle.OnDelete above.
            if (IsEntityPersistent)
            {
                if (_session == null) { throw new Exception("_session is null."); }
                _session.Delete(this);
            }
        }

        // generate-simple-property-declaration
		// RIA-ID -140ed11c-2d37-4b92-9042-4a91ead77ec2
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual bool CanEditEmployeeCalendar
        {
            get { return _canEditEmployeeCalendar; }
            // Like the other flag, every assignment raises the updated handlers with
            // "CanEditEmployeeCalendar", whether or not the value changed.
            set { _canEditEmployeeCalendar = value; InvokeUpdatedMethods("CanEditEmployeeCalendar"); }
        }
        // end-generate-simple-property-declaration
    }
}
