/*
 * A persisted entity whose lifecycle NHibernate drives through the classic ILifecycle callbacks.
 * Static delegate hooks are shared by every instance: validation, deleted, saved and updated. Each
 * lifecycle callback first records the calling session, and that session is later passed to the
 * hooks and used by Remove. Most scalar setters report the changed property name to the updated
 * hooks. The three association setters keep the other side's collection in step. Deleting sets the
 * version to -1, validates, notifies the deleted hooks and then detaches all three associations.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
    [SemanticEntityName("ConfigurableAiAssistantCommand")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)] public class ConfigurableAiAssistantCommand : ILifecycle,
        IValidatable {
        private long _id;
        /// <summary>
        /// Its sign encodes the entity state: 0 is transient, greater than 0 is persistent, and
        /// less than 0 is deleted. Within this class only the delete callback writes it, setting -1
        /// and restoring the old value if deletion fails.
        /// </summary>
        private long _version;
        /// <summary>
        /// Incremented only by Touch, independently of the NHibernate version.
        /// </summary>
        private int _semanticVersion;
        private Guid _uuid;
        private bool _stub;
        private Guid _ouid;
        private string _name;
        private bool _isTopLevelCommandInContextMenu;
        private Guid _cuid;
        private string _contextMenuGroupName;
        private byte[] _icon;
        private string _localizations;
        private long _weight;
        private ConfigurableAiAssistant _configurableAiAssistant;
        private IStereoType _stereoType;
        private Project _project;
        /// <summary>
        /// Null until one of the ILifecycle callbacks runs. Hooks fired earlier, for example by
        /// setters on a new object, receive null, and Remove throws while it is null.
        /// </summary>
        protected ISession _session;
        /// <summary>
        /// Static, so one multicast delegate serves all instances. Registering here affects
        /// validation of every entity of this type.
        /// </summary>
        private static Func<ConfigurableAiAssistantCommand, ISession, string> _validationMethod;

        public static Func<ConfigurableAiAssistantCommand, ISession, string> ValidationMethod {
            get => _validationMethod;
            // The private setter swaps the stored delegate atomically with Interlocked.Exchange.
            private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }

        /// <summary>
        /// Delegate combination: adding to null yields just the new function. Adding the same
        /// function twice registers it twice, and Validate will then call it twice.
        /// </summary>
        public static void AddValidationMethod(Func<ConfigurableAiAssistantCommand, ISession, string> validationMethod)
            => ValidationMethod = ValidationMethod + validationMethod;

        /// <summary>
        /// Delegate removal takes off the last matching registration. Removing the only one leaves
        /// null, which Validate treats as no validation at all.
        /// </summary>
        public static void RemoveValidationMethod(
            Func<ConfigurableAiAssistantCommand, ISession, string> validationMethod)
            => ValidationMethod = ValidationMethod - validationMethod;

        /// <summary>
        /// Called from OnDelete before the associations are cleared, so handlers still see Project,
        /// StereoType and ConfigurableAiAssistant.
        /// </summary>
        private static Action<ISession, ConfigurableAiAssistantCommand> _deletedMethod;

        public static Action<ISession, ConfigurableAiAssistantCommand> DeletedMethod {
            get => _deletedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
        }

        public static void AddDeletedMethod(Action<ISession, ConfigurableAiAssistantCommand> deletedMethod)
            => DeletedMethod = DeletedMethod + deletedMethod;

        public static void RemoveDeletedMethod(Action<ISession, ConfigurableAiAssistantCommand> deletedMethod)
            => DeletedMethod = DeletedMethod - deletedMethod;

        /// <summary>
        /// Called from OnSave after Uuid and Cuid have been filled in.
        /// </summary>
        private static Action<ISession, ConfigurableAiAssistantCommand> _savedMethod;

        public static Action<ISession, ConfigurableAiAssistantCommand> SavedMethod {
            get => _savedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value);
        }

        public static void AddSavedMethod(Action<ISession, ConfigurableAiAssistantCommand> savedMethod)
            => SavedMethod = SavedMethod + savedMethod;

        public static void RemoveSavedMethod(Action<ISession, ConfigurableAiAssistantCommand> savedMethod)
            => SavedMethod = SavedMethod - savedMethod;

        /// <summary>
        /// The string argument is the name of the property whose setter ran, such as "Weight".
        /// </summary>
        private static Action<ISession, ConfigurableAiAssistantCommand, string> _updatedMethod;

        public static Action<ISession, ConfigurableAiAssistantCommand, string> UpdatedMethod {
            get => _updatedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
        }

        public static void AddUpdatedMethod(Action<ISession, ConfigurableAiAssistantCommand, string> updatedMethod)
            => UpdatedMethod = UpdatedMethod + updatedMethod;

        public static void RemoveUpdatedMethod(Action<ISession, ConfigurableAiAssistantCommand, string> updatedMethod)
            => UpdatedMethod = UpdatedMethod - updatedMethod;

        public ConfigurableAiAssistantCommand() { }

        public virtual long Id => _id;

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual long Version => _version;

        /// <summary>
        /// Updates the SemanticVersion property.
        /// </summary>
        public virtual void Touch() { _semanticVersion++; }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        protected internal virtual int SemanticVersion => _semanticVersion;

        /// <summary>
        /// Uuid, Ouid and Cuid skip the write when the value is unchanged and, unlike the
        /// descriptive properties, never raise the updated hooks.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Guid Uuid {
            get => _uuid;
            set {
                if (_uuid == value) {
                    return;
                }
                _uuid = value;
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual bool Stub {
            get => _stub;
            set => _stub = value;
        }

        public virtual string Name {
            get => _name;
            // Raises the updated hooks on every assignment, even when the value is the same.
            set {
                _name = value;
                InvokeUpdatedMethods("Name");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Guid Ouid {
            get => _ouid;
            set {
                if (_ouid == value) {
                    return;
                }
                _ouid = value;
            }
        }

        public virtual bool IsTopLevelCommandInContextMenu {
            get => _isTopLevelCommandInContextMenu;
            set {
                _isTopLevelCommandInContextMenu = value;
                InvokeUpdatedMethods("IsTopLevelCommandInContextMenu");
            }
        }

        public virtual string ContextMenuGroupName {
            get => _contextMenuGroupName;
            set {
                _contextMenuGroupName = value;
                InvokeUpdatedMethods("ContextMenuGroupName");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Guid Cuid {
            get => _cuid;
            set {
                if (_cuid == value) {
                    return;
                }
                _cuid = value;
            }
        }

        [ByteArrayFormat("Icon")]
        public virtual byte[] Icon {
            get => _icon;
            set {
                _icon = value;
                InvokeUpdatedMethods("Icon");
            }
        }

        [LargeTextFormat("XML")]
        public virtual string Localizations {
            get => _localizations;
            set {
                _localizations = value;
                InvokeUpdatedMethods("Localizations");
            }
        }

        public virtual long Weight {
            get => _weight;
            set {
                _weight = value;
                InvokeUpdatedMethods("Weight");
            }
        }

        public virtual ConfigurableAiAssistant ConfigurableAiAssistant {
            // When the field holds an NHibernate proxy, it is initialized on demand and the real
            // implementation is returned, so callers get the concrete object rather than the
            // proxy. Initialization needs the proxy's session to be usable.
            get {
                if (_configurableAiAssistant is NHibernate.Proxy.INHibernateProxy proxy) {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) {
                        initializer.Initialize();
                    }

                    return (ConfigurableAiAssistant) initializer.GetImplementation();
                }

                return _configurableAiAssistant;
            }
            set {
                // Keeps the bidirectional link consistent. This entity is removed from the old
                // assistant's collection, the field is replaced, and then the entity is added to
                // the new one. Assigning null therefore detaches it completely.
                if (_configurableAiAssistant != value) {
                    if (_configurableAiAssistant != null) {
                        _configurableAiAssistant.InternalRemoveItemFromCallingConfigurableAiAssistantCommands(this);
                    }

                    _configurableAiAssistant = value;
                    if (_configurableAiAssistant != null) {
                        _configurableAiAssistant.InternalAddItemToCallingConfigurableAiAssistantCommands(this);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same proxy unwrapping and two-sided link maintenance as
        /// ConfigurableAiAssistant.
        /// </summary>
        public virtual IStereoType StereoType {
            get {
                if (_stereoType is NHibernate.Proxy.INHibernateProxy proxy) {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) {
                        initializer.Initialize();
                    }

                    return (IStereoType) initializer.GetImplementation();
                }

                return _stereoType;
            }
            set {
                if (_stereoType != value) {
                    if (_stereoType != null) {
                        _stereoType.InternalRemoveItemFromConfigurableAiAssistantCommands(this);
                    }

                    _stereoType = value;
                    if (_stereoType != null) {
                        _stereoType.InternalAddItemToConfigurableAiAssistantCommands(this);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same proxy unwrapping and two-sided link maintenance as
        /// ConfigurableAiAssistant.
        /// </summary>
        public virtual Project Project {
            get {
                if (_project is NHibernate.Proxy.INHibernateProxy proxy) {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) {
                        initializer.Initialize();
                    }

                    return (Project) initializer.GetImplementation();
                }

                return _project;
            }
            set {
                if (_project != value) {
                    if (_project != null) {
                        _project.InternalRemoveItemFromConfigurableAiAssistantCommands(this);
                    }

                    _project = value;
                    if (_project != null) {
                        _project.InternalAddItemToConfigurableAiAssistantCommands(this);
                    }
                }
            }
        }

        /// <summary>
        /// Two unsaved instances are equal only when they are the same object. In every other case
        /// equality is by Id, so two separately loaded copies with Id 42 compare equal.
        /// </summary>
        public override bool Equals(object obj) {
            if (!(obj is ConfigurableAiAssistantCommand other)) {
                return false;
            }

            if (IsEntityTransient && other.IsEntityTransient) {
                return ReferenceEquals(this, other);
            }

            return Id == other.Id;
        }

        public static bool operator ==(ConfigurableAiAssistantCommand item1, ConfigurableAiAssistantCommand item2)
            => item1?.Equals(item2) ?? item2 is null;

        public static bool operator !=(ConfigurableAiAssistantCommand item1, ConfigurableAiAssistantCommand item2)
            => !(item1 == item2);

        /// <summary>
        /// Hashes the type-qualified Id, so objects that Equals treats as equal by Id also hash
        /// alike.
        /// </summary>
        public override int GetHashCode() =>
            $"Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistantCommand|{Id}"
                .GetHashCode();

        public virtual bool IsEntityTransient => Version == 0;

        public virtual bool IsEntityPersistent => Version > 0;

        public virtual bool IsEntityDeleted => Version < 0;

        /// <summary>
        /// Each explicit callback adopts the session NHibernate passes in before running the
        /// overridable hook.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id) {
            if (!ReferenceEquals(_session, s)) {
                _session = s;
            }
            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s) {
            if (!ReferenceEquals(_session, s)) {
                _session = s;
            }
            OnSave();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s) {
            if (!ReferenceEquals(_session, s)) {
                _session = s;
            }
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// The version is set to -1 before OnDelete, so IsEntityDeleted is already true while
        /// validation and the deleted hooks run. If anything throws, the old version is restored
        /// and the exception propagates, leaving the entity in its prior state.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s) {
            if (!ReferenceEquals(_session, s)) {
                _session = s;
            }
            var previousVersion = _version;
            _version = -1;
            try {
                OnDelete();
            } catch {
                _version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Passes the captured session, which may be null.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName) {
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }

        void IValidatable.Validate() => Validate();

        protected virtual void OnLoad() { }

        protected virtual void OnSave() {
            // On first save a missing Uuid is generated, and an empty Cuid copies it. With both
            // empty, both end up equal to the same new GUID. A Cuid set earlier is kept.
            if (_uuid == Guid.Empty) {
                _uuid = Guid.NewGuid();
            }

            if (_cuid == Guid.Empty) {
                _cuid = _uuid;
            }

            SavedMethod?.Invoke(_session, this);
        }

        protected virtual void OnUpdate() { }

        /// <summary>
        /// Validation runs first, so a failing validator aborts the delete before any hook or
        /// detachment. Clearing the three associations last removes this entity from the other
        /// sides' collections.
        /// </summary>
        protected virtual void OnDelete() {
            Validate();
            DeletedMethod?.Invoke(_session, this);
            Project = null;
            StereoType = null;
            ConfigurableAiAssistant = null;
        }

        /// <summary>
        /// Each registered function runs in registration order, and its results are joined with
        /// newlines. A null result adds nothing while the message is still empty. For example, null
        /// then "X" gives "X", and "A", "" then "B" gives "A", an empty line, then "B". Any
        /// non-empty total throws ValidationFailure.
        /// </summary>
        public virtual void Validate() {
            if (ValidationMethod != null) {
                string errorMessage = string.Empty;
                foreach (Func<ConfigurableAiAssistantCommand, ISession, string> validationFunction in
                         ValidationMethod.GetInvocationList().Cast<Func<ConfigurableAiAssistantCommand, ISession, string
                         >>()) {
                    errorMessage += (string.IsNullOrEmpty(errorMessage)
                        ? ""
                        : Environment.NewLine) + validationFunction(this, _session);
                }

                if (!string.IsNullOrEmpty(errorMessage)) {
                    throw new ValidationFailure(errorMessage);
                }
            }
        }

        /// <summary>
        /// Only persistent entities are deleted, so transient or already deleted ones are ignored.
        /// The session must already have been captured by a lifecycle callback. Deleting through it
        /// leads NHibernate to call ILifecycle.OnDelete.
        /// </summary>
        public virtual void Remove() {
            if (IsEntityPersistent) {
                if (_session == null) {
                    throw new Exception("_session is null.");
                }

                _session.Delete(this);
            }
        }
    }
}
