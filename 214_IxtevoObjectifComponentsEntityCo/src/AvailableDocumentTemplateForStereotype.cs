/*
 * Maps one stored record that ties a document template, a target directory product, a stereotype
 * and a context element configuration to command menu data: a group name, a weight, localization
 * text, an icon and an export format. NHibernate drives it through the ILifecycle and IValidatable
 * callbacks. Each callback first records the current session, then runs a virtual hook, and those
 * hooks call static delegates that are registered once for the whole class. The sign of the
 * version decides whether the entity counts as transient, persistent or deleted, and both equality
 * and the remove paths depend on that state. The context element configuration and the generating
 * state machine actions keep both sides of their relationship in step through paired public and
 * internal methods.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    [SemanticEntityName("AvailableDocumentTemplateForStereotype")]
    [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
    public class AvailableDocumentTemplateForStereotype : NHibernate.Classic.ILifecycle, NHibernate.Classic.IValidatable
    {
        #region Data Fields

        /// <summary>
        /// Has no setter in this class, yet Equals and GetHashCode both depend on it.
        /// </summary>
        private System.Int64 _id;

        /// <summary>
        /// The sign encodes the entity state: 0 means transient, above 0 persistent, below 0
        /// deleted. This class itself writes it only in the OnDelete callback, where it sets -1 and
        /// restores the old value if deletion fails.
        /// </summary>
        private System.Int64 _version;

        /// <summary>
        /// Changed only by Touch. It is kept separate from _version and its getter is not public.
        /// </summary>
        private System.Int32 _semanticVersion;

        private System.Guid _uuid;

        private System.Boolean _stub;

        private System.Guid _ouid;

        private System.String _commandContextMenuGroupName;

        private System.Int64 _commandContextMenuWeight;

        private System.Guid _cuid;

        private System.String _commandLocalizations;

        private byte[] _commandIcon;

        private FileExtensionKind _exportFormat;

        private DocumentTemplate _documentTemplate;

        private Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct _targetDirectoryProduct;

        private Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType _stereoType;

        private Ixtevo.Objectif.Components.EntityComponent.Entities.ContextElementConfiguration _contextElementConfiguration;

        /// <summary>
        /// Stored by every lifecycle callback whenever NHibernate passes a different session. It
        /// stays null until the first callback, so Remove throws before then and UpdatedMethod
        /// hooks receive null.
        /// </summary>
        protected NHibernate.ISession _session;

        /// <summary>
        /// The four static delegates are shared by every instance. Each may hold several handlers
        /// combined by the Add methods, or be null when none are registered.
        /// </summary>
        private static System.Func<AvailableDocumentTemplateForStereotype, NHibernate.ISession, System.String> _validationMethod;

        private static System.Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype> _deletedMethod;

        private static System.Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype> _savedMethod;

        private static System.Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype, System.String> _updatedMethod;

        /// <summary>
        /// Starts as an empty list so reads and internal adds work on a new entity. It is modified
        /// only by the two Internal methods for this collection.
        /// </summary>
        private IList<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction> _generatingStateMachineActions = new System.Collections.Generic.List<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction>();

        #endregion Data Fields


        #region Fields

        #endregion Fields

        #region Constructors

        public AvailableDocumentTemplateForStereotype()
        {
        }

        #endregion Constructors

        #region Properties

        public virtual System.Int64 Id
        {
            get { return _id; }
        }

        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Int64 Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Increments the semantic version without calling UpdatedMethod or touching _version.
        /// </summary>
        public virtual void Touch()
        {
           _semanticVersion++;
        }

        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }

        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Uuid
        {
            get { return _uuid; }
            // The early return skips identical values. Unlike the command properties, the identity
            // GUIDs never notify UpdatedMethod.
            set
            {
                if (_uuid == value)
                    return;

                _uuid = value;
            }
        }

        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Boolean Stub 
        {
            get { return _stub; }
            // Assigns without an equality check and without notification.
            set
            {
                _stub = value;
            }
        }

        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.String CommandContextMenuGroupName 
        {
            get { return _commandContextMenuGroupName; }
            // Every assignment notifies UpdatedMethod with the property name, even when the value
            // has not changed.
            set
            {
                _commandContextMenuGroupName = value;
                InvokeUpdatedMethods("CommandContextMenuGroupName");
            }
        }

        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Int64 CommandContextMenuWeight 
        {
            get { return _commandContextMenuWeight; }
            set
            {
                _commandContextMenuWeight = value;
                InvokeUpdatedMethods("CommandContextMenuWeight");
            }
        }

        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Ouid
        {
            get { return _ouid; }
            // When OnSave finds the other GUIDs empty it fills them in, but it never assigns this
            // one.
            set
            {
                if (_ouid == value)
                    return;

                _ouid = value;
            }
        }

        [LargeTextFormatAttribute("XML")]
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.String CommandLocalizations 
        {
            get { return _commandLocalizations; }
            set
            {
                _commandLocalizations = value;
                InvokeUpdatedMethods("CommandLocalizations");
            }
        }

        [ByteArrayFormat("Icon")]
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual byte[] CommandIcon 
        {
            get { return _commandIcon; }
            // The array is stored by reference, so later changes to the caller's array are not
            // seen by the setter and raise no UpdatedMethod call.
            set
            {
                _commandIcon = value;
                InvokeUpdatedMethods("CommandIcon");
            }
        }

        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Cuid
        {
            get { return _cuid; }
            // OnSave copies Uuid into this value when it is still Guid.Empty.
            set
            {
                if (_cuid == value)
                    return;

                _cuid = value;
            }
        }

        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual FileExtensionKind ExportFormat 
        {
            get { return _exportFormat; }
            set
            {
                _exportFormat = value;
                InvokeUpdatedMethods("ExportFormat");
            }
        }

        public virtual DocumentTemplate DocumentTemplate
        {
            // When the field holds an NHibernate proxy, the getter forces initialization if needed
            // and returns the underlying implementation, so callers get the concrete object and
            // not the proxy. Initialization loads through the proxy's session, so that session
            // must still be usable.
            get {
                
                var nhProxy1 = _documentTemplate as NHibernate.Proxy.INHibernateProxy;
                if (nhProxy1 != null)
                {
                    var nhLazyInitializer1 = nhProxy1.HibernateLazyInitializer;
                    if (nhLazyInitializer1.IsUninitialized)
                        nhLazyInitializer1.Initialize();

                    return (DocumentTemplate)nhLazyInitializer1.GetImplementation();
                }

                return _documentTemplate;
            

            }
            // Only a different reference is stored. There is no UpdatedMethod call and no
            // bookkeeping on the other side.
            set
            {
                if (!ReferenceEquals(_documentTemplate, value))
                {
                    _documentTemplate = value;
                }
            }
        }

        public virtual DirectoryProduct TargetDirectoryProduct
        {
            get {
                
                var nhProxy1 = _targetDirectoryProduct as NHibernate.Proxy.INHibernateProxy;
                if (nhProxy1 != null)
                {
                    var nhLazyInitializer1 = nhProxy1.HibernateLazyInitializer;
                    if (nhLazyInitializer1.IsUninitialized)
                        nhLazyInitializer1.Initialize();

                    return (DirectoryProduct)nhLazyInitializer1.GetImplementation();
                }

                return _targetDirectoryProduct;
            

            }
            // Same reference check as DocumentTemplate: no notification and nothing changed on the
            // DirectoryProduct side.
            set
            {
                if (!ReferenceEquals(_targetDirectoryProduct, value))
                {
                    _targetDirectoryProduct = value;
                }
            }
        }
        public virtual IStereoType StereoType
        {
            // The same proxy unwrapping as the other references, cast to the interface type.
            get {
                
                var nhProxy1 = _stereoType as NHibernate.Proxy.INHibernateProxy;
                if (nhProxy1 != null)
                {
                    var nhLazyInitializer1 = nhProxy1.HibernateLazyInitializer;
                    if (nhLazyInitializer1.IsUninitialized)
                        nhLazyInitializer1.Initialize();

                    return (IStereoType)nhLazyInitializer1.GetImplementation();
                }

                return _stereoType;
            

            }
            // Because the field is an interface type, != here compares references.
            set
            {
                if (_stereoType != value)
                {
                    _stereoType = value;
                }
            }
        }
        public virtual ContextElementConfiguration ContextElementConfiguration
        {
            get {
                
                var nhProxy1 = _contextElementConfiguration as NHibernate.Proxy.INHibernateProxy;
                if (nhProxy1 != null)
                {
                    var nhLazyInitializer1 = nhProxy1.HibernateLazyInitializer;
                    if (nhLazyInitializer1.IsUninitialized)
                        nhLazyInitializer1.Initialize();

                    return (ContextElementConfiguration)nhLazyInitializer1.GetImplementation();
                }

                return _contextElementConfiguration;
            

            }
            // Keeps the owner's collection in step. Example: moving from configuration A to B
            // calls A.InternalRemoveItemFromAvailableDocumentTemplatesForStereotypes(this), stores
            // B, then calls B.InternalAddItemToAvailableDocumentTemplatesForStereotypes(this).
            // Assigning null only removes, and assigning the current owner again does nothing, so
            // there is no duplicate add.
            set
            {
                if (_contextElementConfiguration != value)
                {
                    if (_contextElementConfiguration != null)
                    {
                        _contextElementConfiguration.InternalRemoveItemFromAvailableDocumentTemplatesForStereotypes(this);
                    }

                    _contextElementConfiguration = value;

                    if (_contextElementConfiguration != null)
                    {
                        _contextElementConfiguration.InternalAddItemToAvailableDocumentTemplatesForStereotypes(this);
                    }
                }
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// If only one side is transient, the Ids are compared, just as for two persistent or
        /// deleted instances.
        /// </summary>
        public override bool Equals(object obj)
        {
            var that = obj as AvailableDocumentTemplateForStereotype;
            if (that == null) return false;

            // If both are transient, we compare on reference equality, otherwise on id
            if (IsEntityTransient && that.IsEntityTransient)
                return ReferenceEquals(this, that);
            else
                return Id == that.Id;
        }

        /// <summary>
        /// The casts to object stop the null checks from calling this operator again recursively.
        /// Two nulls are equal, and one null is never equal to an instance.
        /// </summary>
        public static bool operator==(AvailableDocumentTemplateForStereotype item1, AvailableDocumentTemplateForStereotype item2)
        {
            if ((object)item1 != null)
                return item1.Equals(item2);
            else
                return (object)item2 == null;
        }

        public static bool operator!=(AvailableDocumentTemplateForStereotype item1, AvailableDocumentTemplateForStereotype item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// The hash is built from the type name and the Id, so it changes whenever Id changes. Two
        /// transient instances with the same Id share a hash even though Equals compares them by
        /// reference, which is still consistent.
        /// </summary>
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.AvailableDocumentTemplateForStereotype|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// These three checks are mutually exclusive and rely only on the sign of Version.
        /// </summary>
        public virtual bool IsEntityTransient
        {
            get { return Version == 0; }
        }

        public virtual bool IsEntityPersistent
        {
            get { return Version > 0; }
        }

        public virtual bool IsEntityDeleted
        {
            get { return Version < 0; }
        }

        #region ILifecycle Members
        /// <summary>
        /// The version is set to -1 before OnDelete runs, so IsEntityDeleted is true during
        /// cleanup. That makes the internal remove methods return early while references are
        /// cleared. Any exception, including ValidationFailure, restores the previous version and
        /// is rethrown. Otherwise NoVeto is always returned.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            System.Int64 previousVersion = _version;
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
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Only records the session and calls the overridable OnLoad hook. The id argument is not
        /// used.
        /// </summary>
        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnLoad();
        }

        /// <summary>
        /// Records the session before OnSave so that SavedMethod handlers receive it. The callback
        /// never vetoes.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnSave();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Records the session and runs the empty-by-default OnUpdate hook without calling any
        /// static delegate.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnUpdate();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        #endregion ILifecycle Members

        #region Validation and auditing members
        /// <summary>
        /// The private setter swaps the reference with Interlocked.Exchange. Handlers are added and
        /// removed only through the Add and Remove methods below.
        /// </summary>
        public static Func<AvailableDocumentTemplateForStereotype, NHibernate.ISession, string> ValidationMethod
        {
            get {return _validationMethod;}
            private set {System.Threading.Interlocked.Exchange(ref _validationMethod, value);}
        }
        public static void AddValidationMethod(Func<AvailableDocumentTemplateForStereotype, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Combine appends the handler to the invocation list, and a null current
            // value just yields the new handler.
            ValidationMethod = (Func<AvailableDocumentTemplateForStereotype, NHibernate.ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }
        public static void RemoveValidationMethod(Func<AvailableDocumentTemplateForStereotype, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching handler and yields null once the list is
            // empty, which switches validation off.
            ValidationMethod = (Func<AvailableDocumentTemplateForStereotype, NHibernate.ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }
        public static Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype> DeletedMethod
        {
            get {return _deletedMethod;}
            private set {System.Threading.Interlocked.Exchange(ref _deletedMethod, value);}
        }
        /// <summary>
        /// Handlers run from OnDelete after validation succeeds and before the references are
        /// cleared, so they still see the linked objects.
        /// </summary>
        public static void AddDeletedMethod(Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }
        public static void RemoveDeletedMethod(Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }
        public static Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype> SavedMethod
        {
            get {return _savedMethod;}
            private set {System.Threading.Interlocked.Exchange(ref _savedMethod, value);}
        }
        /// <summary>
        /// Handlers run from OnSave after the GUIDs have been filled in.
        /// </summary>
        public static void AddSavedMethod(Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype>)System.Delegate.Combine(SavedMethod, savedMethod);
        }
        public static void RemoveSavedMethod(Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype>)System.Delegate.Remove(SavedMethod, savedMethod);
        }
        public static Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype, string> UpdatedMethod
        {
            get {return _updatedMethod;}
            private set {System.Threading.Interlocked.Exchange(ref _updatedMethod, value);}
        }
        /// <summary>
        /// Handlers receive the session, the entity and the name of the property whose setter
        /// fired.
        /// </summary>
        public static void AddUpdatedMethod(Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, AvailableDocumentTemplateForStereotype, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// The null-conditional call does nothing when no handler is registered. The session
        /// argument may be null if no lifecycle callback has run yet.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
          UpdatedMethod?.Invoke(_session, this, propertyName);
        }
        #endregion

        #region IValidatable Members
        /// <summary>
        /// Explicit interface entry point that forwards to the public Validate, so NHibernate and
        /// direct callers run the same checks.
        /// </summary>
        void NHibernate.Classic.IValidatable.Validate()
        {
            Validate();
        }
        #endregion IValidatable Members

        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// Order matters: Uuid is generated first, so Cuid never copies Guid.Empty. Example: a new
        /// entity with both values empty gets Uuid = G and Cuid = G. A Cuid that was set beforehand
        /// is kept.
        /// </summary>
        protected virtual void OnSave()
        {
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

        /// <summary>
        /// Validation runs first, so a failing validator aborts the delete before any handler runs
        /// or any reference is cleared. Clearing ContextElementConfiguration also removes this
        /// entity from its owner's collection.
        /// </summary>
        protected virtual void OnDelete()
        {
            Validate();
            if (DeletedMethod != null)
                DeletedMethod(_session, this);

            this.ContextElementConfiguration = null;
            this.StereoType = null;
            this.DocumentTemplate = null;
            this.TargetDirectoryProduct = null;
        }

        /// <summary>
        /// Each handler in the invocation list is called separately, because invoking a multicast
        /// Func returns only the last result. Example: handlers returning "A" and "B" give "A", a
        /// line break, then "B", and a ValidationFailure is thrown. If every handler returns an
        /// empty string or null, nothing is thrown.
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                var msg = string.Empty;
                foreach (Func<AvailableDocumentTemplateForStereotype, NHibernate.ISession, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<AvailableDocumentTemplateForStereotype, NHibernate.ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    msg = msg + (string.IsNullOrEmpty(msg) ? "" : Environment.NewLine) + validationMethod(this, _session);
                }
                if (!string.IsNullOrEmpty(msg))
                {
                    throw new NHibernate.Classic.ValidationFailure(msg);
                }
            }
        }

        /// <summary>
        /// Transient and already deleted entities return silently. A persistent entity needs a
        /// recorded session, and session.Delete then leads NHibernate into the OnDelete callback
        /// above.
        /// </summary>
        public virtual void Remove()
        {
            if (!IsEntityPersistent)
            {
                return;
            }

            if (_session == null)
            {
                throw new Exception("_session is null.");
            }

            _session.Delete(this);
        }
        /// <summary>
        /// Builds a new snapshot on every read, with proxies initialized and unwrapped. Later
        /// changes to the entity are not reflected in a list already returned.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction> GeneratingStateMachineActions
        { 
            get
            { 
                var result = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction>();
                for (int nhIndex = 0; nhIndex < _generatingStateMachineActions.Count; nhIndex++)
                {
                    // if the element has not been initialised, the following will initialise and load it
                    var element = _generatingStateMachineActions[nhIndex];
                    var nhProxy1 = element as NHibernate.Proxy.INHibernateProxy;
                    if (nhProxy1 != null)
                    {
                        var nhLazyInitializer1 = nhProxy1.HibernateLazyInitializer;
                        if (nhLazyInitializer1.IsUninitialized)
                            nhLazyInitializer1.Initialize();
                        element = (Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction) nhLazyInitializer1.GetImplementation();
                    }
                    result.Add(element);
                }
                return new ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction>(result);
            }
        }

        /// <summary>
        /// Changes only the item's back reference. The list itself changes only through
        /// InternalAddItemToGeneratingStateMachineActions.
        /// </summary>
        public virtual void AddItemToGeneratingStateMachineActions(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction item)
        {
            if (item.AvailableDocumentTemplateForStereotype != this)
                item.AvailableDocumentTemplateForStereotype = this;
        }
        /// <summary>
        /// Appends without a duplicate check, so calling it twice for one item lists that item
        /// twice.
        /// </summary>
        protected internal virtual void InternalAddItemToGeneratingStateMachineActions(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction item)
        {
            _generatingStateMachineActions.Add(item);
        }

        /// <summary>
        /// Does nothing while this entity is deleted. A deleted item is removed from the list
        /// directly, without touching the item. Otherwise the item's back reference is cleared only
        /// if it still points here.
        /// </summary>
        public virtual void RemoveItemFromGeneratingStateMachineActions(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction item)
        {
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromGeneratingStateMachineActions(item);
                return;
            }
            if (item.AvailableDocumentTemplateForStereotype == this)
                item.AvailableDocumentTemplateForStereotype = null;
        }
        /// <summary>
        /// Skipped while this entity is deleted, so OnDelete leaves the list unchanged. List.Remove
        /// drops only the first match and ignores an item that is not present.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromGeneratingStateMachineActions(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction item)
        {
            if (IsEntityDeleted)
            {
                return;
            }

            _generatingStateMachineActions.Remove(item);
        }

        #endregion Methods
    }
}
