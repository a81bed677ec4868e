/*
 * Holds a persisted NHibernate entity that keeps a view Guid and a reference to a
 * ProfileComponent, with lifecycle callbacks that keep its version state and its association
 * consistent. NHibernate calls the explicit ILifecycle methods, which store the session in
 * _session and then run the protected OnLoad, OnSave, OnUpdate and OnDelete hooks. Those hooks,
 * Validate and Remove all depend on that stored session. Static multicast delegates, shared by
 * every instance, let other code register validators and saved, deleted and updated handlers,
 * which the hooks invoke. Equality follows Version: two transient entities compare by reference,
 * and all other pairs compare by Id.
 */
using System;
using System.Text;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("ProfileViewType")]
    public class ProfileViewType : IValidatable, ILifecycle
    {
        /// <summary>
        /// No code here writes _id, so Id only ever holds whatever the persistence layer puts in
        /// the field.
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
        /// Increments _semanticVersion, a counter kept apart from Version; nothing here resets or
        /// persists it directly.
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

        public virtual Guid Uuid
        {
            get { return _uuid; }
            set { _uuid = value; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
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
                if (_cuid == value)
                    return;

                _cuid = value;
            }
        }

        public virtual Guid Ouid
        {
            get { return _ouid; }
            set { _ouid = value; }
        }

        public virtual Guid ViewUuid
        {
            get { return _viewUuid; }
            set { _viewUuid = value; }
        }

        /// <summary>
        /// The getter unwraps an NHibernate lazy-loading proxy, initializing it first if it is not
        /// yet loaded, so callers get the real ProfileComponent instance rather than the proxy.
        /// </summary>
        public virtual ProfileComponent ProfileComponent
        {
            get
            {
                if (_profileComponent is NHibernate.Proxy.INHibernateProxy profileComponentProxy)
                {
                    var profileComponentLazyInitializer = profileComponentProxy.HibernateLazyInitializer;
                    if (profileComponentLazyInitializer.IsUninitialized)
                        profileComponentLazyInitializer.Initialize();
                    return (ProfileComponent)profileComponentLazyInitializer.GetImplementation();
                }
                return _profileComponent;
            }
            set
            {
                // When the value changes, the old parent drops this item from its collection
                // before the new parent adds it, so both ends of the association stay in step;
                // assigning null only detaches.
                if (_profileComponent != value)
                {
                    if (_profileComponent != null)
                        _profileComponent.InternalRemoveItemFromProfileViewTypes(this);
                    _profileComponent = value;
                    if (_profileComponent != null)
                        _profileComponent.InternalAddItemToProfileViewTypes(this);
                }
            }
        }

        /// <summary>
        /// Two transient entities are equal only if they are the same object; the cast to object
        /// forces a reference comparison instead of re-entering the overloaded operator. In every
        /// other case Ids are compared, so a transient and a persistent entity are equal whenever
        /// their Ids match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ProfileViewType otherEntity))
                return false;
            else if (IsEntityTransient && otherEntity.IsEntityTransient)
                return this == (object)otherEntity;
            else
                return (this.Id == otherEntity.Id);
        }

        /// <summary>
        /// The casts to object make the null checks use reference comparison, so this operator does
        /// not recurse; two nulls are equal, and null is never equal to an instance.
        /// </summary>
        public static bool operator ==(ProfileViewType item1, ProfileViewType item2)
        {
            return (object)item1 == null ? (object)item2 == null : item1.Equals(item2);
        }

        public static bool operator !=(ProfileViewType item1, ProfileViewType item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// The hash is built from a fixed type-name prefix plus the Id text; for example, Id 42
        /// hashes the prefix followed by "42".
        /// </summary>
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileViewType|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// Lifecycle state is read from the sign of Version: 0 means transient, a positive value
        /// means persistent, and a negative value means deleted, which OnDelete sets to -1.
        /// </summary>
        public virtual bool IsEntityTransient => Version == 0;

        public virtual bool IsEntityPersistent => Version > 0;

        public virtual bool IsEntityDeleted => Version < 0;

        /// <summary>
        /// Each callback stores the session before running its hook, so the hook, registered
        /// handlers and Remove can use it; the save, update and delete callbacks always return
        /// NoVeto.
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

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (_session != s)
                _session = s;
            // Version goes to -1 before the hook runs, so IsEntityDeleted is already true during
            // validation and the deleted handlers. If the hook throws, the old version is restored
            // and the exception is rethrown, so the entity is not left marked deleted.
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

        /// <summary>
        /// The setter swaps the delegate atomically with Interlocked.Exchange, and only the Add and
        /// Remove methods assign it.
        /// </summary>
        public static Func<ProfileViewType, ISession, string> ValidationMethod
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

        protected virtual void OnSave()
        {
            // A missing Uuid gets a new Guid, and a missing Cuid then copies the Uuid, so a new
            // entity saved without either ends up with the two equal before the saved handlers
            // run.
            if (_uuid == Guid.Empty)
                _uuid = Guid.NewGuid();
            if (_cuid == Guid.Empty)
                _cuid = _uuid;

            SavedMethod?.Invoke(_session, this);
        }

        protected virtual void OnUpdate()
        {
        }

        /// <summary>
        /// Validation runs first, so a ValidationFailure aborts the delete before any handler runs
        /// or the association is cleared. Clearing ProfileComponent last removes this item from its
        /// parent's collection.
        /// </summary>
        protected virtual void OnDelete()
        {
            Validate();

            DeletedMethod?.Invoke(_session, this);

            this.ProfileComponent = null;
        }

        /// <summary>
        /// Each validator in the invocation list is called separately, because invoking a multicast
        /// Func returns only the last result. An empty result adds nothing while no text exists
        /// yet, but after that every result adds a newline. So validators returning "", "Bad" and
        /// "" give "Bad" plus a trailing newline, and any non-empty text throws ValidationFailure.
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                var sb = new StringBuilder(string.Empty);
                foreach (Func<ProfileViewType, ISession, string> method in ValidationMethod.GetInvocationList())
                {
                    sb.Append((string.IsNullOrEmpty(sb.ToString()) ? "" : Environment.NewLine) + method(this, _session));
                }
                if (!String.IsNullOrEmpty(sb.ToString()))
                    throw new ValidationFailure(sb.ToString());
            }
        }

        /// <summary>
        /// Only persistent entities are deleted, through the session captured by a lifecycle
        /// callback. Transient or deleted ones are ignored, and a persistent entity with no stored
        /// session throws.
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
        /// Delegate.Combine appends the handler to the shared list (null combined with a handler
        /// gives the handler alone); a handler added twice runs twice.
        /// </summary>
        public static void AddValidationMethod(Func<ProfileViewType, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<ProfileViewType, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching occurrence of the handler. Removing an
        /// unregistered handler leaves the list unchanged, and removing the only one leaves null.
        /// </summary>
        public static void RemoveValidationMethod(Func<ProfileViewType, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<ProfileViewType, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        public static Action<ISession, ProfileViewType> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, ProfileViewType> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ProfileViewType>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, ProfileViewType> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ProfileViewType>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public static Action<ISession, ProfileViewType, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<ISession, ProfileViewType, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ProfileViewType, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, ProfileViewType, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ProfileViewType, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public static Action<ISession, ProfileViewType> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, ProfileViewType> savedMethod)
        {
            SavedMethod = (Action<ISession, ProfileViewType>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, ProfileViewType> savedMethod)
        {
            SavedMethod = (Action<ISession, ProfileViewType>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// None of the setters here call this, so callers must pass the changed property's name
        /// themselves to reach every registered updated handler.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }        

        private long _id;

        private long _version;

        private int _semanticVersion;

        private Guid _uuid;

        private bool _stub;

        private Guid _cuid;

        private Guid _ouid;

        private Guid _viewUuid;

        private ProfileComponent _profileComponent;

        /// <summary>
        /// Set only by the ILifecycle callbacks, so it stays null until NHibernate has loaded,
        /// saved, updated or deleted this instance.
        /// </summary>
        protected ISession _session;

        /// <summary>
        /// These static handler lists are shared across all instances and sessions of this type,
        /// and each starts out empty.
        /// </summary>
        private static Func<ProfileViewType, ISession, string> _validationMethod = null;

        private static Action<ISession, ProfileViewType> _deletedMethod = null;

        private static Action<ISession, ProfileViewType, string> _updatedMethod = null;

        private static Action<ISession, ProfileViewType> _savedMethod = null;
    }
}
