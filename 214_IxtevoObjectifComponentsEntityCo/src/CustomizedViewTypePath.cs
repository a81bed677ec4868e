using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Type;
using NHibernate.Hql.Ast.ANTLR;
using NHibernate.Persister.Entity;
using NHibernate.Proxy;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Entity CustomizedViewTypePath (id = 0, version = 0)
    /// </summary>
    [SemanticEntityName("CustomizedViewTypePath")]
    public class CustomizedViewTypePath : ILifecycle, IValidatable
    {
        #region Private Fields

        private long _id = default;
        private long _version = default;
        private int _semanticVersion = default;
        private bool _stub = default;
        private Guid _uuid = default;
        private Guid _cuid = default;
        private Guid _ouid = default;
        private Guid _pathUuid = default;
        private Guid _customizedPathUuid = default;
        private CustomizedViewTypePath _parentCustomizedViewTypePath = default;
        private CustomizedViewType _customizedViewType = default;

        /// <summary>
        /// The session this entity is attached to.
        /// </summary>
        protected ISession _session = default;


        #endregion

        /// <summary>
        /// Creates an instance with default values.
        /// </summary>
        public CustomizedViewTypePath()
        {
        }


        /// <summary>
        /// Gets the identifier of this entity.
        /// </summary>
        public virtual long Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Indicates the current version.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Touches entity.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;
        }

        /// <summary>
        /// Gets semantic version number.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }

        /// <summary>
        /// Gets or sets the value of the Stub of this CustomizedViewTypePath instance, if any.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }

        /// <summary>
        /// Gets or sets the value of the Uuid of this CustomizedViewTypePath instance, if any.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Uuid
        {
            get { return _uuid; }
            set
            {
                _uuid = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the Cuid of this CustomizedViewTypePath instance, if any.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Cuid
        {
            get { return _cuid; }
            set
            {
                if (_cuid == value)
                {
                    return;
                }
                _cuid = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the PathUuid of this CustomizedViewTypePath instance, if any.
        /// </summary>
        public virtual Guid PathUuid
        {
            get { return _pathUuid; }
            set { _pathUuid = value; }
        }

        /// <summary>
        /// Gets or sets the value of the CustomizedPathUuid of this CustomizedViewTypePath instance, if any.
        /// </summary>
        public virtual Guid CustomizedPathUuid
        {
            get { return _customizedPathUuid; }
            set { _customizedPathUuid = value; }
        }

        /// <summary>
        /// Gets or sets the value of the Ouid of this CustomizedViewTypePath instance, if any.
        /// </summary>
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set { _ouid = value; }
        }

        private IList<CustomizedViewTypePath> _customizedViewTypePaths = new List<CustomizedViewTypePath>();

        /// <summary>
        /// Gets the value of CustomizedViewTypePaths of this CustomizedViewTypePath.
        /// </summary>
        public virtual ReadOnlyCollection<CustomizedViewTypePath> CustomizedViewTypePaths
        {
            get
            {
                // A new list is built on every read, with any proxies resolved to their
                // implementations. Changing the returned collection is not possible, so children
                // must be added or removed through the parent link.
                IList<CustomizedViewTypePath> _customizedViewTypePaths = new List<CustomizedViewTypePath>();
                for (int i = 0; i < this._customizedViewTypePaths.Count; i++)
                {
                    var item = this._customizedViewTypePaths[i];
                    if (item is INHibernateProxy)
                    {
                        ILazyInitializer init = (item as INHibernateProxy).HibernateLazyInitializer;

                        // Initializing a child proxy loads it from the database, so enumerating
                        // this property may issue queries, and it needs an open session.
                        if (init.IsUninitialized)
                        {
                            init.Initialize();
                        }

                        item = init.GetImplementation() as CustomizedViewTypePath;
                    }
                    _customizedViewTypePaths.Add(item);
                }

                return new ReadOnlyCollection<CustomizedViewTypePath>(_customizedViewTypePaths);
            }
        }

        /// <summary>
        /// Gets or sets the value of the ParentCustomizedViewTypePath of this CustomizedViewTypePath instance, if any.
        /// </summary>
        public virtual CustomizedViewTypePath ParentCustomizedViewTypePath
        {
            get
            {
                if (_parentCustomizedViewTypePath is INHibernateProxy) 
                {
                    ILazyInitializer init = (_parentCustomizedViewTypePath as INHibernateProxy).HibernateLazyInitializer;

                    if (init.IsUninitialized)
                    {
                        init.Initialize();
                    }

                    return init.GetImplementation() as CustomizedViewTypePath;
                }

                return _parentCustomizedViewTypePath;
            }
            set
            {
                // The != check is Id-based for persisted paths, so reassigning an equal instance
                // does nothing. When the parent does change, the path is detached from the old
                // parent's child list before being added to the new one.
                if (_parentCustomizedViewTypePath != value)
                {
                    if (_parentCustomizedViewTypePath != null)
                    {
                        _parentCustomizedViewTypePath.InternalRemoveItemFromCustomizedViewTypePaths(this);
                    }
                    _parentCustomizedViewTypePath = value;
                    if (_parentCustomizedViewTypePath != null)
                    {
                        _parentCustomizedViewTypePath.InternalAddItemToCustomizedViewTypePaths(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the CustomizedViewType of this CustomizedViewTypePath instance, if any.
        /// </summary>
        public virtual CustomizedViewType CustomizedViewType
        {
            get
            {
                if (_customizedViewType is INHibernateProxy) 
                {
                    ILazyInitializer init = (_customizedViewType as INHibernateProxy).HibernateLazyInitializer;

                    if (init.IsUninitialized)
                    {
                        init.Initialize();
                    }

                    return init.GetImplementation() as CustomizedViewType;
                }

                return _customizedViewType;
            }
            set
            {
                // The view type's path collection is kept in step with this reference. The old
                // owner drops this path and the new owner adds it.
                if (_customizedViewType != value)
                {
                    if (_customizedViewType != null)
                    {
                        _customizedViewType.InternalRemoveItemFromCustomizedViewTypePaths(this);
                    }
                    _customizedViewType = value;
                    if (_customizedViewType != null)
                    {
                        _customizedViewType.InternalAddItemToCustomizedViewTypePaths(this);
                    }
                }
            }
        }


        #region Equality

        /// <summary>
        /// Indicates whether two <see cref="CustomizedViewTypePath"/> objects are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            CustomizedViewTypePath item = obj as CustomizedViewTypePath;

            if (item == null)
            {
                return false;
            }

            // Unsaved paths share the default Id of 0, so among them only the same instance counts
            // as equal. Once either path has a nonzero version, equality is decided by Id.
            if (this.IsEntityTransient && item.IsEntityTransient)
            {
                //Only identical if references are equal
                return ReferenceEquals(this, item);
            }
            else
            {
                //Identical if their IDs are the same
                return (this.Id == item.Id);
            }
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>HashCode</returns>
        public override int GetHashCode()
        {
            // The hash is derived from Id, so it changes when a new path is assigned its Id on
            // save.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewTypePath|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// Indicates whether the current entity is transient.
        /// </summary>
        public virtual bool IsEntityTransient
        {
            get { return this.Version == 0; }
        }

        /// <summary>
        /// Indicates whether the current entity is persistent.
        /// </summary>
        public virtual bool IsEntityPersistent
        {
            get { return this.Version > 0; }
        }

        /// <summary>
        /// Indicates whether the current entity is deleted.
        /// </summary>
        public virtual bool IsEntityDeleted
        {
            get { return this.Version < 0; }
        }


        /// <summary>
        /// Indicates whether two <see cref="CustomizedViewTypePath"/> are equal.
        /// </summary>
        /// <param name="item1">The first item.</param>
        /// <param name="item2">The second item.</param>
        public static bool operator ==(CustomizedViewTypePath item1, CustomizedViewTypePath item2)
        {
            if ((object)item1 == null)
            {
                return ((object)item2 == null);
            }

            return item1.Equals(item2);
        }

        /// <summary>
        /// Indicates whether two <see cref="CustomizedViewTypePath"/> are not equal.
        /// </summary>
        /// <param name="item1">The first item.</param>
        /// <param name="item2">The second item.</param>
        public static bool operator !=(CustomizedViewTypePath item1, CustomizedViewTypePath item2)
        {
            return !(item1 == item2);
        }

        #endregion

        #region Lifecycle Members

        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }

            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }

            OnSave();

            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }

            OnUpdate();

            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }

            // The version is set to -1 before OnDelete runs, so validators and listeners already
            // see IsEntityDeleted as true. While this path is deleted, its own child list is no
            // longer changed by InternalRemoveItemFromCustomizedViewTypePaths.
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

        #region Validation

        private static Func<CustomizedViewTypePath, ISession, string> _validationMethod;

        /// <summary>
        /// Gets or sets the value of the ValidationMethod of this CustomizedViewTypePath instance, if any.
        /// </summary>
        public static Func<CustomizedViewTypePath, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Adds the specified validation method.
        /// </summary>
        /// <param name="validationMethod">The validation method.</param>
        public static void AddValidationMethod(Func<CustomizedViewTypePath, ISession, string> validationMethod)
        {
            // Combining with a null delegate yields the added method itself. Adding the same
            // method twice makes it run twice per event.
            ValidationMethod = (Func<CustomizedViewTypePath, ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes the specified validation method.
        /// </summary>
        /// <param name="validationMethod">The validation method.</param>
        public static void RemoveValidationMethod(Func<CustomizedViewTypePath, ISession, string> validationMethod)
        {
            // When the last method is removed the delegate becomes null, and every invocation
            // point checks for null before calling it.
            ValidationMethod = (Func<CustomizedViewTypePath, ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }


        void IValidatable.Validate()
        {
            Validate();
        }


        /// <summary>
        /// Occurs when the load event is performed.
        /// </summary>
        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// Occurs when the save event is performed.
        /// </summary>
        protected virtual void OnSave()
        {
            // Identifiers are assigned before the SavedMethod listeners run. Cuid defaults to the
            // Uuid only when it was left empty.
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
        /// Occurs when the update event is performed.
        /// </summary>
        protected virtual void OnUpdate()
        {
        }

        /// <summary>
        /// Occurs when the delete event is performed.
        /// </summary>
        protected virtual void OnDelete()
        {
            // Validation happens before the listeners and before any links are cleared, so a
            // rejected delete leaves the relations intact.
            Validate();
            
            if (DeletedMethod != null)
            {
                    DeletedMethod(_session, this);
            }     

            // The links are cleared after the listeners have run. Each setter removes this path
            // from the view type's collection and from the parent's child list, unless the parent
            // itself is already marked deleted.
            this.CustomizedViewType = null;
            this.ParentCustomizedViewTypePath = null;
        }

        /// <summary>
        /// <see mref="ILifecycle.Validate()"/>
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string errorMessages = String.Empty;
                // All validators run in registration order. Any non-empty message from any of them
                // results in a ValidationFailure carrying the collected text, and that aborts the
                // delete in OnDelete.
                foreach (Func<CustomizedViewTypePath, ISession, string> validator in ValidationMethod.GetInvocationList().Cast<Func<CustomizedViewTypePath, ISession, string>>())
                {
                    errorMessages = errorMessages + (String.IsNullOrEmpty(errorMessages) ? "" : Environment.NewLine) + validator(this, _session);
                }

                if (!String.IsNullOrEmpty(errorMessages))
                {
                    throw new ValidationFailure(errorMessages);
                }
            }
        }

        /// <summary>
        /// Deletes the object from the current session.
        /// </summary>
        public virtual void Remove()
        {
            // The delete is skipped for unsaved or already deleted paths. A persisted path with no
            // captured session throws instead.
            if (IsEntityPersistent)
            {
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Adds a CustomizedViewTypePath to the CustomizedViewTypePaths.
        /// </summary>
        /// <param name="item">The CustomizedViewTypePath to be added.</param>
        public virtual void AddItemToCustomizedViewTypePaths(CustomizedViewTypePath item)
        {
            // Linking is done from the child's side. Its setter detaches the child from any
            // previous parent and calls InternalAddItemToCustomizedViewTypePaths here, and the
            // equality check keeps an already-linked child from being added twice.
            if (item.ParentCustomizedViewTypePath != this)
            {
                item.ParentCustomizedViewTypePath = this;
            }
        }

        /// <summary>
        /// Internal method. Do not use it in client code.
        /// </summary>
        protected internal virtual void InternalAddItemToCustomizedViewTypePaths(CustomizedViewTypePath item)
        {
            // No duplicate check is done here; callers are expected to go through the
            // ParentCustomizedViewTypePath setter, which adds the child only when its parent
            // actually changes.
            _customizedViewTypePaths.Add(item);
        }

        /// <summary>
        /// Removes a CustomizedViewTypePath from the CustomizedViewTypePaths.
        /// </summary>
        /// <param name="item">The CustomizedViewTypePath to be removed.</param>
        public virtual void RemoveItemFromCustomizedViewTypePaths(CustomizedViewTypePath item)
        {
            // When this parent is deleted, removal requests are ignored altogether and neither
            // side of the link changes.
            if (this.IsEntityDeleted)
            {
                return;
            }

            // A child that is already deleted is only dropped from this list. Its own parent
            // reference is left untouched, since it clears that itself in OnDelete.
            if (item.IsEntityDeleted)
            {
                this.InternalRemoveItemFromCustomizedViewTypePaths(item);
                return;
            }

            // For a live child, clearing its parent reference goes through the setter, which calls
            // back into InternalRemoveItemFromCustomizedViewTypePaths on this path. A child that
            // belongs to another parent is left alone.
            if (item.ParentCustomizedViewTypePath == this)
            {
                item.ParentCustomizedViewTypePath = null;
            }
        }

        /// <summary>
        /// Internal method. Do not use it in client code.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromCustomizedViewTypePaths(CustomizedViewTypePath item)
        {
            // A parent that is being deleted keeps its child list as is, so children detaching
            // during the same delete do not change that list.
            if (!IsEntityDeleted)
            {
                _customizedViewTypePaths.Remove(item);
            }
        }

        #endregion

        #region Properties

        private static Action<ISession, CustomizedViewTypePath> _deletedMethod;

        /// <summary>
        /// Gets or sets the value of the DeletedMethod of this CustomizedViewTypePath instance, if any.
        /// </summary>
        public static Action<ISession, CustomizedViewTypePath> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Adds the specified deleted method.
        /// </summary>
        /// <param name="deletedMethod">The deleted method.</param>
        public static void AddDeletedMethod(Action<ISession, CustomizedViewTypePath> deletedMethod)
        {
            DeletedMethod = (Action<ISession, CustomizedViewTypePath>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes the specified deleted method.
        /// </summary>
        /// <param name="deletedMethod">The deleted method.</param>
        public static void RemoveDeletedMethod(Action<ISession, CustomizedViewTypePath> deletedMethod)
        {
            DeletedMethod = (Action<ISession, CustomizedViewTypePath>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }


        private static Action<ISession, CustomizedViewTypePath, string> _updatedMethod;

        /// <summary>
        /// Gets or sets the value of the UpdatedMethod of this CustomizedViewTypePath instance, if any.
        /// </summary>
        public static Action<ISession, CustomizedViewTypePath, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        /// Adds the specified updated method.
        /// </summary>
        /// <param name="updatedMethod">The updated method.</param>
        public static void AddUpdatedMethod(Action<ISession, CustomizedViewTypePath, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, CustomizedViewTypePath, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes the specified updated method.
        /// </summary>
        /// <param name="updatedMethod">The updated method.</param>
        public static void RemoveUpdatedMethod(Action<ISession, CustomizedViewTypePath, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, CustomizedViewTypePath, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }


        private static Action<ISession, CustomizedViewTypePath> _savedMethod;

        /// <summary>
        /// Gets or sets the value of the SavedMethod of this CustomizedViewTypePath instance, if any.
        /// </summary>
        public static Action<ISession, CustomizedViewTypePath> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds the specified saved method.
        /// </summary>
        /// <param name="savedMethod">The saved method.</param>
        public static void AddSavedMethod(Action<ISession, CustomizedViewTypePath> savedMethod)
        {
            SavedMethod = (Action<ISession, CustomizedViewTypePath>)System.Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes the specified saved method.
        /// </summary>
        /// <param name="savedMethod">The saved method.</param>
        public static void RemoveSavedMethod(Action<ISession, CustomizedViewTypePath> savedMethod)
        {
            SavedMethod = (Action<ISession, CustomizedViewTypePath>)System.Delegate.Remove(SavedMethod, savedMethod);
        }


        /// <summary>
        /// Invokes updated methods.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Nothing in this class calls this method; it passes the current _session, which may
            // be null, together with the property name.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }

        #endregion
    }
}
