/*
 * An NHibernate-mapped entity for a component: it holds scalar fields, two child collections, and
 * static delegate hooks for validation, save, delete and update notification. NHibernate's
 * ILifecycle callbacks store the calling session in _session before running the protected On*
 * hooks, so Validate, Remove and the hooks all use the session that last touched this instance.
 * The sign of _version encodes the lifecycle state, and OnDelete sets it to -1 while deletion runs
 * so that the relation methods stop changing the collections. The hook delegates are static, so
 * every Component instance shares them, and they grow through Delegate.Combine.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[SemanticEntityName("Component")]
	public class Component : IValidatable, ILifecycle
	{
		#region -- Private Variables --
		private long _id;
		/// <summary>
		/// Nothing here assigns it except OnDelete, which sets -1 and restores the prior value if
		/// the delete hooks throw; a new instance starts at 0, which makes it transient.
		/// </summary>
		private long _version;
		/// <summary>
		/// Only Touch changes this counter; it starts at 0 and is independent of the NHibernate
		/// Version.
		/// </summary>
		private int _semanticVersion = 0;
		private string _name;
		private Guid _componentUuid;
		private string _componentVersion;
		private string _namespace;
		private string _componentPath;
		private bool _isCoreComponent;

		/// <summary>
		/// Stays null until one of the ILifecycle callbacks runs; until then Remove throws and the
		/// hooks receive a null session.
		/// </summary>
		protected ISession _session;

		/// <summary>
		/// Exposed only through read-only snapshots; the Internal* methods are the only code here
		/// that changes these lists.
		/// </summary>
		private IList<ViewType> _viewTypes = new List<ViewType>();
		private IList<CommandExtensionViewType> _commandExtensionViewTypes = new List<CommandExtensionViewType>();
		#endregion

		public Component()
		{
		}


		#region -- Basic properties --
		public virtual long Id
		{
			get { return _id; }
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual long Version
		{
			get { return _version; }
		}

		/// <summary>
		/// Increases the SemanticVersion property
		/// </summary>
		public virtual void Touch()
		{
			_semanticVersion++;
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		protected internal virtual int SemanticVersion
		{
			get { return _semanticVersion; }
		}

		public virtual string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Component id including aspects and variants.
		/// </summary>
		public virtual Guid ComponentUuid
		{
			get { return _componentUuid; }
			set { _componentUuid = value; }
		}

		/// <summary>
		/// The component version.
		/// </summary>
		public virtual string ComponentVersion
		{
			get { return _componentVersion; }
			set { _componentVersion = value; }
		}

		/// <summary>
		/// Namespace for generated code. Notice that the name of the top component directory should also be included in the namespace, for automatically created namespaces (not "Undefined").
		/// </summary>
		[LargeTextFormat("Undefined")]
		public virtual string Namespace
		{
			get { return _namespace; }
			set { _namespace = value; }
		}

		/// <summary>
		/// Physical path of the component (can be used to find physical files).
		/// </summary>
		[LargeTextFormat("Undefined")]
		public virtual string ComponentPath
		{
			get { return _componentPath; }
			set { _componentPath = value; }
		}

		/// <summary>
		/// Determines whether or not the current component is a "Core Component"
		/// </summary>
		public virtual bool IsCoreComponent
		{
			get { return _isCoreComponent; }
			set { _isCoreComponent = value; }
		}


		#endregion

		#region -- CollectionProperties --

		public virtual ReadOnlyCollection<ViewType> ViewTypes
		{
			get
			{
				// Builds a fresh snapshot on each call, so callers cannot change _viewTypes
				// through it, and later list changes do not show up in an earlier snapshot.
				IList<ViewType> result = new List<ViewType>();
				foreach (ViewType item in _viewTypes)
				{
					ViewType current = item;
					// A lazy proxy is forced to load and replaced by its real implementation, so
					// callers get concrete ViewType objects; an uninitialized element can cost a
					// database load.
					INHibernateProxy proxy = item as INHibernateProxy;
					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized) initializer.Initialize();
						current = (ViewType)initializer.GetImplementation();
					}
					result.Add(current);
				}
				return new ReadOnlyCollection<ViewType>(result);
			}
		}

		public virtual ReadOnlyCollection<CommandExtensionViewType> CommandExtensionViewTypes
		{
			get
			{
				// Same proxy-unwrapping snapshot as ViewTypes, applied to the command extension
				// list.
				IList<CommandExtensionViewType> result = new List<CommandExtensionViewType>();
				foreach (CommandExtensionViewType item in _commandExtensionViewTypes)
				{
					CommandExtensionViewType current = item;
					INHibernateProxy proxy = item as INHibernateProxy;
					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized) initializer.Initialize();
						current = (CommandExtensionViewType)initializer.GetImplementation();
					}
					result.Add(current);
				}
				return new ReadOnlyCollection<CommandExtensionViewType>(result);
			}
		}

		#endregion 

		#region -- Equal-Override --

		public override bool Equals(object obj)
		{
			Component item = obj as Component;
			// The cast to object avoids recursing into the overloaded == operator.
			if ((object)item == null) return false;
			// Two unsaved instances have no distinct Id, so only identity counts; once either one
			// is saved, Ids are compared, e.g. a transient Id 0 against a persistent Id 5 gives
			// false.
			if (this.IsEntityTransient && item.IsEntityTransient) return ReferenceEquals(this, item);
			return Id == item.Id;
		}

		public static bool operator ==(Component item1, Component item2)
		{
			// Both null gives true and exactly one null gives false; otherwise the result comes
			// from Equals.
			if ((object)item1 != null) return item1.Equals(item2);
			return (object)item2 == null;
		}

		public static bool operator !=(Component item1, Component item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// The hash uses only Id, matching Equals for saved entities; unsaved instances share a
			// hash, which is allowed because they are compared by reference.
			string key = "Ixtevo.Objectif.Components.EntityComponent.Entities.Component|" + Id;
			return key.GetHashCode();
		}

		#endregion

		#region -- Life-Cycle --

		public virtual bool IsEntityTransient
		{
			// Version 0 means unsaved, positive means stored, and the -1 set in OnDelete means
			// deleted.
			get { return Version == 0; }
		}

		public virtual bool IsEntityPersistent
		{
			get { return Version > 0; }
		}

		public virtual bool IsEntityDeleted
		{
			get { return Version < 0; }
		}

		#endregion

		#region -- NH-Lifecycle --

		void ILifecycle.OnLoad(ISession s, object id)
		{
			// The latest session replaces any stored one so that later hooks and Remove use it.
			if (!ReferenceEquals(_session, s)) _session = s;
			OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if (!ReferenceEquals(_session, s)) _session = s;
			OnSave();
			// Save is never vetoed; the only way to stop it is an exception from OnSave or a save
			// hook.
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			if (!ReferenceEquals(_session, s)) _session = s;
			OnUpdate();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			if (!ReferenceEquals(_session, s)) _session = s;
			// Marking the entity deleted before OnDelete makes RemoveItemFrom* and InternalRemove*
			// skip their list changes while delete hooks run; if validation or a hook throws, the
			// old version is restored and the exception rethrown.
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

		#region -- Partial-Method support --
		/// <summary>
		/// Static, so one delegate chain serves all instances; the private setter swaps the
		/// reference with Interlocked.Exchange, and changes go through AddValidationMethod and
		/// RemoveValidationMethod.
		/// </summary>
		static private Func<Component, ISession, string> _validationMethod;

		public static Func<Component, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { Interlocked.Exchange<Func<Component, ISession, string>>(ref _validationMethod, value); }
		}

		/// <summary>
		/// Here additional validations can be placed, that depend on <see cref="ISession"/>.
		/// Validation is automatically called when an <see cref="Component"/> is <see cref="ISession.Save(object)"/>d.
		/// </summary>
		void IValidatable.Validate()
		{
			// Forwards to the public virtual Validate, so an override there also applies to
			// NHibernate-triggered validation.
			Validate(); 
		}

		protected virtual void OnLoad()
		{
		}

		protected virtual void OnSave()
		{
			// Runs the shared save hooks with the session that ILifecycle.OnSave just stored.
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		protected virtual void OnUpdate()
		{
		}

		protected virtual void OnDelete()
		{
			// Validation runs before the delete hooks while Version is already -1; a
			// ValidationFailure stops the hooks and lets ILifecycle.OnDelete restore the version.
			Validate();
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
		}
        #endregion

        #region -- Utility methods called indirectly from UI and Builder --
        public virtual void Validate()
        {
	        if (ValidationMethod != null)
	        {
		        string result = string.Empty;
		        // Each delegate is called separately through GetInvocationList, so every
		        // validator's message is collected rather than only the last one's return value.
		        foreach (Func<Component,ISession, string> validate in ValidationMethod.GetInvocationList().Cast<Func<Component,ISession, string>>())
		        {
			        // Messages are joined by newlines only after the text is non-empty: "" then
			        // "B" gives "B", but "A" then "" gives "A" plus a trailing newline, which
			        // still counts as a failure.
			        result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validate(this, _session);
		        }
		        // Throws only when the combined text is non-empty, so validators that all return
		        // empty or null pass.
		        if (!string.IsNullOrEmpty(result))
		        {
			        throw new ValidationFailure(result);
		        }
	        }
        }

		/// <summary>
        /// Removes this <see cref="Component"/> from NHibernate.
        /// </summary>
        public virtual void Remove()
        {
			// Transient or deleted instances are ignored; a stored one needs a session captured by
			// a lifecycle callback, or this throws.
			if (IsEntityPersistent)
			{
				if (_session == null) throw new Exception("_session is null.");
				_session.Delete(this);
			}
        }
		#endregion

		#region -- Relation: Component -> ViewTypes (*..1) --

		public virtual void AddItemToViewTypes(ViewType item)
		{
			// Only the child's Component property is set; this method does not touch _viewTypes,
			// and the overloaded != treats another instance with the same saved Id as already
			// linked.
			if (item.Component != this)
			{
				item.Component = this;
			}
		}

		public virtual void RemoveItemFromViewTypes(ViewType item)
		{
			// Does nothing while this component is being deleted; a deleted child is removed from
			// the list directly, and a live child is detached only if it currently points here.
			if (this.IsEntityDeleted) return;
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromViewTypes(item);
			}
			else
			{
				if (item.Component == this)
				{
					item.Component = null;
				}
			}
		}

		#endregion

		#region -- Relation: Component -> CommandExtensionViewTypes (*..1) --

		public virtual void AddItemToCommandExtensionViewTypes(CommandExtensionViewType item)
		{
			// Mirrors AddItemToViewTypes for command extension view types.
			if (item.Component != this)
			{
				item.Component = this;
			}
		}

		public virtual void RemoveItemFromCommandExtensionViewTypes(CommandExtensionViewType item)
		{
			// Mirrors RemoveItemFromViewTypes: it is skipped during deletion, a deleted child is
			// dropped from the list, and a live child linked here is detached.
			if (this.IsEntityDeleted) return;
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromCommandExtensionViewTypes(item);
			}
			else
			{
				if (item.Component == this)
				{
					item.Component = null;
				}
			}
		}

		#endregion

		#region -- Extend the partial Builder-Methods --

		/// <summary>
		///  Adds a delegate for the ValidateMethod()
		/// </summary>
		public static void AddValidationMethod(Func<Component, ISession, string> validationMethod)
		{
			// Delegate.Combine returns the new delegate when none is registered yet, and leaves
			// the chain unchanged when given null.
			ValidationMethod = (Func<Component, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes a delegate for the ValidateMethod()
		/// </summary>
		public static void RemoveValidationMethod(Func<Component, ISession, string> validationMethod)
		{
			// Delegate.Remove drops the last matching entry; once the chain is empty
			// ValidationMethod becomes null and Validate does nothing.
			ValidationMethod = (Func<Component, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		#endregion

		#region -- RadPhysical2Raise relation methods --

		// Collection RadPhysical2Raise relation methods
		/// <summary>
		/// Insert an item without updating the database.
		/// </summary>
		/// <param name="item">The item to insert.</param>
		protected internal virtual void InternalAddItemToViewTypes(ViewType item)
		{
			// Appends without a duplicate check, so adding the same item twice lists it twice.
			_viewTypes.Add(item);
		}

		/// <summary>
		/// Removes an item without updating the database.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		protected internal virtual void InternalRemoveItemFromViewTypes(ViewType item)
		{
			// Skipped once this component is deleted; List.Remove drops only the first matching
			// entry.
			if (!this.IsEntityDeleted)
			{
				_viewTypes.Remove(item);
			}
		}
		
		#endregion
		
		#region -- Containment relation methods --
		
		// Collection Containment relation methods
		/// <summary>
		/// Insert an item without updating the database.
		/// </summary>
		/// <param name="item">The item to insert.</param>
		protected internal virtual void InternalAddItemToCommandExtensionViewTypes(CommandExtensionViewType item)
		{
			// Appends without a duplicate check, like InternalAddItemToViewTypes.
			_commandExtensionViewTypes.Add(item);
		}
		
		/// <summary>
		/// Removes an item without updating the database.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		protected internal virtual void InternalRemoveItemFromCommandExtensionViewTypes(CommandExtensionViewType item)
		{
			// Skipped during deletion; only the first matching entry is removed.
			if (!this.IsEntityDeleted)
			{
				_commandExtensionViewTypes.Remove(item);
			}
		}
		
		#endregion

        #region -- Events --
		
        #region -- DeletedMethod --

        /// <summary>
        /// Runs from OnDelete after Validate succeeds, with the session captured by
        /// ILifecycle.OnDelete.
        /// </summary>
        static private Action<ISession, Component> _deletedMethod;

		public static Action<ISession, Component> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange<Action<ISession, Component>>(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Adds a delegate for the DeletedMethod()
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, Component> deletedMethod)
        {
            // Combining with a null chain yields just the added delegate.
            DeletedMethod = (Action<ISession, Component>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes a delegate for the DeletedMethod()
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, Component> deletedMethod)
        {
            DeletedMethod = (Action<ISession, Component>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        #endregion

        #region -- UpdatedMethod --

        /// <summary>
        /// OnUpdate does not call this hook; it runs only through InvokeUpdatedMethods, which also
        /// passes the property name.
        /// </summary>
        static private Action<ISession, Component, string> _updatedMethod;

		public static Action<ISession, Component, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange<Action<ISession, Component, string>>(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Adds a delegate for the UpdatedMethod()
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, Component, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, Component, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes a delegate for the UpdatedMethod()
        /// </summary>
        public static void RemoveUpdatedMethod(Action<ISession, Component, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, Component, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion

        #region -- SavedMethod --

        /// <summary>
        /// Runs from OnSave each time NHibernate saves an instance.
        /// </summary>
        static private Action<ISession, Component> _savedMethod;

		public static Action<ISession, Component> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange<Action<ISession, Component>>(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds a delegate for the SavedMethod()
        /// </summary>
        public static void AddSavedMethod(Action<ISession, Component> savedMethod)
        {
            SavedMethod = (Action<ISession, Component>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes a delegate for the SavedMethod()
        /// </summary>
        public static void RemoveSavedMethod(Action<ISession, Component> savedMethod)
        {
            SavedMethod = (Action<ISession, Component>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion

        #region -- Event trigger methods --

		/// <summary>
		/// Invokes all methods that have been added to the field UpdatedMethod
		/// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // The null-conditional call skips the work when no hooks are registered; the session
            // passed may be null if no lifecycle callback has run yet.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }

		#endregion

		#endregion
	}
}
