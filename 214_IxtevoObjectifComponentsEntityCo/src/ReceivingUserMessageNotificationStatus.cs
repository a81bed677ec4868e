/*
 * Holds received, read and external-notification flags that link a DatabaseUser and a Message, as
 * an NHibernate entity using the classic ILifecycle and IValidatable callbacks. NHibernate calls
 * the explicit interface methods, which store the session in _session and forward to protected
 * virtual hooks. Those hooks run static handler chains that other code registers for validation,
 * save, update and delete. The version field also tells the entity's state: 0 is transient, a
 * positive value is persistent, and -1 is set while a delete is under way. The Message setter
 * keeps the message's status collection in sync, and deletion detaches both references.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Criterion;
    using NHibernate.Linq;
    using NHibernate.Proxy;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    [SemanticEntityName("ReceivingUserMessageNotificationStatus")]
    public class ReceivingUserMessageNotificationStatus : NHibernate.Classic.ILifecycle, NHibernate.Classic.IValidatable
    {
        /// <summary>
        /// _id and _version have no setters in this class. Only the delete callback below writes
        /// _version.
        /// </summary>
        private long _id;
        private long _version;
        private int _semanticVersion;
        private bool _stub;
        private System.Guid _uuid;
        private bool _wasReceived;
        private System.Guid _ouid;
        private bool _wasRead;
        private bool _wasNotifiedExternally;
        private System.Guid _cuid;
        private DatabaseUser _receivedByUser;
        private Message _message;
        #pragma warning restore
        /// <summary>
        /// This is stored by each lifecycle callback and stays null until one of them runs, so
        /// Remove throws on a persistent instance that has no stored session.
        /// </summary>
        protected NHibernate.ISession _session;
        #region Properties
        public virtual long Id 
        { 
            get
            {
                return _id;
            }
        }
        /// <summary>QueryAccessRestrictionKind.NoAccess</summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version 
        { 
            get
            {
                return _version;
            }
        }
        /// <summary>
        /// Bumps the counter read through SemanticVersion. No other code in this class changes it.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;
        }
        /// <summary>QueryAccessRestrictionKind.NoAccess</summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion 
        { 
            get
            {
                return _semanticVersion;
            }
        }
        /// <summary>QueryAccessRestrictionKind.NoAccess</summary>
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
        /// <summary>QueryAccessRestrictionKind.ReadOnly</summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Uuid 
        { 
            get
            {
                return _uuid;
            }
            set
            {
                // Equal values return early. None of the Guid setters raise update handlers.
                if (_uuid == value)
                {
                    return;
                }
                _uuid = value;
            }
        }
        /// <summary>
        /// QueryAccessRestrictionKind.ReadWrite
        /// AttributeKind.Stored
        /// </summary>
        public virtual bool WasReceived
        {
            get
            {
                return _wasReceived;
            }
            set
            {
                // Raises the update handlers with the property name on every assignment, even when
                // the value is unchanged. The WasRead and WasNotifiedExternally setters behave the
                // same way.
                _wasReceived = value;
                InvokeUpdatedMethods("WasReceived");
            }
        }
        /// <summary>QueryAccessRestrictionKind.ReadOnly</summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Ouid 
        { 
            get
            {
                return _ouid;
            }
            set
            {
                if (_ouid == value)
                {
                    return;
                }
                _ouid = value;
            }
        }
        /// <summary>
        /// QueryAccessRestrictionKind.ReadWrite
        /// AttributeKind.Stored
        /// </summary>
        public virtual bool WasRead
        {
            get
            {
                return _wasRead;
            }
            set
            {
                _wasRead = value;
                InvokeUpdatedMethods("WasRead");
            }
        }
        /// <summary>
        /// QueryAccessRestrictionKind.ReadWrite
        /// AttributeKind.Stored
        /// </summary>
        public virtual bool WasNotifiedExternally
        {
            get
            {
                return _wasNotifiedExternally;
            }
            set
            {
                _wasNotifiedExternally = value;
                InvokeUpdatedMethods("WasNotifiedExternally");
            }
        }
        /// <summary>QueryAccessRestrictionKind.ReadOnly</summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Cuid 
        { 
            get
            {
                return _cuid;
            }
            set
            {
                if (_cuid == value)
                {
                    return;
                }
                _cuid = value;
            }
        }
        public virtual DatabaseUser ReceivedByUser
        {
            get
            {
                // When the field holds an NHibernate proxy, it is initialized if needed and the
                // real DatabaseUser is returned in place of the proxy. A plain object or null is
                // returned unchanged.
                INHibernateProxy proxy = _receivedByUser as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (DatabaseUser)initializer.GetImplementation();
                }
                return _receivedByUser;
            }
            set
            {
                if (_receivedByUser != value)
                {
                    _receivedByUser = value;
                }
            }
        }
        public virtual Message Message
        {
            get
            {
                INHibernateProxy proxy = _message as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (Message)initializer.GetImplementation();
                }
                return _message;
            }
            set
            {
                // When the value differs, this record is first removed from the old message's
                // collection and then added to the new one's, so both ends of the association
                // match. Null only detaches.
                if (_message != value)
                {
                    if (_message != null)
                    {
                        _message.InternalRemoveItemFromReceivingUserMessageNotificationStatus(this);
                    }
                    _message = value;
                    if (_message != null)
                    {
                        _message.InternalAddItemToReceivingUserMessageNotificationStatus(this);
                    }
                }
            }
        }
        #endregion
        #region OOA Constructors
        public ReceivingUserMessageNotificationStatus()
            : base()
        {
        }
        #endregion
        #region Logic
        public override bool Equals(object obj)
        {
            var other = obj as ReceivingUserMessageNotificationStatus;
            if (other == null)
            {
                return(false);
            }
            // Two transient instances (both at Version 0) are equal only when they are the same
            // object. In every other case Ids are compared, so two objects loaded separately with
            // Id 7 are equal.
            if (IsEntityTransient && other.IsEntityTransient)
            {
                return(ReferenceEquals(this, other));
            }
            else
            {
                return Id == other.Id;
            }
        }
        public static bool operator ==(ReceivingUserMessageNotificationStatus item1, ReceivingUserMessageNotificationStatus item2)
        {
            // A null left side equals only a null right side. Otherwise Equals decides, and it
            // returns false for a null argument.
            if (!ReferenceEquals(item1, null))
            {
                return(item1.Equals(item2));
            }
            else
            {
                return(ReferenceEquals(item2, null));
            }
        }
        public static bool operator !=(ReceivingUserMessageNotificationStatus item1, ReceivingUserMessageNotificationStatus item2)
        {
            return(!(item1 == item2));
        }
        public override int GetHashCode()
        {
            // Hashes the full type name joined with the Id, so Id 42 hashes the text ending in
            // "|42". Instances that Equals treats as equal therefore share a hash.
            return(typeof(ReceivingUserMessageNotificationStatus).FullName + "|" + Id).GetHashCode();
        }
        public virtual bool IsEntityTransient
        {
            get
            {
                // Version alone decides the state: 0 means transient, a positive value means
                // persistent, and a negative value means deleted. Only the delete callback sets it
                // negative.
                return Version == 0;
            }
        }
        public virtual bool IsEntityPersistent
        {
            get
            {
                return Version > 0;
            }
        }
        public virtual bool IsEntityDeleted
        {
            get
            {
                return Version < 0;
            }
        }
        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            // NHibernate passes its session to each callback, and the stored reference is replaced
            // when it differs. Handlers and Remove therefore use the session that last ran a
            // callback.
            if (!object.ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnLoad();
        }
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            if (!object.ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnSave();
            // NoVeto is always returned, so the save goes ahead unless OnSave throws.
            return (NHibernate.Classic.LifecycleVeto.NoVeto);
        }
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            if (!object.ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnUpdate();
            return (NHibernate.Classic.LifecycleVeto.NoVeto);
        }
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
        {
            if (!object.ReferenceEquals(_session, s))
            {
                _session = s;
            }
            // The version is set to -1 before the hooks run, so IsEntityDeleted is true inside
            // OnDelete and inside the delete handlers. If any of them throws, for example a
            // ValidationFailure from Validate, the previous version is restored and the exception
            // is rethrown, so the entity still counts as persistent.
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
            return (NHibernate.Classic.LifecycleVeto.NoVeto);
        }
        /// <summary>
        /// The handler chains are static, shared by every instance of this type, and null until
        /// something is added. Setters publish a new chain with an atomic exchange.
        /// </summary>
        private static Func<ReceivingUserMessageNotificationStatus, NHibernate.ISession, string> _validationMethod;
        public static Func<ReceivingUserMessageNotificationStatus, NHibernate.ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        /// <summary>
        /// Appends to the chain. A null chain simply becomes the added delegate, and adding the
        /// same delegate twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<ReceivingUserMessageNotificationStatus, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (Func<ReceivingUserMessageNotificationStatus, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        public static void RemoveValidationMethod(Func<ReceivingUserMessageNotificationStatus, NHibernate.ISession, string> validationMethod)
        {
            // Removes the last matching entry. Removing the only entry leaves null, and removing a
            // delegate that is not in the chain has no effect.
            ValidationMethod = (Func<ReceivingUserMessageNotificationStatus, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        private static Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus> _deletedMethod;
        public static Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus> DeletedMethod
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
        public static void AddDeletedMethod(Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        public static void RemoveDeletedMethod(Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        private static Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus, string> _updatedMethod;
        public static Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus, string> UpdatedMethod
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
        public static void AddUpdatedMethod(Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        private static Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus> _savedMethod;
        public static Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus> SavedMethod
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
        public static void AddSavedMethod(Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus>)Delegate.Combine(SavedMethod, savedMethod);
        }
        public static void RemoveSavedMethod(Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, ReceivingUserMessageNotificationStatus> )Delegate.Remove(SavedMethod, savedMethod);
        }
        void NHibernate.Classic.IValidatable.Validate()
        {
            // NHibernate's validation call is routed to the public virtual Validate, so an
            // override in a subclass serves both callers.
            Validate();
        }
        protected virtual void OnLoad()
        {
        }
        protected virtual void OnSave()
        {
            // On save, an empty Uuid gets a new Guid and an empty Cuid copies the Uuid, while
            // values set earlier are kept. For example, a new entity with both empty ends with
            // Cuid equal to the freshly made Uuid.
            if (_uuid == Guid.Empty)
            {
                _uuid = Guid.NewGuid();
            }
            if (_cuid == Guid.Empty)
            {
                _cuid = _uuid;
            }
            // Save handlers run after the ids are filled in, so they see the final Uuid and Cuid.
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }
        protected virtual void OnUpdate()
        {
        }
        protected virtual void OnDelete()
        {
            // Validation runs first, so a failing validator stops the delete before any delete
            // handler runs or any reference is cleared.
            Validate();
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            // Clearing Message through its setter removes this record from the message's
            // collection. ReceivedByUser is only set to null.
            Message = null;
            ReceivedByUser = null;
        }
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string validationErrorText = string.Empty;
                // Each validator is called in turn and its result is appended, with a newline in
                // front once the text is non-empty. For example, results "", "X" and "Y" build
                // "X\nY". Any non-empty total is thrown as a ValidationFailure, and all-empty or
                // null results let validation pass.
                foreach (Func<ReceivingUserMessageNotificationStatus, NHibernate.ISession, string> validation in ValidationMethod.GetInvocationList().Cast<Func<ReceivingUserMessageNotificationStatus, NHibernate.ISession, string>>())
                {
                    validationErrorText += (string.IsNullOrEmpty(validationErrorText) ? string.Empty : Environment.NewLine) + validation(this, _session);
                }
                if (!string.IsNullOrEmpty(validationErrorText))
                {
                    throw new NHibernate.Classic.ValidationFailure(validationErrorText);
                }
            }
        }
        public virtual void Remove()
        {
            // Only persistent instances are deleted through the stored session. A transient or
            // deleted instance is left alone without error, and a persistent one with no stored
            // session throws.
            if (IsEntityPersistent)
            {
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Runs the update handlers with the property name. The flag setters call this, and
            // subclasses can override it to add their own chains.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }
        #endregion
    }
}
