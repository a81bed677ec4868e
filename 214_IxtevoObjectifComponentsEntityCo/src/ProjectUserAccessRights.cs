/*
 * Holds the access rights of one ProjectUser, currently a single flag for time-recording
 * reporting, as an NHibernate entity linked one-to-one with its ProjectUser, and the link is kept
 * in step on both sides. The ILifecycle callbacks record the session and then run static hook
 * delegates shared by the whole class. Those hooks are registered through the Add and Remove
 * methods and cover saving, updating, deleting and validation. The sign of Version marks the
 * state: zero is unsaved, positive is persistent, negative is deleted. Deletion marks the entity
 * deleted, validates, runs the deleted hooks and detaches the ProjectUser, and it rolls the mark
 * back if any of these steps throws.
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

    [SemanticEntityNameAttribute("ProjectUserAccessRights")]
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
    public class ProjectUserAccessRights : ILifecycle, IValidatable
    {
        #region Constructors
        public ProjectUserAccessRights()
        {
        }
        #endregion Constructors
        #region Fields
        /// <summary>
        /// Only read in this class; Equals and GetHashCode both depend on it.
        /// </summary>
        private long _id;
        /// <summary>
        /// No property setter writes it; the only write here is the temporary -1 in
        /// ILifecycle.OnDelete, which IsEntityDeleted then reports.
        /// </summary>
        private long _version;
        /// <summary>
        /// Raised only by Touch and exposed read-only; nothing here resets it.
        /// </summary>
        private int _semanticVersion;
        private Guid _uuid;
        private bool _stub;
        private bool _canViewTimeRecordingReporting;
        private Guid _ouid;
        private Guid _cuid;
        private ProjectUser _projectUser;
        /// <summary>
        /// Assigned by every ILifecycle callback and handed to each hook; it stays null until the
        /// first callback, so Remove throws and hooks get null before then.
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
        /// Changes nothing but the semantic counter and, unlike the flag setter, fires no updated
        /// hook.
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
                // Assigning the same Guid returns early; this setter never notifies updated hooks
                // either way.
                if (_uuid == value) { return; }
                _uuid = value;
            }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual bool CanViewTimeRecordingReporting
        {
            get { return _canViewTimeRecordingReporting; }
            set
            {
                // Stores the value and notifies even when it is unchanged, so updated hooks can
                // see repeated calls with the same property name.
                _canViewTimeRecordingReporting = value;
                InvokeUpdatedMethods("CanViewTimeRecordingReporting");
            }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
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


        public virtual ProjectUser ProjectUser
        {
            get
            {
                // If the field holds an NHibernate proxy, it is initialized on demand and the real
                // ProjectUser is returned, so callers never get the proxy; the field itself still
                // holds the proxy.
                var property = _projectUser as NHibernate.Proxy.INHibernateProxy;
                if (property != null)
                {
                    NHibernate.Proxy.ILazyInitializer init = property.HibernateLazyInitializer;
                    if (init.IsUninitialized)
                        init.Initialize();
                    return init.GetImplementation() as ProjectUser;
                }
                return _projectUser;
            }
            set
            {
                // Ignored once this entity is deleted or when the same ProjectUser is assigned
                // again. Otherwise the old ProjectUser is told to drop its link first, then the
                // new one is linked back to this instance, keeping both ends of the one-to-one
                // consistent.
                if (!IsEntityDeleted && _projectUser != value)
                {
                    if (_projectUser != null)
                    {
                        _projectUser.SetProjectUserAccessRights(null);
                    }
                    _projectUser = value;
                    if (value != null)
                    {
                        value.SetProjectUserAccessRights(this);
                    }

                }
            }
        }
        #endregion Properties
        #region Methods
        public override bool Equals(object obj)
        {
            ProjectUserAccessRights item2 = obj as ProjectUserAccessRights;
            if (item2 is null) { return false; }
            // Two unsaved instances have no usable Id, so they are equal only when they are the
            // same object. Once either one has a non-zero Version the Ids decide, e.g. two
            // separately loaded copies with Id 7 are equal.
            if (IsEntityTransient && item2.IsEntityTransient) { return ReferenceEquals(this, item2); }
            return Id == item2.Id;
        }

        public static bool operator ==(ProjectUserAccessRights item1, ProjectUserAccessRights item2)
        {
            // A null left operand is handled here because calling Equals on it would throw; null
            // == null yields true.
            if (!(item1 is null)) { return item1.Equals(item2); } else { return item2 is null; }
            
        }

        public static bool operator !=(ProjectUserAccessRights item1, ProjectUserAccessRights item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // Hashes the type name joined to Id, e.g. the full type name followed by "|7". This
            // matches Equals for persistent instances, while transient instances with the same Id
            // share one hash value.
            return (typeof(ProjectUserAccessRights).ToString() + '|' + Id.ToString()).GetHashCode();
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
        /// Each callback first records the session it is given, so hooks and Remove use the session
        /// that last loaded, saved, updated or deleted this instance.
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
            // Version becomes -1 before the hooks run, so IsEntityDeleted is true during them and
            // the ProjectUser setter does nothing. Any exception restores the old Version and is
            // rethrown, so the instance is not left marked deleted.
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
        /// These static delegates are shared by every instance, so a registered hook applies to all
        /// ProjectUserAccessRights objects in the process. Interlocked.Exchange publishes the
        /// combined delegate.
        /// </summary>
        public static Func<ProjectUserAccessRights, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange<Func<ProjectUserAccessRights, ISession, string>>(ref _validationMethod, value);
            }
        }

        public static void AddValidationMethod(Func<ProjectUserAccessRights, ISession, string> validationMethod)
        {
            // Registering the same delegate twice makes it run twice, because combination appends
            // it to the invocation list.
            ValidationMethod = _validationMethod + validationMethod;
        }

        public static void RemoveValidationMethod(Func<ProjectUserAccessRights, ISession, string> validationMethod)
        {
            // Subtraction removes the last matching entry; removing the final one leaves null,
            // which Validate treats as having no validators.
            ValidationMethod = _validationMethod - validationMethod;
        }

        public static Action<ISession, ProjectUserAccessRights> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<ISession, ProjectUserAccessRights>>(ref _deletedMethod, value);
            }
        }
        public static void AddDeletedMethod(Action<ISession, ProjectUserAccessRights> deletedMethod)
        {
            DeletedMethod = _deletedMethod + deletedMethod;
        }
        public static void RemoveDeletedMethod(Action<ISession, ProjectUserAccessRights> deletedMethod)
        {
            DeletedMethod = _deletedMethod - deletedMethod;
        }
        public static Action<ISession, ProjectUserAccessRights> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<ISession, ProjectUserAccessRights>>(ref _savedMethod, value);
            }
        }
        public static void AddSavedMethod(Action<ISession, ProjectUserAccessRights> savedMethod)
        {
            SavedMethod = _savedMethod + savedMethod;
        }
        public static void RemoveSavedMethod(Action<ISession, ProjectUserAccessRights> savedMethod)
        {
            SavedMethod = _savedMethod - savedMethod;
        }
        public static Action<ISession, ProjectUserAccessRights, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<ISession, ProjectUserAccessRights, string>>(ref _updatedMethod, value);
            }
        }
        public static void AddUpdatedMethod(Action<ISession, ProjectUserAccessRights, string> updatedMethod)
        {
            UpdatedMethod = _updatedMethod + updatedMethod;
        }
        public static void RemoveUpdatedMethod(Action<ISession, ProjectUserAccessRights, string> updatedMethod)
        {
            UpdatedMethod = _updatedMethod - updatedMethod;
        }

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Called by the flag setter after the value is stored; it does nothing without a hook
            // and passes _session even while it is still null.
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
            // Uuid is filled before Cuid so that an empty Cuid copies a freshly generated,
            // non-empty Uuid; values that are already set are kept. Saved hooks run after both are
            // set.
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
            // Validation runs before deletion; a ValidationFailure propagates out of the lifecycle
            // call, which then restores the previous Version.
            Validate();

            if (_deletedMethod != null)
            {
                _deletedMethod(_session, this);
            }

            // The ProjectUser is asked to drop its link only if it is not being deleted itself;
            // the local field is cleared in every case.
            if (_projectUser != null && !_projectUser.IsEntityDeleted)
            {
                _projectUser.SetProjectUserAccessRights(null);
            }

            _projectUser = null;
        }

        public virtual void Validate()
        {
            if (_validationMethod != null)
            {
                var message = string.Empty;
                // Each validator is called on its own, because invoking the multicast delegate
                // would return only the last result. Example: results "A", null and "B" give "A",
                // a newline, then "B", raised as one ValidationFailure.
                foreach (var item in _validationMethod.GetInvocationList().Cast<Func<ProjectUserAccessRights, ISession, string>>())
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
            // Transient and deleted instances are skipped silently. A persistent one needs a
            // session from an earlier lifecycle callback, otherwise a plain Exception is thrown.
            if (IsEntityPersistent)
            {
                if (_session is null) { throw new Exception("_session is null."); }
                _session.Delete(this);
            }
        }


        /// <summary>
        /// One-sided counterpart of the ProjectUser setter: it never calls back into the new item,
        /// so ProjectUser can call it without recursion. Null clears only this side of the link.
        /// </summary>
        protected internal virtual void SetProjectUser(ProjectUser item)
        {
            if (item is null) { _projectUser = null; return; }

            if (item != _projectUser)
            {
                var oldValue = _projectUser;
                _projectUser = item;

                // The previous ProjectUser is unlinked only if it is not deleted and still points
                // at this instance, so a link it has already moved elsewhere is left alone.
                if (oldValue != null && !oldValue.IsEntityDeleted && Equals(oldValue.ProjectUserAccessRights))
                {
                    oldValue.SetProjectUserAccessRights(null);
                }
            }
        }
        #endregion Methods


        private static Func<ProjectUserAccessRights, ISession, string> _validationMethod;

        private static Action<ISession, ProjectUserAccessRights> _deletedMethod;

        private static Action<ISession, ProjectUserAccessRights> _savedMethod;

        private static Action<ISession, ProjectUserAccessRights, string> _updatedMethod;
	}
}
