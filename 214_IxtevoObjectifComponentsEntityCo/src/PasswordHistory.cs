/*
 * A persisted password-history entity whose lifecycle callbacks keep the most recent session,
 * assign identifiers on save, and on delete mark the entity deleted, validate it and unlink it
 * from its user. Static multicast delegates let other code register validation, saved, deleted and
 * updated callbacks shared by every instance. Every data setter reports its property name to the
 * updated callbacks. Equality goes by reference while both entities are transient, and by Id
 * otherwise.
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
    /// One earlier password of a DatabaseUser: hash, salt and the time it was set. The link to
    /// the user is kept on both sides; the entries are not revisioned.
    /// </summary>
    [SemanticEntityName("PasswordHistory")]
    public class PasswordHistory : ILifecycle, IValidatable
    {

        private long _id;
        /// <summary>
        /// The sign of this field encodes the state: 0 means transient, above 0 persistent, below 0
        /// deleted. This class writes it only in OnDelete, which sets it to -1.
        /// </summary>
        private long _version;
        /// <summary>
        /// Changed only by Touch, which increments it; it is read through SemanticVersion.
        /// </summary>
        private int _semanticVersion;
        private Guid _uuid;
        private bool _stub;
        private Guid _ouid;
        private Guid _cuid;
        private byte[] _passwordHash;
        private byte[] _passwordSalt;
        private DateTime? _passwordModificationDate;
        private DatabaseUser _databaseUser;

        /// <summary>
        /// Replaced by the session passed to each lifecycle callback and handed to every hook. It
        /// stays null until the first callback, so hooks may receive null and Remove throws.
        /// </summary>
        protected ISession _session = null;

        /// <summary>
        /// These static fields are shared by all instances and may hold several combined delegates;
        /// each write goes through Interlocked.Exchange.
        /// </summary>
        private static Func<PasswordHistory, ISession, string> _validationMethod;
        private static Action<ISession, PasswordHistory> _deletedMethod;
        private static Action<ISession, PasswordHistory> _savedMethod;
        private static Action<ISession, PasswordHistory, string> _updatedMethod;

        public PasswordHistory()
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
                // The identity setters (Uuid, Ouid, Cuid) skip equal values and never raise the
                // updated callbacks, unlike the data setters below.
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

        public virtual byte[] PasswordHash
        {
            get { return _passwordHash; }
            set
            {
                // The check is by reference, so a new array holding the same bytes still counts as
                // a change and raises the callback. Changing the existing array in place raises
                // nothing.
                if (ReferenceEquals(_passwordHash, value)) { return; }
                _passwordHash = value;
                InvokeUpdatedMethods("PasswordHash");
            }
        }

        public virtual byte[] PasswordSalt
        {
            get { return _passwordSalt; }
            set
            {
                if (ReferenceEquals(_passwordSalt, value)) { return; }
                _passwordSalt = value;
                InvokeUpdatedMethods("PasswordSalt");
            }
        }

        public virtual DateTime? PasswordModificationDate
        {
            get { return _passwordModificationDate; }
            set
            {
                // For nullable values, null equals null, so clearing an already empty date raises
                // no callback.
                if (_passwordModificationDate == value) { return; }
                _passwordModificationDate = value;
                InvokeUpdatedMethods("PasswordModificationDate");
            }
        }

        public virtual DatabaseUser DatabaseUser
        {
            get
            {
                // A lazy proxy is initialised if needed and its real DatabaseUser returned, so
                // callers never receive the proxy itself.
                var proxy = _databaseUser as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (DatabaseUser)initializer.GetImplementation();
                }
                return _databaseUser;
            }
            set
            {
                // Deleted entries ignore reassignment. Otherwise the entry leaves the old user's
                // history before joining the new one. Moving from user A to user B removes it from
                // A, sets the field, adds it to B, then raises "DatabaseUser".
                if (IsEntityDeleted || _databaseUser == value) { return; }
                if (_databaseUser != null)
                {
                    _databaseUser.InternalRemoveItemFromPasswordHistory(this);
                }
                _databaseUser = value;
                if (value != null)
                {
                    value.InternalAddItemToPasswordHistory(this);
                }
                InvokeUpdatedMethods("DatabaseUser");
            }
        }

        public override bool Equals(object obj)
        {
            var item = obj as PasswordHistory;
            if (ReferenceEquals(item, null))
            {
                return false;
            }
            // Two transient entities both have Id 0, so they are compared by reference. In every
            // other case only Id is compared.
            if (IsEntityTransient && item.IsEntityTransient)
            {
                return ReferenceEquals(this, item);
            }
            return Id == item.Id;
        }

        public static bool operator ==(PasswordHistory item1, PasswordHistory item2)
        {
            return ReferenceEquals(item1, null) ? ReferenceEquals(item2, null) : item1.Equals(item2);
        }

        public static bool operator !=(PasswordHistory item1, PasswordHistory item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // The hash depends only on the type name and Id, so entities that are equal by Id
            // share a hash. All transient instances share the hash for Id 0.
            return new StringBuilder().Append("Ixtevo.Objectif.Components.EntityComponent.Entities.PasswordHistory|").Append(Id.ToString()).ToString().GetHashCode();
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
            // Every callback stores the session it is given, so later hooks and Remove use the
            // most recent one.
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
            // The version is set to -1 before OnDelete so IsEntityDeleted is true while the delete
            // hooks run; this also turns the DatabaseUser setter into a no-op. If OnDelete throws,
            // for example on a ValidationFailure, the previous version is restored so the entity
            // is not left marked deleted.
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

        public static Func<PasswordHistory, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Assigning through Interlocked.Exchange makes the write of the delegate field atomic.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<PasswordHistory, ISession, string> validationMethod)
        {
            // Combining with a null list yields just the new delegate. Adding the same delegate
            // twice makes it run twice. Removing a delegate that was never added leaves the list
            // unchanged.
            ValidationMethod = (Func<PasswordHistory, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<PasswordHistory, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<PasswordHistory, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static Action<ISession, PasswordHistory> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, PasswordHistory> deletedMethod)
        {
            DeletedMethod = (Action<ISession, PasswordHistory>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, PasswordHistory> deletedMethod)
        {
            DeletedMethod = (Action<ISession, PasswordHistory>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public static Action<ISession, PasswordHistory> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, PasswordHistory> savedMethod)
        {
            SavedMethod = (Action<ISession, PasswordHistory>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, PasswordHistory> savedMethod)
        {
            SavedMethod = (Action<ISession, PasswordHistory>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static Action<ISession, PasswordHistory, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<ISession, PasswordHistory, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, PasswordHistory, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, PasswordHistory, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, PasswordHistory, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // The callbacks receive the stored session, which may be null, together with the name
            // of the changed property.
            if (UpdatedMethod != null)
            {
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
            // A missing Uuid gets a new Guid, and a missing Cuid defaults to that Uuid. Ouid is
            // left as it is. The saved callbacks run only after these identifiers are set.
            if (_uuid.Equals(Guid.Empty)) _uuid = Guid.NewGuid();
            if (_cuid.Equals(Guid.Empty)) _cuid = _uuid;
            if (SavedMethod != null) SavedMethod(_session, this);
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDelete()
        {
            // Validation runs before any deleted callback, so a failing validator stops the delete
            // before anything is unlinked.
            Validate();

            if (DeletedMethod != null) DeletedMethod(_session, this);

            // The entry is removed from its user's history unless the user is itself being
            // deleted. The field is then cleared directly, without the setter, so no updated
            // callback is raised.
            if (_databaseUser != null && !_databaseUser.IsEntityDeleted)
            {
                _databaseUser.InternalRemoveItemFromPasswordHistory(this);
            }
            _databaseUser = null;
        }

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                var validationErrors = string.Empty;
                // Each validator in the list is called one by one, because calling the combined
                // delegate would return only the last result. Non-empty messages are joined with
                // newlines: results "A", "", "B" become "A" and "B" on two lines, thrown as one
                // ValidationFailure.
                foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<PasswordHistory, ISession, string>>())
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
            // Only persistent entities are deleted; transient and already deleted ones are
            // silently ignored. The delete needs the session stored by an earlier lifecycle
            // callback.
            if (IsEntityPersistent)
            {
                if (_session == null) { throw new Exception("_session is null."); }
                _session.Delete(this);
            }
        }
    }
}
