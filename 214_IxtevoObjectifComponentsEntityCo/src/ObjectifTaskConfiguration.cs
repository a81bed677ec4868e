/*
 * Defines a persistent NHibernate entity that holds one task configuration: a name, a start and
 * optional end time, an interval, the type name and XML settings of the task, an error log, a
 * disabled flag and the last execution time. It also links to a context element, an organization,
 * a project, an extension and a document template. Scalar setters report each change by property
 * name to a static updated-handler list. NHibernate's classic ILifecycle and IValidatable
 * callbacks record the session, fill in identifiers and run static saved, deleted and validation
 * handlers. The sign of the version field marks the instance as transient, persistent or deleted,
 * and both Equals and Remove depend on that state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;

using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>Base object for logging of Task-executions</summary>
    [SemanticEntityName("ObjectifTaskConfiguration")]
    public class ObjectifTaskConfiguration : NHibernate.Classic.IValidatable, NHibernate.Classic.ILifecycle
    {
        private long _id;
        /// <summary>
        /// The sign of this value carries the lifecycle state that IsEntityTransient,
        /// IsEntityPersistent and IsEntityDeleted read: zero is transient, positive is persistent,
        /// negative is deleted. In this class only the OnDelete callback writes it, setting it to
        /// -1.
        /// </summary>
        private long _version;
        /// <summary>
        /// A separate counter from _version that only Touch raises; nothing in this class reads it
        /// except the SemanticVersion getter.
        /// </summary>
        private int _semanticVersion;
        private bool _stub;
        private System.Guid _cuid;
        private System.Guid _uuid;
        private System.Guid _ouid;
        private string _name;
        private DateTime _start;
        private DateTime? _end;
        private TaskInterval _interval;
        private string _taskTypeFullName;
        private string _extendedTaskConfigurationAsXml;
        private string _errorLog;
        private IElement _contextElement;
        private Organization _organization;
        private Project _project;
        /// <summary>The session this instance belongs to.</summary>
        protected NHibernate.ISession _session;
        /// <summary>
        /// These handler lists are static, so every instance in the process shares them. Each stays
        /// null until a handler is added, which is why every caller checks for null before
        /// invoking.
        /// </summary>
        private static Func<ObjectifTaskConfiguration, NHibernate.ISession, string> _validationMethod;
        private static Action<NHibernate.ISession, ObjectifTaskConfiguration> _deletedMethod;
        private static Action<NHibernate.ISession, ObjectifTaskConfiguration, string> _updatedMethod;
        private static Action<NHibernate.ISession, ObjectifTaskConfiguration> _savedMethod;
        private bool _disabled;
        private DateTime? _lastExecution;
        private Extension _executedExtension;
        private AvailableDocumentTemplateForStereotype _generatedDocumentTemplate;

        /// <summary>Identifier</summary>
        public virtual long Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>Version</summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual long Version
        {
            get
            {
                return _version;
            }
        }

        /// <summary>Increments the semantic version.</summary>
        public virtual void Touch()
        {
            // Unlike the scalar setters, this does not call InvokeUpdatedMethods, so updated
            // handlers are not told about the change.
            _semanticVersion++;
        }

        /// <summary>Semantic version</summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        protected internal virtual int SemanticVersion
        {
            get
            {
                return _semanticVersion;
            }
        }

        /// <summary>Stub</summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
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

        /// <summary>Uuid</summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid Uuid
        {
            get
            {
                return _uuid;
            }
            set
            {
                _uuid = value;
            }
        }

        /// <summary>Cuid</summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid Cuid
        {
            get
            {
                return _cuid;
            }
            set
            {
                // Assigning the value the field already holds returns early. Neither branch raises
                // updated handlers, as with Stub, Uuid and Ouid.
                if (_cuid == value)
                {
                    return;
                }
                _cuid = value;
            }
        }

        /// <summary>Name of a Project Task</summary>
        public virtual string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                // The handlers run after the field is written and also run when the new value
                // equals the old one. They receive _session, which is null until a lifecycle
                // callback has set it.
                InvokeUpdatedMethods("Name");
            }
        }

        /// <summary>Ouid</summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Ouid
        {
            get
            {
                return _ouid;
            }
            set
            {
                _ouid = value;
            }
        }

        /// <summary>Start date of Task-Configuration</summary>
        public virtual DateTime Start
        {
            get
            {
                return _start;
            }
            set
            {
                _start = value;
                InvokeUpdatedMethods("Start");
            }
        }

        /// <summary>End date of Task-Configuration</summary>
        public virtual DateTime? End
        {
            get
            {
                return _end;
            }
            set
            {
                _end = value;
                InvokeUpdatedMethods("End");
            }
        }

        /// <summary>The time interval in which the task should be executed</summary>
        public virtual TaskInterval Interval
        {
            get
            {
                return _interval;
            }
            set
            {
                _interval = value;
                InvokeUpdatedMethods("Interval");
            }
        }

        /// <summary>Fullname of the TaskType that is to be executed</summary>
        public virtual string TaskTypeFullName
        {
            get
            {
                return _taskTypeFullName;
            }
            set
            {
                _taskTypeFullName = value;
                InvokeUpdatedMethods("TaskTypeFullName");
            }
        }

        /// <summary>XML configuration for the TaskType, for serialisation purposes</summary>
        [LargeTextFormat("XML")]
        public virtual string ExtendedTaskConfigurationAsXml
        {
            get
            {
                return _extendedTaskConfigurationAsXml;
            }
            set
            {
                _extendedTaskConfigurationAsXml = value;
                InvokeUpdatedMethods("ExtendedTaskConfigurationAsXml");
            }
        }

        /// <summary>Error log from Task Execution, to record when a Task Execution fails</summary>
        [LargeTextFormat("Undefined")]
        public virtual string ErrorLog
        {
            get
            {
                return _errorLog;
            }
            set
            {
                _errorLog = value;
                InvokeUpdatedMethods("ErrorLog");
            }
        }
        #region Association Attributes

        /// <summary>
        /// Association End, nullable, Exclusive</summary>
        public virtual IElement ContextElement
        {
            get
            {
                // A lazily loaded association can hold an NHibernate proxy. The getter forces it
                // to load and returns the real object, so callers can cast or type-test against
                // the concrete class and not the proxy subclass.
                NHibernate.Proxy.INHibernateProxy proxy = _contextElement as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                	NHibernate.Proxy.ILazyInitializer _nhInitializer = proxy.HibernateLazyInitializer;
                	if (_nhInitializer.IsUninitialized)
                    {
                    	_nhInitializer.Initialize();
                    }
                	return (IElement)_nhInitializer.GetImplementation();
                }				
                return _contextElement;
            }
            set
            {
                // Only the field changes here: no inverse collection on the element is updated and
                // no updated handler runs, unlike the Organization and Project setters.
                if (_contextElement != value)
                {
                    _contextElement = value;
                }
            }
        }

        /// <summary>
        /// Association End, nullable, Exclusive</summary>
        public virtual Organization Organization
        {
            get
            {
                NHibernate.Proxy.INHibernateProxy proxy = _organization as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                	NHibernate.Proxy.ILazyInitializer _nhInitializer = proxy.HibernateLazyInitializer;
                	if (_nhInitializer.IsUninitialized)
                    {
                    	_nhInitializer.Initialize();
                    }
                	return (Organization)_nhInitializer.GetImplementation();
                }				
                return _organization;
            }
            set
            {
                if (_organization != value)
                {
                    // Moving the configuration detaches it from the old organization's collection
                    // before it joins the new one, which keeps both sides of the association
                    // consistent. Setting null only detaches.
                    if (_organization is not null)
                    {
                        _organization.InternalRemoveItemFromObjectifTaskConfigurations(this);
                    }
                    _organization = value;
                    if (_organization is not null)
                    {
                        _organization.InternalAddItemToObjectifTaskConfigurations(this);
                    }
                }
            }
        }

        /// <summary>
        /// Association End, nullable, Exclusive</summary>
        public virtual Project Project
        {
            get
            {
                NHibernate.Proxy.INHibernateProxy proxy = _project as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                	NHibernate.Proxy.ILazyInitializer _nhInitializer = proxy.HibernateLazyInitializer;
                	if (_nhInitializer.IsUninitialized)
                    {
                    	_nhInitializer.Initialize();
                    }
                	return (Project)_nhInitializer.GetImplementation();
                }				
                return _project;
            }
            set
            {
                // This follows the same two-sided update as Organization, applied to the project's
                // collection of task configurations.
                if (_project != value)
                {
                    if (_project is not null)
                    {
                        _project.InternalRemoveItemFromObjectifTaskConfigurations(this);
                    }
                    _project = value;
                    if (_project is not null)
                    {
                        _project.InternalAddItemToObjectifTaskConfigurations(this);
                    }
                }
            }
        }
        #endregion
        #region Equals and Hash
        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        public override bool Equals(object obj)
        {
            // Returns false for null and for objects of any other type.
            ObjectifTaskConfiguration item = obj as ObjectifTaskConfiguration;
            if (item == null)
            {
                return false;
            }
			
            // Two unsaved instances have no meaningful Id yet, so they are equal only when they
            // are the same object.
            if (this.IsEntityTransient && item.IsEntityTransient)
            {
                return ReferenceEquals(this, item);
            }
            // Whenever at least one instance is not transient, the comparison is by Id alone. The
            // static object.Equals compares the two boxed long values.
            return Equals(this.Id, item.Id);
        }

        /// <summary>Operator ==</summary>
        public static bool operator == (ObjectifTaskConfiguration item1, ObjectifTaskConfiguration item2)
        {
            // The casts to object make these null checks avoid this overloaded operator, which
            // would otherwise call itself. Two nulls are equal, and null never equals a non-null
            // instance.
            if ((object)item1 is null)
            {
                return (object)item2 is null;
            }
            return item1.Equals(item2);
        }

        /// <summary>Operator !=</summary>
        public static bool operator != (ObjectifTaskConfiguration item1, ObjectifTaskConfiguration item2)
        {
            return !(item1 == item2);
        }

        /// <summary>Serves as a hash function for a particular type. </summary>
        public override int GetHashCode()
        {
            // The hash comes from the full type name joined to the Id. For example, Id 42 hashes
            // the string
            // "Ixtevo.Objectif.Components.EntityComponent.Entities.ObjectifTaskConfiguration|42",
            // which gives every transient instance with the same Id the same hash.
            return string.Format("{0}|{1}", "Ixtevo.Objectif.Components.EntityComponent.Entities.ObjectifTaskConfiguration", Id).GetHashCode();
        }
        #endregion
        #region Instance life-cycle
        /// <summary>Returns whether this instance is transient.</summary>
        public virtual bool IsEntityTransient
        {
            get
            {
                // This is true only while Version is exactly 0. After OnDelete sets -1, the
                // instance counts as deleted and no longer as transient.
                return this.Version == 0;
            }
        }

        /// <summary>Returns whether this instance is persistent.</summary>
        public virtual bool IsEntityPersistent
        {
            get
            {
                return this.Version > 0;
            }
        }

        /// <summary>Returns whether this instance is deleted.</summary>
        public virtual bool IsEntityDeleted
        {
            get
            {
                return this.Version < 0;
            }
        }

        /// <summary>
        /// Each lifecycle callback records the calling session, because _session is the only way
        /// Remove, the GetContextElementAs method and the handler lists reach NHibernate.
        /// </summary>
        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnLoad();
        }

        /// <summary>Lifecycle method</summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            // The session is recorded before OnSave runs, so the saved handlers receive it. The
            // callback never vetoes the save.
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnSave();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        /// <summary>Lifecycle method</summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnUpdate();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        /// <summary>Lifecycle method</summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            // The version is set to -1 before OnDelete runs, so validation and deleted handlers
            // already see IsEntityDeleted as true.
            long previousVersion = _version;
            _version = -1;
            try
            {
                OnDelete();
            }
            catch
            {
                // If validation or a handler throws, the previous version is restored and the
                // exception is rethrown. The instance then keeps its earlier persistent or
                // transient state and NHibernate sees the failure.
                _version = previousVersion;
                throw;
            }
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
        #endregion
        #region Validation
        /// <summary>Validation method invoctation list.</summary>
        public static Func<ObjectifTaskConfiguration, NHibernate.ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The new delegate list is swapped in atomically. The Add and Remove methods build
                // that list from the value they read just before the swap.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>Add a validation method.</summary>
        public static void AddValidationMethod (Func<ObjectifTaskConfiguration, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Combine returns the other operand when one side is null, so the first
            // handler added becomes the whole list.
            ValidationMethod = (Func<ObjectifTaskConfiguration, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>Remove a validation method.</summary>
        public static void RemoveValidationMethod (Func<ObjectifTaskConfiguration, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Remove removes the last matching occurrence and returns null when the list
            // becomes empty. Removing a handler that was never added leaves the list unchanged.
            ValidationMethod = (Func<ObjectifTaskConfiguration, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        #endregion
        #region Deleted methods
        /// <summary>Deleted method invoctation list.</summary>
        public static Action<NHibernate.ISession, ObjectifTaskConfiguration> DeletedMethod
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

        /// <summary>Add a deleted method.</summary>
        public static void AddDeletedMethod (Action<NHibernate.ISession, ObjectifTaskConfiguration> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, ObjectifTaskConfiguration>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>Remove a deleted method.</summary>
        public static void RemoveDeletedMethod (Action<NHibernate.ISession, ObjectifTaskConfiguration> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, ObjectifTaskConfiguration>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion
        #region Updated methods
        /// <summary>Updated method invoctation list.</summary>
        public static Action<NHibernate.ISession, ObjectifTaskConfiguration, string> UpdatedMethod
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

        /// <summary>Add a updated method.</summary>
        public static void AddUpdatedMethod (Action<NHibernate.ISession, ObjectifTaskConfiguration, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, ObjectifTaskConfiguration, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>Remove a updated method.</summary>
        public static void RemoveUpdatedMethod (Action<NHibernate.ISession, ObjectifTaskConfiguration, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, ObjectifTaskConfiguration, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #endregion
        #region Saved methods
        /// <summary>Saved method invoctation list.</summary>
        public static Action<NHibernate.ISession, ObjectifTaskConfiguration> SavedMethod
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

        /// <summary>Add a saved method.</summary>
        public static void AddSavedMethod (Action<NHibernate.ISession, ObjectifTaskConfiguration> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, ObjectifTaskConfiguration>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>Remove a saved method.</summary>
        public static void RemoveSavedMethod (Action<NHibernate.ISession, ObjectifTaskConfiguration> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, ObjectifTaskConfiguration>)Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion
        #region NHibernate
        /// <summary>
        /// NHibernate calls this explicit interface member. It forwards to the public virtual
        /// Validate, so overrides in subclasses take part.
        /// </summary>
        void NHibernate.Classic.IValidatable.Validate()
        {
            Validate();
        }

        /// <summary>Called when this instance is loaded.</summary>
        protected virtual void OnLoad()
        {
        }

        /// <summary>Called when this instance is saved.</summary>
        protected virtual void OnSave()
        {
            // Identifiers are generated on first save only. An empty Uuid gets a new random Guid.
            if (_uuid == default(System.Guid))
            {
                _uuid = System.Guid.NewGuid();
            }
            if (_cuid == default(System.Guid))
            {
                // An empty Cuid is given the same value as Uuid. This runs after the Uuid step, so
                // Cuid is never left empty on save.
                _cuid = _uuid;
            }

            // The saved handlers run after the identifiers are filled in, so they see the final
            // Uuid and Cuid.
            if (SavedMethod is not null)
            {
                SavedMethod(_session, this);
            }
        }

        /// <summary>Called when this instance is updated.</summary>
        protected virtual void OnUpdate()
        {
        }

        /// <summary>Called when this instance is deleted.</summary>
        protected virtual void OnDelete()
        {
            // Validation runs first, so a failing validator throws before any deleted handler runs
            // or any association is cleared. The interface wrapper then restores the version.
            Validate();
            if (DeletedMethod is not null)
            {
                DeletedMethod(_session, this);
            }
            // The associations are cleared after the deleted handlers, so those handlers can still
            // read them. Setting Project and Organization to null also removes this instance from
            // their collections.
            this.Project = null;
            this.Organization = null;
            ContextElement = null;
            ExecutedExtension = null;
            GeneratedDocumentTemplate = null;
        }

        /// <summary>Triggers the assigned validation methods.</summary>
        public virtual void Validate()
        {
            // With no validators registered, validation always succeeds.
            if (ValidationMethod is not null)
            {
                string message = string.Empty;
                // Invoking a multicast Func directly returns only the last result, so each
                // validator is called on its own. For results "", "X", "Y" the message goes "" →
                // "X" → "X" + NewLine + "Y".
                foreach (Func<ObjectifTaskConfiguration, NHibernate.ISession, string> method in ValidationMethod.GetInvocationList().Cast<Func<ObjectifTaskConfiguration, NHibernate.ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    message = message + (string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + method(this, _session);
                }
                // Any non-empty combined message fails validation with NHibernate's
                // ValidationFailure, which carries all the collected messages.
                if (!string.IsNullOrEmpty(message))
                {
                    throw new NHibernate.Classic.ValidationFailure(message);
                }
            }
        }

        /// <summary>Removes this instance from the data-store.</summary>
        public virtual void Remove()
        {
            // Transient and already deleted instances are skipped without error. Only a persistent
            // instance is handed to the session for deletion.
            if (this.IsEntityPersistent)
            {
                if (_session is null)
                {
                    // A persistent instance whose session was never recorded by a lifecycle
                    // callback cannot be deleted from here.
                    throw new System.Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }
        #endregion

        /// <summary>GetContextElement method</summary>
        public virtual T GetContextElementAs<T>()
        {
            // Reads the field and not the property, so an uninitialized proxy is not forced to
            // load through its initializer.
            IElement item = _contextElement;
            object result = item;

            if (item is NHibernate.Proxy.INHibernateProxy && _session is not null)
            {
                // With a proxy and a session, the element is fetched by Id as type T and
                // unwrapped. If the row is not of type T, Get can return null, and the method then
                // returns default(T).
                result = _session.Get<T>(item.Id);

                if (result is not null)
                {
                    result = _session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                }
            }

            // Without a session, a proxy is returned as is if it happens to be a T. Any value that
            // is not a T, including null, yields default(T).
            if (result is T)
            {
                return ((T)result);
            }
            return default(T);
        }

        /// <summary>Disabled</summary>
        public virtual Boolean Disabled
        {
            get
            {
                return _disabled;
            }
            set
            {
                _disabled = value;
                // As with the other scalar setters, handlers fire on every assignment, even when
                // the value is unchanged.
                InvokeUpdatedMethods("Disabled");
            }
        }

        /// <summary>LastExecution</summary>
        public virtual DateTime? LastExecution
        {
            get
            {
                return _lastExecution;
            }
            set
            {
                _lastExecution = value;
                InvokeUpdatedMethods("LastExecution");
            }
        }

        /// <summary>
        /// Association End, nullable, Exclusive</summary>
        public virtual Extension ExecutedExtension
        {
            get
            {
                NHibernate.Proxy.INHibernateProxy proxy = _executedExtension as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                	NHibernate.Proxy.ILazyInitializer _nhInitializer = proxy.HibernateLazyInitializer;
                	if (_nhInitializer.IsUninitialized)
                    {
                    	_nhInitializer.Initialize();
                    }
                	return (Extension)_nhInitializer.GetImplementation();
                }				
                return _executedExtension;
            }
            set
            {
                if (_executedExtension != value)
                {
                    _executedExtension = value;
                }
            }
        }

        /// <summary>Invokes ApplicationComponent related updated methods.</summary>
        public virtual void InvokeUpdatedMethods(System.String propertyName)
        {
            // The updated handlers are called once for each property change, with the property
            // name. Stub, Uuid, Cuid, Ouid and the association setters do not call this method.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }

        /// <summary>
        /// Association End, nullable, Exclusive</summary>
        public virtual AvailableDocumentTemplateForStereotype GeneratedDocumentTemplate
        {
            get
            {
                NHibernate.Proxy.INHibernateProxy proxy = _generatedDocumentTemplate as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                	NHibernate.Proxy.ILazyInitializer _nhInitializer = proxy.HibernateLazyInitializer;
                	if (_nhInitializer.IsUninitialized)
                    {
                    	_nhInitializer.Initialize();
                    }
                	return (AvailableDocumentTemplateForStereotype)_nhInitializer.GetImplementation();
                }				
                return _generatedDocumentTemplate;
            }
            set
            {
                // Like ContextElement and ExecutedExtension, this setter changes only the field
                // and informs neither an inverse collection nor the updated handlers.
                if (_generatedDocumentTemplate != value)
                {
                    _generatedDocumentTemplate = value;
                }
            }
        }
    }
}
