/*
 * Records a dated working-time entry with internal and external cost figures, linked to one User
 * and one CostCenter, and hooks into NHibernate's classic ILifecycle callbacks. NHibernate enters
 * through the explicit ILifecycle methods, which store the session and delegate to the protected
 * virtual OnSave and OnDelete hooks. Those hooks, the validator and the property setters call
 * static handler chains registered through the Add/Remove methods. The setters for Date,
 * WorkingTime and the two cost fields report each write to the UpdatedMethod chain by property
 * name. Version tracks state (0 new, positive stored, negative deleted), and Remove needs a
 * session stored by an earlier callback.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Proxy;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("CostCenterWorkingTime")]
    public class CostCenterWorkingTime : ILifecycle, IValidatable
    {
        private long _id;
        /// <summary>
        /// Written in this class only by the delete callback; otherwise it is set from outside. Id
        /// and Version drive equality, hashing and the IsEntity* state.
        /// </summary>
        private long _version;
        private int _semanticVersion;
        private Guid _uuid;
        private bool _stub;
        private Guid _ouid;
        private DateTime _date;
        /// <summary>
        /// A plain long with no unit or range enforced by this class; any value, negative included,
        /// is stored as given.
        /// </summary>
        private long _workingTime;
        private Guid _cuid;
        /// <summary>
        /// The cost fields are doubles that this class never checks; any rule on them must come
        /// from a registered ValidationMethod.
        /// </summary>
        private double _internalCosts;
        private double _externalCosts;
        private User _user;
        private CostCenter _costCenter;
        /// <summary>
        /// Null until NHibernate calls one of the ILifecycle methods on this instance.
        /// </summary>
        protected ISession _session;

        public virtual long Id { get { return _id; } }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version { get { return _version; } }

        /// <summary>
        /// Increments only the semantic counter. Unlike the data setters below, it fires no update
        /// handlers and leaves Version alone.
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
                // Unlike the data setters, the identity setters skip equal values and never notify
                // UpdatedMethod.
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

        public virtual DateTime Date
        {
            get { return _date; }
            // The field is written before the handlers run, so they read the new Date. Handlers
            // fire even when the value is unchanged, and they get a null session if no lifecycle
            // callback has run yet.
            set
            {
                _date = value;
                InvokeUpdatedMethods("Date");
            }
        }

        public virtual long WorkingTime
        {
            get { return _workingTime; }
            // Same write-then-notify order as Date, passing "WorkingTime" as the name that
            // handlers receive.
            set
            {
                _workingTime = value;
                InvokeUpdatedMethods("WorkingTime");
            }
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
        public virtual double InternalCosts
        {
            get { return _internalCosts; }
            // Passes a literal property name; renaming the property does not update this string.
            set
            {
                _internalCosts = value;
                InvokeUpdatedMethods("InternalCosts");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual double ExternalCosts
        {
            get { return _externalCosts; }
            set
            {
                _externalCosts = value;
                InvokeUpdatedMethods("ExternalCosts");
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
            // Forces an uninitialized proxy to load and returns the underlying User, never the
            // proxy wrapper, so callers can rely on the concrete type.
            get { var proxy = _user as INHibernateProxy; if (proxy != null) { var init = proxy.HibernateLazyInitializer; if (init.IsUninitialized) init.Initialize(); return (User)init.GetImplementation(); } return _user; }
            set
            {
                // The object cast makes this a reference comparison: reassigning the same instance
                // is a no-op and fires no hooks. Otherwise the old User's remove hook runs, then
                // the field is set, then the new User's add hook runs.
                if (_user != (object)value)
                {
                    if ((object)_user != null)
                        _user.InternalRemoveItemFromCostCenterWorkingTimes(this);
                    _user = value;
                    if ((object)_user != null)
                        _user.InternalAddItemToCostCenterWorkingTimes(this);
                }
            }
        }

        public virtual CostCenter CostCenter
        {
            get { var proxy = _costCenter as INHibernateProxy; if (proxy != null) { var init = proxy.HibernateLazyInitializer; if (init.IsUninitialized) init.Initialize(); return (CostCenter)init.GetImplementation(); } return _costCenter; }
            set
            {
                // Mirrors the User setter for the CostCenter side; OnDelete relies on assigning
                // null here to detach the entry.
                if (_costCenter != (object)value)
                {
                    if ((object)_costCenter != null)
                        _costCenter.InternalRemoveItemFromCostCenterWorkingTimes(this);
                    _costCenter = value;
                    if ((object)_costCenter != null)
                        _costCenter.InternalAddItemToCostCenterWorkingTimes(this);
                }
            }
        }

        /// <summary>
        /// Same-object identity is used only when both sides are unsaved. Once either side has a
        /// nonzero Version, equality rests solely on Id.
        /// </summary>
        public override bool Equals(object obj)
        {
            var entity = obj as CostCenterWorkingTime;
            if (entity == null)
                return false;
            if (IsEntityTransient && entity.IsEntityTransient)
                return this == (object)entity;
            return Id == entity.Id;
        }

        public static bool operator ==(CostCenterWorkingTime item1, CostCenterWorkingTime item2)
        {
            // ?. short-circuits on a null left operand and ?? then tests whether the right side is
            // null too, so null == null is true and null == entry is false.
            return item1?.Equals(item2) ?? ((object)item2 == null);
        }

        public static bool operator !=(CostCenterWorkingTime item1, CostCenterWorkingTime item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // Hashes a fixed type prefix joined with Id; for Id 7 the hashed string ends in
            // "CostCenterWorkingTime|7". Only Id feeds the hash, so an instance's hash follows its
            // Id.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterWorkingTime|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// For example, Version 5 reads as persistent, while the -1 set during OnDelete reads as
        /// deleted.
        /// </summary>
        public virtual bool IsEntityTransient { get { return Version == 0; } }
        public virtual bool IsEntityPersistent { get { return Version > 0; } }
        public virtual bool IsEntityDeleted { get { return Version < 0; } }

        #region lifecycle methods (not for public use)
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (_session != s) _session = s;
            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (_session != s) _session = s;
            // Runs the identity defaults and the saved handlers before returning; an exception
            // from them aborts the save rather than a veto doing so.
            OnSave();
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
            // Marks the entry deleted for the duration of OnDelete. If validation or a handler
            // throws, the saved Version is restored and the exception is rethrown with its
            // original stack.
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
        #endregion

        #region Events
        private static Func<CostCenterWorkingTime, ISession, string> _validationMethod;
        /// <summary>
        /// Static, so handlers added here run for every CostCenterWorkingTime in the process. The
        /// setter exchanges the field atomically with Interlocked.Exchange.
        /// </summary>
        public static Func<CostCenterWorkingTime, ISession, string> ValidationMethod { get => _validationMethod; private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value); }

        public static void AddValidationMethod(Func<CostCenterWorkingTime, ISession, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<CostCenterWorkingTime, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        private static Action<ISession, CostCenterWorkingTime> _deletedMethod;
        public static Action<ISession, CostCenterWorkingTime> DeletedMethod { get => _deletedMethod; private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }

        public static void AddDeletedMethod(Action<ISession, CostCenterWorkingTime> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<ISession, CostCenterWorkingTime> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        private static Action<ISession, CostCenterWorkingTime> _savedMethod;
        public static Action<ISession, CostCenterWorkingTime> SavedMethod { get => _savedMethod; private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value); }

        public static void AddSavedMethod(Action<ISession, CostCenterWorkingTime> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<ISession, CostCenterWorkingTime> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        private static Action<ISession, CostCenterWorkingTime, string> _updatedMethod;
        /// <summary>
        /// Update handlers take a third argument, the property name that InvokeUpdatedMethods
        /// passes in.
        /// </summary>
        public static Action<ISession, CostCenterWorkingTime, string> UpdatedMethod { get => _updatedMethod; private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }

        public static void AddUpdatedMethod(Action<ISession, CostCenterWorkingTime, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<ISession, CostCenterWorkingTime, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Invokes the whole update chain with the stored session and the given name; with no
            // handlers registered it returns without effect.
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
            // An empty Uuid gets a new Guid, and an empty Cuid then copies it. For example, a new
            // entry saved with neither set ends with Cuid == Uuid, while explicit values are kept.
            if (_uuid == Guid.Empty)
                _uuid = Guid.NewGuid();
            if (_cuid == Guid.Empty)
                _cuid = _uuid;
            // Saved handlers run only after both ids are set.
            if (SavedMethod != null)
                SavedMethod(_session, this);
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDelete()
        {
            // Order matters: validate, notify the deleted handlers, then clear CostCenter and User
            // through their setters so each owner's remove hook runs. A validation failure stops
            // everything before any handler runs or anything is unlinked.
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
                // Every validator runs even after one has failed. Once the message is non-empty,
                // each further result is appended after a newline. With validators returning "A"
                // and "B", msg becomes "A" + NewLine + "B" and ValidationFailure is thrown;
                // results that are all null or empty pass.
                foreach (var item in ValidationMethod.GetInvocationList().Cast<Func<CostCenterWorkingTime, ISession, string>>())
                    msg += (string.IsNullOrEmpty(msg) ? "" : Environment.NewLine) + item(this, _session);

                if (!string.IsNullOrEmpty(msg))
                    throw new ValidationFailure(msg);
            }
        }
        #endregion

        #region Removers
        public virtual void Remove()
        {
            // Unsaved or deleted entries are skipped silently, and a persistent one without a
            // session throws. Otherwise the stored session deletes it, and NHibernate then calls
            // ILifecycle.OnDelete, which validates and detaches.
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
