/*
 * Stores one join node of a hierarchical query tree as an NHibernate entity. A join can point to a
 * parent query and to a parent join, and it keeps a list of child joins. The parent setters keep
 * both sides of a link in step: they call the old parent's internal remove method and the new
 * parent's internal add method. The public AddItemToQueryJoins and RemoveItemFromQueryJoins
 * methods work through those setters. Each string property setter raises the static UpdatedMethod
 * callbacks with its property name. NHibernate lifecycle hooks record the session; saving fills in
 * identifiers, and deleting marks Version -1, validates the join and clears its references.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("HierarchicalQueryJoin")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public class HierarchicalQueryJoin
        : ILifecycle, IValidatable
    {
        #region Fields

        /// <summary>
        /// _id is never assigned in this class; Equals, GetHashCode and the parent-join comparison
        /// all depend on it.
        /// </summary>
        private Int64 _id;
        /// <summary>
        /// Encodes the state read by IsEntityTransient, IsEntityPersistent and IsEntityDeleted;
        /// this class writes it only as the temporary -1 in ILifecycle.OnDelete.
        /// </summary>
        private Int64 _version;
        private Int32 _semanticVersion;
        private Guid _uuid;
        private Boolean _stub;
        private Guid _cuid;
        private String _navigationProperty;
        private Guid _ouid;
        private String _entityOrWrapperTypeFullName;
        private String _sourceArtifactPropertyName;
        private IStereoType _contextStereoType;
        private HierarchicalQueryJoin _parentQueryJoin;
        private HierarchicalQuery _parentQuery;
        /// <summary>
        /// Session from the last lifecycle hook; while it is null, Remove throws and the callbacks
        /// receive null.
        /// </summary>
        protected ISession _session;
        /// <summary>
        /// Child joins. It starts empty, and in this class it changes only through
        /// InternalAddItemToQueryJoins and InternalRemoveItemFromQueryJoins, which each child's
        /// ParentQueryJoin setter calls.
        /// </summary>
        private IList<HierarchicalQueryJoin> _queryJoins = new List<HierarchicalQueryJoin>();

        #endregion

        #region Constructors

        public HierarchicalQueryJoin()
        { }

        #endregion

        #region Id

        /// <summary> 
        /// Gets the Id value.
        /// </summary> 
        public virtual Int64 Id
        {
            get { return _id; }
        }

        #endregion

        #region Version

        /// <summary> 
        /// Gets the Version value.
        /// </summary> 
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Int64 Version
        {
            get { return _version; }
        }

        public virtual void Touch()
        {
            // Raises SemanticVersion only; Version and the entity state stay as they are.
            _semanticVersion++;
        }

        /// <summary> 
        /// Gets the SemanticVersion value.
        /// </summary> 
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual Int32 SemanticVersion
        {
            get { return _semanticVersion; }
        }

        #endregion

        #region Stub

        /// <summary> 
        /// Gets or sets the Stub value.
        /// </summary> 
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Boolean Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }

        #endregion

        #region Cuid

        /// <summary> 
        /// Gets or sets the Cuid value.
        /// </summary> 
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Cuid
        {
            get { return _cuid; }
            set
            {
                // An unchanged value returns early, so assigning the same Guid leaves the field
                // untouched.
                if (_cuid == value)
                {
                    return;
                }

                _cuid = value;
            }
        }

        #endregion

        #region NavigationProperty

        /// <summary> 
        /// Gets or sets the NavigationProperty value.
        /// </summary> 
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual String NavigationProperty
        {
            get { return _navigationProperty; }
            set
            {
                // Each assignment raises UpdatedMethod with "NavigationProperty", even when the
                // value is unchanged. The callbacks run after the field is written, so they read
                // the new value.
                _navigationProperty = value;
                InvokeUpdatedMethods("NavigationProperty");
            }
        }

        #endregion

        #region Uuid

        /// <summary> 
        /// Gets or sets the Uuid value.
        /// </summary> 
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Uuid
        {
            get { return _uuid; }
            set { _uuid = value; }
        }

        #endregion

        #region EntityOrWrapperTypeFullName

        /// <summary> 
        /// Gets or sets the EntityOrWrapperTypeFullName value.
        /// </summary> 
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual String EntityOrWrapperTypeFullName
        {
            get { return _entityOrWrapperTypeFullName; }
            set
            {
                // Same pattern: the field is stored first, then the callbacks get
                // "EntityOrWrapperTypeFullName".
                _entityOrWrapperTypeFullName = value;
                InvokeUpdatedMethods("EntityOrWrapperTypeFullName");
            }
        }

        #endregion

        #region Ouid

        /// <summary> 
        /// Gets or sets the Ouid value.
        /// </summary> 
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set { _ouid = value; }
        }

        #endregion

        #region SourceArtifactPropertyName

        /// <summary> 
        /// Gets or sets the SourceArtifactPropertyName value.
        /// </summary> 
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual String SourceArtifactPropertyName
        {
            get { return _sourceArtifactPropertyName; }
            set
            {
                // Stores the value, then raises UpdatedMethod with "SourceArtifactPropertyName".
                _sourceArtifactPropertyName = value;
                InvokeUpdatedMethods("SourceArtifactPropertyName");
            }
        }

        #endregion

        #region ContextStereoType

        /// <summary> 
        /// Gets or sets the ContextStereoType
        /// </summary> 
        public virtual IStereoType ContextStereoType
        {
            get
            {
                // A proxied stereotype is loaded if needed and its real object is returned; a
                // plain reference or null is returned as stored.
                INHibernateProxy proxy = _contextStereoType as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer li = proxy.HibernateLazyInitializer;

                    if (li.IsUninitialized)
                        li.Initialize();

                    return (IStereoType)li.GetImplementation();
                }

                return _contextStereoType;
            }
            set
            {
                // Interface references compare by reference, so only a different instance replaces
                // the field.
                if (_contextStereoType != value)
                {
                    _contextStereoType = value;
                }
            }
        }

        #endregion

        #region QueryJoins

        /// <summary> 
        /// Gets the QueryJoins
        /// </summary> 
        public virtual ReadOnlyCollection<HierarchicalQueryJoin> QueryJoins
        {
            get
            {
                // Builds a fresh list on every call and unwraps each proxied child, loading it
                // first, so the returned collection holds real objects. The read-only snapshot
                // does not follow later changes and cannot add or remove children; use
                // AddItemToQueryJoins and RemoveItemFromQueryJoins for that.
                IList<HierarchicalQueryJoin> returnedList = new List<HierarchicalQueryJoin>();

                for (int i = 0; i < _queryJoins.Count; i++)
                {
                    HierarchicalQueryJoin item = _queryJoins[i];
                    INHibernateProxy proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        ILazyInitializer li = proxy.HibernateLazyInitializer;
                        if (li.IsUninitialized)
                            li.Initialize();

                        item = (HierarchicalQueryJoin)li.GetImplementation();
                    }
                    returnedList.Add(item);
                }
                return new ReadOnlyCollection<HierarchicalQueryJoin>(returnedList);
            }
        }

        #endregion

        #region ParentQueryJoin

        /// <summary> 
        /// Gets or sets the ParentQueryJoin
        /// </summary> 
        public virtual HierarchicalQueryJoin ParentQueryJoin
        {
            get
            {
                INHibernateProxy proxy = _parentQueryJoin as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer li = proxy.HibernateLazyInitializer;

                    if (li.IsUninitialized)
                        li.Initialize();

                    return (HierarchicalQueryJoin)li.GetImplementation();
                }

                return _parentQueryJoin;
            }
            set
            {
                // This != is the overloaded operator and so goes through Equals: once either side
                // is persisted, a different instance with the same Id counts as no change and
                // neither parent's list is touched.
                if (_parentQueryJoin != value)
                {
                    // The old parent drops this join from its list before the field changes, and
                    // the new parent appends it afterwards; assigning null only detaches. An old
                    // parent that is marked deleted keeps its list as it is.
                    if (_parentQueryJoin != null)
                    {
                        _parentQueryJoin.InternalRemoveItemFromQueryJoins(this);
                    }
                    _parentQueryJoin = value;
                    if (_parentQueryJoin != null)
                    {
                        _parentQueryJoin.InternalAddItemToQueryJoins(this);
                    }
                }
            }
        }

        #endregion

        #region ParentQuery

        /// <summary> 
        /// Gets or sets the ParentQuery
        /// </summary> 
        public virtual HierarchicalQuery ParentQuery
        {
            get
            {
                INHibernateProxy proxy = _parentQuery as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer li = proxy.HibernateLazyInitializer;

                    if (li.IsUninitialized)
                        li.Initialize();

                    return (HierarchicalQuery)li.GetImplementation();
                }

                return _parentQuery;
            }
            set
            {
                // Casting to object makes this a reference comparison; the old and new query are
                // then told through their internal remove and add methods, in that order.
                if (_parentQuery != (object)value)
                {
                    if (_parentQuery != null)
                    {
                        _parentQuery.InternalRemoveItemFromQueryJoins(this);
                    }
                    _parentQuery = value;
                    if (_parentQuery != null)
                    {
                        _parentQuery.InternalAddItemToQueryJoins(this);
                    }
                }
            }
        }

        #endregion

        public override bool Equals(object obj)
        {
            // Two transient joins (Version 0) are equal only if they are the same instance;
            // otherwise the Ids are compared, e.g. two persisted instances with Id 12 are equal.
            HierarchicalQueryJoin other = obj as HierarchicalQueryJoin;
            if ((object)other == null)
            {
                return false;
            }

            if (IsEntityTransient && other.IsEntityTransient)
            {
                // The object cast selects reference equality instead of re-entering the overloaded
                // operator.
                return this == (object)other;
            }

            return this.Id == other.Id;
        }

        public static bool operator ==(HierarchicalQueryJoin item1, HierarchicalQueryJoin item2)
        {
            // A null left side equals only null; otherwise Equals decides.
            if ((object)item1 != null)
            {
                return item1.Equals(item2);
            }

            return (object)item2 == null;
        }

        public static bool operator !=(HierarchicalQueryJoin item1, HierarchicalQueryJoin item2)
        {
            return !(item1 == item2);
        }
        public override int GetHashCode()
        {
            // The type's full name joined with "|" and the Id is hashed, so equal persisted joins
            // share a hash.
            return (typeof(HierarchicalQueryJoin).FullName + "|" + this.Id.ToString()).GetHashCode();
        }

        public virtual Boolean IsEntityTransient
        {
            // Version 0 means transient, above 0 persistent, below 0 deleted.
            get { return this.Version == 0; }
        }

        public virtual Boolean IsEntityPersistent
        {
            get { return this.Version > 0; }
        }

        public virtual Boolean IsEntityDeleted
        {
            get { return this.Version < 0; }
        }

        #region ILifecycle Members

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Every hook first stores the session it receives so later Validate, Remove and
            // callbacks use it.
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
            // The hooks always return NoVeto; an operation can be stopped only by an exception.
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

            // Setting Version to -1 first makes IsEntityDeleted true during OnDelete, so this
            // join's own list refuses removals while its references are cleared. If OnDelete
            // throws, the old Version is restored and the exception is rethrown.
            Int64 previousVersion = _version;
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

        protected virtual void OnLoad()
        { }

        protected virtual void OnSave()
        {
            // An empty Uuid gets a new Guid, and an empty Cuid then takes the Uuid, before the
            // save callbacks run.
            if (this.Uuid == Guid.Empty)
            {
                this.Uuid = System.Guid.NewGuid();
            }

            if (this.Cuid == Guid.Empty)
            {
                this.Cuid = this.Uuid;
            }

            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

        protected virtual void OnUpdate()
        {

        }

        protected virtual void OnDelete()
        {
            // Validation first, so a ValidationFailure aborts before callbacks or unlinking. Then
            // the join is removed from its parent query and parent join through their setters, and
            // both stereotype references are cleared. Children in _queryJoins are not changed
            // here.
            Validate();

            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }

            this.ParentQuery = null;
            this.ParentQueryJoin = null;
            this.ContextStereoType = null;
            this.DerivedContextStereoType = null;
        }

        #endregion

        #region ValidationMethod

        /// <summary>
        /// One static multicast delegate shared by all instances; each Add or Remove replaces it
        /// with a new delegate published through Interlocked.Exchange.
        /// </summary>
        private static Func<HierarchicalQueryJoin, ISession, string> _validationMethod;

        public static Func<HierarchicalQueryJoin, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<HierarchicalQueryJoin, ISession, string> validationMethod)
        {
            // Delegate.Combine with a null list returns just the added delegate.
            ValidationMethod = (Func<HierarchicalQueryJoin, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<HierarchicalQueryJoin, ISession, string> validationMethod)
        {
            // Removing an unregistered delegate changes nothing; removing the last one leaves
            // null.
            ValidationMethod = (Func<HierarchicalQueryJoin, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        #endregion

        #region DeletedMethod

        private static Action<ISession, HierarchicalQueryJoin> _deletedMethod;

        public static Action<ISession, HierarchicalQueryJoin> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, HierarchicalQueryJoin> deletedMethod)
        {
            DeletedMethod = (Action<ISession, HierarchicalQueryJoin>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, HierarchicalQueryJoin> deletedMethod)
        {
            DeletedMethod = (Action<ISession, HierarchicalQueryJoin>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        #endregion

        #region UpdatedMethod

        private static Action<ISession, HierarchicalQueryJoin, string> _updatedMethod;

        public static Action<ISession, HierarchicalQueryJoin, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }


        public static void AddUpdatedMethod(Action<ISession, HierarchicalQueryJoin, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, HierarchicalQueryJoin, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, HierarchicalQueryJoin, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, HierarchicalQueryJoin, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion

        #region SavedMethod

        private static Action<ISession, HierarchicalQueryJoin> _savedMethod;

        public static Action<ISession, HierarchicalQueryJoin> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, HierarchicalQueryJoin> savedMethod)
        {
            SavedMethod = (Action<ISession, HierarchicalQueryJoin>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, HierarchicalQueryJoin> savedMethod)
        {
            SavedMethod = (Action<ISession, HierarchicalQueryJoin>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion

        void IValidatable.Validate()
        {
            Validate();
        }

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string message = string.Empty;
                // Each validator is called separately, because a direct multicast call would
                // return only the last string. The outputs are concatenated in registration order,
                // and null or empty outputs add nothing while the message is still empty.
                foreach (Func<HierarchicalQueryJoin, ISession, string> validation in
                    ValidationMethod.GetInvocationList().Cast<Func<HierarchicalQueryJoin, ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + validation(this, _session);
                }

                // Any non-empty combined message is thrown as a ValidationFailure; if every
                // validator returns null or empty, the join passes.
                if (!string.IsNullOrEmpty(message))
                {
                    throw new ValidationFailure(message);
                }
            }
        }

        #region Remove

        public virtual void Remove()
        {
            // Only a persisted join (Version above 0) is passed to session.Delete, which raises
            // the OnDelete hook; transient or deleted joins are ignored.
            if (IsEntityPersistent)
            {
                if (_session == null)
                    throw new Exception("_session is null.");

                _session.Delete(this);
            }
        }

        #endregion

        #region QueryJoins methods

        public virtual void AddItemToQueryJoins(HierarchicalQueryJoin item)
        {
            // Works through the child's ParentQueryJoin setter, which removes it from any previous
            // parent's list and appends it here. A child that already points here is skipped, so
            // this path does not add it twice.
            if (item.ParentQueryJoin != this)
                item.ParentQueryJoin = this;
        }

        protected internal virtual void InternalAddItemToQueryJoins(HierarchicalQueryJoin item)
        {
            // Appends without checking for duplicates or null. The ParentQueryJoin setter calls it
            // after updating the child's field; a direct call leaves the child's field unchanged.
            _queryJoins.Add(item);
        }

        public virtual void RemoveItemFromQueryJoins(HierarchicalQueryJoin item)
        {
            // Does nothing while this join is marked deleted. A deleted child is only taken out of
            // the list, and its ParentQueryJoin is left alone. A live child that points here gets
            // its parent set to null, and that setter removes it from the list. A child pointing
            // elsewhere is untouched.
            if (IsEntityDeleted)
                return;

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromQueryJoins(item);
                return;
            }
            if (item.ParentQueryJoin == this)
                item.ParentQueryJoin = null;
        }

        protected internal virtual void InternalRemoveItemFromQueryJoins(HierarchicalQueryJoin item)
        {
            // While this join has Version below 0, e.g. during its own OnDelete, the list is left
            // as it is.
            if (IsEntityDeleted)
                return;

            _queryJoins.Remove(item);
        }

        #endregion

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // The string property setters call this with their own property name; it does nothing
            // when no callback is registered.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }

        #region New Properties

        private String _derivedEntityOrWrapperTypeFullName;

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual String DerivedEntityOrWrapperTypeFullName
        {
            get { return _derivedEntityOrWrapperTypeFullName; }
            set
            {
                // Raises UpdatedMethod with "DerivedEntityOrWrapperTypeFullName" after storing,
                // like the other string properties.
                _derivedEntityOrWrapperTypeFullName = value;
                InvokeUpdatedMethods("DerivedEntityOrWrapperTypeFullName");
            }
        }

        private IStereoType _derivedContextStereoType;

        public virtual IStereoType DerivedContextStereoType
        {
            get
            {
                // Unwraps a proxied stereotype exactly as ContextStereoType does; OnDelete clears
                // this reference too.
                INHibernateProxy proxy = _derivedContextStereoType as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer li = proxy.HibernateLazyInitializer;

                    if (li.IsUninitialized)
                        li.Initialize();

                    return (IStereoType)li.GetImplementation();
                }

                return _derivedContextStereoType;
            }
            set
            {
                if (_derivedContextStereoType != value)
                {
                    _derivedContextStereoType = value;
                }
            }
        }

        #endregion

    }
}
