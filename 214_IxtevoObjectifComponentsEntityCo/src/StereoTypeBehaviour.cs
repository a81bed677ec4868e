#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	using System;
	using System.Collections.Generic;
	using NHibernate.Classic;
	using NHibernate.Proxy;
	using System.Linq;
	using System.Linq.Expressions;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices.AccessScope;
	using Ixtevo.RiaFramework.RiaAccessScopes;
	
	/// <summary>
	/// Links a stereotype to a state machine. Only the state machine side is kept two-way.
	/// </summary>
	[SemanticEntityName("StereoTypeBehaviour")]
	[GuaranteedAcceessKind(AccessKind.List)]
	public class StereoTypeBehaviour : IValidatable, ILifecycle
	{
	
		private long _id;
		/// <summary>
		/// Follows the same rule: 0 is transient, a positive value is persistent, and -1 means
		/// deleted.
		/// </summary>
		private long _version;
		/// <summary>
		/// Kept in memory only. Touch raises it for view refresh, independent of Version.
		/// </summary>
		private int _semanticVersion = 0;
		
		#region Standard values instantiation methods
		
		#endregion
		#region Standard instance methods
		
		/// <summary>This is the Id of the object</summary>
		public virtual long Id { get { return _id; } }
		
		/// <summary>This is the version stamp of the object</summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual long Version { get { return _version; } }
		
 		/// <summary>Notifies that the StereoTypeBehaviour has been changed (SemanticVersion increment).</summary>
		public virtual void Touch()
		{
			++_semanticVersion;
		}
		
		/// <summary>Semantic version let Diagram can refresh it's block from asymetric change.</summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual int SemanticVersion
		{
			get
			{
				return _semanticVersion;
			}
		}
		
				private Guid _uuid;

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
		#region  Persistent properties
		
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
	}}
		
		
		private Guid _cuid;
		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Cuid
	{
	get
	{
		return _cuid;
	}
	set
	{
		// Assigns only when the value differs. OnSave fills an empty Cuid from Uuid.
		if (_cuid != value)
					{
						_cuid = value;
					}
	}}
		
		
				private Guid _ouid;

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
		#region  Persistent references
		
		private IStereoType _stereoType;
		
		public virtual IStereoType StereoType
	{
		get
		{
			// A proxy is initialized and unwrapped so the concrete stereotype is returned.
			var proxyRef = _stereoType as INHibernateProxy;
			if (proxyRef != null)
			{
				var initializer = proxyRef.HibernateLazyInitializer;
				if (initializer.IsUninitialized)
					initializer.Initialize();
				return (IStereoType)initializer.GetImplementation();
			}
			return _stereoType;
		}
		set
		{
			// Only this reference changes. No collection on the stereotype is updated.
			if (_stereoType != value)
			{
				_stereoType = value;
			}
		}
	}
			
		private IStateMachine _stateMachine;
		
		public virtual IStateMachine StateMachine
	{
		get
		{
			// A proxy is initialized and unwrapped so the concrete state machine is returned.
			var proxyRef = _stateMachine as INHibernateProxy;
			if (proxyRef != null)
			{
				var initializer = proxyRef.HibernateLazyInitializer;
				if (initializer.IsUninitialized)
					initializer.Initialize();
				return (IStateMachine)initializer.GetImplementation();
			}
			return _stateMachine;
		}
		set
		{
			if (_stateMachine != value)
			{
				// Leave the old state machine's StereoTypeBehaviours collection before joining the
				// new one, so this behaviour is listed in only one.
				if (_stateMachine != null)
				{
					_stateMachine.InternalRemoveItemFromStereoTypeBehaviours(this);
				}
				_stateMachine = value;
				if (_stateMachine != null)
				{
					_stateMachine.InternalAddItemToStereoTypeBehaviours(this);
				}
			}
		}
	}
			
		#endregion
		#region  Equals and HashCode stuff
			/// <summary>
			/// Fully implements Equals taking into account NHibernate proxies as well.
			/// Note: Don't use this method for putting StereoTypeBehaviour in HashMaps or HashSets.
			/// </summary>
			public override bool Equals(Object obj)
			{
				StereoTypeBehaviour item = obj as StereoTypeBehaviour;
				if (item == null)
				{
					return false;
				}
		    // Two unsaved objects share Id 0, so they compare by reference. Otherwise equality is
		    // by Id.
		    if (IsEntityTransient && item.IsEntityTransient)
		    {
				return ReferenceEquals(this, item);
		    }
		    else
		    {
				return (this.Id == item.Id);
			}
			}

			/// <summary>Static operator overloading: ==</summary>
			public static bool operator ==(StereoTypeBehaviour item1, StereoTypeBehaviour item2)
			{
				// The static object.Equals avoids calling this operator recursively on null.
				return Equals(item1, null) ? Equals(item2, null) : item1.Equals(item2);
			}
			
			/// <summary>Static operator overloading: !=</summary>
			public static bool operator !=(StereoTypeBehaviour item1, StereoTypeBehaviour item2)
			{
				return !(item1 == item2);
			}


			/// <summary>
			/// Implements HashCode.
			/// </summary>
			public override int GetHashCode()
			{
				// For example
				// "Ixtevo.Objectif.Components.EntityComponent.Entities.StereoTypeBehaviour|7".
				// The value changes once Id is assigned.
				return (typeof(StereoTypeBehaviour).ToString() + "|" + Id).GetHashCode();
			}

		// IsTransient as required by Ixtevo.RiaFramework.DataLayer.RiaEntity.
		public virtual bool IsEntityTransient { get { return Version == 0; } }

		// IsPersistent as required by Ixtevo.RiaFramework.DataLayer.RiaEntity.
		public virtual bool IsEntityPersistent { get { return Version > 0; } }

		/// <summary>
		/// IsDeleted has to check the same flag that is set by the NHibernate ILifeCycle.OnDelete method.
		/// </summary>
		public virtual bool IsEntityDeleted { get { return Version < 0; } }
		#endregion
		#region The ILifecycle implementation
		void ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			// The session is stored for later use by callbacks, Validate and Remove.
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			OnLoad();
		}
		
		NHibernate.Classic.LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
		{
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			OnSave();
			// Never vetoes. A hook can stop the save only by throwing.
			return LifecycleVeto.NoVeto;
		}
		
		NHibernate.Classic.LifecycleVeto ILifecycle.OnUpdate(NHibernate.ISession s)
		{
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			OnUpdate();
			return LifecycleVeto.NoVeto;
		}
		
		NHibernate.Classic.LifecycleVeto ILifecycle.OnDelete(NHibernate.ISession s)
		{
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			// Marks the entity deleted before OnDelete, so the hooks see IsEntityDeleted as true.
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
		
		/// <summary>
		/// Shared by all instances. Validators chain as one multicast delegate.
		/// </summary>
		private static Func<StereoTypeBehaviour, NHibernate.ISession, string> _validationMethod;
		
		/// <summary>Validation method.</summary>
		// A static property (delegate) as in Eclipse Objectif.
		public static Func<StereoTypeBehaviour, NHibernate.ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The exchange is atomic, but Add and Remove read and then write, so concurrent
			// registration can lose an update.
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}
		public static void AddValidationMethod(Func<StereoTypeBehaviour, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = (Func<StereoTypeBehaviour, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		public static void RemoveValidationMethod(Func<StereoTypeBehaviour, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = (Func<StereoTypeBehaviour, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		#endregion
		#region The IValidatable implementation
		void IValidatable.Validate()
		{
			Validate();
		}
		#endregion
		#region  OnLoad, OnSave, OnUpdate and OnDelete methods
		
		/// <summary>
		/// OnLoad is called by NHibernate after the entity has been loaded.
		/// </summary>
		protected virtual void OnLoad()
		{
			
		}
		
		
		/// <summary>
		/// OnSave is called before inserting transient entities into the database.
		/// </summary>
		protected virtual void OnSave()
		{
			// A Uuid set by the caller is kept. A new one is created only when it is empty.
			if (_uuid == Guid.Empty)
			{
				_uuid = Guid.NewGuid();
			}
		
			if (_cuid == Guid.Empty)
			{
				// Must run after the Uuid step so Cuid copies the final value.
				_cuid = _uuid;
			}

			// A static property (delegate) as in Eclipse Objectif.
			if (SavedMethod != null)
			{ 
				SavedMethod(_session, this);
			}
		}
		
		/// <summary>
		/// OnUpdate is called before persistent entities are getting updated in the database.
		/// </summary>
		protected virtual void OnUpdate()
		{
			
		}
		
		/// <summary>
		/// OnDelete is called when an entity is deleted. This method also clears it references.
		/// </summary>
		protected virtual void OnDelete()
		{
			// A ValidationFailure here stops the delete before the callbacks run and before the
			// references are cleared.
			Validate();
			// A static property (delegate) as in Eclipse Objectif.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			
			// Goes through the setter so the behaviour leaves the state machine's collection.
			// Clearing StereoType changes only this side.
			StateMachine = null;
			StereoType = null;
		}
				
		/// <summary>
		/// This method should be manually triggered whenever you need to know if one of those methods will fail on this instance.
		/// This method will check all possible fields which might fail.
		/// This method will throw an NHibernate.Classic.ValidationFailure exception if something is wrong.
		/// </summary>
		virtual public void Validate()
		{
			// A static property (delegate) as in Eclipse Objectif.
			if (ValidationMethod != null)
			{
				string result = string.Empty;
				// Every validator in the chain is invoked and its message kept.
				foreach (Func<StereoTypeBehaviour, NHibernate.ISession, string> singleValidatorFunc in ValidationMethod.GetInvocationList().Cast<Func<StereoTypeBehaviour, NHibernate.ISession, string>>())
				{
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + singleValidatorFunc(this, _session);
				}
				// All validators returning null or empty means the check passes.
				if (!string.IsNullOrEmpty(result))
				{
					throw new ValidationFailure(result);
				}
			}
		}
		#endregion
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			if( UpdatedMethod != null)
			{
				UpdatedMethod( _session, this, propertyName);
			}
		}
	

        #pragma warning disable 1591

		protected NHibernate.ISession _session;

 
		/// <summary>
		/// Calling this method will physically remove the object within the underlying DBMS.
		/// </summary>
		/// <remarks> 
		/// A valid NHibernate ISession object must exist (NHibernate.ISession._session) or an exception will be thrown.
		/// </remarks>
        public virtual void Remove()
        {
			// Does nothing for transient or already deleted entities.
			if (IsEntityPersistent)
			{
				if (_session == null)
				{
					throw new Exception("_session is null.");
				}
                _session.Delete(this);
            }
        }
		
		/// <summary>
		/// Static, so it fires for every StereoTypeBehaviour deleted.
		/// </summary>
		private static Action<NHibernate.ISession, StereoTypeBehaviour> _deletedMethod;
		
		// A static property (delegate) as in Eclipse Objectif.
		public static Action<NHibernate.ISession, StereoTypeBehaviour> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}
		
		public static void AddDeletedMethod(Action<NHibernate.ISession, StereoTypeBehaviour> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, StereoTypeBehaviour>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<NHibernate.ISession, StereoTypeBehaviour> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, StereoTypeBehaviour>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		private static Action<NHibernate.ISession, StereoTypeBehaviour, string> _updatedMethod;
		
		// A static property (delegate) as in Eclipse Objectif.
		public static Action<NHibernate.ISession, StereoTypeBehaviour, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}
		
		public static void AddUpdatedMethod(Action<NHibernate.ISession, StereoTypeBehaviour, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, StereoTypeBehaviour, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, StereoTypeBehaviour, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, StereoTypeBehaviour, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Invoked from OnSave once the identifiers are set.
		/// </summary>
		private static Action<NHibernate.ISession, StereoTypeBehaviour> _savedMethod;
		
		// A static property (delegate) as in Eclipse Objectif.
		public static Action<NHibernate.ISession, StereoTypeBehaviour> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}
		
		public static void AddSavedMethod(Action<NHibernate.ISession, StereoTypeBehaviour> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, StereoTypeBehaviour> )Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<NHibernate.ISession, StereoTypeBehaviour > savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, StereoTypeBehaviour >)Delegate.Remove(SavedMethod, savedMethod);
		}

	}
}
#pragma warning restore 1591
