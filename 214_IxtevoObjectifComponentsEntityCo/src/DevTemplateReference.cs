/*
 * Maps an NHibernate entity that ties a DevelopmentTemplate to a Release, an Update and a Patch,
 * with lazy proxy unwrapping on each reference getter. Through ILifecycle it records the session
 * NHibernate passes in. On save it stamps GUIDs and on delete it runs validation, notifies
 * handlers and detaches its references. Static multicast delegates, registered with the Add and
 * Remove methods and shared by every instance, let outside code validate the entity and react to
 * saves, deletes and property updates. Identity comes from Id, except that two transient instances
 * are equal only when they are the same object.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Text;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using NHibernate.Mapping;
    using NHibernate;
    using NHibernate.Classic;

    [SemanticEntityName("DevTemplateReference")]
    public class DevTemplateReference
        : ILifecycle,
          IValidatable
    {
        /// <summary>
        /// Shared by all instances, so a validator added once runs for every DevTemplateReference;
        /// it may hold several delegates combined.
        /// </summary>
        private static Func<DevTemplateReference, ISession, string> _validationMethod;

        public virtual Int64 Id
        {
            get { return this._id; }
        }
        /// <summary>
        /// No setter is exposed here; Equals and GetHashCode both depend on this value.
        /// </summary>
        private Int64 _id;

        private IList<DevelopmentTemplate> _features = new List<DevelopmentTemplate>();
        public DevTemplateReference()
            : base()
        {
        }
        public static Func<DevTemplateReference, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Only AddValidationMethod and RemoveValidationMethod reach this setter; the exchange
            // makes the field write itself atomic.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual Int64 Version
        {
            get { return this._version; }
        }
        /// <summary>
        /// Its sign encodes the entity state read by IsEntityTransient, IsEntityPersistent and
        /// IsEntityDeleted: 0 is transient, above 0 persistent, below 0 deleted (OnDelete sets -1).
        /// </summary>
        private Int64 _version;

        protected virtual void OnLoad()
        {

        }

        /// <summary>
        /// Uuid is filled first so that an empty Cuid copies the freshly generated value. Saved
        /// handlers then run with the session captured by ILifecycle.OnSave.
        /// </summary>
        protected virtual void OnSave()
        {
            if (_uuid == Guid.Empty)
            {
                _uuid = Guid.NewGuid();
            }
            if (_cuid == Guid.Empty)
            {
                _cuid = _uuid;
            }
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }
        /// <summary>
        /// Bumps SemanticVersion, which no setter exposes, so this is the only way shown to change
        /// it.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;
        }


        protected virtual void OnUpdate()
        {

        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        protected internal virtual Int32 SemanticVersion
        {
            get { return this._semanticVersion; }
        }
        private Int32 _semanticVersion;

        /// <summary>
        /// Runs while Version is already -1, so validators see IsEntityDeleted as true. A
        /// ValidationFailure stops the deletion before handlers run, and the caller restores the
        /// old version. Clearing the four references last goes through their setters, which detach
        /// this entity from each related object.
        /// </summary>
        protected virtual void OnDelete()
        {
            Validate();
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            Release = null;
            Update = null;
            Patch = null;
            DevTemplate = null;
        }

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // Each validator is called on its own through the invocation list; invoking the
                // combined delegate directly would return only the last validator's message. A
                // validator returning null or an empty string adds no text.
                foreach (Func<DevTemplateReference, ISession, string> item in ValidationMethod.GetInvocationList())
                {
                    result += item(this, _session) + (!String.IsNullOrEmpty(result) ? Environment.NewLine : "");
                }

                // An empty result means every validator passed; otherwise all collected messages
                // go into one ValidationFailure.
                if (!string.IsNullOrEmpty(result))
                {
                    throw new ValidationFailure(result);
                }
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }
        private bool _stub;

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Guid Uuid
        {
            get { return _uuid; }
            set
            {
                // Assigning the current value is a no-op.
                if (_uuid == value) return;
                _uuid = value;
            }
        }
        private Guid _uuid;

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set
            {
                if (_ouid == value) return;
                _ouid = value;
            }
        }
        private Guid _ouid;

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Guid Cuid
        {
            get { return _cuid; }
            set
            {
                // When still empty at save time, OnSave sets this to Uuid.
                if (_cuid == value) return;
                _cuid = value;
            }
        }
        private Guid _cuid;

        public static void AddValidationMethod(Func<DevTemplateReference, ISession, string> validationMethod)
        {
            // Delegate combination appends to the invocation list, so adding the same delegate
            // twice makes it run twice.
            ValidationMethod += validationMethod;
        }


        public static void RemoveValidationMethod(Func<DevTemplateReference, ISession, string> validationMethod)
        {
            // Delegate removal takes out the last matching entry; removing a delegate that was
            // never added leaves the list unchanged.
            ValidationMethod -= validationMethod;
        }


        private static Action<ISession, DevTemplateReference> _deletedMethod;

        public static Action<ISession, DevTemplateReference> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, DevTemplateReference> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }


        public static void RemoveDeletedMethod(Action<ISession, DevTemplateReference> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }


        private static Action<ISession, DevTemplateReference, String> _updatedMethod;

        public static Action<ISession, DevTemplateReference, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<ISession, DevTemplateReference, String> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }


        public static void RemoveUpdatedMethod(Action<ISession, DevTemplateReference, String> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }


        private static Action<ISession, DevTemplateReference> _savedMethod;

        public static Action<ISession, DevTemplateReference> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, DevTemplateReference> savedMethod)
        {
            SavedMethod += savedMethod;
        }


        public static void RemoveSavedMethod(Action<ISession, DevTemplateReference> savedMethod)
        {
            SavedMethod -= savedMethod;
        }


        /// <summary>
        /// Hands the caller's property name to every updated handler. The session passed along is
        /// null until a lifecycle hook has run on this instance.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null) UpdatedMethod(_session, this, propertyName);
        }

        public override bool Equals(object obj)
        {
            DevTemplateReference other = obj as DevTemplateReference;

            if ((object)other == null) return false;

            // Transient entities have no assigned Id yet, so only reference identity can tell them
            // apart. Once either side is not transient, the Ids decide.
            return IsEntityTransient && other.IsEntityTransient ? ReferenceEquals(this, other) : this.Id == other.Id;
        }

        public static bool operator ==(DevTemplateReference item1, DevTemplateReference item2)
        {
            // Casting to object avoids calling this operator recursively. Two nulls are equal, and
            // a null and a non-null are not.
            if ((object)item1 != null)
                return item1.Equals(item2);

            return ((object)item2 == null);
        }


        public static bool operator !=(DevTemplateReference item1, DevTemplateReference item2)
        {
            return !(item1 == item2);
        }


        /// <summary>
        /// Built from the type's full name and Id only. For example, Id 42 hashes the string
        /// "Ixtevo.Objectif.Components.EntityComponent.Entities.DevTemplateReference|42". Instances
        /// that are equal by reference or by Id therefore always share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            StringBuilder hash = new StringBuilder();

            hash.Append(typeof(DevTemplateReference).FullName);
            hash.Append("|");
            hash.Append(this.Id.ToString());

            return hash.ToString().GetHashCode();
        }

        public virtual bool IsEntityTransient
        {
            get { return this.Version == 0; }
        }

        public virtual bool IsEntityPersistent
        {
            get { return this.Version > 0; }
        }

        public virtual bool IsEntityDeleted
        {
            get { return this.Version < 0; }
        }

        public virtual DevelopmentTemplate DevTemplate
        {
            get {
                // When the field holds an NHibernate proxy, the getter forces it to load if needed
                // and returns the real object instead of the proxy; that load needs the proxy's
                // session to still be usable.
                if (this._devTemplate is NHibernate.Proxy.INHibernateProxy p)
                {
                    NHibernate.Proxy.ILazyInitializer li = p.HibernateLazyInitializer;
                    if (li.IsUninitialized)
                    {
                        li.Initialize();
                    }
                    return (DevelopmentTemplate)li.GetImplementation();
                }
                return this._devTemplate;
            }
            set
            {
                // The old template is told to drop this entity before the field changes, and the
                // new one is told to add it afterwards. This keeps the template's side of the
                // association in step with this field.
                if (this._devTemplate != value)
                {
                    if (this._devTemplate != null)
                    {
                        this._devTemplate.InternalRemoveItemFromDevTemplateReferences(this);
                    }
                    this._devTemplate = value;
                    if (this._devTemplate != null)
                    {
                        this._devTemplate.InternalAddItemToDevTemplateReferences(this);
                    }
                }
            }
        }
        private DevelopmentTemplate _devTemplate;

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Every ILifecycle hook stores the session it receives, so Remove, validators and
            // handlers use the session that last handled this entity.
            if (this._session != s)
            {
                this._session = s;
            }
            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (this._session != s)
            {
                this._session = s;
            }
            OnSave();
            // Never vetoes; a saved handler can only stop the save by throwing.
            return LifecycleVeto.NoVeto;
        }

        public virtual Release Release
        {
            get {
                if (this._release is NHibernate.Proxy.INHibernateProxy p)
                {
                    NHibernate.Proxy.ILazyInitializer li = p.HibernateLazyInitializer;
                    if (li.IsUninitialized)
                    {
                        li.Initialize();
                    }
                    return (Release)li.GetImplementation();
                }
                return this._release;
            }
            set
            {
                if (this._release != value)
                {
                    if (this._release != null)
                    {
                        // Same detach-then-attach order as DevTemplate, here against the Release's
                        // collection.
                        this._release.InternalRemoveItemFromDevTemplateReferences(this);
                    }
                    this._release = value;
                    if (this._release != null)
                    {
                        this._release.InternalAddItemToDevTemplateReferences(this);
                    }
                }
            }
        }
        private Release _release;

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (this._session != s)
            {
                this._session = s;
            }
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        public virtual Update Update
        {
            get {
                if (this._update is NHibernate.Proxy.INHibernateProxy p)
                {
                    NHibernate.Proxy.ILazyInitializer li = p.HibernateLazyInitializer;
                    if (li.IsUninitialized)
                    {
                        li.Initialize();
                    }
                    return (Update)li.GetImplementation();
                }
                return this._update;
            }
            set
            {
                if (this._update != value)
                {
                    if (this._update != null)
                    {
                        // Same detach-then-attach order as DevTemplate, here against the Update's
                        // collection.
                        this._update.InternalRemoveItemFromDevTemplateReferences(this);
                    }
                    this._update = value;
                    if (this._update != null)
                    {
                        this._update.InternalAddItemToDevTemplateReferences(this);
                    }
                }
            }
        }
        private Update _update;

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (this._session != s)
            {
                this._session = s;
            }
            // Version is set to -1 before OnDelete so that it and its handlers see the entity as
            // deleted. If any of them throws, the previous version is restored and the exception
            // is rethrown with its stack intact, leaving the state as before.
            Int64 previousVersion = this._version;
            this._version = -1;
            try
            {
                OnDelete();
            }
            catch
            {
                this._version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }

        void IValidatable.Validate()
        {
            // Routes NHibernate's validation call to the same public Validate used by OnDelete.
            Validate();
        }

        public virtual Patch Patch
        {
            get {
                if (this._patch is NHibernate.Proxy.INHibernateProxy p)
                {
                    NHibernate.Proxy.ILazyInitializer li = p.HibernateLazyInitializer;
                    if (li.IsUninitialized)
                    {
                        li.Initialize();
                    }
                    return (Patch)li.GetImplementation();
                }
                return this._patch;
            }
            set
            {
                if (this._patch != value)
                {
                    if (this._patch != null)
                    {
                        // Same detach-then-attach order as DevTemplate, here against the Patch's
                        // collection.
                        this._patch.InternalRemoveItemFromDevTemplateReferences(this);
                    }
                    this._patch = value;
                    if (this._patch != null)
                    {
                        this._patch.InternalAddItemToDevTemplateReferences(this);
                    }
                }
            }
        }
        private Patch _patch;

        /// <summary>
        /// Marks this instance for deletion.
        /// </summary>
        public virtual void Remove()
        {
            // Only persistent entities are handed to the session; calling this on a transient or
            // already deleted entity does nothing. NHibernate's delete then reaches
            // ILifecycle.OnDelete.
            if (IsEntityPersistent)
            {
                if (_session == null)
                {
                    // Thrown when no lifecycle hook has yet given this instance a session.
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }


        /// <summary>
        /// Set by the ILifecycle hooks; stays null on an instance that NHibernate has not loaded,
        /// saved, updated or deleted.
        /// </summary>
        protected NHibernate.ISession _session; // Available after the event has run.
    }
}
