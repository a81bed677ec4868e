/*
 * SystemTemplateUpdate entity: a named template payload of raw bytes that links one
 * DevelopmentTemplate to one Update. It takes part in NHibernate's classic lifecycle itself. Each
 * ILifecycle callback first stores the session it gets, then calls the matching virtual hook.
 * Version tells the entity's state: 0 means transient, above 0 persistent, below 0 deleted.
 * Deletion sets Version to -1 while validation, delete handlers and the unlinking of both parents
 * run, and restores it if any of them throws. Static hook chains for validation, save, delete and
 * updates are shared by all instances. Equality uses reference identity for two transient
 * instances and Id otherwise.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Proxy;
    using DeletedMethodDelegate = System.Action<NHibernate.ISession, SystemTemplateUpdate>;
    using RemoveMethodDelegate = System.Action<string, NHibernate.ISession>;
    using SavedMethodDelegate = System.Action<NHibernate.ISession, SystemTemplateUpdate>;
    using UpdatedMethodDelegate = System.Action<NHibernate.ISession, SystemTemplateUpdate, string>;
    using ValidationMethodDelegate = System.Func<SystemTemplateUpdate, NHibernate.ISession, string>;

    [SemanticEntityName("SystemTemplateUpdate")]
    ///<summary>
    /// This class is mapped to the SYSTEM_TEMPLATE_UPDATE table. You can customize the behavior of this class by editing this class.
    ///</summary>
    public class SystemTemplateUpdate : ILifecycle, IValidatable
    {
        private byte[] _templateContent;

        [ByteArrayFormat("Undefined")]
        public virtual byte[] TemplateContent
        {
            get
            {
                return _templateContent;
            }
            set
            {
                this._templateContent = value;
                // Update handlers run after the new value is stored, so they read the new content.
                this.InvokeUpdatedMethods("TemplateContent");
            }
        }
        private long _id;
        /// <summary>
        /// There is no setter, so Id is only ever assigned from outside this class's shown members.
        /// </summary>
        public virtual long Id
        {
            get
            {
                return _id;
            }
        }
        public SystemTemplateUpdate()
        {
        }
        private string _templateName;
        public virtual string TemplateName
        {
            get
            {
                return _templateName;
            }
            set
            {
                this._templateName = value;
                this.InvokeUpdatedMethods("TemplateName");
            }
        }
        private long _version;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get
            {
                return _version;
            }
        }
        /// <summary>
        /// Increments the session-only change counter exposed by SemanticVersion. Touch is the only
        /// method shown that changes it.
        /// </summary>
        public virtual void Touch()
        {
            this._semanticVersion++;
        }
        private static ValidationMethodDelegate _validationMethod;
        ///<summary>Insert your own validation statements in this method to avoid boilerplate code.</summary>
        public static ValidationMethodDelegate ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        ///<summary>Uses anonymous method</summary>
        public static void AddValidationMethod(ValidationMethodDelegate validationMethod)
        {
            // Combine appends, so validators run in the order added. The setter swaps in the new
            // chain with Interlocked.Exchange.
            ValidationMethod = (ValidationMethodDelegate)Delegate.Combine(ValidationMethod, validationMethod);
        }
        private int _semanticVersion;
        [QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        ///<summary>This property is a counter of the changes that this entity had during the session runtime</summary>
        protected internal virtual int SemanticVersion
        {
            get
            {
                return _semanticVersion;
            }
        }
        ///<summary>Self explanatory</summary>
        public static void RemoveValidationMethod(ValidationMethodDelegate validationMethod)
        {
            ValidationMethod = (ValidationMethodDelegate)Delegate.Remove(ValidationMethod, validationMethod);
        }
        private Guid _uuid;
        [QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Uuid
        {
            get
            {
                return _uuid;
            }
            set
            {
                // An equal value returns early. Unlike TemplateName, none of the Guid setters run
                // update handlers.
                if (this._uuid == value) return;
                this._uuid = value;
            }
        }
        private bool _stub;
        [QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get
            {
                return _stub;
            }
            set
            {
                this._stub = value;
            }
        }
        private static DeletedMethodDelegate _deletedMethod;
        ///<summary>Insert your own delete statements in this method to avoid boilerplate code.</summary>
        public static DeletedMethodDelegate DeletedMethod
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
        private Guid _ouid;
        [QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Ouid
        {
            get
            {
                return _ouid;
            }
            set
            {
                if (this._ouid == value) return;
                this._ouid = value;
            }
        }
        ///<summary>Uses anonymous method</summary>
        public static void AddDeletedMethod(DeletedMethodDelegate deletedMethod)
        {
            DeletedMethod = (DeletedMethodDelegate)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        ///<summary>Self explanatory</summary>
        public static void RemoveDeletedMethod(DeletedMethodDelegate deletedMethod)
        {
            DeletedMethod = (DeletedMethodDelegate)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        private Guid _cuid;
        [QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Cuid
        {
            get
            {
                return _cuid;
            }
            set
            {
                if (this._cuid == value) return;
                this._cuid = value;
            }
        }
        private static UpdatedMethodDelegate _updatedMethod;
        ///<summary>Insert your own code for updates in this method to avoid boilerplate code.</summary>
        public static UpdatedMethodDelegate UpdatedMethod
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
        ///<summary>Uses anonymous method</summary>
        public static void AddUpdatedMethod(UpdatedMethodDelegate updatedMethod)
        {
            UpdatedMethod = (UpdatedMethodDelegate)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        ///<summary>Self explanatory.</summary>
        public static void RemoveUpdatedMethod(UpdatedMethodDelegate updatedMethod)
        {
            UpdatedMethod = (UpdatedMethodDelegate)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        private static SavedMethodDelegate _savedMethod;
        ///<summary>Insert your own code for updates in this method to avoid boilerplate code.</summary>
        public static SavedMethodDelegate SavedMethod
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
        ///<summary>Uses anonymous method</summary>
        public static void AddSavedMethod(SavedMethodDelegate savedMethod)
        {
            SavedMethod = (SavedMethodDelegate)Delegate.Combine(SavedMethod, savedMethod);
        }
        ///<summary>Self explanatory.</summary>
        public static void RemoveSavedMethod(SavedMethodDelegate savedMethod)
        {
            SavedMethod = (SavedMethodDelegate)Delegate.Remove(SavedMethod, savedMethod);
        }

        protected virtual void OnLoad()
        {
        }

        protected virtual void OnSave()
        {
            // A new entity gets a fresh Uuid on first save. Cuid then defaults to that Uuid, but
            // only when it is still empty, so an explicitly set Cuid is kept.
            if (this._uuid == System.Guid.Empty)
            {
                this._uuid = System.Guid.NewGuid();
            }
            if (this._cuid == System.Guid.Empty) _cuid = _uuid;
            // Save handlers run after the Guids are filled in, so they see the final Uuid and
            // Cuid.
            if (SavedMethod != null) SavedMethod(_session, this);
        }
        protected virtual void OnUpdate()
        {
        }
        /// <summary>
        /// Set by each ILifecycle callback and passed to every hook. It stays null until NHibernate
        /// calls one of them, and Remove depends on it.
        /// </summary>
        protected ISession _session;
        protected virtual void OnDelete()
        {
            // A validation failure throws here, before handlers run or links are cleared.
            // ILifecycle.OnDelete then puts Version back and rethrows.
            Validate();
            if (DeletedMethod != null) DeletedMethod(_session, this);
            // Clearing both links goes through the property setters, which remove this item from
            // each parent's collection.
            this.Update = null;
            this.DevelopmentTemplate = null;
        }

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string msg = string.Empty;
                foreach (ValidationMethodDelegate method in ValidationMethod.GetInvocationList().Cast<ValidationMethodDelegate>())
                {
                    // The messages are joined with a line break between them.
                    msg += (string.IsNullOrEmpty(msg) ? "" : Environment.NewLine) + method(this, _session);
                }
                if (!string.IsNullOrEmpty(msg)) throw new NHibernate.Classic.ValidationFailure(msg);
            }
        }

        ///<summary>Force the updated methods to be invoked seperately.</summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Called by the TemplateName and TemplateContent setters with their property name.
            if (UpdatedMethod != null) UpdatedMethod(_session, this, propertyName);
        }

        ///<summary>Provides equality comparison for all entities.</summary>
        public override bool Equals(object obj)
        {
            SystemTemplateUpdate item = obj as SystemTemplateUpdate;
            if ((object)item == null)
                return false;
            // Two unsaved instances are equal only if they are the same object. In every other
            // case, including a transient instance compared with a persistent one, the Ids are
            // compared.
            if (this.IsEntityTransient && item.IsEntityTransient)
                return ReferenceEquals(this, item);
            return this.Id.Equals(item.Id);
        }
        ///<summary>Supports comparison over unboxed object</summary>
        public static bool operator ==(SystemTemplateUpdate item1, SystemTemplateUpdate item2)
        {
            // A null left side equals only a null right side. Otherwise Equals decides, so == and
            // Equals always agree.
            if ((object)item1 != null)
                return item1.Equals(item2);
            else
                return ((object)item2 == null);
        }

        ///<summary>Supports not equal comparison over unboxed object</summary>
        public static bool operator !=(SystemTemplateUpdate item1, SystemTemplateUpdate item2)
        {
            return !(item1 == item2);
        }
        ///<summary>Provides hash code semantics for all entities.</summary>
        ///<remarks>Uses the entity type name and the Persistence ORM Id field for creating the hash code. This should always create unique code.</remarks>
        public override int GetHashCode()
        {
            // create algorithm for calculating the unique hash code for this entity
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.SystemTemplateUpdate|" + this.Id.ToString()).GetHashCode();
        }

        public virtual bool IsEntityTransient
        {
            get
            {
                return (this.Version == 0);
            }
        }

        public virtual bool IsEntityPersistent
        {
            get
            {
                return (this.Version > 0);
            }
        }

        public virtual bool IsEntityDeleted
        {
            get
            {
                return (this.Version < 0);
            }
        }
        #region Lifecycle Members

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // The session is kept only when it is a different instance, and it is used by the
            // hooks and by Remove.
            if (!object.ReferenceEquals(this._session, s))
            {
                this._session = s;
            }
            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (!object.ReferenceEquals(this._session, s))
            {
                this._session = s;
            }
            OnSave();
            // NoVeto is always returned, so a save is never vetoed. Only an exception thrown by a
            // hook stops it.
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (!object.ReferenceEquals(this._session, s))
            {
                this._session = s;
            }
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (!object.ReferenceEquals(this._session, s))
            {
                this._session = s;
            }
            long previousVersion = this._version;
            // Version is set below zero first, so during OnDelete IsEntityDeleted is true and
            // IsEntityPersistent is false.
            this._version = -1;
            try
            {
                OnDelete();
            }
            catch
            {
                // The old version is put back so that a failed delete leaves the entity in its
                // previous state before the exception is passed on.
                this._version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }

        #endregion Lifecycle Members
        private DevelopmentTemplate _developmentTemplate;

        //member: _developmentTemplate for DevelopmentTemplate
        public virtual DevelopmentTemplate DevelopmentTemplate
        {
            get
            {
                // A lazy proxy is initialized on first access, which may load from the database
                // through its session. The real implementation is returned, so callers never get
                // the proxy.
                INHibernateProxy proxy = _developmentTemplate as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) initializer.Initialize();
                    return (DevelopmentTemplate)initializer.GetImplementation();
                }
                else
                {
                    return _developmentTemplate;
                }
            }
            set
            {
                // When the value changes, this item is removed from the old parent's
                // SystemTemplateUpdates and added to the new parent's. This keeps both sides in
                // step, and setting null only detaches.
                if (this._developmentTemplate != value) //on some checks after the entitycomponent refactoring this was null on other occassions an object ref => we have to check it
                {
                    if (this._developmentTemplate != null) _developmentTemplate.InternalRemoveItemFromSystemTemplateUpdates(this);
                    _developmentTemplate = value;
                    if (_developmentTemplate != null) _developmentTemplate.InternalAddItemToSystemTemplateUpdates(this);
                }
            }
        }

        void IValidatable.Validate()
        {
            // Explicit IValidatable implementation that forwards to the virtual Validate, so
            // overrides also apply when NHibernate validates.
            this.Validate();
        }

        private Update _update;

        //member: _update for Update
        public virtual Update Update
        {
            get
            {
                // Same proxy unwrapping as DevelopmentTemplate, for the Update link.
                INHibernateProxy proxy = _update as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) initializer.Initialize();
                    return (Update)initializer.GetImplementation();
                }
                else
                {
                    return _update;
                }
            }
            set
            {
                // Moves this item from the old Update's SystemTemplateUpdates to the new one's
                // when the value changes.
                if (this._update != value) //on some checks after the entitycomponent refactoring this was null on other occassions an object ref => we have to check it
                {
                    if (this._update != null) _update.InternalRemoveItemFromSystemTemplateUpdates(this);
                    _update = value;
                    if (_update != null) _update.InternalAddItemToSystemTemplateUpdates(this);
                }
            }
        }

        ///<summary>Remove object passed to delete from database</summary>
        ///<remarks>Changes to the object state in unit of work scope are discarded. Inverse relation are not handled in model, it calls Delete in persitence, which will fetch associated data and call OnDelete on the associated entities.</remarks>
        public virtual void Remove()
        {
            // Transient and already-deleted instances are ignored. A persistent one is deleted
            // through its stored session, which starts the ILifecycle.OnDelete sequence.
            if (this.IsEntityPersistent)
            {
                // A persistent entity that never got a session from a lifecycle callback cannot be
                // deleted here.
                if (_session == null) throw new Exception("_session is null.");
                _session.Delete(this);
            }
        }
    }
}
