/*
 * Represents a stored remote-service authentication record holding a service URL, client
 * credentials and tokens, linked to one Project. It follows the same scheme as the other entities:
 * the sign of Version gives the transient, persistent or deleted state, and setters notify a
 * static UpdatedMethod hook with the property name. The Project getter unwraps NHibernate proxies,
 * and its setter keeps the Project's collection of authentications in step. Lifecycle callbacks
 * store the session, record the runtime type name while the entity is not yet persistent, fill in
 * identifiers on save and clear the Project link on delete.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Proxy;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[SemanticEntityName("RemoteServiceAuthentication")]
	public	class RemoteServiceAuthentication:ILifecycle,IValidatable
	{
		
		/// <summary>
		/// Starts at 0 and has no setter here; equality and hashing depend on it.
		/// </summary>
		private long _id = 0;
		/// <summary>Gets the unique identifier for this object. </summary>
		public virtual long Id
		{
			get { return _id; }
		}
		
		/// <summary>
		/// Zero means transient, positive persistent and negative deleted; OnDelete sets -1 while
		/// delete processing runs.
		/// </summary>
		private long _version = 0;
		/// <summary>Gets the version of the object.</summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual long Version
		{
			get { return _version; }
		}

		private int _semanticVersion = 0;
		/// <summary>
		/// Increments a separate counter only; Version and the state checks derived from it are
		/// unchanged.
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

		/// <summary> Indicates whether this object is in database or not. If not un saved new objects are present in the session.</summary>
		/// <remarks> This property is useful to avoid unnecessary querying of the database.</remarks>
		public virtual bool IsEntityTransient
		{
			get { return this.Version == 0; }
		}

		/// <summary> True if the object is already persisted. </summary>
		public virtual bool IsEntityPersistent
		{
			get { return this.Version > 0; }
		}

		/// <summary> True if the object is deleted/or actually it was marked as deleted as a part of the delete operation.</summary>
		/// <remarks> If the object is deleted it is not transient anymore being in the database and it is not persistent being deleted at the same time.</remarks>
		public virtual bool IsEntityDeleted
		{
			get { return this.Version < 0; }
		}
		/// <summary>
		/// Written only by OnSave and OnUpdate while the entity is not persistent, from
		/// GetType().Name, so a derived class records its own name.
		/// </summary>
		private String _entityTypeName = null;
		/// <summary> The name of the entity type. It is stored in the database, so you can query on this column. </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
	    public virtual String EntityTypeName
	    {
			get { return _entityTypeName; }
	    }
		private bool _stub = false;
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool Stub
		{
			get { return _stub; }
			set { _stub = value; }
		}
        private string _name = null;
		public virtual string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				InvokeUpdatedMethods("Name");
				
			}
		}
		/// <summary>
		/// Generated by OnSave when still Guid.Empty at save time.
		/// </summary>
		private Guid _uuid = Guid.Empty;
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Uuid
		{
			get { return _uuid; }
			set { _uuid = value; }
		}
		private Guid _cuid = Guid.Empty;
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Cuid
		{
			get { return _cuid; }
			set
			{
				// Assignments of the current value return early; OnSave sets this field to Uuid
				// when it is empty.
				if (_cuid == value) return;
				_cuid = value;
				
			}
		}
		private Guid _ouid = Guid.Empty;
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Guid Ouid
		{
			get { return _ouid; }
			set { _ouid = value; }
		}
        private string _serviceUrl = null;
		public virtual string ServiceUrl
		{
			get { return _serviceUrl; }
			set
			{
				_serviceUrl = value;
				// Each setter from here on reports its property name to UpdatedMethod on every
				// assignment, whether or not the value changed.
				InvokeUpdatedMethods("ServiceUrl");
				
			}
		}
        private string _clientId = null;
		public virtual string ClientId
		{
			get { return _clientId; }
			set
			{
				_clientId = value;
				InvokeUpdatedMethods("ClientId");
				
			}
		}
        private string _clientSecret = null;
		public virtual string ClientSecret
		{
			get { return _clientSecret; }
			set
			{
				_clientSecret = value;
				InvokeUpdatedMethods("ClientSecret");
				
			}
		}
        private string _accessToken = null;
		public virtual string AccessToken
		{
			get { return _accessToken; }
			set
			{
				_accessToken = value;
				InvokeUpdatedMethods("AccessToken");
				
			}
		}
        private string _refreshToken = null;
		public virtual string RefreshToken
		{
			get { return _refreshToken; }
			set
			{
				_refreshToken = value;
				InvokeUpdatedMethods("RefreshToken");
				
			}
		}
		private Project _project = null;
		public virtual Project Project
		{
			get
			{
				// A proxy is loaded if still uninitialized and its implementation is returned
				// instead of the proxy itself.
				INHibernateProxy proxy = _project as INHibernateProxy;
				if (proxy != null)
				{
					ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (Project) initializer.GetImplementation();
				}
				return _project;
			}
			set
			{
				// The old Project loses this item and the new one gains it, so both ends of the
				// link stay consistent; null detaches only.
				if ( _project != value )
				{
					if ( _project != null )
					{
						_project.InternalRemoveItemFromRemoteServiceAuthentications(this);
					}
					_project = value;
					if ( _project != null )
					{
						_project.InternalAddItemToRemoteServiceAuthentications(this);
					}
				}
			}
		}
		#region Object equality
		public override bool Equals(object obj)
		{
			RemoteServiceAuthentication p = obj as RemoteServiceAuthentication;
			if (p == null)
			{
				return false;
			}
			// Unsaved instances compare by reference; in every other case only Id is compared.
			if (IsEntityTransient && p.IsEntityTransient)
			{
				return ReferenceEquals(this, p);
			}
			return this.Id == p.Id;

		}

		public static bool operator ==(RemoteServiceAuthentication item1, RemoteServiceAuthentication item2)
		{
			// Null equals only null; otherwise the left operand's Equals decides.
			if (!ReferenceEquals(item1, null)) return item1.Equals(item2);
			return ReferenceEquals(item2, null);
		}
		public static bool operator !=(RemoteServiceAuthentication item1, RemoteServiceAuthentication item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Combines the type name with Id, so equal Ids give equal hashes and every instance
			// with Id 0 shares one.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.RemoteServiceAuthentication|" + Id.ToString()).GetHashCode();
		}
		#endregion
		/// <summary>
		/// Captured by each lifecycle callback and handed to validators and hooks; Remove throws if
		/// it is still null.
		/// </summary>
		protected ISession _session = null;
		
		private static Func<RemoteServiceAuthentication, ISession, string> _validationMethod;
		public static Func<RemoteServiceAuthentication, ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// Atomic reference swap; Add and Remove compute the new combined delegate from the
				// value read just before.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		public static void AddValidationMethod(Func<RemoteServiceAuthentication, ISession, string> validationMethod)
		{
			// Combine treats a null current value as empty, so the first added validator becomes
			// the whole list.
			ValidationMethod = (Func<RemoteServiceAuthentication, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		public static void RemoveValidationMethod(Func<RemoteServiceAuthentication, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<RemoteServiceAuthentication, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
				
		private static Action<ISession, RemoteServiceAuthentication> _deletedMethod;
		public static Action<ISession, RemoteServiceAuthentication> DeletedMethod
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
		public static void AddDeletedMethod(Action<ISession, RemoteServiceAuthentication> deletedMethod)
		{
			DeletedMethod = (Action<ISession, RemoteServiceAuthentication>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		public static void RemoveDeletedMethod(Action<ISession, RemoteServiceAuthentication> deletedMethod)
		{
			DeletedMethod = (Action<ISession, RemoteServiceAuthentication>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
				
		private static Action<ISession, RemoteServiceAuthentication, string> _updatedMethod;
		public static Action<ISession, RemoteServiceAuthentication, string> UpdatedMethod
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
		public static void AddUpdatedMethod(Action<ISession, RemoteServiceAuthentication, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, RemoteServiceAuthentication, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		public static void RemoveUpdatedMethod(Action<ISession, RemoteServiceAuthentication, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, RemoteServiceAuthentication, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
				
		private static Action<ISession, RemoteServiceAuthentication> _savedMethod;
		public static Action<ISession, RemoteServiceAuthentication> SavedMethod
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
		public static void AddSavedMethod(Action<ISession, RemoteServiceAuthentication> savedMethod)
		{
			SavedMethod = (Action<ISession, RemoteServiceAuthentication>)Delegate.Combine(SavedMethod, savedMethod);
		}
		public static void RemoveSavedMethod(Action<ISession, RemoteServiceAuthentication> savedMethod)
		{
			SavedMethod = (Action<ISession, RemoteServiceAuthentication>)Delegate.Remove(SavedMethod, savedMethod);
		}
				
		void ILifecycle.OnLoad(ISession s, object id)
		{
			// store the session
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			// The session is stored before the virtual handler runs, so overrides and hooks can
			// use _session.
			OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			// store the session
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			OnSave();
			// Always NoVeto; only an exception thrown from OnSave or a hook stops the save.
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			// store the session
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			OnUpdate();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			// store the session
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			// if _version < 0 then mark this entity instance in memory deleted.
			long previousVersion = _version;
			// Marked deleted during OnDelete; on any exception the previous version is put back
			// before rethrowing, so a failed delete leaves the state unchanged.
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

		void IValidatable.Validate()
		{
			Validate();
		}

		protected virtual void OnLoad()
		{
		}
		protected virtual void OnSave()
		{
			// Records the concrete type name before the first save; for an already persistent
			// entity the stored value is kept.
			if (!this.IsEntityPersistent)
			{
				_entityTypeName= this.GetType().Name;
			}
			// For a new entity with empty Guids, a fresh Uuid is generated and Cuid takes the same
			// value.
			if (_uuid == Guid.Empty) _uuid = Guid.NewGuid();
			if (_cuid == Guid.Empty) _cuid = _uuid;

			if ( SavedMethod != null )
			{
				SavedMethod(_session, this);
			}
		}

		protected virtual void OnUpdate()
		{
			// Applies the same type-name rule on update, which only changes the value while
			// Version is not positive.
			if (!this.IsEntityPersistent)
			{
				_entityTypeName= this.GetType().Name;
			}
		}
		protected virtual void OnDelete()
		{
			// Validators run first, so a ValidationFailure cancels the delete before the hook runs
			// or the Project link is cleared.
			this.Validate();
			if ( DeletedMethod != null )
			{
				DeletedMethod(_session, this);
			}
			// Goes through the setter, so the Project removes this item from its authentications
			// collection.
			this.Project = null;
		}
		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				String validationResult = String.Empty;
				// Runs validators one at a time and joins their messages with newlines; any
				// non-empty combined text is thrown as one ValidationFailure.
				foreach (Func<RemoteServiceAuthentication, ISession, string> method in ValidationMethod.GetInvocationList().Cast<Func<RemoteServiceAuthentication, ISession, string>>())
				{
					validationResult += (String.IsNullOrEmpty(validationResult)?"":Environment.NewLine) +method(this,_session);
				}
				if (!String.IsNullOrEmpty(validationResult))
				{
					throw new ValidationFailure(validationResult);
				}
			}
		}
		
		public virtual void Remove()
		{
			// Deletes through the stored session only when persistent; transient or deleted
			// instances are left as they are.
			if (this.IsEntityPersistent)
			{
				if (this._session == null)
				{
					throw new Exception("_session is null.");
				}
				_session.Delete(this);
			}
		}

		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			// Skipped when no update hook is registered; otherwise every registered handler
			// receives the session, this entity and the property name.
			UpdatedMethod?.Invoke(_session, this, propertyName);
		}
	}  
}
