using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Resources;

using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using NHibernate.Linq;
using NHibernate.Linq.Functions;

using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Model class for entity .
	///</summary>
	[SemanticEntityName("ProfileViewTypeExtension")]
	public  class ProfileViewTypeExtension : IValidatable, NHibernate.Classic.ILifecycle
	{
	/// <summary>
	/// The entity's state comes from _version, not from a flag: 0 means transient, a positive value
	/// means persistent, and a negative value means deleted.
	/// </summary>
	private long _id;
	private long _version;
	private int _semanticVersion;
        private System.Guid _uuid;
		 private bool _stub;
private System.Guid _cuid;
private System.Guid _ouid;
	private System.Guid _extensionUuid;


	private ProfileComponent _profileComponent; 


	/// <summary>
	/// The session is captured by the lifecycle callbacks. Hooks, Validate and Remove use whatever
	/// session attached last.
	/// </summary>
	protected ISession _session;


	/// <summary>
	/// Facade method for setting validate method. All additional validations, defined by facade, will be invoked during validate process.
	/// </summary>
	private static Func<ProfileViewTypeExtension, ISession, string> _validationMethod;

	/// <summary>
	/// Facade method for setting deleted method.
	/// </summary>
	private static Action<ISession, ProfileViewTypeExtension> _deletedMethod;

	/// <summary>
	/// Facade method for setting updated method.
	/// </summary>
	private static Action<ISession, ProfileViewTypeExtension, string> _updatedMethod;

	/// <summary>
	/// Facade method for setting saved method.
	/// </summary>
	private static Action<ISession, ProfileViewTypeExtension> _savedMethod;

		
	public ProfileViewTypeExtension() 
	{
	}

	/// <summary> Gets or sets the id
	/// </summary>
		public virtual long Id
	{
		get { return _id; }
	}

		/// <summary> Gets or sets the version
		/// </summary>
				[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
			public virtual long Version
	{
		get { return _version; }
	}

		/// <summary> Increments the semantic version counter.
		///			Use to notify change subscribers.
		/// </summary>
		public virtual void Touch() { _semanticVersion++; }
		/// <summary> Gets or sets the semanticVersion
		/// </summary>
				[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		protected internal virtual int SemanticVersion
	{
		get { return _semanticVersion; }
	}

		/// <summary> Gets or sets the uuid
		/// </summary>
		public virtual System.Guid  Uuid
	{
		get { return _uuid; }
		set { _uuid = value; }
	}

		 /// <summary>
		 /// <code>true</code> means that this entity instance is a "snapshot" of the entity instance that sits in the DB. 
		 /// This can be useful when you want to load a "snapshot" of an entity instance from the past.  
		 /// A "snapshot" instance is not eligible to be saved to the DB.
         /// </summary>
    				[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly	)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }


		/// <summary> Gets or sets the cuid
		/// </summary>
				[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
			public virtual System.Guid  Cuid
	{
		get { return _cuid; }
		set 
		{
			if (_cuid == value)
			{
				return;
			}
			_cuid = value; 
		}
	}

		/// <summary> Gets or sets the ouid
		/// </summary>
			public virtual System.Guid  Ouid
	{
		get { return _ouid; }
		set { _ouid = value; }
	}

		/// <summary> Gets or sets the extensionUuid
		/// </summary>
			public virtual System.Guid  ExtensionUuid
	{
		get { return _extensionUuid; }
		set { _extensionUuid = value; }
	}

		/// <summary> Gets or sets the profileComponent
		/// </summary>
		public virtual ProfileComponent ProfileComponent 
	{
		get 
		{
			// Reading this property forces a lazy proxy to load, which needs an open session, and
			// returns the real instance instead of the proxy.
			var proxy = _profileComponent as NHibernate.Proxy.INHibernateProxy;
			if (proxy != null)
			{
				var init = proxy.HibernateLazyInitializer;
				if (init.IsUninitialized)
				{
					init.Initialize();
				}
				return (ProfileComponent)init.GetImplementation();
			}
			return _profileComponent;
		}

		set 			
		{			
			// Assigning the same parent again does nothing. Otherwise the entity detaches from the
			// old parent's extensions collection before it joins the new one.
			if (_profileComponent != value)
			{
				if (_profileComponent != null)
				{
					_profileComponent.InternalRemoveItemFromProfileViewTypeExtensions(this);
				}
				_profileComponent = value;
				// Setting null only detaches, which is how OnDelete clears the link.
				if (_profileComponent != null)
				{ 
					_profileComponent.InternalAddItemToProfileViewTypeExtensions(this);
				}
			}
		}
	}

		/// <summary> Returns true if the argument is <code>ProfileViewTypeExtension</code> instance and all identifiers are equal (or both <code>null</code>).
		/// </summary>
		/// <param name="obj"><code>ProfileViewTypeExtension</code> object to compare to.</param>
		/// <returns><code>true</code> or <code>false</code></returns>
				public override bool Equals(object obj)
		{
			ProfileViewTypeExtension item = obj as ProfileViewTypeExtension;
			// Null and objects of other types are never equal to this entity.
			if (object.ReferenceEquals(item, null))
			{
				 return false;
			}
			else if (this.IsEntityTransient && item.IsEntityTransient)
			{
				// Two unsaved instances both have Id 0, so they are compared by reference to keep
				// separate new instances distinct.
				return object.ReferenceEquals(this, item);
			}
			else
			{
				// Once either side is saved, equality is by Id.
				return this.Id == item.Id;
			}
		}

		/// <summary> Returns true if the <code>ProfileViewTypeExtension</code> instances are equal (or both <code>null</code>).
		/// </summary>
		/// <param name="item1"><code>ProfileViewTypeExtension</code> instance.</param>
		/// <param name="item2"><code>ProfileViewTypeExtension</code> instance.</param>
		/// <returns><code>true</code> or <code>false</code></returns>
				public static bool operator ==(ProfileViewTypeExtension item1, ProfileViewTypeExtension item2)
		{
			// The operator is null-safe on both sides: two nulls are equal, and null against an
			// instance is not.
			return !object.ReferenceEquals(item1, null) ? item1.Equals(item2) : object.ReferenceEquals(item2, null);
		}

		/// <summary> Returns true if the <code>ProfileViewTypeExtension</code> instances are not equal.
		/// </summary>
		/// <param name="item1"><code>ProfileViewTypeExtension</code> instance.</param>
		/// <param name="item2"><code>ProfileViewTypeExtension</code> instance.</param>
		/// <returns><code>true</code> or <code>false</code></returns>
				public static bool operator !=(ProfileViewTypeExtension item1, ProfileViewTypeExtension item2)
		{
			return !(item1 == item2);
		}

		/// <summary> Returns the object's hash code generated from Id.
		/// </summary>
		/// <returns><code>int</code></returns>
		public override int GetHashCode()
		{
			// The type name prefix keeps this type's hashes apart from another type with the same
			// Id. The hash changes when an unsaved instance gets its Id.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileViewTypeExtension|"
				+ this.Id.ToString())
				.GetHashCode();
		}

		public virtual 	bool IsEntityTransient
		{
			get
			{
				return this.Version == 0;
			}
		}
		public virtual bool IsEntityPersistent
		{
			get
			{
				return this.Version > 0;
			}
		}
		public virtual bool IsEntityDeleted
		{
			get
			{
				return this.Version < 0;
			}
		}


		#region ILifecycle Members

		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id) 
		{ 	
			// Each callback rebinds to the calling session, so the entity always uses the session
			// that is handling it now.
			if (this._session != s)
			{
				this._session = s;
			}
			OnLoad();
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s) 
		{ 
			if (this._session != s)
			{
				this._session = s;
			}			
			OnSave();
			// Problems are reported by throwing from the hooks, never by returning a veto.
			return NHibernate.Classic.LifecycleVeto.NoVeto; 
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s) 
		{ 
			if (this._session != s)
			{
				this._session = s;
			}
			OnUpdate();
			return NHibernate.Classic.LifecycleVeto.NoVeto; 
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s) 
		{ 
			if (this._session != s)
			{
				this._session = s;
			}
			// The version is set to -1 before the delete hooks run, so the entity already reads as
			// deleted inside them. If a hook throws, the previous version is put back.
			long previousVersion = this._version;
			this._version = -1;
			try
			{
				OnDelete();
			}
			catch
			{
				this._version = previousVersion;
				throw;
			}
			return NHibernate.Classic.LifecycleVeto.NoVeto; 
		}
		
		#endregion


	/// <summary>
	/// Access method to validation method, used by facade to add item to method
	/// </summary>
	public static Func<ProfileViewTypeExtension, ISession, string> ValidationMethod
	{ 
		get { return _validationMethod; }
		private set 
		{
			Interlocked.Exchange<Func<ProfileViewTypeExtension, ISession, string>>(ref _validationMethod, value);
		}
	}
	
	/// <summary>
	/// Add validation method, used by facade or customer code.
	/// </summary>
	/// <param name="validationMethod">method to add related to validation</param>
	public static void AddValidationMethod(Func<ProfileViewTypeExtension, ISession, string> validationMethod) 
	{
		ValidationMethod += validationMethod;
	}

	/// <summary>
	/// Remove validation method, used by facade or customer code.
	/// </summary>
	/// <param name="validationMethod">method to remove related to validation</param>
	public static void RemoveValidationMethod(Func<ProfileViewTypeExtension, ISession, string> validationMethod) 
	{
		ValidationMethod -= validationMethod;
	}

		#region IValidatable Members

		void NHibernate.Classic.IValidatable.Validate()
		{ 
			Validate();
		}

		#endregion

		/// <summary>
		/// Any custom code that should be executed after the instance is loaded should be added here.
		/// </summary>
		/// <returns></returns>
		protected virtual void OnLoad() 
		{
		}

		/// <summary>
		/// Any custom code that should be executed before the instance is saved should be added here.
		/// </summary>
		/// <returns></returns>
		protected virtual void OnSave() 
		{
			// A fresh uuid is generated only when none is set, and an existing one is kept.
			if (_uuid == System.Guid.Empty)
			{
				_uuid = System.Guid.NewGuid();
			}
			// The cuid defaults to the uuid when the cuid is unset.
			if (_cuid == System.Guid.Empty)
			{
				_cuid = _uuid;
			}
			// Saved hooks run after the identifiers are filled in, so they never see empty Guids.
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		/// <summary>
		/// Any custom code that should be executed before the instance is updated should be added here.
		/// </summary>
		/// <returns></returns>
		protected virtual void OnUpdate() 
		{
		}

		/// <summary>
		/// Any custom code that should be executed before the instance is deleted should be added here.
		/// </summary>
		/// <returns></returns>
		protected virtual void OnDelete() 
		{
			
			// Enforce deletion constraints here rather than in db, so that delete veto are 'catchable' (db deletion constraints are less catchable) in the code
			Validate();
			// Deleted hooks run only after Validate passes, so a vetoed delete never reaches them.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			
			// The entity is detached from its parent last, so hooks can still reach the parent.
			this.ProfileComponent = null;
		
		
		}
		
		/// <summary>
		/// Validate is invoked when the isntance is saved, updated, or deleted.
		/// Throw an exception, such as <code>throw new NHibernate.Classic.ValidationFailure("Message")</code>, to indicate failure.
		/// </summary>
		public virtual void Validate() 
		{
			if (ValidationMethod != null)
			{
				string validationMessage = string.Empty;
			foreach (Func<ProfileViewTypeExtension, ISession, string> eachValidationMethod in ValidationMethod.GetInvocationList().Cast<Func<ProfileViewTypeExtension, ISession, string>>())
				{
					// Validators that return empty results add nothing. Any non-empty text fails
					// the check below.
					validationMessage = validationMessage + (string.IsNullOrEmpty(validationMessage) ? string.Empty : System.Environment.NewLine) + eachValidationMethod(this, this._session);
				}
				if (!string.IsNullOrEmpty(validationMessage))
				{
					throw new NHibernate.Classic.ValidationFailure(validationMessage);
				}
			}
		}

		/// <summary>
		/// Deletes instance in database.
		/// </summary>
		public virtual void Remove() 
		{
			// Only saved entities are deleted. For transient or already deleted entities this call
			// does nothing.
			if (IsEntityPersistent)
			{
				if (_session == null)
				{
					// A persistent entity with no session cannot be deleted here, because no
					// lifecycle callback has attached one.
					throw new Exception("_session is null.");
				}
				_session.Delete(this);
			}
		}

		/// <summary>
	/// Facade method for setting deleted method.
	/// </summary>
	public static Action<ISession, ProfileViewTypeExtension> DeletedMethod
	{ 
		get { return _deletedMethod; }
		private set 
		{
			Interlocked.Exchange<Action<ISession, ProfileViewTypeExtension>>(ref _deletedMethod, value);
		}
	}
	
	/// <summary>
	/// Add deleted method, used by facade or customer code.
	/// </summary>
	/// <param name="deletedMethod">method to add related to deleted</param>
	public static void AddDeletedMethod(Action<ISession, ProfileViewTypeExtension> deletedMethod) 
	{
		DeletedMethod += deletedMethod;
	}

	/// <summary>
	/// Remove deleted method, used by facade or customer code.
	/// </summary>
	/// <param name="deletedMethod">method to remove related to deleted</param>
	public static void RemoveDeletedMethod(Action<ISession, ProfileViewTypeExtension> deletedMethod) 
	{
		DeletedMethod -= deletedMethod;
	}
		/// <summary>
	/// Facade method for setting updated method.
	/// </summary>
	public static Action<ISession, ProfileViewTypeExtension, string> UpdatedMethod
	{ 
		get { return _updatedMethod; }
		private set 
		{
			Interlocked.Exchange<Action<ISession, ProfileViewTypeExtension, string>>(ref _updatedMethod, value);
		}
	}
	
	/// <summary>
	/// Add updated method, used by facade or customer code.
	/// </summary>
	/// <param name="updatedMethod">method to add related to updated</param>
	public static void AddUpdatedMethod(Action<ISession, ProfileViewTypeExtension, string> updatedMethod) 
	{
		UpdatedMethod += updatedMethod;
	}

	/// <summary>
	/// Remove updated method, used by facade or customer code.
	/// </summary>
	/// <param name="updatedMethod">method to remove related to updated</param>
	public static void RemoveUpdatedMethod(Action<ISession, ProfileViewTypeExtension, string> updatedMethod) 
	{
		UpdatedMethod -= updatedMethod;
	}
		/// <summary>
	/// Facade method for setting saved method.
	/// </summary>
	public static Action<ISession, ProfileViewTypeExtension> SavedMethod
	{ 
		get { return _savedMethod; }
		private set 
		{
			Interlocked.Exchange<Action<ISession, ProfileViewTypeExtension>>(ref _savedMethod, value);
		}
	}

		/// <summary>
	/// Add saved method, used by facade or customer code.
	/// </summary>
	/// <param name="savedMethod">method to add related to saved</param>
	public static void AddSavedMethod(Action<ISession, ProfileViewTypeExtension> savedMethod) 
	{
		SavedMethod += savedMethod;
	}

	/// <summary>
	/// Remove saved method, used by facade or customer code.
	/// </summary>
	/// <param name="savedMethod">method to remove related to saved</param>
	public static void RemoveSavedMethod(Action<ISession, ProfileViewTypeExtension> savedMethod) 
	{
		SavedMethod -= savedMethod;
	}

		
	/// <summary>
	/// This method invokes all the UpdatedMethod for the property name passed.
	/// It is invokes from all the related property of the modified property.
	/// </summary>
	/// <param name="propertyName">variable Name</param>
	public virtual void InvokeUpdatedMethods(string propertyName)
	{
		// Update hooks are not run automatically by OnUpdate; callers trigger them by property
		// name.
		if (UpdatedMethod != null)
		{
			UpdatedMethod(_session, this, propertyName);
		}
	}
	}

}
