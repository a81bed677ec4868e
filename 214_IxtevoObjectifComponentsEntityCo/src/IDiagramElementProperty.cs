/*
 * Models a persisted name/value property attached to a diagram element, with typed value slots for
 * string, bool, long and double plus three Guid identifiers. It takes part in NHibernate's classic
 * ILifecycle callbacks. Each callback stores the session it receives in _session, then calls a
 * virtual hook that runs the static handler chains registered through the Add and Remove methods.
 * Setting the name, the Uuid or any value slot to a different value touches the owning diagram
 * element, and every such set raises the updated handlers. Assigning DiagramElement moves this
 * property between the owners' property collections. The version field encodes transient,
 * persistent or deleted state, which drives Equals and Remove.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
#pragma warning disable CS0162
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("DiagramElementProperty")]
    public class IDiagramElementProperty : ILifecycle, IValidatable
    {
        private long _id;
        private long _version;
        /// <summary>
        /// Incremented only by Touch and exposed read-only through SemanticVersion.
        /// </summary>
        private int _semanticVersion;
        private bool _stub;
        private Guid _uuid;
        /// <summary>
        /// May hold an NHibernate proxy, so it is read through the DiagramElement getter, which
        /// unwraps it.
        /// </summary>
        private IDiagramElement _diagramElement;
        private Guid _cuid;
        private string _propertyName;
        private Guid _ouid;
        private string _valueAsString;
        private bool? _valueAsBool;
        private long? _valueAsLong;
        private double? _valueAsDouble;
        /// <summary>
        /// Set by each ILifecycle callback. It stays null until one runs, and Remove throws on a
        /// persistent entity while it is null.
        /// </summary>
        protected ISession _session;
        private static Func<IDiagramElementProperty, ISession, string> _validationMethod;
        private static Action<ISession, IDiagramElementProperty> _deletedMethod;
        private static Action<ISession, IDiagramElementProperty, string> _updatedMethod;
        private static Action<ISession, IDiagramElementProperty> _savedMethod;

        public IDiagramElementProperty()
        {
        }

        public virtual long Id => _id;

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version => _version;

        /// <summary>
        /// Raises this property's own semantic version, then passes the touch on to the owning
        /// element if there is one.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;

            if (DiagramElement is not null)
                DiagramElement.Touch();
        }

        public virtual IDiagramElement DiagramElement
        {
            get
            {
                // A lazily loaded owner is initialized on first access, and the real
                // implementation is returned instead of the proxy, so callers always get the
                // concrete entity.
                if (_diagramElement is NHibernate.Proxy.INHibernateProxy proxy)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();

                    return (IDiagramElement) initializer.GetImplementation();
                }
                else
                {
                    return _diagramElement;
                }
            }

            set
            {
                // Reassigning the current owner does nothing, so the property is not removed from
                // and re-added to the same collection.
                if (_diagramElement != value)
                {
                    // The old owner drops this property first. The field is then set before the
                    // add call, so DiagramElement already returns the new owner while the add
                    // runs.
                    if (_diagramElement is not null)
                        _diagramElement.InternalRemoveItemFromDiagramElementProperties(this);

                    _diagramElement = value;

                    if (_diagramElement is not null)
                        _diagramElement.InternalAddItemToDiagramElementProperties(this);

                }
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion => _semanticVersion;

        public virtual Guid Uuid
        {
            get
            {
                return _uuid;
            }

            set
            {

                // -- Touch if Semantic Property.
                if (_uuid != value)
                {
                    bool propertyAllowToTouch = true;
                    if (DiagramElement is not null && propertyAllowToTouch)
                        DiagramElement.Touch();
                }
                _uuid = value;
                // The touch happens only when the value actually changes, but the updated handlers
                // run on every set, even when the same value is assigned again.
                InvokeUpdatedMethods(nameof(Uuid));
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
        public virtual Guid Cuid
        {
            get
            {
                return _cuid;
            }

            set
            {
                // Unlike the semantic properties, Cuid neither touches the owner nor raises
                // updated handlers.
                if (_cuid == value)
                    return;
                _cuid = value;               // -- not semantic
            }
        }

        public virtual string PropertyName
        {
            get
            {
                return _propertyName;
            }

            set
            {

                // -- Touch if Semantic Property.
                if (_propertyName != value)
                {
                    bool propertyAllowToTouch = true;
                    if (DiagramElement is not null && propertyAllowToTouch)
                        DiagramElement.Touch();
                }
                _propertyName = value;
                InvokeUpdatedMethods(nameof(PropertyName));
            }
        }

        public virtual Guid Ouid
        {
            get
            {
                return _ouid;
            }

            set
            {
                // Ouid is also not semantic: no comparison, no touch and no updated handlers.
                _ouid = value;               // -- not semantic
            }
        }

        public virtual string ValueAsString
        {
            get
            {
                return _valueAsString;
            }

            set
            {

                // -- Touch if Semantic Property.
                if (_valueAsString != value)
                {
                    bool propertyAllowToTouch = true;
                    if (DiagramElement is not null && propertyAllowToTouch)
                        DiagramElement.Touch();
                }
                _valueAsString = value;
                InvokeUpdatedMethods(nameof(ValueAsString));
            }
        }

        public virtual bool? ValueAsBool
        {
            get
            {
                return _valueAsBool;
            }

            set
            {

                // -- Touch if Semantic Property.
                if (_valueAsBool != value)
                {
                    bool propertyAllowToTouch = true;
                    if (DiagramElement is not null && propertyAllowToTouch)
                        DiagramElement.Touch();
                }
                _valueAsBool = value;
                InvokeUpdatedMethods(nameof(ValueAsBool));
            }
        }

        public virtual long? ValueAsLong
        {
            get
            {
                return _valueAsLong;
            }

            set
            {

                // -- Touch if Semantic Property.
                if (_valueAsLong != value)
                {
                    bool propertyAllowToTouch = true;
                    if (DiagramElement is not null && propertyAllowToTouch)
                        DiagramElement.Touch();
                }
                _valueAsLong = value;
                InvokeUpdatedMethods(nameof(ValueAsLong));
            }
        }

        public virtual double? ValueAsDouble
        {
            get
            {
                return _valueAsDouble;
            }

            set
            {

                // -- Touch if Semantic Property.
                if (_valueAsDouble != value)
                {
                    bool propertyAllowToTouch = true;
                    if (DiagramElement is not null && propertyAllowToTouch)
                        DiagramElement.Touch();
                }
                _valueAsDouble = value;
                InvokeUpdatedMethods(nameof(ValueAsDouble));
            }
        }

        /// <summary>
        /// Version encodes state: 0 while transient, positive once persisted, and set to -1 by the
        /// delete callback.
        /// </summary>
        public virtual bool IsEntityTransient => Version == 0L;
        public virtual bool IsEntityPersistent => Version > 0L;
        public virtual bool IsEntityDeleted => Version < 0L;

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // The latest session is adopted on every callback, so the handlers and Remove use the
            // session that is currently handling the entity.
            if (s != _session)
                _session = s;
            OnLoad();
        }
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (s != _session)
                _session = s;
            OnSave();
            return LifecycleVeto.NoVeto;
        }
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (s != _session)
                _session = s;
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (s != _session)
                _session = s;
            // Marking the entity as deleted before OnDelete lets the hooks see IsEntityDeleted as
            // true. If a hook throws, the old value is restored; for example, version 3 becomes -1
            // and then 3 again, and the exception is rethrown.
            long previousVersion = _version;
            _version = -1L; // -- Ensure entity is marked as deleted.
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

        public static Func<IDiagramElementProperty, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }

            private set
            {
                _ = Interlocked.Exchange(ref _validationMethod, value);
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
            // Identifiers are filled in directly on the fields, bypassing the setters, so saving
            // neither touches the owner nor raises updated handlers. A new entity with both
            // identifiers empty ends up with Cuid equal to its generated Uuid. A Cuid that is
            // already set is kept.
            if (_uuid == Guid.Empty)
                _uuid = Guid.NewGuid();

            // -- Then set Cuid to be the same as Uuid.
            if (_cuid == Guid.Empty)
                _cuid = _uuid;

            if (SavedMethod is not null)
                SavedMethod(_session, this);
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDelete()
        {
            // Validation runs first, so a failure stops the delete handlers and the detach from
            // the owner, and the lifecycle callback then restores the version.
            Validate();
            if (DeletedMethod is not null)
                DeletedMethod(_session, this);

            // Clearing the owner through the property removes this entry from the element's
            // property collection.
            DiagramElement = null;
        }

        public virtual void Validate()
        {
            if (IDiagramElementProperty.ValidationMethod is not null)
            {
                string validationMessage = string.Empty;
                // Each handler is called separately, so every handler's message is collected
                // rather than only the last one's.
                foreach (Func<IDiagramElementProperty, ISession, string> invocationMethod in IDiagramElementProperty.ValidationMethod.GetInvocationList().Cast<Func<IDiagramElementProperty, ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    validationMessage += (string.IsNullOrEmpty(validationMessage) ? "" : Environment.NewLine) + invocationMethod(this, _session);
                }
                if (!string.IsNullOrEmpty(validationMessage))
                    throw new ValidationFailure(validationMessage);
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is not IDiagramElementProperty item)
                return false;

            // When both entities are transient, the cast to object makes this a reference
            // comparison instead of a call back into the overloaded operator. In every other case,
            // including when only one side is transient, the Ids are compared.
            if (IsEntityTransient && item.IsEntityTransient)
                return this == (object) item;
            else
                return Id == item.Id;
        }
        public static bool operator ==(IDiagramElementProperty item1, IDiagramElementProperty item2)
        {
            // A null left operand equals only a null right operand; otherwise the comparison
            // defers to Equals.
            if (item1 is not null)
                return item1.Equals(item2);
            else
                return item2 is null;
        }
        public static bool operator !=(IDiagramElementProperty item1, IDiagramElementProperty item2)
        {
            return !(item1 == item2);
        }
        public override int GetHashCode()
        {
            // The hash comes from the type name and Id, so entities with equal Ids, which Equals
            // treats as equal once persisted, hash the same.
            return (string.Format("{0}|{1}", "Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElementProperty", Id)).GetHashCode();
        }

        public virtual void Remove()
        {
            // Only persistent entities are handed to the session for deletion. Transient or
            // already deleted ones are left untouched without an error.
            if (IsEntityPersistent)
            {
                if (_session is null)
                    throw new Exception("_session is null.");
                _session.Delete(this);
            }
        }
        public static void AddValidationMethod(Func<IDiagramElementProperty, ISession, string> validationMethod)
        {
            // Combine appends the handler; a null chain yields the handler alone, and adding it
            // twice makes it run twice.
            ValidationMethod = (Func<IDiagramElementProperty, ISession, string>) Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<IDiagramElementProperty, ISession, string> validationMethod)
        {
            // Removing the only registered handler leaves the chain null, which the callers check
            // for before invoking.
            ValidationMethod = (Func<IDiagramElementProperty, ISession, string>) Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static Action<ISession, IDiagramElementProperty> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }

            private set
            {
                _ = Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(Action<ISession, IDiagramElementProperty> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IDiagramElementProperty>) Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, IDiagramElementProperty> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IDiagramElementProperty>) Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public static Action<ISession, IDiagramElementProperty, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }

            private set
            {
                _ = Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        public static void AddUpdatedMethod(Action<ISession, IDiagramElementProperty, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IDiagramElementProperty, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, IDiagramElementProperty, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IDiagramElementProperty, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public static Action<ISession, IDiagramElementProperty> SavedMethod
        {
            get
            {
                return _savedMethod;
            }

            private set
            {
                _ = Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<ISession, IDiagramElementProperty> savedMethod)
        {
            SavedMethod = (Action<ISession, IDiagramElementProperty>) Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, IDiagramElementProperty> savedMethod)
        {
            SavedMethod = (Action<ISession, IDiagramElementProperty>) Delegate.Remove(SavedMethod, savedMethod);
        }

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Called by every semantic setter, with the property name taken from nameof, and also
            // when the value did not change.
            if (UpdatedMethod is not null)
                UpdatedMethod(_session, this, propertyName);
        }
    }
}
