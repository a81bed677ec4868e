/*
 * Persistent NHibernate entity that stores an entity type name and an XML configuration text, and
 * links to one Project, one ProjectUser and one IStereoType. NHibernate drives it through the
 * ILifecycle callbacks. Each callback first stores the calling session in _session and then runs a
 * virtual hook. The static handler delegates and Remove later use that stored session. Version
 * encodes the state: 0 before the first save, positive once stored, and -1 from the start of a
 * delete.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Threading;

	using NHibernate;
	using NHibernate.Classic;
	using NHibernate.Proxy;

	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.AccessScope;
	using Ixtevo.RiaFramework.RiaAccessScopes;

	using Ixtevo.RiaFramework.RiaEntityAttributes;



    [SemanticEntityNameAttribute("EntityDuplicationSettings")]
	public class EntityDuplicationSettings : ILifecycle, IValidatable
	{

		#region Attributes

        /// <summary>
        /// The class never assigns this field; it has only a getter, and Equals and GetHashCode are
        /// built on it.
        /// </summary>
        private long _id;
        public virtual long Id 
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Within this class, only ILifecycle.OnDelete writes this field: it sets it to -1 and puts
        /// the old value back if the delete hooks throw.
        /// </summary>
        private long _version;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]  // <== IMPORTANT
        public virtual long Version 
        {
            get
            {
                return _version;
            }
        }

        private int _semanticVersion = 0;
        
        /// <summary>
        /// Raises a private counter by one, e.g. from 0 to 1. The counter can only be read through
        /// SemanticVersion, and nothing else here changes it.
        /// </summary>
        public virtual void Touch()
        {
            ++_semanticVersion;
        }

        // Follow the (poor) convention of NHibernate to use a SemanticVersion property to penetrate into the encapsulation
        // https://forum.hibernate.org/viewtopic.php?f=9&t=981818
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]  // <== IMPORTANT
        protected internal virtual int SemanticVersion
        {
            get
            {
                return _semanticVersion;
            }
        }

        /// <summary>
        /// Stays empty until the first save, when OnSave gives it a new Guid if nothing was
        /// assigned. The setter returns early on an unchanged value and, unlike EntityTypeName and
        /// Configuration, never raises UpdatedMethod.
        /// </summary>
        private System.Guid _uuid;
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual System.Guid Uuid
        {
            get
            {
                return _uuid;
            }
            set
            {
                if (_uuid == value)
                {
                    return;
                }
                _uuid = value;
            }
        }

        private bool _stub;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get
            {
                return _stub;
            }
            set
            {
                _stub = value;
            }
        }

        private string _entityTypeName;
        /// <summary>
        /// Raises UpdatedMethod with the property name on every assignment, even when the new value
        /// equals the old one.
        /// </summary>
        public virtual string EntityTypeName
        {
            get
            {
                return _entityTypeName;
            }
            set
            {
                _entityTypeName = value;
                InvokeUpdatedMethods("EntityTypeName");
            }
        }

        private System.Guid _ouid;
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual System.Guid Ouid
        {
            get
            {
                return _ouid;
            }
            set
            {
                if (_ouid == value)
                {
                    return;
                }
                _ouid = value;
            }
        }

        private string _configuration;
        /// <summary>
        /// Sends the same notification as EntityTypeName; nothing in this class parses or checks
        /// the text.
        /// </summary>
        [LargeTextFormatAttribute("XML")]
        public virtual string Configuration
        {
            get
            {
                return _configuration;
            }
            set
            {
                _configuration = value;
                InvokeUpdatedMethods("Configuration");
            }
        }

        /// <summary>
        /// If this is still empty at the first save, OnSave copies Uuid into it, so a new entity
        /// ends with Cuid equal to Uuid unless a value was set beforehand.
        /// </summary>
        private System.Guid _cuid;
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual System.Guid Cuid
        {
            get
            {
                return _cuid;
            }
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

        #region Associations
        #region IStereoType ContextStereoType

        private IStereoType _contextStereoType;

        public virtual IStereoType ContextStereoType
        {
            get
            {
                // When the field holds an NHibernate lazy proxy, the getter loads it if needed and
                // returns the underlying implementation, so callers get the real object rather
                // than the proxy. ProjectUser and Project use the same pattern.
                INHibernateProxy proxy = _contextStereoType as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) initializer.Initialize();
                    return (IStereoType)initializer.GetImplementation();
                }
                return _contextStereoType;
            }
            set
            {
                if (_contextStereoType == value)
                {
                    return;
                }
                _contextStereoType = value;
            }
        }

        #endregion

        #region ProjectUser
        #region ProjectUser ProjectUser

        private ProjectUser _projectUser;

        public virtual ProjectUser ProjectUser
        {
            get
            {
                INHibernateProxy proxy = _projectUser as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) initializer.Initialize();
                    return (ProjectUser)initializer.GetImplementation();
                }
                return _projectUser;
            }
            set
            {
                if (_projectUser == value)
                {
                    return;
                }
                _projectUser = value;
            }
        }
        #endregion
        #endregion

        #region Project


        private Project _project;
        /// <summary>
        /// Get or set Project.
        /// </summary>
        public virtual Project Project
        {
            get
            {
                INHibernateProxy proxy = _project as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) initializer.Initialize();
                    return (Project)initializer.GetImplementation();
                }
                return _project;
            }
            set
            {
                if (_project == value)
                {
                    return;
                }

                // Keeps both ends of the association in step. The old project is told to drop this
                // object before the field changes, and the new project is told to add it
                // afterwards; OnDelete relies on this when it sets Project to null.
                if (_project != null)
                {
                    _project.InternalRemoveItemFromEntityDuplicationSettings(this);
                }
                _project = value;
                if (_project != null)
                {
                    _project.InternalAddItemToEntityDuplicationSettings(this);
                }
            }
        }
        #endregion

        #region Persistent entity related implementation

		/// <summary>
		/// Two unsaved instances (Version 0) are equal only when they are the same object; in every
		/// other case the Ids decide.
		/// </summary>
		public override bool Equals(object obj)
		{
			EntityDuplicationSettings other = obj as EntityDuplicationSettings;
			if ((object)other == null)
			{
				return false;
			}

			if (this.IsEntityTransient && other.IsEntityTransient)
			{
				// Casting one side to object makes this a reference comparison, so it does not
				// re-enter the overloaded operator that calls Equals.
				return this == (object)other;
			}
			return Id == other.Id;
		}

		public static bool operator ==(EntityDuplicationSettings item1, EntityDuplicationSettings item2)
		{
			return (object)item1 != null ? item1.Equals(item2) : (object)item2 == null;
		}

		public static bool operator !=(EntityDuplicationSettings item1, EntityDuplicationSettings item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Hashes the full type name plus the Id, e.g. Id 42 hashes the string ending in
			// "EntityDuplicationSettings|42". Every instance whose Id is 0 gets the same hash.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings|" + Id.ToString()).GetHashCode();
		}

		/// <summary>
		/// The three state properties split Version by sign (0 transient, above 0 persistent, below
		/// 0 deleted), so exactly one of them is true at any time.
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
		/// Each lifecycle callback first remembers the session that invoked it, so the hooks,
		/// handlers and Remove can use it.
		/// </summary>
		void ILifecycle.OnLoad(ISession s, object id)
		{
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
			long previousVersion = _version;
			// Marking the entity deleted before OnDelete runs makes IsEntityDeleted true during
			// cleanup and in the DeletedMethod handlers. If anything throws, for example a
			// ValidationFailure, the old version is restored and the exception passes on.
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

        protected NHibernate.ISession _session;
        #endregion


        #region Validation
        /// <summary>
        /// Static, so one multicast delegate serves every instance. Add and Remove combine or strip
        /// a handler, and the setter publishes the result through Interlocked.Exchange; the
        /// deleted, saved and updated handlers follow the same scheme.
        /// </summary>
        private static Func<EntityDuplicationSettings, ISession, string> _validationMethod;

        public static Func<EntityDuplicationSettings, ISession, string> ValidationMethod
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

        public static void AddValidationMethod(Func<EntityDuplicationSettings, ISession, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<EntityDuplicationSettings, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }
        #endregion

        #region DeletedMethod
        private static Action<ISession, EntityDuplicationSettings> _deletedMethod;

        public static Action<ISession, EntityDuplicationSettings> DeletedMethod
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

        public static void AddDeletedMethod(Action<ISession, EntityDuplicationSettings> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<ISession, EntityDuplicationSettings> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        #endregion

        #region SavedMethod
        private static Action<ISession, EntityDuplicationSettings> _savedMethod;

        public static Action<ISession, EntityDuplicationSettings> SavedMethod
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

        public static void AddSavedMethod(Action<ISession, EntityDuplicationSettings> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<ISession, EntityDuplicationSettings> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        #endregion

        #region UpdatedMethod
        private static Action<ISession, EntityDuplicationSettings, string> _updatedMethod;

        public static Action<ISession, EntityDuplicationSettings, string> UpdatedMethod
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

        public static void AddUpdatedMethod(Action<ISession, EntityDuplicationSettings, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<ISession, EntityDuplicationSettings, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Passes _session, which stays null until a lifecycle callback has run, so handlers may
        /// receive a null session.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(_session, this, propertyName);

        }
        #endregion

		void IValidatable.Validate()
		{
			Validate();
		}

		protected virtual void OnLoad()
		{
		}

		protected virtual void OnSave()
		{
			// The identifiers are filled in before SavedMethod runs, so handlers see the final
			// values. For example, an entity with both empty gets a fresh Uuid G and a Cuid of G.
			if (_uuid == System.Guid.Empty)
			{
				_uuid = System.Guid.NewGuid();
			}
			if (_cuid == System.Guid.Empty)
			{
				_cuid = _uuid;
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
			// Validation runs first, so a failing validator stops the delete before any handler
			// runs or any association is touched.
			Validate();
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			// The associations are cleared last, so DeletedMethod handlers can still see them;
			// setting Project to null also removes this object from that project through the
			// setter.
			Project = null;
			this.ContextStereoType = null;
			this.ProjectUser = null;
		}

		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				string message = string.Empty;
				// Runs each validator separately and joins their results. Results "" and "X" give
				// "X" and throw; "A" and "B" give "A", a line break and "B"; empty results throw
				// nothing.
				foreach (Func<EntityDuplicationSettings, ISession, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<EntityDuplicationSettings, ISession, string>>())
				{
					// The messages are joined with a line break between them.
					message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + validationMethod(this, _session);
				}
				if (!string.IsNullOrEmpty(message))
				{
					throw new ValidationFailure(message);
				}
			}
		}

		/// <summary>
		/// Initiate delete from the persistent store if the entity is persistent.
		/// </summary>
		public virtual void Remove()
		{
			// Only a stored entity is deleted; for a transient or already deleted one the call
			// does nothing. _session is set only by the lifecycle callbacks, hence the explicit
			// check.
			if (IsEntityPersistent)
			{
				if (_session == null)
				{
					throw new Exception("_session is null.");
				}

				_session.Delete(this);
			}
		}
        #endregion
	}
}
