/*
 * Defines the HourlyRate entity, which NHibernate persists. It carries an internal and an external
 * rate, an optional validity window, an RTF note with a plain-text copy, and links to a user,
 * resource pool, project user, project group and project. NHibernate drives it through the
 * ILifecycle and IValidatable callbacks, which store the session in _session so that later
 * validation, change notifications and Remove can pass it on. Behaviour is extended through four
 * static delegate chains (validation, saved, deleted, updated) shared by every instance. Most
 * setters fire the updated chain with the property name; saving fills in identifiers and fires the
 * saved chain; deleting marks the version as -1, validates, fires the deleted chain and detaches
 * every link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityNameAttribute("HourlyRate")]
    public class HourlyRate : NHibernate.Classic.IValidatable, NHibernate.Classic.ILifecycle
    {
        /// <summary>
        /// Database identity. Nothing in this class assigns it, yet Equals and GetHashCode depend
        /// on it.
        /// </summary>
        private long _id;
        /// <summary>
        /// The sign of this counter encodes the entity's state: 0 means unsaved, positive means
        /// persisted and negative means deleted. The delete callback writes -1 into it.
        /// </summary>
        private long _version;
        /// <summary>
        /// Changed only by Touch and kept separate from _version, so it has no effect on the
        /// transient, persistent or deleted checks.
        /// </summary>
        private int _semanticVersion;
        private bool _stub;
        private Guid _cuid;
        private Guid _uuid;
        private Guid _ouid;
        private DateTime? _validFrom;
        private DateTime? _validTo;
        private double _internalHourlyRate;
        private double _externalHourlyRate;
        private User _user;
        private ResourcePool _resourcePool;
        private ProjectUser _projectUser;
        private ProjectGroup _projectGroup;
        private Project _project;
        /// <summary>
        /// Set by each lifecycle callback. It stays null until NHibernate calls one of them, so
        /// before that Remove throws and every handler receives a null session.
        /// </summary>
        protected NHibernate.ISession _session;
        /// <summary>
        /// These static delegate chains are shared by all HourlyRate instances and change only
        /// through the Add and Remove methods below.
        /// </summary>
        private static Func<HourlyRate, NHibernate.ISession, string> _validationMethod;
        private static Action<NHibernate.ISession, HourlyRate> _deletedMethod;
        private static Action<NHibernate.ISession, HourlyRate, string> _updatedMethod;
        private static Action<NHibernate.ISession, HourlyRate> _savedMethod;
        private string _note;
        /// <summary>
        /// Derived copy of _note, rewritten every time the Note setter runs.
        /// </summary>
        private string _noteAsPlainText;

        /// <summary>
        /// Leaves every field at its default, so a new instance has Version 0 (transient) and empty
        /// identifiers that OnSave fills in.
        /// </summary>
        public HourlyRate()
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

        /// <summary>
        /// Raises only the semantic counter, so Version and the state checks stay as they were.
        /// </summary>
        public virtual void Touch()
        {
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
                // Cuid raises no change notification, so this check only skips a redundant write.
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

        public virtual DateTime? ValidFrom
        {
            get { return _validFrom; }
            set
            {
                // Equal values, including both null, return early, so update handlers fire only on
                // a real change. ValidTo and both rates follow the same pattern.
                if (_validFrom == value)
                    return;

                _validFrom = value;
                InvokeUpdatedMethods("ValidFrom");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set { _ouid = value; }
        }

        public virtual DateTime? ValidTo
        {
            get { return _validTo; }
            set
            {
                if (_validTo == value)
                    return;

                _validTo = value;
                InvokeUpdatedMethods("ValidTo");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        [NumberFormat("Currency")]
        public virtual double InternalHourlyRate
        {
            get { return _internalHourlyRate; }
            set
            {
                // This is an exact double comparison: setting 10.0 twice notifies once, but 10.0
                // followed by 10.000001 counts as a change.
                if (_internalHourlyRate == value)
                    return;

                _internalHourlyRate = value;
                InvokeUpdatedMethods("InternalHourlyRate");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        [NumberFormat("Currency")]
        public virtual double ExternalHourlyRate
        {
            get { return _externalHourlyRate; }
            set
            {
                if (_externalHourlyRate == value)
                    return;

                _externalHourlyRate = value;
                InvokeUpdatedMethods("ExternalHourlyRate");
            }
        }

        public virtual User User
        {
            get
            {
                // When the field holds an NHibernate proxy, the proxy is initialized if needed and
                // the real object is returned instead of the proxy, so callers get a concrete
                // User. The other four link getters repeat this pattern.
                NHibernate.Proxy.INHibernateProxy proxy = _user as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();

                    return (User)initializer.GetImplementation();
                }

                return _user;
            }
            set
            {
                // Assigning the same reference does nothing, so the owner is not called twice.
                // Otherwise the old owner gets InternalRemoveItemFromHourlyRates before the field
                // changes and the new owner gets InternalAddItemToHourlyRates after it; assigning
                // null only detaches.
                if (!ReferenceEquals(_user, value))
                {
                    if (!ReferenceEquals(_user, null))
                        _user.InternalRemoveItemFromHourlyRates(this);

                    _user = value;

                    if (!ReferenceEquals(_user, null))
                        _user.InternalAddItemToHourlyRates(this);
                }
            }
        }

        public virtual ResourcePool ResourcePool
        {
            get
            {
                NHibernate.Proxy.INHibernateProxy proxy = _resourcePool as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();

                    return (ResourcePool)initializer.GetImplementation();
                }

                return _resourcePool;
            }
            set
            {
                if (!ReferenceEquals(_resourcePool, value))
                {
                    if (!ReferenceEquals(_resourcePool, null))
                        _resourcePool.InternalRemoveItemFromHourlyRates(this);

                    _resourcePool = value;

                    if (!ReferenceEquals(_resourcePool, null))
                        _resourcePool.InternalAddItemToHourlyRates(this);
                }
            }
        }

        public virtual ProjectUser ProjectUser
        {
            get
            {
                NHibernate.Proxy.INHibernateProxy proxy = _projectUser as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();

                    return (ProjectUser)initializer.GetImplementation();
                }

                return _projectUser;
            }
            set
            {
                if (!ReferenceEquals(_projectUser, value))
                {
                    if (!ReferenceEquals(_projectUser, null))
                        _projectUser.InternalRemoveItemFromHourlyRates(this);

                    _projectUser = value;

                    if (!ReferenceEquals(_projectUser, null))
                        _projectUser.InternalAddItemToHourlyRates(this);
                }
            }
        }

        public virtual ProjectGroup ProjectGroup
        {
            get
            {
                NHibernate.Proxy.INHibernateProxy proxy = _projectGroup as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();

                    return (ProjectGroup)initializer.GetImplementation();
                }

                return _projectGroup;
            }
            set
            {
                if (!ReferenceEquals(_projectGroup, value))
                {
                    if (!ReferenceEquals(_projectGroup, null))
                        _projectGroup.InternalRemoveItemFromHourlyRates(this);

                    _projectGroup = value;

                    if (!ReferenceEquals(_projectGroup, null))
                        _projectGroup.InternalAddItemToHourlyRates(this);
                }
            }
        }

        public virtual Project Project
        {
            get
            {
                NHibernate.Proxy.INHibernateProxy proxy = _project as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();

                    return (Project)initializer.GetImplementation();
                }

                return _project;
            }
            set
            {
                if (!ReferenceEquals(_project, value))
                {
                    if (!ReferenceEquals(_project, null))
                        _project.InternalRemoveItemFromHourlyRates(this);

                    _project = value;

                    if (!ReferenceEquals(_project, null))
                        _project.InternalAddItemToHourlyRates(this);
                }
            }
        }

        #region OnLoad/OnSave/OnUpdate/OnDelete

        /// <summary>
        /// Each callback first stores the session NHibernate passes in, so the handlers that run
        /// next receive it.
        /// </summary>
        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            if (_session != s)
                _session = s;

            this.OnLoad();
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            if (_session != s)
                _session = s;

            this.OnSave();

            // Never vetoes, so a save can only be stopped by an exception from OnSave or its
            // handlers.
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

            // Setting the version to -1 before OnDelete means Validate and the deleted handlers
            // already see IsEntityDeleted as true and IsEntityPersistent as false. If any of them
            // throws, the earlier version is restored before rethrowing, so the entity does not
            // stay marked as deleted.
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

        public static Func<HourlyRate, NHibernate.ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange makes the store atomic. The Add and Remove methods build a new
            // chain from the current one and store it through this setter.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Assigns a given validation method that depends on HourlyRate.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its validation method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void AddValidationMethod(Func<HourlyRate, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Combine with a null chain returns the added delegate alone. Adding the same
            // delegate twice makes it run twice.
            ValidationMethod = (Func<HourlyRate, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes the assignment of a given validation method.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its validation method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void RemoveValidationMethod(Func<HourlyRate, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last occurrence of the delegate. Removing the only one
            // leaves null, which is why every caller checks for null before invoking.
            ValidationMethod = (Func<HourlyRate, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        #endregion

        #region DeletedMethod

        public static Action<NHibernate.ISession, HourlyRate> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Assigns a given deletion method that depends on HourlyRate.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its deletion method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void AddDeletedMethod(Action<NHibernate.ISession, HourlyRate> deletedMethod)
        {
            // Each deleted handler runs once per delete, receiving the captured session and the
            // entity whose version is already -1.
            DeletedMethod = (Action<NHibernate.ISession, HourlyRate>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes the assignment of a given deletion method.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its deletion method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void RemoveDeletedMethod(Action<NHibernate.ISession, HourlyRate> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, HourlyRate>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        #endregion

        #region UpdatedMethod

        public static Action<NHibernate.ISession, HourlyRate, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Assigns a given update method that depends on HourlyRate.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its update method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void AddUpdatedMethod(Action<NHibernate.ISession, HourlyRate, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, HourlyRate, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes the assignment of a given update method.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its update method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, HourlyRate, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, HourlyRate, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion

        #region SavedMethod

        public static Action<NHibernate.ISession, HourlyRate> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Assigns a given save method that depends on HourlyRate.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its save method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void AddSavedMethod(Action<NHibernate.ISession, HourlyRate> savedMethod)
        {
            // Saved handlers run at the end of OnSave, after the identifiers have been filled in.
            SavedMethod = (Action<NHibernate.ISession, HourlyRate>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes the assignment of a given save method.
        /// </summary>
        /// <remarks>
        /// Each extension/plugin should register (and potentially unregister) its save method using this method during its own shutdown and star-up.
        /// </remarks>
        public static void RemoveSavedMethod(Action<NHibernate.ISession, HourlyRate> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, HourlyRate>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion

        #region Validations

        /// <summary>
        /// NHibernate calls this explicit IValidatable entry, which forwards to the public Validate
        /// so both paths use one implementation.
        /// </summary>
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
            // An empty Uuid gets a fresh Guid, and an empty Cuid copies Uuid. For example, when
            // both are empty, both end up holding the same new Guid g; a Cuid set beforehand is
            // kept.
            if (_uuid == Guid.Empty)
            {
                _uuid = Guid.NewGuid();
            }

            if (_cuid == Guid.Empty)
            {
                _cuid = _uuid;
            }

            // The handlers receive the session that the OnSave callback stored just before.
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
            // Validation comes first, so a failing validator aborts the delete while the version
            // is already -1; the callback then restores it.
            Validate();

            // The deleted handlers run while all five links are still set, so they can still read
            // them.
            if (DeletedMethod != null)
            {
                DeletedMethod(this._session, this);
            }

            // Each link is cleared through its setter, which calls the owner's
            // InternalRemoveItemFromHourlyRates, so this rate is detached from all five owners.
            Project = null;
            ProjectGroup = null;
            ProjectUser = null;
            ResourcePool = null;
            User = null;
        }

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string result = string.Empty;

                // Each validator is invoked on its own, so every message is collected rather than
                // only the last delegate's return value. A newline is added only once the result
                // is non-empty: returns "", "A", "B" give "A", newline, "B", while returns "A", ""
                // give "A" followed by a newline.
                foreach (Func<HourlyRate, NHibernate.ISession, string> item in ValidationMethod.GetInvocationList().Cast<Func<HourlyRate, NHibernate.ISession, string>>())
                {
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + item(this, this._session);
                }

                // Any non-empty combined text throws ValidationFailure carrying all messages; when
                // every validator returns empty or null, validation passes.
                if (!string.IsNullOrEmpty(result))
                {
                    throw new ValidationFailure(result);
                }
            }
        }

        public virtual void Remove()
        {
            // Unsaved or already deleted entities are ignored without error. Only persisted ones
            // are handed to session.Delete, which leads to the ILifecycle OnDelete callback above.
            if (this.IsEntityPersistent)
            {
                // The session exists only after a lifecycle callback has run, for example after a
                // load or a save.
                if (_session == null)
                    throw new Exception("_session is null.");

                this._session.Delete(this);
            }
        }
        #endregion


        public override bool Equals(object obj)
        {
            HourlyRate that = obj as HourlyRate;

            // This goes through the overloaded == with a null left operand, which reduces to a
            // plain reference null check, so Equals does not recurse.
            if (null == that)
            {
                return false;
            }

            // Two unsaved objects are equal only if they are the same instance. In every other
            // case the Ids decide, including an unsaved object compared with a persisted one.
            if (IsEntityTransient && that.IsEntityTransient)
            {
                return ReferenceEquals(this, that);
            }

            return this.Id == that.Id;
        }

        /// <summary>
        /// Compares two items using their persistence ids.
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        /// <remarks>
        /// If both items are transient (i.e. no persisted instance exists) they are compared using their object references.
        /// </remarks>
        public static bool operator ==(HourlyRate item1, HourlyRate item2)
        {
            // A null left side equals only another null; otherwise Equals decides, with its
            // transient and Id rules.
            if (!ReferenceEquals(item1, null))
            {
                return item1.Equals(item2);
            }
            else
            {
                return ReferenceEquals(item2, null);
            }
        }
        
        public override int GetHashCode()
        {
            // The hash comes from a fixed prefix plus Id, so items that Equals treats as equal
            // share a hash. Unsaved items with the same Id also share a hash, which is allowed
            // because Equals then compares references.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.CostRate|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// These three checks split entities by the sign of Version, so exactly one of them is true
        /// at any time.
        /// </summary>
        public virtual bool IsEntityTransient
        {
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


        /// <summary>
        /// Compares two items using their persistence ids.
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        /// <remarks>
        /// If both items are transient (i.e. no persisted instance exists) they are compared using their object references.
        /// </remarks>
        public static bool operator !=(HourlyRate item1, HourlyRate item2)
        {
            // Defined as the negation of ==, so both operators follow the same null and transient
            // rules.
            return !(item1 == item2);
        }

        [LargeTextFormat("RTF")]
        public virtual string Note
        {
            get { return _note; }
            set
            {
                // Update handlers for "Note" run before NoteAsPlainText is refreshed, so a handler
                // that reads it sees the previous plain text.
                _note = value;
                InvokeUpdatedMethods("Note");
                // Converts the RTF value with RtfConverter, passing false as the second argument.
                // The plain-text setter raises no notification of its own.
                NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }
        /// <summary>
        /// Is set for every write access of Note by using RtfConverter.GetRtfAsPlainText(value)
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual string NoteAsPlainText
        {
            get { return _noteAsPlainText; }
            // Protected, so outside code can change the plain text only by setting Note.
            protected set { _noteAsPlainText = value; }
        }
        
        /// <summary>
        /// Notifies the registered update methods that a property has been changed.
        /// </summary>
        /// <param name="propertyName">name of the property being updated</param>
        /// <remarks>Called on the set accessor of the entity's properties</remarks>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // When no update handler is registered, nothing happens. Otherwise every handler
            // receives the stored session (null until a lifecycle callback has run), this entity
            // and the changed property's name.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this._session, this, propertyName);
            }
        }
    }
}
