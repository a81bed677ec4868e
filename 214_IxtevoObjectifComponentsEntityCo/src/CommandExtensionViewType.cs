using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Alias for commands comming from CommandExtension - to enable CommandLike instead of ExtendedCommands
	/// </summary>
	[SemanticEntityName("CommandExtensionViewType")]
	public class CommandExtensionViewType : IValidatable, ILifecycle
	{
		#region Fields

		/// <summary>
		/// Database id
		/// </summary>
		private long _id;

		/// <summary>
		/// Database table version tag
		/// </summary>
		private long _version;

		/// <summary>
		/// Model relevant change counter
		/// </summary>
		private int _semanticVersion = 0;

		/// <summary>
		/// To which extended command (by Uuid) these specified views have been added.
		/// </summary>
		private System.Guid _commandExtensionViewUuid;

		/// <summary>
		/// Target View
		/// </summary>
		private ViewType _viewType;

		/// <summary>
		/// Just to be 100% sure the component is set.
		/// </summary>
		private Component _component;

		/// <summary>
		/// Repository where CommandExtensionViewType has been read
		/// </summary>
		protected ISession _session = null;

		/// <summary>
		/// Validation methods for validate operation based on new model.
		/// </summary>
		private static Func<CommandExtensionViewType, ISession, string> _validationMethod;

		/// <summary>
		/// Comands to be activated within this view.
		/// </summary>
		private IList<ViewCommandType> _commandTypes = new List<ViewCommandType>();

		/// <summary>
		/// Deleted methods for afterDelete operation based on new model.
		/// </summary>
		private static Action<ISession, CommandExtensionViewType> _deletedMethod;

		/// <summary>
		/// Updated methods for afterUpdate operation based on new model.
		/// </summary>
		private static Action<ISession, CommandExtensionViewType, string> _updatedMethod;

		/// <summary>
		/// Saved methods for afterSave operation based on new model.
		/// </summary>
		private static Action<ISession, CommandExtensionViewType> _savedMethod;

		#endregion

		#region Constructors
		/// <summary>
		/// Starts transient: Id and Version stay 0 until the repository assigns them, so
		/// IsEntityTransient is true until then.
		/// </summary>
		public CommandExtensionViewType() { }
		#endregion

		#region Properties

		/// <summary>
		/// Database id
		/// </summary>
		public virtual long Id
		{
			get
			{
				return _id;
			}
		}

		/// <summary>
		/// Database table version tag
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual long Version
		{
			get
			{
				return _version;
			}
		}

		/// <summary>
		/// Model relevant change counter
		/// </summary>
		public virtual void Touch()
		{
			_semanticVersion++;
		}

		/// <summary>
		/// Model relevant change counter
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }

        /// <summary>
        /// To which extended command (by Uuid) these specified views have been added.
        /// </summary>
        public virtual System.Guid CommandExtensionViewUuid
        {
            get
            {
                return _commandExtensionViewUuid;
            }
            set
            {
                _commandExtensionViewUuid = value;
            }
        }

        /// <summary>
        /// Target View
        /// </summary>
        public virtual ViewType ViewType
        {
            get
            {
                // Lazy references come back from NHibernate as proxies. Returning the loaded
                // implementation gives callers the real ViewType, so type tests and casts work.
                // This getter may hit the database when the proxy is still uninitialized.
                if (_viewType is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.ILazyInitializer lazyInitializer = ((NHibernate.Proxy.INHibernateProxy)_viewType).HibernateLazyInitializer;
                    if (lazyInitializer.IsUninitialized)
                    {
                        lazyInitializer.Initialize();
                    }
                    return ((ViewType)lazyInitializer.GetImplementation());
                }
                else
                {
                    return _viewType;
                }
            }

            set
            {
                // The comparison goes through the referenced type's equality, so assigning an
                // entity equal to the current one does nothing and the link is not re-registered.
                if (_viewType != value)
                {
                    // Unlink from the old view before storing the new one, so this entry never
                    // sits in two views' collections at once.
                    if (_viewType != null)
                    {
                        _viewType.InternalRemoveItemFromCommandExtensionViewTypes(this);
                    }
                    _viewType = value;
                    // Assigning null only detaches; nothing is added anywhere.
                    if (_viewType != null)
                    {
                        _viewType.InternalAddItemToCommandExtensionViewTypes(this);
                    }
                }
            }
        }

        /// <summary>
        /// Comands to be activated within this view.
        /// </summary>
        public virtual ReadOnlyCollection<ViewCommandType> CommandTypes
        {
            get
            {
                // Builds a fresh snapshot on every call. Edits to the returned collection are
                // impossible, and later changes to the association are not reflected in a snapshot
                // already taken.
                IList<ViewCommandType> aCollection = new List<ViewCommandType>();
                for (int i = 0; i < _commandTypes.Count; i++)
                {
                    ViewCommandType anItem = _commandTypes[i];
                    // Each element is unwrapped separately, so reading this property can trigger
                    // one load per uninitialized proxy.
                    if (anItem is NHibernate.Proxy.INHibernateProxy)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = ((NHibernate.Proxy.INHibernateProxy)anItem).HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }
                        anItem = ((ViewCommandType)lazyInitializer.GetImplementation());
                    }
                    aCollection.Add(anItem);
                }
                return new ReadOnlyCollection<ViewCommandType>(aCollection);
            }
        }

        /// <summary>
        /// Just to be 100% sure the component is set.
        /// </summary>
        public virtual Component Component
        {
            get
            {
                // Same proxy unwrapping as ViewType; it may load the Component on access.
                if (_component is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.ILazyInitializer lazyInitializer = ((NHibernate.Proxy.INHibernateProxy)_component).HibernateLazyInitializer;
                    if (lazyInitializer.IsUninitialized)
                    {
                        lazyInitializer.Initialize();
                    }
                    return ((Component)lazyInitializer.GetImplementation());
                }
                else
                {
                    return _component;
                }
            }

            set
            {
                // Mirrors the ViewType setter: detach from the previous Component first, then
                // register with the new one, keeping both sides of the association consistent.
                if (_component != value)
                {
                    if (_component != null)
                    {
                        _component.InternalRemoveItemFromCommandExtensionViewTypes(this);
                    }
                    _component = value;
                    if (_component != null)
                    {
                        _component.InternalAddItemToCommandExtensionViewTypes(this);
                    }
                }
            }
        }
        #endregion

        #region Operators
        /// <summary>
        /// Implementation of "Equals" operator
        /// </summary>
        public override bool Equals(Object obj)
        {
            CommandExtensionViewType aCommandExtensionView = obj as CommandExtensionViewType;
            if (aCommandExtensionView == null)
            {
                return false;
            }

            // Unsaved entities all have Id 0. Comparing by reference here keeps two distinct new
            // instances from counting as equal.
            if (this.IsEntityTransient && aCommandExtensionView.IsEntityTransient)
            {
                return this == (object)aCommandExtensionView;
            }
            else
            {
                // If at least one side is saved, identity is the database Id. For example, two
                // loaded instances with Id 42 are equal even when they are different objects.
                return this.Id == aCommandExtensionView.Id;
            }
        }

        /// <summary>
        /// Implementation of "==" operator
        /// </summary>
        public static bool operator ==(CommandExtensionViewType item1, CommandExtensionViewType item2)
        {
            // Casting to object avoids calling this operator recursively. Two nulls are equal;
            // null and non-null are not.
            if (((object)item1) != null)
            {
                return item1.Equals(item2);
            }
            else
            {
                return ((object)item2) == null;
            }
        }

        /// <summary>
        /// Implementation of "!=" operator
        /// </summary>
        public static bool operator !=(CommandExtensionViewType item1, CommandExtensionViewType item2)
        {
            return !(item1==item2);
        }

        /// <summary>
        /// Implementation of "GetHashCode" operator
        /// </summary>
        public override int GetHashCode()
        {
            // The hash depends only on the type name and Id. For example, Id 42 hashes the string
            // "…CommandExtensionViewType|42", so all unsaved instances share the hash of "|0".
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.CommandExtensionViewType|" + this.Id.ToString()).GetHashCode();
        }
        #endregion

        #region Entity States

        /// <summary>
        /// True if the entity is new and not bound to a Session.
        /// </summary>
        public virtual bool IsEntityTransient { get { return this.Version == 0; } }

        /// <summary>
        /// True if the entity is bound to a Session.
        /// </summary>
        public virtual bool IsEntityPersistent { get { return this.Version > 0; } }

        /// <summary>
        /// True if the entity has been removed from the Session.
        /// </summary>
        public virtual bool IsEntityDeleted { get { return this.Version < 0; } }
        #endregion

        #region ILifecycle implementation

        /// <summary>
        /// ILifecycle interface implementation. Load, OnLoad, OnSave, OnUpdate, OnDelete methods.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Remember the session that handled the entity. Remove, Validate and the callbacks use
            // it, and it stays null until a lifecycle event has run.
            if (_session != s)
            {
                _session = s;
            }
            this.OnLoad();
            return;
        }

        /// <summary>
        /// ILifecycle interface implementation. Save, OnLoad, OnSave, OnUpdate, OnDelete methods.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (_session != s)
            {
                _session = s;
            }
            this.OnSave();
            // Cascading does it itself.
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// ILifecycle interface implementation. Save, OnLoad, OnSave, OnUpdate, OnDelete methods.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (_session != s)
            {
                _session = s;
            }
            this.OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// ILifecycle interface implementation. Save, OnLoad, OnSave, OnUpdate, OnDelete methods.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (_session != s)
            {
                _session = s;
            }
            // Mark the entity deleted before OnDelete runs. Then, when Component and ViewType are
            // detached there, the deleted-state guards in the collection methods already apply.
            long previousVersion = _version;
            _version = -1;
            try
            {
                this.OnDelete();
            }
            catch
            {
                _version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }
        #endregion

        #region IValidatable implementation

        /// <summary>
        /// Validation methods for validate operation based on new model.
        /// </summary>
        public static Func<CommandExtensionViewType, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The delegate reference is swapped atomically. Handlers are static, so they apply
                // to every instance of this type.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// IValidatable interface implementation. Only collects custom model messages.
        /// </summary>
        void IValidatable.Validate()
        {
            Validate();
        }
        #endregion

        #region LifecycleEvents & validation

        /// <summary>
        /// Stub for lifecycle event that you can override in client code.
        /// </summary>
        protected virtual void OnLoad() { }

        /// <summary>
        /// Stub for lifecycle event that you can override in client code.
        /// </summary>
        protected virtual void OnSave()
        {
            if (SavedMethod != null)
            {
                SavedMethod.Invoke(_session, this);
            }
        }

        /// <summary>
        /// Stub for lifecycle event that you can override in client code.
        /// </summary>
        protected virtual void OnUpdate() { }

        /// <summary>
        /// Stub for lifecycle event that you can override in client code.
        /// </summary>
        protected virtual void OnDelete()
        {
            // Validation runs first. A ValidationFailure thrown here stops OnDelete before the
            // deleted handlers run and before any references are cleared.
            Validate();
            if (DeletedMethod != null)
            {
                DeletedMethod.Invoke(_session, this);
            }
            // Detach from the parents last, so the deleted handlers still see Component and
            // ViewType set.
            this.Component = null;
            this.ViewType = null;
        }

        /// <summary>
        /// Entity class validation that can be overwritten for example by aspect
        /// </summary>
        public virtual void Validate()
        {
            // Null means no validators are registered, and validation passes.
            if (ValidationMethod != null)
            {
                string errorMessage = String.Empty;
                // Each handler is called on its own. Invoking the multicast delegate directly
                // would return only the last handler's message.
                foreach (Func<CommandExtensionViewType, ISession, string> anInvocationItem in ValidationMethod.GetInvocationList())
                {
                    // Non-empty messages are joined with new lines; for example, "A" and "B" give
                    // "A\nB". A handler returning null or "" before any message adds nothing. One
                    // returning "" after a message still adds a line break.
                    errorMessage += (string.IsNullOrEmpty(errorMessage)? "": Environment.NewLine) + anInvocationItem(this, _session);
                }
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new ValidationFailure(errorMessage);
                }
            }
        }

        /// <summary>
        /// Remove entity from session.
        /// </summary>
        public virtual void Remove()
        {
            // Transient and already deleted entities are skipped silently. Only persisted ones
            // need a session, and a missing session throws.
            if (this.IsEntityPersistent)
            {
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }

        #endregion

        #region [manager] Components
        public virtual void AddItemToCommandTypes(ViewCommandType item)
        {
            // The link is made by setting the item's back-reference rather than by adding to the
            // list here. Nothing happens if the item already points to this entry.
            if (item.CommandExtensionViewType != this)
            {
                item.CommandExtensionViewType = this;
            }
        }
        public virtual void RemoveItemFromCommandTypes(ViewCommandType item)
        {
            // Once this entry is deleted, its list is left as it is.
            if (this.IsEntityDeleted)
            {
                return;
            }
            // A deleted item is taken out of the list directly instead of through its
            // back-reference.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromCommandTypes(item);
                return;
            }
            // Clear the back-reference only when it points to this entry, so an item that belongs
            // elsewhere is left alone.
            if (item.CommandExtensionViewType == this)
            {
				item.CommandExtensionViewType = null;
            }
        }
        #endregion

        #region Validation methods
        /// <summary>
        /// Add custom validation in master editor
        /// </summary>
        public static void AddValidationMethod(Func<CommandExtensionViewType, ISession, string> validationMethod)
        {
            // Registration applies to every CommandExtensionViewType instance. Adding the same
            // delegate twice makes it run twice.
            ValidationMethod += validationMethod; 
        }

        /// <summary>
        /// Remove already added custom validation.
        /// </summary>
        public static void RemoveValidationMethod(Func<CommandExtensionViewType, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;        
        }
        #endregion

        #region internal void InternalCollectionChanged methods

        /// <summary>
        /// Called from the other side of the association. No duplicate check is made, so the caller
        /// must not add the same item twice.
        /// </summary>
        protected internal virtual void InternalAddItemToCommandTypes(ViewCommandType item)
        {
            _commandTypes.Add(item);
        }
        protected internal virtual void InternalRemoveItemFromCommandTypes(ViewCommandType item)
        {
            // Removals are ignored after this entry is deleted, so the list keeps its contents
            // while the delete is in progress.
            if (!this.IsEntityDeleted)
            {
                _commandTypes.Remove(item);
            }
        }
        #endregion

        #region Delete event
        /// <summary>
        /// Event methods for deleted operation.
        /// </summary>
        public static Action<ISession, CommandExtensionViewType> DeletedMethod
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

        /// <summary>
        /// Adds event method for afterDelete operation.
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, CommandExtensionViewType> deletedMethod)
        {   
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes event method for afterDelete operation.
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, CommandExtensionViewType> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }
        #endregion

        #region Updated method
        /// <summary>
        /// Updated methods for afterUpdate operation based on new model.
        /// </summary>
        public static Action<ISession, CommandExtensionViewType, string> UpdatedMethod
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

        /// <summary>
        /// Adds event method for afterUpdated operation.
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, CommandExtensionViewType, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Removes event method for afterUpdated operation.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<ISession, CommandExtensionViewType, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }
        #endregion

        #region Saved method
        /// <summary>
        /// Saved methods for afterSave operation based on new model.
        /// </summary>
        public static Action<ISession, CommandExtensionViewType> SavedMethod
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

        /// <summary>
        /// Adds event method for afterSave operation.
        /// </summary>
        public static void AddSavedMethod(Action<ISession, CommandExtensionViewType> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes event method for afterSave operation.
        /// </summary>
        public static void RemoveSavedMethod(Action<ISession, CommandExtensionViewType> savedMethod)
        {
            SavedMethod -= savedMethod;
        }
        #endregion

        #region Invoke methods

        /// <summary>
        /// Invokes colected updatedMethods.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Does nothing when no handler is registered. The session passed on is null if no
            // lifecycle event has run yet.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }

        #endregion
    }
}
