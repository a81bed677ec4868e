/*
 * Defines two persistent entity classes that follow one lifecycle pattern: UniqueIdSettings, which
 * holds an identifier pattern, seed and increment under an Organization or a Project parent, and
 * ViewGroupProjectGroup, which links one ProjectGroup to one ViewGroup. NHibernate calls their
 * ILifecycle hooks, and each hook stores the session in _session before running the matching
 * protected OnLoad, OnSave, OnUpdate or OnDelete. Those methods run static delegate chains that
 * other code registers per class through the Add…/Remove… methods, so the handlers are shared by
 * every instance. The sign of _version encodes the state: zero means transient, positive means
 * persistent, and negative means deleted. Association getters unwrap lazy proxies, and association
 * setters call the old and new parent objects so that both sides of the link change together.
 */
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
#pragma warning disable

    using System;
    using System.ComponentModel;
    using System.Dynamic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Controls;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using System.Windows.Markup;
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using NHibernate;
    using NHibernate.Proxy;
    using NHibernate.Criterion;
    using NHibernate.Classic;
    using ValidationAttributes = Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// Determines whether a number shall be unique.
    /// </summary>
    [SemanticEntityNameAttribute("UniqueIdSettings")]
    [RemovableEntityAttribute(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.None)]
    public class UniqueIdSettings : ILifecycle, IValidatable
    {
        #region Structural Part

        #region Identity and Version Attributes

        /// <summary>
        /// Has no setter and is never assigned in this class. Equals and GetHashCode read it, and
        /// it holds 0 on an entity that has not been assigned an id.
        /// </summary>
        private long _id;

        /// <summary>
        /// Internal Identification. Primary key. To load the right entity,
        /// the search criterion(ICriterion class) object should contain this property.
        /// </summary>
        public virtual long Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// The sign of this field drives IsEntityTransient, IsEntityPersistent and IsEntityDeleted.
        /// The only write in this class is in ILifecycle.OnDelete, which sets it to -1 for the
        /// duration of the delete and puts the old value back if the delete throws.
        /// </summary>
        private long _version;

        /// <summary>
        /// Internal Identification. Version. To load the right entity,
        /// the search criterion(ICriterion class) object should contain this property.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get
            {
                return _version;
            }
        }

        /// <summary>
        /// When called, forces semantic version update, when mapping mode is set to version.
        /// </summary>
        public virtual void Touch()
        {
            // Only increments the counter. Nothing else in this class reads _semanticVersion apart
            // from the SemanticVersion getter.
            _semanticVersion += 1;
        }

        private int _semanticVersion;

        /// <summary>
        /// Internal Identification. SemanticVersion.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get
            {
                return _semanticVersion;
            }
        }

        private bool _stub;

        /// <summary>
        /// For transitive lazy loading.
        /// </summary>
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

        #endregion

        #region Attributes

        /// <summary>
        /// If this is still Guid.Empty when OnSave runs, it is filled from _uuid. As a result,
        /// after the first save Cuid equals Uuid unless a caller set Cuid beforehand.
        /// </summary>
        private Guid _cuid;

        /// <summary>
        /// Customer transactions uid. Is the uid of the first version of a certain entity.
        /// Useful for UI's to reference the "same" entity across sessions.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Cuid
        {
            get
            {
                return _cuid;
            }
            set
            {
                if (_cuid == value) return;
                _cuid = value;
            }
        }

        /// <summary>
        /// OnSave assigns a fresh Guid.NewGuid() here if the field is still empty, so a saved
        /// entity always has a non-empty Uuid.
        /// </summary>
        private Guid _uuid;

        /// <summary>
        /// Useful for UI's to reference a certain uniue version of a given entity.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Uuid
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

        private string _identifierPattern;

        /// <summary>
        /// This is the pattern for automatic identification.
        /// </summary>
        public virtual string IdentifierPattern
        {
            get
            {
                return _identifierPattern;
            }
            set
            {
                _identifierPattern = value;
            }
        }

        private Guid _ouid;

        /// <summary>
        /// OUID
        /// </summary>
        public virtual Guid Ouid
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

        /// <summary>
        /// Stored exactly as given. Nothing in this class combines the seed with IdentityIncrement
        /// or checks the sign or zero value of either.
        /// </summary>
        private long _identitySeed;

        /// <summary>
        /// This is the starting number for automatic identification.
        /// </summary>
        public virtual long IdentitySeed
        {
            get
            {
                return _identitySeed;
            }
            set
            {
                _identitySeed = value;
            }
        }

        private long _identityIncrement;

        /// <summary>
        /// This is the increment used for automatic identification.
        /// </summary>
        public virtual long IdentityIncrement
        {
            get
            {
                return _identityIncrement;
            }
            set
            {
                _identityIncrement = value;
            }
        }

        #endregion

        #region StereoType
        private IStereoType _stereoType;

        /// <summary>
        /// Stereotype.
        /// </summary>
        public virtual IStereoType StereoType
        {
            get
            {
                // NHibernate can place a lazy proxy in this field instead of the real object. The
                // check detects that case so the getter can return the real object rather than the
                // proxy.
                var initialized = _stereoType as INHibernateProxy;
                if (initialized != null)
                {
                    var proxy = initialized.HibernateLazyInitializer;
                    if (proxy.IsUninitialized)
                    {
                        // Initialize loads the proxied object through the proxy's own session.
                        // Without this step, GetImplementation would have nothing loaded to
                        // return.
                        proxy.Initialize();
                    }
                    // Callers therefore receive the concrete implementation, so type checks and
                    // reference comparisons against other loaded objects behave as they would for
                    // a non-proxy value. A field that is not a proxy, including null, is returned
                    // unchanged on the next line.
                    return (IStereoType) proxy.GetImplementation();
                }
                return _stereoType;
            }
            set
            {
                // IStereoType is an interface, so != compares references here. Assigning the same
                // instance again leaves the field untouched.
                if (_stereoType != value)
                {
                    _stereoType = value;
                }
            }
        }

        #endregion

        #region Composition Associations
            
        private Organization _parentAsOrganization;

        /// <summary>
        /// Parent Organization.
        /// </summary>
        public virtual Organization ParentAsOrganization
        {
            get
            {
                var initialized = _parentAsOrganization as INHibernateProxy;
                if (initialized != null)
                {
                    var proxy = initialized.HibernateLazyInitializer;
                    if (proxy.IsUninitialized)
                    {
                        proxy.Initialize();
                    }
                    return (Organization) proxy.GetImplementation();
                }
                return _parentAsOrganization;
            }
            set
            {
                // Assigning the same parent instance again is a no-op and makes no calls. Only a
                // change of reference runs the detach and attach steps below.
                if (!ReferenceEquals(_parentAsOrganization, value))
                {
                    if (!ReferenceEquals(_parentAsOrganization, null))
                    {
                        // The old parent is called while the field still points at it, before the
                        // replacement happens.
                        _parentAsOrganization.InternalRemoveItemFromUniqueIdSettings(this);
                    }
                    _parentAsOrganization = value;
                    if (!ReferenceEquals(_parentAsOrganization, null))
                    {
                        // The new parent is called only after the field already holds it. For
                        // example, moving from Organization A to Organization B calls A's remove
                        // method, switches the field, then calls B's add method, and setting null
                        // makes only the remove call.
                        _parentAsOrganization.InternalAddItemToUniqueIdSettings(this);
                    }
                }
            }
        }

        #endregion
        #region Composition Backreferences

        private Entities.Project _parentAsProject;

        /// <summary>
        /// Parent Project.
        /// </summary>
        public virtual Entities.Project ParentAsProject
        {
            get
            {
                var initialized = _parentAsProject as INHibernateProxy;
                if (initialized != null)
                {
                    var proxy = initialized.HibernateLazyInitializer;
                    if (proxy.IsUninitialized)
                    {
                        proxy.Initialize();
                    }
                    return (Entities.Project) proxy.GetImplementation();
                }
                return _parentAsProject;
            }
            set
            {
                // Works the same way as ParentAsOrganization. The two parent setters are
                // independent: setting one neither reads nor clears the other.
                if (!ReferenceEquals(_parentAsProject, value))
                {
                    if (!ReferenceEquals(_parentAsProject, null))
                    {
                        _parentAsProject.InternalRemoveItemFromUniqueIdSettings(this);
                    }
                    _parentAsProject = value;
                    if (!ReferenceEquals(_parentAsProject, null))
                    {
                        _parentAsProject.InternalAddItemToUniqueIdSettings(this);
                    }
                }
            }
		}

        #endregion
        #region Equals Members

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        public override bool Equals(object obj)
        {
            var other = obj as UniqueIdSettings;
            // Returns false for null and for any object that is not a UniqueIdSettings.
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            // Two unsaved entities both have Id 0, so they are compared by reference instead.
            // Otherwise every new instance would be equal to every other new instance.
            if (this.IsEntityTransient && other.IsEntityTransient)
            {
                return ReferenceEquals(this, other);
            }
            // In every other case only the Ids are compared. For example, a transient instance (Id
            // 0) against a persistent one with Id 7 gives false, and two persistent instances with
            // Id 7 give true.
            return (this.Id == other.Id);
        }

        /// <summary>
        /// Equals operator.
        /// </summary>
        /// <param name="item1">Item to check.</param>
        /// <param name="item2">Item to check.</param>
        public static bool operator ==(UniqueIdSettings item1, UniqueIdSettings item2)
        {
            // If both sides are null the result is true. A null left side with a non-null right
            // side gives false. A non-null left side passes the call to Equals, which returns
            // false when the right side is null.
            return !ReferenceEquals(item1, null) ? item1.Equals(item2) : ReferenceEquals(item2, null);
        }

        /// <summary>
        /// NotEquals operator.
        /// </summary>
        /// <param name="item1">Item to check.</param>
        /// <param name="item2">Item to check.</param>
        public static bool operator !=(UniqueIdSettings item1, UniqueIdSettings item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // Hashes the full type name joined to the Id, for example "…UniqueIdSettings|7". All
            // transient instances share the hash of "…|0", and the hash of an entity changes once
            // an Id is assigned.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueIdSettings" + "|" + Id.ToString()).GetHashCode();
        }
        #endregion
        #region Save, Update, Delete

        /// <summary>
        /// True when entitly is not saved in db.
        /// </summary>
        public virtual bool IsEntityTransient
        {
            get
            {
                // Version is 0 until something assigns _version. IsEntityPersistent and
                // IsEntityDeleted below test for > 0 and < 0, so exactly one of the three
                // properties is true at any time.
                return Version == 0;
            }
        }

        /// <summary>
        /// True when entity is saved in db.
        /// </summary>
        public virtual bool IsEntityPersistent
        {
            get { return Version > 0; }
        }

        /// <summary>
        /// True when entity is deleted.
        /// </summary>
        public virtual bool IsEntityDeleted
        {
            get { return Version < 0; }
        }

        /// <summary>
        /// Every hook replaces _session with the session that is calling it. A later Remove or a
        /// handler call then uses the most recent session that loaded, saved, updated or deleted
        /// this entity.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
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
            // NoVeto lets NHibernate continue with the save. Any exception thrown from OnSave,
            // including one from a SavedMethod handler, propagates out of this hook.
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
            // The old version is saved before it is overwritten so that the catch block can
            // restore it.
            long previousVersion = _version;
            // Setting -1 makes IsEntityDeleted true and IsEntityPersistent false while OnDelete
            // runs. Validation and DeletedMethod handlers therefore see the entity already in the
            // deleted state.
            _version = -1;
            try
            {
                OnDelete();
            }
            catch
            {
                // On failure the entity returns to its previous state, for example persistent with
                // version 3, before the exception is rethrown to NHibernate.
                _version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }

        protected ISession _session;

        /// <summary>
        /// Static, so a single chain of validators applies to every UniqueIdSettings instance in
        /// the process.
        /// </summary>
        static Func<UniqueIdSettings, ISession, string> _validationMethod;

        public static Func<UniqueIdSettings, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The delegate reference is swapped atomically. The += and -= in the Add and
                // Remove methods still read the old value and then write the new one as two
                // separate steps.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        public static void AddValidationMethod(Func<UniqueIdSettings, ISession, string> validationMethod)
        {
            // Combines the delegate into a multicast chain. Adding the same delegate twice makes
            // it run twice, and adding null leaves the chain unchanged.
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<UniqueIdSettings, ISession, string> validationMethod)
        {
            // Removes the last matching occurrence. When the chain becomes empty the property
            // turns null, and Validate then does nothing.
            ValidationMethod -= validationMethod;
        }

        void IValidatable.Validate()
        {
            this.Validate();
        }

        protected virtual void OnLoad()
        {
        }

        protected virtual void OnSave()
        {
            if (_uuid == Guid.Empty)
            {
                // Runs only on the first save that finds an empty Uuid. A Uuid set earlier is kept
                // as it is.
                _uuid = Guid.NewGuid();
            }
            if (_cuid == Guid.Empty)
            {
                // Must come after the Uuid assignment above, so that Cuid copies a non-empty value
                // and not Guid.Empty.
                _cuid = _uuid;
            }
                        
            if (SavedMethod != null)
            {
                // Every registered saved handler runs in the order it was added. They receive the
                // session that was just stored in _session by the ILifecycle hook.
                SavedMethod(_session, this);
            }

		}

        protected virtual void OnUpdate()
        {
        }

        static Action<ISession, UniqueIdSettings> _deletedMethod;

        protected virtual void OnDelete()
        {
			// Validation runs first. A ValidationFailure stops the delete before any handler runs
			// and before any association is cleared, and ILifecycle.OnDelete then restores the
			// version.
			Validate();
			
            if (DeletedMethod != null)
            {
                // Handlers still see both parent associations and StereoType, because these are
                // cleared only after this call.
                DeletedMethod(_session, this);
            }
            // Going through the property setters rather than the fields makes each non-null parent
            // receive its InternalRemoveItemFromUniqueIdSettings call.
            ParentAsOrganization = null;
            ParentAsProject = null;
            StereoType = null;
            
        }

        /// <summary>
        /// Virtualized method to validate the object.
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string errors = string.Empty;
                // Calls each validator on its own so that all messages are collected, instead of
                // keeping only the return value of the last delegate in the chain.
                foreach (Func<UniqueIdSettings, ISession, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<UniqueIdSettings, ISession, string>>())
                {
                    // A separator is added only when errors is already non-empty. For example,
                    // returns of "", "A" and "B" build "" then "A" then "A" + NewLine + "B". A
                    // null return concatenates as an empty string.
                    errors += (string.IsNullOrEmpty(errors) ? "" : global::System.Environment.NewLine) + validationMethod(this, _session);
                }
                // If every validator returned null or an empty string, nothing is thrown.
                if (!string.IsNullOrEmpty(errors))
                {
                    throw new ValidationFailure(errors);
                }
            }
        }

        /// <summary>
        /// Removes this entity from the database.
        /// </summary>
        public virtual void Remove()
        {
            // Transient and deleted entities are skipped without error. Only an entity with
            // Version > 0 is passed to the session.
            if (IsEntityPersistent)
            {
                // _session is assigned only in the ILifecycle hooks, so a persistent entity that
                // has not gone through any of them has no session to delete through.
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }
                // The session's delete leads into ILifecycle.OnDelete above, which runs
                // validation, the deleted handlers and the clearing of associations.
                _session.Delete(this);
            }
        }

        public static Action<ISession, UniqueIdSettings> DeletedMethod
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

        public static void AddDeletedMethod(Action<ISession, UniqueIdSettings> deletedMethod)
        {
            // Same combine rules as AddValidationMethod. Each handler added here runs once per
            // delete, for every instance of the class.
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<ISession, UniqueIdSettings> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        static Action<ISession, UniqueIdSettings, string> _updatedMethod;

        public static Action<ISession, UniqueIdSettings, string> UpdatedMethod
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

        public static void AddUpdatedMethod(Action<ISession, UniqueIdSettings, string> updatedMethod)
        {
            // The handlers registered here run only when InvokeUpdatedMethods is called. OnUpdate
            // does not call them.
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<ISession, UniqueIdSettings, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        static Action<ISession, UniqueIdSettings> _savedMethod;

        public static void AddSavedMethod(Action<ISession, UniqueIdSettings> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static Action<ISession, UniqueIdSettings> SavedMethod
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

        public static void RemoveSavedMethod(Action<ISession, UniqueIdSettings> savedMethod)
        {
            // Removes the last matching occurrence. The chain becomes null when its last handler
            // is removed, and OnSave then skips the call.
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Invokes all updates methods. This is meant to be used internally between entities for managing
        /// implicit, not explicit aggregations.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                // The chain receives the session, this entity and the property name unchanged.
                // Nothing in this class calls this method.
                UpdatedMethod(_session, this, propertyName);
            }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Entity that joins one ProjectGroup to one ViewGroup. It has the same identity, version and
    /// handler machinery as UniqueIdSettings but no stereotype and no settings values.
    /// </summary>
    [SemanticEntityNameAttribute("ViewGroupProjectGroup")]
    public class ViewGroupProjectGroup : ILifecycle, IValidatable
    {
        #region Structural Part

        #region Identity and Version Attributes

        /// <summary>
        /// Has no setter and is never assigned here. Equals and GetHashCode depend on it, and it is
        /// 0 before an id is assigned.
        /// </summary>
        private long _id;

        /// <summary>
        /// Internal Identification. Primary key. To load the right entity,
        /// the search criterion(ICriterion class) object should contain this property.
        /// </summary>
        public virtual long Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// The sign of this field gives the transient, persistent or deleted state. Only
        /// ILifecycle.OnDelete writes to it, setting -1 and restoring the old value on failure.
        /// </summary>
        private long _version;

        /// <summary>
        /// Internal Identification. Version. To load the right entity,
        /// the search criterion(ICriterion class) object should contain this property.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get
            {
                return _version;
            }
        }

        /// <summary>
        /// When called, forces semantic version update, when mapping mode is set to version.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion += 1;
        }

        private int _semanticVersion;

        /// <summary>
        /// Internal Identification. SemanticVersion.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get
            {
                return _semanticVersion;
            }
        }

        /// <summary>
        /// Filled by OnSave with a new Guid when empty. Cuid is then copied from it.
        /// </summary>
        private Guid _uuid;

        /// <summary>
        /// Useful for UI's to reference a certain uniue version of a given entity.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Uuid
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

        private bool _stub;

        /// <summary>
        /// For transitive lazy loading.
        /// </summary>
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

        #endregion

        #region Attributes

        private Guid _cuid;

        /// <summary>
        /// Customer transactions uid. Is the uid of the first version of a certain entity.
        /// Useful for UI's to reference the "same" entity across sessions.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Cuid
        {
            get
            {
                return _cuid;
            }
            set
            {
                if (_cuid == value) return;
                _cuid = value;
            }
        }

        private Guid _ouid;

        /// <summary>
        /// OUID
        /// </summary>
        public virtual Guid Ouid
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

        #endregion

        #region Composition Associations

        private ProjectGroup _projectGroup;

        public virtual ProjectGroup ProjectGroup
        {
            get
            {
                // Unwraps an NHibernate lazy proxy, loading it first if needed, so that callers
                // receive the concrete ProjectGroup.
                var initialized = _projectGroup as INHibernateProxy;
                if (initialized != null)
                {
                    var proxy = initialized.HibernateLazyInitializer;
                    if (proxy.IsUninitialized)
                    {
                        proxy.Initialize();
                    }
                    return (ProjectGroup) proxy.GetImplementation();
                }
                return _projectGroup;
            }
            set
            {
                // Only a change of reference runs the steps below. The old group is called before
                // the field changes and the new group after it.
                if (!ReferenceEquals(_projectGroup, value))
                {
                    if (!ReferenceEquals(_projectGroup, null))
                    {
                        _projectGroup.InternalRemoveItemFromViewGroupProjectGroups(this);
                    }
                    _projectGroup = value;
                    if (!ReferenceEquals(_projectGroup, null))
                    {
                        _projectGroup.InternalAddItemToViewGroupProjectGroups(this);
                    }
                }
            }
        }

        private ViewGroup _viewGroup;

        public virtual ViewGroup ViewGroup
        {
            get
            {
                var initialized = _viewGroup as INHibernateProxy;
                if (initialized != null)
                {
                    var proxy = initialized.HibernateLazyInitializer;
                    if (proxy.IsUninitialized)
                    {
                        proxy.Initialize();
                    }
                    return (ViewGroup) proxy.GetImplementation();
                }
                return _viewGroup;
            }
            set
            {
                // Same ordering as the ProjectGroup setter. Setting null only calls the old
                // ViewGroup's remove method.
                if (!ReferenceEquals(_viewGroup, value))
                {
                    if (!ReferenceEquals(_viewGroup, null))
                    {
                        _viewGroup.InternalRemoveItemFromViewGroupProjectGroups(this);
                    }
                    _viewGroup = value;
                    if (!ReferenceEquals(_viewGroup, null))
                    {
                        _viewGroup.InternalAddItemToViewGroupProjectGroups(this);
                    }
                }
            }
        }

        #endregion

        #region Equals Members

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        public override bool Equals(object obj)
        {
            var other = obj as ViewGroupProjectGroup;
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            // Two unsaved links both carry Id 0, so they are compared by reference instead. In all
            // other cases Id alone decides equality.
            if (this.IsEntityTransient && other.IsEntityTransient)
            {
                return ReferenceEquals(this, other);
            }
            return (this.Id == other.Id);
        }

        /// <summary>
        /// Equals operator.
        /// </summary>
        /// <param name="item1">Item to check.</param>
        /// <param name="item2">Item to check.</param>
        public static bool operator ==(ViewGroupProjectGroup item1, ViewGroupProjectGroup item2)
        {
            // Null on both sides gives true. Otherwise the result comes from Equals or from the
            // null check on the right side.
            return !ReferenceEquals(item1, null) ? item1.Equals(item2) : ReferenceEquals(item2, null);
        }

        /// <summary>
        /// NotEquals operator.
        /// </summary>
        /// <param name="item1">Item to check.</param>
        /// <param name="item2">Item to check.</param>
        public static bool operator !=(ViewGroupProjectGroup item1, ViewGroupProjectGroup item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // Built from the type name and the Id, so all transient links hash alike and the hash
            // changes once an Id is assigned.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroupProjectGroup" + "|" + Id.ToString()).GetHashCode();
        }
        #endregion
        #region Save, Update, Delete

        /// <summary>
        /// True when entitly is not saved in db.
        /// </summary>
        public virtual bool IsEntityTransient
        {
            get
            {
                return Version == 0;
            }
        }

        /// <summary>
        /// True when entity is saved in db.
        /// </summary>
        public virtual bool IsEntityPersistent
        {
            get { return Version > 0; }
        }

        /// <summary>
        /// True when entity is deleted.
        /// </summary>
        public virtual bool IsEntityDeleted
        {
            get { return Version < 0; }
        }

        void ILifecycle.OnLoad(ISession s, object id)
        {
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
            long previousVersion = _version;
            // Marks the link as deleted (version -1) while validation and the handlers run. The
            // catch block below restores the old version before rethrowing.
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

        protected ISession _session;

        static Func<ViewGroupProjectGroup, ISession, string> _validationMethod;

        public static Func<ViewGroupProjectGroup, ISession, string> ValidationMethod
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

        public static void AddValidationMethod(Func<ViewGroupProjectGroup, ISession, string> validationMethod)
        {
            // Adds the validator to a static chain shared by every ViewGroupProjectGroup instance.
            // A duplicate registration runs twice.
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<ViewGroupProjectGroup, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        void IValidatable.Validate()
        {
            this.Validate();
        }

        protected virtual void OnLoad()
        {
        }

        protected virtual void OnSave()
        {
            if (_uuid == Guid.Empty)
            {
                _uuid = Guid.NewGuid();
            }
            if (_cuid == Guid.Empty)
            {
                // Runs after the Uuid has been ensured, so a first save gives Cuid the same value
                // as Uuid.
                _cuid = _uuid;
            }
                        
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }

		}

        protected virtual void OnUpdate()
        {
        }

        static Action<ISession, ViewGroupProjectGroup> _deletedMethod;

        protected virtual void OnDelete()
        {
			// A validation failure aborts the delete while both ViewGroup and ProjectGroup are
			// still set.
			Validate();
			
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            // The setters call each old end's InternalRemoveItemFromViewGroupProjectGroups, in the
            // order ViewGroup then ProjectGroup, after the deleted handlers have run.
            this.ViewGroup = null;
            this.ProjectGroup = null;
            
        }

        /// <summary>
        /// Virtualized method to validate the object.
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string errors = string.Empty;
                // Each validator's result is collected. Results are joined by NewLine once a
                // non-empty message exists, and a ValidationFailure is thrown only if the joined
                // text is non-empty.
                foreach (Func<ViewGroupProjectGroup, ISession, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<ViewGroupProjectGroup, ISession, string>>())
                {
                    errors += (string.IsNullOrEmpty(errors) ? "" : global::System.Environment.NewLine) + validationMethod(this, _session);
                }
                if (!string.IsNullOrEmpty(errors))
                {
                    throw new ValidationFailure(errors);
                }
            }
        }

        /// <summary>
        /// Removes this entity from the database.
        /// </summary>
        public virtual void Remove()
        {
            // Does nothing unless Version > 0. It throws when no lifecycle hook has stored a
            // session yet.
            if (IsEntityPersistent)
            {
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }

        public static Action<ISession, ViewGroupProjectGroup> DeletedMethod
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

        public static void AddDeletedMethod(Action<ISession, ViewGroupProjectGroup> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<ISession, ViewGroupProjectGroup> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        static Action<ISession, ViewGroupProjectGroup, string> _updatedMethod;

        public static Action<ISession, ViewGroupProjectGroup, string> UpdatedMethod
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

        public static void AddUpdatedMethod(Action<ISession, ViewGroupProjectGroup, string> updatedMethod)
        {
            // These handlers run only through InvokeUpdatedMethods. The OnUpdate hook does not
            // call them.
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<ISession, ViewGroupProjectGroup, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        static Action<ISession, ViewGroupProjectGroup> _savedMethod;

        public static Action<ISession, ViewGroupProjectGroup> SavedMethod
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

        public static void AddSavedMethod(Action<ISession, ViewGroupProjectGroup> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<ISession, ViewGroupProjectGroup> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Invokes all updates methods. This is meant to be used internally between entities for managing
        /// implicit, not explicit aggregations.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Passes the session, this link and the property name to every registered updated
            // handler. If none are registered, nothing happens.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
        }
        #endregion
        #endregion
    }
}
