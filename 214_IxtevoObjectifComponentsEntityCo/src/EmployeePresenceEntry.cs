/*
 * NHibernate-persisted entity for one time entry of an employee's presence record. Data property
 * setters return early when the value is unchanged; otherwise they store it and pass the property
 * name to the static UpdatedMethod handlers. The link to EmployeePresence is kept on both sides.
 * NHibernate's ILifecycle callbacks record the current session, fill Uuid and Cuid on first save,
 * and mark the entry deleted while delete runs. Validation, save, delete and update handlers are
 * static multicast delegates shared by every instance. Validate gathers the messages of all
 * validation handlers into one ValidationFailure.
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
    /// One time entry of an employee's presence record: from and to time, break, actual working
    /// time and a note for one date. The link to its EmployeePresence is kept on both sides.
    /// </summary>
    [SemanticEntityName("EmployeePresenceEntry")]
    public class EmployeePresenceEntry : ILifecycle, IValidatable
    {

        private long _id;
        /// <summary>
        /// The sign of _version gives the entity state: 0 transient, above 0 persistent, below 0
        /// deleted; this class itself writes it only during OnDelete.
        /// </summary>
        private long _version;
        /// <summary>
        /// Raised only by Touch, and separate from the persistence version.
        /// </summary>
        private int _semanticVersion;
        private Guid _uuid;
        private bool _stub;
        private Guid _ouid;
        private Guid _cuid;
        private DateTime _timeFrom;
        private DateTime _timeTo;
        private long _actualWorkingTime;
        private long _break;
        private DateTime _date;
        private string _note;
        private EmployeePresence _employeePresence;

        /// <summary>
        /// Null until NHibernate calls a lifecycle callback, so handlers may receive a null session
        /// and Remove throws before then.
        /// </summary>
        protected ISession _session = null;

        /// <summary>
        /// Static, so a handler registered once applies to every EmployeePresenceEntry in the
        /// process.
        /// </summary>
        private static Func<EmployeePresenceEntry, ISession, string> _validationMethod;
        private static Action<ISession, EmployeePresenceEntry> _deletedMethod;
        private static Action<ISession, EmployeePresenceEntry> _savedMethod;
        private static Action<ISession, EmployeePresenceEntry, string> _updatedMethod;

        public EmployeePresenceEntry()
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
            // Touch does not notify the update handlers.
            _semanticVersion++;
        }

        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }

        public virtual Guid Uuid
        {
            get { return _uuid; }
            // Uuid, Ouid and Cuid skip equal values but, unlike the data properties, do not notify
            // the update handlers.
            set
            {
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

        public virtual DateTime TimeFrom
        {
            get { return _timeFrom; }
            set
            {
                // The early return means update handlers fire only on a real change; assigning the
                // same time twice notifies once.
                if (_timeFrom == value) { return; }
                _timeFrom = value;
                InvokeUpdatedMethods("TimeFrom");
            }
        }

        public virtual DateTime TimeTo
        {
            get { return _timeTo; }
            set
            {
                if (_timeTo == value) { return; }
                _timeTo = value;
                InvokeUpdatedMethods("TimeTo");
            }
        }

        public virtual long ActualWorkingTime
        {
            get { return _actualWorkingTime; }
            set
            {
                if (_actualWorkingTime == value) { return; }
                _actualWorkingTime = value;
                InvokeUpdatedMethods("ActualWorkingTime");
            }
        }

        public virtual long Break
        {
            get { return _break; }
            set
            {
                if (_break == value) { return; }
                _break = value;
                InvokeUpdatedMethods("Break");
            }
        }

        public virtual DateTime Date
        {
            get { return _date; }
            set
            {
                if (_date == value) { return; }
                _date = value;
                InvokeUpdatedMethods("Date");
            }
        }

        public virtual string Note
        {
            get { return _note; }
            set
            {
                // Static Equals is used because either side may be null; assigning null over null
                // does nothing.
                if (Equals(_note, value)) { return; }
                _note = value;
                InvokeUpdatedMethods("Note");
            }
        }

        public virtual EmployeePresence EmployeePresence
        {
            get
            {
                // A lazy proxy is initialized on first read and the real EmployeePresence is
                // returned, so callers never get the proxy.
                var proxy = _employeePresence as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (EmployeePresence)initializer.GetImplementation();
                }
                return _employeePresence;
            }
            set
            {
                // A deleted entry ignores the assignment. Example: moving an entry from A to B
                // removes it from A's entries, stores B, adds it to B's entries, then notifies
                // "EmployeePresence" once.
                if (IsEntityDeleted || _employeePresence == value) { return; }
                if (_employeePresence != null)
                {
                    _employeePresence.InternalRemoveItemFromEmployeePresenceEntries(this);
                }
                _employeePresence = value;
                if (value != null)
                {
                    value.InternalAddItemToEmployeePresenceEntries(this);
                }
                InvokeUpdatedMethods("EmployeePresence");
            }
        }

        public override bool Equals(object obj)
        {
            // Equality follows persistence state: two transient entries are equal only if they are
            // the same object, and otherwise their Ids decide.
            var item = obj as EmployeePresenceEntry;
            if (ReferenceEquals(item, null))
            {
                return false;
            }
            if (IsEntityTransient && item.IsEntityTransient)
            {
                return ReferenceEquals(this, item);
            }
            return Id == item.Id;
        }

        public static bool operator ==(EmployeePresenceEntry item1, EmployeePresenceEntry item2)
        {
            // A null left side is equal only to null; otherwise Equals decides.
            return ReferenceEquals(item1, null) ? ReferenceEquals(item2, null) : item1.Equals(item2);
        }

        public static bool operator !=(EmployeePresenceEntry item1, EmployeePresenceEntry item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // Built from the type name and Id, so entries equal by Id share a hash; all entries
            // with the same Id share one.
            return new StringBuilder().Append("Ixtevo.Objectif.Components.EntityComponent.Entities.EmployeePresenceEntry|").Append(Id.ToString()).ToString().GetHashCode();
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

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Each callback keeps the session NHibernate passes, so later handlers and Remove use
            // the current one.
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
            // Version is set to -1 before OnDelete so IsEntityDeleted holds during the handlers
            // and the EmployeePresence setter ignores changes; if anything throws, the old version
            // is restored and the exception rethrown.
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

        public static Func<EmployeePresenceEntry, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange swaps the handler list as one reference assignment; it is null
            // while no handler is registered.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<EmployeePresenceEntry, ISession, string> validationMethod)
        {
            // Delegate.Combine with a null list returns the new handler; adding the same handler
            // twice makes it run twice.
            ValidationMethod = (Func<EmployeePresenceEntry, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<EmployeePresenceEntry, ISession, string> validationMethod)
        {
            // Delegate.Remove takes out the last matching registration and returns null once the
            // list is empty.
            ValidationMethod = (Func<EmployeePresenceEntry, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static Action<ISession, EmployeePresenceEntry> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, EmployeePresenceEntry> deletedMethod)
        {
            DeletedMethod = (Action<ISession, EmployeePresenceEntry>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, EmployeePresenceEntry> deletedMethod)
        {
            DeletedMethod = (Action<ISession, EmployeePresenceEntry>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public static Action<ISession, EmployeePresenceEntry> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, EmployeePresenceEntry> savedMethod)
        {
            SavedMethod = (Action<ISession, EmployeePresenceEntry>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, EmployeePresenceEntry> savedMethod)
        {
            SavedMethod = (Action<ISession, EmployeePresenceEntry>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static Action<ISession, EmployeePresenceEntry, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<ISession, EmployeePresenceEntry, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, EmployeePresenceEntry, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, EmployeePresenceEntry, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, EmployeePresenceEntry, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                // The session passed may be null if the entry was never loaded or saved.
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
            // On first save a new Uuid is made, and Cuid copies Uuid when empty; this happens
            // before the saved handlers run, so they see both.
            if (_uuid.Equals(Guid.Empty)) _uuid = Guid.NewGuid();
            if (_cuid.Equals(Guid.Empty)) _cuid = _uuid;
            if (SavedMethod != null) SavedMethod(_session, this);
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDelete()
        {
            // Validation runs first, so a ValidationFailure stops the delete before any handler
            // runs, and the OnDelete callback restores the version.
            Validate();

            if (DeletedMethod != null) DeletedMethod(_session, this);

            // The owner is told to drop this entry only if it is not itself being deleted; the
            // link is cleared either way.
            if (_employeePresence != null && !_employeePresence.IsEntityDeleted)
            {
                _employeePresence.InternalRemoveItemFromEmployeePresenceEntries(this);
            }
            _employeePresence = null;
        }

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                var validationErrors = string.Empty;
                // Each handler is called on its own rather than as one multicast call, which would
                // keep only the last return value. Example: messages "A", null and "B" throw one
                // failure with "A" and "B" on separate lines.
                foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<EmployeePresenceEntry, ISession, string>>())
                {
                    var message = validationMethod(this, _session);
                    if (string.IsNullOrEmpty(message)) { continue; }
                    validationErrors += (string.IsNullOrEmpty(validationErrors) ? "" : Environment.NewLine) + message;
                }

                if (!string.IsNullOrEmpty(validationErrors))
                {
                    throw new ValidationFailure(validationErrors);
                }
            }
        }

        public virtual void Remove()
        {
            // A transient entry is never deleted; a persistent one needs a session, or a plain
            // Exception is thrown.
            if (IsEntityPersistent)
            {
                if (_session == null) { throw new Exception("_session is null."); }
                _session.Delete(this);
            }
        }
    }
}
