using System;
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
    /// Entity CustomizedViewAttribute (id = 0, version = 0)
    /// </summary>
    [SemanticEntityName("CustomizedViewAttribute")]
    public class CustomizedViewAttribute : ILifecycle, IValidatable
    {
        #region Private Fields

        private long _id = default;
        private long _version = default;
        private int _semanticVersion = default;
        private bool _stub = default;
        private Guid _uuid = default;
        private Guid _cuid = default;
        private string _displayName = default;
        private Guid? _attributeUuid = default;
        private Guid _ouid = default;
        private Guid _customizedAttributeUuid = default;
        private ViewAttributeKind _attributeKind = default;
        private IPropertyType _stereoTypePropertyType = default;
        private CustomizedViewTypePath _customizedViewTypePath = default;
        private CustomizedViewType _customizedViewType = default;

        /// <summary>
        /// The session this entity is attached to.
        /// </summary>
        protected ISession _session = default;


        #endregion

        /// <summary>
        /// Creates an instance with default values.
        /// </summary>
        public CustomizedViewAttribute()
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
            // The semantic version is a counter kept separately from Version. Touch changes only
            // it, never the persistence version that the transient, persistent and deleted checks
            // read.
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
        /// Gets or sets the value of the Stub of this CustomizedViewAttribute instance, if any.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }

        /// <summary>
        /// Gets or sets the value of the Uuid of this CustomizedViewAttribute instance, if any.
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
        /// Gets or sets the value of the Cuid of this CustomizedViewAttribute instance, if any.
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
        /// Gets or sets the value of the DisplayName of this CustomizedViewAttribute instance, if any.
        /// </summary>
        public virtual string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Gets or sets the value of the AttributeUuid of this CustomizedViewAttribute instance, if any.
        /// </summary>
        public virtual Guid? AttributeUuid
        {
            get { return _attributeUuid; }
            set { _attributeUuid = value; }
        }

        /// <summary>
        /// Gets or sets the value of the Ouid of this CustomizedViewAttribute instance, if any.
        /// </summary>
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set { _ouid = value; }
        }

        /// <summary>
        /// Gets or sets the value of the CustomizedAttributeUuid of this CustomizedViewAttribute instance, if any.
        /// </summary>
        public virtual Guid CustomizedAttributeUuid
        {
            get { return _customizedAttributeUuid; }
            set { _customizedAttributeUuid = value; }
        }

        /// <summary>
        /// Gets or sets the value of the AttributeKind of this CustomizedViewAttribute instance, if any.
        /// </summary>
        public virtual ViewAttributeKind AttributeKind
        {
            get { return _attributeKind; }
            set { _attributeKind = value; }
        }

        /// <summary>
        /// Gets or sets the value of the StereoTypePropertyType of this CustomizedViewAttribute instance, if any.
        /// </summary>
        public virtual IPropertyType StereoTypePropertyType
        {
            get
            {
                // Lazy-loaded references are held as NHibernate proxies. This unwraps them,
                // initializing first if needed, so callers get the real implementation instead of
                // the proxy. Initializing requires the owning session to still be open.
                if (_stereoTypePropertyType is INHibernateProxy) 
                {
                    ILazyInitializer init = (_stereoTypePropertyType as INHibernateProxy).HibernateLazyInitializer;

                    if (init.IsUninitialized)
                    {
                        init.Initialize();
                    }

                    return init.GetImplementation() as IPropertyType;
                }

                return _stereoTypePropertyType;
            }
            set
            {
                if (_stereoTypePropertyType != value)
                {
                    _stereoTypePropertyType = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the CustomizedViewTypePath of this CustomizedViewAttribute instance, if any.
        /// </summary>
        public virtual CustomizedViewTypePath CustomizedViewTypePath
        {
            get
            {
                if (_customizedViewTypePath is INHibernateProxy) 
                {
                    ILazyInitializer init = (_customizedViewTypePath as INHibernateProxy).HibernateLazyInitializer;

                    if (init.IsUninitialized)
                    {
                        init.Initialize();
                    }

                    return init.GetImplementation() as CustomizedViewTypePath;
                }

                return _customizedViewTypePath;
            }
            set
            {
                if (_customizedViewTypePath != value)
                {
                    _customizedViewTypePath = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the CustomizedViewType of this CustomizedViewAttribute instance, if any.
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
                // The != check uses the Id-based equality, so assigning a different instance with
                // the same persisted Id does nothing. Otherwise the record is detached from the
                // old view type's collection before being added to the new one, keeping both sides
                // of the link in step.
                if (_customizedViewType != value)
                {
                    if (_customizedViewType != null)
                    {
                        _customizedViewType.InternalRemoveItemFromCustomizedViewAttributes(this);
                    }
                    _customizedViewType = value;
                    if (_customizedViewType != null)
                    {
                        _customizedViewType.InternalAddItemToCustomizedViewAttributes(this);
                    }
                }
            }
        }


        #region Equality

        /// <summary>
        /// Indicates whether two <see cref="CustomizedViewAttribute"/> objects are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            CustomizedViewAttribute item = obj as CustomizedViewAttribute;

            if (item == null)
            {
                return false;
            }

            // Two unsaved records (version 0) are equal only if they are the same instance,
            // because both still carry the default Id of 0. Once either has a nonzero version,
            // including -1 after deletion, equality is decided by Id alone.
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
            // The hash depends only on Id, so it changes when a transient record receives its Id
            // on save. A record placed in a hash-based set before saving will hash differently
            // afterwards.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewAttribute|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// Indicates whether the current entity is transient.
        /// </summary>
        public virtual bool IsEntityTransient
        {
            // The version doubles as the lifecycle state: 0 means never saved, a positive value
            // means persisted, and -1 is set on delete.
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
        /// Indicates whether two <see cref="CustomizedViewAttribute"/> are equal.
        /// </summary>
        /// <param name="item1">The first item.</param>
        /// <param name="item2">The second item.</param>
        public static bool operator ==(CustomizedViewAttribute item1, CustomizedViewAttribute item2)
        {
            // The casts to object avoid recursing into this operator. Two nulls are equal;
            // otherwise Equals decides.
            if ((object)item1 == null)
            {
                return ((object)item2 == null);
            }

            return item1.Equals(item2);
        }

        /// <summary>
        /// Indicates whether two <see cref="CustomizedViewAttribute"/> are not equal.
        /// </summary>
        /// <param name="item1">The first item.</param>
        /// <param name="item2">The second item.</param>
        public static bool operator !=(CustomizedViewAttribute item1, CustomizedViewAttribute item2)
        {
            return !(item1 == item2);
        }

        #endregion

        #region Lifecycle Members

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // The session is captured on every lifecycle callback, because it is what validators
            // and listeners receive. Until one of these callbacks has run, _session is null.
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

            // The version is set to -1 before OnDelete runs, so IsEntityDeleted is already true
            // while the validators, the DeletedMethod listeners and the relation clearing below
            // execute. After this the record compares by Id, no longer as transient.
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

        private static Func<CustomizedViewAttribute, ISession, string> _validationMethod;

        /// <summary>
        /// Gets or sets the value of the ValidationMethod of this CustomizedViewAttribute instance, if any.
        /// </summary>
        public static Func<CustomizedViewAttribute, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Only the final assignment is atomic. Reading the current delegate and combining it
            // in the add and remove methods happen as separate steps.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Adds the specified validation method.
        /// </summary>
        /// <param name="validationMethod">The validation method.</param>
        public static void AddValidationMethod(Func<CustomizedViewAttribute, ISession, string> validationMethod)
        {
            // Delegate.Combine treats a null current value as empty, so the first registration
            // simply becomes the delegate. Registering the same method twice makes it run twice.
            ValidationMethod = (Func<CustomizedViewAttribute, ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes the specified validation method.
        /// </summary>
        /// <param name="validationMethod">The validation method.</param>
        public static void RemoveValidationMethod(Func<CustomizedViewAttribute, ISession, string> validationMethod)
        {
            // Removing the last registered method leaves the delegate null, which is why every
            // invocation point checks for null first.
            ValidationMethod = (Func<CustomizedViewAttribute, ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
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
            // The Uuid is generated only when none was assigned, and Cuid falls back to that Uuid,
            // so a record saved with neither gets two equal identifiers. Both are set before
            // SavedMethod runs, so listeners always see non-empty values.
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
            // Deletion is validated first: if any validator returns a message, ValidationFailure
            // propagates out of the delete and neither the listeners nor the relation clearing
            // below run.
            Validate();
            
            if (DeletedMethod != null)
            {
                    DeletedMethod(_session, this);
            }     

            // The relations are cleared after the listeners, so DeletedMethod handlers can still
            // read CustomizedViewType and the path. Clearing CustomizedViewType also removes this
            // record from that view type's attribute collection through its setter.
            this.CustomizedViewType = null;
            this.StereoTypePropertyType = null;
            this.CustomizedViewTypePath = null;
        }

        /// <summary>
        /// <see mref="ILifecycle.Validate()"/>
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string errorMessages = String.Empty;
                // Every registered validator is called, in registration order, even after one has
                // reported a message. A validator returning null or an empty string adds nothing;
                // any non-empty result makes the combined message non-empty and causes the throw
                // below.
                foreach (Func<CustomizedViewAttribute, ISession, string> validator in ValidationMethod.GetInvocationList().Cast<Func<CustomizedViewAttribute, ISession, string>>())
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
            // Only persisted records are deleted. A transient or already deleted record makes this
            // a silent no-op, and a persisted record that was never attached through a lifecycle
            // callback throws.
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
        
        private long _position = default;

        /// <summary>
        /// Gets or sets the value of the Position of this CustomizedViewAttribute instance, if any.
        /// </summary>
        public virtual long Position 
        { 
            get { return _position; }  
            // Unlike SortIndex, SortOrder, DateTimeFormat, CalculatedPropertyFullTypeName and
            // IsHidden, changing Position does not notify the UpdatedMethod listeners.
            set { _position = value; }
        }

        private static Action<ISession, CustomizedViewAttribute> _deletedMethod;

        /// <summary>
        /// Gets or sets the value of the DeletedMethod of this CustomizedViewAttribute instance, if any.
        /// </summary>
        public static Action<ISession, CustomizedViewAttribute> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Adds the specified deleted method.
        /// </summary>
        /// <param name="deletedMethod">The deleted method.</param>
        public static void AddDeletedMethod(Action<ISession, CustomizedViewAttribute> deletedMethod)
        {
            DeletedMethod = (Action<ISession, CustomizedViewAttribute>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes the specified deleted method.
        /// </summary>
        /// <param name="deletedMethod">The deleted method.</param>
        public static void RemoveDeletedMethod(Action<ISession, CustomizedViewAttribute> deletedMethod)
        {
            DeletedMethod = (Action<ISession, CustomizedViewAttribute>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }


        private static Action<ISession, CustomizedViewAttribute, string> _updatedMethod;

        /// <summary>
        /// Gets or sets the value of the UpdatedMethod of this CustomizedViewAttribute instance, if any.
        /// </summary>
        public static Action<ISession, CustomizedViewAttribute, string> UpdatedMethod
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
        public static void AddUpdatedMethod(Action<ISession, CustomizedViewAttribute, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, CustomizedViewAttribute, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes the specified updated method.
        /// </summary>
        /// <param name="updatedMethod">The updated method.</param>
        public static void RemoveUpdatedMethod(Action<ISession, CustomizedViewAttribute, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, CustomizedViewAttribute, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }


        private static Action<ISession, CustomizedViewAttribute> _savedMethod;

        /// <summary>
        /// Gets or sets the value of the SavedMethod of this CustomizedViewAttribute instance, if any.
        /// </summary>
        public static Action<ISession, CustomizedViewAttribute> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds the specified saved method.
        /// </summary>
        /// <param name="savedMethod">The saved method.</param>
        public static void AddSavedMethod(Action<ISession, CustomizedViewAttribute> savedMethod)
        {
            SavedMethod = (Action<ISession, CustomizedViewAttribute>)System.Delegate.Combine(SavedMethod, savedMethod);
        }

        #endregion

        #region Private Fields

        private long? _sortIndex = default;
        private SortOrderKind _sortOrder = default;
        private DateTimeFormat _dateTimeFormat = default;
        private string _calculatedPropertyFullTypeName = default;

        #endregion

        #region Properties


        /// <summary>
        /// Gets or sets the value of the SortIndex of this CustomizedViewAttribute instance, if any.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long? SortIndex
        {
            get { return _sortIndex; }
            // The listeners are notified on every assignment, even when the value is unchanged,
            // and also during loading if NHibernate sets values through the property.
            // UpdatedMethod receives the property name as a plain string.
            set { _sortIndex = value; InvokeUpdatedMethods("SortIndex"); }
        }

        /// <summary>
        /// Removes the specified saved method.
        /// </summary>
        /// <param name="savedMethod">The saved method.</param>
        public static void RemoveSavedMethod(Action<ISession, CustomizedViewAttribute> savedMethod)
        {
            SavedMethod = (Action<ISession, CustomizedViewAttribute>)System.Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Gets or sets the value of the SortOrder of this CustomizedViewAttribute instance, if any.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual SortOrderKind SortOrder
        {
            get { return _sortOrder; }
            set { _sortOrder = value; InvokeUpdatedMethods("SortOrder"); }
        }

        /// <summary>
        /// Gets or sets the value of the DateTimeFormat of this CustomizedViewAttribute instance, if any.
        /// </summary>
        public virtual DateTimeFormat DateTimeFormat
        {
            get { return _dateTimeFormat; }
            set { _dateTimeFormat = value; InvokeUpdatedMethods("DateTimeFormat"); }
        }

        /// <summary>
        /// Gets or sets the value of the CalculatedPropertyFullTypeName of this CustomizedViewAttribute instance, if any.
        /// </summary>
        public virtual string CalculatedPropertyFullTypeName
        {
            get { return _calculatedPropertyFullTypeName; }
            set { _calculatedPropertyFullTypeName = value; InvokeUpdatedMethods("CalculatedPropertyFullTypeName"); }
        }

        /// <summary>
        /// Invokes updated methods.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // _session is null for a record that has never been loaded or saved, so listeners must
            // handle a null session.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }

        private bool _isHidden = default;

        /// <summary>
        /// Gets or sets the value of the IsHidden of this CustomizedViewAttribute instance, if any.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool IsHidden
        { 
            get { return _isHidden; }  
            set { _isHidden = value; InvokeUpdatedMethods("IsHidden"); }
        }

        #endregion
    }
}
