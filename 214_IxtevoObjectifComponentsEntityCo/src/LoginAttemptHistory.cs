using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using System.Collections.ObjectModel;
using NHibernate.Proxy;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;

#pragma warning disable 108, 109

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	#region Entities
	
	#region LoginAttemptHistory

	/// <summary>
	/// Semantic entity name: 'LoginAttemptHistory'.
	/// Description: 'LoginAttemptHistory'.
	///
	/// </summary> 
	[SemanticEntityName("LoginAttemptHistory")]
	[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
	public class LoginAttemptHistory : ILifecycle, IValidatable
	{
		#region Attributes

		/// <summary>
		/// Id and _version are never assigned in this class; only the persistence layer fills them,
		/// so a new instance keeps Id 0 and Version 0 until it is saved.
		/// </summary>
		private long _id;
		private long _version;
			
		private int _semanticVersion;
								
		private System.Guid _uuid;
				
		private bool _stub;
		private System.Guid _ouid;
		private System.Guid _cuid;
		private IList<LoginAttempt> _loginAttempts = new List<LoginAttempt>();

		private DatabaseUser _databaseUser;
		#endregion
		#region Constructors

		/// <summary>
		/// Constructor for transient instances.
		/// </summary>
		public LoginAttemptHistory()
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
		///LoginAttempts.
		///</summary>
		public virtual ReadOnlyCollection<LoginAttempt> LoginAttempts
		{
			get
			{
				// A fresh copy is built on each call, so callers cannot change _loginAttempts. Any
				// proxy in the list is initialized and unwrapped, so each element is the real
				// LoginAttempt.
				IList<LoginAttempt> tempLoginAttempts = new List<LoginAttempt>();
				for (int i = 0; i < _loginAttempts.Count; i++)
				{
					LoginAttempt temp = _loginAttempts[i];
					INHibernateProxy proxy = temp as INHibernateProxy;
#pragma warning disable 0219, 0168
					if (proxy != null)
					{
	                    ILazyInitializer li = proxy.HibernateLazyInitializer;
						if (li.IsUninitialized)
						{
							li.Initialize();
						}
						temp = (LoginAttempt) li.GetImplementation();
					}
#pragma warning restore 0219, 0168
					tempLoginAttempts.Add(temp);
				}
				return new ReadOnlyCollection<LoginAttempt>(tempLoginAttempts);
			}
		}



		#endregion
		#region Filling methods
		
		///<summary>
		///DatabaseUser.
		///</summary>
		public virtual DatabaseUser DatabaseUser
		{
			get
			{
				// A lazy proxy is unwrapped, so callers get the real DatabaseUser. Reading this
				// property may therefore load it from the session.
				INHibernateProxy proxy = _databaseUser as INHibernateProxy;
#pragma warning disable 0219, 0168
				if (proxy != null)
				{
					ILazyInitializer li = proxy.HibernateLazyInitializer;
					if (li.IsUninitialized)
					{
						li.Initialize();
					}
					return (DatabaseUser) li.GetImplementation();
				}
#pragma warning restore 0219, 0168
				return _databaseUser;
			}
			set
			{
				// A deleted history ignores reassignment. Otherwise detaching in OnDelete could
				// attach it to a new user.
				if (!IsEntityDeleted && _databaseUser != value)
				{
					if (_databaseUser != null)
					{
						// Before switching, the old user is told to drop this history, so that
						// user does not keep pointing here.
						_databaseUser.SetLoginAttemptHistory(null);
					}
					_databaseUser = value;
					if (value != null)
					{
						// prevent an endless recursive call              
						value.SetLoginAttemptHistory(this);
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
			LoginAttemptHistory obj2 = obj as LoginAttemptHistory;
			if ((object) obj2 == null)
			{
				return false;
			}
			// Two unsaved instances both have Id 0, so only reference identity can tell them
			// apart. As soon as either side is saved, equality compares Ids.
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
		public static bool operator == (LoginAttemptHistory item1, LoginAttemptHistory item2)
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
		public static bool operator !=(LoginAttemptHistory item1, LoginAttemptHistory item2)
		{
			return !(item1 == item2);
		}

		///<summary>
		///See <see cref="Object.GetHashCode"/>
		///</summary>
		public override int GetHashCode()
		{	
			// The hash depends only on the type name and Id. It stays stable after save only while
			// Id is unchanged. A transient instance hashes like any other with Id 0, so equality
			// still falls back to reference equality.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.LoginAttemptHistory|" + Id.ToString()).GetHashCode();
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

			// The version is set to -1 before OnDelete runs, so IsEntityDeleted is already true
			// inside OnDelete, in the DeletedMethod callbacks and in any setter they call.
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
		
		private static Func<LoginAttemptHistory, ISession, string> _validationMethod;

		/// <summary>
		/// Represents ValidationMethod invocation list.
		/// </summary>
		public static Func<LoginAttemptHistory, ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
                // Interlocked.Exchange publishes the new list atomically. Add and Remove still
                // read and then write without a lock, so concurrent registrations can overwrite
                // each other.
                System.Threading.Interlocked.Exchange<Func<LoginAttemptHistory, ISession, string>>(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Attach a validation method that will be invoked in OnDelete operation for the current item.
		/// </summary>
		/// <param name="validationMethod">The parameter validationMethod defines the invocation template that allows to check the current item for relative integrity before OnDelete().
		///</param>
		public static void AddValidationMethod(Func<LoginAttemptHistory, ISession, string> validationMethod)
		{
			// Delegate.Combine with a null current value returns the new delegate itself. Adding
			// the same delegate twice makes it run twice.
			ValidationMethod = (Func<LoginAttemptHistory, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}


		/// <summary>
		/// Removes an associated ValidationMethod.
		/// </summary>
		/// <param name = "validationMethod">
		/// The parameter validationMethod defines the invocation template that allows to check the current item for relative integrity before OnDelete().
		/// </param>
		public static void RemoveValidationMethod(Func<LoginAttemptHistory, ISession, string> validationMethod)
		{
			// Delegate.Remove drops the last occurrence only. Removing the final entry leaves the
			// list null.
			ValidationMethod = (Func<LoginAttemptHistory, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}


		private static Action<ISession, LoginAttemptHistory> _deletedMethod;

		/// <summary>
		/// Represents DeletedMethod invocation list.
		/// </summary>
		public static Action<ISession, LoginAttemptHistory> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
                System.Threading.Interlocked.Exchange<Action<ISession, LoginAttemptHistory>>(ref _deletedMethod, value);
			}
		}

		/// <summary>
		/// Attach a method that will be invoked in OnDelete operation for the current item.
		/// </summary>
		/// <param name="deletedMethod">The parameter deletedMethod defines the invocation template that allows to invoke other actions after OnDelete() operation.</param>
		public static void AddDeletedMethod(Action<ISession, LoginAttemptHistory> deletedMethod)
		{
			DeletedMethod = (Action<ISession, LoginAttemptHistory>)Delegate.Combine(DeletedMethod, deletedMethod);
		}


		/// <summary>
		/// Removes an associated DeletedMethod.
		/// </summary>
		/// <param name="deletedMethod">
		/// The parameter deletedMethod defines the invocation template that allows to invoke other actions after OnDelete() operation.
		/// </param>
		public static void RemoveDeletedMethod(Action<ISession, LoginAttemptHistory> deletedMethod)
		{
			DeletedMethod = (Action<ISession, LoginAttemptHistory>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		private static Action<ISession, LoginAttemptHistory> _savedMethod;

		/// <summary>
		/// Represents SavedMethod invocation list.
		/// </summary>
		public static Action<ISession, LoginAttemptHistory> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
                System.Threading.Interlocked.Exchange<Action<ISession, LoginAttemptHistory>>(ref _savedMethod, value);
			}
		}

		/// <summary>
		/// Attach a method that will be invoked in OnSave operation for the current item.
		/// </summary>
		/// <param name="savedMethod">The parameter savedMethod defines the invocation template that allows to invoke other actions after OnSave() operation.</param>
		public static void AddSavedMethod(Action<ISession, LoginAttemptHistory> savedMethod)
		{
			SavedMethod = (Action<ISession, LoginAttemptHistory>)Delegate.Combine(SavedMethod, savedMethod);
		}


		/// <summary>
		/// Removes an associated SavedMethod.
		/// </summary>
		/// <param name="savedMethod">
		/// The parameter savedMethod defines the invocation template that allows to invoke other actions after OnSave() operation.
		/// </param>
		public static void RemoveSavedMethod(Action<ISession, LoginAttemptHistory> savedMethod)
		{
			SavedMethod = (Action<ISession, LoginAttemptHistory>)Delegate.Remove(SavedMethod, savedMethod);
		}

		private static Action<ISession, LoginAttemptHistory, string> _updatedMethod;

		/// <summary>
		/// Represents UpdatedMethod invocation list.
		/// </summary>
		public static Action<ISession, LoginAttemptHistory, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
                System.Threading.Interlocked.Exchange<Action<ISession, LoginAttemptHistory, string>>(ref _updatedMethod, value);
			}
		}

		/// <summary>
		/// Attach a method that will be invoked in OnUpdate operation for the current item.
		/// </summary>
		/// <param name="updatedMethod">The parameter updatedMethod defines the invocation template that allows to invoke other actions after OnUpdate() operation.</param>
		public static void AddUpdatedMethod(Action<ISession, LoginAttemptHistory, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, LoginAttemptHistory, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}


		/// <summary>
		/// Removes an associated UpdatedMethod.
		/// </summary>
		/// <param name="updatedMethod">
		/// The parameter updatedMethod defines the invocation template that allows to invoke other actions after OnUpdate() operation.
		/// </param>
		public static void RemoveUpdatedMethod(Action<ISession, LoginAttemptHistory, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, LoginAttemptHistory, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Executes UpdatedMethod-s for the current item.
		/// </summary>
		/// <param name="propertyName">Name of the property being updated.</param>
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			// The list is copied into a local first, so a concurrent removal cannot null it
			// between the check and the call.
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
			
			// A Uuid is generated only when none was assigned, so a value set by the caller before
			// the first save is kept.
			if (_uuid == Guid.Empty)
			{
				_uuid = Guid.NewGuid();
			}
			
			// Cuid defaults to the Uuid, which is set just above, so it is never empty when
			// SavedMethod callbacks run.
			if (_cuid == Guid.Empty)
			{
				_cuid = _uuid;
			}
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
			// Validation runs before the DeletedMethod callbacks and before the user is detached.
			// A ValidationFailure thrown here stops the delete while the links are still intact.
			Validate();
			var deletedMethod = DeletedMethod;
			if (deletedMethod != null)
			{
				deletedMethod(_session, this);
			}
			// A user that is itself being deleted is left alone. Only a live user is told to drop
			// this history before the reference is cleared.
			if (_databaseUser != null && !_databaseUser.IsEntityDeleted)
			{
				_databaseUser.SetLoginAttemptHistory(null);
			}
			_databaseUser = null;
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
				// Each validator is called separately so all their messages are gathered. Invoking
				// the combined delegate would return only the last result.
				foreach (var method in validationMethod.GetInvocationList().Cast<Func<LoginAttemptHistory, ISession, string>>())
				{
					// The messages are joined with a line break between them.
					validationMessage += (String.IsNullOrEmpty(validationMessage)
																	? ""
						                               				: System.Environment.NewLine) + method(this, _session);
				}
				// Only a non-empty combined message counts as a failure. When every validator
				// returns null or empty, the check passes.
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
            // A transient or deleted instance is not passed to the session. On those this call
            // does nothing.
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
		
		///<summary>
		///Sets DatabaseUser.
		///</summary>
		protected internal virtual void SetDatabaseUser(DatabaseUser item)
		{
			
			// Passing null only clears the field. The previous user is not notified.
			if (item == null)
			{
				_databaseUser = null;
				return;
			}

			
			if (item != _databaseUser)
			{

				DatabaseUser oldItem = _databaseUser;
				_databaseUser = item;
				// The old user is detached only if it still points to this history and is not
				// deleted, which stops the two sides from clearing each other in a loop.
				if (oldItem != null && !oldItem.IsEntityDeleted && Equals(oldItem.LoginAttemptHistory))
				{
                    // prevent an endless recursive call
                    oldItem.SetLoginAttemptHistory(null);
				}

			}
		}

		
		///<summary>
		///Adds item to LoginAttempts, setting related properties  if necessary.
		///</summary>
		public virtual void AddItemToLoginAttempts(LoginAttempt item)
		{
			// Ownership is changed through the item's setter, which moves the item between
			// collections. When it already belongs here, nothing is done, so the item is not added
			// twice.
			if (item.LoginAttemptHistory != this)
			{
				// Attention: this also causes the item to be removed from the 
				// original collection, i.e. calls InternalRemoveItemFromLoginAttempts.
				item.LoginAttemptHistory = this;
			}
		}


		///<summary>
		///Internal. Adds item to LoginAttempts.
		///</summary>
		protected internal virtual void InternalAddItemToLoginAttempts(LoginAttempt item)
		{
			_loginAttempts.Add(item);
		}


		
		///<summary>
		///Removes item from LoginAttempts.
		///</summary>
		public virtual void RemoveItemFromLoginAttempts(LoginAttempt item)
		{
			// Once the history is deleted, its collection is frozen and removal requests are
			// ignored.
			if (IsEntityDeleted)
			{
				return;
			}
			// A deleted item has only its list entry removed. Its back-reference is not touched.
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromLoginAttempts(item);
				return;
			}
			if (item.LoginAttemptHistory == this)
			{
				// Attention: prevent an endless recursive call because line below 
				// invokes InternalRemoveItemFromLoginAttempts
				item.LoginAttemptHistory = null;
			}
		}


		///<summary>
		///Internal. Removes item from LoginAttempts.
		///</summary>
		protected internal virtual void InternalRemoveItemFromLoginAttempts(LoginAttempt item)
		{
			// The list of a deleted history is left unchanged; adds are still accepted.
			if (!IsEntityDeleted)
			{
				_loginAttempts.Remove(item);
			}
		}		
        #region Nullable properties
        #endregion
	}
	#endregion


	#endregion // Entities
}
#pragma warning restore 108, 109
