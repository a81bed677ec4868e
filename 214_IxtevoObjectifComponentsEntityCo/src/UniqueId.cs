/*
 * Defines a base NHibernate entity that carries identifiers, a version whose sign records its
 * persistence state, optional links to an Organization, a Project and a stereotype, and classic
 * lifecycle and validation hooks. NHibernate calls the explicit ILifecycle members, which store
 * the session in _session and forward to the protected virtual OnLoad, OnSave, OnUpdate and
 * OnDelete for subclasses to extend. Static delegate lists let other code attach save, delete,
 * update and validation handlers that all instances share. Equality is by database Id once
 * persisted and by reference while both sides are transient. The parent setters call the parents'
 * add and remove methods so both sides stay linked.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities {

    [Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute(@"UniqueId")]
    public class UniqueId : NHibernate.Classic.IValidatable, NHibernate.Classic.ILifecycle
    {
        /// <summary>
        /// Id
        /// </summary>
        public virtual System.Int64 Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Version
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        public virtual System.Int64 Version
        {
            // Version has no public setter, and this class writes it only in the delete callback.
            // Its sign drives IsEntityTransient, IsEntityPersistent and IsEntityDeleted.
            get { return _version; }
        }

        /// <summary>
        /// Increment the SemanticVersion by one
        /// </summary>
        public virtual void Touch()
        {
            // SemanticVersion is a counter separate from Version, and it only moves when Touch is
            // called.
            _semanticVersion++;
        }

        /// <summary>
        /// SemanticVersion
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        protected internal virtual int SemanticVersion => _semanticVersion;

        /// <summary>
        /// Stub
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }

        /// <summary>
        /// Uuid
        /// </summary>
        public virtual System.Guid Uuid
        {
            get { return _uuid; }
            set { _uuid = value; }
        }
    
        /// <summary>
        /// Cuid
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Cuid
        {
            get { return _cuid; }
            set 
            {
                if (_cuid == value)
                    return;
                _cuid = value;
            }
        }
    
        /// <summary>
        /// Ouid
        /// </summary>
        public virtual System.Guid Ouid
        {
            get { return _ouid; }
            set { _ouid = value; }
        }
    
        /// <summary>
        /// IdentityValue
        /// </summary>
        public virtual System.Int64 IdentityValue
        {
            get { return _identityValue; }
            set { _identityValue = value; }
        }

        /// <summary>
        /// Determine if this instance equals another object instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Any object that is not a UniqueId or derived from one is unequal, and so is null.
            var item = obj as UniqueId;
            if (item == null)
                return false;
            // Two unsaved entities both have Version 0 and no database Id yet, so only the same
            // instance counts as equal. Once either side is saved or deleted, the comparison falls
            // back to Id; for example, two separately loaded objects with Id 42 are equal.
            if (IsEntityTransient && item.IsEntityTransient)
                return ReferenceEquals(this, item);
            else
                return Id == item.Id;
        }

        /// <summary>
        /// Check for items equality
        /// </summary>
        public static bool operator ==(UniqueId item1, UniqueId item2)
        {
            // This is null-safe: null == null is true, null against an instance is false, and
            // otherwise Equals decides.
            return !ReferenceEquals(item1, null) ? item1.Equals(item2) : ReferenceEquals(item2, null);
        }

        /// <summary>
        /// Check for items inequality
        /// </summary>
        public static bool operator !=(UniqueId item1, UniqueId item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Obtain the hash code of the item
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses only the type name and Id, for example
            // "Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId|42", so instances that
            // are equal by Id also hash alike.
            string hashString = "Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId" + '|' + Id.ToString();
            return hashString.GetHashCode();
        }

        /// <summary>
        /// Whether the entity in question is still transient.
        /// Entities are transient until they are persisted for the first time.
        /// </summary>
        public virtual bool IsEntityTransient
        {
            get
            {
                long value = Version;
                // Version 0 means never persisted. The three state properties split the long range
                // by sign, so exactly one of them is true at any time.
                return value == 0;
            }
        }

        /// <summary>
        /// Whether the entity in question has already been persisted.
        /// </summary>
        public virtual bool IsEntityPersistent
        {
            get
            {
                long value = Version;
                return value > 0;
            }
        }

        /// <summary>
        /// Whether the entity in question has already been deleted.
        /// </summary>
        public virtual bool IsEntityDeleted
        {
            get
            {
                long value = Version;
                return value < 0;
            }
        }

        /// <summary>
        /// Each callback records the session passed in, so later Remove, handler and validation
        /// calls use the session that last reached this instance.
        /// </summary>
        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            if (_session != s)
                _session = s;
            OnLoad();
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            if (_session != s)
                _session = s;
            OnSave();
            // The hook never vetoes, so a failure has to be thrown from OnSave or from a handler
            // instead.
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            if (_session != s)
                _session = s;
            OnUpdate();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
        {
            if (_session != s)
                _session = s;
            // Version is set to -1 before the hook so that IsEntityDeleted is already true inside
            // OnDelete and its handlers.
            long previousVersion = _version;
            _version = -1;

            try
            {
                OnDelete();
            }
            catch
            {
                // If validation or a handler throws, the earlier version is restored so the entity
                // is not left marked as deleted. The exception is then passed on unchanged.
                _version = previousVersion;
                throw;
            }
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
        
        /// <summary>
        /// ValidationMethod
        /// </summary>
        public static System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId, NHibernate.ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        
        public static void AddValidationMethod(System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId, NHibernate.ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }
        
        public static void RemoveValidationMethod(System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId, NHibernate.ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// StereoType
        /// </summary>
        public virtual IStereoType StereoType
        {
            get
            {
                // A lazy proxy is initialised on first read, which may need its session. The real
                // implementation is returned so that type checks on the result see the concrete
                // class.
                NHibernate.Proxy.INHibernateProxy proxy = _stereoType as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();
                    return (IStereoType)initializer.GetImplementation();
                }
                return _stereoType;
            }
            set
            {
                if (_stereoType != value)
                    _stereoType = value;
            }
        }

        /// <summary>
        /// NHibernate's validation entry point forwards to the public virtual Validate so that
        /// subclass overrides run too.
        /// </summary>
        void NHibernate.Classic.IValidatable.Validate()
        {
            Validate();
        }

        /// <summary>
        /// Called when the entity has been loaded
        /// </summary>
        protected virtual void OnLoad()
        {
        }
        
        /// <summary>
        /// ParentAsOrganization
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Organization ParentAsOrganization
        {
            get
            {
                // This uses the same proxy unwrapping as StereoType: an uninitialised parent is
                // loaded here before its implementation is returned.
                NHibernate.Proxy.INHibernateProxy proxy = _parentAsOrganization as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();
                    return (Ixtevo.Objectif.Components.EntityComponent.Entities.Organization)initializer.GetImplementation();
                }
                return _parentAsOrganization;
            }
            set
            {
				// Linking is two-sided. The entity is taken out of the old organization's list
				// before the field changes and added to the new one afterwards, and the inequality
				// check stops the same parent from being added twice.
				if(_parentAsOrganization != value)
				{
					if(_parentAsOrganization != null)
					{
						_parentAsOrganization.InternalRemoveItemFromUniqueIds(this);
					}
					_parentAsOrganization = value;
					if(_parentAsOrganization != null)
						_parentAsOrganization.InternalAddItemToUniqueIds(this);
				}
            }
        }

        /// <summary>
        /// Called before the entity is saved
        /// </summary>
        protected virtual void OnSave()
        {
            // Identifiers are filled in before the save handlers run. An empty Uuid gets a fresh
            // Guid and an empty Cuid copies the Uuid, so a new entity ends with Cuid equal to Uuid
            // unless one of them was set earlier.
            if (_uuid == System.Guid.Empty)
            {
                _uuid = System.Guid.NewGuid();
            }
            if (_cuid == System.Guid.Empty)
            {
                _cuid = _uuid;
            }
            if (SavedMethod != null)
                SavedMethod(_session, this);
        }

        /// <summary>
        /// Called before the entity is updated
        /// </summary>
        protected virtual void OnUpdate()
        {
        }

        /// <summary>
        /// Called before the entity is deleted
        /// </summary>
        protected virtual void OnDelete()
        {
            // Validation runs first, so a failing validator aborts the delete before any handler
            // runs or any link is cleared. The ILifecycle caller then restores Version.
            Validate();

            if (DeletedMethod != null)
                DeletedMethod(_session, this);
	        
	        // The parents and the stereotype are cleared after the handlers, so handlers still see
	        // them. The parent setters also remove this entity from each parent's list.
	        this.ParentAsOrganization = null;
			this.ParentAsProject = null;

	        this.StereoType = null;
        }

        /// <summary>
        /// Validate the entity
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string validationMsg = string.Empty;
                foreach (System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId, NHibernate.ISession, string> validationMethod in ValidationMethod.GetInvocationList())
                {
                    // Each validator runs on its own and non-empty results are joined with
                    // NewLine. When all of them return null or empty, nothing is thrown.
                    validationMsg += (string.IsNullOrEmpty(validationMsg) ? "" : System.Environment.NewLine) + validationMethod(this, _session);
                }
                if (!string.IsNullOrEmpty(validationMsg))
                    throw new NHibernate.Classic.ValidationFailure(validationMsg);
            }
        }

        /// <summary>
        /// Removes the item from the database
        /// </summary>
        public virtual void Remove()
        {
            // Only persisted entities are deleted. For a transient or already deleted entity
            // (Version 0 or below) this does nothing.
            if (IsEntityPersistent)
            {
                // A persisted instance that no lifecycle callback has reached has no session and
                // cannot delete itself.
                if (_session == null)
                    throw new System.Exception("_session is null.");
                _session.Delete(this);
            }
        }
        
        /// <summary>
        /// DeletedMethod
        /// </summary>
        public static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId> DeletedMethod
        {
            get { return _deletedMethod; }
            // The handler lists are static, so registration affects every UniqueId, and
            // Interlocked.Exchange swaps the reference atomically.
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }
        
        public static void AddDeletedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId> deletedMethod)
        {
            // Combine appends the handler and treats a null current list as empty.
            DeletedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }
        
        public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId> deletedMethod)
        {
            // Remove drops the last matching occurrence, and removing the last handler leaves
            // null.
            DeletedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }
        
        /// <summary>
        /// UpdatedMethod
        /// </summary>
        public static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }
        
        public static void AddUpdatedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        
        public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        
        /// <summary>
        /// SavedMethod
        /// </summary>
        public static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }
        
        public static void AddSavedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId> savedMethod)
        {
            SavedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId>)System.Delegate.Combine(SavedMethod, savedMethod);
        }
        
        /// <summary>
        /// ParentAsProject
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Project ParentAsProject
        {
            get
            {
                NHibernate.Proxy.INHibernateProxy proxy = _parentAsProject as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();
                    return (Ixtevo.Objectif.Components.EntityComponent.Entities.Project)initializer.GetImplementation();
                }
                return _parentAsProject;
            }
            set
            {
				// Like ParentAsOrganization, this leaves the old project's list before the field
				// changes and joins the new project's list afterwards.
				if(_parentAsProject != value)
				{
					if(_parentAsProject != null)
					{
						_parentAsProject.InternalRemoveItemFromUniqueIds(this);
					}
					_parentAsProject = value;
					if(_parentAsProject != null)
						_parentAsProject.InternalAddItemToUniqueIds(this);
				}
            }
        }
        
        public static void RemoveSavedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId> savedMethod)
        {
            SavedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId>)System.Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Calls UpdatedMethod
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // There is no base chain here; overrides can call this method to reach UniqueId's own
            // update handlers after their own.
            if (UpdatedMethod != null)
                UpdatedMethod(_session, this, propertyName);
        }

		public UniqueId() { }
		private long _id;
		private long _version;
		private int _semanticVersion;
		private System.Guid _cuid;
		private bool _stub;
		private System.Guid _uuid;
		private System.Guid _ouid;
		private long _identityValue;
		/// <summary>
		/// This is null until NHibernate calls one of the lifecycle callbacks, and subclasses read
		/// it to pass to their handlers.
		/// </summary>
		protected NHibernate.ISession _session = null;
		/// <summary>
		/// These static handler lists hold null when nothing is registered.
		/// </summary>
		private static System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId, NHibernate.ISession, string> _validationMethod;
		private Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType _stereoType;
		private Ixtevo.Objectif.Components.EntityComponent.Entities.Organization _parentAsOrganization;
		private static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId> _deletedMethod;
		private static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId, string> _updatedMethod;
		private static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId> _savedMethod;
		private Ixtevo.Objectif.Components.EntityComponent.Entities.Project _parentAsProject;
	}
}
