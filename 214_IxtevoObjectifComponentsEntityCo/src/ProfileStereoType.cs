#pragma warning disable 1591
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
    
    
    /// <summary>
    /// There are no comments for ProfileStereoType in the schema.
    /// </summary>
    [Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute("ProfileStereoType")]
    public partial class ProfileStereoType : NHibernate.Classic.ILifecycle, NHibernate.Classic.IValidatable {
        
        private long _id;
        
        /// <summary>
        /// There are no comments for Id in the schema.
        /// </summary>
        public virtual long Id {
            get {
                return this._id;
            }
        }
        
        /// <summary>
        /// The version encodes the lifecycle state: 0 means not yet persisted, a positive value
        /// means persisted, and -1 is written on delete.
        /// </summary>
        private long _version;
        
        /// <summary>
        /// The version is used to check if this is a new entity version or updated version of an existing.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version {
            get {
                return this._version;
            }
        }
        
        /// <summary>
        /// This method is used to indicate that an object needs to be saved, even though no data fields in the object 
        /// have been updated.
        /// </summary>
        public virtual void Touch() {
            // Only bumps the semantic counter. The change to this field is what lets the entity be
            // saved when no other field has changed.
            this._semanticVersion = (this._semanticVersion + 1);
        }
        
        private int _semanticVersion;
        
        /// <summary>
        /// This is the version of this object, when semantic versioning is turned on.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion {
            get {
                return this._semanticVersion;
            }
        }
        
        /// <summary>
        /// There are no comments for StereoType in the schema.
        /// </summary>
        private IStereoType _stereoType;
        
        /// <summary>
        /// Reading this property forces a lazy stereotype proxy to load and returns the real
        /// implementation. Unlike Profile, the setter keeps no collection on the stereotype side in
        /// step.
        /// </summary>
        public virtual IStereoType StereoType {
            get {
                    
                NHibernate.Proxy.INHibernateProxy entityProxy = (_stereoType as NHibernate.Proxy.INHibernateProxy);
                if ((entityProxy != null)) {
                    NHibernate.Proxy.ILazyInitializer initializer = entityProxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) {
                        initializer.Initialize();
                    }
                    return ((IStereoType)(initializer.GetImplementation()));
                }
                return _stereoType;
        
            }
            set {
                if ((_stereoType != value)) {
                    _stereoType = value;
                }
            }
        }
        
        private bool _stub;
        
        /// <summary>
        /// This represents a relation loaded as a command argument.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub {
            get {
                return this._stub;
            }
            set {
                this._stub = value;
            }
        }
        
        private System.Guid _uuid;
        
        /// <summary>
        /// There are no comments for Uuid in the schema.
        /// </summary>
        public virtual System.Guid Uuid {
            get {
                return this._uuid;
            }
            set {
                this._uuid = value;
            }
        }
        
        private System.Guid _cuid;
        
        /// <summary>
        /// The CUID is an attribute on all entities that can be changed by the user, but not via the user interface. 
        /// Instead, it is set by the system at all times. 
        /// Currently, this is used for two things: entities initiated in the client as local but already saved, 
        /// and audit entities that must have the same CUID as the entity they audit. 
        /// The CUID should not be used by any user interface related code, anyone who uses it must know that the 
        /// CUID has no meaning apart from what purpose is had for the system.
        /// 
        /// Also note that when an entity has other audit entities depending on it and the CUID is changed then the
        /// related audit entities CUIDs need to be changed also. Not doing so might lead to inconsistencies 
        /// in the system.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Cuid {
            get {
                return this._cuid;
            }
            set {
                // Writing the same value returns early and leaves the field untouched.
                if ((this._cuid == value)) {
                    return;
                }
                this._cuid = value;
            }
        }
        
        private Profile _profile;
        
        /// <summary>
        /// There are no comments for Profile in the schema.
        /// </summary>
        public virtual Profile Profile {
            get {
                    
                NHibernate.Proxy.INHibernateProxy entityProxy = (_profile as NHibernate.Proxy.INHibernateProxy);
                if ((entityProxy != null)) {
                    NHibernate.Proxy.ILazyInitializer initializer = entityProxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) {
                        initializer.Initialize();
                    }
                    return ((Profile)(initializer.GetImplementation()));
                }
                return _profile;
        
            }
            // Keeps Profile.ProfileStereoTypes in step: the link leaves the old profile's
            // collection before it joins the new one's. Setting null only detaches it.
            set {
                if ((_profile != value)) {
                    if ((_profile != null)) {
                        _profile.InternalRemoveItemFromProfileStereoTypes(this);
                    }
                    _profile = value;
                    if ((_profile != null)) {
                        _profile.InternalAddItemToProfileStereoTypes(this);
                    }
                }
            }
        }
        
        /// <summary>
        /// The IsEntityTransient bool is used to check if this is new Entity i.e. not yet persistent.
        /// </summary>
        public virtual bool IsEntityTransient {
            get {
                // Example: Version 0 is transient, 3 is persistent and -1 is deleted. The three
                // flags never overlap.
                return (0 == this.Version);
            }
        }
        
        private System.Guid _ouid;
        
        /// <summary>
        /// There are no comments for Ouid in the schema.
        /// </summary>
        public virtual System.Guid Ouid {
            get {
                return this._ouid;
            }
            set {
                this._ouid = value;
            }
        }
        
        /// <summary>
        /// The IsEntityPersistent bool is used to check if this Entity has been persisted.
        /// </summary>
        public virtual bool IsEntityPersistent {
            get {
                return (0 < this.Version);
            }
        }
        
        /// <summary>
        /// True if this entity is deleted from other clients.
        /// </summary>
        public virtual bool IsEntityDeleted {
            get {
                return (0 > this.Version);
            }
        }
        
        /// <summary>
        /// Each lifecycle callback first rebinds _session to the session that raised it. This makes
        /// hooks, lazy loading and Remove use the current session.
        /// </summary>
        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id) {
            if ((this._session != s)) {
                this._session = s;
            }
            OnLoad();
        }
        
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s) {
            if ((this._session != s)) {
                this._session = s;
            }
            OnSave();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
        
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s) {
            if ((this._session != s)) {
                this._session = s;
            }
            OnUpdate();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
        
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s) {
            if ((this._session != s)) {
                this._session = s;
            }
            // The version is set to -1 before OnDelete runs, so IsEntityDeleted is already true
            // while delete hooks and validation execute.
            long previousVersion = this._version;
            this._version = -1;
            try {
                OnDelete();
            } catch {
                this._version = previousVersion;
                throw;
            }
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
        private static System.Func<ProfileStereoType, NHibernate.ISession, string> _validationMethod;
        
        /// <summary>
        /// There are no comments for ValidationMethod in the schema.
        /// </summary>
        public static System.Func<ProfileStereoType, NHibernate.ISession, string> ValidationMethod {
            get {
                return _validationMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        void NHibernate.Classic.IValidatable.Validate() {
            Validate();
        }
        
        protected NHibernate.ISession _session;
        
        protected virtual void OnLoad() {
        }
        
        protected virtual void OnSave() {
            // The Uuid must be assigned before the Cuid default below, because an empty Cuid
            // copies the Uuid. Values already set are kept, so saving again never changes them.
            if ((this._uuid == System.Guid.Empty)) {
                this._uuid = System.Guid.NewGuid();
            }
            if ((this._cuid == System.Guid.Empty)) {
                this._cuid = this._uuid;
            }
            if ((SavedMethod != null)) {
                SavedMethod(this._session, this);
            }
        }
        
        protected virtual void OnUpdate() {
        }
        
        /// <summary>
        /// Validation runs first, so a failing hook throws before any delete hook runs or any
        /// relation is cleared. After the hooks, clearing Profile also removes the link from the
        /// profile's collection.
        /// </summary>
        protected virtual void OnDelete() {
            Validate();
            if ((DeletedMethod != null)) {
                DeletedMethod(this._session, this);
            }
            this.Profile = null;
            this.StereoType = null;
        }
        
        /// <summary>
        /// All hooks are called in registration order, and any non-empty combined text throws
        /// ValidationFailure. With no hooks registered, validation always passes.
        /// </summary>
        public virtual void Validate() {
            if ((ValidationMethod != null)) {
                string message = string.Empty;
                foreach (System.Func<ProfileStereoType, NHibernate.ISession, string> item in ValidationMethod.GetInvocationList().Cast<System.Func<ProfileStereoType, NHibernate.ISession, string>>()) {
                    message = (message + (item(this, this._session) + ((string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine))));
                }
                if ((!string.IsNullOrEmpty(message) 
                            || (message != string.Empty))) {
                    throw new NHibernate.Classic.ValidationFailure(message);
                }
            }
        }
        
        /// <summary>
        /// There are no comments for AddValidationMethod(Func&lt;ProfileStereoType, ISession, String&gt;) in the schema.
        /// </summary>
        public static void AddValidationMethod(System.Func<ProfileStereoType, NHibernate.ISession, string> validationMethod) {
            ValidationMethod = System.Delegate.Combine(ValidationMethod, validationMethod) as System.Func<ProfileStereoType, NHibernate.ISession, string>;
        }
        
        /// <summary>
        /// There are no comments for RemoveValidationMethod(Func&lt;ProfileStereoType, ISession, String&gt;) in the schema.
        /// </summary>
        public static void RemoveValidationMethod(System.Func<ProfileStereoType, NHibernate.ISession, string> validationMethod) {
            ValidationMethod = System.Delegate.Remove(ValidationMethod, validationMethod) as System.Func<ProfileStereoType, NHibernate.ISession, string>;
        }
        
        /// <summary>
        /// Two transient links compare by reference, since neither has a meaningful Id yet.
        /// Otherwise equality is by Id alone.
        /// </summary>
        public override bool Equals(object obj) {
            ProfileStereoType other = (obj as ProfileStereoType);
            if ((other == null)) {
                return false;
            }
            if ((this.IsEntityTransient && other.IsEntityTransient)) {
                return ((object)(this) == obj);
            }
            return (this.Id == other.Id);
        }
        
        public static bool operator ==(ProfileStereoType item1, ProfileStereoType item2) {
            // Null-aware: two nulls are equal, and null never equals an instance. Equals is only
            // called on a non-null left operand.
            if ((((object)(item1)) != null)) {
                return item1.Equals(item2);
            }
            return (((object)(item2)) == null);
        }
        
        public static bool operator !=(ProfileStereoType item1, ProfileStereoType item2) {
            return !(item1 == item2);
        }
        
        public override int GetHashCode() {
            // The hash comes from the type name and Id. Example: Id 42 hashes the string
            // "...ProfileStereoType|42". All transient links have Id 0, so they share one hash.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType" + ("|" + this.Id)).GetHashCode();
        }
        
        /// <summary>
        /// Remove this object from data store.
        /// </summary>
        public virtual void Remove() {
            // Only persisted links are deleted through the session. A transient or already deleted
            // link is left alone without error. A persisted link with no session throws.
            if (IsEntityPersistent) {
                if ((this._session == null)) {
                    throw new System.Exception("_session is null.");
                }
                this._session.Delete(this);
            }
        }
        
        private static System.Action<NHibernate.ISession, ProfileStereoType> _deletedMethod;
        
        /// <summary>
        /// There are no comments for DeletedMethod in the schema.
        /// </summary>
        public static System.Action<NHibernate.ISession, ProfileStereoType> DeletedMethod {
            get {
                return _deletedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }
        
        /// <summary>
        /// There are no comments for AddDeletedMethod(Action&lt;ISession, ProfileStereoType&gt;) in the schema.
        /// </summary>
        public static void AddDeletedMethod(System.Action<NHibernate.ISession, ProfileStereoType> deletedMethod) {
            DeletedMethod = System.Delegate.Combine(DeletedMethod, deletedMethod) as System.Action<NHibernate.ISession, ProfileStereoType>;
        }
        
        /// <summary>
        /// There are no comments for RemoveDeletedMethod(Action&lt;ISession, ProfileStereoType&gt;) in the schema.
        /// </summary>
        public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, ProfileStereoType> deletedMethod) {
            DeletedMethod = System.Delegate.Remove(DeletedMethod, deletedMethod) as System.Action<NHibernate.ISession, ProfileStereoType>;
        }
        
        private static System.Action<NHibernate.ISession, ProfileStereoType, string> _updatedMethod;
        
        /// <summary>
        /// There are no comments for UpdatedMethod in the schema.
        /// </summary>
        public static System.Action<NHibernate.ISession, ProfileStereoType, string> UpdatedMethod {
            get {
                return _updatedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        
        /// <summary>
        /// There are no comments for AddUpdatedMethod(Action&lt;ISession, ProfileStereoType, String&gt;) in the schema.
        /// </summary>
        public static void AddUpdatedMethod(System.Action<NHibernate.ISession, ProfileStereoType, string> updatedMethod) {
            UpdatedMethod = System.Delegate.Combine(UpdatedMethod, updatedMethod) as System.Action<NHibernate.ISession, ProfileStereoType, string>;
        }
        
        /// <summary>
        /// There are no comments for RemoveUpdatedMethod(Action&lt;ISession, ProfileStereoType, String&gt;) in the schema.
        /// </summary>
        public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, ProfileStereoType, string> updatedMethod) {
            UpdatedMethod = System.Delegate.Remove(UpdatedMethod, updatedMethod) as System.Action<NHibernate.ISession, ProfileStereoType, string>;
        }
        
        private static System.Action<NHibernate.ISession, ProfileStereoType> _savedMethod;
        
        /// <summary>
        /// There are no comments for SavedMethod in the schema.
        /// </summary>
        public static System.Action<NHibernate.ISession, ProfileStereoType> SavedMethod {
            get {
                return _savedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        
        /// <summary>
        /// There are no comments for AddSavedMethod(Action&lt;ISession, ProfileStereoType&gt;) in the schema.
        /// </summary>
        public static void AddSavedMethod(System.Action<NHibernate.ISession, ProfileStereoType> savedMethod) {
            SavedMethod = System.Delegate.Combine(SavedMethod, savedMethod) as System.Action<NHibernate.ISession, ProfileStereoType>;
        }
        
        /// <summary>
        /// There are no comments for RemoveSavedMethod(Action&lt;ISession, ProfileStereoType&gt;) in the schema.
        /// </summary>
        public static void RemoveSavedMethod(System.Action<NHibernate.ISession, ProfileStereoType> savedMethod) {
            SavedMethod = System.Delegate.Remove(SavedMethod, savedMethod) as System.Action<NHibernate.ISession, ProfileStereoType>;
        }
        
        /// <summary>
        /// There are no comments for InvokeUpdatedMethods() in the schema.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName) {
            // Copied to a local before the null check so a concurrent removal cannot null it
            // between check and call. This class has no base hooks to chain.
            System.Action<NHibernate.ISession, ProfileStereoType, string> updateMethod = UpdatedMethod;
            if ((updateMethod != null)) {
                updateMethod(this._session, this, propertyName);
            }
        }
    }
}
#pragma warning restore 1591
