/*
 * Holds a persisted NHibernate entity describing a command by name, fully qualified name, type
 * text and command Guid, linked to a ViewType and a CommandExtensionViewType. NHibernate drives it
 * through the explicit ILifecycle methods, which capture the session and then run overridable
 * hooks. Those hooks invoke static validator and event handler lists shared by every instance.
 * Both association setters update the parent's collection, so assigning a parent here is enough to
 * register this item there. Version sign decides transient, persistent or deleted state, and that
 * state also decides how equality works.
 */
using System;
using System.Text;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("ViewCommandType")]
    public class ViewCommandType : IValidatable, ILifecycle
    {
        /// <summary>
        /// Id is read-only here; nothing in this class assigns _id.
        /// </summary>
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
        /// Bumps _semanticVersion only; Version, which drives the lifecycle state, is left
        /// untouched.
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

        [LargeTextFormat("Undefined")]
        public virtual string FullyQualifiedName
        {
            get { return _fullyQualifiedName; }
            set { _fullyQualifiedName = value; }
        }

        public virtual string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public virtual Guid CommandUuid
        {
            get { return _commandUuid; }
            set { _commandUuid = value; }
        }

        /// <summary>
        /// A lazy NHibernate proxy is initialized if needed and unwrapped, so the getter never
        /// hands out the proxy object itself.
        /// </summary>
        public virtual ViewType ViewType
        {
            get
            {
                if (_viewType is NHibernate.Proxy.INHibernateProxy viewTypeProxy)
                {
                    var viewTypeLazyInitializer = viewTypeProxy.HibernateLazyInitializer;
                    if (viewTypeLazyInitializer.IsUninitialized)
                        viewTypeLazyInitializer.Initialize();
                    return (ViewType)viewTypeLazyInitializer.GetImplementation();
                }
                return _viewType;
            }
            set
            {
                // On a real change, this item is first removed from the old ViewType's command
                // collection and then added to the new one's; null on either side skips that step.
                if (_viewType != value)
                {
                    if (_viewType != null)
                        _viewType.InternalRemoveItemFromCommandTypes(this);
                    _viewType = value;
                    if (_viewType != null)
                        _viewType.InternalAddItemToCommandTypes(this);
                }
            }
        }

        /// <summary>
        /// Follows the same proxy unwrapping and two-sided update as ViewType, against
        /// CommandExtensionViewType's command collection.
        /// </summary>
        public virtual CommandExtensionViewType CommandExtensionViewType
        {
            get
            {
                if (_commandExtensionViewType is NHibernate.Proxy.INHibernateProxy commandExtensionViewTypeProxy)
                {
                    var commandExtensionViewTypeLazyInitializer = commandExtensionViewTypeProxy.HibernateLazyInitializer;
                    if (commandExtensionViewTypeLazyInitializer.IsUninitialized)
                        commandExtensionViewTypeLazyInitializer.Initialize();
                    return (CommandExtensionViewType)commandExtensionViewTypeLazyInitializer.GetImplementation();
                }
                return _commandExtensionViewType;
            }
            set
            {
                if (_commandExtensionViewType != value)
                {
                    if (_commandExtensionViewType != null)
                        _commandExtensionViewType.InternalRemoveItemFromCommandTypes(this);
                    _commandExtensionViewType = value;
                    if (_commandExtensionViewType != null)
                        _commandExtensionViewType.InternalAddItemToCommandTypes(this);
                }
            }
        }

        /// <summary>
        /// For two unsaved (Version 0) instances only the same object counts as equal; once either
        /// is persistent, equal Ids mean equal entities.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ViewCommandType otherEntity))
                return false;
            else if (IsEntityTransient && otherEntity.IsEntityTransient)
                return this == (object)otherEntity;
            else
                return (this.Id == otherEntity.Id);
        }

        /// <summary>
        /// The hash joins the fixed prefix string with the Id, so Id 7 hashes the prefix followed
        /// by "7"; equal Ids always give equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.CommandType|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// Version 0 means not yet saved, above 0 means stored, and below 0 means OnDelete has
        /// marked it deleted.
        /// </summary>
        public virtual bool IsEntityTransient => Version == 0;

        public virtual bool IsEntityPersistent => Version > 0;

        public virtual bool IsEntityDeleted => Version < 0;

        /// <summary>
        /// The session is stored before the hook runs so later hooks, handlers and Remove see the
        /// session that triggered the event.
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
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (_session != s)
                _session = s;
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Version is set to -1 so handlers see IsEntityDeleted as true. On any exception from
        /// OnDelete, the previous version comes back and the exception propagates to NHibernate
        /// unchanged.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (_session != s)
                _session = s;
            var previousVersion = _version;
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

        /// <summary>
        /// Reads return the current combined validator; the private setter replaces it atomically.
        /// </summary>
        public static Func<ViewCommandType, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        void IValidatable.Validate()
        {
            Validate();
        }

        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// Unlike ProfileViewType, no identifiers are generated here; saving only notifies the
        /// registered saved handlers.
        /// </summary>
        protected virtual void OnSave()
        {
            SavedMethod?.Invoke(_session, this);
        }

        protected virtual void OnUpdate()
        {
        }

        /// <summary>
        /// A failing validation stops the delete before notification. After the deleted handlers
        /// run, both associations are set to null, which removes this item from each parent's
        /// collection.
        /// </summary>
        protected virtual void OnDelete()
        {
            Validate();

            DeletedMethod?.Invoke(_session, this);

            this.ViewType = null;
            this.CommandExtensionViewType = null;
        }

        /// <summary>
        /// Every registered validator runs in turn and their messages are newline-joined. Once any
        /// text has been collected, a later empty or null result still adds a newline. If all
        /// validators return empty or null, nothing is thrown.
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                var sb = new StringBuilder(string.Empty);
                foreach (Func<ViewCommandType, ISession, string> method in ValidationMethod.GetInvocationList())
                {
                    sb.Append((string.IsNullOrEmpty(sb.ToString()) ? "" : Environment.NewLine) + method(this, _session));
                }
                if (!String.IsNullOrEmpty(sb.ToString()))
                    throw new ValidationFailure(sb.ToString());
            }
        }

        /// <summary>
        /// Deleting goes through the stored session only for persistent entities. Without a session
        /// it throws a plain Exception, and for transient or already-deleted entities it does
        /// nothing.
        /// </summary>
        public virtual void Remove()
        {
            if (IsEntityPersistent)
            {
                if (_session == null)
                    throw new Exception("_session is null.");
                _session.Delete(this);
            }
        }

        /// <summary>
        /// Compares through object references for the null cases, so two nulls are equal and mixing
        /// null with an instance is not; otherwise it defers to Equals.
        /// </summary>
        public static bool operator ==(ViewCommandType item1, ViewCommandType item2)
        {
            return (object)item1 == null ? (object)item2 == null : item1.Equals(item2);
        }

        public static bool operator !=(ViewCommandType item1, ViewCommandType item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Combining with an existing list keeps earlier validators and adds this one at the end of
        /// the invocation order.
        /// </summary>
        public static void AddValidationMethod(Func<ViewCommandType, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<ViewCommandType, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes the last occurrence of this validator; when nothing remains, ValidationMethod
        /// becomes null and Validate skips its work.
        /// </summary>
        public static void RemoveValidationMethod(Func<ViewCommandType, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<ViewCommandType, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        public static Action<ISession, ViewCommandType> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Deleted handlers run inside OnDelete after validation passes, in the order they were
        /// added.
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, ViewCommandType> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ViewCommandType>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, ViewCommandType> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ViewCommandType>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Updated handlers receive the session, the entity and a property name supplied by
        /// InvokeUpdatedMethods.
        /// </summary>
        public static Action<ISession, ViewCommandType, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<ISession, ViewCommandType, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ViewCommandType, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, ViewCommandType, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ViewCommandType, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Saved handlers run from OnSave each time NHibernate saves an instance.
        /// </summary>
        public static Action<ISession, ViewCommandType> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, ViewCommandType> savedMethod)
        {
            SavedMethod = (Action<ISession, ViewCommandType>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, ViewCommandType> savedMethod)
        {
            SavedMethod = (Action<ISession, ViewCommandType>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Passes the given property name to all updated handlers; the session argument is null if
        /// no lifecycle callback has run yet.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }        

        private long _id;

        private long _version;

        private int _semanticVersion;

        private string _name;

        private string _fullyQualifiedName;

        private string _type;

        private Guid _commandUuid;

        private ViewType _viewType;

        private CommandExtensionViewType _commandExtensionViewType;

        /// <summary>
        /// Assigned only in the lifecycle callbacks and read by the hooks, Validate and Remove.
        /// </summary>
        protected ISession _session;

        /// <summary>
        /// Static, so registrations here affect every ViewCommandType instance.
        /// </summary>
        private static Func<ViewCommandType, ISession, string> _validationMethod = null;

        private static Action<ISession, ViewCommandType> _deletedMethod = null;

        private static Action<ISession, ViewCommandType, string> _updatedMethod = null;

        private static Action<ISession, ViewCommandType> _savedMethod = null;
    }
}
