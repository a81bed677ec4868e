/*
 * Defines an entity that NHibernate persists, with static delegate hooks that every instance
 * shares for validation, save, update and delete. NHibernate calls the ILifecycle callbacks, which
 * store the session they are given and then run the protected virtual handlers. Those handlers
 * assign identifiers, call the registered hooks, and detach the template from its parent package.
 * The sign of the version field is the entity's state: zero means transient, positive means
 * persistent and negative means deleted. For each association, the public Add and Remove methods
 * only change the item's back-reference or defer to the Internal methods, and only the Internal
 * methods change the backing lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// DevelopmentTemplate
	/// </summary>
	[SemanticEntityName("DevelopmentTemplate")]
	public class DevelopmentTemplate : ILifecycle, IValidatable
	{
		/// <summary>
		/// Each ILifecycle callback overwrites this with its session. It stays null until
		/// NHibernate calls one, and Remove throws while it is null.
		/// </summary>
		protected ISession _session;

		/// <summary>
		/// This field is static, so one multicast chain of validators serves every
		/// DevelopmentTemplate instance.
		/// </summary>
		private static Func<DevelopmentTemplate, ISession, string> _validationMethod;

		public static Func<DevelopmentTemplate, ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}

			private set
			{
				// The store is atomic. The previous value returned by Exchange is not used.
				var previousValue = Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Delegate.Combine appends to the invocation list. If the chain is null, the result is
		/// just the new delegate. Adding the same delegate twice makes it run twice.
		/// </summary>
		public static void AddValidationMethod(Func<DevelopmentTemplate, ISession, string> validationMethod)
		{
			ValidationMethod = (Func <DevelopmentTemplate, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<DevelopmentTemplate, ISession, string> validationMethod)
		{
			// Delegate.Remove drops the last matching entry. When the chain empties, the result is
			// null, and Validate then skips validation entirely.
			ValidationMethod = (Func <DevelopmentTemplate, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Runs every validator and joins their messages, then throws ValidationFailure if the
		/// combined text is non-empty. Invoking the multicast delegate directly would return only
		/// the last validator's result.
		/// </summary>
		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				string errorMessage = string.Empty;
				// GetInvocationList returns the validators in the order they were added. Each one
				// gets this instance and the stored session, which may still be null.
				foreach (var singleValidationMethod in ValidationMethod.GetInvocationList().Cast<Func<DevelopmentTemplate, ISession, string>>())
				{
					// The messages are joined with a line break between them.
					errorMessage +=
						(string.IsNullOrEmpty(errorMessage) ? string.Empty : Environment.NewLine) +
						singleValidationMethod(this, _session);
				}

				if (!string.IsNullOrEmpty(errorMessage))
				{
					throw new ValidationFailure(errorMessage);
				}
			}
		}

		/// <summary>
		/// This shared chain is called from OnDelete after validation has passed. At that point the
		/// entity's version is already -1.
		/// </summary>
		private static Action<ISession, DevelopmentTemplate> _deletedMethod;

		public static Action<ISession, DevelopmentTemplate> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}

			private set
			{
				var previousValue = Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		public static void AddDeletedMethod(Action<ISession, DevelopmentTemplate> deletedMethod)
		{
			DeletedMethod = (Action<ISession, DevelopmentTemplate>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<ISession, DevelopmentTemplate> deletedMethod)
		{
			DeletedMethod = (Action<ISession, DevelopmentTemplate>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Hooks here receive the name of the changed property. In this class only the Name setter
		/// raises them.
		/// </summary>
		private static Action<ISession, DevelopmentTemplate, string> _updatedMethod;

		public static Action<ISession, DevelopmentTemplate, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}

			private set
			{
				var previousValue = Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		public static void AddUpdatedMethod(Action<ISession, DevelopmentTemplate, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, DevelopmentTemplate, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<ISession, DevelopmentTemplate, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, DevelopmentTemplate, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			// The null-conditional call makes this a no-op when no hooks are registered. The
			// session passed on is whatever a lifecycle callback last stored.
			UpdatedMethod?.Invoke(_session, this, propertyName);
		}

		/// <summary>
		/// This shared chain is called at the end of OnSave, after Uuid and Cuid have been filled
		/// in.
		/// </summary>
		private static Action<ISession, DevelopmentTemplate> _savedMethod;

		public static Action<ISession, DevelopmentTemplate> SavedMethod
		{
			get
			{
				return _savedMethod;
			}

			private set
			{
				var previousValue = Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		public static void AddSavedMethod(Action<ISession, DevelopmentTemplate> savedMethod)
		{
			SavedMethod = (Action<ISession, DevelopmentTemplate>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<ISession, DevelopmentTemplate> savedMethod)
		{
			SavedMethod = (Action<ISession, DevelopmentTemplate>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Nothing in this class writes _id, so it changes only through direct field access. Equals
		/// and GetHashCode depend on it.
		/// </summary>
		private long _id;

		public virtual long Id
		{
			get
			{
				return _id;
			}
		}

		/// <summary>
		/// The sign of this value drives IsEntityTransient, IsEntityPersistent and IsEntityDeleted.
		/// ILifecycle.OnDelete writes -1 here while the delete runs.
		/// </summary>
		private long _version;

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual long Version
		{
			get
			{
				return _version;
			}
		}

		private int _semanticVersion;

		/// <summary>
		/// This is the only write to _semanticVersion in this class. Each call adds one.
		/// </summary>
		public virtual void Touch()
		{
			_semanticVersion++;
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		protected internal virtual int SemanticVersion
		{
			get
			{
				return _semanticVersion;
			}
		}

		/// <summary>
		/// Invoked when the object is loaded
		/// </summary>
		protected virtual void OnLoad()
		{
		}

		/// <summary>
		/// Fills in identifiers before the saved hooks run, so the hooks see them. An empty Uuid
		/// gets a new Guid, and an empty Cuid copies Uuid. After a first save from empty values,
		/// both are equal.
		/// </summary>
		protected virtual void OnSave()
		{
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

		protected virtual void OnUpdate()
		{
		}

		/// <summary>
		/// Validation runs first. If a validator throws, the deleted hooks and the detach never
		/// run, and ILifecycle.OnDelete restores the version.
		/// </summary>
		protected virtual void OnDelete()
		{
			Validate();

			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}

			// Detaching goes through the ParentAsPackage setter, which removes this template from
			// the package's features. This runs while Version is -1.
			ParentAsPackage = null;
		}

		private bool _stub;

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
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

		private Guid _uuid;

		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Guid Uuid
		{
			get
			{
				return _uuid;
			}

			set
			{
				// Assigning the same Guid returns early. Assigning a different Guid just stores
				// it, with no hooks or notification.
				if (_uuid == value)
				{
					return;
				}

				_uuid = value;
			}
		}

		private Guid _ouid;

		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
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

		private IPackage _parentAsPackage;

		public virtual IPackage ParentAsPackage
		{
			get
			{
				// If the reference is an NHibernate proxy, it is initialized when still unloaded
				// and unwrapped. Callers therefore get the real package object, never the proxy.
				INHibernateProxy proxy = _parentAsPackage as INHibernateProxy;
				if (proxy != null)
				{
					ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}

					return (IPackage)lazyInitializer.GetImplementation();
				}

				return _parentAsPackage;
			}

			set
			{
				// This is a reference comparison on the interface. Assigning the same package
				// again does nothing, so the package never receives a duplicate add.
				if (_parentAsPackage != value)
				{
					if (_parentAsPackage != null)
					{
						// Keeps both sides consistent: the old package drops this template first,
						// then the field changes, then the new package adds it.
						_parentAsPackage.InternalRemoveItemFromFeatures(this);
					}

					_parentAsPackage = value;

					if (_parentAsPackage != null)
					{
						_parentAsPackage.InternalAddItemToFeatures(this);
					}
				}
			}
		}

		private Guid _cuid;

		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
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

		private string _path;

		/// <summary>
		/// The path where the artifact is stored
		/// </summary>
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

		private string _name;

		/// <summary>
		/// The name of the development template
		/// </summary>
		public virtual string Name
		{
			get
			{
				return _name;
			}

			set
			{
				_name = value;
				// This fires the updated hooks with "Name" on every assignment, even when the
				// value has not changed.
				InvokeUpdatedMethods("Name");
			}
		}

		private bool _isRelativePath;

		/// <summary>
		/// Should the template path be relative to the system template location? If false it's considered an absolute path
		/// </summary>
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

		/// <summary>
		/// These backing lists may hold NHibernate proxies. The public getters unwrap them before
		/// returning anything.
		/// </summary>
		private IList<DevTemplateReference> _devTemplateReferences = new List<DevTemplateReference>();
		private IList<SystemTemplateUpdate> _systemTemplateUpdates = new List<SystemTemplateUpdate>();

		/// <summary>
		/// Getting readonly list of value DevTemplateReferences.
		/// </summary>
		public virtual ReadOnlyCollection<DevTemplateReference> DevTemplateReferences
		{
			get
			{

				// Builds a new list on each call, initializing and unwrapping any proxy entries.
				// The ReadOnlyCollection is a snapshot, so later changes to the backing list do
				// not show in it. Each call walks the whole list and may trigger loads.
				IList<DevTemplateReference> tmpDevTemplateReferences = new List<DevTemplateReference>();
				for (int i = 0; i < _devTemplateReferences.Count; i++)
				{
					DevTemplateReference devTemplateReference = _devTemplateReferences[i];

					INHibernateProxy proxy = devTemplateReference as INHibernateProxy;

					if (proxy != null)
					{
						var lazyInitializer = proxy.HibernateLazyInitializer;
						if (lazyInitializer.IsUninitialized)
						{
							lazyInitializer.Initialize();
						}

						devTemplateReference = (DevTemplateReference)lazyInitializer.GetImplementation();
					}

					tmpDevTemplateReferences.Add(devTemplateReference);
				}

				return new ReadOnlyCollection<DevTemplateReference>(tmpDevTemplateReferences);
			}
		}

		/// <summary>
		/// Adding value to value DevTemplateReferences collection
		/// </summary>
		public virtual void AddItemToDevTemplateReferences(DevTemplateReference item)
		{
			// Only the item's DevTemplate back-reference is set here, and _devTemplateReferences
			// is never touched. A null item throws NullReferenceException.
			if (item.DevTemplate != this)
			{
				item.DevTemplate = this;
			}
		}
		/// <summary>
		/// Not for application use - Adding value to value DevTemplateReferences collection
		/// </summary>
		protected internal virtual void InternalAddItemToDevTemplateReferences(DevTemplateReference item)
		{
			// There is no duplicate check, so adding the same item twice stores it twice.
			_devTemplateReferences.Add(item);
		}

		public virtual void RemoveItemFromDevTemplateReferences(DevTemplateReference item)
		{
			// Once this template is deleted (Version below zero), removals are ignored. This
			// covers calls made while OnDelete runs.
			if (IsEntityDeleted)
			{
				return;
			}

			// A deleted item is dropped from the list directly. For a live item, only its
			// back-reference is cleared, and only if it still points at this template.
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromDevTemplateReferences(item);
			}
			else
			{
				if (item.DevTemplate == this)
				{
					item.DevTemplate = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromDevTemplateReferences(DevTemplateReference item)
		{
			// After deletion the list is left as it is. The Remove call drops only the first
			// matching entry.
			if (!IsEntityDeleted)
			{
				_devTemplateReferences.Remove(item);
			}
		}

		/// <summary>
		/// Getting readonly list of value SystemTemplateUpdates.
		/// </summary>
		public virtual ReadOnlyCollection<SystemTemplateUpdate> SystemTemplateUpdates
		{
			get
			{

				// Same proxy-unwrapping snapshot as DevTemplateReferences, applied to the system
				// template update list.
				IList<SystemTemplateUpdate> tmpSystemTemplateUpdates = new List<SystemTemplateUpdate>();
				for (int i = 0; i < _systemTemplateUpdates.Count; i++)
				{
					SystemTemplateUpdate systemTemplateUpdate = _systemTemplateUpdates[i];

					INHibernateProxy proxy = systemTemplateUpdate as INHibernateProxy;

					if (proxy != null)
					{
						var lazyInitializer = proxy.HibernateLazyInitializer;
						if (lazyInitializer.IsUninitialized)
						{
							lazyInitializer.Initialize();
						}

						systemTemplateUpdate = (SystemTemplateUpdate)lazyInitializer.GetImplementation();
					}

					tmpSystemTemplateUpdates.Add(systemTemplateUpdate);
				}

				return new ReadOnlyCollection<SystemTemplateUpdate>(tmpSystemTemplateUpdates);
			}
		}

		/// <summary>
		/// Adding value to value SystemTemplateUpdates collection
		/// </summary>
		public virtual void AddItemToSystemTemplateUpdates(SystemTemplateUpdate item)
		{
			// Follows the same pattern as the DevTemplateReferences methods, with the
			// back-reference named DevelopmentTemplate instead.
			if (item.DevelopmentTemplate != this)
			{
				item.DevelopmentTemplate = this;
			}
		}
		/// <summary>
		/// Not for application use - Adding value to value SystemTemplateUpdates collection
		/// </summary>
		protected internal virtual void InternalAddItemToSystemTemplateUpdates(SystemTemplateUpdate item)
		{
			_systemTemplateUpdates.Add(item);
		}

		public virtual void RemoveItemFromSystemTemplateUpdates(SystemTemplateUpdate item)
		{
			if (IsEntityDeleted)
			{
				return;
			}

			// A deleted item leaves the list through the Internal method. A live item only has its
			// back-reference cleared when it points here.
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromSystemTemplateUpdates(item);
			}
			else
			{
				if (item.DevelopmentTemplate == this)
				{
					item.DevelopmentTemplate = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromSystemTemplateUpdates(SystemTemplateUpdate item)
		{
			if (!IsEntityDeleted)
			{
				_systemTemplateUpdates.Remove(item);
			}
		}

		private IList<ComponentReference> _componentReferences = new List<ComponentReference>();

		/// <summary>
		/// Getting readonly list of value ComponentReferences.
		/// </summary>
		public virtual ReadOnlyCollection<ComponentReference> ComponentReferences
		{
			get
			{

				// Returns a new snapshot on every call, with any proxied component references
				// resolved to their implementations.
				IList<ComponentReference> tmpComponentReferences = new List<ComponentReference>();
				for (int i = 0; i < _componentReferences.Count; i++)
				{
					ComponentReference componentReference = _componentReferences[i];

					INHibernateProxy proxy = componentReference as INHibernateProxy;

					if (proxy != null)
					{
						var lazyInitializer = proxy.HibernateLazyInitializer;
						if (lazyInitializer.IsUninitialized)
						{
							lazyInitializer.Initialize();
						}

						componentReference = (ComponentReference)lazyInitializer.GetImplementation();
					}

					tmpComponentReferences.Add(componentReference);
				}

				return new ReadOnlyCollection<ComponentReference>(tmpComponentReferences);
			}
		}

		/// <summary>
		/// Adding value to value ComponentReferences collection
		/// </summary>
		public virtual void AddItemToComponentReferences(ComponentReference item)
		{
			// Sets the component reference's back-reference only. The backing list changes only
			// through InternalAddItemToComponentReferences.
			if (item.DevelopmentTemplate != this)
			{
				item.DevelopmentTemplate = this;
			}
		}
		/// <summary>
		/// Not for application use - Adding value to value ComponentReferences collection
		/// </summary>
		protected internal virtual void InternalAddItemToComponentReferences(ComponentReference item)
		{
			_componentReferences.Add(item);
		}

		public virtual void RemoveItemFromComponentReferences(ComponentReference item)
		{
			if (IsEntityDeleted)
			{
				return;
			}

			// Uses the same deleted-item versus live-item split as the other association removals.
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromComponentReferences(item);
			}
			else
			{
				if (item.DevelopmentTemplate == this)
				{
					item.DevelopmentTemplate = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromComponentReferences(ComponentReference item)
		{
			if (!IsEntityDeleted)
			{
				_componentReferences.Remove(item);
			}
		}

		private string _devTemplateVersion;

		/// <summary>
		/// The version String 
		/// </summary>
		public virtual string DevTemplateVersion
		{
			get
			{
				return _devTemplateVersion;
			}

			set
			{
				_devTemplateVersion = value;
			}
		}

		private IList<SystemTemplate> _systemTemplates = new List<SystemTemplate>();

		/// <summary>
		/// Getting readonly list of value SystemTemplates.
		/// </summary>
		public virtual ReadOnlyCollection<SystemTemplate> SystemTemplates
		{
			get
			{

				// This getter works the same way for system templates: it copies the list,
				// resolving proxies along the way.
				IList<SystemTemplate> tmpSystemTemplates = new List<SystemTemplate>();
				for (int i = 0; i < _systemTemplates.Count; i++)
				{
					SystemTemplate systemTemplate = _systemTemplates[i];

					INHibernateProxy proxy = systemTemplate as INHibernateProxy;

					if (proxy != null)
					{
						var lazyInitializer = proxy.HibernateLazyInitializer;
						if (lazyInitializer.IsUninitialized)
						{
							lazyInitializer.Initialize();
						}

						systemTemplate = (SystemTemplate)lazyInitializer.GetImplementation();
					}

					tmpSystemTemplates.Add(systemTemplate);
				}

				return new ReadOnlyCollection<SystemTemplate>(tmpSystemTemplates);
			}
		}

		/// <summary>
		/// Adding value to value SystemTemplates collection
		/// </summary>
		public virtual void AddItemToSystemTemplates(SystemTemplate item)
		{
			// This only touches the item's DevelopmentTemplate property. _systemTemplates is
			// filled only by InternalAddItemToSystemTemplates.
			if (item.DevelopmentTemplate != this)
			{
				item.DevelopmentTemplate = this;
			}
		}
		/// <summary>
		/// Not for application use - Adding value to value SystemTemplates collection
		/// </summary>
		protected internal virtual void InternalAddItemToSystemTemplates(SystemTemplate item)
		{
			_systemTemplates.Add(item);
		}

		public virtual void RemoveItemFromSystemTemplates(SystemTemplate item)
		{
			if (IsEntityDeleted)
			{
				return;
			}

			// If this template is deleted, the call returned above. Otherwise a deleted item is
			// removed from the list and a live one is detached.
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromSystemTemplates(item);
			}
			else
			{
				if (item.DevelopmentTemplate == this)
				{
					item.DevelopmentTemplate = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromSystemTemplates(SystemTemplate item)
		{
			if (!IsEntityDeleted)
			{
				_systemTemplates.Remove(item);
			}
		}

		/// <summary>
		/// Two transient instances are equal only if they are the same object. Any other pair,
		/// including one transient and one persistent, compares by Id.
		/// </summary>
		public override bool Equals(object obj)
		{
			DevelopmentTemplate other = obj as DevelopmentTemplate;
			if (ReferenceEquals(other, null))
			{
				return false;
			}

			if (IsEntityTransient && other.IsEntityTransient)
			{
				return ReferenceEquals(this, other);
			}

			return this.Id == other.Id;
		}

		/// <summary>
		/// A null left operand is equal only to null. Otherwise the check defers to Equals, which
		/// returns false for a null right operand.
		/// </summary>
		public static bool operator ==(DevelopmentTemplate item1, DevelopmentTemplate item2)
		{
			if (ReferenceEquals(item1, null))
			{
				return ReferenceEquals(item2, null);
			}

			return item1.Equals(item2);
		}

		public static bool operator !=(DevelopmentTemplate item1, DevelopmentTemplate item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// The hash depends only on Id, as in "...DevelopmentTemplate|42" for Id 42. It stays
			// consistent with Equals for persistent entities.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate|" + this.Id.ToString()).GetHashCode();
		}

		public virtual bool IsEntityTransient
		{
			get
			{
				// A version of exactly zero means the entity has not been saved yet.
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
				// A negative version is set only during or after ILifecycle.OnDelete in the shown
				// code.
				return this.Version < 0;
			}
		}

		#region ILifeCycle Members

		void ILifecycle.OnLoad(ISession s, object id)
		{
			// Each callback first adopts the session NHibernate passes in, so hooks and Remove use
			// the latest one.
			if (ReferenceEquals(_session, s) == false)
			{
				_session = s;
			}

			this.OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if (ReferenceEquals(_session, s) == false)
			{
				_session = s;
			}

			this.OnSave();
			// The save is never vetoed. Exceptions from OnSave or the saved hooks propagate to
			// NHibernate.
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			if (ReferenceEquals(_session, s) == false)
			{
				_session = s;
			}

			this.OnUpdate();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			if (ReferenceEquals(_session, s) == false)
			{
				_session = s;
			}

			long previousVersion = _version;
			// Marking the entity deleted first makes IsEntityDeleted true during OnDelete, so
			// association removals triggered by the hooks become no-ops.
			_version = -1;
			try
			{
				this.OnDelete();
			}
			catch
			{
				// On any exception the original version is restored before rethrowing, so a failed
				// validation leaves the entity in its prior state. On success the version stays at
				// -1.
				_version = previousVersion;
				throw;
			}

			return LifecycleVeto.NoVeto;
		}

		#endregion

		#region IValidate Members

		void IValidatable.Validate()
		{
			// Forwards to the public virtual Validate, so any subclass override also runs when
			// NHibernate validates.
			this.Validate();
		}

		#endregion

		/// <summary>
		/// Deletes the object from the database if it has been persisted.
		/// </summary>
		public virtual void Remove()
		{
			// Only persistent entities are deleted. Transient or already deleted instances return
			// silently. A persistent entity without a stored session throws a plain Exception
			// instead.
			if (this.IsEntityPersistent)
			{
				if (_session == null)
				{
					throw new Exception("_session is null.");
				}

				_session.Delete(this);
			}
		}
	}
}
