/*
 * An entity stored through NHibernate that ties a hierarchical query, a stereotype and a context
 * element configuration together and carries command menu data: group name, weight, XML
 * localizations and an icon. NHibernate calls the ILifecycle hooks, which first record the session
 * in _session and then run the protected OnLoad, OnSave, OnUpdate or OnDelete handlers. The
 * recorded session is then handed to static delegate lists shared by every instance, for
 * validation, save, delete and property-update callbacks. Version drives the transient, persistent
 * and deleted states. The reference getters unwrap lazy proxies, and the
 * ContextElementConfiguration setter keeps the configuration's back-collection in step.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName( "AvailableHierarchicalQueryForStereotype" ), QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public class AvailableHierarchicalQueryForStereotype : ILifecycle, IValidatable
	{
		/// <summary>
		/// Has no setter in this class; Id is what Equals and GetHashCode compare for entities that
		/// are not both transient.
		/// </summary>
		private long _id;
		/// <summary>
		/// Zero means transient, a positive value persistent and a negative value deleted; this
		/// class writes it only in the OnDelete hook.
		/// </summary>
		private long _version;
		/// <summary>
		/// Changed only by Touch.
		/// </summary>
		private int _semanticVersion;
		private Guid _uuid;
		private bool _stub;
		private Guid _ouid;
		private string _commandContextMenuGroupName;
		private long _commandContextMenuWeight;
		private string _commandLocalizations;
		private Guid _cuid;
		private byte[] _commandIcon;
		private HierarchicalQuery _hierarchicalQuery;
		private IStereoType _stereoType;
		private ContextElementConfiguration _contextElementConfiguration;

		/// <summary>
		/// Session from the most recent lifecycle hook; it stays null until one runs, so earlier
		/// update callbacks and validators receive null and Remove throws.
		/// </summary>
		protected ISession _session;

		/// <summary>
		/// These static delegates are shared by all instances in the process; the private property
		/// setters replace them with Interlocked.Exchange.
		/// </summary>
		private static Func<AvailableHierarchicalQueryForStereotype, ISession, string> _validationMethod;
		private static Action<ISession, AvailableHierarchicalQueryForStereotype> _deletedMethod;
		private static Action<ISession, AvailableHierarchicalQueryForStereotype> _savedMethod;
		private static Action<ISession, AvailableHierarchicalQueryForStereotype, string> _updatedMethod;

		public AvailableHierarchicalQueryForStereotype() {
		}

		public virtual long Id
		{
			get { return _id; }
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {   
            get
            {
				return _version;
            }
        }
        /// <summary>
        /// Bumps the semantic version without raising UpdatedMethod.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;
        }

		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual int SemanticVersion
		{ 
			get
			{
				return _semanticVersion;
			}
		}

		[QueryAccessRestriction( QueryAccessRestrictionKind.ReadOnly )]
		public virtual Guid Uuid
		{
			get
			{
				return _uuid;
			}
			set
			{
                // An equal value is ignored, and no update callback is raised for identity GUIDs,
                // unlike the command properties.
                if (_uuid == value) return;
				_uuid = value;
			}
		}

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

	    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
	    public virtual string CommandContextMenuGroupName
		{
			get
			{
                return _commandContextMenuGroupName;
			}
			set
			{
			    _commandContextMenuGroupName = value;
			    // The callback fires on every assignment, even when the value is unchanged.
			    this.InvokeUpdatedMethods("CommandContextMenuGroupName");
			}
		}

	    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
	    public virtual long CommandContextMenuWeight
		{
			get
			{
                return _commandContextMenuWeight;
			}
			set
			{
			    _commandContextMenuWeight = value;
			    this.InvokeUpdatedMethods("CommandContextMenuWeight");
			}
		}

		[QueryAccessRestriction( QueryAccessRestrictionKind.ReadOnly )]
		public virtual Guid Ouid
		{
			get
			{
				return _ouid;
			}
			set
			{
                if (_ouid == value) return;
				_ouid = value;
			}
		}

		[LargeTextFormat("XML")]
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual string CommandLocalizations
		{
			get
			{
                return _commandLocalizations;
			}
			set
			{
			    _commandLocalizations = value;
			    this.InvokeUpdatedMethods("CommandLocalizations");
			}
		}

		[ByteArrayFormat("Icon")]
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual byte[] CommandIcon
		{
			get
			{
                return _commandIcon;
			}
			set
			{
			    _commandIcon = value;
			    this.InvokeUpdatedMethods("CommandIcon");
			}
		}

		[QueryAccessRestriction( QueryAccessRestrictionKind.ReadOnly )]
		public virtual Guid Cuid
		{
			get
			{
				return _cuid;
			}
			set
			{
                if (_cuid == value) return;
				_cuid = value;
			}
		}

		public virtual HierarchicalQuery HierarchicalQuery
		{
			get
			{
				// A lazily loaded reference can be an NHibernate proxy; the getter initializes it,
				// which needs a usable session, and returns the real implementation so callers get
				// the concrete object rather than the proxy.
				var proxy = _hierarchicalQuery as INHibernateProxy;
				if (proxy != null)
				{
					var initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (HierarchicalQuery)initializer.GetImplementation();
				}
				return _hierarchicalQuery;
			}
			set
			{
				// Reference setters raise no update callback.
				if (_hierarchicalQuery != value)
				{
					_hierarchicalQuery = value;
				}
			}
		}

		public virtual IStereoType StereoType
		{
			get
			{
				var proxy = _stereoType as INHibernateProxy;
				if (proxy != null)
				{
					var initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (IStereoType)initializer.GetImplementation();
				}
				return _stereoType;
			}
			set
			{
				if (_stereoType != value)
				{
					_stereoType = value;
				}
			}
		}

		public virtual ContextElementConfiguration ContextElementConfiguration
		{
			get
			{
				var proxy = _contextElementConfiguration as INHibernateProxy;
				if (proxy != null)
				{
					var initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (ContextElementConfiguration)initializer.GetImplementation();
				}
				return _contextElementConfiguration;
			}
			set
			{
				if (_contextElementConfiguration != value)
				{
					// The old configuration drops this item before the new one adds it, so through
					// this setter the item sits in at most one configuration's collection;
					// assigning null only detaches.
					if (_contextElementConfiguration != null)
					{
						_contextElementConfiguration.InternalRemoveItemFromAvailableHierarchicalQueriesForStereotypes(this);
					}
					_contextElementConfiguration = value;
					if (_contextElementConfiguration != null)
					{
						_contextElementConfiguration.InternalAddItemToAvailableHierarchicalQueriesForStereotypes(this);
					}
				}
			}
		}

	    /// <summary>
	    /// Two transient instances are equal only when they are the same object; if either is
	    /// persistent, Ids decide, so two loads of Id 7 from different sessions compare equal.
	    /// </summary>
	    public override bool Equals(object obj) 
	    {
	        var item = obj as AvailableHierarchicalQueryForStereotype;
	        if(item == null)
	        {
	            return false;
	        }
	        if(this.IsEntityTransient && item.IsEntityTransient)
	        {
	            return object.ReferenceEquals(this, item);
	        }
	        return (this.Id == item.Id);
	    }

	    public static bool operator ==(AvailableHierarchicalQueryForStereotype item1, AvailableHierarchicalQueryForStereotype item2) {
	        // Casting to object avoids calling this operator recursively when checking for null.
	        if((object)item1 != null) {
	            return item1.Equals(item2);
	        }
	        return (object)item2 == null;
	    }

	    public static bool operator !=(AvailableHierarchicalQueryForStereotype item1, AvailableHierarchicalQueryForStereotype item2) {
	        return !(item1 == item2);
	    }

	    public override int GetHashCode() {
            // Built only from the type name and Id, so instances that Equals matches by Id also
            // share a hash code.
            return (typeof(AvailableHierarchicalQueryForStereotype).FullName + "|" + this.Id.ToString()).GetHashCode();
	    }

		public virtual bool IsEntityTransient
	    {
			get { return this.Version == 0; }
	    }
		
		public virtual bool IsEntityPersistent
		{
			get { return (this.Version > 0); }
		}

	    public virtual bool IsEntityDeleted
	    {
			get { return (this.Version < 0); }
	    }

        /// <summary>
        /// The session is stored before the handler runs so that callbacks and validators receive
        /// it.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (this._session != s)
            {
                this._session = s;
            }
            this.OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {   
            if (this._session != s)
            {
                this._session = s;
            }
            this.OnSave();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
			if ( this._session != s )
			{
				this._session = s;
			}
        	this.OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
			if ( this._session != s )
			{
				this._session = s;
			}
		
            // Version is set to -1 so IsEntityDeleted is true while delete callbacks run; if
            // OnDelete throws, the old version is restored and the exception rethrown.
            long previousVersion = this._version;
            this._version = -1;
            try
            {
                this.OnDelete();
            }
            catch
            {
                this._version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }

        #region Validation and Invokable Bases
        /// <summary>
        /// Validation delegates that are run by <see cref="Validate"/>.
        /// 
        /// Use <see cref="AddValidationMethod"/> to subscribe a delegate here.
        /// </summary>
        public static Func<AvailableHierarchicalQueryForStereotype, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The += in the Add methods builds a new combined delegate, which this setter stores
            // with Interlocked.Exchange.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }
        /// <summary>
        /// Subscribes the <paramref name="validationMethod" /> delegate.
        /// </summary>
        public static void AddValidationMethod(Func<AvailableHierarchicalQueryForStereotype, ISession, string> validationMethod)
        {
            // Adding the same delegate twice makes it run twice; removal takes away one
            // occurrence.
            ValidationMethod += validationMethod;
        }
        /// <summary>
        /// Removes the subscription of the <paramref name="validationMethod" /> delegate.
        /// </summary>
        public static void RemoveValidationMethod(Func<AvailableHierarchicalQueryForStereotype, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// This is invoked when the element is deleted.
        /// </summary>
        public static Action<ISession, AvailableHierarchicalQueryForStereotype> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }
        /// <summary>
        /// Subscribes the <paramref name="deletedMethod" /> delegate.
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, AvailableHierarchicalQueryForStereotype> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }
        /// <summary>
        /// Removes the subscription of the <paramref name="deletedMethod" /> delegate.
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, AvailableHierarchicalQueryForStereotype> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// This is invoked when the element is saved.
        /// </summary>
        public static Action<ISession, AvailableHierarchicalQueryForStereotype> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }
        /// <summary>
        /// Subscribes the <paramref name="savedMethod" /> delegate.
        /// </summary>
        public static void AddSavedMethod(Action<ISession, AvailableHierarchicalQueryForStereotype> savedMethod)
        {
            SavedMethod += savedMethod;
        }
        /// <summary>
        /// Removes the subscription of the <paramref name="savedMethod" /> delegate.
        /// </summary>
        public static void RemoveSavedMethod(Action<ISession, AvailableHierarchicalQueryForStereotype> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

		/// <summary>
		/// This is invoked when a property value has been changed.
		/// </summary>
		public static Action<ISession, AvailableHierarchicalQueryForStereotype, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}
		/// <summary>
		/// Subscribes the <paramref name="updatedMethod" /> delegate to the <see cref="UpdatedMethod" />.
		/// </summary>
		/// <param name="updatedMethod"></param>
		public static void AddUpdatedMethod(Action<ISession, AvailableHierarchicalQueryForStereotype, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}
		/// <summary>
		/// Removes the subscribed<paramref name="updatedMethod" /> delegate to the <see cref="UpdatedMethod" />.
		/// </summary>
		/// <param name="updatedMethod"></param>
		public static void RemoveUpdatedMethod(Action<ISession, AvailableHierarchicalQueryForStereotype, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			// Does nothing with no subscribers; otherwise passes the current session, which may
			// still be null.
			UpdatedMethod?.Invoke(_session, this, propertyName);
		}

        /// <summary>
        /// NHibernate's classic validation hook, forwarded to the public Validate so both paths run
        /// the same validators.
        /// </summary>
        void IValidatable.Validate()
        {
            this.Validate();
        }
        #endregion

        #region Lifecycle handlers
        protected virtual void OnLoad(){}

        /// <summary>
        /// Worked case: with Uuid and Cuid both empty, one new GUID G goes into both; if Uuid is
        /// already X, Cuid becomes X. Ouid is left unchanged. SavedMethod runs after the GUIDs are
        /// filled, so subscribers see them.
        /// </summary>
        protected virtual void OnSave()
        {
	        // If no value has been defined for uuid, create a new one
	        if (_uuid == Guid.Empty)
	        {
		        _uuid = Guid.NewGuid();
	        }
	        // If no value has been defined for cuid, use the uuid
	        if (_cuid == Guid.Empty)
	        {
		        _cuid = _uuid;
	        }

            // Run SavedMethod? (callback)
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

        protected virtual void OnUpdate(){}

        protected virtual void OnDelete()
        {
	        // Run validation methods
	        Validate();

            // Run DeletedMethod? (callback)
            if (DeletedMethod != null)
            {
                // Runs while the references are still set, so subscribers can still reach the
                // related entities.
                DeletedMethod(_session, this);
            }


            // Make sure any direct relation is broken before we delete the entity in database!
                    ContextElementConfiguration = null;

                    StereoType = null;

                    HierarchicalQuery = null;

        }
        #endregion

        #region Validate and Remove methods
        /// <summary>
        /// This method validates the instance.
        /// Validation messages are collected from
        /// <see cref="ValidationMethod"/>.
        /// </summary>
        /// <exception cref="NHibernate.Classic.ValidationFailure"></exception>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                // Every subscriber runs even after one fails; non-empty results are joined by
                // newlines, so "A", "" and "B" give "A" newline "B" in one ValidationFailure.
                var message = string.Empty;
// ReSharper disable once SuspiciousTypeConversion.Global
                foreach (Func<AvailableHierarchicalQueryForStereotype, ISession, string> func in ValidationMethod.GetInvocationList().Cast<Func<AvailableHierarchicalQueryForStereotype, ISession, string>>())
                {
                    var result = func(this, _session);
                    if (!string.IsNullOrEmpty(result))
                    {
                        message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + result;
                    }
                }

                if (!string.IsNullOrEmpty(message))
                {
                    throw new ValidationFailure(message);
                }
            }
        }
        /// <summary>
        /// This method deletes the object from the DB.
        /// </summary>
        public virtual void Remove()
        {
            // Transient or already deleted entities are ignored; for a persistent entity, Delete
            // leads NHibernate to the OnDelete hook, which validates and runs the delete
            // callbacks.
            if (this.IsEntityPersistent)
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
