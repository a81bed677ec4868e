using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using NHibernate;
using NHibernate.Linq;
using NHibernate.Proxy;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;

#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Represents the Release entity type.
	/// </summary>
	[SemanticEntityName("Release")]
	public class Release : ILifecycle, IValidatable
	{
		private static Func<Release, ISession, string> _validationMethod = null;
		private static Action<ISession, Release> _deletedMethod = null;
		private static Action<ISession, Release> _savedMethod = null;
		private static Action<ISession, Release, string> _updatedMethod = null;

		private IList<Release> _extendingRelease = new List<Release>();
		private IList<ComponentReference> _componentReferences = new List<ComponentReference>();
		private IList<DevTemplateReference> _devTemplateReferences = new List<DevTemplateReference>();
		private IList<ProductionSnapshot> _productionSnapshots = new List<ProductionSnapshot>();
		private IList<Update> _updates = new List<Update>();
		private IList<Patch> _patches = new List<Patch>();

		protected ISession _session;

		private System.Int64 _id;
		private System.Int64 _version;
		private SoftwareProduct _softwareProduct;
		private Int32 _semanticVersion;
		private System.String _batchFilePath;
		private System.String _name;
		private System.Guid _uuid;
		private System.Boolean _stub;
		private System.Boolean _isMajorRelease;
		private System.String _path;
		private System.Guid _ouid;
		private System.Boolean _isRelativePath;
		private System.Guid _cuid;
		private System.Nullable<System.Int64> _majorVersion;
		private System.Nullable<System.Int64> _minorVersion;
		private System.Guid _clientProductCode;
		private System.Guid _serverProductCode;
		private System.Nullable<System.Int64> _tempDefaultBuildTime;
		private Release _extendedRelease;
		private Update _extendedUpdate;
		private System.Nullable<System.Int64> _licenseServerProductCode;
		private System.Nullable<System.Int64> _licenseClientProductCode;
		private System.Nullable<System.Guid> _webClientProductCode;
		private System.Nullable<System.Int64> _licenseWebClientProductCode;

		// NHibernate needs this thing!
		public Release()
		{
		}

		/// <summary>
		/// the identifier.
		/// </summary>
		public virtual Int64 Id
		{
			get
			{
				return _id;
			}
		}

		/// <summary>
		/// Virtual method that can be used to specify validation code. 
		/// </summary>
		public static Func<Release, ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The swap itself is atomic, but the += in the Add/Remove methods reads and then
				// writes. Two registrations racing each other can still drop one.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Virtual method executed when an instance has been loaded.
		/// </summary>
		protected virtual void OnLoad()
		{
		}

		/// <summary>
		/// the version column.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Int64 Version
		{
			get
			{
				return _version;
			}
		}

		/// <summary>
		/// Virtual method executed when an instance is being saved.
		/// </summary>
		protected virtual void OnSave()
		{
			// A Uuid is assigned only when none was set, so a value given before the first save is
			// kept.
			if (_uuid == Guid.Empty)
			{
				_uuid = Guid.NewGuid();
			}
			if (_cuid == Guid.Empty)
			{
				// Cuid defaults to the Uuid. For example, a new release with both empty ends up
				// with Cuid equal to its freshly generated Uuid.
				_cuid = _uuid;
			}
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		/// <summary>
		/// Virtual method executed when an instance is being updated.
		/// </summary>
		protected virtual void OnUpdate()
		{
		}

		/// <summary>
		/// increments the SemanticVersion counter.
		/// </summary>
		/// <remarks>
		/// Normally on save performed by the interceptor.
		/// This method increments the version counter manually thus marks the object dirty for the interceptor.   
		/// </remarks>
		public virtual void Touch()
		{
			// Bumping the counter makes the entity dirty, so it is written on the next flush even
			// if no mapped value changed.
			_semanticVersion++;
		}

		/// <summary>
		/// Virtual method executed when an instance is being removed.
		/// </summary>
		protected virtual void OnDelete()
		{
			// Validation runs first, so a failing validator throws ValidationFailure and the
			// unlinking below never happens.
			Validate();
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			// Detaches this release from its product's Releases list through the SoftwareProduct
			// setter.
			SoftwareProduct = null;
			if ((null != _extendedRelease))
			{
				// A partner that is itself being deleted is left alone, so two linked releases
				// deleted together don't rewrite each other.
				if (!_extendedRelease.IsEntityDeleted)
				{
					_extendedRelease.SetExtendingRelease(null);
				}
			}
			_extendedRelease = null;
			if ((null != _extendedUpdate))
			{
				if (!_extendedUpdate.IsEntityDeleted)
				{
					_extendedUpdate.SetExtendingRelease(null);
				}
			}
			_extendedUpdate = null;
		}

		/// <summary>
		/// the SemanticVersion column.
		/// It is incremented when the Touch method of the instance is called.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual Int32 SemanticVersion
		{
			get
			{
				return _semanticVersion;
			}
		}

		/// <summary>
		/// verifies whether the instance is valid.
		/// </summary>
		/// <exception cref="NHibernate.Classic.ValidationFailure">
		/// Thrown when the instance state is invalid.
		/// </exception>
		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				string message = string.Empty;
				// Every registered validator runs, even after one has failed, and their messages
				// are appended in registration order.
				foreach (Func<Release, ISession, string> action in ValidationMethod.GetInvocationList().Cast<Func<Release, ISession, string>>())
				{
					message += (string.IsNullOrEmpty(message) ? String.Empty : Environment.NewLine) + action(this, _session);
				}
				// The save or delete is rejected only when at least one validator returned
				// non-empty text. If all validators return null or empty, the instance passes.
				if (!string.IsNullOrEmpty(message))
				{
					throw new ValidationFailure(message);
				}
			}
		}

		/// <summary>
		/// the Path column.
		/// </summary>
		public virtual System.String Path
		{
			get { return _path; }
			set
			{
				_path = value;
			}
		}

		/// <summary>
		/// the Uuid column.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.Guid Uuid
		{
			get { return _uuid; }
			set
			{
				// Assigning the same value returns early, so the field is not written again.
				if (_uuid == value) { return; } // Objectif NOP!!! Don't perform any change if value is not changed!
				_uuid = value;
			}
		}

		/// <summary>
		/// the Stub column.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual System.Boolean Stub
		{
			get { return _stub; }
			set
			{
				_stub = value;
			}
		}

		/// <summary>
		/// the IsRelativePath column.
		/// </summary>
		public virtual System.Boolean IsRelativePath
		{
			get { return _isRelativePath; }
			set
			{
				_isRelativePath = value;
			}
		}

		/// <summary>
		/// the Ouid column.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.Guid Ouid
		{
			get { return _ouid; }
			set
			{
				if (_ouid == value) { return; } // Objectif NOP!!! Don't perform any change if value is not changed!
				_ouid = value;
			}
		}

		/// <summary>
		/// the Cuid column.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.Guid Cuid
		{
			get { return _cuid; }
			set
			{
				if (_cuid == value) { return; } // Objectif NOP!!! Don't perform any change if value is not changed!
				_cuid = value;
			}
		}

		/// <summary>
		/// the MajorVersion column.
		/// </summary>
		public virtual System.Nullable<System.Int64> MajorVersion
		{
			get { return _majorVersion; }
			set
			{
				_majorVersion = value;
			}
		}

		/// <summary>
		/// the MinorVersion column.
		/// </summary>
		public virtual System.Nullable<System.Int64> MinorVersion
		{
			get { return _minorVersion; }
			set
			{
				_minorVersion = value;
			}
		}

		/// <summary>
		/// the ClientProductCode column.
		/// </summary>
		public virtual System.Guid ClientProductCode
		{
			get { return _clientProductCode; }
			set
			{
				_clientProductCode = value;
			}
		}

		/// <summary>
		/// the ServerProductCode column.
		/// </summary>
		public virtual System.Guid ServerProductCode
		{
			get { return _serverProductCode; }
			set
			{
				_serverProductCode = value;
			}
		}

		/// <summary>
		/// Lets you specify (and access) the ExtendingRelease association.
		/// </summary>
		public virtual Release ExtendingRelease
		{
			get
			{
				Release returnValue = null;
				// The association is kept as a list but treated as zero-or-one, so only the first
				// element is ever returned.
				if ((_extendingRelease.Count > 0))
				{
					returnValue = _extendingRelease[0];
#pragma warning disable 0168
					// A lazy proxy is initialized and unwrapped, so callers always get the real
					// Release instance. Initializing it may need an open session.
					INHibernateProxy proxy = returnValue as INHibernateProxy;
					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						returnValue = (Release)initializer.GetImplementation();
					}
				}
				return returnValue;
#pragma warning restore 0168
			}
			set
			{
				// Once an instance is deleted, writes to this association are ignored silently.
				if (!IsEntityDeleted)
				{
					if ((null == value))
					{
						// The loop walks a copy because the underlying list is changed while it
						// iterates. Each removed release also has its back-reference cleared.
						foreach (Release item in new List<Release>(_extendingRelease))
						{
							_extendingRelease.Remove(item);
							item.SetExtendedRelease(null);
						}
					}
					else
					{
						//first set refl. prop. to synchronize: updating linegroups with 1
						if (!_extendingRelease.Contains(value))
						{
							// The back-reference is set only when the item is newly added, so
							// assigning the same value twice causes no extra work.
							_extendingRelease.Add(value);
							value.SetExtendedRelease(this);
						}
						//then check for other object that the refl. prop. is not updated: 1:* fix
						if (_extendingRelease.Count > 1)
						{
							foreach (Release item in new List<Release>(_extendingRelease))
							{
								if (item != value)
								{
									_extendingRelease.Remove(item);
									item.SetExtendedRelease(null);
								}
							}
						}

					}

				}
			}
		}

		/// <summary>
		/// Lets you specify (and access) the ExtendedRelease association.
		/// </summary>
		public virtual Release ExtendedRelease
		{
			get
			{
#pragma warning disable 0168
				INHibernateProxy proxy = _extendedRelease as INHibernateProxy;
				if (proxy != null)
				{
					ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (Release)initializer.GetImplementation();
				}
				return _extendedRelease;
#pragma warning restore 0168
			}
			set
			{
				if (!IsEntityDeleted)
				{
					// The old partner is unlinked before the new one is linked. Without this, the
					// old partner would still list this release as its extender.
					if (_extendedRelease != value)
					{
						if (_extendedRelease != null)
						{
							_extendedRelease.SetExtendingRelease(null);
						}
						_extendedRelease = value;
						if (value != null)
						{
							value.SetExtendingRelease(this);
						}//end if
					}//end if
				}//end if
			}
		}

		/// <summary>
		/// Lets you specify (and access) the ExtendedUpdate association.
		/// </summary>
		public virtual Update ExtendedUpdate
		{
			get
			{
#pragma warning disable 0168
				INHibernateProxy proxy = _extendedUpdate as INHibernateProxy;
				if (proxy != null)
				{
					ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (Update)initializer.GetImplementation();
				}
				return _extendedUpdate;
#pragma warning restore 0168
			}
			set
			{
				if (!IsEntityDeleted)
				{
					// This follows the same order as ExtendedRelease. The previous update loses
					// its extending link before the new update gets one.
					if (_extendedUpdate != value)
					{
						if (_extendedUpdate != null)
						{
							_extendedUpdate.SetExtendingRelease(null);
						}
						_extendedUpdate = value;
						if (value != null)
						{
							value.SetExtendingRelease(this);
						}//end if
					}//end if
				}//end if
			}
		}

		/// <summary>
		/// This is the low-level side of the ExtendingRelease link and never calls back into the
		/// partner. A null argument clears the whole list.
		/// </summary>
		protected internal virtual void SetExtendingRelease(Release item)
		{
			if ((null == item))
			{
				foreach (Release current in new List<Release>(_extendingRelease))
				{
					_extendingRelease.Remove(current);
				}
			}
			else
			{
				if (!_extendingRelease.Contains(item))
				{
					_extendingRelease.Add(item);
				}
				if (_extendingRelease.Count > 1)
				{
					foreach (Release current in new List<Release>(_extendingRelease))
					{
						if ((current != item))
						{
							// Another entry is dropped only if it still points to this release. A
							// partner that has moved elsewhere, or that is deleted, is not touched
							// here.
							if (!current.IsEntityDeleted && Equals(current.ExtendedRelease))
							{
								_extendingRelease.Remove(current);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// This is the low-level side of the ExtendedRelease link. Passing null only clears the
		/// field and does not notify the old partner.
		/// </summary>
		protected internal virtual void SetExtendedRelease(Release item)
		{
			if ((null == item))
			{
				_extendedRelease = null;
				return;
			}

			if (item != _extendedRelease)
			{
				Release tmp = _extendedRelease;
				_extendedRelease = item;
				// The previous target is cleared only if it still names this release as its
				// extender. That keeps a link owned by some other release intact.
				if (tmp != null && !tmp.IsEntityDeleted && Equals(tmp.ExtendingRelease))
				{
					tmp.SetExtendingRelease(null);
				}
			}
		}

		protected internal virtual void SetExtendedUpdate(Update item)
		{
			if ((null == item))
			{
				_extendedUpdate = null;
				return;
			}

			if (item != _extendedUpdate)
			{
				Update tmp = _extendedUpdate;
				_extendedUpdate = item;
				// This mirrors SetExtendedRelease for an Update target. The old update is reset
				// only while it still points back here.
				if (tmp != null && !tmp.IsEntityDeleted && Equals(tmp.ExtendingRelease))
				{
					tmp.SetExtendingRelease(null);
				}
			}
		}

		public static void AddValidationMethod(Func<Release, ISession, string> validationMethod)
		{
			// Handlers are combined into one multicast delegate. Removing a handler that was never
			// added leaves the list unchanged.
			ValidationMethod += validationMethod;
		}

		public static void RemoveValidationMethod(Func<Release, ISession, string> validationMethod)
		{
			ValidationMethod -= validationMethod;
		}
		/// <summary>
		/// the LicenseServerProductCode column.
		/// </summary>
		public virtual System.Nullable<System.Int64> LicenseServerProductCode
		{
			get { return _licenseServerProductCode; }
			set
			{
				_licenseServerProductCode = value;
			}
		}

		/// <summary>
		/// the LicenseClientProductCode column.
		/// </summary>
		public virtual System.Nullable<System.Int64> LicenseClientProductCode
		{
			get { return _licenseClientProductCode; }
			set
			{
				_licenseClientProductCode = value;
			}
		}

		/// <summary>
		/// the WebClientProductCode column.
		/// </summary>
		public virtual System.Nullable<System.Guid> WebClientProductCode
		{
			get { return _webClientProductCode; }
			set
			{
				_webClientProductCode = value;
			}
		}

		/// <summary>
		/// the LicenseWebClientProductCode column.
		/// </summary>
		public virtual System.Nullable<System.Int64> LicenseWebClientProductCode
		{
			get { return _licenseWebClientProductCode; }
			set
			{
				_licenseWebClientProductCode = value;
			}
		}

		/// <summary>
		/// Virtual method that can be used to specify behavior when an instance is deleted. 
		/// </summary>
		public static Action<ISession, Release> DeletedMethod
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
		/// Adds method.
		/// </summary>          
		public static void AddDeletedMethod(Action<ISession, Release> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		/// <summary>
		/// Virtual method that can be used to specify behavior when an instance is updated.
		/// </summary>
		public static Action<ISession, Release, string> UpdatedMethod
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
		/// Adds method.
		/// </summary>
		public static void AddUpdatedMethod(Action<ISession, Release, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		/// <summary>
		/// the ComponentReference association.
		/// </summary>
		public virtual ReadOnlyCollection<ComponentReference> ComponentReferences
		{
			get
			{
				// This returns a snapshot copy with proxies unwrapped. Changes made through the
				// Add/Remove methods afterwards don't show up in a collection already returned,
				// and reading it may load every element.
				IList<ComponentReference> returnValue = new List<ComponentReference>();
				for (int i = 0; (i < _componentReferences.Count); i = (i + 1))
				{
					ComponentReference item = _componentReferences[i];
#pragma warning disable 0168
					INHibernateProxy proxy = item as INHibernateProxy;
					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (ComponentReference)initializer.GetImplementation();
					}
					returnValue.Add(item);
				}
				return new ReadOnlyCollection<ComponentReference>(returnValue);
#pragma warning restore 0168
			}
		}

		/// <summary>
		/// the DevTemplateReference association.
		/// </summary>
		public virtual ReadOnlyCollection<DevTemplateReference> DevTemplateReferences
		{
			get
			{
				IList<DevTemplateReference> returnValue = new List<DevTemplateReference>();
				for (int i = 0; (i < _devTemplateReferences.Count); i = (i + 1))
				{
					DevTemplateReference item = _devTemplateReferences[i];
#pragma warning disable 0168
					INHibernateProxy proxy = item as INHibernateProxy;
					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (DevTemplateReference)initializer.GetImplementation();
					}
					returnValue.Add(item);
				}
				return new ReadOnlyCollection<DevTemplateReference>(returnValue);
#pragma warning restore 0168
			}
		}

		/// <summary>
		/// Virtual method that can be used to specify behavior when an instance is saved.
		/// </summary>
		public static Action<ISession, Release> SavedMethod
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
		/// Adds method.
		/// </summary>
		public static void AddSavedMethod(Action<ISession, Release> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		public static void RemoveDeletedMethod(Action<ISession, Release> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}

		public static void RemoveUpdatedMethod(Action<ISession, Release, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		public static void RemoveSavedMethod(Action<ISession, Release> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

    /// <summary>
    /// The link is made through the item's Release property, so the owning side decides list
    /// membership. The call does nothing if the item already belongs here.
    /// </summary>
    public virtual void AddItemToComponentReferences(ComponentReference item)
		{
			if (item.Release != this)
			{
				item.Release = this;
			}
		}

		/// <summary>
		/// Invokes the instance Updated methods.
		/// </summary>
		/// <param name="propertyName">
		/// the name of a property.
		/// </param>
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			// Setters pass the property name, so one handler can tell which field changed. Nothing
			// runs when no handler is registered.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
		}

    protected internal virtual void InternalAddItemToComponentReferences(ComponentReference item)
		{
			// This is a raw add with no duplicate check. It is meant to be called from the item's
			// side of the link.
			_componentReferences.Add(item);
		}

    public virtual void RemoveItemFromComponentReferences(ComponentReference item)
		{
			// A deleted release ignores removals, so its collections stay as they were during the
			// delete.
			if (IsEntityDeleted)
			{
				return;
			}
			// An item that is already deleted is dropped from the list directly, without going
			// through its Release property.
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromComponentReferences(item);
				return;
			}
			// The item is detached only when it currently belongs to this release. An item owned
			// by another release is left unchanged.
			if (item.Release == this)
			{
				item.Release = null;
			}
		}

		protected internal virtual void InternalRemoveItemFromComponentReferences(ComponentReference item)
		{
			if (!IsEntityDeleted)
			{
				_componentReferences.Remove(item);
			}
		}

    public virtual void AddItemToDevTemplateReferences(DevTemplateReference item)
		{
			if (item.Release != this)
			{
				item.Release = this;
			}
		}

    protected internal virtual void InternalAddItemToDevTemplateReferences(DevTemplateReference item)
		{
			_devTemplateReferences.Add(item);
		}

    public virtual void RemoveItemFromDevTemplateReferences(DevTemplateReference item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromDevTemplateReferences(item);
				return;
			}
			if (item.Release == this)
			{
				item.Release = null;
			}
		}

		/// <summary>
		/// Lets you specify (and access) the BatchFilePath property.
		/// </summary>
		public virtual System.String BatchFilePath
		{
			get
			{
				return _batchFilePath;
			}
			set
			{
				_batchFilePath = value;
				// The Updated handlers fire on every assignment, including when the new value
				// equals the old one.
				InvokeUpdatedMethods("BatchFilePath");
			}
		}

		protected internal virtual void InternalRemoveItemFromDevTemplateReferences(DevTemplateReference item)
		{
			if (!IsEntityDeleted)
			{
				_devTemplateReferences.Remove(item);
			}
		}

		/// <summary>
		/// Lets you specify (and access) the Name property.
		/// </summary>
		public virtual System.String Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
				InvokeUpdatedMethods("Name");
			}
		}

		/// <summary>
		/// Lets you specify (and access) the IsMajorRelease property.
		/// </summary>
		public virtual System.Boolean IsMajorRelease
		{
			get
			{
				return _isMajorRelease;
			}
			set
			{
				_isMajorRelease = value;
				InvokeUpdatedMethods("IsMajorRelease");
			}
		}

		/// <summary>
		/// Lets you specify (and access) the TempDefaultBuildTime property.
		/// </summary>
		public virtual System.Nullable<System.Int64> TempDefaultBuildTime
		{
			get
			{
				return _tempDefaultBuildTime;
			}
			set
			{
				_tempDefaultBuildTime = value;
				InvokeUpdatedMethods("TempDefaultBuildTime");
			}
		}

		/// <summary>
		/// the ProductionSnapshots association.
		/// </summary>
		public virtual ReadOnlyCollection<ProductionSnapshot> ProductionSnapshots
		{
			get
			{
				IList<ProductionSnapshot> returnValue = new List<ProductionSnapshot>();
				for (int i = 0; (i < _productionSnapshots.Count); i = (i + 1))
				{
					ProductionSnapshot item = _productionSnapshots[i];
#pragma warning disable 0168
					INHibernateProxy proxy = item as INHibernateProxy;
					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (ProductionSnapshot)initializer.GetImplementation();
					}
					returnValue.Add(item);
				}
				return new ReadOnlyCollection<ProductionSnapshot>(returnValue);
#pragma warning restore 0168
			}
		}

    public virtual void AddItemToProductionSnapshots(ProductionSnapshot item)
		{
			if (item.Release != this)
			{
				item.Release = this;
			}
		}

    protected internal virtual void InternalAddItemToProductionSnapshots(ProductionSnapshot item)
		{
			_productionSnapshots.Add(item);
		}

    public virtual void RemoveItemFromProductionSnapshots(ProductionSnapshot item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromProductionSnapshots(item);
				return;
			}
			if (item.Release == this)
			{
				item.Release = null;
			}
		}

		protected internal virtual void InternalRemoveItemFromProductionSnapshots(ProductionSnapshot item)
		{
			if (!IsEntityDeleted)
			{
				_productionSnapshots.Remove(item);
			}
		}

		/// <summary>
		/// Determines whether the instance and a specified object are equal.
		/// </summary>
		/// <param name="obj">
		/// the object to compare to the current instance.
		/// </param>
		/// <returns>
		/// true if the instance and obj are equivalent; otherwise, false.
		/// </returns>
		public override Boolean Equals(Object obj)
		{
			Release tmp = obj as Release;
			if ((null == tmp))
			{
				return false;
			}
			// Two unsaved instances both have Id 0, so only reference identity can tell them
			// apart. Once either side has a version, the comparison falls back to Id alone.
			if (IsEntityTransient && tmp.IsEntityTransient)
			{
				return Object.ReferenceEquals(this, tmp);
			}
			else
			{
				return Id == tmp.Id;
			}
		}

		/// <summary>
		/// Determines if two instances of this type are equal.
		/// </summary>
		/// <param name="item1">
		/// the first instance to be compared.
		/// </param>
		/// <param name="item2">
		/// the second instance to be compared.
		/// </param>
		/// <returns>
		/// true if object instances are equal; otherwise, false.
		/// </returns>
		public static Boolean operator==(Release item1, Release item2)
		{
			// If both are null, or both are same instance, return true.
			if (Object.ReferenceEquals(item1, item2))
			{
				return true;
			}

			// If one is null, but not both, return false.
			if (((Object)item1 == null) || ((Object)item2 == null))
			{
				return false;
			}
			// Reference identity and null are handled first, so Equals is reached only when both
			// sides are non-null.
			return item1.Equals(item2);
		}

		/// <summary>
		/// Determines if two instances of this type are not equal.
		/// </summary>
		/// <param name="item1">
		/// the first instance to be compared.
		/// </param>
		/// <param name="item2">
		/// the second instance to be compared.
		/// </param>
		/// <returns>
		/// true if object instances are not equal; otherwise, false.
		/// </returns>
		public static Boolean operator!=(Release item1, Release item2)
		{
			return !(item1 == item2);
		}

		public override Int32 GetHashCode()
		{
			// The hash depends only on Id, so every transient instance shares one hash. An
			// instance's hash changes once it is saved and gets an Id, so don't keep transient
			// instances in hashed sets across a save.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.Release|" + Id.ToString()).GetHashCode();
		}

		/// <summary>
		/// determines if the instance is transient.
		/// </summary>
		public virtual bool IsEntityTransient
		{
			get
			{
				// Version is the state flag for the whole entity: 0 means transient, positive
				// means persistent, and negative means deleted. Equals and all association guards
				// rely on this three-way split.
				return (Version == 0);
			}
		}

		/// <summary>
		/// determines if the instance is persistent.
		/// </summary>
		public virtual bool IsEntityPersistent
		{
			get
			{
				return (Version > 0);
			}
		}

		/// <summary>
		/// determines if the instance is deleted.
		/// </summary>
		public virtual bool IsEntityDeleted
		{
			get
			{
				return (Version < 0);
			}
		}

		#region ILifecycle Members
		void ILifecycle.OnLoad(ISession s, object id)
		{
			// The session is refreshed on each lifecycle callback. Hooks and Remove then use the
			// session that last loaded, saved, updated or deleted this instance.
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
			// The save is never vetoed here. Rejection can only come from an exception thrown in
			// OnSave or a saved handler.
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
			// The version is marked negative before OnDelete runs, so IsEntityDeleted is already
			// true during cleanup. That turns the association setters and the Internal remove
			// methods into no-ops while the instance is torn down.
			System.Int64 previousVersion = _version;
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
		#endregion

		/// <summary>
		/// Removes the instance from the database.
		/// </summary>
		/// <remarks>
		/// 
		/// <para> NOT A BUSINESS METHOD!</para>
		/// 
		/// <para>
		/// If the instance is persistent then it is deleted from the database.
		/// </para>
		/// 
		/// </remarks>
		/// <exception cref="Exception">
		/// Thrown when ISession object is null.
		/// </exception>
		public virtual void Remove()
		{
			// A transient or already deleted instance is not sent to the session, so calling
			// Remove on it does nothing.
			if (IsEntityPersistent)
			{
				if (this._session == null)
				{
					// A persistent instance that was never passed through a lifecycle callback has
					// no session, and it cannot be removed this way.
					throw new Exception("_session is null.");
				}
				this._session.Delete(this);
			}
		}
		/// <summary>
		/// the Update association.
		/// </summary>
		public virtual ReadOnlyCollection<Update> Updates
		{
			get
			{
				IList<Update> returnValue = new List<Update>();
				for (int i = 0; (i < _updates.Count); i = (i + 1))
				{
					Update item = _updates[i];
#pragma warning disable 0168
					INHibernateProxy proxy = item as INHibernateProxy;
					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (Update)initializer.GetImplementation();
					}
					returnValue.Add(item);
				}
				return new ReadOnlyCollection<Update>(returnValue);
#pragma warning restore 0168
			}
		}

		/// <summary>
		/// the Patch association.
		/// </summary>
		public virtual ReadOnlyCollection<Patch> Patches
		{
			get
			{
				IList<Patch> returnValue = new List<Patch>();
				for (int i = 0; (i < _patches.Count); i = (i + 1))
				{
					Patch item = _patches[i];
#pragma warning disable 0168
					INHibernateProxy proxy = item as INHibernateProxy;
					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (Patch)initializer.GetImplementation();
					}
					returnValue.Add(item);
				}
				return new ReadOnlyCollection<Patch>(returnValue);
#pragma warning restore 0168
			}
		}

		/// <summary>
		/// the SoftwareProduct association.
		/// </summary>
		public virtual SoftwareProduct SoftwareProduct
		{
			get
			{
#pragma warning disable 0168
				INHibernateProxy proxy = _softwareProduct as INHibernateProxy;
				if (proxy != null)
				{
					ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (SoftwareProduct)initializer.GetImplementation();
				}
				return _softwareProduct;
#pragma warning restore 0168
			}
			set
			{
				// The comparison is by reference, not by the overloaded ==, so reassigning an
				// equal-Id instance or its proxy still moves the list membership.
				if (!Object.ReferenceEquals(_softwareProduct, value))
				{
					if (!Object.ReferenceEquals(_softwareProduct, null))
					{
						// This release is removed from the old product's list before the new
						// product's list is updated, so it never sits in both.
						_softwareProduct.InternalRemoveItemFromReleases(this);
					}
					_softwareProduct = value;
					if (!Object.ReferenceEquals(_softwareProduct, null))
					{
						_softwareProduct.InternalAddItemToReleases(this);
					}
				}
			}
		}

    public virtual void AddItemToUpdates(Update item)
		{
			if (item.Release != this)
			{
				item.Release = this;
			}
		}

    protected internal virtual void InternalAddItemToUpdates(Update item)
		{
			_updates.Add(item);
		}

    public virtual void RemoveItemFromUpdates(Update item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromUpdates(item);
				return;
			}
			if (item.Release == this)
			{
				item.Release = null;
			}
		}

		protected internal virtual void InternalRemoveItemFromUpdates(Update item)
		{
			if (!IsEntityDeleted)
			{
				_updates.Remove(item);
			}
		}

    public virtual void AddItemToPatches(Patch item)
		{
			if (item.Release != this)
			{
				item.Release = this;
			}
		}

    protected internal virtual void InternalAddItemToPatches(Patch item)
		{
			_patches.Add(item);
		}

    public virtual void RemoveItemFromPatches(Patch item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromPatches(item);
				return;
			}
			if (item.Release == this)
			{
				item.Release = null;
			}
		}

		protected internal virtual void InternalRemoveItemFromPatches(Patch item)
		{
			if (!IsEntityDeleted)
			{
				_patches.Remove(item);
			}
		}
	}
}
#pragma warning restore 1591
