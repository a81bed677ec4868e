/*
 * Holds a revision point entity (time, description, user and system identity, publish flag) and
 * its one-to-one link to a VersionControlCommit, and runs its NHibernate lifecycle. NHibernate
 * calls the explicit ILifecycle methods, which record the calling session and then run the virtual
 * OnLoad, OnSave, OnUpdate and OnDelete. Those fire static hooks that every instance shares:
 * saved, deleted, updated and validation delegates, registered through the Add and Remove methods.
 * The sign of the version field gives the entity state, and deletion sets it negative while the
 * delete hooks run. Equality is by Id once either side is persistent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using Environment = System.Environment;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Defines properties and methods for the RevisionPoint entity ("RevisionPoint").
    /// </summary>
    [SemanticEntityName( "RevisionPoint" )]
    public class RevisionPoint : ILifecycle, IValidatable
    {
        /// <summary>
        /// No member shown here writes _id; Id exposes it read-only, and Equals and GetHashCode
        /// compare by it.
        /// </summary>
        private long _id;
        /// <summary>
        /// The sign encodes state: 0 is transient, positive is persistent, negative is deleted. The
        /// only write here is OnDelete's temporary -1.
        /// </summary>
        private long _version;
        /// <summary>
        /// Changed only by Touch here and read through SemanticVersion; it is kept apart from
        /// _version.
        /// </summary>
        private int _semanticVersion;
        private DateTime _time;
        /// <summary>
        /// Filled with the runtime type name on save or update while the entity is not yet
        /// persistent, so a subclass instance stores the subclass name.
        /// </summary>
        private string _entityTypeName;
        private string _description;
        /// <summary>
        /// Replaced by each ILifecycle callback when NHibernate passes a different session. It is
        /// handed to every hook and validator, and Remove requires it to be set.
        /// </summary>
        protected ISession _session;
        /// <summary>
        /// Static, so one chain of validators serves every RevisionPoint. The setter swaps it with
        /// Interlocked.Exchange.
        /// </summary>
        private static Func<RevisionPoint, ISession, string> _validationMethod;
        private Guid? _systemUuid;
        private string _userName;
        private static Action<ISession, RevisionPoint> _deletedMethod;
        private static Action<ISession, RevisionPoint, string> _updatedMethod;
        private static Action<ISession, RevisionPoint> _savedMethod;
        private long? _databaseUserId;
        private bool? _isPublished;
        /// <summary>
        /// Backing list for a one-to-one link. Both the property setter and SetVersionControlCommit
        /// trim it to at most one item.
        /// </summary>
        private IList<VersionControlCommit> _versionControlCommit = new List<VersionControlCommit>();

        public RevisionPoint()
        {
        }

        public virtual long Id
        {
            get { return _id; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Increments the semantic version of the entity.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string EntityTypeName
        {
            get { return _entityTypeName; }
        }

        public virtual DateTime Time
        {
            get { return _time; }
            set { _time = value; }
        }

        [LargeTextFormat("Undefined")]
        public virtual string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public override bool Equals(object obj)
        {
            RevisionPoint other = obj as RevisionPoint;
            if ((object)other == null)
            {
                return false;
            }
            // Two unsaved instances have no meaningful Id, so only the same object counts as
            // equal. A transient instance compared with a persistent one falls through to the Id
            // test; for example Id 0 against Id 5 gives false.
            if (IsEntityTransient && other.IsEntityTransient)
            {
                return ReferenceEquals(this, other);
            }
            return Id == other.Id;
        }

        public static bool operator ==(RevisionPoint item1, RevisionPoint item2)
        {
            // The casts to object stop this operator from calling itself. A null left side equals
            // only a null right side.
            if ((object)item1 != null)
            {
                return item1.Equals(item2);
            }
            return (object)item2 == null;
        }

        public static bool operator !=(RevisionPoint item1, RevisionPoint item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // The hash mixes the type name with Id, so objects that are equal by Id share a hash.
            // Distinct transient instances with the same Id also share it, which is allowed.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.RevisionPoint|" + Id.ToString()).GetHashCode();
        }

        public virtual bool IsEntityTransient
        {
            // True when Version is 0.
            get { return Version == 0L; }
        }

        public virtual bool IsEntityPersistent
        {
            get { return Version > 0L; }
        }

        public virtual bool IsEntityDeleted
        {
            get { return Version < 0L; }
        }

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Keeping the latest session lets the hooks, validators and Remove act on the session
            // that loaded or saved the entity.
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
            // Setting the version to -1 makes IsEntityDeleted true while OnDelete runs, so the
            // VersionControlCommit setter ignores writes during deletion. If a validator or hook
            // throws, the old version is restored and the exception goes on, which is the only way
            // this class stops a delete; otherwise it returns NoVeto.
            long previousVersion = _version;
            _version = -1L;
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

        public static Func<RevisionPoint, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Forwards to the virtual Validate so that subclass overrides also run when the entity is
        /// validated through the interface.
        /// </summary>
        void IValidatable.Validate()
        {
            Validate();
        }

        /// <summary>
        /// Callback method invoked when a persistent instance is retrieved from the database.
        /// </summary>
        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// Callback method invoked when a persistent instance is about to be saved.
        /// </summary>
        protected virtual void OnSave()
        {
            // Stamps the type name only before the entity is first persisted; later saves keep the
            // stored value.
            if (!IsEntityPersistent)
            {
                _entityTypeName = GetType().Name;
            }
            // Runs after the type name is stamped, so saved hooks see it.
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

        /// <summary>
        /// Callback method invoked when a persistent instance is about to be updated in the database.
        /// </summary>
        protected virtual void OnUpdate()
        {
            if (!IsEntityPersistent)
            {
                _entityTypeName = GetType().Name;
            }
        }

        /// <summary>
        /// Callback method invoked when a persistent instance is about to be deleted from the database.
        /// </summary>
        protected virtual void OnDelete()
        {
            // Runs the validators before the deleted hooks, so a failing validator blocks
            // deletion. The ILifecycle OnDelete then restores the version.
            Validate();
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
        }

        /// <summary>
        /// Validates the entity with defined validation rules.
        /// </summary>
        public virtual void Validate()
        {
            if ( null != ValidationMethod )
            {
                string strMessage = string.Empty;
                // Each delegate in the chain is called on its own so that every return value is
                // kept. Calling the combined delegate directly would return only the last result.
                // Example: validators returning "A" and "B" give "A" + NewLine + "B". If all
                // return empty, nothing is thrown. "A" followed by "" gives "A" plus a trailing
                // NewLine.
                foreach (Func<RevisionPoint, ISession, string> invoke in ValidationMethod.GetInvocationList())
                {
                    strMessage += (string.IsNullOrEmpty(strMessage) ? "" : Environment.NewLine) + invoke(this, _session);
                }

                if (!string.IsNullOrEmpty(strMessage))
                {
                    throw new ValidationFailure(strMessage);
                }
            }
        }

        /// <summary>
        /// Deletes the entity from the session if it is persistent.
        /// </summary>
        public virtual void Remove()
        {
            // Does nothing for transient or already deleted instances. A persistent one needs a
            // session, because the delete is issued through _session.
            if (IsEntityPersistent)
            {
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }

        /// <summary>
        /// Method for adding validation method to RevisionPoint.
        /// </summary>
        public static void AddValidationMethod(Func<RevisionPoint, ISession, string> validationMethod)
        {
            // Delegate.Combine with a null chain returns the new delegate alone. Adding the same
            // delegate twice makes it run twice, and Delegate.Remove takes out its last
            // occurrence.
            ValidationMethod = (Func<RevisionPoint, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Method for removing validation method from RevisionPoint.
        /// </summary>
        public static void RemoveValidationMethod(Func<RevisionPoint, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<RevisionPoint, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public virtual Guid? SystemUuid
        {
            get { return _systemUuid; }
            set { _systemUuid = value; }
        }

        public virtual string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public static Action<ISession, RevisionPoint> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Method for adding deleted method to RevisionPoint.
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, RevisionPoint> deletedMethod)
        {
            DeletedMethod = (Action<ISession, RevisionPoint>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Method for removing deleted method from RevisionPoint.
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, RevisionPoint> deletedMethod)
        {
            DeletedMethod = (Action<ISession, RevisionPoint>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public static Action<ISession, RevisionPoint, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Method for adding updated method to RevisionPoint.
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, RevisionPoint, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, RevisionPoint, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Method for removing updated method from RevisionPoint.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<ISession, RevisionPoint, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, RevisionPoint, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public static Action<ISession, RevisionPoint> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Method for adding saved method to RevisionPoint.
        /// </summary>
        public static void AddSavedMethod(Action<ISession, RevisionPoint> savedMethod)
        {
            SavedMethod = (Action<ISession, RevisionPoint>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Method for removing saved method from RevisionPoint.
        /// </summary>
        public static void RemoveSavedMethod(Action<ISession, RevisionPoint> savedMethod)
        {
            SavedMethod = (Action<ISession, RevisionPoint>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public virtual long? DatabaseUserId
        {
            get { return _databaseUserId; }
            set
            {
                _databaseUserId = value;
                // Only DatabaseUserId and IsPublished notify the updated hooks, passing the
                // property name. The Time, Description, SystemUuid and UserName setters do not.
                InvokeUpdatedMethods("DatabaseUserId");
            }
        }

        public virtual bool? IsPublished
        {
            get { return _isPublished; }
            set
            {
                _isPublished = value;
                InvokeUpdatedMethods("IsPublished");
            }
        }

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Virtual so subclasses can add their own notification. Nothing runs when no updated
            // hook is registered.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }

        public virtual VersionControlCommit VersionControlCommit
        {
            get
            {
                VersionControlCommit result = null;
                // Returns the single linked commit or null. An NHibernate proxy is initialized if
                // still lazy and then unwrapped, so callers get the real VersionControlCommit
                // rather than the proxy.
                if (_versionControlCommit.Count > 0)
                {
                    result = _versionControlCommit[0];
                    NHibernate.Proxy.INHibernateProxy proxy = result as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        result = (VersionControlCommit)initializer.GetImplementation();
                    }
                }
                return result;
            }
            set
            {
                // Writes are ignored once the entity is deleted (negative version), including
                // while OnDelete is running.
                if (!IsEntityDeleted)
                {
                    if (value == null)
                    {
                        // The loop runs over a copy because removing from the list being
                        // enumerated would throw. Each removed commit is told to clear its own
                        // side.
                        foreach (VersionControlCommit commit in new List<VersionControlCommit>(_versionControlCommit))
                        {
                            _versionControlCommit.Remove(commit);
                            commit.SetRevisionPoint(null);
                        }
                    }
                    else
                    {
                        // Example: the list holds A and B is assigned. B is added and told about
                        // this point, giving [A, B]. The loop below then removes A and clears A's
                        // link, leaving [B]. Assigning the commit already held changes nothing.
                        if (!_versionControlCommit.Contains(value))
                        {
                            _versionControlCommit.Add(value);
                            value.SetRevisionPoint(this);
                        }
                        if (_versionControlCommit.Count > 1)
                        {
                            foreach (VersionControlCommit commit in new List<VersionControlCommit>(_versionControlCommit))
                            {
                                if (commit != value)
                                {
                                    _versionControlCommit.Remove(commit);
                                    commit.SetRevisionPoint(null);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts only this side of the link and never calls back into the commit, unlike the
        /// VersionControlCommit setter that calls SetRevisionPoint.
        /// </summary>
        protected internal virtual void SetVersionControlCommit(VersionControlCommit item)
        {
            if (item == null)
            {
                foreach (VersionControlCommit commit in new List<VersionControlCommit>(_versionControlCommit))
                {
                    _versionControlCommit.Remove(commit);
                }
            }
            else
            {
                if (!_versionControlCommit.Contains(item))
                {
                    _versionControlCommit.Add(item);
                }
                if (_versionControlCommit.Count > 1)
                {
                    foreach (VersionControlCommit commit in new List<VersionControlCommit>(_versionControlCommit))
                    {
                        // Another commit is dropped only if it is not deleted and still points to
                        // this revision point. For example, with [A, B] and item B, A is removed
                        // only while A.RevisionPoint equals this; otherwise both stay.
                        if (commit != item && !commit.IsEntityDeleted && Equals(commit.RevisionPoint))
                        {
                            _versionControlCommit.Remove(commit);
                        }
                    }
                }
            }
        }
    }
}
