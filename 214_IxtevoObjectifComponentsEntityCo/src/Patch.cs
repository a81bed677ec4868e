namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	using System;
	using System.Linq; 
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Threading;

	using NHibernate.Proxy;
	using NHibernate.Classic;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	
	/// <summary>
	/// Semantic version of a Patch
	/// </summary>
	[SemanticEntityName("Patch")]
	public class Patch : ILifecycle, IValidatable
	{
		#region Properties

		private static Func<Patch, NHibernate.ISession, string> _validationMethod;
		private long _id;
		private long _version;
		private int _semanticVersion;
		private System.Guid _uuid;
		private bool _stub;
		private System.Guid _ouid;
		private System.Guid _cuid;
		private string _path;
		private bool _isRelativePath;
		private System.Nullable<long> _patchVersion;
		private ProductionSnapshot _productionSnapshot;
		private static Action<NHibernate.ISession, Patch> _deletedMethod;
		private static Action<NHibernate.ISession, Patch, string> _updatedMethod;
		private static Action<NHibernate.ISession, Patch> _savedMethod;
		#endregion

		#region Parents

		private IList<ComponentReference> _componentReferences =
			new List<ComponentReference>();

		private string _name;

		protected NHibernate.ISession _session;

		private IList<DevTemplateReference> _devTemplateReferences =
			new List<DevTemplateReference>();

		#endregion

		/// <summary>
		/// Needed for serialization.
		/// </summary>
		public Patch()
		{
		}

		public virtual long Id
		{
			get
			{
				return _id;
			}
		}

		/// <summary>
		/// A callback method invocation list for custom validation logic
		/// </summary>
		public static Func<Patch, NHibernate.ISession, string>
			ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// Each replacement of the callback list is done as one atomic swap.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Hibernate entity loaded event
		/// </summary>
		protected virtual void OnLoad()
		{
			
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual long Version
		{
			get
			{
				return _version;
			}
		}

		/// <summary>
		/// Hibernate entity saved event
		/// </summary>
		protected virtual void OnSave()
		{
			// A missing Uuid is generated on first save, and Cuid defaults to the same value when
			// it was not set, so both are non-empty after OnSave.
			if (_uuid == Guid.Empty)
			{
				_uuid = Guid.NewGuid();
			}
			if (_cuid == Guid.Empty)
			{
				_cuid = _uuid;
			}

			// Saved callbacks run after the identifiers are filled in, so they always see a
			// non-empty Uuid and Cuid.
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
			
		}

		/// <summary>
		/// Entity property change event
		/// </summary>
		protected virtual void OnUpdate()
		{
			
		}


		/// <summary>
		/// Increments the semantic version of this entity
		/// </summary>
		public virtual void Touch()
		{
			_semanticVersion += 1;
		}

		/// <summary>
		/// Entity deleted event
		/// </summary>
		protected virtual void OnDelete()
		{
			// Validation runs before any deletion callback or unlinking, so a failing validator
			// throws ValidationFailure and the parent links stay intact.
			Validate();

			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			
			//Remove reference to this class from its parents to enable
			//removal of this object from the parent entity's collection
			this.Release = null;

			this.Update = null;

			// The snapshot is only told to drop its back-reference when it is not itself being
			// deleted; the field is cleared either way so this entity holds no link after
			// deletion.
			if (_productionSnapshot != null &&
				!_productionSnapshot.IsEntityDeleted)
			{
				_productionSnapshot.SetPatch(null);
			}
			_productionSnapshot = null;
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual int SemanticVersion
		{
			get
			{
				return _semanticVersion;
			}
		}

		/// <summary>
		/// Validates the fields of the object
		/// </summary>
		/// <exception cref="NHibernate.Classic.ValidationFailure"></exception>
		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				string err = string.Empty;

				// Each registered validator is called separately so every message is collected;
				// for example two validators returning "A" and "B" produce "A" and "B" on separate
				// lines in a single ValidationFailure.
				foreach (Func<Patch, NHibernate.ISession, string> method
					in ValidationMethod.GetInvocationList().Cast
						<Func<Patch, NHibernate.ISession, string>>
						())
				{
					string message = method(this, _session);
					// Null or empty results count as a pass and add nothing to the message.
					if (!string.IsNullOrEmpty(message))
					{
						err += (string.IsNullOrEmpty(err) ?
							"" : Environment.NewLine) + message;
					}
				}
				if (!string.IsNullOrEmpty(err))
				{
					throw new ValidationFailure(err);
				}
			}
		}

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
			}
		}


		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Uuid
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


		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Ouid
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


		public virtual string Path
		{
			get
			{
				return _path;
			}
			set
			{
				_path = value;
			}
		}


		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Cuid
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


		public virtual bool IsRelativePath
		{
			get
			{
				return _isRelativePath;
			}
			set
			{
				_isRelativePath = value;
			}
		}


		public virtual System.Nullable<long> PatchVersion
		{
			get
			{
				return _patchVersion;
			}
			set
			{
				_patchVersion = value;
			}
		}


		public virtual ProductionSnapshot ProductionSnapshot
		{
			get
			{
				// Unwrapping the lazy proxy returns the real ProductionSnapshot instance, so type
				// checks and reference comparisons by callers see the concrete entity.
				INHibernateProxy proxy = _productionSnapshot as INHibernateProxy;
				if (proxy != null)
				{
					ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return initializer.GetImplementation
						() as ProductionSnapshot;
				}
				return _productionSnapshot;
			}
			set
			{
				// Reassignment is ignored once this entity is deleted; otherwise the old snapshot
				// is unlinked first and the new one is told to point at this patch.
				if (!IsEntityDeleted &&
					_productionSnapshot != value)
				{
					if (_productionSnapshot != null)
					{
						_productionSnapshot.SetPatch(null);
					}
					_productionSnapshot = value;
					if (value != null)
					{
						value.SetPatch(this);
					}
				}
			}
		}

		/// <summary>
		/// Do not modify this method.
		/// </summary>
		/// <param name="item"></param>
		protected internal virtual void SetProductionSnapshot
			(ProductionSnapshot item)
		{
			// A null item only clears the local field and never calls back into the snapshot,
			// which keeps the two-sided SetPatch/SetProductionSnapshot exchange from recursing.
			if (item == null)
			{
				_productionSnapshot = null;
				return;
			}
			if (item != _productionSnapshot)
			{
				ProductionSnapshot oldProductionSnapshot =
					_productionSnapshot;
				_productionSnapshot = item;
				// The old snapshot is only detached when it still points back at this patch and is
				// not deleted, so a snapshot that already moved to another patch is not disturbed.
				if (oldProductionSnapshot != null &&
					!oldProductionSnapshot.IsEntityDeleted &&
					Equals(oldProductionSnapshot.Patch))
				{
					oldProductionSnapshot.SetPatch(null);
				}
			}
		}

		/// <summary>
		/// Add a new validationMethod to the validation method list.
		/// </summary>
		/// <param name="validationMethod"></param>
		public static void AddValidationMethod
			(Func<Patch, NHibernate.ISession, string>
			validationMethod)
		{
			// Combine returns a new delegate list, so a Validate call already in progress keeps
			// iterating over the list it started with.
			ValidationMethod = (Func<Patch, NHibernate.ISession, string>)
				Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Remove a validationMethod from the validation method list.
		/// </summary>
		/// <param name="validationMethod"></param>
		public static void RemoveValidationMethod
			(Func<Patch, NHibernate.ISession, string>
			validationMethod)
		{
			// Removing a method that was never added leaves the list unchanged; removing the last
			// one makes it null.
			ValidationMethod = (Func<Patch, NHibernate.ISession, string>)
				Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// A callback method invocation list for deleted events
		/// </summary>
		public static Action<NHibernate.ISession, Patch>
			DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		/// <summary>
		/// Add a new method to the method list.
		/// </summary>
		/// <param name="deletedMethod"></param>
		public static void AddDeletedMethod(Action<NHibernate.ISession, Patch>
			deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, Patch>)
				Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Remove a method from the method list.
		/// </summary>
		/// <param name="deletedMethod"></param>
		public static void RemoveDeletedMethod(Action<NHibernate.ISession, Patch>
			deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, Patch>)
				Delegate.Remove(DeletedMethod, deletedMethod);
		}


		/// <summary>
		/// A callback method invocation list for property updated events
		/// </summary>
		public static Action<NHibernate.ISession, Patch, string>
			UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _updatedMethod, value);
			}
		}
		

		/// <summary>
		/// Add a new method to the method list.
		/// </summary>
		/// <param name="updatedMethod"></param>
		public static void AddUpdatedMethod
			(Action<NHibernate.ISession, Patch, string>
			updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, Patch, string>)
				Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public virtual ReadOnlyCollection<ComponentReference>
			ComponentReferences
		{
			get
			{
				IList<ComponentReference> retVal = new List<ComponentReference>();

				// Each element is unwrapped from its lazy proxy, and a copy is returned so callers
				// cannot change the mapped collection directly.
				for (int i = 0; i < _componentReferences.Count; i++)
				{
					ComponentReference item = _componentReferences[i];
					INHibernateProxy proxy = item as INHibernateProxy;
					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = initializer.GetImplementation() as ComponentReference;
					}
					retVal.Add(item);
				}

				return new ReadOnlyCollection<ComponentReference>(retVal);
			}
		}

		/// <summary>
		/// Remove a method from the method list.
		/// </summary>
		/// <param name="updatedMethod"></param>
		public static void RemoveUpdatedMethod
			(Action<NHibernate.ISession, Patch, string>
			updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, Patch, string>)
				Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public virtual ReadOnlyCollection<DevTemplateReference>
			DevTemplateReferences
		{
			get
			{
				IList<DevTemplateReference> retVal = new List<DevTemplateReference>();

				// Each element is unwrapped from its lazy proxy, and a copy is returned so callers
				// cannot change the mapped collection directly.
				for (int i = 0; i < _devTemplateReferences.Count; i++)
				{
					DevTemplateReference item = _devTemplateReferences[i];
					INHibernateProxy proxy = item as INHibernateProxy;
					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = initializer.GetImplementation() as DevTemplateReference;
					}
					retVal.Add(item);
				}

				return new ReadOnlyCollection<DevTemplateReference>(retVal);
			}
		}

		/// <summary>
		/// A callback method invocation list for entity saved events
		/// </summary>
		public static Action<NHibernate.ISession, Patch>
			SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _savedMethod, value);
			}
		}
		

		/// <summary>
		/// Add a new method to the saved method list.
		/// </summary>
		/// <param name="savedMethod"></param>
		public static void AddSavedMethod(Action<NHibernate.ISession, Patch>
			savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, Patch>)
				Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Do not modify this method
		/// </summary>
		/// <param name="item"></param>
		public virtual void AddItemToComponentReferences
			(ComponentReference item)
		{
			// Setting the item's Patch side is what puts it into this collection, presumably
			// through InternalAddItemToComponentReferences, so this method does not add to the
			// list itself.
			if (item.Patch != this)
			{
				item.Patch = this;
			}
		}

		/// <summary>
		/// Remove a method from the saved method list.
		/// </summary>
		/// <param name="savedMethod"></param>
		public static void RemoveSavedMethod(Action<NHibernate.ISession, Patch>
			savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, Patch>)
				Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Adds an item to the collection without checking for duplicates etc.
		/// </summary>
		/// <param name="item"></param>
		protected internal virtual void InternalAddItemToComponentReferences
			(ComponentReference item)
		{
			_componentReferences.Add(item);
		}


		/// <summary>
		/// Invokes methods that are registered to this class and that are to be notified of a 
		/// property change.
		/// </summary>
		/// <param name="propertyName">
		/// Name of the property that has changed
		/// </param>
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
		}

		/// <summary>
		/// Removes an item from the collection when an item in this collection is
		/// deleted, the delete cascades to the across the relationship and this method
		/// is called to remove the item in the parent from it's data representation.
		/// If any other item gets deleted, it first checks to see if it can use the 
		/// remove accessor method to remove the object from the collection, if it cannot
		/// it calls this method to remove it from the collection
		/// </summary>
		/// <param name="item">The item to remove from the collection</param>
		public virtual void RemoveItemFromComponentReferences(ComponentReference item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			// A deleted item is removed from the list directly, while a live item is detached by
			// clearing its Patch, which in turn removes it from this collection.
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromComponentReferences(item);
				return;
			}
			if (item.Patch == this)
			{
				item.Patch = null;
			}
		}

		/// <summary>
		///  Removes an item from an internal collection without checking the
		/// state of the collection.
		/// </summary>
		/// <param name="item"></param>
		protected internal virtual void InternalRemoveItemFromComponentReferences
			(ComponentReference item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			_componentReferences.Remove(item);
		}

		/// <summary>
		/// Do not modify this method
		/// </summary>
		/// <param name="item"></param>
		public virtual void AddItemToDevTemplateReferences
			(DevTemplateReference item)
		{
			// Setting the item's Patch side is what puts it into this collection, presumably
			// through InternalAddItemToDevTemplateReferences, so this method does not add to the
			// list itself.
			if (item.Patch != this)
			{
				item.Patch = this;
			}
		}

		/// <summary>
		/// Adds an item to the collection without checking for duplicates etc.
		/// </summary>
		/// <param name="item"></param>
		protected internal virtual void InternalAddItemToDevTemplateReferences
			(DevTemplateReference item)
		{
			_devTemplateReferences.Add(item);
		}

		/// <summary>
		/// Removes an item from the collection when an item in this collection is
		/// deleted, the delete cascades to the across the relationship and this method
		/// is called to remove the item in the parent from it's data representation.
		/// If any other item gets deleted, it first checks to see if it can use the 
		/// remove accessor method to remove the object from the collection, if it cannot
		/// it calls this method to remove it from the collection
		/// </summary>
		/// <param name="item">The item to remove from the collection</param>
		public virtual void RemoveItemFromDevTemplateReferences
			(DevTemplateReference item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			// A deleted item is removed from the list directly, while a live item is detached by
			// clearing its Patch, which in turn removes it from this collection.
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromDevTemplateReferences(item);
				return;
			}
			if (item.Patch == this)
			{
				item.Patch = null;
			}
		}

		/// <summary>
		///  Removes an item from an internal collection without checking the
		/// state of the collection.
		/// </summary>
		/// <param name="item"></param>
		protected internal virtual void InternalRemoveItemFromDevTemplateReferences
			(DevTemplateReference item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			_devTemplateReferences.Remove(item);
		}

		public virtual string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
				// Only Name changes raise the updated callbacks, and they receive the property
				// name "Name".
				InvokeUpdatedMethods("Name");
				
			}
		}

		#region Transient Logic

		public override bool Equals(object obj)
		{
			Patch compareTo = obj as Patch;

			//if the source object or object to compare to is null, return false
			if (compareTo == null)
			{
				return false;
			}

			//if the objects are transient and they have equal references, they are equal.
			if (IsEntityTransient && compareTo.IsEntityTransient)
			{
				return ReferenceEquals(this, compareTo);
			}
			
			//the objects are not transient and are considered the equal if they have the same id
			else
			{
				return Id == compareTo.Id;
			}
		}

		public static bool operator ==(Patch item1, Patch item2)
		{
			// A null left operand is equal only to null; otherwise Equals decides, including the
			// transient reference rule.
			if (!ReferenceEquals(item1, null))
			{
				return item1.Equals(item2);
			}
			return ReferenceEquals(item2, null);
		}

		public static bool operator !=(Patch item1, Patch item2)
		{
			return (!(item1 == item2));
		}

		public override int GetHashCode()
		{
			// The hash depends only on Id, so it changes when an unsaved entity is assigned its Id
			// on save; an unsaved instance should not be kept in a hashed collection across a
			// save.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.Patch|" + Id.ToString()).GetHashCode();
		}

		/// <summary>
		/// Version 0 means unsaved, a positive Version means persisted, and a negative Version
		/// means deleted.
		/// </summary>
		public virtual bool IsEntityTransient
		{
			get
			{
				return Version == 0;
			}
		}

		public virtual bool IsEntityPersistent
		{
			get
			{
				return Version > 0;
			}
		}

		public virtual bool IsEntityDeleted
		{
			get
			{
				return Version < 0;
			}
		}
		#endregion
		#region ILifecycle Members

		void ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			// The session from the lifecycle event is kept, because the callbacks and Remove use
			// it later.
			if (_session != s)
			{
				_session = s;
			}
			OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
		{
			if (_session != s)
			{
				_session = s;
			}
			OnSave();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnUpdate(NHibernate.ISession s)
		{
			if (_session != s)
			{
				_session = s;
			}
			OnUpdate();
			return LifecycleVeto.NoVeto;
		}



		LifecycleVeto ILifecycle.OnDelete(NHibernate.ISession s)
		{
			if (_session != s)
			{
				_session = s;
			}
			// Flagging the entity as deleted before OnDelete runs, because IsEntityDeleted
			// (Version < 0) is what makes the Release, Update and ProductionSnapshot setters and
			// the Remove helpers skip their back-reference work while the entity is being torn
			// down.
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

		#endregion

		#region IValidatable Members

		void IValidatable.Validate()
		{
			Validate();
		}

		#endregion

		#region Many-to-one Access Methods


		/// <summary>
		/// Release
		/// </summary>
		/// <value></value>
		public virtual Release Release
		{
			get
			{
				INHibernateProxy proxy = _release as INHibernateProxy;
				if (proxy != null)
				{
					ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return initializer.GetImplementation
						() as Release;
				}
				return _release;
			}
			set
			{
				// Moving this patch detaches it from the old release's collection before adding it
				// to the new one, so it never appears in both.
				if (_release != value)
				{
					if (_release != null)
					{
						_release.InternalRemoveItemFromPatches(this);
					}
					_release = value;
					if (_release != null)
					{
						_release.InternalAddItemToPatches(this);
					}
				}			
			}
		}

		#endregion

		#region Entity methods


		public virtual void Remove()
		{
			// Only persisted entities go to the session; removing an unsaved or already deleted
			// entity does nothing.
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

		#region Private Property Stubs
		

		private Release _release;


		/// <summary>
		/// Update
		/// </summary>
		/// <value></value>
		public virtual Update Update
		{
			get
			{
				INHibernateProxy proxy = _update as INHibernateProxy;
				if (proxy != null)
				{
					ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return initializer.GetImplementation
						() as Update;
				}
				return _update;
			}
			set
			{
				// Moving this patch detaches it from the old update's collection before adding it
				// to the new one, so it never appears in both.
				if (_update != value)
				{
					if (_update != null)
					{
						_update.InternalRemoveItemFromPatches(this);
					}
					_update = value;
					if (_update != null)
					{
						_update.InternalAddItemToPatches(this);
					}
				}			
			}
		}

		private Update _update;


		#endregion
	}
}
