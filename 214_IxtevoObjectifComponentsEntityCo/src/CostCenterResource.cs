/*
 * Models a link entity that ties one User to one CostCenter and takes part in NHibernate's classic
 * ILifecycle callbacks. NHibernate calls the explicit ILifecycle methods, which store the current
 * ISession in _session and forward to the protected virtual hooks OnLoad, OnSave, OnUpdate and
 * OnDelete. Those hooks run static handler chains registered through the Add/Remove methods, and
 * because the chains are static, a handler added once applies to every instance. The Version field
 * encodes state: 0 means transient, positive means persistent, and OnDelete forces it to -1 while
 * deletion runs. Remove works only after a lifecycle callback has stored a session.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Proxy;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("CostCenterResource")]
    public class CostCenterResource : ILifecycle, IValidatable
    {
        /// <summary>
        /// _id and _version have no setters. Apart from OnDelete writing _version, both are filled
        /// from outside this class, and Equals, GetHashCode and the IsEntity* flags all read them.
        /// </summary>
        private long _id;
        private long _version;
        private int _semanticVersion;
        private Guid _uuid;
        private bool _stub;
        private Guid _ouid;
        private Guid _cuid;
        private User _user;
        private CostCenter _costCenter;
        /// <summary>
        /// Set only inside the ILifecycle callbacks. Until NHibernate has loaded, saved, updated or
        /// deleted this instance it stays null, and handlers reached through InvokeUpdatedMethods
        /// or Validate then receive null.
        /// </summary>
        protected ISession _session;

        public virtual long Id { get { return _id; } }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version { get { return _version; } }

        /// <summary>
        /// The only writer of _semanticVersion in this class; it leaves Version and the IsEntity*
        /// state unchanged.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion { get { return _semanticVersion; } }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Uuid
        {
            get { return _uuid; }
            set
            {
                if (_uuid == value)
                    return;
                _uuid = value;
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set
            {
                if (_ouid == value)
                    return;
                _ouid = value;
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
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

        public virtual User User
        {
            // Unwraps a lazy NHibernate proxy. An uninitialized reference is loaded first, and the
            // real User implementation is returned rather than the proxy, so type checks and casts
            // on the result see the concrete class.
            get { var proxy = _user as INHibernateProxy; if (proxy != null) { var init = proxy.HibernateLazyInitializer; if (init.IsUninitialized) init.Initialize(); return (User)init.GetImplementation(); } return _user; }
            set
            {
                // The object cast makes this a reference comparison, so assigning the same
                // instance does nothing, while any other instance is relinked. The old owner's
                // remove hook runs before the field changes and the new owner's add hook runs
                // after it.
                if (_user != (object)value)
                {
                    if ((object)_user != null)
                        _user.InternalRemoveItemFromCostCenterResources(this);
                    _user = value;
                    if ((object)_user != null)
                        _user.InternalAddItemToCostCenterResources(this);
                }
            }
        }

        public virtual CostCenter CostCenter
        {
            get { var proxy = _costCenter as INHibernateProxy; if (proxy != null) { var init = proxy.HibernateLazyInitializer; if (init.IsUninitialized) init.Initialize(); return (CostCenter)init.GetImplementation(); } return _costCenter; }
            set
            {
                // Same relink order as User: detach from the old CostCenter, assign, then attach
                // to the new one. Assigning null only detaches.
                if (_costCenter != (object)value)
                {
                    if ((object)_costCenter != null)
                        _costCenter.InternalRemoveItemFromCostCenterResources(this);
                    _costCenter = value;
                    if ((object)_costCenter != null)
                        _costCenter.InternalAddItemToCostCenterResources(this);
                }
            }
        }

        /// <summary>
        /// Two transient instances (Version 0) are equal only when they are the same object. In
        /// every other case Ids decide, so a transient instance compared with a persistent one is
        /// also compared by Id.
        /// </summary>
        public override bool Equals(object obj)
        {
            var entity = obj as CostCenterResource;
            if (entity == null)
                return false;
            // Casting one side to object selects reference equality here instead of recursing into
            // the overloaded == below.
            if (IsEntityTransient && entity.IsEntityTransient)
                return this == (object)entity;
            return Id == entity.Id;
        }

        public static bool operator ==(CostCenterResource item1, CostCenterResource item2)
        {
            // A null left side yields true only when the right side is also null; otherwise Equals
            // decides, so null == x never throws.
            return item1?.Equals(item2) ?? ((object)item2 == null);
        }

        public static bool operator !=(CostCenterResource item1, CostCenterResource item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // Hashes the type-qualified name joined with Id. For Id 42 the hashed string ends in
            // "CostCenterResource|42", so instances that share an Id value hash alike.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterResource|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// Version encodes state: 0 is transient, above 0 is persistent, below 0 is deleted
        /// (OnDelete sets -1).
        /// </summary>
        public virtual bool IsEntityTransient { get { return Version == 0; } }
        public virtual bool IsEntityPersistent { get { return Version > 0; } }
        public virtual bool IsEntityDeleted { get { return Version < 0; } }

        #region lifecycle methods (not for public use)
        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Each callback refreshes the stored session, so later handlers and Remove use the
            // session that last touched this instance.
            if (_session != s) _session = s;
            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (_session != s) _session = s;
            OnSave();
            // This method never vetoes; only an exception thrown from OnSave stops the save.
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (_session != s) _session = s;
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (_session != s) _session = s;
            // Version is set to -1 before OnDelete runs, so IsEntityDeleted is already true inside
            // validation and the deleted handlers. If any of them throws, the previous Version is
            // restored and the exception propagates.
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
        #endregion

        #region Events
        private static Func<CostCenterResource, ISession, string> _validationMethod;
        /// <summary>
        /// The handler chains are static multicast delegates shared by every instance. The private
        /// setter swaps the field with Interlocked.Exchange, and Add/Remove combine or strip one
        /// handler through += and -=. Removing a handler that was never registered leaves the chain
        /// unchanged.
        /// </summary>
        public static Func<CostCenterResource, ISession, string> ValidationMethod { get => _validationMethod; private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value); }

        public static void AddValidationMethod(Func<CostCenterResource, ISession, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<CostCenterResource, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        private static Action<ISession, CostCenterResource> _deletedMethod;
        public static Action<ISession, CostCenterResource> DeletedMethod { get => _deletedMethod; private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }

        public static void AddDeletedMethod(Action<ISession, CostCenterResource> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<ISession, CostCenterResource> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        private static Action<ISession, CostCenterResource> _savedMethod;
        public static Action<ISession, CostCenterResource> SavedMethod { get => _savedMethod; private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value); }

        public static void AddSavedMethod(Action<ISession, CostCenterResource> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<ISession, CostCenterResource> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        private static Action<ISession, CostCenterResource, string> _updatedMethod;
        public static Action<ISession, CostCenterResource, string> UpdatedMethod { get => _updatedMethod; private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }

        public static void AddUpdatedMethod(Action<ISession, CostCenterResource, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<ISession, CostCenterResource, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Passes the stored session, which is null until a lifecycle callback has run, and
            // does nothing when no handler is registered.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }
        #endregion

        #region Validation
        void IValidatable.Validate()
        {
            Validate();
        }
        #endregion

        #region Lifecycle methods
        protected virtual void OnLoad()
        {
        }

        protected virtual void OnSave()
        {
            // Identity fields are filled before SavedMethod runs so handlers see them. An empty
            // Uuid gets a fresh Guid, and an empty Cuid copies Uuid, so a new instance ends with
            // Cuid equal to Uuid unless Cuid was set beforehand.
            if (_uuid == Guid.Empty)
                _uuid = Guid.NewGuid();
            if (_cuid == Guid.Empty)
                _cuid = _uuid;
            if (SavedMethod != null)
                SavedMethod(_session, this);
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDelete()
        {
            // Validation comes first, so a failing rule throws before any deleted handler runs or
            // any link is cleared. The links are cleared through the property setters so the
            // CostCenter and User remove hooks fire.
            Validate();
            if (DeletedMethod != null)
                DeletedMethod(_session, this);
            this.CostCenter = null;
            this.User = null;
        }

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string msg = string.Empty;
                // Every handler runs, in registration order, and the results are joined with
                // newlines. For example, handlers returning null then "No user" give msg "No user"
                // and a ValidationFailure, while results that are all null or empty pass. An empty
                // result that follows a non-empty one still appends a newline.
                foreach (var item in ValidationMethod.GetInvocationList().Cast<Func<CostCenterResource, ISession, string>>())
                    msg += (string.IsNullOrEmpty(msg) ? "" : Environment.NewLine) + item(this, _session);

                if (!string.IsNullOrEmpty(msg))
                    throw new ValidationFailure(msg);
            }
        }
        #endregion

        #region Removers
        public virtual void Remove()
        {
            // Only persistent instances are deleted; transient or already deleted ones are
            // ignored. The session comes from the last lifecycle callback, not from the caller.
            if (IsEntityPersistent)
            {
                if (_session == null)
                    throw new Exception("_session is null.");

                _session.Delete(this);
            }
        }
        #endregion
    }
}
