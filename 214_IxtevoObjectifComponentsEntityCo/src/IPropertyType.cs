using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Type;
using NHibernate.Proxy;
using ICriteria = NHibernate.ICriteria;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using NHibernate.Classic;
using System.Threading;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>Internal use only</summary>
	[SemanticEntityName("PropertyType")]
	public class IPropertyType : ILifecycle, IValidatable
	{
		private long _id;
		private long _version;

		/// <summary>Semantic Version. Mysteriously the semantic version changes each time
		/// something that's relevant outside of the entity itself happens.</summary>
		private int _semanticVersion = 0;

        /// <summary>The user-visible name of this entity type.</summary>
        private string _entityTypeName;
        /// <summary>If true then this entity is only here because it's referenced by
        /// something else; that something else is the only record we have of this
        /// entity - none of the values actually correspond to real data.</summary>
        private bool _stub;

		// Transactive data.
		/// <summary>This entity's Unique Universal Identifier. This is generated when the
		/// entity does a database insert and is not changed after that.</summary>
		private Guid _uuid;
	    private Guid _cuid;
		/// <summary>The Unique Universal Identifier of the origin of this entity. This is
		/// set by the entity when a copy-paste action copies this entity or any of its
		/// contents. Contained objects keep their original Ouid, but the topmost entity
		/// takes on the Ouid of the entity that was pasted into it.</summary>
		private Guid _ouid;

		private IStereoType _parent;
		private string _name;
		private PropertyTypeType _type;
		protected ISession _session;
        #region Validation

		/// <summary>Thread safe list of validation methods for "Pre-Validation"</summary>
		private static Func<IPropertyType, ISession, string> _validationMethod = null;

	    #endregion

		private bool _isHidden;
		private bool _isBuildIn;
		private PropertyTypeCardinality _cardinality;
		private ByteArrayFormat _byteArrayFormat;
		private LargeTextFormat _largeTextFormat;
		/// <summary>Thread safe list of "item-has-been-deleted" listener methods</summary>
		private static Action<ISession, IPropertyType> _deletedMethod = null;
		/// <summary>Thread safe list of "item-has-been-updated" listener methods</summary>
		private static Action<ISession, IPropertyType, string> _updatedMethod = null;
		/// <summary>Thread safe list of "item-has-been-saved" listener methods</summary>
		private static Action<ISession, IPropertyType> _savedMethod = null;

		private IStereoType _acceptedStereoType;
		private IPropertyType _propertyType;
		private Project _contextProject;
		private Organization _contextOrganization;

		protected virtual void OnLoad()
		{
		}

		protected virtual void OnSave()
		{
			//If the object is transient, give it an EntityTypeName.
			if (!IsEntityPersistent)
				_entityTypeName = GetType().Name;
			//If our Uuid is empty, create a new one.
			if (_uuid == Guid.Empty)
				_uuid = Guid.NewGuid();
			//If our Cuid is empty, copy it from the Uuid.
			if (_cuid == Guid.Empty)
				_cuid = _uuid;

			//Invoke the listeners for "item-has-been-saved".
			if (SavedMethod != null)
				SavedMethod.Invoke(_session, this);
		}

		protected virtual void OnUpdate()
		{
			//If the object is transient, give it an EntityTypeName.
			if (!IsEntityPersistent)
				_entityTypeName = GetType().Name;
		}

		protected virtual void OnDelete()
		{
			// Validation runs before any listener or unlinking. A ValidationFailure therefore
			// leaves all links untouched.
			Validate();

			//Invoke the listeners for "item-has-been-deleted".
			if (DeletedMethod != null)
				DeletedMethod.Invoke(_session, this);

			//Null out all references that aren't null anyway.
			Parent = null;
			AcceptedStereoType = null;
            // A partner already being deleted has a negative version and ignores link changes, so
            // it is skipped. Only the inverse list on a live partner needs clearing.
            if (_propertyType != null && !_propertyType.IsEntityDeleted)
				_propertyType.SetInversePropertyType(null);
			_propertyType = null;
			foreach (IProperty item in new List<IProperty>(_defaultValue))
				item.SetPropertyTypeWhereIAmDefault(null);
			_defaultValue.Clear();
			foreach (IPropertyType item in new List<IPropertyType>(_inversePropertyType))
				item.SetPropertyType(null);
			_inversePropertyType.Clear();
			ContextProject = null;
			ContextOrganization = null;
		}

        public IPropertyType()
        {
        }

	    /// <summary>All Entities have application generated identifiers.</summary>
	    public virtual long Id => _id;

	    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
	    public virtual long Version => _version;

	    public virtual void Touch()
	    {
            // Only the semantic version moves here; the persisted Version is left alone.
            _semanticVersion++;
		}

	    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
	    protected internal virtual int SemanticVersion => _semanticVersion;

	    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
	    public virtual string EntityTypeName => _entityTypeName;

	    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
	    public virtual bool Stub
	    {
	        get => _stub;
	        set => _stub = value;
	    }

	    public virtual Guid Uuid
	    {
	        get => _uuid;
	        set => _uuid = value;
	    }

	    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
	    public virtual Guid Cuid
	    {
	        get => _cuid;
	        set
	        {
	            if (_cuid == value)
	                return;

	            _cuid = value;
	        }
	    }

	    /// <p>The owner of this property type. Whether this is a required
	    /// field or not is determined in the Object-Relational mapping information.</p>
	    public virtual IStereoType Parent
	    {
	        get
	        {
	            // A lazy proxy is initialised and unwrapped, so callers get the real object and
	            // casts to the concrete type work. This needs an open session.
	            if (_parent is INHibernateProxy proxy)
	            {
	                var initializer = proxy.HibernateLazyInitializer;
	                if (initializer.IsUninitialized)
	                    initializer.Initialize();
	                return (IStereoType)initializer.GetImplementation();
	            }
	            return _parent;
	        }
	        set
	        {
	            // Changing the owner moves this entity from the old owner's property types to the
	            // new owner's. Setting the same owner does nothing.
	            if (_parent != value)
	            {
	                if (_parent != null)
	                    _parent.InternalRemoveItemFromPropertyTypes(this);
	                _parent = value;
	                if (_parent != null)
	                    _parent.InternalAddItemToPropertyTypes(this);
	            }
	        }
	    }

	    public virtual Guid Ouid
	    {
	        get => _ouid;
	        set => _ouid = value;
	    }

	    public virtual string Name
	    {
	        get => _name;
	        set => _name = value;
	    }

	    public virtual PropertyTypeType Type
	    {
	        get => _type;
	        set => _type = value;
	    }

	    /// <summary>Transient means it hasn't been inserted into the database just yet.</summary>
	    public virtual bool IsEntityTransient => Version == 0;

	    /// <summary>Persistent means it has been inserted into the database.</summary>
	    public virtual bool IsEntityPersistent => Version > 0;

	    /// <summary>
	    /// Deleted is signalled by a negative version, which OnDelete sets to -1.
	    /// </summary>
	    public virtual bool IsEntityDeleted => Version < 0;

	    /// <summary>
	    /// Each lifecycle callback records the session, so validators and listeners get the session
	    /// NHibernate is currently using.
	    /// </summary>
	    void ILifecycle.OnLoad(ISession s, object id)
		{
			if (_session != s)
				_session = s;
			OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if (_session != s)
				_session = s;
			OnSave();
			// Tell NHibernate it is OK to save.
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			if (_session != s)
				_session = s;
			OnUpdate();
			// Tell NHibernate it is OK to save.
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			if (_session != s)
				_session = s;
			//Prevent loops.
			long previousVersion = _version;
			_version = -1;
			// Setting the version to -1 first makes IsEntityDeleted true, so the DefaultValue,
			// InversePropertyType and PropertyType setters on this entity become no-ops while
			// OnDelete unlinks it. That stops the partner's unlinking from calling back into this
			// entity and looping.
			try
			{
				OnDelete();
			}
			catch
			{
				_version = previousVersion;
				throw;
			}

			// Tell NHibernate it is OK to delete.
			return LifecycleVeto.NoVeto;
		}

        #region Validation

		/// <summary>List of methods that will be invoked to validate this entity before save or delete</summary>
		public static Func<IPropertyType, ISession, string> ValidationMethod
		{
			get => _validationMethod;
		    // Replacing the delegate field is atomic. Add and remove read the current list and
		    // store a new combined one.
		    private set => Interlocked.Exchange(ref _validationMethod, value);
		}

		void IValidatable.Validate()
		{
			Validate();
		}

		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				string errors = String.Empty;
				// Each delegate in the invocation list is called on its own. Invoking the combined
				// delegate would return only the last validator's message.
				foreach (var validateDel in ValidationMethod.GetInvocationList().Cast<Func<IPropertyType, ISession, string>>())
				{
					errors += (String.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + validateDel(this, _session);
				}
				// Any non-empty collected text fails validation. Validators report success by
				// returning null or an empty string.
				if (!String.IsNullOrEmpty(errors))
				{
					throw new ValidationFailure(errors);
				}
			}
		}
        #endregion

		public virtual bool IsHidden
		{
			get => _isHidden;
		    set => _isHidden = value;
		}

	    public virtual bool IsBuildIn
	    {
	        get => _isBuildIn;
	        set => _isBuildIn = value;
	    }

	    public virtual PropertyTypeCardinality Cardinality
	    {
	        get => _cardinality;
	        set => _cardinality = value;
	    }

	    /// <summary>
	    /// The default value is mapped as a collection, but the setters keep it at zero or one
	    /// element.
	    /// </summary>
	    private IList<IProperty> _defaultValue = new List<IProperty>();
        public virtual IProperty DefaultValue
		{
			get
			{
				IProperty result = null;
				if (_defaultValue.Count > 0)
				{
					result = _defaultValue[0];
					if (result is NHibernate.Proxy.INHibernateProxy)
					{
						var initializer =
							(result as NHibernate.Proxy.INHibernateProxy).HibernateLazyInitializer;
						if (initializer.IsUninitialized)
							initializer.Initialize();
						result = (IProperty)initializer.GetImplementation();
					}
				}
				return result;
			}
			set
			{
				// Once deleted, the entity ignores link changes, which is what lets OnDelete
				// unlink without loops.
				if (!IsEntityDeleted)
				{
					if (value == null)
					{
						// The list is copied before iterating because entries are removed inside
						// the loop. Changing a List<T> while enumerating it throws.
						foreach (IProperty item in new List<IProperty>(_defaultValue))
						{
							_defaultValue.Remove(item);
							item.SetPropertyTypeWhereIAmDefault(null);
						}
					}
					else
					{
						if (!_defaultValue.Contains(value))
						{
							_defaultValue.Add(value);
							value.SetPropertyTypeWhereIAmDefault(this);
						}
						// Only the element just set survives. Every other element is detached from
						// both sides, so an earlier default no longer thinks it is one.
						if (_defaultValue.Count > 1)
						{
							foreach (IProperty item in new List<IProperty>(_defaultValue))
							{
								if (item != value)
								{
									_defaultValue.Remove(item);
									item.SetPropertyTypeWhereIAmDefault(null);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Counterpart of SetPropertyType for the default value link, called from IProperty. It
		/// follows the same rules as SetInversePropertyType.
		/// </summary>
		protected internal virtual void SetDefaultValue(IProperty item)
		{
			if (item == null)
			{
				foreach (IProperty i in new List<IProperty>(_defaultValue))
				{
					_defaultValue.Remove(i);
				}
			}
			else
			{
				if (!_defaultValue.Contains(item))
				{
					_defaultValue.Add(item);
				}
				if (_defaultValue.Count > 1)
				{
					foreach (IProperty i in new List<IProperty>(_defaultValue))
					{
						if (i != item && !i.IsEntityDeleted && this.Equals(i.PropertyTypeWhereIAmDefault))
						{
							_defaultValue.Remove(i);
						}
					}
				}
			}
		}

	    public override bool Equals(object obj)
	    {
	        IPropertyType item = obj as IPropertyType;
	        if (item == null)
	            return false;
	        // Two unsaved entities both have Id 0, so only reference identity tells them apart.
	        // Otherwise the Id decides.
	        if (IsEntityTransient && item.IsEntityTransient)
	            return ReferenceEquals(this, item);
	        return Id == item.Id;
	    }

	    public static bool operator ==(IPropertyType item1, IPropertyType item2)
	    {
	        // The casts to object keep these null checks from calling this operator recursively.
	        if ((object)item1 != null)
	            return item1.Equals(item2);
	        return (object)item2 == null;
	    }

	    public static bool operator !=(IPropertyType item1, IPropertyType item2)
	    {
	        return !(item1 == item2);
	    }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash depends only on Id, so all unsaved instances share one hash value.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.IPropertyType|" + this.Id.ToString()).GetHashCode();
        }

	    /// <summary>
        /// Removes this item; self destructs.
        /// </summary>
        public virtual void Remove()
        {
            // An unsaved or already deleted entity has nothing to delete, so the call does
            // nothing. The session comes from the lifecycle callbacks.
            if (this.IsEntityPersistent)
            {
                if (_session == null)
                    throw new Exception("_session is null.");
                _session.Delete(this);
            }
        }

	    public virtual ByteArrayFormat ByteArrayFormat
	    {
	        get => _byteArrayFormat;
	        set => _byteArrayFormat = value;
	    }

	    public virtual LargeTextFormat LargeTextFormat
	    {
	        get => _largeTextFormat;
	        set => _largeTextFormat = value;
	    }

	    /// <summary>Add a method to be called when validating, before save or delete</summary>
		public static void AddValidationMethod(Func<IPropertyType, ISession, string> validationMethod)
        {
			// Validators are static and shared by every instance in the process.
			ValidationMethod += validationMethod;
        }

		/// <summary>Remove a validation method</summary>
		public static void RemoveValidationMethod(Func<IPropertyType, ISession, string> validationMethod)
        {
			ValidationMethod -= validationMethod;
        }

		/// <summary>List of methods that will be invoked to notify that this entity has been deleted</summary>
		public static Action<ISession, IPropertyType> DeletedMethod
		{
			get => _deletedMethod;
		    private set => Interlocked.Exchange(ref _deletedMethod, value);
		}
        /// <summary>Add a method to be called to notify that this entity has been deleted</summary>
        public static void AddDeletedMethod(Action<ISession, IPropertyType> deletedMethod)
        {
			DeletedMethod += deletedMethod;
        }
        /// <summary>Remove a "deleted" listener</summary>
        public static void RemoveDeletedMethod(Action<ISession, IPropertyType> deletedMethod)
        {
			DeletedMethod -= deletedMethod;
        }

		/// <summary>List of methods that will be invoked to notify that this entity has been updated</summary>
		public static Action<ISession, IPropertyType, string> UpdatedMethod
		{
			get => _updatedMethod;
		    private set => Interlocked.Exchange(ref _updatedMethod, value);
		}
        /// <summary>Add a method to be called to notify that this entity has been updated</summary>
        public static void AddUpdatedMethod(Action<ISession, IPropertyType, string> updatedMethod)
        {
			UpdatedMethod += updatedMethod;
        }

	    private IList<IPropertyType> _inversePropertyType = new List<IPropertyType>();
        public virtual IPropertyType InversePropertyType
		{
			get
			{
				IPropertyType result = null;
				if (_inversePropertyType.Count > 0)
				{
					result = _inversePropertyType[0];
					if (result is NHibernate.Proxy.INHibernateProxy)
					{
						var initializer =
							(result as NHibernate.Proxy.INHibernateProxy).HibernateLazyInitializer;
						if (initializer.IsUninitialized)
							initializer.Initialize();
						result = (IPropertyType)initializer.GetImplementation();
					}
				}
				return result;
			}
			set
			{
				if (!IsEntityDeleted)
				{
					if (value == null)
					{
						foreach (IPropertyType item in new List<IPropertyType>(_inversePropertyType))
						{
							_inversePropertyType.Remove(item);
							item.SetPropertyType(null);
						}
					}
					else
					{
						// Contains guards against adding a duplicate and re-notifying the partner
						// when the same value is set twice.
						if (!_inversePropertyType.Contains(value))
						{
							_inversePropertyType.Add(value);
							value.SetPropertyType(this);
						}
						if (_inversePropertyType.Count > 1)
						{
							foreach (IPropertyType item in new List<IPropertyType>(_inversePropertyType))
							{
								if (item != value)
								{
									_inversePropertyType.Remove(item);
									item.SetPropertyType(null);
								}
							}
						}
					}
				}
			}
		}

        /// <summary>Remove a "updated" listener</summary>
        public static void RemoveUpdatedMethod(Action<ISession, IPropertyType, string> updatedMethod)
        {
			UpdatedMethod -= updatedMethod;
        }

        public virtual IStereoType AcceptedStereoType
		{
			get
			{
				if (_acceptedStereoType is NHibernate.Proxy.INHibernateProxy)
				{
					var initializer =
						(_acceptedStereoType as NHibernate.Proxy.INHibernateProxy).HibernateLazyInitializer;
					if (initializer.IsUninitialized)
						initializer.Initialize();
					return (IStereoType)initializer.GetImplementation();
				} else
					return _acceptedStereoType;
			}
			set
			{
				if (_acceptedStereoType != value)
				{
					_acceptedStereoType = value;
				}
			}
		}

        /// <summary>List of methods that will be invoked to notify that this entity has been saved</summary>
        public static Action<ISession, IPropertyType> SavedMethod
        {
            get => _savedMethod;
		    private set => Interlocked.Exchange(ref _savedMethod, value);
		}
        /// <summary>Add a method to be called to notify that this entity has been saved</summary>
        public static void AddSavedMethod(Action<ISession, IPropertyType> savedMethod)
        {
			SavedMethod += savedMethod;
        }
        /// <summary>Remove a "saved" listener</summary>
        public static void RemoveSavedMethod(Action<ISession, IPropertyType> savedMethod)
        {
			SavedMethod -= savedMethod;
        }

	    public virtual IPropertyType PropertyType
	    {
	        get
	        {
	            if (_propertyType is INHibernateProxy proxy)
	            {
	                var initializer = proxy.HibernateLazyInitializer;
	                if (initializer.IsUninitialized)
	                    initializer.Initialize();
	                return (IPropertyType)initializer.GetImplementation();
	            }
	            return _propertyType;
	        }
	        set
	        {
	            // This is the owning side of the pair. The old partner's inverse list is emptied,
	            // then the new partner is told about this entity. Both sides agree afterwards, and
	            // each partner holds at most one inverse.
	            if (!IsEntityDeleted && _propertyType != value)
	            {
	                if (_propertyType != null)
	                    _propertyType.SetInversePropertyType(null);
	                _propertyType = value;
	                if (value != null)
	                    value.SetInversePropertyType(this);
	            }
	        }
	    }

	    /// <summary>
	    /// One-sided update for the partner, called from the PropertyType setter; it never calls
	    /// back. With null it empties the list. Otherwise it adds the item and drops older entries
	    /// that are not deleted and still point here.
	    /// </summary>
	    protected internal virtual void SetInversePropertyType(IPropertyType item)
		{
			if (item == null)
			{
				foreach (IPropertyType i in new List<IPropertyType>(_inversePropertyType))
				{
					_inversePropertyType.Remove(i);
				}
			}
			else
			{
				if (!_inversePropertyType.Contains(item))
				{
					_inversePropertyType.Add(item);
				}
				if (_inversePropertyType.Count > 1)
				{
					foreach (IPropertyType i in new List<IPropertyType>(_inversePropertyType))
					{
						if (i != item && !i.IsEntityDeleted && this.Equals(i.PropertyType))
						{
							_inversePropertyType.Remove(i);
						}
					}
				}
			}
		}

		/// <summary>
		/// One-sided update used by the InversePropertyType setter. The old partner's inverse is
		/// cleared only while that partner still names this entity as its inverse. This leaves a
		/// link that has already moved elsewhere alone.
		/// </summary>
		protected internal virtual void SetPropertyType(IPropertyType item)
		{
			if (item == null)
			{
				_propertyType = null;
			}
			else
			{
				if (item != _propertyType)
				{
					IPropertyType oldItem = _propertyType;
					_propertyType = item;
					if (oldItem != null && !oldItem.IsEntityDeleted && this.Equals(oldItem.InversePropertyType))
					{
						oldItem.SetInversePropertyType(null);
					}
				}
			}
		}
	    public virtual Project ContextProject
	    {
	        get
	        {
	            if (_contextProject is INHibernateProxy proxy)
	            {
	                var initializer = proxy.HibernateLazyInitializer;
	                if (initializer.IsUninitialized)
	                    initializer.Initialize();
	                return (Project)initializer.GetImplementation();
	            }
	            return _contextProject;
	        }
	        set
	        {
	            // The casts make this comparison use the operator visible for IElement rather than
	            // one declared on Project.
	            if (_contextProject != value)
	            {
	                _contextProject = value;
	            }
	        }
	    }
	    public virtual Organization ContextOrganization
	    {
	        get
	        {
	            if (_contextOrganization is INHibernateProxy proxy)
	            {
	                var initializer = proxy.HibernateLazyInitializer;
	                if (initializer.IsUninitialized)
	                    initializer.Initialize();
	                return (Organization)initializer.GetImplementation();
	            }
	            return _contextOrganization;
	        }
	        set
	        {
	            if (_contextOrganization != value)
	            {
	                _contextOrganization = value;
	            }
	        }
	    }

		[LargeTextFormat("XML")]
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual string FormulaConfiguration
		{
			get => _formulaConfiguration;
		    set
			{
				_formulaConfiguration = value;
				// Listeners are told after the field changes, so they see the new value.
				InvokeUpdatedMethods("FormulaConfiguration");
			}
		}

        /// <summary>
        /// Invokes any UpdatedMethod methods. This should only be done only after a
        /// property has been changed and all necessary changes have been made to
        /// all other obejcts.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
			if (UpdatedMethod != null)
				UpdatedMethod.Invoke(_session, this, propertyName);
        }

	    private string _formulaConfiguration;
		private string _description;
		[LargeTextFormat("Undefined")]
		public virtual string Description
		{
			get => _description;
		    set
			{
				_description = value;
				InvokeUpdatedMethods("Description");
			}
		}

	}
}
