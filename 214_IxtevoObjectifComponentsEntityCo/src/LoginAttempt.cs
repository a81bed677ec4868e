using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;

#pragma warning disable 108, 109

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	#region Entities
	
	#region LoginAttempt

	/// <summary>
	/// Semantic entity name: 'LoginAttempt'.
	/// Description: 'LoginAttempt'.
	///
	/// </summary> 
	[SemanticEntityName("LoginAttempt")]
	[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
	public class LoginAttempt : ILifecycle, IValidatable
	{
		#region Attributes

		private long _id;
		private long _version;
			
		private int _semanticVersion;
								
		private System.Guid _uuid;
				
		private bool _stub;
		private System.Guid _ouid;
		private System.DateTime _loginAttemptDateTime;
		private bool _wasLoginAttemptSuccessful;
		private System.Guid _cuid;
		private string _clientIpAddress;
		private string _clientMachineName;
		private LoginClientKind _clientKind;
		private LoginAttemptHistory _loginAttemptHistory;
		#endregion
		#region Constructors

		/// <summary>
		/// Constructor for transient instances.
		/// </summary>
		public LoginAttempt()
		{
		}

		#endregion


		#region Primitive properties

		///<summary>
		///Semantic name: <c>Id</c>.
		///Identifies the entity in the persistent storage. A composite
		///id is a set of semantic properties decorated by the QueryId attribute.
		///CLR type: Int64.
		///Allows null: False.
		///</summary>		
		public virtual long Id
		{
			get
			{
				return _id;
			}
		}

		///<summary>
		///Semantic name: <c>Version</c>.
		///Identifies the version of the entity instance. It is used by the persistent storage
		///as an optimistic lock. Negative value indicates the instance has been deleted. 
		///0 indicates the instance is transient.
		///CLR type: Int64.
		///Allows null: False.
		///</summary>		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual long Version
		{
			get
			{
				return _version;
			}
		}
		/// <summary>
		/// Increments the version of the current instance.
		/// </summary>
		/// <remarks>Do not call unless you know what you are doing!</remarks>
		public virtual void Touch()
		{
			// Only the semantic counter is incremented; the persisted Version is unchanged.
			_semanticVersion += 1;
		}

		/// <summary>
		/// Semantic version of the current instance for Updated method invocation.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		protected internal virtual int SemanticVersion
		{
			get
			{
				return _semanticVersion;
			}
		}
		///<summary>
		///Semantic name: <c>Uuid</c>.
		///Cuid of the current version
		///CLR type: System.Guid.
		///Allows null: False.
		///</summary>		
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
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
		///<summary>
		///Semantic name: <c>Stub</c>.
		///When [Stub] is true, the attributes of the instance are not populated. Only "semantic identifier" attributes are populated, except for the [Version] attribute, which is always populated.
		///CLR type: Boolean.
		///Allows null: False.
		///</summary>		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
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
		///<summary>
		///Semantic name: <c>LoginAttemptDateTime</c>.
		///LoginAttemptDateTime
		///CLR type: DateTime.
		///Allows null: False.
		///</summary>		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.DateTime LoginAttemptDateTime
		{
			get
			{
				return _loginAttemptDateTime;
			}
			set
			{
				// The value is stored before callbacks run, so UpdatedMethod handlers see the new
				// value. The callback fires even when the value has not changed.
				_loginAttemptDateTime = value;
				InvokeUpdatedMethods("LoginAttemptDateTime");
			}
		}
		///<summary>
		///Semantic name: <c>Ouid</c>.
		///Ouid.
		///CLR type: System.Guid.
		///Allows null: False.
		///</summary>		
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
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
		///<summary>
		///Semantic name: <c>WasLoginAttemptSuccessful</c>.
		///WasLoginAttemptSuccessful
		///CLR type: Boolean.
		///Allows null: False.
		///</summary>		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual bool WasLoginAttemptSuccessful
		{
			get
			{
				return _wasLoginAttemptSuccessful;
			}
			set
			{
				_wasLoginAttemptSuccessful = value;
				InvokeUpdatedMethods("WasLoginAttemptSuccessful");
			}
		}
		///<summary>
		///Semantic name: <c>ClientIpAddress</c>.
		///ClientIpAddress
		///CLR type: String.
		///Allows null: False.
		///</summary>		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual string ClientIpAddress
		{
			get
			{
				return _clientIpAddress;
			}
			set
			{
				// The string is stored without validation. Null is accepted here, even though the
				// column is documented as not nullable.
				_clientIpAddress = value;
				InvokeUpdatedMethods("ClientIpAddress");
			}
		}
		///<summary>
		///Semantic name: <c>Cuid</c>.
		///Cuid.
		///CLR type: System.Guid.
		///Allows null: False.
		///</summary>		
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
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
		///<summary>
		///Semantic name: <c>ClientMachineName</c>.
		///ClientMachineName
		///CLR type: String.
		///Allows null: False.
		///</summary>		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual string ClientMachineName
		{
			get
			{
				return _clientMachineName;
			}
			set
			{
				_clientMachineName = value;
				InvokeUpdatedMethods("ClientMachineName");
			}
		}
		///<summary>
		///Semantic name: <c>ClientKind</c>.
		///Enumeration kind: 'LoginClientKind'.
		///CLR enum name: 'LoginClientKind'.
		///CLR type: Int32.
		///Allows null: False.
		///</summary>	
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual LoginClientKind ClientKind
		{
			get
			{
				return _clientKind;
			}
			set
			{
				_clientKind = value;
				InvokeUpdatedMethods("ClientKind");
			}
		}



		#endregion
		#region Filling methods
		
		///<summary>
		///LoginAttemptHistory.
		///</summary>
		public virtual LoginAttemptHistory LoginAttemptHistory
		{
			get
			{
				INHibernateProxy proxy = _loginAttemptHistory as INHibernateProxy;
#pragma warning disable 0219, 0168
				if (proxy != null)
				{
					ILazyInitializer li = proxy.HibernateLazyInitializer;
					if (li.IsUninitialized)
					{
						li.Initialize();
					}
					return (LoginAttemptHistory) li.GetImplementation();
				}
#pragma warning restore 0219, 0168
				return _loginAttemptHistory;
			}
			set
			{
				// The comparison uses the overloaded == operator, so a different instance with the
				// same persisted Id counts as unchanged and the collections are not touched.
				if (_loginAttemptHistory != value)
				{
                    if (_loginAttemptHistory != null)
					{
                        // The item is removed from the old history's list before the new one is
                        // added. This keeps each attempt in at most one history's LoginAttempts.
                        _loginAttemptHistory.InternalRemoveItemFromLoginAttempts(this);
					}
					_loginAttemptHistory = value;
					if (_loginAttemptHistory != null)
					{
                        _loginAttemptHistory.InternalAddItemToLoginAttempts(this);
					}
				}
			}
		}

		#endregion	

		#region Equals and GetHashCode


		///<summary>
		///See <see cref="Object.Equals"/>
		///</summary>
		public override bool Equals(object obj)
		{
			LoginAttempt obj2 = obj as LoginAttempt;
			if ((object) obj2 == null)
			{
				return false;
			}
			if (this.IsEntityTransient && obj2.IsEntityTransient)
			{
				return (this == (object) obj2);
			}
			return (this.Id == obj2.Id);
		}

		///<summary>
		///Verifies deep equality between two instances.
		///This module could be used by consulting/presenters with ValueType entities.
		///</summary>
		/// <param name="item1">Item to compare.</param>
		/// <param name="item2">Item to compare.</param>
		/// <returns>Tests deep equality of the parameters.</returns>
		public static bool operator == (LoginAttempt item1, LoginAttempt item2)
		{
			if ((object) item1 == null)
			{
				return  ((object) item2 == null);
			}
			return item1.Equals(item2);
		}

		///<summary>
		///Verifies deep inequality between two instances.
		///This module could be used by consulting/presenters with ValueType entities.
		///</summary>
		/// <param name="item1">Item to compare.</param>
		/// <param name="item2">Item to compare.</param>
		/// <returns>Tests deep inequality of the parameters.</returns>
		public static bool operator !=(LoginAttempt item1, LoginAttempt item2)
		{
			return !(item1 == item2);
		}

		///<summary>
		///See <see cref="Object.GetHashCode"/>
		///</summary>
		public override int GetHashCode()
		{	
			// The hash is built only from the type name and Id. Every transient attempt shares one
			// hash, which is Id 0.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.LoginAttempt|" + Id.ToString()).GetHashCode();
		}

		/// <summary>
		/// Verifies if instance is transient.
		/// </summary>
		/// <returns>true if this is a transient instance, false otherwise. 
		/// </returns>
		public virtual bool IsEntityTransient
		{
			get
			{
				return this.Version == 0L;
			}
		}

		/// <summary>
		/// Verifies if instance is persistent (is has been saved to the DB).
		/// </summary>
		/// <returns>true if this is a persistent instance, false otherwise.</returns>
		public virtual bool IsEntityPersistent
		{
			get
			{
				return this.Version > 0L;
			}
		}

		/// <summary>
		/// Verifies if instance has been deleted.
		/// </summary>
		/// <returns>true if this is an deleted instance, false otherwise.</returns>
		public virtual bool IsEntityDeleted
		{
			get
			{
				return this.Version < 0L;
			}
		}
		#endregion

		#region Nhibernate lifecycle
		protected ISession _session;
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

			// The version becomes negative before OnDelete, so IsEntityDeleted is true for the
			// callbacks. Remove then also treats the instance as non-persistent.
			long previousVersion = _version;
			_version = -1L;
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

		#region Event methods
		
		private static Func<LoginAttempt, ISession, string> _validationMethod;

		/// <summary>
		/// Represents ValidationMethod invocation list.
		/// </summary>
		public static Func<LoginAttempt, ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
                System.Threading.Interlocked.Exchange<Func<LoginAttempt, ISession, string>>(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Attach a validation method that will be invoked in OnDelete operation for the current item.
		/// </summary>
		/// <param name="validationMethod">The parameter validationMethod defines the invocation template that allows to check the current item for relative integrity before OnDelete().
		///</param>
		public static void AddValidationMethod(Func<LoginAttempt, ISession, string> validationMethod)
		{
			// Validators accumulate in a static list shared by all LoginAttempt instances. They
			// stay registered until removed.
			ValidationMethod = (Func<LoginAttempt, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}


		/// <summary>
		/// Removes an associated ValidationMethod.
		/// </summary>
		/// <param name = "validationMethod">
		/// The parameter validationMethod defines the invocation template that allows to check the current item for relative integrity before OnDelete().
		/// </param>
		public static void RemoveValidationMethod(Func<LoginAttempt, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<LoginAttempt, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}


		private static Action<ISession, LoginAttempt> _deletedMethod;

		/// <summary>
		/// Represents DeletedMethod invocation list.
		/// </summary>
		public static Action<ISession, LoginAttempt> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
                System.Threading.Interlocked.Exchange<Action<ISession, LoginAttempt>>(ref _deletedMethod, value);
			}
		}

		/// <summary>
		/// Attach a method that will be invoked in OnDelete operation for the current item.
		/// </summary>
		/// <param name="deletedMethod">The parameter deletedMethod defines the invocation template that allows to invoke other actions after OnDelete() operation.</param>
		public static void AddDeletedMethod(Action<ISession, LoginAttempt> deletedMethod)
		{
			DeletedMethod = (Action<ISession, LoginAttempt>)Delegate.Combine(DeletedMethod, deletedMethod);
		}


		/// <summary>
		/// Removes an associated DeletedMethod.
		/// </summary>
		/// <param name="deletedMethod">
		/// The parameter deletedMethod defines the invocation template that allows to invoke other actions after OnDelete() operation.
		/// </param>
		public static void RemoveDeletedMethod(Action<ISession, LoginAttempt> deletedMethod)
		{
			DeletedMethod = (Action<ISession, LoginAttempt>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		private static Action<ISession, LoginAttempt> _savedMethod;

		/// <summary>
		/// Represents SavedMethod invocation list.
		/// </summary>
		public static Action<ISession, LoginAttempt> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
                System.Threading.Interlocked.Exchange<Action<ISession, LoginAttempt>>(ref _savedMethod, value);
			}
		}

		/// <summary>
		/// Attach a method that will be invoked in OnSave operation for the current item.
		/// </summary>
		/// <param name="savedMethod">The parameter savedMethod defines the invocation template that allows to invoke other actions after OnSave() operation.</param>
		public static void AddSavedMethod(Action<ISession, LoginAttempt> savedMethod)
		{
			SavedMethod = (Action<ISession, LoginAttempt>)Delegate.Combine(SavedMethod, savedMethod);
		}


		/// <summary>
		/// Removes an associated SavedMethod.
		/// </summary>
		/// <param name="savedMethod">
		/// The parameter savedMethod defines the invocation template that allows to invoke other actions after OnSave() operation.
		/// </param>
		public static void RemoveSavedMethod(Action<ISession, LoginAttempt> savedMethod)
		{
			SavedMethod = (Action<ISession, LoginAttempt>)Delegate.Remove(SavedMethod, savedMethod);
		}

		private static Action<ISession, LoginAttempt, string> _updatedMethod;

		/// <summary>
		/// Represents UpdatedMethod invocation list.
		/// </summary>
		public static Action<ISession, LoginAttempt, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
                System.Threading.Interlocked.Exchange<Action<ISession, LoginAttempt, string>>(ref _updatedMethod, value);
			}
		}

		/// <summary>
		/// Attach a method that will be invoked in OnUpdate operation for the current item.
		/// </summary>
		/// <param name="updatedMethod">The parameter updatedMethod defines the invocation template that allows to invoke other actions after OnUpdate() operation.</param>
		public static void AddUpdatedMethod(Action<ISession, LoginAttempt, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, LoginAttempt, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}


		/// <summary>
		/// Removes an associated UpdatedMethod.
		/// </summary>
		/// <param name="updatedMethod">
		/// The parameter updatedMethod defines the invocation template that allows to invoke other actions after OnUpdate() operation.
		/// </param>
		public static void RemoveUpdatedMethod(Action<ISession, LoginAttempt, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, LoginAttempt, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Executes UpdatedMethod-s for the current item.
		/// </summary>
		/// <param name="propertyName">Name of the property being updated.</param>
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			// Callbacks receive _session, which is null until the session has loaded or saved this
			// instance, so handlers must handle a null session.
			var updatedMethod = UpdatedMethod;
			if (updatedMethod != null)
			{
				updatedMethod(_session, this, propertyName);
			}
		}
		#endregion

		#region NHibernate validation
		void IValidatable.Validate()
		{
			Validate();
		}
		#endregion

		#region Additional Validation

		/// <summary>
		/// Could be invoked by OnLoad method
		/// </summary>
		protected virtual void OnLoad()
		{
		}

		/// <summary>
		/// Could be invoked by OnSave method
		/// </summary>		
		protected virtual void OnSave()
		{
			
			// A Uuid set before save is kept. Otherwise a new one is generated, and Cuid copies it
			// when empty.
			if (_uuid == Guid.Empty)
			{
				_uuid = Guid.NewGuid();
			}
			
			if (_cuid == Guid.Empty)
			{
				_cuid = _uuid;
			}
			// A local copy stops a concurrent RemoveSavedMethod from nulling the list between the
			// check and the call.
			var savedMethod = SavedMethod;
			if (savedMethod != null)
			{
				savedMethod(_session, this);
			}
		}

		/// <summary>
		/// Could be invoked by OnUpdate method
		/// </summary>
		protected virtual void OnUpdate()
		{
		}

		/// <summary>
		/// Could be invoked by OnDelete method
		/// </summary>
		protected virtual void OnDelete()
		{
			// Validation runs before the DeletedMethod callbacks and before detaching. A
			// ValidationFailure stops the delete with the owner still set.
			Validate();
			var deletedMethod = DeletedMethod;
			if (deletedMethod != null)
			{
				deletedMethod(_session, this);
			}
			// Clearing the owner through the setter removes this attempt from the history's list.
			// If that history is already deleted, its list is left unchanged.
			LoginAttemptHistory = null;
		}

		///<summary>
		///Invokes ValidationMethod.
		///</summary>
		public virtual void Validate()
		{
			var validationMethod = ValidationMethod;
			if (validationMethod != null)
			{
				string validationMessage = String.Empty;
				// Every registered validator runs and its messages are joined with newlines. One
				// combined ValidationFailure is thrown, rather than stopping at the first failure.
				foreach (var method in validationMethod.GetInvocationList().Cast<Func<LoginAttempt, ISession, string>>())
				{
					// The messages are joined with a line break between them.
					validationMessage += (String.IsNullOrEmpty(validationMessage)
																	? ""
						                               				: System.Environment.NewLine) + method(this, _session);
				}
				if (!String.IsNullOrEmpty(validationMessage))
				{
					throw new ValidationFailure(validationMessage);
				}
			}
		}
		#endregion


        #region Remove method
        /// <summary>
        /// Removes current instance from the storage.
        /// </summary>
        public virtual void Remove()
        {
            // Only persisted instances are deleted through their session. Calling this on an
            // unsaved or deleted attempt does nothing, and no exception is thrown.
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
        #region Nullable properties
        #endregion
	}
	#endregion


	#endregion // Entities
}
#pragma warning restore 108, 109
