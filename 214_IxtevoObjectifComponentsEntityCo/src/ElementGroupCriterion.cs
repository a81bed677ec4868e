using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary> 
	/// A ElementGroupCriterion. 
	/// </summary>
	[SemanticEntityName("ElementGroupCriterion")]
	public class ElementGroupCriterion: NHibernate.Classic.ILifecycle, NHibernate.Classic.IValidatable
	{
		
		/// <summary> 
		/// The id. 
		/// </summary>
		private long _id;
		/// <summary> 
		/// The version. 
		/// </summary>
		private long _version;
		/// <summary> 
		/// The semantic version. 
		/// </summary>
		private int _semanticVersion;
		/// <summary> 
		/// The uuid. 
		/// </summary>
		private Guid _uuid;
		/// <summary> 
		/// True if this instance is a stub. 
		/// </summary>
		private bool _stub;
		/// <summary> 
		/// The cuid. 
		/// </summary>
		private Guid _cuid;
		/// <summary> 
		/// The ouid. 
		/// </summary>
		private Guid _ouid;
		/// <summary> 
		/// The stereo type. 
		/// </summary>
		private IStereoType _stereoType;
		/// <summary> 
		/// Group the element criterion belongs to. 
		/// </summary>
		private ElementGroup _elementGroup;
		/// <summary> 
		/// Opened session (not null when persisted, can be checked with  
		/// IsEntityPersistent).
		/// </summary>
		protected NHibernate.ISession _session;

		/// <summary> 
		/// Initializes a new instance of the  
		/// Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroupCriterion class.
		/// </summary>
		public ElementGroupCriterion()
		{
		}

		/// <summary> 
		/// Gets the id. 
		/// </summary>
		/// <value> 
		/// The identifier. 
		/// </value>
		public virtual long Id
		{
			get { return _id; }
		}

		/// <summary> 
		/// Gets the version. 
		/// </summary>
		/// <value> 
		/// The version. 
		/// </value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual long Version
		{
			get { return _version; }

		}

		/// <summary> 
		/// Touches this object, marking it as modified.
		/// </summary>
		public virtual void Touch()
		{
			// Only the semantic version changes here; Version is left alone.
			++_semanticVersion;
		}
		
		/// <summary> 
		/// Gets the semantic version. 
		/// </summary>
		/// <value> 
		/// The semantic version. 
		/// </value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual int SemanticVersion
		{
			get { return _semanticVersion; }
		}

		/// <summary> 
		/// Gets or sets the uuid. 
		/// </summary>
		/// <value> 
		/// The uuid. 
		/// </value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Uuid
		{
			get
			{
				return _uuid;
			}
			set { _uuid = value; }
		}

		/// <summary> 
		/// Gets or sets a value indicating whether this object is stub. 
		/// </summary>
		/// <value> 
		/// True if stub, false if not.
		/// </value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool Stub
		{
			get { return _stub; }
			set { _stub = value; }
		}

		/// <summary> 
		/// Gets or sets the cuid. 
		/// </summary>
		/// <value> 
		/// The cuid. 
		/// </value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Cuid
		{
			get { return _cuid; }
			set 
			{ 
				if (_cuid == value)
					return;
				_cuid = value; 
			}
		}

		/// <summary> 
		/// Gets or sets the ouid. 
		/// </summary>
		/// <value> 
		/// The ouid. 
		/// </value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Guid Ouid
		{
			get { return _ouid; }
			set { _ouid = value; }
		}

		/// <summary> 
		/// Gets or sets the stereotype. 
		/// </summary>
		/// <value> 
		/// The stereo type. 
		/// </value>
		public virtual IStereoType StereoType 
		{ 
			get
			{
				// Unwraps a lazy proxy to the real object. Initializing it loads from the
				// database, so it needs the proxy's session to be open.
				var proxy = _stereoType as NHibernate.Proxy.INHibernateProxy;
				if (proxy != null)
				{
					var initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
						initializer.Initialize();
					return (IStereoType)initializer.GetImplementation();
				}
                else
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

		/// <summary> 
		/// Gets or sets the group the element criterion belongs to. 
		/// </summary>
		/// <value> 
		/// The element group. 
		/// </value>
		public virtual ElementGroup ElementGroup 
		{ 
			get
			{
				// Same unwrapping as StereoType, for the owning group.
				var proxy = _elementGroup as NHibernate.Proxy.INHibernateProxy;
				if (proxy != null)
				{
					var initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
						initializer.Initialize();
					return (ElementGroup)initializer.GetImplementation();
				}
                else
                    return _elementGroup;
			}
			set 
			{ 
				// Keeps both sides in step: the criterion leaves the old group's collection and
				// joins the new one. Assigning the current group does nothing, and null just
				// detaches.
				if (_elementGroup != value)
				{
					if (_elementGroup != null)
					{
						_elementGroup.InternalRemoveItemFromElementGroupCriteria(this);
					}
					_elementGroup = value; 
					if(_elementGroup != null)
					{
						_elementGroup.InternalAddItemToElementGroupCriteria(this);
					}
				}
			}
		}

		/// <summary> 
		/// Determines if the other object represents the same element DB-wise.
		/// </summary>
		public override bool Equals(object obj)
		{
			var that = obj as ElementGroupCriterion;
			if ((object)that == null) return false; //Objects of different classes or null
			// Two transient instances have no database Id yet, so they are equal only when they
			// are the same object. In every other case equality is by Id alone.
			if (IsEntityTransient && that.IsEntityTransient)
			{
				return this == (object)that;		//Transient objects dont exist in the database.
			}
			else
			{
				return Id == that.Id;
			}
		}
        public static bool operator ==(ElementGroupCriterion item1, ElementGroupCriterion item2)
        {
            // Two nulls are equal. A null compared with a non-null is not equal.
            return (object)item1 != null ? item1.Equals(item2) : (object)item2 == null;
        }

        public static bool operator !=(ElementGroupCriterion item1, ElementGroupCriterion item2)
        {
            return !(item1 == item2);
        }

		/// <summary> 
		/// Serves as a hash function for this object.
		/// </summary>
		public override int GetHashCode()
		{
			// The hash comes from the type name plus Id. For example, Id 42 hashes the text
			// "...ElementGroupCriterion|42".
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroupCriterion|" + Id.ToString()).GetHashCode();
		}
		
		/// <summary> 
		/// Are we an Entity Transient false.
		/// </summary>
		/// <value> 
		/// True if is entity transient, false if not.
		/// </value>
		public virtual bool IsEntityTransient
		{
			// Version encodes the state: 0 means transient, above 0 persistent, below 0 deleted.
			// OnDelete sets it to -1.
			get { return Version == 0; }
		}
		
		/// <summary> 
		/// Are we an Entity Persistent false.
		/// </summary>
		/// <value> 
		/// True if is entity persistent, false if not.
		/// </value>
		public virtual bool IsEntityPersistent
		{
			get { return Version > 0; }

		}
		
		/// <summary> 
		/// Are we an Entity Deleted false.
		/// </summary>
		/// <value> 
		/// True if is entity deleted, false if not.
		/// </value>
		public virtual bool IsEntityDeleted
		{
			get { return Version < 0; }
		}

		/// <summary> 
		/// Executes the load action.
		/// </summary>
		/// <param name="s"> The NHibernate.ISession to process.</param>
		/// <param name="id">  The identifier.</param>
		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			// NHibernate automatically calls this method when an instance has been loaded.
			
			if (!object.ReferenceEquals(_session, s))
			{
				// Every lifecycle callback records the session it came from, so later hooks and
				// Remove use the current session.
				_session = s;
			}
			OnLoad();
		}
		
		/// <summary> 
		/// Executes the save action.
		/// </summary>
		/// <param name="s"> The NHibernate.ISession to process.</param>
		/// <returns> 
		/// A NHibernate.Classic.LifecycleVeto.
		/// </returns>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
		{
			// NHibernate automatically calls this method just before an instance is inserted.
			
			if (!object.ReferenceEquals(_session, s))
			{
				_session = s;
			}
			
			OnSave();
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		
		/// <summary> 
		/// Executes the update action.
		/// </summary>
		/// <param name="s"> The NHibernate.ISession to process.</param>
		/// <returns> 
		/// A NHibernate.Classic.LifecycleVeto.
		/// </returns>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
		{
			// NHibernate automatically calls this method when an instance is updated.
			
			if (!object.ReferenceEquals(_session, s))
			{
				_session = s;
			}

			OnUpdate();
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		
		/// <summary> 
		/// Executes the delete action.
		/// </summary>
		/// <param name="s"> The NHibernate.ISession to process.</param>
		/// <returns> 
		/// A NHibernate.Classic.LifecycleVeto.
		/// </returns>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
		{
			// NHibernate automatically calls this method just before an instance is deleted.
			
			if (!object.ReferenceEquals(_session, s))
			{
				_session = s;
			}
			
			// The entity is marked deleted before OnDelete runs, so validators and deleted
			// handlers already see IsEntityDeleted as true.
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
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		
		private volatile static Func<ElementGroupCriterion, NHibernate.ISession, string> _validationMethod;
		
		public static Func<ElementGroupCriterion, NHibernate.ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}
		
		public static void AddValidationMethod(Func<ElementGroupCriterion, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = (Func<ElementGroupCriterion, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		public static void RemoveValidationMethod(Func<ElementGroupCriterion, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = (Func<ElementGroupCriterion, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		private volatile static Action<NHibernate.ISession, ElementGroupCriterion> _deletedMethod;
		
		public static Action<NHibernate.ISession, ElementGroupCriterion> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}
		
		public static void AddDeletedMethod(Action<NHibernate.ISession, ElementGroupCriterion> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, ElementGroupCriterion>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		public static void RemoveDeletedMethod(Action<NHibernate.ISession, ElementGroupCriterion> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, ElementGroupCriterion>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		private volatile static Action<NHibernate.ISession, ElementGroupCriterion, string> _updatedMethod;
		
		public static Action<NHibernate.ISession, ElementGroupCriterion, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}
		
		public static void AddUpdatedMethod(Action<NHibernate.ISession, ElementGroupCriterion, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, ElementGroupCriterion, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		
		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ElementGroupCriterion, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, ElementGroupCriterion, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		private volatile static Action<NHibernate.ISession, ElementGroupCriterion> _savedMethod;
		
		public static Action<NHibernate.ISession, ElementGroupCriterion> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}
		
		public static void AddSavedMethod(Action<NHibernate.ISession, ElementGroupCriterion> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, ElementGroupCriterion>)Delegate.Combine(SavedMethod, savedMethod);
		}
		
		public static void RemoveSavedMethod(Action<NHibernate.ISession, ElementGroupCriterion> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, ElementGroupCriterion>)Delegate.Remove(SavedMethod, savedMethod);
		}
		
		/// <summary> 
		/// Method called to determine the validity of this entity.  Called during  
		/// NHibernate.ISession.Flush() If NHibernate determines that this object 
		/// should  be persisted, be aware that your Validate method will be called 
		/// before OnSave or  OnUpdate is called. If validity is to be checked for 
		/// only explicitly Saved or  Updated objects, do so in the OnSave or 
		/// OnUpdate methods. 
		/// </summary>
		void NHibernate.Classic.IValidatable.Validate()
		{
			// The explicit interface call forwards to the virtual Validate, so overrides also
			// apply during flush.
			Validate();
		}
		
		protected virtual void OnLoad() {
		}
		
		protected virtual void OnSave()
		{
			// A Uuid is assigned on first save when none is set, and Cuid defaults to that Uuid.
			// Values set before saving are kept.
			if (_uuid == Guid.Empty)
			{
				_uuid = Guid.NewGuid();
			}
			if (_cuid == Guid.Empty)
			{
				_cuid = _uuid;
			}
			
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}
		
		protected virtual void OnUpdate() {
		}
		
		protected virtual void OnDelete()
		{			
			// Validation also runs on delete, and a failing validator throws and stops the delete.
			Validate();
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			// The group and stereotype are cleared only after the handlers run, so handlers still
			// see them. Clearing the group also removes this criterion from the group's
			// collection.
			ElementGroup = null;
			StereoType = null;
		}
		
		public virtual void Validate()
		{			
			if (ValidationMethod != null)
			{
				string errorMessage = string.Empty;
				foreach (Func<ElementGroupCriterion, NHibernate.ISession, string> validationMethod in ValidationMethod.GetInvocationList())
				{
					errorMessage +=  (string.IsNullOrEmpty(errorMessage) ? "" : Environment.NewLine) + validationMethod(this, _session);					
				}
				if (!string.IsNullOrEmpty(errorMessage))
				{
					throw new NHibernate.Classic.ValidationFailure(errorMessage);
				}
			}
		}
		
		/// <summary> 
		/// Deletes the entity if it is persistent.
		/// </summary>
		public virtual void Remove()
		{
			// Does nothing for transient or deleted entities. A persistent entity with no session
			// cannot be deleted, so it throws.
			if (IsEntityPersistent == true)
			{
				if (_session == null)
				{
					throw new Exception("_session is null.");
				}
				
				_session.Delete(this);
			}
		}
		
		/// <summary> 
		/// Invokes any updated methods.
		/// </summary>
		/// <param name="propertyName"> Name of the property.</param>
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
		}
	}
}
