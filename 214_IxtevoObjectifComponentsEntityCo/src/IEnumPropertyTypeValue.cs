/*
 * Holds one value of an enumeration property type as an NHibernate entity. Its lifecycle hooks
 * fill in identifiers, keep the Parent link consistent on both sides, and run handlers that are
 * registered statically for the whole type. Each property setter compares the new value with the
 * old one before writing, and reports the changed property name to the update handlers. The Parent
 * setter also moves this value out of the old parent's value list and into the new one's. Version
 * doubles as the state flag: zero while new, positive once stored, and forced below zero while a
 * delete runs, which makes the link setter ignore changes.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Proxy;
    /// <summary>
    /// One value of an enumeration property type: name, position in the list and icon. The link
    /// to its IEnumPropertyType (Parent) is kept on both sides.
    /// </summary>
    [SemanticEntityName("IEnumPropertyTypeValue")]
    public class IEnumPropertyTypeValue : ILifecycle, IValidatable
    {

        /// <summary>
        /// Database key with no setter in this class; once either side of a comparison is no longer
        /// transient, Equals and GetHashCode rely on it alone.
        /// </summary>
        private long _id;
        /// <summary>
        /// Written by the mapping: 0 means transient and above 0 means persistent.
        /// ILifecycle.OnDelete sets it to -1 for the length of the delete, so IsEntityDeleted is
        /// true during cleanup.
        /// </summary>
        private long _version;
        /// <summary>
        /// Counter raised only by Touch. It is kept apart from Version, so touching an entity never
        /// changes its transient, persistent or deleted state.
        /// </summary>
        private int _semanticVersion;
        /// <summary>
        /// Stays empty until the first OnSave, which fills it with a new Guid unless a caller
        /// assigned one before.
        /// </summary>
        private Guid _uuid;
        private bool _stub;
        private Guid _ouid;
        /// <summary>
        /// When still empty at OnSave, it takes the value of the Uuid, so a fresh entity ends up
        /// with Cuid equal to Uuid.
        /// </summary>
        private Guid _cuid;
        private string _name;
        private long _position;
        private byte[] _icon;
        /// <summary>
        /// May hold an NHibernate proxy. The Parent getter unwraps it, while the setter and
        /// OnDelete work on the field as stored.
        /// </summary>
        private IEnumPropertyType _parent;

        /// <summary>
        /// Cached by each ILifecycle hook from the session that called it. It stays null for an
        /// instance that no session has loaded, saved or updated yet, so handlers called from
        /// setters must accept a null session.
        /// </summary>
        protected ISession _session = null;

        /// <summary>
        /// Static, so a handler registered once applies to every IEnumPropertyTypeValue. Each field
        /// may hold several handlers combined through the Add and Remove methods below.
        /// </summary>
        private static Func<IEnumPropertyTypeValue, ISession, string> _validationMethod;
        private static Action<ISession, IEnumPropertyTypeValue> _deletedMethod;
        private static Action<ISession, IEnumPropertyTypeValue> _savedMethod;
        private static Action<ISession, IEnumPropertyTypeValue, string> _updatedMethod;

        public IEnumPropertyTypeValue()
        {
        }

        public virtual long Id
        {
            get { return _id; }
        }

        public virtual long Version
        {
            get { return _version; }
        }

        public virtual void Touch()
        {
            // Only the semantic counter moves here; no handler is called and Version is untouched.
            _semanticVersion++;
        }

        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }

        public virtual Guid Uuid
        {
            get { return _uuid; }
            set
            {
                // Uuid, Ouid, Cuid and Stub are plain values: changing them never calls the update
                // handlers.
                if (_uuid == value) { return; }
                _uuid = value;
            }
        }

        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }

        public virtual Guid Ouid
        {
            get { return _ouid; }
            set
            {
                if (_ouid == value) { return; }
                _ouid = value;
            }
        }

        public virtual Guid Cuid
        {
            get { return _cuid; }
            set
            {
                if (_cuid == value) { return; }
                _cuid = value;
            }
        }

        public virtual string Name
        {
            get { return _name; }
            set
            {
                // The static object.Equals compares strings by value and treats two nulls as
                // equal. Assigning the same text again therefore raises no notification.
                if (Equals(_name, value)) { return; }
                _name = value;
                InvokeUpdatedMethods("Name");
            }
        }

        public virtual long Position
        {
            get { return _position; }
            set
            {
                if (_position == value) { return; }
                _position = value;
                InvokeUpdatedMethods("Position");
            }
        }

        public virtual byte[] Icon
        {
            get { return _icon; }
            set
            {
                // Arrays are compared by reference. A new array with the same bytes still counts
                // as a change and notifies the handlers, while changing bytes inside the current
                // array notifies nobody.
                if (ReferenceEquals(_icon, value)) { return; }
                _icon = value;
                InvokeUpdatedMethods("Icon");
            }
        }

        public virtual IEnumPropertyType Parent
        {
            get
            {
                // A lazy proxy is initialized, which loads it if needed, and its implementation is
                // returned, so callers always get the concrete IEnumPropertyType. The field keeps
                // the proxy.
                var proxy = _parent as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (IEnumPropertyType)initializer.GetImplementation();
                }
                return _parent;
            }
            set
            {
                // Deleted values and unchanged assignments return at once. This also stops a
                // deleted value from being re-linked while OnDelete cleans up.
                if (IsEntityDeleted || _parent == value) { return; }
                if (_parent != null)
                {
                    // The old parent drops this value before the field changes, then the new
                    // parent adds it, so both value lists agree with the field. For example,
                    // moving from P1 to P2 removes the value from P1's list and appends it to
                    // P2's; assigning null only removes it.
                    _parent.InternalRemoveItemFromValues(this);
                }
                _parent = value;
                if (value != null)
                {
                    value.InternalAddItemToValues(this);
                }
                // The handlers hear "Parent" only after both sides are updated, so they see the
                // new link in place.
                InvokeUpdatedMethods("Parent");
            }
        }

        public override bool Equals(object obj)
        {
            var item = obj as IEnumPropertyTypeValue;
            if (ReferenceEquals(item, null))
            {
                return false;
            }
            // Two unsaved instances both have Id 0, so only the very same reference is equal. As
            // soon as either side has a version, the Ids decide: two separately loaded copies with
            // Id 7 are equal.
            if (IsEntityTransient && item.IsEntityTransient)
            {
                return ReferenceEquals(this, item);
            }
            return Id == item.Id;
        }

        public static bool operator ==(IEnumPropertyTypeValue item1, IEnumPropertyTypeValue item2)
        {
            // Null-safe: null == null is true, null == x is false, and otherwise Equals decides,
            // so proxies and loaded objects with the same Id compare equal.
            return ReferenceEquals(item1, null) ? ReferenceEquals(item2, null) : item1.Equals(item2);
        }

        public static bool operator !=(IEnumPropertyTypeValue item1, IEnumPropertyTypeValue item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // Built from the type name and Id so that it matches Equals for stored entities. It
            // changes when the entity first gets an Id, and all unsaved instances share the hash
            // of Id 0.
            return new StringBuilder().Append("Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumPropertyTypeValue|").Append(Id.ToString()).ToString().GetHashCode();
        }

        public virtual bool IsEntityTransient
        {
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

        /// <summary>
        /// NHibernate's classic lifecycle calls these explicit hooks. Each one first stores the
        /// calling session so that handlers, Validate and Remove can use it.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (s != _session)
            {
                _session = s;
            }
            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (s != _session)
            {
                _session = s;
            }
            OnSave();
            // NoVeto lets NHibernate go on with the save once OnSave and its handlers have run.
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (s != _session)
            {
                _session = s;
            }
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (s != _session)
            {
                _session = s;
            }
            // The version is set to -1 before OnDelete, so IsEntityDeleted is already true during
            // cleanup and the Parent setter ignores changes. If OnDelete throws, for instance from
            // Validate, the old version is restored and the exception is rethrown, so the entity
            // keeps its previous state.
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

        public static Func<IEnumPropertyTypeValue, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange publishes the new combined delegate in one atomic write, so
            // readers see either the old list or the new one.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<IEnumPropertyTypeValue, ISession, string> validationMethod)
        {
            // Delegate.Combine accepts a null current value, so the first registration simply
            // becomes the delegate. Registering the same handler twice makes it run twice.
            ValidationMethod = (Func<IEnumPropertyTypeValue, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<IEnumPropertyTypeValue, ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching registration. Removing the only handler
            // leaves null, which every caller checks before invoking.
            ValidationMethod = (Func<IEnumPropertyTypeValue, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static Action<ISession, IEnumPropertyTypeValue> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, IEnumPropertyTypeValue> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IEnumPropertyTypeValue>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, IEnumPropertyTypeValue> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IEnumPropertyTypeValue>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public static Action<ISession, IEnumPropertyTypeValue> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, IEnumPropertyTypeValue> savedMethod)
        {
            SavedMethod = (Action<ISession, IEnumPropertyTypeValue>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, IEnumPropertyTypeValue> savedMethod)
        {
            SavedMethod = (Action<ISession, IEnumPropertyTypeValue>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static Action<ISession, IEnumPropertyTypeValue, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<ISession, IEnumPropertyTypeValue, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IEnumPropertyTypeValue, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, IEnumPropertyTypeValue, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IEnumPropertyTypeValue, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                // Called by the setters after a change, with the property name such as "Position".
                // The session passed may be null for an entity that no lifecycle hook has seen
                // yet.
                UpdatedMethod(_session, this, propertyName);
            }
        }

        void IValidatable.Validate()
        {
            Validate();
        }

        protected virtual void OnLoad()
        {
        }

        protected virtual void OnSave()
        {
            // Identifiers are filled only when empty, so a Uuid set before saving is kept, and
            // Cuid then copies it.
            if (_uuid.Equals(Guid.Empty)) _uuid = Guid.NewGuid();
            if (_cuid.Equals(Guid.Empty)) _cuid = _uuid;
            // Saved handlers run after the identifiers are set, so they always see a non-empty
            // Uuid and Cuid.
            if (SavedMethod != null) SavedMethod(_session, this);
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDelete()
        {
            // Validation runs before anything is unlinked. A failing validator throws, which
            // aborts the delete and restores the version in ILifecycle.OnDelete.
            Validate();

            if (DeletedMethod != null) DeletedMethod(_session, this);

            // A parent that is itself being deleted is left alone. In every case the field is
            // cleared directly, because the Parent setter returns early now that IsEntityDeleted
            // is true.
            if (_parent != null && !_parent.IsEntityDeleted)
            {
                _parent.InternalRemoveItemFromValues(this);
            }
            _parent = null;
        }

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                var validationErrors = string.Empty;
                // Each handler is called separately through the invocation list, because calling
                // the multicast Func directly would return only the last handler's message.
                foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<IEnumPropertyTypeValue, ISession, string>>())
                {
                    var message = validationMethod(this, _session);
                    if (string.IsNullOrEmpty(message)) { continue; }
                    // Non-empty messages are joined by newlines: handlers returning "A", null and
                    // "B" give "A", a newline, then "B".
                    validationErrors += (string.IsNullOrEmpty(validationErrors) ? "" : Environment.NewLine) + message;
                }

                if (!string.IsNullOrEmpty(validationErrors))
                {
                    // One ValidationFailure carries every collected message, so the caller sees
                    // all problems at once.
                    throw new ValidationFailure(validationErrors);
                }
            }
        }

        public virtual void Remove()
        {
            // Only stored entities are deleted; for a new or already deleted value the call does
            // nothing. The session comes from a lifecycle hook, and Delete brings NHibernate to
            // ILifecycle.OnDelete above.
            if (IsEntityPersistent)
            {
                if (_session == null) { throw new Exception("_session is null."); }
                _session.Delete(this);
            }
        }
    }
}
