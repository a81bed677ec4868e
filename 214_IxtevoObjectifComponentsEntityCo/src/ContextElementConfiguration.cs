namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
    using System.Linq;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
	using NHibernate;
	using NHibernate.Classic;
	using NHibernate.Proxy;

	/// <summary>
	/// Generated base implementation of the ContextElementConfiguration entity.
	/// WARNING: This code will be entirely replaced when the ContextElementConfiguration entity
	/// is changed; do not make any modifications to this file.
	/// Make any changes to the derived, editable class instead; the 
	/// ContextElementConfiguration entity can be re-generated with those changes retained.
	/// </summary>
	[global::Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute("ContextElementConfiguration")]
	[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
	public class ContextElementConfiguration : global::NHibernate.Classic.ILifecycle, global::NHibernate.Classic.IValidatable
	{
		#region Non-DML fields
		/// <summary>
		/// Assigned by NHibernate from the mapping; no setter exists, so application code never
		/// writes it.
		/// </summary>
		private long _id;
		/// <summary>
		/// The sign carries lifecycle state: 0 means transient, positive means persistent, and
		/// OnDelete forces it to -1 to mark the entity deleted.
		/// </summary>
		private long _version;

		/// <summary>
		/// Raised only by Touch; callers compare two readings to detect that something changed.
		/// Nothing in this file ever persists or resets it.
		/// </summary>
		private int _semanticVersion = 0;

		// To change the data type of the 'Uuid' property:
		// 1. Modify its declared type in the relevant designer (.rmd) file
		// 2. Do the same in the repository (.rep) file
		// 3. Update the relevant entity configuration to map the new type.
		private System.Guid _uuid;

		/// <summary>
		/// Stored and returned as given; nothing in this class branches on it.
		/// </summary>
		private bool _stub;

		private System.Guid _ouid;

		private System.Guid _cuid;

		/// <summary>
		/// Captured from whichever session last raised a lifecycle callback, and passed to hooks
		/// and to Remove. It stays null until NHibernate loads, saves, updates or deletes this
		/// instance.
		/// </summary>
		protected ISession _session;
		#endregion

		#region DML fields
		private Ixtevo.Objectif.Components.EntityComponent.Entities.Project _project;

		private Ixtevo.Objectif.Components.EntityComponent.Entities.Organization _organization;

		/// <summary>
		/// Starts empty so a new entity can be filled before it is saved; NHibernate may swap in
		/// its own collection when it loads the entity.
		/// </summary>
		private System.Collections.Generic.IList<AvailableHierarchicalQueryForStereotype> _availableHierarchicalQueriesForStereotypes = new System.Collections.Generic.List<AvailableHierarchicalQueryForStereotype>();

		private System.Collections.Generic.IList<AvailableDocumentTemplateForStereotype> _availableDocumentTemplatesForStereotypes = new System.Collections.Generic.List<AvailableDocumentTemplateForStereotype>();
		#endregion

		/// <summary>
		/// Instances are created by NHibernate and by callers; the Project or Organization link is
		/// made through the property setters rather than through this constructor.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification="CA1822 warnings are suppressed for all generated methods to allow non-static implementations in derived entity classes.")]
		public ContextElementConfiguration() { }
		#region Non-DML properties
		public virtual long Id
		{
			get
			{
				return _id;
			}
		}

		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual long Version
		{
			get
			{
				return _version;
			}
		}

		/// <summary>
		/// The Touch function is provided to allow manual invalidation of the value returned by
		/// the SemanticVersion property.
		/// </summary>
		public virtual void Touch()
		{
			_semanticVersion++;
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification="The semantic model requires this behavior to be present.")]
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		protected internal virtual int SemanticVersion
		{
			get
			{
				return _semanticVersion;
			}
		}

		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		public virtual System.Guid Uuid
		{
			get
			{
				return _uuid;
			}
			set
			{
				// WARNING: This property is used by the framework for client/server transfer; 
				// do not remove or rename.

				if (_uuid == value) return;
				_uuid = value;
			}
		}

		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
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

		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		public virtual System.Guid Ouid
		{
			get
			{
				return _ouid;
			}
			set
			{
				// WARNING: This property is used by the framework for "save as" and element cloning behavior; 
				// do not remove or rename.

				if (_ouid == value) return;
				_ouid = value;
			}
		}

		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		public virtual System.Guid Cuid
		{
			get
			{
				return _cuid;
			}
			set
			{
				// WARNING: This property is used by the framework for "save as" and element cloning behavior; 
				// do not remove or rename.

				if (_cuid == value) return;
				_cuid = value;
			}
		}
		#endregion

		#region DML properties
		public virtual ReadOnlyCollection<AvailableHierarchicalQueryForStereotype> AvailableHierarchicalQueriesForStereotypes
		{
			get
			{
				// A fresh list is built on every read, so callers never hold the live mapped
				// collection, and edits go through the Add/Remove methods.
				System.Collections.Generic.IList<AvailableHierarchicalQueryForStereotype> returnCollection = new System.Collections.Generic.List<AvailableHierarchicalQueryForStereotype>();
				for (int index = 0; index < _availableHierarchicalQueriesForStereotypes.Count; index++)
				{
					AvailableHierarchicalQueryForStereotype item = _availableHierarchicalQueriesForStereotypes[index];
					// Each element may still be a lazy proxy; it is initialised and unwrapped so
					// callers get the real object, which keeps type checks and reference
					// comparisons working. With no open session, initialising can throw.
					global::NHibernate.Proxy.INHibernateProxy proxy = item as global::NHibernate.Proxy.INHibernateProxy;
					
					if (proxy != null)
					{
						ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;

						if (lazyInitializer.IsUninitialized)
						{
							lazyInitializer.Initialize();
						}

						item = (AvailableHierarchicalQueryForStereotype)lazyInitializer.GetImplementation();
					}

					returnCollection.Add(item);
				}
				return new ReadOnlyCollection<AvailableHierarchicalQueryForStereotype>(returnCollection);
			}
		}

		public virtual ReadOnlyCollection<AvailableDocumentTemplateForStereotype> AvailableDocumentTemplatesForStereotypes
		{
			get
			{
				System.Collections.Generic.IList<AvailableDocumentTemplateForStereotype> returnCollection = new System.Collections.Generic.List<AvailableDocumentTemplateForStereotype>();
				for (int index = 0; index < _availableDocumentTemplatesForStereotypes.Count; index++)
				{
					AvailableDocumentTemplateForStereotype item = _availableDocumentTemplatesForStereotypes[index];
					// Same unwrapping as AvailableHierarchicalQueriesForStereotypes: each proxy is
					// initialised and replaced by its implementation.
					global::NHibernate.Proxy.INHibernateProxy proxy = item as global::NHibernate.Proxy.INHibernateProxy;
					
					if (proxy != null)
					{
						ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;

						if (lazyInitializer.IsUninitialized)
						{
							lazyInitializer.Initialize();
						}

						item = (AvailableDocumentTemplateForStereotype)lazyInitializer.GetImplementation();
					}

					returnCollection.Add(item);
				}
				return new ReadOnlyCollection<AvailableDocumentTemplateForStereotype>(returnCollection);
			}
		}

		public virtual Project Project
		{
			get
			{
				// The reference may be a lazy proxy; it is resolved here so callers always receive
				// the concrete Project.
				INHibernateProxy proxy = _project as INHibernateProxy;
				if( proxy != null )
				{
					ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (Project)lazyInitializer.GetImplementation();
				}

				return _project;
			}
			set
			{
				// A deleted entity silently ignores reassignment, so its links cannot be restored
				// after OnDelete has cleared them.
				if( IsEntityDeleted )
				{
					return;
				}

				// Keeps the one-to-one link consistent on both sides. The old Project drops its
				// configuration first and the new one adopts this instance. Setting the same
				// reference is a no-op, so the calls back from the other side do not recurse.
				if( ! ReferenceEquals(_project, value) )
				{
					if( _project != null )
					{
						_project.SetProjectConfiguration( null );
					}

					_project = value;

					if( value != null )
					{
						value.SetProjectConfiguration( this );
					}
				}
				else
				{
					return;
				}
			}
		}

		public virtual Organization Organization
		{
			get
			{
				INHibernateProxy proxy = _organization as INHibernateProxy;
				if( proxy != null )
				{
					ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (Organization)lazyInitializer.GetImplementation();
				}

				return _organization;
			}
			set
			{
				if( IsEntityDeleted )
				{
					return;
				}

				// Same two-sided handling as Project: the old Organization is detached before the
				// new one is attached.
				if( ! ReferenceEquals(_organization, value) )
				{
					if( _organization != null )
					{
						_organization.SetOrganizationConfiguration( null );
					}

					_organization = value;

					if( value != null )
					{
						value.SetOrganizationConfiguration( this );
					}
				}
				else
				{
					return;
				}
			}
		}
		#endregion

		#region Object identity and version management
		/// <summary>
		/// Two unsaved instances compare by reference, because both still have Id 0. A transient
		/// instance compared with a saved one falls through to the Id comparison, and the result is
		/// normally false.
		/// </summary>
		public override bool Equals(object obj)
		{
			ContextElementConfiguration that = obj as ContextElementConfiguration;
			if (that == null)
			{
				return false;
			}

			if (this.IsEntityTransient && that.IsEntityTransient)
			{
				return Object.ReferenceEquals(this, that);
			}

			return Id == that.Id;
		}

		public static bool operator ==(ContextElementConfiguration item1, ContextElementConfiguration item2)
		{
			// A null left side is equal only to a null right side; otherwise Equals decides, which
			// can be overridden.
			if (!object.ReferenceEquals(item1, null))
			{
				return item1.Equals(item2);
			}
			return object.ReferenceEquals(item2, null);
		}

		public static bool operator !=(ContextElementConfiguration item1, ContextElementConfiguration item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Built from the type name and Id, so it changes when NHibernate assigns an Id on
			// save. A transient instance held in a hash set or dictionary will not be found there
			// again after saving.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ContextElementConfiguration|" + Id.ToString()).GetHashCode();
		}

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

		#region Object lifecycle management
		/// <summary>
		/// Every callback stores the session in the field before calling the overridable hook, so
		/// hooks and Remove see the current session.
		/// </summary>
		void ILifecycle.OnLoad(ISession s, object id)
		{
			// NHibernate does not set any properties when loading entities and therefore
			// does not invoke the property setter

			// Use the backing field rather than the property setter for reference equality comparison purposes
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}

			OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			// Use the backing field rather than the property setter for reference equality comparison purposes
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			OnSave();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			// Use the backing field rather than the property setter for reference equality comparison purposes
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}

			OnUpdate();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			// Use the backing field rather than the property setter for reference equality comparison purposes
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}

			// Set before OnDelete runs, so IsEntityDeleted is already true inside it and inside
			// the delete hooks. The Project and Organization setters and the collection removals
			// then do nothing.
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

		#region Entity Method execution control delegation code
		/// <summary>
		/// Static, so hooks apply to every instance of this type for the whole process. They are
		/// stored as one multicast delegate, and the swap is atomic. Two concurrent Add calls can
		/// still lose one of the hooks, because reading and combining the delegate is not atomic.
		/// </summary>
		static private System.Func<ContextElementConfiguration,ISession,string> _validationMethod;
		
		static public System.Func<ContextElementConfiguration,ISession,string> ValidationMethod
		{ 
			get
			{
				return _validationMethod;
			}
			
			private set
			{
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		
		static public void AddValidationMethod(System.Func<ContextElementConfiguration,ISession,string> validationMethod)
		{
			// Adding null leaves the chain unchanged, and adding the same delegate twice makes it
			// run twice.
			ValidationMethod = (System.Func<ContextElementConfiguration,ISession,string>)System.Delegate.Combine( ValidationMethod, validationMethod );
		}

		static public void RemoveValidationMethod(System.Func<ContextElementConfiguration,ISession,string> validationMethod)
		{
			// Removes the last matching entry only; removing a delegate that was never added is a
			// no-op.
			ValidationMethod = (System.Func<ContextElementConfiguration,ISession,string>)System.Delegate.Remove( ValidationMethod, validationMethod );
		}

		static private System.Action<ISession,ContextElementConfiguration> _deletedMethod;
		
		static public System.Action<ISession,ContextElementConfiguration> DeletedMethod
		{ 
			get
			{
				return _deletedMethod;
			}
			
			private set
			{
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}
		
		static public void AddDeletedMethod(System.Action<ISession,ContextElementConfiguration> deletedMethod)
		{
			DeletedMethod = (System.Action<ISession,ContextElementConfiguration>)System.Delegate.Combine( DeletedMethod, deletedMethod );
		}

		static public void RemoveDeletedMethod(System.Action<ISession,ContextElementConfiguration> deletedMethod)
		{
			DeletedMethod = (System.Action<ISession,ContextElementConfiguration>)System.Delegate.Remove( DeletedMethod, deletedMethod );
		}

		static private System.Action<ISession,ContextElementConfiguration> _savedMethod;
		
		static public System.Action<ISession,ContextElementConfiguration> SavedMethod
		{ 
			get
			{
				return _savedMethod;
			}
			
			private set
			{
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}
		
		static public void AddSavedMethod(System.Action<ISession,ContextElementConfiguration> savedMethod)
		{
			SavedMethod = (System.Action<ISession,ContextElementConfiguration>)System.Delegate.Combine( SavedMethod, savedMethod );
		}

		static public void RemoveSavedMethod(System.Action<ISession,ContextElementConfiguration> savedMethod)
		{
			SavedMethod = (System.Action<ISession,ContextElementConfiguration>)System.Delegate.Remove( SavedMethod, savedMethod );
		}

		static private System.Action<ISession,ContextElementConfiguration,string> _updatedMethod;
		
		static public System.Action<ISession,ContextElementConfiguration,string> UpdatedMethod
		{ 
			get
			{
				return _updatedMethod;
			}
			
			private set
			{
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}
		

		static public void AddUpdatedMethod(System.Action<ISession,ContextElementConfiguration,string> updatedMethod)
		{
			UpdatedMethod = (System.Action<ISession,ContextElementConfiguration,string>)System.Delegate.Combine( UpdatedMethod, updatedMethod );
		}

		static public void RemoveUpdatedMethod(System.Action<ISession,ContextElementConfiguration,string> updatedMethod)
		{
			UpdatedMethod = (System.Action<ISession,ContextElementConfiguration,string>)System.Delegate.Remove( UpdatedMethod, updatedMethod );
		}

		/// <summary>
		/// Runs every registered updated hook with the property name; it does nothing while no hook
		/// is registered.
		/// </summary>
		virtual public void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
		}
		#endregion
		#region Validation control code
		void IValidatable.Validate()
		{
			Validate();
		}
		#endregion

		#region Object lifecycle callbacks
		protected virtual void OnLoad()
		{
		}

		protected virtual void OnSave()
		{
			// A UUID is assigned only on first save when none is set. Cuid then defaults to the
			// same value, so an entity that was not cloned has equal Uuid and Cuid. A copy that
			// arrives with both set keeps them.
			if (_uuid == System.Guid.Empty)
			{
				_uuid = Guid.NewGuid();
			}
			if (_cuid == System.Guid.Empty)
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
		/// Validation runs first, so any ValidationFailure aborts the delete before hooks run or
		/// links are cleared.
		/// </summary>
		protected virtual void OnDelete()
		{
			Validate();

			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}

			// The back-reference is cleared only on a Project that is not itself being deleted. A
			// deleted Project's links are left as they are.
			if( _project != null )
			{
				if( !_project.IsEntityDeleted )
				{
					_project.SetProjectConfiguration( null );
				}
			}					
			_project = null;

			if( _organization != null )
			{
				if( !_organization.IsEntityDeleted )
				{
					_organization.SetOrganizationConfiguration( null );
				}
			}					
			_organization = null;
		}
		#endregion

		#region Event functions
		/// <summary>
		/// Runs every validation hook, even when an earlier one fails. Non-empty results are joined
		/// with newlines, and a null or empty result from a hook counts as a pass. One
		/// ValidationFailure is thrown for the combined text. Example: hooks returning "A", "" and
		/// "B" produce "A", newline, "B".
		/// </summary>
		public virtual void Validate()
		{
			#region User-supplied validation
			if( ValidationMethod != null )
			{
				string validationResult = String.Empty;

				foreach (Func<ContextElementConfiguration,ISession,string> function in ValidationMethod.GetInvocationList().Cast<Func<ContextElementConfiguration, ISession, string>>())
				{
					validationResult += (String.IsNullOrEmpty(validationResult) ? "" : Environment.NewLine) + function(this, _session); 
				}
				
				if (!String.IsNullOrEmpty(validationResult))
				{
					throw new ValidationFailure(validationResult);
				}
			}
			#endregion
		}

		public virtual void Remove()
		{
			// Transient and deleted entities are ignored. A persistent entity needs a session
			// captured by a lifecycle callback, or this throws.
			if (IsEntityPersistent)
			{
				if( _session == null )
				{
					throw new Exception("_session is null.");
				}
				
				_session.Delete(this);
			}
		}

		/// <summary>
		/// Called from the Project side during its own assignment, so it never calls back into that
		/// new Project. A null item clears the field without notifying the old Project.
		/// </summary>
		protected internal virtual void SetProject(Project item)
		{
			if( item == null )
			{
				_project = null;
			}
			else if( !ReferenceEquals(item, _project) )
			{
				Project existingItem = _project;
				_project = item;

				if( existingItem != null )
				{
					// The old Project is told to drop its link only if it still points at this
					// configuration, so a link it has already moved elsewhere is left alone.
					if( !existingItem.IsEntityDeleted && this.Equals(existingItem.ProjectConfiguration) )
					{
						existingItem.SetProjectConfiguration(null);
					}
				}				
			}
		}

		protected internal virtual void SetOrganization(Organization item)
		{
			if( item == null )
			{
				_organization = null;
			}
			else if( !ReferenceEquals(item, _organization) )
			{
				Organization existingItem = _organization;
				_organization = item;

				if( existingItem != null )
				{
					// Same check as SetProject: the old Organization is cleared only while it
					// still references this instance.
					if( !existingItem.IsEntityDeleted && this.Equals(existingItem.OrganizationConfiguration) )
					{
						existingItem.SetOrganizationConfiguration(null);
					}
				}				
			}
		}

		public virtual void AddItemToAvailableHierarchicalQueriesForStereotypes(AvailableHierarchicalQueryForStereotype item)
		{
			// The caller's key property is set here; by doing this
			// the caller's Add method is invoked.  However if the caller's setter
			// detects that the item is already in the collection (via the 'ContainsItem'
			// method generated into every owned collection side), the caller typically
			// deliberately does nothing so this does not have the desired effect when
			// the item is already present.

			if (item.ContextElementConfiguration != this)
			{
				item.ContextElementConfiguration = this;
			}
		}

		/// <summary>
		/// Called by the item's own setter; this method does no duplicate check, so any guard
		/// against duplicates has to live on the item side.
		/// </summary>
		protected internal virtual void InternalAddItemToAvailableHierarchicalQueriesForStereotypes(AvailableHierarchicalQueryForStereotype item)
		{
			_availableHierarchicalQueriesForStereotypes.Add(item);
		}

		public virtual void RemoveItemFromAvailableHierarchicalQueriesForStereotypes(AvailableHierarchicalQueryForStereotype item)
		{
			if (IsEntityDeleted)
			{
				return;
			}

			// Deleted items are always removed from the list. Live items are detached through
			// their key property, and their setter then does the list removal.
			if( item.IsEntityDeleted )
			{
				// If the item has been deleted then the collection entry needs to be removed even if one side
				// thinks there is no relationship (e.g. the caller's key property has been set to null)
				InternalRemoveItemFromAvailableHierarchicalQueriesForStereotypes(item);
			}
			else if( item.ContextElementConfiguration == this )
			{
				item.ContextElementConfiguration = null;
			}
		}

		protected internal virtual void InternalRemoveItemFromAvailableHierarchicalQueriesForStereotypes(AvailableHierarchicalQueryForStereotype item)
		{
			// The collection of a deleted owner is left untouched, matching the IsEntityDeleted
			// guards elsewhere.
			if (!IsEntityDeleted)
			{
				_availableHierarchicalQueriesForStereotypes.Remove(item);
			}
		}

		public virtual void AddItemToAvailableDocumentTemplatesForStereotypes(AvailableDocumentTemplateForStereotype item)
		{
			// The caller's key property is set here; by doing this
			// the caller's Add method is invoked.  However if the caller's setter
			// detects that the item is already in the collection (via the 'ContainsItem'
			// method generated into every owned collection side), the caller typically
			// deliberately does nothing so this does not have the desired effect when
			// the item is already present.

			if (item.ContextElementConfiguration != this)
			{
				item.ContextElementConfiguration = this;
			}
		}

		protected internal virtual void InternalAddItemToAvailableDocumentTemplatesForStereotypes(AvailableDocumentTemplateForStereotype item)
		{
			_availableDocumentTemplatesForStereotypes.Add(item);
		}

		public virtual void RemoveItemFromAvailableDocumentTemplatesForStereotypes(AvailableDocumentTemplateForStereotype item)
		{
			if (IsEntityDeleted)
			{
				return;
			}

			// Same rule as for hierarchical queries: a deleted item is removed directly, and a
			// live one is detached through its key property.
			if( item.IsEntityDeleted )
			{
				// If the item has been deleted then the collection entry needs to be removed even if one side
				// thinks there is no relationship (e.g. the caller's key property has been set to null)
				InternalRemoveItemFromAvailableDocumentTemplatesForStereotypes(item);
			}
			else if( item.ContextElementConfiguration == this )
			{
				item.ContextElementConfiguration = null;
			}
		}

		protected internal virtual void InternalRemoveItemFromAvailableDocumentTemplatesForStereotypes(AvailableDocumentTemplateForStereotype item)
		{
			if (!IsEntityDeleted)
			{
				_availableDocumentTemplatesForStereotypes.Remove(item);
			}
		}
		#endregion
	}
}
