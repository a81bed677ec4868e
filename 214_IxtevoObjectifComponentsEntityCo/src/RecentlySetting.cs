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
	
	/// <summary>
	/// Persisted record of a recently used setting. It hangs off two elements and a setting group,
	/// and keeps each of their collections in step with its own references.
	/// </summary>
	[SemanticEntityName("RecentlySetting")]
	[RemovableEntity(RemovableEntityKind.ReferenceOfElement, SemanticElementReferenceKind.ForeignKey)]
	public class RecentlySetting : ILifecycle, IValidatable
	{
	
		/// <summary>
		/// Assigned by the persistence layer, so it stays 0 until the entity is saved.
		/// </summary>
		private long _id;
		/// <summary>
		/// 0 means transient, a positive value means persistent, and -1 is set by OnDelete. The
		/// IsEntity* properties below read these states.
		/// </summary>
		private long _version;
		/// <summary>
		/// Kept in memory only and separate from Version. Touch raises it so views can notice
		/// changes that are not persisted.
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
		
 		/// <summary>Notifies that the RecentlySetting has been changed (SemanticVersion increment).</summary>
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
		// Assigns only on a real change. OnSave fills an empty Cuid from Uuid.
		if (_cuid != value)
					{
						_cuid = value;
					}
	}}
		
		
			private System.DateTime _settingTime;

			
		    public virtual System.DateTime SettingTime
			{
				get
				{
					return _settingTime;
				}
				set
				{ 
					_settingTime = value;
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
		
				private bool _isDefaultSetting;

		    public virtual bool IsDefaultSetting
			{
				get
				{
					return _isDefaultSetting;
				}
				set
				{ 
					_isDefaultSetting = value;
				}
			}
		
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
		
		private IElement _settingContextElement;
		
		public virtual IElement SettingContextElement
	{
		get
		{
			// A lazy proxy is initialized and unwrapped, so callers always get the concrete
			// element and type checks on it work.
			var proxyRef = _settingContextElement as INHibernateProxy;
			if (proxyRef != null)
			{
				var initializer = proxyRef.HibernateLazyInitializer;
				if (initializer.IsUninitialized)
					initializer.Initialize();
				return (IElement)initializer.GetImplementation();
			}
			return _settingContextElement;
		}
		set
		{
			// The equality guard stops a repeated assignment from removing and re-adding this
			// setting in the element's collection.
			if (_settingContextElement != value)
			{
				// Detach from the old element before switching, so this setting is never listed in
				// two elements' SettingContexts at once.
				if (_settingContextElement != null)
				{
					_settingContextElement.InternalRemoveItemFromSettingContexts(this);
				}
				_settingContextElement = value;
				// Assigning null only detaches, so OnDelete can clear the reference this way.
				if (_settingContextElement != null)
				{
					_settingContextElement.InternalAddItemToSettingContexts(this);
				}
			}
		}
	}
			
		private IElement _recentlySettingElement;
		
		public virtual IElement RecentlySettingElement
	{
		get
		{
			var proxyRef = _recentlySettingElement as INHibernateProxy;
			if (proxyRef != null)
			{
				var initializer = proxyRef.HibernateLazyInitializer;
				if (initializer.IsUninitialized)
					initializer.Initialize();
				return (IElement)initializer.GetImplementation();
			}
			return _recentlySettingElement;
		}
		set
		{
			// The same two-way rule as SettingContextElement, applied to the element's
			// RecentlySettings collection.
			if (_recentlySettingElement != value)
			{
				if (_recentlySettingElement != null)
				{
					_recentlySettingElement.InternalRemoveItemFromRecentlySettings(this);
				}
				_recentlySettingElement = value;
				if (_recentlySettingElement != null)
				{
					_recentlySettingElement.InternalAddItemToRecentlySettings(this);
				}
			}
		}
	}
			
		private SettingGroup _settingGroup;
		
		public virtual SettingGroup SettingGroup
	{
		get
		{
			var proxyRef = _settingGroup as INHibernateProxy;
			if (proxyRef != null)
			{
				var initializer = proxyRef.HibernateLazyInitializer;
				if (initializer.IsUninitialized)
					initializer.Initialize();
				return (SettingGroup)initializer.GetImplementation();
			}
			return _settingGroup;
		}
		set
		{
			// The same two-way rule, applied to the group's RecentlySettings collection.
			if (_settingGroup != value)
			{
				if (_settingGroup != null)
				{
					_settingGroup.InternalRemoveItemFromRecentlySettings(this);
				}
				_settingGroup = value;
				if (_settingGroup != null)
				{
					_settingGroup.InternalAddItemToRecentlySettings(this);
				}
			}
		}
	}
			
		#endregion
		#region  One-to-many traversing properties
		
			#endregion
		#region  Equals and HashCode stuff
			/// <summary>
			/// Fully implements Equals taking into account NHibernate proxies as well.
			/// Note: Don't use this method for putting RecentlySetting in HashMaps or HashSets.
			/// </summary>
			public override bool Equals(Object obj)
			{
				RecentlySetting item = obj as RecentlySetting;
				if (item == null)
				{
					return false;
				}
		    // Two unsaved objects both have Id 0, so they are equal only if they are the same
		    // instance. Once either object has a version, equality is by Id.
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
			public static bool operator ==(RecentlySetting item1, RecentlySetting item2)
			{
				// The static object.Equals is used for the null test, so this operator does not
				// call itself.
				return Equals(item1, null) ? Equals(item2, null) : item1.Equals(item2);
			}
			
			/// <summary>Static operator overloading: !=</summary>
			public static bool operator !=(RecentlySetting item1, RecentlySetting item2)
			{
				return !(item1 == item2);
			}


			/// <summary>
			/// Implements HashCode.
			/// </summary>
			public override int GetHashCode()
			{
				// Uses the full type name plus Id, for example
				// "Ixtevo.Objectif.Components.EntityComponent.Entities.RecentlySetting|42". The
				// value changes when Id is assigned on save.
				return (typeof(RecentlySetting).ToString() + "|" + Id).GetHashCode();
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
			// The session is stored so that callbacks, Validate and Remove can use it after
			// NHibernate hands the entity back.
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			OnLoad();
		}
		
		Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind _patternExecutionKind;
public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind PatternExecutionKind
			{
				get
				{
					return _patternExecutionKind;
				}
				set
				{ 
					// Raises the update callbacks on every assignment, including one that leaves
					// the value unchanged.
					_patternExecutionKind = value;
InvokeUpdatedMethods("PatternExecutionKind");
				}
			}
		NHibernate.Classic.LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
		{
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			OnSave();
			// Never vetoes. A failing OnSave stops the save by throwing.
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
			// Sets the deleted flag before the hooks run, so IsEntityDeleted is already true
			// inside them.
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
		/// Shared by every RecentlySetting. Several validators can be chained into one multicast
		/// delegate.
		/// </summary>
		private static Func<RecentlySetting, NHibernate.ISession, string> _validationMethod;
		
		/// <summary>Validation method.</summary>
		// A static property (delegate) as in Eclipse Objectif.
		public static Func<RecentlySetting, NHibernate.ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The swap is atomic, but Add and Remove read and then write, so two registrations
			// made at the same moment can overwrite each other.
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}
		public static void AddValidationMethod(Func<RecentlySetting, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = (Func<RecentlySetting, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		public static void RemoveValidationMethod(Func<RecentlySetting, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = (Func<RecentlySetting, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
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
			// A Uuid is generated only when none was set, so a Uuid given by the caller is kept.
			if (_uuid == Guid.Empty)
			{
				_uuid = Guid.NewGuid();
			}
		
			if (_cuid == Guid.Empty)
			{
				// Runs after the Uuid step, so an unset Cuid takes the final Uuid.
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
			// Validation runs first. A ValidationFailure aborts the delete before the callbacks
			// run and before any reference is cleared.
			Validate();
			// A static property (delegate) as in Eclipse Objectif.
			if (DeletedMethod != null)
			{
				// Delete callbacks still see the references intact. They are cleared only
				// afterwards.
				DeletedMethod(_session, this);
			}
			
			// Clearing through the setters also takes this setting out of each owner's collection.
			SettingGroup = null;
			SettingContextElement = null;
			RecentlySettingElement = null;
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
				// Each validator is called separately so that every message is collected, not only
				// the last delegate's return value.
				foreach (Func<RecentlySetting, NHibernate.ISession, string> singleValidatorFunc in ValidationMethod.GetInvocationList().Cast<Func<RecentlySetting, NHibernate.ISession, string>>())
				{
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + singleValidatorFunc(this, _session);
				}
				// Validators that all return null or empty pass. Any other text raises one
				// ValidationFailure holding the combined messages.
				if (!string.IsNullOrEmpty(result))
				{
					throw new ValidationFailure(result);
				}
			}
		}
		#endregion
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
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
			// A transient or deleted entity is left untouched, with no error.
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
		/// Returns SettingContextElement reference unproxied.
		/// </summary>
		public virtual T GetSettingContextElementAs<T>()
		{
			var tmp = _settingContextElement;
			object result = tmp;
			// A proxy is reloaded through the session by Id and unproxied. Without a session the
			// raw field is used as it is.
			if (tmp is INHibernateProxy && _session != null)
			{
				result = _session.Get<T>(tmp.Id);
				if (result != null)
				{
					result = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
				}
			}
			
			// A reference that is not of type T returns default(T) instead of throwing.
			if(result is T)
			{
			return (T)result;
			}
			else
			{
			return default(T);
			}
		}

		/// <summary>
		/// Returns RecentlySettingElement reference unproxied.
		/// </summary>
		public virtual T GetRecentlySettingElementAs<T>()
		{
			var tmp = _recentlySettingElement;
			object result = tmp;
			if (tmp is INHibernateProxy && _session != null)
			{
				// The same reload-and-unproxy path as GetSettingContextElementAs.
				result = _session.Get<T>(tmp.Id);
				if (result != null)
				{
					result = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
				}
			}
			
			if(result is T)
			{
			return (T)result;
			}
			else
			{
			return default(T);
			}
		}

		/// <summary>
		/// Static, so it fires for every RecentlySetting deleted, in any session.
		/// </summary>
		private static Action<NHibernate.ISession, RecentlySetting> _deletedMethod;
		
		// A static property (delegate) as in Eclipse Objectif.
		public static Action<NHibernate.ISession, RecentlySetting> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}
		
		public static void AddDeletedMethod(Action<NHibernate.ISession, RecentlySetting> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, RecentlySetting>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<NHibernate.ISession, RecentlySetting> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, RecentlySetting>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Receives the property name passed to InvokeUpdatedMethods.
		/// </summary>
		private static Action<NHibernate.ISession, RecentlySetting, string> _updatedMethod;
		
		// A static property (delegate) as in Eclipse Objectif.
		public static Action<NHibernate.ISession, RecentlySetting, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}
		
		public static void AddUpdatedMethod(Action<NHibernate.ISession, RecentlySetting, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, RecentlySetting, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, RecentlySetting, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, RecentlySetting, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Called from OnSave after the identifiers are filled.
		/// </summary>
		private static Action<NHibernate.ISession, RecentlySetting> _savedMethod;
		
		// A static property (delegate) as in Eclipse Objectif.
		public static Action<NHibernate.ISession, RecentlySetting> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}
		
		public static void AddSavedMethod(Action<NHibernate.ISession, RecentlySetting> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, RecentlySetting> )Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<NHibernate.ISession, RecentlySetting > savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, RecentlySetting >)Delegate.Remove(SavedMethod, savedMethod);
		}

	}
}
#pragma warning restore 1591
