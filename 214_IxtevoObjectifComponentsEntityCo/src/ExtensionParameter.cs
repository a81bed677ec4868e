using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Persistent entity for one configurable parameter of an extension. NHibernate calls its
    /// ILifecycle and IValidatable hooks, and add-ons attach validation, save, update and delete
    /// handlers through static delegates shared by every instance.
    /// </summary>
    [SemanticEntityNameAttribute("ExtensionParameter")]
    public class ExtensionParameter : NHibernate.Classic.ILifecycle, NHibernate.Classic.IValidatable
    {
        private long _id;
        private long _version;
        private int _semanticVersion;
        private bool _stub;
        private Guid _cuid;
        private Guid _uuid;
        private string _name;
        private Guid _ouid;
        private bool _isBuiltIn;
        private string _valueAsString;
        private bool? _valueAsBool;
        private double? _valueAsDouble;
        private ExtensionParameterType _type;
        private Extension _extension;
        /// <summary>
        /// This is the session from the most recent lifecycle callback. It stays null on an
        /// instance that has never been loaded, saved, updated or deleted. Remove needs it, and the
        /// handlers receive it.
        /// </summary>
        protected NHibernate.ISession _session;
        /// <summary>
        /// These static handler chains are shared by all instances and all sessions. Handlers added
        /// by an add-on stay active until that add-on removes them.
        /// </summary>
        private static Func<ExtensionParameter, NHibernate.ISession, string> _validationMethod;
        private static Action<NHibernate.ISession, ExtensionParameter> _deletedMethod;
        private static Action<NHibernate.ISession, ExtensionParameter, string> _updatedMethod;
        private static Action<NHibernate.ISession, ExtensionParameter> _savedMethod;
        private string _semanticName;
        private bool _isDynamic;
        private bool _isRequired;

        public ExtensionParameter()
        {
        }

        public virtual long Id
        {
            get { return _id; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual long Version
        {
            get { return _version; }
        }

        public virtual void Touch()
        {
            // This counter is separate from the NHibernate Version. It changes only through Touch.
            // A caller can use it to force a semantic change without setting any mapped property.
            _semanticVersion++;
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Guid Cuid
        {
            get { return _cuid; }
            set
            {
                // Setting the same value is a no-op. Unlike most setters here, Cuid never notifies
                // the update handlers.
                if (_cuid == value)
                    return;

                _cuid = value;
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Guid Uuid
        {
            get { return _uuid; }
            set { _uuid = value; }
        }

        public virtual string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                // The update handlers run on every assignment, including one that stores the value
                // already held. Handlers must tolerate repeated notifications.
                InvokeUpdatedMethods("Name");
            }
        }

        public virtual bool IsBuiltIn
        {
            get { return _isBuiltIn; }
            set
            {
                _isBuiltIn = value;
                InvokeUpdatedMethods("IsBuiltIn");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set { _ouid = value; }
        }

        public virtual string ValueAsString
        {
            get { return _valueAsString; }
            set
            {
                _valueAsString = value;
                InvokeUpdatedMethods("ValueAsString");
            }
        }

        public virtual bool? ValueAsBool
        {
            get { return _valueAsBool; }
            set
            {
                _valueAsBool = value;
                InvokeUpdatedMethods("ValueAsBool");
            }
        }

        public virtual double? ValueAsDouble
        {
            get { return _valueAsDouble; }
            set
            {
                _valueAsDouble = value;
                InvokeUpdatedMethods("ValueAsDouble");
            }
        }

        public virtual ExtensionParameterType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                InvokeUpdatedMethods("Type");
            }
        }

        public virtual Extension Extension
        {
            get
            {
                // A lazy reference may hold an NHibernate proxy. The getter forces it to load and
                // returns the real Extension, so type checks and casts see the concrete class.
                // This needs an open session when the proxy is still uninitialized.
                NHibernate.Proxy.INHibernateProxy proxy = _extension as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();

                    return (Extension)initializer.GetImplementation();
                }

                return _extension;
            }
            set
            {
                // Keeps both sides of the association in step. The parameter is first unlinked
                // from its old Extension's collection, then linked into the new one. Assigning the
                // same instance does nothing, so the collection gets no duplicate entry.
                if (!ReferenceEquals(_extension, value))
                {
                    if (!ReferenceEquals(_extension, null))
                        _extension.InternalRemoveItemFromExtensionParameters(this);

                    // The field must change between the remove and the add. The Internal* methods
                    // on Extension may read back this side of the link.
                    _extension = value;

                    if (!ReferenceEquals(_extension, null))
                        _extension.InternalAddItemToExtensionParameters(this);
                }
            }
        }

        public override bool Equals(object obj)
        {
            ExtensionParameter that = obj as ExtensionParameter;

            if (ReferenceEquals(that, null))
            {
                return false;
            }

            // Transient entities have no Id yet; Id is 0 on every unsaved instance. They are
            // compared by reference so two different new parameters are not equal. If only one
            // side is transient, the Ids decide.
            if (IsEntityTransient && that.IsEntityTransient)
            {
                return ReferenceEquals(this, that);
            }

            return this.Id == that.Id;
        }

        /// <summary>
        /// Compares two items using their persistence ids.
        /// </summary>
        /// <remarks>
        /// If both items are transient (i.e. no persisted instance exists) they are compared using their object references.
        /// </remarks>
        public static bool operator ==(ExtensionParameter item1, ExtensionParameter item2)
        {
            if (!ReferenceEquals(item1, null))
            {
                return item1.Equals(item2);
            }
            else
            {
                return ReferenceEquals(item2, null);
            }
        }

        /// <summary>
        /// Compares two items using their persistence ids.
        /// </summary>
        /// <remarks>
        /// If both items are transient (i.e. no persisted instance exists) they are compared using their object references.
        /// </remarks>
        public static bool operator !=(ExtensionParameter item1, ExtensionParameter item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // The hash is built from Id alone. A new instance hashes like any other unsaved one,
            // and its hash changes once NHibernate assigns an Id. Keep instances out of hashed
            // sets across a save.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionParameter|" + Id.ToString()).GetHashCode();
        }

        public virtual bool IsEntityTransient
        {
            // Version doubles as the state flag. 0 means never saved, a positive value means
            // persisted, and -1 is set by OnDelete to mean deleted.
            get { return this.Version == 0; }
        }

        public virtual bool IsEntityPersistent
        {
            get { return this.Version > 0; }
        }

        public virtual bool IsEntityDeleted
        {
            get { return this.Version < 0; }
        }

        #region OnLoad/OnSave/OnUpdate/OnDelete

        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            // Each lifecycle entry point records the session NHibernate is using. Handlers and
            // Remove then work against the session that currently owns the entity.
            if (_session != s)
                _session = s;

            this.OnLoad();
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            if (_session != s)
                _session = s;

            this.OnSave();

            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            if (_session != s)
                _session = s;

            this.OnUpdate();

            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
        {
            if (_session != s)
                _session = s;

            // Version is set to -1 before OnDelete runs. Handlers and validation called from
            // OnDelete therefore already see IsEntityDeleted as true and IsEntityPersistent as
            // false.
            long previousVersion = this._version;
            this._version = -1;
            try
            {
                this.OnDelete();
            }
            catch
            {
                this._version = previousVersion;
                throw;
            }

            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        #endregion

        #region ValidationMethod

        public static Func<ExtensionParameter, NHibernate.ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Registration replaces the whole delegate with an atomic swap. Concurrent Add and
            // Remove calls can still lose an update, because the combine and the swap are separate
            // steps.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Assigns a given validation method that depends on ExtensionParameter.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its validation method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void AddValidationMethod(Func<ExtensionParameter, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Combine accepts a null current value. Adding the same handler twice makes
            // it run twice.
            ValidationMethod = (Func<ExtensionParameter, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes the assignment of a given validation method.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its validation method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void RemoveValidationMethod(Func<ExtensionParameter, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence. It leaves the chain unchanged
            // when the handler is not present, and yields null when the chain becomes empty.
            ValidationMethod = (Func<ExtensionParameter, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        #endregion

        #region DeletedMethod

        public static Action<NHibernate.ISession, ExtensionParameter> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Assigns a given deletion method that depends on ExtensionParameter.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its deletion method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void AddDeletedMethod(Action<NHibernate.ISession, ExtensionParameter> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, ExtensionParameter>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes the assignment of a given deletion method.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its deletion method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void RemoveDeletedMethod(Action<NHibernate.ISession, ExtensionParameter> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, ExtensionParameter>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        #endregion

        #region UpdatedMethod

        public static Action<NHibernate.ISession, ExtensionParameter, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Assigns a given update method that depends on ExtensionParameter.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its update method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void AddUpdatedMethod(Action<NHibernate.ISession, ExtensionParameter, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, ExtensionParameter, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes the assignment of a given update method.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its update method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ExtensionParameter, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, ExtensionParameter, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion

        #region SavedMethod

        public static Action<NHibernate.ISession, ExtensionParameter> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Assigns a given save method that depends on ExtensionParameter.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its save method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void AddSavedMethod(Action<NHibernate.ISession, ExtensionParameter> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, ExtensionParameter>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes the assignment of a given save method.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its save method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void RemoveSavedMethod(Action<NHibernate.ISession, ExtensionParameter> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, ExtensionParameter>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion

        #region Validations

        void NHibernate.Classic.IValidatable.Validate()
        {
            this.Validate();
        }

        protected virtual void OnLoad()
        {
            //no default implementation
        }

        protected virtual void OnSave()
        {
            // A Uuid is created only when none has been set. On a first save Cuid defaults to the
            // same value, so a caller may preset either one and keep it.
            if (_uuid == Guid.Empty)
            {
                _uuid = Guid.NewGuid();
            }

            if (_cuid == Guid.Empty)
            {
                _cuid = _uuid;
            }

            // The saved handlers run inside NHibernate's save callback, after the identifiers are
            // filled in. If a handler throws, the exception propagates out of the save.
            if (SavedMethod != null)
            {
                SavedMethod(this._session, this);
            }
        }

        protected virtual void OnUpdate()
        {
            //no default implementation
        }

        protected virtual void OnDelete()
        {
            // Validation runs before the delete handlers. A validation failure throws
            // ValidationFailure and aborts the delete before any handler or unlinking happens.
            Validate();

            if (DeletedMethod != null)
            {
                DeletedMethod(this._session, this);
            }

            // Clearing the reference unlinks this parameter from its Extension's collection
            // through the setter. The delete handlers still see the original Extension.
            Extension = null;
        }

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string result = string.Empty;

                // Every registered validator is called in turn, each with this entity and the
                // current session. A validator returns null or an empty string to accept.
                foreach (Func<ExtensionParameter, NHibernate.ISession, string> item in ValidationMethod.GetInvocationList().Cast<Func<ExtensionParameter, NHibernate.ISession, string>>())
                {
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + item(this, this._session);
                }

                // One ValidationFailure carries all the messages together. If every validator
                // returned empty, nothing is thrown.
                if (!string.IsNullOrEmpty(result))
                {
                    throw new ValidationFailure(result);
                }
            }
        }

        public virtual void Remove()
        {
            // Only persisted entities are deleted. On a transient or already deleted instance,
            // Remove does nothing.
            if (this.IsEntityPersistent)
            {
                if (_session == null)
                    throw new Exception("_session is null.");

                // The delete goes through the recorded session. NHibernate's OnDelete callback
                // then runs, which sets Version to -1, validates and unlinks the Extension.
                this._session.Delete(this);
            }
        }
        #endregion

        public virtual string SemanticName
        {
            get { return _semanticName; }
            set
            {
                _semanticName = value;
                InvokeUpdatedMethods("SemanticName");
            }
        }

        public virtual bool IsDynamic
        {
            get { return _isDynamic; }
            set
            {
                _isDynamic = value;
                InvokeUpdatedMethods("IsDynamic");
            }
        }

        public virtual bool IsRequired
        {
            get { return _isRequired; }
            set
            {
                _isRequired = value;
                InvokeUpdatedMethods("IsRequired");
            }
        }

        /// <summary>
        /// Notifies the registered update methods that a property has been changed.
        /// </summary>
        /// <param name="propertyName">name of the property being updated</param>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // A plain null check before the call. If a handler throws, the remaining handlers in
            // the chain are skipped and the exception reaches the property setter.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this._session, this, propertyName);
            }
        }
    }
}
