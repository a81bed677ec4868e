#region Using references
using System;
using System.Linq;
using System.Xml.Linq;
using NHibernate;
using System.Threading;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml.XPath;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Persisted link between a QueryInstance and the IElement it was run on. It cannot be reached
    /// from queries, and its static hooks are shared by all instances.
    /// </summary>
    [SemanticEntityName("QueryInstanceContextElement")]
	[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
	[RemovableEntity(RemovableEntityKind.ViewContextElement)]
    
    public class QueryInstanceContextElement : ILifecycle, IValidatable
	{
		#region Attributes
		/// <summary>
		/// Persistence id, which is the id of this object as stored in the Objectif database.
		/// It is automatically generated upon saving the object and must never be manipulated.
		/// </summary>
		private Int64 _id;

		/// <summary>
		/// Version of the object used for storing and optimistic locking.
		/// Was set to -1 when the object is deleted.
		/// </summary>
		private Int64 _version;

		/// <summary>
		/// When handling parallel updates to the same element, this version will guarantee that we remain in a consistent state.
		/// This is for example used by the ElementProxyManager.
		/// </summary>
		private int _semanticVersion = 0;

		/// <summary>
		/// 1. The identifier of this object, and is persisted to the database.
		/// 2. It is a CUID based GUID.
		/// </summary>
		private Guid _uuid;

		/// <summary>
		/// Stub indicator
		/// </summary>
		private Boolean _stub;

		/// <summary>
		/// The client generated unique identifier for this package. It must be unique over all packages that are ever generated
		/// and is used for the merge of insertion of packages.
		/// It is a simple GUID on the client side but will then be converted to a UGUID on the server side.
		/// In order to do this, the name of the client application and its installation will also be saved to the database.
		/// </summary>
		private Guid _cuid;

		/// <summary>
		/// 1. The owner key containing the user name, client host and timestamp for 
		///    when an object is checked out from the database.
		/// 2. It is set to Guid.Empty when the element is checked in, and must not be manipulated after that.
		/// </summary>
		private Guid _ouid;

		/// <summary>
		/// The element reference does not keep an inverse collection, unlike the query instance
		/// below.
		/// </summary>
		private IElement _element;

		private QueryInstance _queryInstance;

		/// <summary>
		/// The session this object is attached to.
		/// </summary>
		protected ISession _session;

		#endregion

		#region Properties

		#region Id

		/// <summary>
		/// Gets the id.
		/// </summary>
		/// <value>The id.</value>
		public virtual Int64 Id
		{
			get { return _id; }
		}
        #endregion

        #region Version

        /// <summary>
        /// Used externally when to check if the version is 0.
        /// Can then be persisted to the database for the first time.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Int64 Version
		{
			get { return _version; }
		}

		/// <summary>
		/// Increments the semantic version of the object.
		/// </summary>
		public virtual void Touch()
		{
			_semanticVersion++;
		}

		/// <summary>
		/// Semantic version of entity
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual Int32 SemanticVersion
		{
			get { return _semanticVersion; }
		}

		#endregion

		#region Uuid

		/// <summary>
		/// 1. The identifier of this object, and is persisted to the database.
		/// 2. It is a CUID based GUID.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Uuid
		{
			get
			{
				return _uuid;
			}

			set
			{
				_uuid = value;
			}
		}

        #endregion

        #region Stub

        /// <summary>
        /// Stub indicator
        /// </summary>
        /// <value>The stub.</value>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Boolean Stub
		{
			get { return _stub; }
			set
			{
				_stub = value;
			}
		}

        #endregion

        #region Cuid

        /// <summary>
        /// The client generated unique identifier for this package. It must be unique over all packages that are ever generated
        /// and is used for the merge of insertion of packages.
        /// It is a simple GUID on the client side but will then be converted to a UGUID on the server side.
        /// In order to do this, the name of the client application and its installation will also be saved to the database.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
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

        #endregion

        #region Ouid

        /// <summary>
        /// Object User UID. The user owning this object
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Guid Ouid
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

        #endregion

        #region Element

        /// <summary>
        /// Gets or sets the element.
        /// </summary>
        /// <value>The element.</value>
        public virtual IElement Element
		{
			get
			{
				// The proxy is initialized and unwrapped, so callers get the concrete element.
				// This may load it from the database.
				var ret = _element as NHibernate.Proxy.INHibernateProxy;
				if (ret != null)
				{
					var lazyInitializer = ret.HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
						lazyInitializer.Initialize();
					return (IElement)lazyInitializer.GetImplementation();
				}
				else
					return _element;
			}
			set
			{
                // Changing the element only replaces the field. No collection on the element is
                // updated, and no updated hooks run.
                if (_element != value)
                {
                    _element = value;
                }
			}
		}

        #endregion

        #region QueryInstance

        /// <summary>
        /// Gets or sets the queryInstance.
        /// </summary>
        /// <value>The queryInstance.</value>
        public virtual QueryInstance QueryInstance
		{
			get
			{
				var ret = _queryInstance as NHibernate.Proxy.INHibernateProxy;
				if (ret != null)
				{
					var lazyInitializer = ret.HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
						lazyInitializer.Initialize();
					return (QueryInstance)lazyInitializer.GetImplementation();
				}
				else
					return _queryInstance;
			}
			set
			{
				// The reference check skips re-registration when the same instance is assigned
				// again.
				if (!object.ReferenceEquals(_queryInstance, value))
				{
					if (!object.ReferenceEquals(_queryInstance, null))
					{
						// The old query instance must drop this link before the field changes, or
						// both query instances would keep it in their context elements.
						_queryInstance.InternalRemoveItemFromContextElements(this);
					}
					_queryInstance = value;
					if (!object.ReferenceEquals(_queryInstance, null))
					{
						// The new query instance's context element list gains this link. Assigning
						// null only detaches it.
						_queryInstance.InternalAddItemToContextElements(this);
					}
				}
			}
		}
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor. Called by NHibernate.
        /// </summary>
        public QueryInstanceContextElement()
        {
        }

        #endregion

        #region Overrides and operators

        #region Equals

        /// <summary>
        /// Unsaved objects compare by reference, because they all share Id 0. Once either is saved,
        /// they compare by Id.
        /// </summary>
        public override bool Equals(object obj)
		{
			var other = obj as QueryInstanceContextElement;
			if (other == null) return false;

			//handle the case of comparing two transient objects
			if (IsEntityTransient && other.IsEntityTransient)
				return (Object.ReferenceEquals(this, other));

			return Id == other.Id;
		}


		public static bool operator ==(QueryInstanceContextElement item1, QueryInstanceContextElement item2)
		{
			if (object.ReferenceEquals(item1, null))
				return object.ReferenceEquals(item2, null);
			else
				return item1.Equals(item2);
		}


		public static bool operator !=(QueryInstanceContextElement item1, QueryInstanceContextElement item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// The hash is keyed on Id, which changes on the first save, so hashed collections must
			// not hold the object across that save.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceContextElement|" + Id.ToString()).GetHashCode();
		}
		#endregion

		#endregion

		#region ILifecycle Members

		/// <summary>
		/// Is this a transient object? Not yet connected to any database.
		/// </summary>
		public virtual bool IsEntityTransient
		{
			get
			{
				// The version is 0 when unsaved, greater than 0 when persisted, and -1 after
				// delete.
				return Version == 0;
			}
		}


		/// <summary>
		/// Is this a persistent object? Connected to some database.
		/// </summary>
		public virtual bool IsEntityPersistent
		{
			get
			{
				return Version > 0;
			}
		}


		/// <summary>
		/// Is this object deleted, and should be deleted from the database?
		/// </summary>
		public virtual bool IsEntityDeleted
		{
			get
			{
				return Version < 0;
			}
		}

		/// <summary>
		/// Called when pulled from DB
		/// </summary>
		void ILifecycle.OnLoad(ISession s, object id)
		{
			// The session passed by NHibernate is kept for Validate, Remove, GetElementAs and the
			// hooks.
			if (!Object.ReferenceEquals(_session, s))
			{
				_session = s;
			}
			OnLoad();
		}

		/// <summary>
		/// Called before pushed to DB. Do not use this method. Instead use the OnSave method to flush updates to the DB.
		/// </summary>
		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
            if (!Object.ReferenceEquals(_session, s))
            {
                _session = s;
            }

            OnSave();
			return LifecycleVeto.NoVeto;
		}

        /// <summary>
        /// Called before updated in DB. Do not use this method. Instead use the OnUpdate method to flush updates to the DB.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (!Object.ReferenceEquals(_session, s))
            {
                _session = s;
            }

            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

		/// <summary>
		/// Called before deleted from DB
		/// </summary>
		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
            if (!Object.ReferenceEquals(_session, s))
            {
                _session = s;
            }

            // The version is set to -1 before OnDelete, so the validators and deleted hooks see
            // IsEntityDeleted as true. Remove also becomes a no-op afterwards.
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

        #endregion

        #region Validation
		private static Func<QueryInstanceContextElement, ISession, string> _validationMethod = null;
        
        public static Func<QueryInstanceContextElement, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange makes the swap atomic, but Add or Remove calls racing each
            // other can still lose a change.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

		/// <summary>
		/// Add a validation method.
		/// </summary>
		public static void AddValidationMethod(Func<QueryInstanceContextElement, ISession, string> validationMethod)
		{
            // Adding a method twice makes it run twice per validation.
            ValidationMethod = (Func<QueryInstanceContextElement, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Remove a validation method.
		/// </summary>
        public static void RemoveValidationMethod(Func<QueryInstanceContextElement, ISession, string> validationMethod)
		{
            ValidationMethod = (Func<QueryInstanceContextElement, ISession, string>)Delegate.Remove(ValidationMethod,validationMethod);
		}
        #endregion
        #region Deleted
		private static Action<ISession, QueryInstanceContextElement> _deletedMethod = null;

        public static Action<ISession, QueryInstanceContextElement> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

		/// <summary>
		/// Add a deletedMethod.
		/// </summary>
		public static void AddDeletedMethod(Action<ISession, QueryInstanceContextElement> deletedMethod)
		{
            DeletedMethod = (Action<ISession, QueryInstanceContextElement>)Delegate.Combine(DeletedMethod,deletedMethod);
		}

		/// <summary>
		/// Remove a deletedMethod.
		/// </summary>
		public static void RemoveDeletedMethod(Action<ISession, QueryInstanceContextElement> deletedMethod)
		{
			DeletedMethod = (Action<ISession, QueryInstanceContextElement>)Delegate.Remove(DeletedMethod,deletedMethod);
		}

		#endregion
        #region Updated
		private static Action<ISession, QueryInstanceContextElement, string> _updatedMethod = null;
        
        public static Action<ISession, QueryInstanceContextElement, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

		/// <summary>
		/// Add a updatedMethod.
		/// </summary>
		public static void AddUpdatedMethod(Action<ISession, QueryInstanceContextElement, string> updatedMethod)
		{
            UpdatedMethod = (Action<ISession, QueryInstanceContextElement, string>)Delegate.Combine(UpdatedMethod,updatedMethod);
		}

		/// <summary>
		/// Remove a updatedMethod.
		/// </summary>
		public static void RemoveUpdatedMethod(Action<ISession, QueryInstanceContextElement, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, QueryInstanceContextElement, string>)Delegate.Remove(UpdatedMethod,updatedMethod);
		}

		#endregion
        #region Saved
		private static Action<ISession, QueryInstanceContextElement> _savedMethod = null;

        public static Action<ISession, QueryInstanceContextElement> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

		/// <summary>
		/// Add a savedMethod.
		/// </summary>
		public static void AddSavedMethod(Action<ISession, QueryInstanceContextElement> savedMethod)
		{
            SavedMethod = (Action<ISession, QueryInstanceContextElement>)Delegate.Combine(SavedMethod,savedMethod);
		}

		/// <summary>
		/// Remove a savedMethod.
		/// </summary>
		public static void RemoveSavedMethod(Action<ISession, QueryInstanceContextElement> savedMethod)
		{
			SavedMethod = (Action<ISession, QueryInstanceContextElement>)Delegate.Remove(SavedMethod,savedMethod);
		}

		#endregion
        #region IValidatable Members

        /// <summary>
        /// Called when pushed to DB
        /// </summary>
        void IValidatable.Validate() {
			Validate();
        }

        #endregion

        #region Overridable methods

        /// <summary>
        /// This method is called when a QueryInstanceContextElement object is loaded
        /// </summary>
        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// This method is called before a QueryInstanceContextElement object is saved
        /// </summary>
        protected virtual void OnSave()
		{
			// The Uuid is filled in before the Cuid, because an empty Cuid copies it.
			if (_uuid == Guid.Empty)
			{
				_uuid = Guid.NewGuid();
			}

            if (_cuid == Guid.Empty)
            {
                _cuid = _uuid;
            }

            if (SavedMethod != null)
                SavedMethod(_session, this);
        }

        /// <summary>
        /// This method is called before a QueryInstanceContextElement object is updated
        /// </summary>
        protected virtual void OnUpdate()
		{
        }

        /// <summary>
        /// This method is called when a QueryInstanceContextElement object is deleted
        /// </summary>
        protected virtual void OnDelete()
        {
			// Validation runs first, so a failure throws and the delete stops before the hooks run
			// and before the link is detached.
			Validate();

            if (DeletedMethod != null)
                DeletedMethod(_session, this);

            // The query instance setter removes this link from the query instance's context
            // elements. The element is only cleared.
            QueryInstance = null;
			Element = null;
        }

		/// <summary>
		/// Executes the validation methods.
		///</summary>
		public virtual void Validate()
		{
            if (ValidationMethod != null)
            {
                string message = string.Empty;
                // The results of all validators are joined together. Null or empty results add
                // nothing.
                foreach (Func<QueryInstanceContextElement, ISession, string> validationMethod in ValidationMethod.GetInvocationList())
                {
                    // The messages are joined with a line break between them.
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + validationMethod(this, _session);
                }
                if (!String.IsNullOrEmpty(message))
                {
                    throw new ValidationFailure(message);
                }
            }
        }

		/// <summary>
		/// Explicitly removes the object by deleting it from its session.
		/// </summary>
		public virtual void Remove()
		{
			// Only a persistent object is deleted. Transient or already deleted objects are left
			// as they are.
			if (IsEntityPersistent)
			{
				if (_session == null)
				{
					throw new Exception("_session is null.");
				}
				_session.Delete(this);
			}
		}
		#region GetElementAs
		/// <summary>
		/// Returns value for the Element property as a specific type
		/// </summary>
		public virtual T GetElementAs<T>()
		{
			// The raw field is read, not the Element property, so no lazy initialization happens
			// here.
			var element = _element;
			object result = element;

			var proxy = element as NHibernate.Proxy.INHibernateProxy;
			if (proxy != null && _session != null)
			{
				// When the field holds a proxy, the element is fetched again by its Id as type T
				// and then unproxied, so the real subtype can be tested. This needs a session.
				// Without one, the proxy itself is tested against T.
				result = _session.Get<T>(element.Id);
				if (result != null)
				{
					result = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
				}
			}
			// If the element is not a T, or there is no element, this returns default(T) instead
			// of throwing.
			if (result is T)
				return (T) result;
			else
				return default(T);
		}
        #endregion

        /// <summary>
        /// Invokes the UpdatedMethods.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
		{
            // This is called by code outside this class. The setters here never call it.
            if (UpdatedMethod != null)
                UpdatedMethod(_session, this, propertyName);
        }

        #endregion
    }
}
