/*
 * Holds a User's access rights for time-recording reporting, one access kind for reporting and one
 * for activities, as an NHibernate entity linked one-to-one with its User, and both ends of the
 * link are kept in step. NHibernate's ILifecycle callbacks store the current session and run
 * class-wide static hook delegates for saving, updating, deleting and validation. These hooks are
 * registered and unregistered through the Add and Remove methods. Version encodes the state by
 * sign, and deletion is rolled back to the previous Version whenever validation, a hook or the
 * detaching step throws.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using NHibernate;
    using NHibernate.Classic;

    using System.Runtime.CompilerServices;
    using System.Linq.Expressions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

    [SemanticEntityNameAttribute("UserAccessRights")]
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
    public class UserAccessRights : ILifecycle, IValidatable
    {
        #region Constructors
        public UserAccessRights()
        {
        }
        #endregion Constructors
        #region Fields
        /// <summary>
        /// Read only by Id, Equals and GetHashCode; nothing in this class assigns it.
        /// </summary>
        private long _id;
        /// <summary>
        /// Sign carries the state: 0 means unsaved, above 0 persistent, below 0 deleted. Only
        /// ILifecycle.OnDelete writes it here, setting -1 and restoring it on failure.
        /// </summary>
        private long _version;
        /// <summary>
        /// Incremented by Touch alone and exposed read-only through SemanticVersion.
        /// </summary>
        private int _semanticVersion;
        private Guid _uuid;
        private bool _stub;
        private TimeRecordingReportingAccessKind _timeRecordingReportingAccessKind;
        private Guid _ouid;
        private TimeRecordingReportingActivitiyAccessKind _timeRecordingReportingActivitiyAccessKind;
        private Guid _cuid;
        private User _user;
        /// <summary>
        /// Set by the ILifecycle callbacks and passed to all hooks and validators; until the first
        /// callback it is null, so Remove throws and hooks receive null.
        /// </summary>
        protected ISession _session;
        #endregion Fields
        #region Properties
        public virtual long Id
        {
            get { return _id; }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Touches only the semantic counter; no updated hook is raised.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Uuid
        {
            get { return _uuid; }
            set
            {
                // Same-value assignments return early, and this setter never notifies updated
                // hooks in any case.
                if (_uuid == value) { return; }
                _uuid = value;
            }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual TimeRecordingReportingAccessKind TimeRecordingReportingAccessKind
        {
            get { return _timeRecordingReportingAccessKind; }
            set
            {
                // No equality check: the value is stored and the hook fires with the property name
                // even when the kind is unchanged.
                _timeRecordingReportingAccessKind = value;
                InvokeUpdatedMethods("TimeRecordingReportingAccessKind");
            }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual TimeRecordingReportingActivitiyAccessKind TimeRecordingReportingActivitiyAccessKind
        {
            get { return _timeRecordingReportingActivitiyAccessKind; }
            set
            {
                // Notifies like the reporting kind setter, under its own property name, so one
                // updated hook can tell the two apart.
                _timeRecordingReportingActivitiyAccessKind = value;
                InvokeUpdatedMethods("TimeRecordingReportingActivitiyAccessKind");
            }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set
            {
                if (_ouid == value) { return; }
                _ouid = value;
            }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Cuid
        {
            get { return _cuid; }
            set
            {
                if (_cuid == value) { return; }
                _cuid = value;
            }
        }


        public virtual User User
        {
            get
            {
                // An NHibernate proxy in the field is initialized if needed and unwrapped, so
                // callers always receive the concrete User; the field keeps the proxy.
                var property = _user as NHibernate.Proxy.INHibernateProxy;
                if (property != null)
                {
                    NHibernate.Proxy.ILazyInitializer init = property.HibernateLazyInitializer;
                    if (init.IsUninitialized)
                        init.Initialize();
                    return init.GetImplementation() as User;
                }
                return _user;
            }
            set
            {
                // Does nothing after deletion or when the same User is set again. Otherwise it
                // clears the old User's side, stores the new one, and has the new User point back
                // at this instance.
                if (!IsEntityDeleted && _user != value)
                {
                    if (_user != null)
                    {
                        _user.SetUserAccessRights(null);
                    }
                    _user = value;
                    if (value != null)
                    {
                        value.SetUserAccessRights(this);
                    }

                }
            }
        }
        #endregion Properties
        #region Methods
        public override bool Equals(object obj)
        {
            UserAccessRights item2 = obj as UserAccessRights;
            if (item2 is null) { return false; }
            // Unsaved instances compare by reference, since their Ids carry no identity yet;
            // otherwise equal Ids mean equal, e.g. two loaded objects with Id 12 are equal.
            if (IsEntityTransient && item2.IsEntityTransient) { return ReferenceEquals(this, item2); }
            return Id == item2.Id;
        }

        public static bool operator ==(UserAccessRights item1, UserAccessRights item2)
        {
            // Guards against calling Equals on a null left operand; two nulls compare equal.
            if (!(item1 is null)) { return item1.Equals(item2); } else { return item2 is null; }
            
        }

        public static bool operator !=(UserAccessRights item1, UserAccessRights item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // Type name plus "|" plus Id, e.g. ending in "|12", so objects that are equal by Id
            // also hash alike.
            return (typeof(UserAccessRights).ToString() + '|' + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// Indicates whether the entity instance is transient (i.e. not persisted).
        /// </summary>
        /// <remarks>
        /// <para>
        /// An instance is considered transient if it has never been persisted to an underlying persistent store.
        /// This could be the case when, for example, creating a new entity by calling the constructor directly.
        /// </para>
        /// <para>
        /// When the entity has been committed to an underlying persistent store, it becomes persistent and this
        /// property will return <b>false</b>.
        /// </para>
        /// </remarks>
        public virtual bool IsEntityTransient
        {
            get { return Version == 0; }
        }


        /// <summary>
        /// Indicates whether the entity instance is persistent (i.e. is committed to an underlying persistent store or if the instance is transient (never persisted)).
        /// </summary>
        /// <remarks>
        /// <para>If the entity is never committed to the persistent store using a <b>ObjectContext</b>, then this instance is considered transient.</para>
        /// <para>When the domain service used to provide CRUD capabilities makes its first commit operation for a new entity instance, the entity instance is considered
        /// persistent from that point on.</para>
        /// </remarks> 
        public virtual bool IsEntityPersistent
        {
            get { return Version > 0; }
        }


        /// <summary>
        /// Indicates whether the entity instance has been deleted and thus is inaccessible from within current session and underlying persistent source store.
        /// </summary>    
        /// <remarks>
        /// <para>Always <b>false</b> for new entity instance.</para>
        /// <para><b>true</b> for deleted entity instance.</para>
        /// </remarks>  
        public virtual bool IsEntityDeleted
        {
            get { return Version < 0; }
        }

        /// <summary>
        /// Storing the incoming session before delegating means hooks and Remove always work with
        /// the session of the most recent callback.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnSave();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            // Marking -1 before OnDelete makes IsEntityDeleted true during the hooks and blocks
            // the User setter; on any exception the earlier Version comes back and the exception
            // is rethrown.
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
        /// Class-wide delegate, so a validator added here applies to every UserAccessRights
        /// instance; Interlocked.Exchange publishes each new combination.
        /// </summary>
        public static Func<UserAccessRights, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange<Func<UserAccessRights, ISession, string>>(ref _validationMethod, value);
            }
        }

        public static void AddValidationMethod(Func<UserAccessRights, ISession, string> validationMethod)
        {
            // Duplicates are kept: adding the same method twice makes it run twice.
            ValidationMethod = _validationMethod + validationMethod;
        }

        public static void RemoveValidationMethod(Func<UserAccessRights, ISession, string> validationMethod)
        {
            // Removes the last matching entry; once none remain the field is null and validation
            // is skipped.
            ValidationMethod = _validationMethod - validationMethod;
        }

        public static Action<ISession, UserAccessRights> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<ISession, UserAccessRights>>(ref _deletedMethod, value);
            }
        }
        public static void AddDeletedMethod(Action<ISession, UserAccessRights> deletedMethod)
        {
            DeletedMethod = _deletedMethod + deletedMethod;
        }
        public static void RemoveDeletedMethod(Action<ISession, UserAccessRights> deletedMethod)
        {
            DeletedMethod = _deletedMethod - deletedMethod;
        }
        public static Action<ISession, UserAccessRights> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<ISession, UserAccessRights>>(ref _savedMethod, value);
            }
        }
        public static void AddSavedMethod(Action<ISession, UserAccessRights> savedMethod)
        {
            SavedMethod = _savedMethod + savedMethod;
        }
        public static void RemoveSavedMethod(Action<ISession, UserAccessRights> savedMethod)
        {
            SavedMethod = _savedMethod - savedMethod;
        }
        public static Action<ISession, UserAccessRights, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<ISession, UserAccessRights, string>>(ref _updatedMethod, value);
            }
        }
        public static void AddUpdatedMethod(Action<ISession, UserAccessRights, string> updatedMethod)
        {
            UpdatedMethod = _updatedMethod + updatedMethod;
        }
        public static void RemoveUpdatedMethod(Action<ISession, UserAccessRights, string> updatedMethod)
        {
            UpdatedMethod = _updatedMethod - updatedMethod;
        }

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Invoked by both enum setters after storing; without a registered hook this is a
            // no-op.
            _updatedMethod?.Invoke(_session, this, propertyName);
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
            // Existing ids are kept. An empty Uuid is generated first so an empty Cuid can copy
            // it, and saved hooks run after both are set.
            if (_uuid == Guid.Empty) { _uuid = Guid.NewGuid(); }

            if(_cuid == Guid.Empty) { _cuid = _uuid; }

            if (_savedMethod != null)
            {
                _savedMethod(_session, this);
            }
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDelete()
        {
            // A failing validator aborts the deletion by throwing, and Version is then restored by
            // the caller.
            Validate();

            if (_deletedMethod != null)
            {
                _deletedMethod(_session, this);
            }

            // A User that is itself being deleted is not called back; the reference is dropped
            // regardless.
            if (_user != null && !_user.IsEntityDeleted)
            {
                _user.SetUserAccessRights(null);
            }

            _user = null;
        }

        public virtual void Validate()
        {
            if (_validationMethod != null)
            {
                var message = string.Empty;
                // Calling each validator separately collects every message, since invoking the
                // multicast delegate would keep only the last one. Example: "X", "" and "Y"
                // produce "X", a newline, then "Y", and one ValidationFailure.
                foreach (var item in _validationMethod.GetInvocationList().Cast<Func<UserAccessRights, ISession, string>>())
                {
                    var result = item(this, _session);
                    if (!string.IsNullOrEmpty(result))
                    {
                        message = message + (string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + result;
                    }
                }
                if (!string.IsNullOrEmpty(message))
                {
                    throw new ValidationFailure(message);
                }
            }
        }

        public virtual void Remove()
        {
            // Only persistent instances are deleted through the session; unsaved or deleted ones
            // return silently, and a missing session throws a plain Exception.
            if (IsEntityPersistent)
            {
                if (_session is null) { throw new Exception("_session is null."); }
                _session.Delete(this);
            }
        }


        /// <summary>
        /// Called from the User side: it updates this end without calling back into the new User,
        /// which avoids infinite recursion with the User setter. Null just clears the field.
        /// </summary>
        protected internal virtual void SetUser(User item)
        {
            if (item is null) { _user = null; return; }

            if (item != _user)
            {
                var oldValue = _user;
                _user = item;

                // The old User is cleared only if it is still live and still refers to this
                // instance, so a User that has already moved on keeps its new link.
                if (oldValue != null && !oldValue.IsEntityDeleted && Equals(oldValue.UserAccessRights))
                {
                    oldValue.SetUserAccessRights(null);
                }
            }
        }
        #endregion Methods


        private static Func<UserAccessRights, ISession, string> _validationMethod;

        private static Action<ISession, UserAccessRights> _deletedMethod;

        private static Action<ISession, UserAccessRights> _savedMethod;

        private static Action<ISession, UserAccessRights, string> _updatedMethod;
	}
}
