namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// AuthenticatedClient
	/// </summary>
	[global::Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute("AuthenticatedClient")]
	[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
	public class AuthenticatedClient : global::NHibernate.Classic.ILifecycle, global::NHibernate.Classic.IValidatable
	{
		/// <summary>
		/// Id field.
		/// </summary>
		private long _id;
		
		/// <summary>
		/// Version field.
		/// </summary>
		private long _version;
		
		/// <summary>
		/// SemanticVersion field.
		/// </summary>
		private int _semanticVersion;

		/// <summary>
		/// Name field.
		/// </summary>
		private string _name;

		/// <summary>
		/// AuthenticationCode field.
		/// </summary>
		private long _authenticationCode;

		/// <summary>
		/// AuthenticationToken field.
		/// </summary>
		private string _authenticationToken;
		
		/// <summary>
		/// DatabaseUser field.
		/// </summary>
		private DatabaseUser _databaseUser;
		
		/// <summary>
		/// The session the entity is attached to.
		/// </summary>
		protected global::NHibernate.ISession _session;
		
		#region NHibernate constructors

		/// <summary>
		/// Exists to support NHibernate proxying of the AuthenticatedClient. Do not use.
		/// </summary>
		public AuthenticatedClient()
		{
		}

		#endregion NHibernate constructors
		
		/// <summary>
		/// Id property.
		/// </summary>
		public virtual long Id
		{
			get { return this._id; }
		}
		
		/// <summary>
		/// Version property.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		public virtual long Version
		{
			get { return this._version; }
		}
		
		/// <summary>
		/// Call this method to signal that a change has occurred that is not detectable by application of semantic versioning.
		/// </summary>
		public virtual void Touch()
		{
			// Unchecked so the counter wraps from int.MaxValue to int.MinValue instead of
			// throwing.
			unchecked
			{
				this._semanticVersion++;
			}
		}
		
		/// <summary>
		/// Indicates in which state the AuthenticatedClient currently is.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual int SemanticVersion
		{
			get { return this._semanticVersion; }
		}
		
		/// <summary>
		/// Name property.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		public virtual string Name
		{
			get
			{
				return this._name;
			}
			// The setter always raises UpdatedMethod, even when the value does not change.
			set
			{
				this._name = value;
				this.InvokeUpdatedMethods("Name");
			}
		}
		
		/// <summary>
		/// AuthenticationCode property.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		public virtual long AuthenticationCode
		{
			get
			{
				return this._authenticationCode;
			}
			set
			{
				this._authenticationCode = value;
				this.InvokeUpdatedMethods("AuthenticationCode");
			}
		}
		
		/// <summary>
		/// AuthenticationToken property.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		public virtual string AuthenticationToken
		{
			get
			{
				return this._authenticationToken;
			}
			set
			{
				this._authenticationToken = value;
				this.InvokeUpdatedMethods("AuthenticationToken");
			}
		}
		
		/// <summary>
		/// DatabaseUser property.
		/// </summary>
		public virtual DatabaseUser DatabaseUser
		{
			get
			{
				global::NHibernate.Proxy.INHibernateProxy proxy = this._databaseUser as global::NHibernate.Proxy.INHibernateProxy;
				if (proxy != null)
				{
					global::NHibernate.Proxy.ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (DatabaseUser)lazyInitializer.GetImplementation();
				}
				return this._databaseUser;
			}
			set
			{
				// Reference check stops a repeated assignment from removing and re-adding this
				// client in the owner's collection.
				if (!object.ReferenceEquals(this._databaseUser, value))
				{
					// The old owner is told first, while _databaseUser still points at it; after
					// the assignment it could no longer be reached.
					if (this._databaseUser != null)
					{
						this._databaseUser.InternalRemoveItemFromAuthenticatedClients(this);
					}
					this._databaseUser = value;
					if (this._databaseUser != null)
					{
						this._databaseUser.InternalAddItemToAuthenticatedClients(this);
					}
				}
			}
		}
		
		/// <summary>
		/// Determines whether this instance equals another AuthenticatedClient with regards to Id. If both instances are transient, then reference equality is used.
		/// </summary>
		public override bool Equals(object obj)
		{
			AuthenticatedClient item = obj as AuthenticatedClient;
			if (object.ReferenceEquals(item, null))
			{
				return false;
			}
			// Two unsaved instances have no meaningful Id yet, so only identity can tell them
			// apart.
			if (this.IsEntityTransient && item.IsEntityTransient)
			{
				return object.ReferenceEquals(this, item);
			}
			// Otherwise equality is by Id alone, so a loaded instance and its proxy compare equal.
			bool returnValue = this.Id == item.Id;
			return returnValue;
		}
		
		/// <summary>
		/// Determines whether item1 equals item2.
		/// </summary>
		public static bool operator ==(AuthenticatedClient item1, AuthenticatedClient item2)
		{
			// Handles a null left side without calling Equals on it; null == null is true.
			if (!object.ReferenceEquals(item1, null))
			{
				return item1.Equals(item2);
			}
			return object.ReferenceEquals(item2, null);
		}
		
		/// <summary>
		/// Determines whether item1 does not equal item2.
		/// </summary>
		public static bool operator !=(AuthenticatedClient item1, AuthenticatedClient item2)
		{
			return (!(item1 == item2));
		}
		
		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		public override int GetHashCode()
		{
			// The hash follows Id, so an instance placed in a hash-based set before its Id is
			// assigned will sit in the wrong bucket afterwards.
			int returnValue = ("Ixtevo.Objectif.Components.EntityComponent.Entities.AuthenticatedClient|" + this.Id.ToString()).GetHashCode();
			return returnValue;
		}
		
		/// <summary>
		/// Gets a value indicating whether this instance is transient.
		/// </summary>
		public virtual bool IsEntityTransient
		{
			// Version encodes the state: 0 is unsaved, above 0 is stored, below 0 is deleted (set
			// by OnDelete).
			get { return this.Version == 0; }
		}
		
		/// <summary>
		/// Gets a value indicating whether this instance is persistent.
		/// </summary>
		public virtual bool IsEntityPersistent
		{
			get { return this.Version > 0; }
		}
		
		/// <summary>
		/// Gets a value indicating whether this instance is deleted.
		/// </summary>
		public virtual bool IsEntityDeleted
		{
			get { return this.Version < 0; }
		}
		
		/// <summary>
		/// Simulates a NHibernate Lifecycle OnLoad event. Note that the event gets triggered after property values have been loaded.
		/// </summary>
		void global::NHibernate.Classic.ILifecycle.OnLoad(global::NHibernate.ISession s, object id)
		{
			// Each lifecycle hook records the session so later handlers, Validate and Remove use
			// the session that loaded or saved this entity.
			if (!object.ReferenceEquals(this._session, s))
			{
				this._session = s;
			}
			this.OnLoad();
		}
		
		/// <summary>
		/// Simulates a NHibernate Lifecycle OnSave event.
		/// </summary>
		global::NHibernate.Classic.LifecycleVeto global::NHibernate.Classic.ILifecycle.OnSave(global::NHibernate.ISession s)
		{
			if (!object.ReferenceEquals(this._session, s))
			{
				this._session = s;
			}
			this.OnSave();
			return global::NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		
		/// <summary>
		/// Simulates a NHibernate Lifecycle OnUpdate event.
		/// </summary>
		global::NHibernate.Classic.LifecycleVeto global::NHibernate.Classic.ILifecycle.OnUpdate(global::NHibernate.ISession s)
		{
			if (!object.ReferenceEquals(this._session, s))
			{
				this._session = s;
			}
			this.OnUpdate();
			return global::NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		
		/// <summary>
		/// Simulates a NHibernate Lifecycle OnDelete event.
		/// </summary>
		global::NHibernate.Classic.LifecycleVeto global::NHibernate.Classic.ILifecycle.OnDelete(global::NHibernate.ISession s)
		{
			if (!object.ReferenceEquals(this._session, s))
			{
				this._session = s;
			}
			// Marked deleted before OnDelete runs, so handlers already see IsEntityDeleted as
			// true.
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
			return global::NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		
		/// <summary>
		/// The delegate used by ValidationMethod.
		/// </summary>
		/// <param name="target">The instance of the entity on which the validation method is called.</param>
		/// <param name="model">The parameter holding the instance of the domain contract context needed by an implementatin of this delegate.</param>
		/// <returns>A string holding the validation message. Or empty string, or null if validation succeeded.</returns>
		/// <remarks>
		/// Warning: Model will be null if called within an entity or session event or property update.
		/// </remarks>
		private static global::System.Func<AuthenticatedClient, global::NHibernate.ISession, string> _validationMethod;
		
		/// <summary>
		/// ValidationMethod event.
		/// </summary>
		public static global::System.Func<AuthenticatedClient, global::NHibernate.ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The field is swapped atomically; readers take a local copy before invoking, so a
			// concurrent removal cannot null it mid-call.
			private set { global::System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}
		
		/// <summary>
		/// Method for adding a new method to be invoked as an actual ValidationMethod.
		/// </summary>
		/// <param name="validationMethod">The method to be added to the ValidationMethod delegates.</param>
		public static void AddValidationMethod(global::System.Func<AuthenticatedClient, global::NHibernate.ISession, string> validationMethod)
		{
			// Combine appends, so handlers run in registration order; adding the same delegate
			// twice makes it run twice.
			ValidationMethod = (global::System.Func<AuthenticatedClient, global::NHibernate.ISession, string>)global::System.Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		/// <summary>
		/// Method for removing a method from being invoked as an actual ValidationMethod.
		/// </summary>
		/// <param name="validationMethod">The method to be removed from the ValidationMethod delegates.</param>
		public static void RemoveValidationMethod(global::System.Func<AuthenticatedClient, global::NHibernate.ISession, string> validationMethod)
		{
			// Remove drops the last matching registration only; with none registered it leaves the
			// list unchanged.
			ValidationMethod = (global::System.Func<AuthenticatedClient, global::NHibernate.ISession, string>)global::System.Delegate.Remove(ValidationMethod, validationMethod);
		}
		
		/// <summary>
		/// The delegate used by DeletedMethod.
		/// </summary>
		/// <param name="target">The instance of the entity on which the delete method is called.</param>
		/// <param name="model">The parameter holding the instance of the domain contract context needed by an implementatin of this delegate.</param>
		/// <remarks>
		/// Warning: Model will be null if called within an entity or session event or property update.
		/// </remarks>
		private static global::System.Action<global::NHibernate.ISession, AuthenticatedClient> _deletedMethod;
		
		/// <summary>
		/// DeletedMethod event.
		/// </summary>
		public static global::System.Action<global::NHibernate.ISession, AuthenticatedClient> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { global::System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}
		
		/// <summary>
		/// Method for adding a new method to be invoked as an actual DeletedMethod.
		/// </summary>
		/// <param name="deletedMethod">The method to be added to the DeletedMethod delegates.</param>
		public static void AddDeletedMethod(global::System.Action<global::NHibernate.ISession, AuthenticatedClient> deletedMethod)
		{
			DeletedMethod = (global::System.Action<global::NHibernate.ISession, AuthenticatedClient>)global::System.Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Method for removing a method from being invoked as an actual DeletedMethod.
		/// </summary>
		/// <param name="deletedMethod">The method to be removed from the DeletedMethod delegates.</param>
		public static void RemoveDeletedMethod(global::System.Action<global::NHibernate.ISession, AuthenticatedClient> deletedMethod)
		{
			DeletedMethod = (global::System.Action<global::NHibernate.ISession, AuthenticatedClient>)global::System.Delegate.Remove(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// The delegate used by SavedMethod.
		/// </summary>
		/// <param name="target">The instance of the entity on which the save method is called.</param>
		/// <param name="model">The parameter holding the instance of the domain contract context needed by an implementatin of this delegate.</param>
		/// <remarks>
		/// Warning: Model will be null if called within an entity or session event or property update.
		/// </remarks>
		private static global::System.Action<global::NHibernate.ISession, AuthenticatedClient> _savedMethod;
		
		/// <summary>
		/// SavedMethod event.
		/// </summary>
		public static global::System.Action<global::NHibernate.ISession, AuthenticatedClient> SavedMethod
		{
			get { return _savedMethod; }
			private set { global::System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}
		
		/// <summary>
		/// Method for adding a new method to be invoked as an actual SavedMethod.
		/// </summary>
		/// <param name="savedMethod">The method to be added to the SavedMethod delegates.</param>
		public static void AddSavedMethod(global::System.Action<global::NHibernate.ISession, AuthenticatedClient> savedMethod)
		{
			SavedMethod = (global::System.Action<global::NHibernate.ISession, AuthenticatedClient>)global::System.Delegate.Combine(SavedMethod, savedMethod);
		}
		
		/// <summary>
		/// Method for removing a method from being invoked as an actual SavedMethod.
		/// </summary>
		/// <param name="savedMethod">The method to be removed from the SavedMethod delegates.</param>
		public static void RemoveSavedMethod(global::System.Action<global::NHibernate.ISession, AuthenticatedClient> savedMethod)
		{
			SavedMethod = (global::System.Action<global::NHibernate.ISession, AuthenticatedClient>)global::System.Delegate.Remove(SavedMethod, savedMethod);
		}
		
		/// <summary>
		/// The delegate used by UpdatedMethod.
		/// </summary>
		/// <param name="target">The instance of the entity on which the update method is called.</param>
		/// <param name="model">The parameter holding the instance of the domain contract context needed by an implementation of this delegate.</param>
		/// <param name="propertyName">The name of the property that has been updated.</param>
		/// <remarks>
		/// Warning: Model will be null if called within an entity or session event or property update.
		/// </remarks>
		private static global::System.Action<global::NHibernate.ISession, AuthenticatedClient, string> _updatedMethod;
		
		/// <summary>
		/// UpdatedMethod event.
		/// </summary>
		public static global::System.Action<global::NHibernate.ISession, AuthenticatedClient, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { global::System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}
		
		/// <summary>
		/// Method for adding a new method to be invoked as an actual UpdatedMethod.
		/// </summary>
		/// <param name="updatedMethod">The method to be added to the UpdatedMethod delegates.</param>
		public static void AddUpdatedMethod(global::System.Action<global::NHibernate.ISession, AuthenticatedClient, string> updatedMethod)
		{
			UpdatedMethod = (global::System.Action<global::NHibernate.ISession, AuthenticatedClient, string>)global::System.Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		
		/// <summary>
		/// Method for removing a method from being invoked as an actual UpdatedMethod.
		/// </summary>
		/// <param name="updatedMethod">The method to be removed from the UpdatedMethod delegates.</param>
		public static void RemoveUpdatedMethod(global::System.Action<global::NHibernate.ISession, AuthenticatedClient, string> updatedMethod)
		{
			UpdatedMethod = (global::System.Action<global::NHibernate.ISession, AuthenticatedClient, string>)global::System.Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		/// <summary>
		/// Invokes actual property update methods registered to the UpdatedMethod event.
		/// </summary>
		/// <param name="propertyName">The name of the updated property.</param>
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			// Handlers get _session, which stays null until NHibernate loads or saves this entity.
			var invocationList = UpdatedMethod;
			if (invocationList != null)
			{
				invocationList(this._session, this, propertyName);
			}
		}
		
		/// <summary>
		/// Simulates a NHibernate Lifecycle Validatable method
		/// </summary>
		void global::NHibernate.Classic.IValidatable.Validate()
		{
			this.Validate();
		}
		
		/// <summary>
		/// Implementation of the NHibernate Lifecycle OnLoad method.
		/// </summary>
		protected virtual void OnLoad()
		{
		}
		
		/// <summary>
		/// Implementation of the NHibernate Lifecycle OnSave method.
		/// </summary>
		protected virtual void OnSave()
		{
			var invocationList = SavedMethod;
			if (invocationList != null)
			{
				invocationList(this._session, this);
			}
		}
		
		/// <summary>
		/// Implementation of the NHibernate Lifecycle OnUpdate method.
		/// </summary>
		protected virtual void OnUpdate()
		{
		}
		
		/// <summary>
		/// Implementation of the NHibernate Lifecycle OnDelete method.
		/// </summary>
		protected virtual void OnDelete()
		{
			// Validation runs first so a failure throws before delete handlers run and before the
			// owner link is cleared.
			this.Validate();
			var invocationList = DeletedMethod;
			if (invocationList != null)
			{
				invocationList(this._session, this);
			}
			// Cleared last so delete handlers still see the owning user; the setter also removes
			// this client from the user's collection.
			this.DatabaseUser = null;
		}
		
		/// <summary>
		/// Validates the entity during NHibernate event handling.
		/// </summary>
		public virtual void Validate()
		{
			var invocationList = ValidationMethod;
			if (invocationList != null)
			{
				var builder = new System.Text.StringBuilder();
				// Each registered validator is called separately so every message is collected
				// instead of only the last return value.
				foreach (var validationMethod in invocationList.GetInvocationList().Cast<global::System.Func<AuthenticatedClient, global::NHibernate.ISession, string>>())
				{
					// A newline goes before each result once text exists; null or empty results
					// add nothing of their own. Example: results "A", null, "B" give "A", newline,
					// newline, "B".
					builder.Append((string.IsNullOrEmpty(builder.ToString()) ? string.Empty : global::System.Environment.NewLine) + validationMethod(this, this._session));
				}
				var errorMessage = builder.ToString();
				// Any non-empty combined text fails validation; null or empty from every validator
				// passes.
				if (!string.IsNullOrEmpty(errorMessage))
				{
					throw new global::NHibernate.Classic.ValidationFailure(errorMessage);
				}
			}
		}
		
		/// <summary>
		/// Marks this instance as removed. Note that deleted instances that share identity with new instances will cause NHibernate exceptions when saving the new instance.
		/// </summary>
		public virtual void Remove()
		{
			// Only stored entities are deleted; for an unsaved or already deleted instance this
			// does nothing.
			if (this.IsEntityPersistent)
			{
				if (this._session == null)
				{
					throw new System.Exception("_session is null.");
				}
				this._session.Delete(this);
			}
		}
	}
}
