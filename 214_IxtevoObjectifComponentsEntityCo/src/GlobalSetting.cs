/*
 * Holds a named setting value that belongs to a GlobalSettingGroup and is persisted by NHibernate
 * through the classic lifecycle and validation callbacks. The callbacks store the session, assign
 * identifiers on save, and on delete mark the version negative, validate, notify handlers and
 * detach from the group. Validation, save, delete and update handlers are static delegates shared
 * by all GlobalSetting instances. The group reference is kept consistent with the group's own
 * collection through its Internal* methods.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("GlobalSetting")]
    public class GlobalSetting : NHibernate.Classic.IValidatable, NHibernate.Classic.ILifecycle
    {
        // Fields
		private long _id;
        /// <summary>
        /// The state checks read only the sign: zero means unsaved, positive means stored, negative
        /// means deleted.
        /// </summary>
        private long _version;
		/// <summary>
		/// Touch increments this counter. No other code here changes it.
		/// </summary>
		private int _semanticVersion;
		
		/// <summary>
        /// Flag indicating whether this entity is a stub.
        /// </summary>
        private bool _stub;
		private System.Guid _cuid;
		/// <summary>
		/// Generated on first save if still empty, and then copied into _cuid when that is also
		/// empty.
		/// </summary>
		private System.Guid _uuid;
		private string _name;
		private System.Guid _ouid;
		private string _value;
		private GlobalSettingGroup _globalSettingGroup;
		/// <summary>
		/// Written by each lifecycle callback. Remove throws when it is still null.
		/// </summary>
		protected NHibernate.ISession _session;
        /// <summary>
        /// A null field means the validation step does nothing. Handlers added later apply to all
        /// instances.
        /// </summary>
        private static System.Func<GlobalSetting, NHibernate.ISession, string> _validationMethod = null;
        private static System.Action<NHibernate.ISession, GlobalSetting> _deletedMethod = null;
        private static System.Action<NHibernate.ISession, GlobalSetting, string> _updatedMethod = null;
        private static System.Action<NHibernate.ISession, GlobalSetting> _savedMethod = null;

        // Constructors
        public GlobalSetting() { }

        // Properties
		/// <summary>
        /// Get the id of the entity.
        /// </summary>
        public virtual long Id
        {
            get { return _id; }
        }
		/// <summary>
        /// Get the version of the entity.
        /// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get { return _version; }
        }
		public virtual void Touch()
        {
            ++_semanticVersion;
        }
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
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
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get { return this._stub; }
            set { this._stub = value; }
        }
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Uuid
        {
          get { return _uuid; }
          set
          {
            _uuid = value;
          }
        }
		public virtual string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
		public virtual string Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}
		public virtual System.Guid Ouid
		{
			get
			{
				return _ouid;
			}
			set
			{
				_ouid = value;
			}
		}
		public virtual GlobalSettingGroup GlobalSettingGroup
		{
			get
			{
                // A lazily loaded group proxy is initialized on first read, and the underlying
                // object is returned instead of the proxy.
                if (_globalSettingGroup is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.ILazyInitializer proxy = ((NHibernate.Proxy.INHibernateProxy)_globalSettingGroup).HibernateLazyInitializer;
                    if (proxy.IsUninitialized)
                        proxy.Initialize();
                    return (GlobalSettingGroup)proxy.GetImplementation();
                }
				return _globalSettingGroup;
			}
			set
			{
				// An old group drops this setting, then a new one adds it. Assigning the same
				// group again does nothing.
				if (_globalSettingGroup != value)
				{
					if (_globalSettingGroup != null)
						_globalSettingGroup.InternalRemoveItemFromGlobalSettings(this);

					_globalSettingGroup = value;

					if (_globalSettingGroup != null)
						_globalSettingGroup.InternalAddItemToGlobalSettings(this);
				}
			}
		}
		public override bool Equals(object obj)
		{
			var x = obj as GlobalSetting;
			if( x == null ) return false;
			// Unsaved settings are compared by reference, because they all still carry the default
			// Id. Once either side is saved, equality depends only on Id.
			if (IsEntityTransient && x.IsEntityTransient)
				return object.ReferenceEquals(this, x);
			return Id == x.Id;
		}

		public static bool operator ==( GlobalSetting item1, GlobalSetting item2 )
		{
			// Both sides null counts as equal. A null left side with a non-null right side is not
			// equal.
			if( (object)item1 == null )
				return (object)item2 == null;

			return item1.Equals( item2 );
		}
		public static bool operator !=( GlobalSetting item1, GlobalSetting item2 )
		{
			return !( item1 == item2 );
		}

		public override int GetHashCode()
        {
			// Built from a fixed prefix plus Id, so two settings with the same Id hash alike,
			// matching how Equals compares saved entities.
			return ("Ixtevo.Objectif.Components.ISIComponent.IsKernel20.GlobalSetting|" + Id).GetHashCode();
        }
      
        public virtual bool IsEntityTransient
        {
            get { return Version == 0; }
        }

        public virtual bool IsEntityPersistent
        {
            get { return Version > 0; }
        }

        public virtual bool IsEntityDeleted
        {
            get { return Version < 0; }
        }
        void NHibernate.Classic.ILifecycle.OnLoad( NHibernate.ISession s, object id )
        {
            // The hooks and handlers that follow read _session, so it is assigned first.
            if( _session != s ) _session = s;
            OnLoad();
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave( NHibernate.ISession s )
        {
            if( _session != s ) _session = s;
            OnSave();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate( NHibernate.ISession s )
        {
            if( _session != s ) _session = s;
            OnUpdate();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete( NHibernate.ISession s )
        {
            if( _session != s ) _session = s;
            long previousVersion = _version;
            // Marking the version -1 during OnDelete lets code reached from it see IsEntityDeleted
            // as true.
            _version = -1;
            try
            {
                OnDelete();
            }
            catch
            {
                // A failure inside OnDelete puts the earlier version back and rethrows, leaving
                // the state as it was before the delete.
                _version = previousVersion;
                throw;
            }
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        public static Func<GlobalSetting, NHibernate.ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set
            {
                // Only the write is atomic. Each Add/Remove reads the current delegate first.
                System.Threading.Interlocked.Exchange<Func<GlobalSetting, NHibernate.ISession, string>>(ref _validationMethod, value);
            }
        }

        void NHibernate.Classic.IValidatable.Validate()
        {
            this.Validate();
        }

        protected virtual void OnLoad()
        {
        }

        protected virtual void OnSave()
        {
            // Identifiers are only filled when empty, so values set before saving are kept.
            if ( _uuid == Guid.Empty )
                _uuid = Guid.NewGuid();
			
			if ( _cuid == Guid.Empty )
				_cuid = _uuid;

            if (SavedMethod != null)
                SavedMethod(_session, this);
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDelete()
        {
            // A validation failure here stops the delete before any deleted handler runs.
            this.Validate();
            if (DeletedMethod != null)
                DeletedMethod(_session, this);
			// Clearing the group goes through its setter, so the group removes this setting from
			// its collection.
			this.GlobalSettingGroup = null;
        }

        public virtual void Validate()
        {
            if (ValidationMethod == null)
                return;

            string validationResult = string.Empty;
            // Calling each handler separately lets all their messages be gathered.
            foreach (Func<GlobalSetting, NHibernate.ISession, string> list in from Func<GlobalSetting, NHibernate.ISession, string> list in ValidationMethod.GetInvocationList()
                                   select list)
            {
                string message = list(this, this._session);
                if (!string.IsNullOrEmpty(message))
                    validationResult = validationResult + (string.IsNullOrEmpty(validationResult) ? "" : Environment.NewLine) + message;
            }
            if (!string.IsNullOrEmpty(validationResult))
                throw new NHibernate.Classic.ValidationFailure(validationResult);
        }

        // Public Methods
        public virtual void Remove()
        {
            // Only a stored setting can be deleted. For an unsaved one the call does nothing.
            if (IsEntityPersistent)
            {
                if (_session == null)
                    throw new System.Exception("_session is null.");

                _session.Delete(this);
            }
        }

        public virtual long ID
		{
			get
			{
				return this.Id;
			}
		}



        public static void AddValidationMethod(Func<GlobalSetting, NHibernate.ISession, string> validationMethod)
        {
			// When no handler is registered yet, the combined result is just the new handler.
			ValidationMethod = (Func<GlobalSetting, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<GlobalSetting, NHibernate.ISession, string> validationMethod)
        {
			// Removing the last remaining handler sets the delegate back to null, which turns
			// validation off.
			ValidationMethod = (Func<GlobalSetting, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

		public static Action<NHibernate.ISession, GlobalSetting> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<NHibernate.ISession, GlobalSetting>>(ref _deletedMethod, value);
            }
		}

		public static void AddDeletedMethod(Action<NHibernate.ISession, GlobalSetting> deletedMethod)
		{
			// Each registration is called once per delete, in the order of registration.
			DeletedMethod = (Action<NHibernate.ISession, GlobalSetting>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<NHibernate.ISession, GlobalSetting> deletedMethod)
        {
			DeletedMethod = (Action<NHibernate.ISession, GlobalSetting>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

		public static Action<NHibernate.ISession, GlobalSetting, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<NHibernate.ISession, GlobalSetting, string>>(ref _updatedMethod, value);
            }
		}

		public static void AddUpdatedMethod(Action<NHibernate.ISession, GlobalSetting, string> updatedMethod)
		{
			// These handlers run only when InvokeUpdatedMethods is called.
			UpdatedMethod = (Action<NHibernate.ISession, GlobalSetting, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, GlobalSetting, string> updatedMethod)
        {
			UpdatedMethod = (Action<NHibernate.ISession, GlobalSetting, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

		public static Action<NHibernate.ISession, GlobalSetting> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<NHibernate.ISession, GlobalSetting>>(ref _savedMethod, value);
            }
		}

		public static void AddSavedMethod(Action<NHibernate.ISession, GlobalSetting> savedMethod)
		{
			// Saved handlers run inside OnSave, after Uuid and Cuid have been filled in.
			SavedMethod = (Action<NHibernate.ISession, GlobalSetting>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<NHibernate.ISession, GlobalSetting> savedMethod)
        {
			SavedMethod = (Action<NHibernate.ISession, GlobalSetting>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Passes the session stored by the last lifecycle callback, which may be null for a
        /// setting never handled by NHibernate.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod(_session, this, propertyName);
        }
    }
}
