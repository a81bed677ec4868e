/*
 * Persists a link between two FunctionalScope instances, one including and one included. Setting
 * either reference removes the link from the old scope's matching list and adds it to the new
 * scope's list through the scope's Internal add/remove methods, so both sides stay in step.
 * NHibernate lifecycle callbacks store the calling session, assign identifiers on save, mark
 * deletion through a negative version, and run static hook chains that callers register through
 * the Add/Remove methods. The version field encodes state: 0 is transient, above 0 is persistent,
 * below 0 is deleted.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Proxy;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Ixtevo.RiaFramework.RiaEntityAttributes;


    #region FunctionalScopeComposition

    [SemanticEntityName("FunctionalScopeComposition")]
    public class FunctionalScopeComposition : ILifecycle, IValidatable
    {
        private long _id;
        /// <summary>
        /// Only read here; OnDelete sets it to -1 temporarily, and the Foundation properties derive
        /// transient, persistent and deleted states from its sign.
        /// </summary>
        private long _version;
        /// <summary>
        /// Kept apart from _version and changed only by Touch.
        /// </summary>
        private int _semanticVersion;
        private System.Guid _uuid;
        private bool _stub;
        private System.Guid _cuid;
        private System.Guid _ouid;

        private FunctionalScope _includedFunctionalScope;
        private FunctionalScope _includingFunctionalScope;
        /// <summary>
        /// Stays null until NHibernate calls a lifecycle callback, so hooks and Remove see null on
        /// an object that no session has handled yet.
        /// </summary>
        protected ISession _session;

        #region Validation

        /// <summary>
        /// One static chain shared by every instance; Validate calls its members one by one instead
        /// of invoking the chain as a whole.
        /// </summary>
        private static Func<FunctionalScopeComposition, ISession, string> _validationMethod;
        public static Func<FunctionalScopeComposition, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The setter is private, so the chain changes only through the Add and Remove
                // methods.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        public static void AddValidationMethod(Func<FunctionalScopeComposition, ISession, string> validationMethod)
        {
            // Combine with a null chain returns the new delegate alone; adding A then B gives a
            // chain that runs A before B.
            ValidationMethod = (Func<FunctionalScopeComposition, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<FunctionalScopeComposition, ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching entry; removing the only member leaves null,
            // which turns off validation.
            ValidationMethod = (Func<FunctionalScopeComposition, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        #endregion Validation

        #region Deleted

        private static Action<ISession, FunctionalScopeComposition> _deletedMethod;
        public static Action<ISession, FunctionalScopeComposition> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// These hooks run inside OnDelete after validation and before both scope references are
        /// cleared.
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, FunctionalScopeComposition> deletedMethod)
        {
            DeletedMethod = (Action<ISession, FunctionalScopeComposition>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, FunctionalScopeComposition> deletedMethod)
        {
            DeletedMethod = (Action<ISession, FunctionalScopeComposition>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion Deleted

        #region Updated

        private static Action<ISession, FunctionalScopeComposition, string> _updatedMethod;
        public static Action<ISession, FunctionalScopeComposition, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        /// These hooks receive the property name passed to InvokeUpdatedMethods.
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, FunctionalScopeComposition, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, FunctionalScopeComposition, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, FunctionalScopeComposition, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, FunctionalScopeComposition, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion Updated

        #region Saved

        private static Action<ISession, FunctionalScopeComposition> _savedMethod;
        public static Action<ISession, FunctionalScopeComposition> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// These hooks run at the end of OnSave, after the UUID and CUID have been filled in.
        /// </summary>
        public static void AddSavedMethod(Action<ISession, FunctionalScopeComposition> savedMethod)
        {
            SavedMethod = (Action<ISession, FunctionalScopeComposition>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, FunctionalScopeComposition> savedMethod)
        {
            SavedMethod = (Action<ISession, FunctionalScopeComposition>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion Saved

        public FunctionalScopeComposition() : base() { }

        public virtual long Id
        {
            get
            { 
                return _id;
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get
            { 
                return _version;
            }
        }

        public virtual void Touch()
        {
            _semanticVersion++;
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get
            { 
                return _semanticVersion;
            }
        }
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Uuid
        {
            get
            { 
                return _uuid;
            }
            set
            {
                _uuid = value;
            }
        }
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
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Cuid
        {
            get
            { 
                return _cuid;
            }
            set
            {
                // Leaves the field untouched when the value is unchanged.
                if (_cuid == value) {
                    return;
                }
                _cuid = value;
            }
        }
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid Ouid
        {
            get
            { 
                return _ouid;
            }
            set
            {
                _ouid = value;
            }
        }
        #region IncludedFunctionalScope

        /// <summary>
        /// Gets or sets the IncludedFunctionalScope.
        /// </summary>
        /// <value>(FunctionalScope)</value>
        public virtual FunctionalScope IncludedFunctionalScope 
        { 
            get	
            {
                // Unwraps an NHibernate proxy and loads it if it is still uninitialized, so
                // callers get the real FunctionalScope; the field itself keeps holding the proxy.
                INHibernateProxy proxiedField = _includedFunctionalScope as INHibernateProxy;
                if (proxiedField != null)
                {
                    ILazyInitializer lazyInitializer = proxiedField.HibernateLazyInitializer;
                    if (lazyInitializer.IsUninitialized)
                    {
                        lazyInitializer.Initialize();
                    }
                    return (FunctionalScope)lazyInitializer.GetImplementation();
                }

                return _includedFunctionalScope;
            }
            set 
            {
                // Only a change of reference updates the lists: moving the link from scope A to
                // scope B removes it from A's IncludingFunctionalScopes and adds it to B's.
                // Setting null only removes. FunctionalScope.AddItemToIncludingFunctionalScopes
                // routes through this setter, so it is the one public path that edits that list.
                if (_includedFunctionalScope != value) 
                {
                    if (_includedFunctionalScope != null) 
                    {
                        // The scope's internal remove does nothing when that scope is already
                        // marked deleted.
                        _includedFunctionalScope.InternalRemoveItemFromIncludingFunctionalScopes(this);
                    }
                    _includedFunctionalScope = value;
                    if (_includedFunctionalScope != null) 
                    {
                        _includedFunctionalScope.InternalAddItemToIncludingFunctionalScopes(this);
                    }
               }
            }
        }
        #endregion IncludedFunctionalScope

        #region IncludingFunctionalScope

        /// <summary>
        /// Gets or sets the IncludingFunctionalScope.
        /// </summary>
        /// <value>(FunctionalScope)</value>
        public virtual FunctionalScope IncludingFunctionalScope 
        { 
            get	
            {
                INHibernateProxy proxiedField = _includingFunctionalScope as INHibernateProxy;
                if (proxiedField != null)
                {
                    ILazyInitializer lazyInitializer = proxiedField.HibernateLazyInitializer;
                    if (lazyInitializer.IsUninitialized)
                    {
                        lazyInitializer.Initialize();
                    }
                    return (FunctionalScope)lazyInitializer.GetImplementation();
                }

                return _includingFunctionalScope;
            }
            set 
            {
                // Mirror of the IncludedFunctionalScope setter, keeping the old and new scopes'
                // IncludedFunctionalScopes lists in step.
                if (_includingFunctionalScope != value) 
                {
                    if (_includingFunctionalScope != null) 
                    {
                        _includingFunctionalScope.InternalRemoveItemFromIncludedFunctionalScopes(this);
                    }
                    _includingFunctionalScope = value;
                    if (_includingFunctionalScope != null) 
                    {
                        _includingFunctionalScope.InternalAddItemToIncludedFunctionalScopes(this);
                    }
               }
            }
        }
        #endregion IncludingFunctionalScope

        public override bool Equals(object obj)
        {
            FunctionalScopeComposition other = obj as FunctionalScopeComposition;
            // Casting to object avoids the overloaded == operator, which would call Equals again.
            if ((object)other == null)
            {
                return false;
            }

            //take requested ids into account
            if (this.IsEntityTransient && other.IsEntityTransient){
                // Two transient objects are equal only when they are the same instance; the cast
                // to object makes this a plain reference comparison. If only one is transient, the
                // Id comparison below decides.
                return other == (object)this;
            }

            //take identity columns into account
            return this.Id == other.Id;

        }

        public static bool operator == (FunctionalScopeComposition item1, FunctionalScopeComposition item2)
        {
          
            // A non-null left side defers to Equals; a null left side is equal only to another
            // null.
            if ((object)item1 != null) return item1.Equals(item2);

            return ((object)item2 == null);
           
        }

        public static bool operator != (FunctionalScopeComposition item1, FunctionalScopeComposition item2)
        {
            return !(item1 == item2);
        }

        /// <returns>A hash code for the current <see cref="FunctionalScopeComposition"/></returns>
        public override int GetHashCode()
        {
            // Uses only the type name and Id; for Id 42 it hashes the type name followed by "|42",
            // so objects that Equals treats as equal by Id share a hash.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.FunctionalScopeComposition" + "|" + Id).GetHashCode();
        }

        #region Foundation

        public virtual bool IsEntityTransient
        {
            get
            {
                // Version 0 is read as never saved.
                return Version == 0;
            }
        }
        public virtual bool IsEntityPersistent {
            get 
            {
                return Version > 0;
            }
        }

        public virtual bool IsEntityDeleted {
            get 
            {
                return Version < 0;
            }
        }
        #endregion Foundation

        #region NHibernate Filfillment
        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Each callback records the session that invoked it, so later hooks and Remove use the
            // most recent session.
            if (_session != s)
            {
                _session = s;
            }
            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (_session != s)
            {
                _session = s;
            }
            OnSave();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (_session != s)
            {
                _session = s;
            }
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (_session != s)
            {
                _session = s;
            }
            // The version is set to -1 before OnDelete runs, so IsEntityDeleted is already true
            // while hooks run and references are cleared.
            long previousVersion = _version;
            _version = -1;
            try
            {
                OnDelete();
            }
            catch
            {
                // If validation or a hook throws, the old version is restored so the object is not
                // left marked deleted, and the exception is rethrown.
                _version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }
        #endregion NHibernate Filfillment

        
        void IValidatable.Validate()
        {
            Validate();
        }

        protected virtual void OnLoad()
        {
        }
        protected virtual void OnSave()
        {
            //Initialize the UUID if it was not set before.
            if (_uuid == Guid.Empty)
            {
                _uuid = Guid.NewGuid();
            }
            if (_cuid == Guid.Empty)
            {
                _cuid = _uuid;
            }
            if (SavedMethod != null){
                SavedMethod(_session, this);
            }
        }
        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDelete()
        {
            // A ValidationFailure here aborts the delete; the catch in ILifecycle.OnDelete
            // restores the version.
            Validate();
            if (DeletedMethod != null){
                DeletedMethod(_session, this);
            }
            // Clearing both references through the setters removes this link from both scopes'
            // lists unless a scope is itself marked deleted.
            IncludingFunctionalScope = null;
            IncludedFunctionalScope = null;
        }
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string error = string.Empty;
                // Messages are joined by newlines, and a newline is added only once the text is
                // non-empty: validators returning "", "A", "B" give "A" and "B" on separate lines.
                // If every validator returns null or empty, no exception is thrown.
                foreach (Func<FunctionalScopeComposition, ISession, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<FunctionalScopeComposition, ISession, string>>())
                {
                    error += (string.IsNullOrEmpty(error) ? "" : Environment.NewLine) + validationMethod(this, _session);
                }
                if (!string.IsNullOrEmpty(error))
                {
                    throw new ValidationFailure(error);
                }
            }
        }
        public virtual void Remove()
        {
            // Transient or deleted objects are skipped silently; only a persistent object is
            // handed to the session for deletion.
            if (IsEntityPersistent)
            {
                if (_session == null){
                    // A persistent object without a recorded session cannot be deleted here, so
                    // the call fails with a general Exception.
                    throw new Exception("_session is null.");
                }

                _session.Delete(this);
            }
        }
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Runs the static updated hooks with the given property name; the setters shown in
            // this class do not call it.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
        }

    }
    #endregion FunctionalScopeComposition
}
