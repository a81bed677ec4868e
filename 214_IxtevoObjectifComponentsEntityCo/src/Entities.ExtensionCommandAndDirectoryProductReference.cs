using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Class representing the ExtensionCommand entity within the Objectif.
    /// </summary>
    [SemanticEntityName("ExtensionCommand")]
    public class ExtensionCommand : ILifecycle, IValidatable
    {
        private long _id;
        private long _version;
        private int _semanticVersion;
        private Guid _uuid;
        private bool _stub;
        private Guid _cuid;
        private string _name;
        private Guid _ouid;
        private IStereoType _stereoType;
        private Extension _extension;
        private Project _project;
        protected ISession _session;
        private bool _isTopLevelCommandInContextMenu;
        private string _contextMenuGroupName;
        private byte[] _icon;
        private string _localizations;
        private long _weight;

        public ExtensionCommand()
        {
        }

        #region Id/Version/Touch

        #region Id

        public virtual long Id => this._id;
        #endregion
        #region Version

        /// <summary>
        /// The revision of the entity (is incremented for each new revision, e.g. for each save).
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version => this._version;

        #endregion
        #region Touch

        /// <summary>
        /// Touches the entity, indicating that the entity and / or any of its children has changed in a semantically meaningful way.
        /// </summary>
        public virtual void Touch()
        {
            // Touch raises only the in-memory semantic version. It is independent of Version,
            // which records persisted revisions.
            this._semanticVersion += 1;
        }

        /// <summary>
        /// The internal semantic version of the entity.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion => this._semanticVersion;

        #endregion
        #endregion
        #region Stub/Uuid/Cuid/Ouid
        #region Stub
        /// <summary>
        /// Whether or not this entity is a stub or not. That is, if this entity has been created as a stub when deserializing.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get { return this._stub; }
            set { this._stub = value; }
        }

        #endregion

        public virtual String Name
        {
            get { return this._name; }
            set
            {
                this._name = value;
                // Every change to a property setter notifies UpdatedMethod with the property name,
                // even when the new value equals the old one. This also happens while NHibernate
                // hydrates the entity, if it sets values through the properties.
                this.InvokeUpdatedMethods("Name");
            }
        }


        #region Uuid
        /// <summary>
        /// A unique identifier for all versions of this entity.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Uuid
        {
            get { return this._uuid; }
            set { this._uuid = value; }
        }

        #endregion

        #region Cuid

        /// <summary>
        /// A unique identifier for all revisions of this entity.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Cuid
        {
            get => this._cuid;
            set
            {
                // Assigning the value the Cuid already holds is skipped.
                if (this._cuid == value)
                {
                    return;
                }

                this._cuid = value;
            }
        }


        #endregion

        #region Ouid
        /// <summary>
        /// The entity that this entity was copied from.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Guid Ouid
        {
            get { return this._ouid; }
            set { this._ouid = value; }
        }
        #endregion
        #endregion
        #region Associations
        #region StereoType
        /// <summary>
        /// Gets/sets the StereoType associated with the ExtensionCommand.
        /// </summary>
        public virtual IStereoType StereoType
        {
            get
            {
                // An uninitialized NHibernate proxy is loaded and unwrapped, so callers receive
                // the concrete object rather than the proxy. This needs the proxy's session to
                // still be open.
                if (this._stereoType is NHibernate.Proxy.INHibernateProxy)
                {
                    var initializer = ((NHibernate.Proxy.INHibernateProxy)this._stereoType).HibernateLazyInitializer;

                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    return (IStereoType)initializer.GetImplementation();
                }

                return this._stereoType;
            }
            set
            {
                // The setter keeps both ends of the association in sync. It first removes this
                // command from the old stereotype's collection and then adds it to the new one.
                // Assigning the same instance again does nothing.
                if (this._stereoType != value)
                {
                    if (this._stereoType != null)
                    {
                        this._stereoType.InternalRemoveItemFromExtensionCommands(this);
                    }

                    this._stereoType = value;

                    if (this._stereoType != null)
                    {
                        this._stereoType.InternalAddItemToExtensionCommands(this);
                    }
                }
            }
        }

        #endregion
        #region Extension
        /// <summary>
        /// Gets/sets the Extension associated with the ExtensionCommand.
        /// </summary>
        public virtual Extension Extension
        {
            get
            {
                if (this._extension is NHibernate.Proxy.INHibernateProxy)
                {
                    var initializer = ((NHibernate.Proxy.INHibernateProxy)this._extension).HibernateLazyInitializer;

                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    return (Extension)initializer.GetImplementation();
                }

                return this._extension;
            }
            set
            {
                // The old extension loses this command from its calling-commands collection before
                // the new one gains it. Assigning null only detaches the command.
                if (this._extension != value)
                {
                    if (this._extension != null)
                    {
                        this._extension.InternalRemoveItemFromCallingExtensionCommands(this);
                    }

                    this._extension = value;

                    if (this._extension != null)
                    {
                        this._extension.InternalAddItemToCallingExtensionCommands(this);
                    }
                }
            }
        }

        #endregion
        #region Project
        /// <summary>
        /// Gets/sets the Project associated with the ExtensionCommand.
        /// </summary>
        public virtual Project Project
        {
            get
            {
                if (this._project is NHibernate.Proxy.INHibernateProxy)
                {
                    var initializer = ((NHibernate.Proxy.INHibernateProxy)this._project).HibernateLazyInitializer;

                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    return (Project)initializer.GetImplementation();
                }

                return this._project;
            }
            set
            {
                // The old project loses this command before the new project gains it, so the
                // command appears in at most one project's collection.
                if (this._project != value)
                {
                    if (this._project != null)
                    {
                        this._project.InternalRemoveItemFromExtensionCommands(this);
                    }

                    this._project = value;

                    if (this._project != null)
                    {
                        this._project.InternalAddItemToExtensionCommands(this);
                    }
                }
            }
        }

        #endregion
        #endregion

        #region equals/==/!=/GetHashCode
        /// <summary>
        /// Compares two objects for equivalence.
        /// </summary>
        /// <param name="obj">The other object to compare with.</param>
        /// <returns>True if the objects are equivalent; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            ExtensionCommand other = obj as ExtensionCommand;

            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // Two unsaved entities (version 0) have no meaningful Id yet, so they are only equal
            // when they are the same instance.
            if (this.IsEntityTransient && other.IsEntityTransient)
            {
                return ReferenceEquals(this, other);
            }

            // Once either side is persisted, equality depends only on the Id. A transient entity
            // compared with a persisted one is equal only if their Ids happen to match.
            return Equals(this.Id, other.Id);
        }

        public static Boolean operator ==(ExtensionCommand item1, ExtensionCommand item2)
        {
            // A null left operand is equal only to null. Otherwise the comparison uses Equals,
            // which treats a null right side as unequal.
            if (!ReferenceEquals(item1, null))
            {
                return item1.Equals(item2);
            }
            else
            {
                return ReferenceEquals(item2, null);
            }
        }

        public static Boolean operator !=(ExtensionCommand item1, ExtensionCommand item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // The hash comes from the type name and the Id alone. Unsaved entities all share Id 0
            // and therefore the same hash, and the hash changes once an Id is assigned. An entity
            // should not sit in a hash-based collection across its first save.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionCommand|" + this.Id.ToString()).GetHashCode();
        }

        #endregion

        #region IsEntityTransient/IsEntityPersistent/IsEntityDeleted

        public virtual bool IsEntityTransient
        {
            get
            {
                // The version number encodes the state: 0 means never saved, a value above 0 means
                // persisted, and a negative value is set by OnDelete.
                return this.Version == 0;
            }
        }

        public virtual bool IsEntityPersistent
        {
            get
            {
                return this.Version > 0;
            }
        }

        public virtual bool IsEntityDeleted
        {
            get
            {
                return this.Version < 0;
            }
        }
        #endregion

        #region Lifecycle Support/Methods
        /// <summary>
        /// NHibernate callback for ILifeCycle.OnLoad.
        /// </summary>
        /// <param name="s">The current session.</param>
        /// <param name="id">The primary key of the entity within the current session.</param>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            // The entity remembers the most recent session that NHibernate hands to any lifecycle
            // callback. Remove, the validators and the hooks all use this session.
            if (this._session != s)
            {
                this._session = s;
            }

            OnLoad();
        }

        /// <summary>
        /// NHibernate callback for ILifeCycle.OnSave.
        /// </summary>
        /// <param name="s">The current session.</param>
        /// <returns>Returns LifecycleVeto.NoVeto.</returns>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (this._session != s)
            {
                this._session = s;
            }

            OnSave();

            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// NHibernate callback for ILifeCycle.OnUpdate.
        /// </summary>
        /// <param name="s">The current session.</param>
        /// <returns>Returns LifecycleVeto.NoVeto.</returns>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (this._session != s)
            {
                this._session = s;
            }

            OnUpdate();

            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// NHibernate callback for ILifeCycle.OnDelete.
        /// </summary>
        /// <param name="s">The current session.</param>
        /// <returns>Returns NoVeto.</returns>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (this._session != s)
            {
                this._session = s;
            }

            // A version of -1 makes IsEntityDeleted true and IsEntityPersistent false from this
            // point on. It is set before OnDelete, so the deleted hooks already see the entity as
            // deleted.
            long previousVersion = this._version;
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

        #region ValidationMethods

        private static Func<ExtensionCommand, ISession, string> _validationMethod;

        /// <summary>
        /// Gets or sets the validation method that should be run before saving an exension command to the database
        /// </summary>
        public static Func<ExtensionCommand, ISession, string> ValidationMethod
        {
            get => _validationMethod;
            private set
            {
                // The hook chains are static and shared by every instance. Add and Remove read the
                // current chain and then write a new one. The exchange makes the write atomic, but
                // two concurrent Add calls can still lose one of the registrations.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Adds a validation method that will be run before saving an extion command to the database.
        /// </summary>
        /// <param name="validationMethod">The validation method to add.</param>
        public static void AddValidationMethod(Func<ExtensionCommand, ISession, string> validationMethod)
        {
            // Delegate.Combine appends the new method to the end of the chain, so validators run
            // in the order they were registered. Adding null leaves the chain unchanged.
            ValidationMethod = (Func<ExtensionCommand, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes a validation method from the validation methods that should be run before saving an exension command to the database.
        /// </summary>
        /// <param name="validationMethod">The validation method to remove.</param>
        public static void RemoveValidationMethod(Func<ExtensionCommand, ISession, string> validationMethod)
        {
            // Delegate.Remove takes out the last occurrence of the method. When the chain becomes
            // empty, the property becomes null and validation is skipped.
            ValidationMethod = (Func<ExtensionCommand, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        #endregion

        #region DeletedMethods
        private static Action<ISession, ExtensionCommand> _deletedMethod;

        /// <summary>
        /// Gets or sets the deleted method that will be called after an extension command have been deleted in the database.
        /// </summary>
        public static Action<ISession, ExtensionCommand> DeletedMethod
        {
            get => _deletedMethod;
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// Adds a deleted method to be called after an extension command have been deleted in the database.
        /// </summary>
        /// <param name="deletedMethod">The deleted method to add.</param>
        public static void AddDeletedMethod(Action<ISession, ExtensionCommand> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ExtensionCommand>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes a deleted method from the deletede methods that will be called after an extension command have been deleted in the database.
        /// </summary>
        /// <param name="deletedMethod">The deleted method to remove.</param>
        public static void RemoveDeletedMethod(Action<ISession, ExtensionCommand> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ExtensionCommand>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion

        #region UpdatedMethods
        private static Action<ISession, ExtensionCommand, string> _updatedMethod;

        /// <summary>
        /// Gets or sets the updated method that is run just before actually updating an extension command in the database.
        /// </summary>
        public static Action<ISession, ExtensionCommand, string> UpdatedMethod
        {
            get => _updatedMethod;
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        /// Adds a updated method to be run just before actually updating an extension command in the database.
        /// </summary>
        /// <param name="updatedMethod">The updated method to add.</param>
        public static void AddUpdatedMethod(Action<ISession, ExtensionCommand, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ExtensionCommand, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes a updated method from the updated methods that are run just before actually updating an extension command in the database.
        /// </summary>
        /// <param name="updatedMethod">The updated method to remove.</param>
        public static void RemoveUpdatedMethod(Action<ISession, ExtensionCommand, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ExtensionCommand, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #endregion

        #region SavedMethods
        private static Action<ISession, ExtensionCommand> _savedMethod;

        /// <summary>
        /// Gets or sets the saved method that is run after an extension command has been saved or updated in the database.
        /// </summary>
        public static Action<ISession, ExtensionCommand> SavedMethod
        {
            get => _savedMethod;
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// Adds a saved method to be run after an extension command has been saved or updated in the database.
        /// </summary>
        /// <param name="savedMethod">The saved method to add.</param>
        public static void AddSavedMethod(Action<ISession, ExtensionCommand> savedMethod)
        {
            SavedMethod = (Action<ISession, ExtensionCommand>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes a saved method from the saved methods that should be run after an extension command has been saved or updated in the database.
        /// </summary>
        /// <param name="savedMethod">The saved method to remove.</param>
        public static void RemoveSavedMethod(Action<ISession, ExtensionCommand> savedMethod)
        {
            SavedMethod = (Action<ISession, ExtensionCommand>)Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion

        /// <summary>
        /// NHibernate callback for IValidatable.Validate.
        /// </summary>
        void IValidatable.Validate()
        {
            this.Validate();
        }

        /// <summary>
        /// Is called after an extension command has been retrieved from the database.
        /// </summary>
        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// Is called before an extension command is saved to the database.
        /// </summary>
        protected virtual void OnSave()
        {
            // The Uuid is assigned once, on the first save, and is kept from then on.
            if (this._uuid == Guid.Empty)
            {
                this._uuid = Guid.NewGuid();
            }

            // When no Cuid was set, the Cuid starts out equal to the Uuid, so both identifiers
            // match for a newly created entity.
            if (this._cuid == Guid.Empty)
            {
                this._cuid = this._uuid;
            }

            // SavedMethod runs after the identifiers are filled in, so hooks always see a
            // non-empty Uuid and Cuid.
            if (SavedMethod != null)
            {
                SavedMethod(this._session, this);
            }
        }

        /// <summary>
        /// Is called after an extension command has been updated in the database.
        /// </summary>
        protected virtual void OnUpdate()
        {
        }

        /// <summary>
        /// Is called after an extension command has been deleted from the database.
        /// </summary>
        protected virtual void OnDelete()
        {
            // Validation also runs during a delete. A failing validator throws ValidationFailure
            // before the deleted hooks run and before the associations are cleared.
            this.Validate();

            // The hooks run before the associations are cleared, so they can still read Project,
            // StereoType and Extension.
            if (DeletedMethod != null)
            {
                DeletedMethod(this._session, this);
            }

            // Clearing the associations goes through the property setters, so each related
            // Project, StereoType and Extension also drops this command from its own collection.
            this.Project = null;
            this.StereoType = null;
            this.Extension = null;
        }

        /// <summary>
        /// Runs validation logic before the extension command is saved so that the data is valid.
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string error = String.Empty;

                // Every registered validator runs, even after one reports an error. Their messages
                // are joined with newlines, so two failing validators give "a" + NewLine + "b" in
                // one ValidationFailure.
                foreach (Func<ExtensionCommand, ISession, string> validationItem in ValidationMethod.GetInvocationList().ToList())
                {
                    // A validator that returns null or an empty string counts as passing. Only a
                    // non-empty result adds text to the message.
                    error += (String.IsNullOrEmpty(error) ? "" : Environment.NewLine) + validationItem(this, this._session);
                }

                if (!String.IsNullOrEmpty(error))
                {
                    throw new ValidationFailure(error);
                }
            }
        }

        /// <summary>
        /// Removes the extension command from the database.
        /// </summary>
        public virtual void Remove()
        {
            // An entity that was never saved, or was already deleted, is silently left alone. Only
            // persisted entities need a session, and without one this throws.
            if (this.IsEntityPersistent)
            {
                if (this._session == null)
                {
                    throw new Exception("_session is null.");
                }

                this._session.Delete(this);
            }
        }
        #endregion

        #region Properties

        public virtual bool IsTopLevelCommandInContextMenu
        {
            get
            {
                return _isTopLevelCommandInContextMenu;
            }
            set
            {
                _isTopLevelCommandInContextMenu = value;

                this.InvokeUpdatedMethods("IsTopLevelCommandInContextMenu");
            }
        }

        public virtual string ContextMenuGroupName
        {
            get
            {
                return _contextMenuGroupName;
            }
            set
            {
                _contextMenuGroupName = value;

                this.InvokeUpdatedMethods("ContextMenuGroupName");
            }
        }

        [ByteArrayFormat("Icon")]
        public virtual byte[] Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
                this.InvokeUpdatedMethods("Icon");
            }
        }

        [LargeTextFormat("XML")]
        public virtual string Localizations
        {
            get
            {
                return _localizations;
            }
            set
            {
                _localizations = value;
                this.InvokeUpdatedMethods("Localizations");
            }
        }

        public virtual long Weight
        {
            get { return this._weight; }
            set
            {
                this._weight = value;
                this.InvokeUpdatedMethods("Weight");
            }
        }

        #endregion

        #region Invokers

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                // Hooks get the session last seen by a lifecycle callback. For an entity that has
                // never been loaded or saved, that session is null.
                UpdatedMethod(this._session, this, propertyName);
            }
        }


        #endregion
    }

    /// <summary>
    /// Class representing the DirectoryProductReference entity within the Objectif.
    /// </summary>
    [SemanticEntityName("DirectoryProductReference")]
    [AllowedCopyMoveAction(CopyMoveAction.CopyAndMove | CopyMoveAction.Move, false)]
    public class DirectoryProductReference : IElement
    {
        private DirectoryProduct _referencedDirectoryProduct;

        #region Associations
        #region ReferencedDirectoryProduct
        /// <summary>
        /// Gets/sets the ReferencedDirectoryProduct associated with the DirectoryProductReference.
        /// </summary>
        public virtual DirectoryProduct ReferencedDirectoryProduct
        {
            get
            {
                if (this._referencedDirectoryProduct is NHibernate.Proxy.INHibernateProxy)
                {
                    var initializer = ((NHibernate.Proxy.INHibernateProxy)this._referencedDirectoryProduct).HibernateLazyInitializer;

                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    return (DirectoryProduct)initializer.GetImplementation();
                }

                return this._referencedDirectoryProduct;
            }
            set
            {
                // The old product loses this reference before the new one gains it. Setting the
                // same product again does nothing.
                if (this._referencedDirectoryProduct != value)
                {
                    if (this._referencedDirectoryProduct != null)
                    {
                        this._referencedDirectoryProduct.InternalRemoveItemFromDirectoryProductReferences(this);
                    }

                    this._referencedDirectoryProduct = value;

                    if (this._referencedDirectoryProduct != null)
                    {
                        this._referencedDirectoryProduct.InternalAddItemToDirectoryProductReferences(this);
                    }
                }
            }
        }

        #endregion
        #endregion

        #region Lifecycle Methods

        #region ValidationMethods

        private static Func<DirectoryProductReference, ISession, string> _validationMethod;

        /// <summary>
        /// Gets or sets the validation method that should be run before saving an directory product reference to the database
        /// </summary>
        public static Func<DirectoryProductReference, ISession, string> ValidationMethod
        {
            get => _validationMethod;
            private set
            {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Adds a validation method that will be run before saving an directory product reference to the database.
        /// </summary>
        /// <param name="validationMethod">The validation method to add.</param>
        public static void AddValidationMethod(Func<DirectoryProductReference, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<DirectoryProductReference, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes a validation method from the validation methods that should be run before saving an directory product reference to the database.
        /// </summary>
        /// <param name="validationMethod">The validation method to remove.</param>
        public static void RemoveValidationMethod(Func<DirectoryProductReference, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<DirectoryProductReference, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        #endregion

        #region DeletedMethods
        private static Action<ISession, DirectoryProductReference> _deletedMethod;

        /// <summary>
        /// Gets or sets the deleted method that will be called after an directory product reference have been deleted in the database.
        /// </summary>
        public static Action<ISession, DirectoryProductReference> DeletedMethod
        {
            get => _deletedMethod;
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// Adds a deleted method to be called after an directory product reference have been deleted in the database.
        /// </summary>
        /// <param name="deletedMethod">The deleted method to add.</param>
        public static void AddDeletedMethod(Action<ISession, DirectoryProductReference> deletedMethod)
        {
            DeletedMethod = (Action<ISession, DirectoryProductReference>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes a deleted method from the deletede methods that will be called after an directory product reference have been deleted in the database.
        /// </summary>
        /// <param name="deletedMethod">The deleted method to remove.</param>
        public static void RemoveDeletedMethod(Action<ISession, DirectoryProductReference> deletedMethod)
        {
            DeletedMethod = (Action<ISession, DirectoryProductReference>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion

        #region UpdatedMethods
        private static Action<ISession, DirectoryProductReference, string> _updatedMethod;

        /// <summary>
        /// Gets or sets the updated method that is run just before actually updating an directory product reference in the database.
        /// </summary>
        public static Action<ISession, DirectoryProductReference, string> UpdatedMethod
        {
            get => _updatedMethod;
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        /// Adds a updated method to be run just before actually updating an directory product reference in the database.
        /// </summary>
        /// <param name="updatedMethod">The updated method to add.</param>
        public static void AddUpdatedMethod(Action<ISession, DirectoryProductReference, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, DirectoryProductReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes a updated method from the updated methods that are run just before actually updating an directory product reference in the database.
        /// </summary>
        /// <param name="updatedMethod">The updated method to remove.</param>
        public static void RemoveUpdatedMethod(Action<ISession, DirectoryProductReference, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, DirectoryProductReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #endregion

        #region SavedMethods
        private static Action<ISession, DirectoryProductReference> _savedMethod;

        /// <summary>
        /// Gets or sets the saved method that is run after an directory product reference has been saved or updated in the database.
        /// </summary>
        public static Action<ISession, DirectoryProductReference> SavedMethod
        {
            get => _savedMethod;
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// Adds a saved method to be run after an directory product reference has been saved or updated in the database.
        /// </summary>
        /// <param name="savedMethod">The saved method to add.</param>
        public static void AddSavedMethod(Action<ISession, DirectoryProductReference> savedMethod)
        {
            SavedMethod = (Action<ISession, DirectoryProductReference>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes a saved method from the saved methods that should be run after an directory product reference has been saved or updated in the database.
        /// </summary>
        /// <param name="savedMethod">The saved method to remove.</param>
        public static void RemoveSavedMethod(Action<ISession, DirectoryProductReference> savedMethod)
        {
            SavedMethod = (Action<ISession, DirectoryProductReference>)Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion

        /// <summary>
        /// Is called after an directory product reference has been retrieved from the database.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        /// Is called before an directory product reference is saved to the database.
        /// </summary>
        protected override void OnSave()
        {
            // The base save logic runs first, so the registered saved hooks see the state it
            // leaves behind.
            base.OnSave();

            if (SavedMethod != null)
            {
                SavedMethod(this._session, this);
            }
        }

        /// <summary>
        /// Is called after an directory product reference has been updated in the database.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Is called after an directory product reference has been deleted from the database.
        /// </summary>
        protected override void OnDelete()
        {
            // The hooks run while ReferencedDirectoryProduct is still set. After that, the
            // reference is detached and the base class deletion logic runs last.
            if (DeletedMethod != null)
            {
                DeletedMethod(this._session, this);
            }

            // Setting null goes through the setter, which removes this reference from the
            // product's DirectoryProductReferences collection.
            this.ReferencedDirectoryProduct = null;

            base.OnDelete();
        }

        /// <summary>
        /// Runs validation logic before the directory product reference is saved so that the data is valid.
        /// </summary>
        public override void Validate()
        {
            // The base class rules are checked first. If they throw, the validators registered
            // here never run.
            base.Validate();

            if (ValidationMethod != null)
            {
                string error = String.Empty;

                // Every registered validator runs, and their messages are joined with newlines
                // into one ValidationFailure. A validator returning null or empty counts as
                // passing.
                foreach (Func<DirectoryProductReference, ISession, string> validationItem in ValidationMethod.GetInvocationList().ToList())
                {
                    error += (String.IsNullOrEmpty(error) ? "" : Environment.NewLine) + validationItem(this, this._session);
                }

                if (!String.IsNullOrEmpty(error))
                {
                    throw new ValidationFailure(error);
                }
            }
        }
        #endregion

        #region Associations
        #region DirectoryProduct
        /// <summary>
        /// Gets/sets the DirectoryProduct associated with the DirectoryProductReference.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual DirectoryProduct ParentDirectoryProduct
        {
            get
            {
                IElement element = this.InternalGetOwner();
                if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    // A proxied owner is reloaded through the session as a DirectoryProduct and
                    // then unproxied, so callers get the concrete instance. Without a session, or
                    // when the owner is some other element type, the "as" cast yields null.
                    element = _session.Get<DirectoryProduct>(element.Id);
                    if (element != null)
                    {
                        // Unproxy hands back the real object behind the proxy, so a type test
                        // against DirectoryProduct succeeds even when the session held a proxy.
                        element = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }

                return element as DirectoryProduct;
            }
            set
            {
                // Owner is only assigned when it actually changes, which avoids re-running the
                // owner's setter and its bookkeeping when the same product is set again.
                if (this.Owner == null || !this.Owner.Equals(value))
                {
                    this.Owner = value;
                }
            }
        }

        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this._session, this, propertyName);
            }

            // The type-specific hooks run before the base class notification.
            base.InvokeUpdatedMethods(propertyName);
        }


        #endregion
        #endregion
    }
}
