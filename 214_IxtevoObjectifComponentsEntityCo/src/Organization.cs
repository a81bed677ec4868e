/*
 * An Organization entity kept by NHibernate: plain properties, links to a parent organization and
 * a geographical region, typed views over the inherited OwnedElements list, and several
 * one-to-many lists of settings and configurations. Each public setter of a plain property calls
 * InvokeUpdatedMethods, which first runs the class-wide UpdatedMethod delegate and then the base
 * class's handling. Static multicast delegates for validate, save, delete and update are shared by
 * all instances and are run from the overridden lifecycle hooks. For the one-to-many lists, the
 * public Add and Remove methods mostly set or clear the child's back-reference, while the
 * protected internal Internal methods edit the backing list. Getters unwrap lazy NHibernate
 * proxies, so callers get initialized objects rather than proxies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using NHibernate;
using NHibernate.Proxy;
using NHibernate.Classic;
using NHibernate.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// This class represents the Organization entity.
	/// </summary>
	[GuaranteedAcceessKind(AccessKind.Read)]
	[SemanticEntityName("Organization")]
	[AllowedCopyMoveAction(CopyMoveAction.Copy)]
	public class Organization : IElement
	{
	
		private string _note;
		
		[LargeTextFormat("RTF")]
		public virtual string Note
		{ 
			get { return _note; }
			set
			{
				_note = value;
				// The plain-text copy is rebuilt from the RTF on every set, so both stay
				// consistent. NoteAsPlainText has only a protected setter for this reason. Like
				// other setters, this one raises the updated callbacks.
				NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
				InvokeUpdatedMethods("Note");
			}
		}
		
		/// <summary>
		/// One multicast delegate shared by every Organization instance; null until the first
		/// AddValidationMethod call.
		/// </summary>
		private static Func<Organization, ISession, string> _validationMethod;
		
		/// <summary>
		/// Represents the logic that should be invoked when calling Validate on 
		/// the instance of the entity class. The Func should take an instance of 
		/// the entity as the first parameter and a session as the second. 
		/// Subclasslevel methods do not overwrite methods in the superclass. 
		/// Use Func.GetInvocationList to get an invocation list for a specific class.
		/// </summary>
		public static Func<Organization, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set
			{
				// Interlocked.Exchange replaces the whole reference in one atomic step, so a
				// reader sees either the old invocation list or the new one, never a partial one.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		
		/// <summary>
		/// Adds a method that invoked when calling Validate on an instance of the entity class.
		/// </summary>
		public static void AddValidationMethod(Func<Organization, ISession, string> validationMethod)
		{
			// Delegate.Combine treats a null first argument as empty, so the first added method
			// becomes the whole list; adding the same method twice makes it run twice.
			ValidationMethod = (Func<Organization, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		/// <summary>
		/// Removes a method previously added with a call to AddValidationMethod.
		/// </summary>
		public static void RemoveValidationMethod(Func<Organization, ISession, string> validationMethod)
		{
			// Delegate.Remove drops the last matching entry; removing the only entry leaves null,
			// and removing a method that was never added leaves the list unchanged.
			ValidationMethod = (Func<Organization, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		#region PolymorphicMethods 
		protected override void OnLoad()
		{
			base.OnLoad();
		}

		/// <summary>
		/// The base save handling runs before the SavedMethod subscribers, which get this
		/// instance's session as their first argument.
		/// </summary>
		protected override void OnSave()
		{
			base.OnSave();
			if (SavedMethod != null)
				SavedMethod(_session, this);
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		/// <summary>
		/// DeletedMethod runs first, while GeographicalRegion is still set, so subscribers can
		/// still read it; clearing the region then removes this organization from that region's
		/// list before the base delete handling.
		/// </summary>
		protected override void OnDelete()
		{
			if (DeletedMethod != null)
				DeletedMethod(_session, this);
			GeographicalRegion = null;
			base.OnDelete();
		}

		/// <summary>
		/// Runs the base checks first, then every registered validator in order of registration,
		/// and collects their messages instead of stopping at the first one.
		/// </summary>
		public override void Validate()
		{
			base.Validate();
			if (ValidationMethod != null)
			{
				string errorMessage = string.Empty;
				// Each delegate in the invocation list is called on its own, because invoking the
				// multicast delegate directly would return only the last validator's message.
				foreach (Func<Organization, ISession, string> f in ValidationMethod.GetInvocationList().Cast<Func<Organization, ISession, string>>())
				{
					string message = f(this, _session);
					if (!string.IsNullOrEmpty(message))
						errorMessage += (string.IsNullOrEmpty(errorMessage) ? "" : Environment.NewLine) + message;
				}
				// Example: validators returning "A", "" and "B" give "A", a newline, then "B";
				// empty or null messages are skipped, so ValidationFailure is thrown only if at
				// least one validator returned text.
				if (!string.IsNullOrEmpty(errorMessage))
					throw new ValidationFailure(errorMessage);
			}
		}
		#endregion

		#region Associations 
		#region One to many 
		
		/// <summary>
		/// A derived view: each get scans OwnedElements and returns a new read-only list of the
		/// Project items, in their order there. It is empty when OwnedElements is null or holds no
		/// projects. Adding a project goes through the element's owner, not through this list.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<Project> Projects
		{
			get
			{
				IList<Project> ret = new List<Project>();
				if (OwnedElements != null)
				{
					foreach (IElement elem in OwnedElements)
					{
						if (elem is Project collAs && true)
						{
							ret.Add(collAs);
						}
					}
				}
				return new ReadOnlyCollection<Project>(ret);
			}
		}
		
		/// <summary>
		/// Same filtering as Projects, keeping the items of OwnedElements that are Organization
		/// instances.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<Organization> ChildOrganizations
		{
			get
			{
				IList<Organization> ret = new List<Organization>();
				if (OwnedElements != null)
				{
					foreach (IElement elem in OwnedElements)
					{
						if (elem is Organization collAs && true)
						{
							ret.Add(collAs);
						}
					}
				}
				return new ReadOnlyCollection<Organization>(ret);
			}
		}
		#endregion

		#region Many to one 
		
		/// <summary>
		/// The parent is the owner, read through InternalGetOwner and kept only if it is an
		/// Organization; any other kind of owner gives null.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual Organization ParentOrganization
		{
			get
			{
				IElement ret = InternalGetOwner();
				// A proxied owner is reloaded by Id through the session and unproxied, so the
				// as-cast below tests the real type rather than the proxy. Without a session the
				// owner is cast as it is.
				if (ret is INHibernateProxy && _session != null)
				{
					ret = _session.Get<Organization>(ret.Id);
					if (ret != null)
						ret = (Organization)_session.GetSessionImplementation().PersistenceContext.Unproxy(ret);
				}
				return ret as Organization;
			}
			set
			{
				// Assigns only when the value differs from the current owner by Equals, so setting
				// the same parent again does not reassign Owner. When Owner is null, any value,
				// null included, is assigned.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		
		private GeographicalRegion _geographicalRegion;

		public virtual GeographicalRegion GeographicalRegion
		{
			get
			{
				// If the stored region is an NHibernate proxy, it is initialized on first access
				// and the real object is returned in its place.
				INHibernateProxy proxy = _geographicalRegion as INHibernateProxy;
				if (proxy != null)
				{
					ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (GeographicalRegion)initializer.GetImplementation();
				}

				return _geographicalRegion;
			}
			set
			{
				// The comparison is by reference. The old region drops this organization from its
				// list before the new region adds it, so this organization appears in at most one
				// region's list through this setter.
				if (_geographicalRegion != value)
				{
					if (_geographicalRegion != null)
					{
						_geographicalRegion.InternalRemoveItemFromOrganizations(this);
					}
					_geographicalRegion = value;
					if (_geographicalRegion != null)
					{
						_geographicalRegion.InternalAddItemToOrganizations(this);
					}
				}
			}
		}
		#endregion
		#endregion

		#region Owned collections 
		#region Owned one to many 
		
		/// <summary>
		/// Filters OwnedElements to User items; a new read-only list on every get.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<User> Users
		{
			get
			{
				IList<User> ret = new List<User>();
				if (OwnedElements != null)
				{
					foreach (IElement elem in OwnedElements)
					{
						if (elem is User collAs && true)
						{
							ret.Add(collAs);
						}
					}
				}
				return new ReadOnlyCollection<User>(ret);
			}
		}
		
		/// <summary>
		/// Filters OwnedElements to ResourcePool items; a new read-only list on every get.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<ResourcePool> ResourcePools
		{
			get
			{
				IList<ResourcePool> ret = new List<ResourcePool>();
				if (OwnedElements != null)
				{
					foreach (IElement elem in OwnedElements)
					{
						if (elem is ResourcePool collAs && true)
						{
							ret.Add(collAs);
						}
					}
				}
				return new ReadOnlyCollection<ResourcePool>(ret);
			}
		}
		
		/// <summary>
		/// Filters OwnedElements to ViewGroup items. This is a different set from UserViewGroups,
		/// which has its own backing list.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<ViewGroup> ViewGroups
		{
			get
			{
				IList<ViewGroup> ret = new List<ViewGroup>();
				if (OwnedElements != null)
				{
					foreach (IElement elem in OwnedElements)
					{
						if (elem is ViewGroup collAs && true)
						{
							ret.Add(collAs);
						}
					}
				}
				return new ReadOnlyCollection<ViewGroup>(ret);
			}
		}
		
		/// <summary>
		/// Matches by the IPackage interface, so every owned element of any class that implements
		/// it is included.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<IPackage> Packages
		{
			get
			{
				IList<IPackage> ret = new List<IPackage>();
				if (OwnedElements != null)
				{
					foreach (IElement elem in OwnedElements)
					{
						if (elem is IPackage collAs && true)
						{
							ret.Add(collAs);
						}
					}
				}
				return new ReadOnlyCollection<IPackage>(ret);
			}
		}
		
		/// <summary>
		/// Backing list for SettingGroups. Only the Internal methods below change it; the public
		/// Add and Remove methods work through the item's ParentAsOrganization.
		/// </summary>
		private IList<SettingGroup> _settingGroups = new List<SettingGroup>();

		public virtual ReadOnlyCollection<SettingGroup> SettingGroups
		{
			get
			{
				IList<SettingGroup> ret = new List<SettingGroup>();
				// Builds a fresh list each time, replacing each uninitialized proxy with its
				// loaded object. Touching a proxy can therefore hit the database during the loop.
				for (int i = 0; i < _settingGroups.Count; i++)
				{
					SettingGroup item = _settingGroups[i];
					INHibernateProxy proxy = item as INHibernateProxy;

					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (SettingGroup)initializer.GetImplementation();
					}
					ret.Add(item);
				}

				return new ReadOnlyCollection<SettingGroup>(ret);
			}
		}

		/// <summary>
		/// Only points the item's ParentAsOrganization at this organization. When it already points
		/// here nothing happens, so calling it twice does not run the setter twice.
		/// </summary>
		public virtual void AddItemToSettingGroups(SettingGroup item)
		{
			if (item.ParentAsOrganization != this)
			{
				item.ParentAsOrganization = this;
			}
		}

		/// <summary>
		/// Appends with no duplicate check; the guard against double entries is the equality test
		/// in AddItemToSettingGroups.
		/// </summary>
		protected internal virtual void InternalAddItemToSettingGroups(SettingGroup item)
		{
			_settingGroups.Add(item);
		}

		/// <summary>
		/// Does nothing once this organization is deleted. A deleted item is dropped straight from
		/// the list; for a live item only its back-reference is cleared, and only when it points to
		/// this organization.
		/// </summary>
		public virtual void RemoveItemFromSettingGroups(SettingGroup item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromSettingGroups(item);
			}
			else
			{
				if (item.ParentAsOrganization == this)
				{
					item.ParentAsOrganization = null;
				}
			}
		}

		/// <summary>
		/// The list is left as it is while this organization is deleted.
		/// </summary>
		protected internal virtual void InternalRemoveItemFromSettingGroups(SettingGroup item)
		{
			if (!IsEntityDeleted)
			{
				_settingGroups.Remove(item);
			}
		}
		
		/// <summary>
		/// Backing list for UniqueIdSettings, managed by the same Add, Remove and Internal pattern
		/// as _settingGroups through ParentAsOrganization.
		/// </summary>
		private IList<UniqueIdSettings> _uniqueIdSettings = new List<UniqueIdSettings>();

		public virtual ReadOnlyCollection<UniqueIdSettings> UniqueIdSettings
		{
			get
			{
				IList<UniqueIdSettings> ret = new List<UniqueIdSettings>();
				for (int i = 0; i < _uniqueIdSettings.Count; i++)
				{
					UniqueIdSettings item = _uniqueIdSettings[i];
					INHibernateProxy proxy = item as INHibernateProxy;

					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (UniqueIdSettings)initializer.GetImplementation();
					}
					ret.Add(item);
				}

				return new ReadOnlyCollection<UniqueIdSettings>(ret);
			}
		}

		/// <summary>
		/// Sets the item's ParentAsOrganization when it does not already point here; the list
		/// itself is not touched.
		/// </summary>
		public virtual void AddItemToUniqueIdSettings(UniqueIdSettings item)
		{
			if (item.ParentAsOrganization != this)
			{
				item.ParentAsOrganization = this;
			}
		}

		protected internal virtual void InternalAddItemToUniqueIdSettings(UniqueIdSettings item)
		{
			_uniqueIdSettings.Add(item);
		}

		/// <summary>
		/// Same rules as RemoveItemFromSettingGroups: no-op when this is deleted, direct removal
		/// for a deleted item, otherwise the back-reference is cleared.
		/// </summary>
		public virtual void RemoveItemFromUniqueIdSettings(UniqueIdSettings item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromUniqueIdSettings(item);
			}
			else
			{
				if (item.ParentAsOrganization == this)
				{
					item.ParentAsOrganization = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromUniqueIdSettings(UniqueIdSettings item)
		{
			if (!IsEntityDeleted)
			{
				_uniqueIdSettings.Remove(item);
			}
		}
		
		/// <summary>
		/// Backing list for ContextStereoTypes; items are held by the IStereoType interface.
		/// </summary>
		private IList<IStereoType> _contextStereoTypes = new List<IStereoType>();

		public virtual ReadOnlyCollection<IStereoType> ContextStereoTypes
		{
			get
			{
				IList<IStereoType> ret = new List<IStereoType>();
				for (int i = 0; i < _contextStereoTypes.Count; i++)
				{
					IStereoType item = _contextStereoTypes[i];
					INHibernateProxy proxy = item as INHibernateProxy;

					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (IStereoType)initializer.GetImplementation();
					}
					ret.Add(item);
				}

				return new ReadOnlyCollection<IStereoType>(ret);
			}
		}
		
		/// <summary>
		/// Backing list for UniqueIds, handled through each item's ParentAsOrganization like the
		/// other owned lists.
		/// </summary>
		private IList<UniqueId> _uniqueIds = new List<UniqueId>();

		public virtual ReadOnlyCollection<UniqueId> UniqueIds
		{
			get
			{
				IList<UniqueId> ret = new List<UniqueId>();
				for (int i = 0; i < _uniqueIds.Count; i++)
				{
					UniqueId item = _uniqueIds[i];
					INHibernateProxy proxy = item as INHibernateProxy;

					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (UniqueId)initializer.GetImplementation();
					}
					ret.Add(item);
				}

				return new ReadOnlyCollection<UniqueId>(ret);
			}
		}

		/// <summary>
		/// Sets the stereotype's ParentAsOrganization to this organization unless it already is.
		/// </summary>
		public virtual void AddItemToContextStereoTypes(IStereoType item)
		{
			if (item.ParentAsOrganization != this)
			{
				item.ParentAsOrganization = this;
			}
		}

		protected internal virtual void InternalAddItemToContextStereoTypes(IStereoType item)
		{
			_contextStereoTypes.Add(item);
		}

		/// <summary>
		/// No-op when this organization is deleted; a deleted stereotype leaves the list at once,
		/// and a live one has its back-reference cleared only if it points here.
		/// </summary>
		public virtual void RemoveItemFromContextStereoTypes(IStereoType item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromContextStereoTypes(item);
			}
			else
			{
				if (item.ParentAsOrganization == this)
				{
					item.ParentAsOrganization = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromContextStereoTypes(IStereoType item)
		{
			if (!IsEntityDeleted)
			{
				_contextStereoTypes.Remove(item);
			}
		}

		/// <summary>
		/// Sets the UniqueId's ParentAsOrganization to this organization unless it already is.
		/// </summary>
		public virtual void AddItemToUniqueIds(UniqueId item)
		{
			if (item.ParentAsOrganization != this)
			{
				item.ParentAsOrganization = this;
			}
		}

		protected internal virtual void InternalAddItemToUniqueIds(UniqueId item)
		{
			_uniqueIds.Add(item);
		}

		/// <summary>
		/// Same removal rules as the other owned lists, keyed on ParentAsOrganization.
		/// </summary>
		public virtual void RemoveItemFromUniqueIds(UniqueId item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromUniqueIds(item);
			}
			else
			{
				if (item.ParentAsOrganization == this)
				{
					item.ParentAsOrganization = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromUniqueIds(UniqueId item)
		{
			if (!IsEntityDeleted)
			{
				_uniqueIds.Remove(item);
			}
		}
		#endregion

		#region Unowned collections 
		#region Unowned one to many 

		/// <summary>
		/// Backing list for UserViewGroups; it is linked through each view group's
		/// UserOrganization, separate from the ViewGroups view over OwnedElements.
		/// </summary>
		private IList<ViewGroup> _userViewGroups = new List<ViewGroup>();

		public virtual ReadOnlyCollection<ViewGroup> UserViewGroups
		{
			get
			{
				IList<ViewGroup> ret = new List<ViewGroup>();
				for (int i = 0; i < _userViewGroups.Count; i++)
				{
					ViewGroup item = _userViewGroups[i];
					INHibernateProxy proxy = item as INHibernateProxy;

					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (ViewGroup)initializer.GetImplementation();
					}
					ret.Add(item);
				}

				return new ReadOnlyCollection<ViewGroup>(ret);
			}
		}

		/// <summary>
		/// Sets the view group's UserOrganization when it does not already point here.
		/// </summary>
		public virtual void AddItemToUserViewGroups(ViewGroup item)
		{
			if (item.UserOrganization != this)
			{
				item.UserOrganization = this;
			}
		}

		protected internal virtual void InternalAddItemToUserViewGroups(ViewGroup item)
		{
			_userViewGroups.Add(item);
		}

		/// <summary>
		/// No-op when this organization is deleted; a deleted view group is removed directly, and a
		/// live one has UserOrganization cleared only if it points here.
		/// </summary>
		public virtual void RemoveItemFromUserViewGroups(ViewGroup item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromUserViewGroups(item);
			}
			else
			{
				if (item.UserOrganization == this)
				{
					item.UserOrganization = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromUserViewGroups(ViewGroup item)
		{
			if (!IsEntityDeleted)
			{
				_userViewGroups.Remove(item);
			}
		}
		#endregion
		#endregion
		#endregion
		/// <summary>
		/// Class-wide delete subscribers, run by OnDelete before the base delete handling; replaced
		/// atomically like ValidationMethod.
		/// </summary>
		private static Action<ISession, Organization> _deletedMethod;

		public static Action<ISession, Organization> DeletedMethod
		{
		    get { return _deletedMethod; }
		    private set
		    {
		        Interlocked.Exchange(ref _deletedMethod, value);
		    }
		}

		/// <summary>
		/// Adds a method that will be invoked when the current instance of the entity class has been deleted.
		/// </summary>
		public static void AddDeletedMethod(Action<ISession, Organization> deletedMethod)
		{
		    DeletedMethod = (Action<ISession, Organization>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		/// <summary>
		/// Removes a method previously added with a call to AddDeletedMethod.
		/// </summary>
		public static void RemoveDeletedMethod(Action<ISession, Organization> deletedMethod)
		{
		    DeletedMethod = (Action<ISession, Organization>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
		/// <summary>
		/// Class-wide update subscribers; InvokeUpdatedMethods passes each one the session, the
		/// organization and the property name.
		/// </summary>
		private static Action<ISession, Organization, string> _updatedMethod;

		public static Action<ISession, Organization, string> UpdatedMethod
		{
		    get { return _updatedMethod; }
		    private set
		    {
		        Interlocked.Exchange(ref _updatedMethod, value);
		    }
		}

		/// <summary>
		/// Adds a method that will be invoked when an Update event is performed on the current instance of the entity class.
		/// </summary>
		public static void AddUpdatedMethod(Action<ISession, Organization, string> updatedMethod)
		{
		    UpdatedMethod = (Action<ISession, Organization, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		/// <summary>
		/// Removes a method previously added with a call to AddUpdatedMethod.
		/// </summary>
		public static void RemoveUpdatedMethod(Action<ISession, Organization, string> updatedMethod)
		{
		    UpdatedMethod = (Action<ISession, Organization, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		/// <summary>
		/// Class-wide save subscribers, run by OnSave after the base save handling.
		/// </summary>
		private static Action<ISession, Organization> _savedMethod;

		public static Action<ISession, Organization> SavedMethod
		{
		    get { return _savedMethod; }
		    private set
		    {
		        Interlocked.Exchange(ref _savedMethod, value);
		    }
		}

		/// <summary>
		/// Adds a method that will be invoked when the current instance of the entity class has been saved.
		/// </summary>
		public static void AddSavedMethod(Action<ISession, Organization> savedMethod)
		{
		    SavedMethod = (Action<ISession, Organization>)Delegate.Combine(SavedMethod, savedMethod);
		}
		/// <summary>
		/// Removes a method previously added with a call to AddSavedMethod.
		/// </summary>
		public static void RemoveSavedMethod(Action<ISession, Organization> savedMethod)
		{
		    SavedMethod = (Action<ISession, Organization>)Delegate.Remove(SavedMethod, savedMethod);
		}
		#region Attributes 
		private OrganizationKind _organizationKind;
		
		/// <summary>
		/// Like the other plain properties, the setter raises the update callbacks on every
		/// assignment, even when the new value equals the old one.
		/// </summary>
		public virtual OrganizationKind OrganizationKind 
		{
			get { return _organizationKind; }
			set
			{
				_organizationKind = value;
				InvokeUpdatedMethods("OrganizationKind");
			}
		}
		/// <summary>
		/// Backing list for the single-valued OrganizationConfiguration property; its setter keeps
		/// it at most one item long.
		/// </summary>
		private IList<ContextElementConfiguration> _organizationConfiguration = new List<ContextElementConfiguration>();
		#endregion

		#region Derived features 
		
		/// <summary>
		/// Returns the first Glossary found in OwnedElements, or null when there is none; any
		/// further glossaries there are ignored.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual Glossary Glossary
		{
			get
			{
				IList<Glossary> ret = new List<Glossary>();
				if (OwnedElements != null)
				{
					foreach (IElement elem in OwnedElements)
					{
						if (elem is Glossary collAs && true)
						{
							ret.Add(collAs);
						}
					}
				}
				return ret.Count > 0 ? ret[0] : null;
			}
			// The getter runs a full scan on each call. When a different value is set, the current
			// glossary has Remove called on it, and the new one joins OwnedElements by taking this
			// organization as its Owner.
			set
			{
				if (value != Glossary)
				{
					if (Glossary != null)
						Glossary.Remove();

					if (value != null)
						value.Owner = this;
				}
			}
		}
		#endregion
		private string _shortName;
		
		public virtual string ShortName 
		{
			get { return _shortName; }
			set
			{
				_shortName = value;
				InvokeUpdatedMethods("ShortName");
			}
		}
		/// <summary>
		/// Backing list for Profiles, linked through each profile's Organization property.
		/// </summary>
		private IList<Profile> _profiles = new List<Profile>();

		public virtual ReadOnlyCollection<Profile> Profiles
		{
			get
			{
				IList<Profile> ret = new List<Profile>();
				for (int i = 0; i < _profiles.Count; i++)
				{
					Profile item = _profiles[i];
					INHibernateProxy proxy = item as INHibernateProxy;

					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (Profile)initializer.GetImplementation();
					}
					ret.Add(item);
				}

				return new ReadOnlyCollection<Profile>(ret);
			}
		}

		/// <summary>
		/// Sets the profile's Organization when it does not already point here.
		/// </summary>
		public virtual void AddItemToProfiles(Profile item)
		{
			if (item.Organization != this)
			{
				item.Organization = this;
			}
		}

		protected internal virtual void InternalAddItemToProfiles(Profile item)
		{
			_profiles.Add(item);
		}

		/// <summary>
		/// No-op when this organization is deleted; a deleted profile is removed directly, and a
		/// live one has Organization cleared only if it points here.
		/// </summary>
		public virtual void RemoveItemFromProfiles(Profile item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromProfiles(item);
			}
			else
			{
				if (item.Organization == this)
				{
					item.Organization = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromProfiles(Profile item)
		{
			if (!IsEntityDeleted)
			{
				_profiles.Remove(item);
			}
		}
		/// <summary>
		/// Set only by the Note setter, so it always holds the plain-text form of the last Note
		/// value.
		/// </summary>
		private string _noteAsPlainText;

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual string NoteAsPlainText
		{ 
			get { return _noteAsPlainText; }
			protected set { _noteAsPlainText = value; }
		}
		/// <summary>
		/// Nullable, so null means no allocation time is set.
		/// </summary>
		private DateTime? _allocationDateTime;

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual DateTime? AllocationDateTime
		{ 
			get { return _allocationDateTime; }
			set
			{
				_allocationDateTime = value;
				InvokeUpdatedMethods("AllocationDateTime");
			}
		}
		/// <summary>
		/// Readonly and exposed without a setter: every get returns the same instance, created with
		/// the organization, and callers change its contents rather than replacing it.
		/// </summary>
		private readonly GenerationOptions _generationOptions = new GenerationOptions();

		/// <summary>
		/// The organization's generation options. They are not stored with the organization (the
		/// entity model has no column for them), so each loaded organization starts with them unset.
		/// </summary>
		public virtual GenerationOptions GenerationOptions
		{
			get { return _generationOptions; }
		}
		private string _orgWizardConfiguration;

		/// <summary>
		/// Stored as text marked as XML; the setter does not parse or check the value.
		/// </summary>
		[LargeTextFormat("XML"), QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual string OrgWizardConfiguration
		{ 
			get { return _orgWizardConfiguration; }
			set
			{
				_orgWizardConfiguration = value;
				InvokeUpdatedMethods("OrgWizardConfiguration");
			}
		}
		/// <summary>
		/// Backing list for ObjectifTaskConfigurations, linked through each configuration's
		/// Organization property.
		/// </summary>
		private IList<ObjectifTaskConfiguration> _objectifTaskConfigurations = new List<ObjectifTaskConfiguration>();

		public virtual ReadOnlyCollection<ObjectifTaskConfiguration> ObjectifTaskConfigurations
		{
			get
			{
				IList<ObjectifTaskConfiguration> ret = new List<ObjectifTaskConfiguration>();
				for (int i = 0; i < _objectifTaskConfigurations.Count; i++)
				{
					ObjectifTaskConfiguration item = _objectifTaskConfigurations[i];
					INHibernateProxy proxy = item as INHibernateProxy;

					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (ObjectifTaskConfiguration)initializer.GetImplementation();
					}
					ret.Add(item);
				}

				return new ReadOnlyCollection<ObjectifTaskConfiguration>(ret);
			}
		}

		/// <summary>
		/// Sets the configuration's Organization when it does not already point here.
		/// </summary>
		public virtual void AddItemToObjectifTaskConfigurations(ObjectifTaskConfiguration item)
		{
			if (item.Organization != this)
			{
				item.Organization = this;
			}
		}

		protected internal virtual void InternalAddItemToObjectifTaskConfigurations(ObjectifTaskConfiguration item)
		{
			_objectifTaskConfigurations.Add(item);
		}

		/// <summary>
		/// No-op when this organization is deleted; a deleted configuration is removed directly,
		/// and a live one has Organization cleared only if it points here.
		/// </summary>
		public virtual void RemoveItemFromObjectifTaskConfigurations(ObjectifTaskConfiguration item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromObjectifTaskConfigurations(item);
			}
			else
			{
				if (item.Organization == this)
				{
					item.Organization = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromObjectifTaskConfigurations(ObjectifTaskConfiguration item)
		{
			if (!IsEntityDeleted)
			{
				_objectifTaskConfigurations.Remove(item);
			}
		}
		/// <summary>
		/// Backing list for StereotypeSettings, linked through each item's Organization property.
		/// </summary>
		private IList<StereotypeSettings> _stereotypeSettings = new List<StereotypeSettings>();

		public virtual ReadOnlyCollection<StereotypeSettings> StereotypeSettings
		{
			get
			{
				IList<StereotypeSettings> ret = new List<StereotypeSettings>();
				for (int i = 0; i < _stereotypeSettings.Count; i++)
				{
					StereotypeSettings item = _stereotypeSettings[i];
					INHibernateProxy proxy = item as INHibernateProxy;

					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (StereotypeSettings)initializer.GetImplementation();
					}
					ret.Add(item);
				}

				return new ReadOnlyCollection<StereotypeSettings>(ret);
			}
		}

		/// <summary>
		/// Sets the item's Organization when it does not already point here.
		/// </summary>
		public virtual void AddItemToStereotypeSettings(StereotypeSettings item)
		{
			if (item.Organization != this)
			{
				item.Organization = this;
			}
		}

		protected internal virtual void InternalAddItemToStereotypeSettings(StereotypeSettings item)
		{
			_stereotypeSettings.Add(item);
		}

		/// <summary>
		/// Same removal rules as RemoveItemFromProfiles, keyed on the item's Organization.
		/// </summary>
		public virtual void RemoveItemFromStereotypeSettings(StereotypeSettings item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromStereotypeSettings(item);
			}
			else
			{
				if (item.Organization == this)
				{
					item.Organization = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromStereotypeSettings(StereotypeSettings item)
		{
			if (!IsEntityDeleted)
			{
				_stereotypeSettings.Remove(item);
			}
		}
		private string _currencyUnit;
		
		public virtual string CurrencyUnit 
		{
			get { return _currencyUnit; }
			set
			{
				_currencyUnit = value;
				InvokeUpdatedMethods("CurrencyUnit");
			}
		}
		private UploadFileSizeLimit _uploadFileSizeLimit;

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual UploadFileSizeLimit UploadFileSizeLimit
		{ 
			get { return _uploadFileSizeLimit; }
			set
			{
				_uploadFileSizeLimit = value;
				InvokeUpdatedMethods("UploadFileSizeLimit");
			}
		}
		/// <summary>
		/// Nullable size, where null means no value is set; the setter does not check the range.
		/// </summary>
		private double? _maxFileSize;

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual double? MaxFileSize
		{ 
			get { return _maxFileSize; }
			set
			{
				_maxFileSize = value;
				InvokeUpdatedMethods("MaxFileSize");
			}
		}

		/// <summary>
		/// Runs the class-wide UpdatedMethod before the base handling, so subscribers added here
		/// are called first for each property change.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
		    if (UpdatedMethod != null)
		        UpdatedMethod(_session, this, propertyName);
			base.InvokeUpdatedMethods(propertyName);
		}
		private string _defaultFontName;
		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual string DefaultFontName 
		{
			get { return _defaultFontName; }
			set
			{
				_defaultFontName = value;
				InvokeUpdatedMethods("DefaultFontName");
			}
		}
		private double? _defaultFontSize;
		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual double? DefaultFontSize 
		{
			get { return _defaultFontSize; }
			set
			{
				_defaultFontSize = value;
				InvokeUpdatedMethods("DefaultFontSize");
			}
		}
		/// <summary>
		/// A plain flag; nothing in this class reads it.
		/// </summary>
		private bool _deleteProtectionDisabled;
		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual bool DeleteProtectionDisabled 
		{
			get { return _deleteProtectionDisabled; }
			set
			{
				_deleteProtectionDisabled = value;
				InvokeUpdatedMethods("DeleteProtectionDisabled");
			}
		}
		/// <summary>
		/// Nullable, so null stands for "not set" rather than disabled.
		/// </summary>
		private bool? _gridPagingIsEnabled;
		
		public virtual bool? GridPagingIsEnabled 
		{
			get { return _gridPagingIsEnabled; }
			set
			{
				_gridPagingIsEnabled = value;
				InvokeUpdatedMethods("GridPagingIsEnabled");
			}
		}
		/// <summary>
		/// Nullable page size; no range check is done on assignment.
		/// </summary>
		private long? _gridPagingDefaultSize;
		
		public virtual long? GridPagingDefaultSize 
		{
			get { return _gridPagingDefaultSize; }
			set
			{
				_gridPagingDefaultSize = value;
				InvokeUpdatedMethods("GridPagingDefaultSize");
			}
		}

		public virtual ContextElementConfiguration OrganizationConfiguration 
		{
			// Returns the first list entry, unwrapped from its proxy if needed, or null when the
			// list is empty.
			get
			{
				ContextElementConfiguration retVal = null;
				if (_organizationConfiguration.Count > 0) 
				{
					retVal = _organizationConfiguration[0];

					INHibernateProxy proxy = retVal as INHibernateProxy;

					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						retVal = (ContextElementConfiguration)initializer.GetImplementation();
					}
				}
				return retVal; 
			}
			set
			{
				// The whole setter is skipped when this organization is deleted, so assignments
				// then change nothing.
				if (!IsEntityDeleted)
				{
					if (value == null)
					{
						// Iterates over a copy because removing from a list during foreach over
						// that same list throws. Each removed configuration is told via
						// SetOrganization(null) that it no longer belongs here.
						foreach (ContextElementConfiguration item in new List<ContextElementConfiguration>(_organizationConfiguration))
						{
							_organizationConfiguration.Remove(item);
	
							item.SetOrganization(null);
						}
						return;
					}
					
					// A value already present is not added again and is not sent a second
					// SetOrganization call.
					if (!_organizationConfiguration.Contains(value))
					{
						_organizationConfiguration.Add(value);
	
						value.SetOrganization(this);
					}

					// Makes the new value the only entry. Example: list [A], set B gives [A, B],
					// then A is removed and receives SetOrganization(null), leaving [B].
					if (_organizationConfiguration.Count > 1)
					{
						foreach (ContextElementConfiguration item in new List<ContextElementConfiguration>(_organizationConfiguration))
						{
							if (item != value)
							{
								_organizationConfiguration.Remove(item);
	
								item.SetOrganization(null);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// List-only version of the setter, which calls SetOrganization on no item. A null item
		/// empties the list, and it works even when this organization is deleted.
		/// </summary>
		protected internal virtual void SetOrganizationConfiguration(ContextElementConfiguration item)
		{
			if (item == null)
			{
				foreach (ContextElementConfiguration delItem in new List<ContextElementConfiguration>(_organizationConfiguration))
				{
					_organizationConfiguration.Remove(delItem);
				}
				return;
			}

			if (!_organizationConfiguration.Contains(item))
			{
				_organizationConfiguration.Add(item);
			}

			if (_organizationConfiguration.Count > 1)
			{
				foreach (ContextElementConfiguration delItem in new List<ContextElementConfiguration>(_organizationConfiguration))
				{
					// Other entries are dropped only if they are not deleted and their
					// Organization equals this one. Example: [A, B] with item B, where
					// A.Organization is another organization, keeps A, so the list can hold more
					// than one entry after this call.
					if (delItem != item && !delItem.IsEntityDeleted && Equals(delItem.Organization))
					{
						_organizationConfiguration.Remove(delItem);
					}
				}
			}
		}
		/// <summary>
		/// Set together with MigrationGuid by code outside this class; here it is only stored and
		/// raises the update callbacks.
		/// </summary>
		private bool _isMigratedFromOtherSystem;
		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual bool IsMigratedFromOtherSystem 
		{
			get { return _isMigratedFromOtherSystem; }
			set
			{
				_isMigratedFromOtherSystem = value;
				InvokeUpdatedMethods("IsMigratedFromOtherSystem");
			}
		}
		private Guid _migrationGuid;
		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual Guid MigrationGuid 
		{
			get { return _migrationGuid; }
			set
			{
				_migrationGuid = value;
				InvokeUpdatedMethods("MigrationGuid");
			}
		}
	}
}
