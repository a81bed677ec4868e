/*
 * Defines an NHibernate-mapped entity that forms a tree of path nodes, where each node has an
 * optional parent, a list of child nodes, an owning ViewType and a list of ViewAttribute items.
 * Setting a node's ParentViewTypePath or ViewType property keeps both ends of the link in step by
 * calling the other side's Internal add and remove helpers. The public Add and Remove helpers also
 * route through those property setters. NHibernate's classic lifecycle callbacks store the current
 * session, fill in missing identifiers on save, and mark the node deleted (version -1) before
 * running validation and detaching it on delete. Static multicast delegates for validation, save,
 * delete and update callbacks are shared by every instance.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;

    using NHibernate.Proxy;

    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// Implements the classic ILifecycle and IValidatable interfaces so NHibernate calls the
    /// explicit OnLoad/OnSave/OnUpdate/OnDelete and Validate members below; members are virtual so
    /// NHibernate can build lazy-loading proxies of this class.
    /// </summary>
    [SemanticEntityName("ViewTypePath")]
    public class ViewTypePath : NHibernate.Classic.ILifecycle, NHibernate.Classic.IValidatable
    {
        /// <summary>
        /// Read-only here; Equals and GetHashCode both depend on it.
        /// </summary>
        private long _id;
        /// <summary>
        /// Only the sign matters to this class: 0 means transient, above 0 persistent, below 0
        /// deleted; within this class only OnDelete assigns it.
        /// </summary>
        private long _version;
        /// <summary>
        /// Changed only by Touch.
        /// </summary>
        private int _semanticVersion;
        private bool _stub;
        private Guid _uuid;
        /// <summary>
        /// Copied from _uuid by OnSave when still empty at first save.
        /// </summary>
        private Guid _cuid;
        private Guid _pathUuid;
        private Guid _ouid;
        private string _navigationProperty;
        private string _targetElementFullName;
        private bool _isProfileRelevant;

        /// <summary>
        /// May hold an NHibernate proxy; the ParentViewTypePath getter unwraps it.
        /// </summary>
        private ViewTypePath _parentViewTypePath;
        /// <summary>
        /// Inverse side of children's ParentViewTypePath; changed only through the Internal add and
        /// remove helpers so it stays consistent with each child's parent field.
        /// </summary>
        private IList<ViewTypePath> _viewTypePaths = new List<ViewTypePath>();

        private ViewType _viewType;

        private IList<ViewAttribute> _viewAttributes = new List<ViewAttribute>();

        /// <summary>
        /// Set by whichever lifecycle callback NHibernate invokes; stays null until then, so Remove
        /// throws and callbacks receive a null session before that.
        /// </summary>
        protected NHibernate.ISession _session;

        #region [ CLR Constructors ]

        #region [ Default Constructor ]

        public ViewTypePath()
        {
        }

        #endregion [ Default Constructor ]

        #endregion [ CLR Constructors ]

        #region [ Properties ]

        #region [ Id ]

        public virtual long Id
        {
            get
            {
                return _id;
            }
        }

        #endregion [ Id ]

        #region [ Version ]

        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public virtual long Version
        {
            get
            {
                return _version;
            }
        }

        /// <summary>
        /// Only increments the counter; no other state changes.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;
        }

        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        protected internal virtual int SemanticVersion
        {
            get
            {
                return _semanticVersion;
            }
        }

        #endregion [ Version ]

        #region [ Uuid ]

        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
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

        #endregion [ Uuid ]

        #region [ Cuid ]

        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual Guid Cuid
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

        #endregion [ Cuid ]

        #region [ Stub ]

        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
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

        #endregion [ Stub ]

        #region [ PathUuid ]

        public virtual Guid PathUuid
        {
            get
            {
                return _pathUuid;
            }
            set
            {
                _pathUuid = value;
            }
        }

        #endregion [ PathUuid ]

        #region [ Ouid ]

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

        #endregion [ Ouid ]

        #region [ NavigationProperty ]

        public virtual string NavigationProperty
        {
            get
            {
                return _navigationProperty;
            }
            set
            {
                _navigationProperty = value;
            }
        }

        #endregion [ NavigationProperty ]

        #region [ TargetElementFullName ]

        public virtual string TargetElementFullName
        {
            get
            {
                return _targetElementFullName;
            }
            set
            {
                _targetElementFullName = value;
            }
        }

        #endregion [ TargetElementFullName ]

        #region [ IsProfileRelevant ]

        public virtual bool IsProfileRelevant
        {
            get
            {
                return _isProfileRelevant;
            }
            set
            {
                _isProfileRelevant = value;
            }
        }

        #endregion [ IsProfileRelevant ]

        #region [ ViewAttributes ]

        /// <summary>
        /// Builds a fresh list on every call, forcing each uninitialized proxy to load (which can
        /// hit the database through its session) and substituting the real object. The returned
        /// collection is a snapshot: later changes to the underlying list are not reflected in it,
        /// and an empty list yields an empty collection.
        /// </summary>
        public virtual ReadOnlyCollection<ViewAttribute> ViewAttributes
        {
            get
            {
                IList<ViewAttribute> c = new List<ViewAttribute>();
                for (int i = 0; i < _viewAttributes.Count; i++)
                {
                    ViewAttribute instance = _viewAttributes[i];
                    INHibernateProxy proxy = instance as INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }

                        instance = (ViewAttribute)initializer.GetImplementation();
                    }
                    c.Add(instance);
                }
                return new ReadOnlyCollection<ViewAttribute>(c);
            }
        }

        #endregion [ ViewAttributes ]

        #region [ ViewTypePaths ]

        /// <summary>
        /// Same snapshot-and-unwrap pattern as ViewAttributes, so callers see real child objects,
        /// not proxies.
        /// </summary>
        public virtual ReadOnlyCollection<ViewTypePath> ViewTypePaths
        {
            get
            {
                IList<ViewTypePath> c = new List<ViewTypePath>();
                for (int i = 0; i < _viewTypePaths.Count; i++)
                {
                    ViewTypePath instance = _viewTypePaths[i];
                    INHibernateProxy proxy = instance as INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }

                        instance = (ViewTypePath)initializer.GetImplementation();
                    }
                    c.Add(instance);
                }
                return new ReadOnlyCollection<ViewTypePath>(c);
            }
        }

        #endregion [ ViewTypePaths ]

        #region [ ParentViewTypePath ]

        /// <summary>
        /// Unwrapping returns the real implementation, so type checks and reference comparisons on
        /// the result see the loaded object rather than the proxy.
        /// </summary>
        public virtual ViewTypePath ParentViewTypePath
        {
            get
            {
                ViewTypePath proxyTestInstance = _parentViewTypePath;
                INHibernateProxy proxy = proxyTestInstance as INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    return (ViewTypePath)initializer.GetImplementation();
                }
                return _parentViewTypePath;
            }
            // Keeps both ends in step: the old parent drops this node from its list, then the new
            // parent adds it. Example: moving C from P1 to P2 removes C from P1's list and appends
            // it to P2's. The != here is the overloaded operator, so an equal parent (same Id, or
            // the same transient reference) causes no change and no duplicate entry.
            set
            {
                if (_parentViewTypePath != value)
                {
                    if (_parentViewTypePath != null)
                    {
                        _parentViewTypePath.InternalRemoveItemFromViewTypePaths(this);
                    }
                    _parentViewTypePath = value;
                    if (_parentViewTypePath != null)
                    {
                        _parentViewTypePath.InternalAddItemToViewTypePaths(this);
                    }
                }
            }
        }

        #endregion [ ParentViewTypePath ]

        #region [ ViewType ]

        /// <summary>
        /// Same proxy unwrapping as ParentViewTypePath.
        /// </summary>
        public virtual ViewType ViewType
        {
            get
            {
                ViewType proxyTestInstance = _viewType;
                INHibernateProxy proxy = proxyTestInstance as INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    return (ViewType)initializer.GetImplementation();
                }
                return _viewType;
            }
            // Mirrors the ParentViewTypePath setter, but updates the ViewType side through that
            // type's Internal add and remove helpers.
            set
            {
                if (_viewType != value)
                {
                    if (_viewType != null)
                    {
                        _viewType.InternalRemoveItemFromViewTypePaths(this);
                    }
                    _viewType = value;
                    if (_viewType != null)
                    {
                        _viewType.InternalAddItemToViewTypePaths(this);
                    }
                }
            }
        }

        #endregion [ ViewType ]

        #endregion [ Properties ]

        #region [ Equals / GetHashCode ]

        /// <summary>
        /// Null or non-ViewTypePath gives false; two transient instances are equal only if they are
        /// the same reference; any other pair is compared by Id, including a transient one against
        /// a persistent one.
        /// </summary>
        public override bool Equals(object obj)
        {
            ViewTypePath item = obj as ViewTypePath;
            if ((object)item == null)
            {
                return false;
            }
            if (this.IsEntityTransient && item.IsEntityTransient)
            {
                return ReferenceEquals(this, item);
            }
            return Id == item.Id;
        }

        /// <summary>
        /// The object casts bypass this operator, avoiding infinite recursion; two nulls are equal,
        /// and null compared with an instance is not.
        /// </summary>
        public static bool operator ==(ViewTypePath item1, ViewTypePath item2)
        {
            if ((object)item1 == null)
            {
                return (object)item2 == null;
            }
            return item1.Equals(item2);
        }

        public static bool operator !=(ViewTypePath item1, ViewTypePath item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Hash depends only on Id, so an instance whose _id changes also changes its hash while it
        /// sits in a hash-based collection. Two distinct transient objects with the same Id share a
        /// hash but are not Equal, which is allowed.
        /// </summary>
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" + "|" + Id.ToString()).GetHashCode();
        }

        #endregion [ Equals / GetHashCode ]

        #region [ IsEntityTransient / IsEntityPersistent / IsEntityDeleted ]

        /// <summary>
        /// All three state properties read the sign of Version, so exactly one of them is true at a
        /// time.
        /// </summary>
        public virtual bool IsEntityTransient
        {
            get
            {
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

        #endregion [ IsEntityTransient / IsEntityPersistent / IsEntityDeleted ]

        #region [ InterfaceMethods ]

        /// <summary>
        /// Each callback first records the session so later hooks, callbacks and Remove use the one
        /// NHibernate is working with.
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
        /// Never vetoes; a failure has to be reported by throwing from OnSave or a SavedMethod
        /// handler.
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

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnUpdate();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            // Version is set to -1 before the hook runs so that, during OnDelete, this node counts
            // as deleted. Validators see that state, and the Remove and Internal-remove helpers on
            // this node skip their work. If the hook throws, the previous version is restored
            // before rethrowing so the node is not left marked deleted.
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
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        // Validation after Change or Delete
        private static Func<ViewTypePath, NHibernate.ISession, string> _validationMethod;

        /// <summary>
        /// One chain shared by all instances; every delegate in it runs from Validate.
        /// </summary>
        public static Func<ViewTypePath, NHibernate.ISession, string> ValidationMethod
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
        /// Appends to the multicast chain; passing null leaves the chain as it was.
        /// </summary>
        public static void AddValidationMethod(Func<ViewTypePath, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (Func<ViewTypePath, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching occurrence; removing the last one leaves the
        /// property null.
        /// </summary>
        public static void RemoveValidationMethod(Func<ViewTypePath, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (Func<ViewTypePath, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        // Validation after Change or Delete
        void NHibernate.Classic.IValidatable.Validate()
        {
            Validate();
        }

        #endregion [ InterfaceMethods ]

        #region [ CLR Methods ]

        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// Assigns a new Uuid only if none is set, and makes Cuid equal to it if Cuid is also
        /// empty. After a first save with neither preset, the two are equal. Save callbacks run
        /// after both are filled in.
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

        protected virtual void OnUpdate()
        {
        }
        
        /// <summary>
        /// Validation runs first, so a failure throws before any delete callback or detaching
        /// happens. Clearing ViewType and ParentViewTypePath removes this node from the owner's and
        /// the parent's lists; the parent skips the removal if it is itself already deleted.
        /// Children and attributes are not detached here.
        /// </summary>
        protected virtual void OnDelete()
        {
            Validate();
             
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }

            this.ViewType = null;
            this.ParentViewTypePath = null;
        }

        /// <summary>
        /// Calls every validator in order and joins their results with newlines, throwing
        /// ValidationFailure if the joined text is not empty. Example: results "" then "X" give
        /// "X"; results "A" then "" give "A" plus a trailing newline, which still throws. Null
        /// results concatenate as empty, so all-null or all-empty results pass.
        /// </summary>
        public virtual void Validate() // Validation after Change or Delete
        {
            if (ValidationMethod != null)
            {
                string failures = string.Empty;
                foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<ViewTypePath, NHibernate.ISession, string>>())
                {
                    failures = failures + (string.IsNullOrEmpty(failures) ? "" : Environment.NewLine) + validationMethod(this, _session);
                }
                if (!string.IsNullOrEmpty(failures))
                {
                    throw new NHibernate.Classic.ValidationFailure(failures);
                }
            }
        }

        /// <summary>
        /// Only persistent nodes are deleted; transient and already-deleted ones are silently
        /// ignored. Deleting through the session leads NHibernate into ILifecycle.OnDelete above.
        /// </summary>
        public virtual void Remove()
        {
            if (IsEntityPersistent)
            {
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }

        #region [ Functions supporting properties ]

        #region [ [ Property 'ViewTypePaths' Helpers ] ]

        /// <summary>
        /// Works by setting the child's parent, whose setter updates this list; calling it twice
        /// adds the child once. A null item throws NullReferenceException.
        /// </summary>
        public virtual void AddItemToViewTypePaths(ViewTypePath item)
        {
            if (item.ParentViewTypePath != this)
            {
                item.ParentViewTypePath = this;
            }
        }

        /// <summary>
        /// No duplicate check; the ParentViewTypePath setter only calls it when the parent actually
        /// changes.
        /// </summary>
        protected internal virtual void InternalAddItemToViewTypePaths(ViewTypePath item)
        {
            _viewTypePaths.Add(item);
        }

        /// <summary>
        /// A deleted parent ignores the call. A deleted child is only dropped from the list,
        /// leaving its parent field untouched. Otherwise the child's parent is cleared through its
        /// setter, which calls back into the Internal remove. A child belonging to another parent
        /// is left alone.
        /// </summary>
        public virtual void RemoveItemFromViewTypePaths(ViewTypePath item)
        {
            if (this.IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromViewTypePaths(item);
                return;
            }
            if (item.ParentViewTypePath == this)
            {
                item.ParentViewTypePath = null;
            }
        }

        /// <summary>
        /// Skipped while this node is deleted, so a deleted parent keeps its list as it was.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromViewTypePaths(ViewTypePath item)
        {
            if (!this.IsEntityDeleted)
            {
                _viewTypePaths.Remove(item);
            }
        }

        #endregion [ [ Property 'ViewTypePaths' Helpers ] ]

        #region [ [ Property 'ViewAttributes' Helpers ] ]

        /// <summary>
        /// Only sets the attribute's ViewTypePath; this class's _viewAttributes list is changed
        /// solely by InternalAddItemToViewAttributes and InternalRemoveItemFromViewAttributes.
        /// </summary>
        public virtual void AddItemToViewAttributes(ViewAttribute item)
        {
            if (item.ViewTypePath != this)
            {
                item.ViewTypePath = this;
            }
        }

        protected internal virtual void InternalAddItemToViewAttributes(ViewAttribute item)
        {
            _viewAttributes.Add(item);
        }

        /// <summary>
        /// Same guard order as RemoveItemFromViewTypePaths: a deleted owner does nothing, a deleted
        /// item is just dropped, otherwise only an item pointing at this node is detached.
        /// </summary>
        public virtual void RemoveItemFromViewAttributes(ViewAttribute item)
        {
            if (this.IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromViewAttributes(item);
                return;
            }
            if (item.ViewTypePath == this)
            {
                item.ViewTypePath = null;
            }
        }

        /// <summary>
        /// Like InternalRemoveItemFromViewTypePaths, does nothing while this node is deleted.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromViewAttributes(ViewAttribute item)
        {
            if (!this.IsEntityDeleted)
            {
                _viewAttributes.Remove(item);
            }
        }

        #endregion [ [ Property 'ViewAttributes' Helpers ] ]

        #endregion [ Functions supporting properties ]

        #region [ DeletedMethods ]

        /// <summary>
        /// Static chain run from OnDelete with the session and the node, after validation and
        /// before detaching.
        /// </summary>
        public static Action<NHibernate.ISession, ViewTypePath> DeletedMethod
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
        
        private static Action<NHibernate.ISession, ViewTypePath> _deletedMethod;

        public static void AddDeletedMethod(Action<NHibernate.ISession, ViewTypePath> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, ViewTypePath>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<NHibernate.ISession, ViewTypePath> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, ViewTypePath>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        #endregion [ DeletedMethods ]

        #region [ UpdatedMethods ]

        /// <summary>
        /// Not called by any lifecycle hook here; runs only when InvokeUpdatedMethods is called.
        /// </summary>
        public static Action<NHibernate.ISession, ViewTypePath, string> UpdatedMethod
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

        private static Action<NHibernate.ISession, ViewTypePath, string> _updatedMethod;

        public static void AddUpdatedMethod(Action<NHibernate.ISession, ViewTypePath, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, ViewTypePath, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ViewTypePath, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, ViewTypePath, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion [ UpdatedMethods ]

        #region [ SavedMethods ]

        /// <summary>
        /// Static chain run from OnSave once Uuid and Cuid are filled in.
        /// </summary>
        public static Action<NHibernate.ISession, ViewTypePath> SavedMethod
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

        private static Action<NHibernate.ISession, ViewTypePath> _savedMethod;

        public static void AddSavedMethod(Action<NHibernate.ISession, ViewTypePath> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, ViewTypePath>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<NHibernate.ISession, ViewTypePath> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, ViewTypePath>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion [ SavedMethods ]

        #region [ Invoke Events ]

        #region [ Property Events (Updated) ]

        /// <summary>
        /// Passes the caller-supplied property name through to every UpdatedMethod handler; the
        /// session argument is null if no lifecycle callback has run on this instance yet.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
        }

        #endregion [ Property Events (Updated) ]

        #endregion [ Invoke Events ]

        #endregion [ CLR Methods ]
    }
}
