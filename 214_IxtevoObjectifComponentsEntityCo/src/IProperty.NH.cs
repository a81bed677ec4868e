using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Permissions;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Cfg.ConfigurationSchema;
using NHibernate.Connection;
using NHibernate.Criterion;
using NHibernate.Type;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("Property")]
    
    public class IProperty: ILifecycle, IValidatable
    {
        
        public IProperty() {
        }
        #region Fields
        private long _id;
        private long _version;
        private int _semanticVersion;
        private bool _stub;
        private Guid _uuid;
        private Guid _cuid;
        private IElement _valueAsReference;
        private Guid _ouid;
        private IEnumPropertyTypeValue _valueAsEnumValue;
        private IPropertyType _propertyType;
        private IElement _parent;
        private string _valueAsString;
        private System.Nullable<bool> _valueAsBool;
        private System.Nullable<long> _valueAsLong;
        protected ISession _session;
        
        private static Func<IProperty, ISession, string> _validationMethod;
        
        private IPropertyType _propertyTypeWhereIAmDefault;
        private System.Nullable<System.DateTime> _valueAsDateTime;
        private byte[] _valueAsByteArray;
        private string _valueAsByteArrayName;
        
        private static Action<ISession, IProperty> _deletedMethod;
        
        private static Action<ISession, IProperty, string> _updatedMethod;
        
        private static Action<ISession, IProperty> _savedMethod;
        
        private System.Nullable<double> _valueAsDouble;
        private string _originalValueAsString;
        private string _valueAsStringAsPlainText;
        
        private IList<ElementPropertyReference> _elementPropertyReferences = new List<ElementPropertyReference>();
        #endregion
        #region Public Properties
        public virtual long Id
        {
            get
            {
                return _id;
            }
        }
        
        
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get
            {
                return _version;
            }
        }
        /// <summary>
        /// Touches the Property. Touching increments the version number of the Property and of
        /// the Property owner(s).
        /// </summary>
        public virtual void Touch()
        {
            // This raises the property's own semantic version and then the owner's, so any value
            // edit also marks the element as changed.
            _semanticVersion++;
            if (Parent != null)
            {
                Parent.Touch();
            }
        }
        /// <summary>
        /// Gets the SemanticVersion.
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
        /// Gets or sets the Stub.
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
        /// <summary>
        /// Gets or sets the Uuid.
        /// </summary>
        public virtual Guid Uuid
        {
            get
            {
                return _uuid;
            }
            set
            {
                var doTouchCheck = true;
                
                // The owner is touched only when the value really changes. The updated hooks run
                // on every assignment, even when the value is the same.
                if (_uuid != value && Parent != null && doTouchCheck)
                {
                    Parent.Touch();
                }
                _uuid = value;
                InvokeUpdatedMethods("Uuid");
            }
        }
        
        /// <summary>
        /// Gets or sets the ValueAsReference.
        /// </summary>
        public virtual IElement ValueAsReference
        {
            get
            {
                // The getters return the real object behind a lazy NHibernate proxy, loading it on
                // first use. This needs an open session.
                var initialize = _valueAsReference as NHibernate.Proxy.INHibernateProxy;
                if (initialize != null) {
                    var imp = initialize.HibernateLazyInitializer;
                    if (imp.IsUninitialized) {
                        imp.Initialize();
                    }
                    return (IElement) imp.GetImplementation();
                }
                return _valueAsReference;
            }
            set
            {
                if (_valueAsReference != value) {
                    if (Parent != null) {
                        Parent.Touch();
                    }
                    
                    // The target's list of referencing properties is kept in step. The old target
                    // drops this property before the new target adds it.
                    if (_valueAsReference != null) {
                        _valueAsReference.InternalRemoveItemFromReferencingProperties(this);
                    }
                    _valueAsReference = value;
                    if (_valueAsReference != null) {
                        _valueAsReference.InternalAddItemToReferencingProperties(this);
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the Cuid.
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
                if (_cuid == value) {
                    return;
                }
                _cuid = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the ValueAsEnumValue.
        /// </summary>
        public virtual IEnumPropertyTypeValue ValueAsEnumValue
        {
            get
            {
                var initialize = _valueAsEnumValue as NHibernate.Proxy.INHibernateProxy;
                if (initialize != null) {
                    var imp = initialize.HibernateLazyInitializer;
                    if (imp.IsUninitialized) {
                        imp.Initialize();
                    }
                    return (IEnumPropertyTypeValue) imp.GetImplementation();
                }
                return _valueAsEnumValue;
            }
            set
            {
                if (_valueAsEnumValue != value) {
                    if (Parent != null) {
                        Parent.Touch();
                    }
                    _valueAsEnumValue = value;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the Ouid.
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
        /// Gets or sets the PropertyType.
        /// </summary>
        public virtual IPropertyType PropertyType
        {
            get
            {
                var initialize = _propertyType as NHibernate.Proxy.INHibernateProxy;
                if (initialize != null) {
                    var imp = initialize.HibernateLazyInitializer;
                    if (imp.IsUninitialized) {
                        imp.Initialize();
                    }
                    return (IPropertyType) imp.GetImplementation();
                }
                return _propertyType;
            }
            set
            {
                if (_propertyType != value) {
                    if (Parent != null) {
                        Parent.Touch();
                    }
                    _propertyType = value;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the Parent.
        /// </summary>
        public virtual IElement Parent
        {
            get
            {
                var initialize = _parent as NHibernate.Proxy.INHibernateProxy;
                if (initialize != null) {
                    var imp = initialize.HibernateLazyInitializer;
                    if (imp.IsUninitialized) {
                        imp.Initialize();
                    }
                    return (IElement) imp.GetImplementation();
                }
                return _parent;
            }
            set
            {
                // This keeps the parent's AllProperties list in step: the old parent removes this
                // property and the new parent adds it. Changing Parent does not touch either
                // parent.
                if (_parent != value) {
                    if (_parent != null) {
                        _parent.InternalRemoveItemFromAllProperties(this);
                    }
                    
                    _parent = value;
                    if (_parent != null)
                    {
                        _parent.InternalAddItemToAllProperties(this);
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the ValueAsString.
        /// </summary>
        [LargeTextFormat("Undefined")]
        public virtual string ValueAsString
        {
            get
            {
                return _valueAsString;
            }
            set
            {
                var doTouchCheck = true;
                
                if (_valueAsString != value && Parent != null && doTouchCheck)
                {
                    Parent.Touch();
                }
                _valueAsString = value;
                InvokeUpdatedMethods("ValueAsString");
                
                // handle rtf text, update associated plain text as well
                if (RtfConversion.RtfConverter.IsRtf(value)) {
                    ValueAsStringAsPlainText = RtfConversion.RtfConverter.GetRtfAsPlainText(value, true);
                } else if (string.IsNullOrWhiteSpace(value)) {
                    ValueAsStringAsPlainText = string.Empty;
                } else {
                    ValueAsStringAsPlainText = value;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the ValueAsBool.
        /// </summary>
        public virtual System.Nullable<bool> ValueAsBool
        {
            get
            {
                return _valueAsBool;
            }
            set
            {
                var doTouchCheck = true;
                
                if (_valueAsBool != value && Parent != null && doTouchCheck)
                {
                    Parent.Touch();
                }
                _valueAsBool = value;
                InvokeUpdatedMethods("ValueAsBool");
            }
        }
        
        /// <summary>
        /// Gets or sets the ValueAsLong.
        /// </summary>
        public virtual System.Nullable<long> ValueAsLong
        {
            get
            {
                return _valueAsLong;
            }
            set
            {
                var doTouchCheck = true;
                // Image properties keep a number in ValueAsLong that changes without counting as
                // an edit, so setting it never touches the owner. The updated hooks still run.
                if (PropertyType != null && PropertyType.Type == PropertyTypeType.PTT_BYTEARRAYPROPERTY) {
                    doTouchCheck = false;
                }
                
                if (_valueAsLong != value && Parent != null && doTouchCheck)
                {
                    Parent.Touch();
                }
                _valueAsLong = value;
                InvokeUpdatedMethods("ValueAsLong");
            }
        }
        
        /// <summary>
        /// Gets the IsEntityTransient.
        /// </summary>
        public virtual bool IsEntityTransient
        {
            get
            {
                // Version is 0 before the first save, greater than 0 once saved, and -1 after
                // delete.
                return Version == 0;
            }
        }
        
        /// <summary>
        /// Gets the IsEntityPersistent.
        /// </summary>
        public virtual bool IsEntityPersistent
        {
            get
            {
                return Version > 0;
            }
        }
        
        /// <summary>
        /// Gets the IsEntityDeleted.
        /// </summary>
        public virtual bool IsEntityDeleted
        {
            get
            {
                return Version < 0;
            }
        }
        #endregion
        #region ILifecycle Members
        void ILifecycle.OnLoad(ISession s, object id)
        {
            // The session handed in by each lifecycle callback is kept, so later hooks and Remove
            // use the session that last loaded or saved this entity.
            if (!ReferenceEquals(_session, s)) {
                _session = s;
            }
            OnLoad();
        }
        
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (!ReferenceEquals(_session, s)) {
                _session = s;
            }
            OnSave();
            return LifecycleVeto.NoVeto;
        }
        
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (!ReferenceEquals(_session, s)) {
                _session = s;
            }
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }
        
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (!ReferenceEquals(_session, s)) {
                _session = s;
            }
            // The version is set to -1 before OnDelete runs, so IsEntityDeleted is already true
            // inside OnDelete and its hooks. That makes the PropertyTypeWhereIAmDefault setter and
            // the reference-list removals turn into no-ops from here on.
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

        /// <summary>
        /// Gets or sets the ValidationMethod.
        /// </summary>
        public static Func<IProperty, ISession, string> ValidationMethod {
            get {
                return _validationMethod;
            }
            private set {
                // Hook chains are swapped atomically. Add and Remove still read then write,
                // though, so two registrations running at the same time can lose one of them.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        #endregion
        #region IValidatable Members
        void IValidatable.Validate()
        {
            Validate();
        }
        #endregion
        #region OnNHSomething region
        /// <summary>
        /// OnLoad method
        /// </summary>
        protected virtual void OnLoad()
        {
            
        }
        /// <summary>
        /// OnSave method
        /// </summary>
        protected virtual void OnSave()
        {
            // Identity is given lazily on first save: a new Uuid if none was set, and a Cuid
            // copied from the Uuid. Values set in advance are kept.
            if (_uuid == Guid.Empty) {
                _uuid = Guid.NewGuid();
            }
            if (_cuid == Guid.Empty) {
                _cuid = _uuid;
            }
            
            // The saved hooks see the Uuid and Cuid already filled in.
            if (SavedMethod != null) {
                SavedMethod(_session, this);
            }
        }
        /// <summary>
        /// OnUpdate method
        /// </summary>
        protected virtual void OnUpdate()
        {
            
        }
        /// <summary>
        /// OnDelete method
        /// </summary>
        protected virtual void OnDelete()
        {
            // Validate that we are removable
            Validate();
            if (DeletedMethod != null) {
                DeletedMethod(_session, this);
            }
            // Setting Parent to null removes this property from the parent's property list. The
            // value setters below then find no parent and do not touch it.
            Parent = null;
            
            // The field is cleared directly here, not through the setter, because the setter
            // ignores changes once the entity is deleted. The property type's default is cleared
            // only while that type still exists.
            if (_propertyTypeWhereIAmDefault != null && !_propertyTypeWhereIAmDefault.IsEntityDeleted) {
                _propertyTypeWhereIAmDefault.SetDefaultValue(null);
            }
            _propertyTypeWhereIAmDefault = null;
            ValueAsReference = null;
            ValueAsEnumValue = null;
            PropertyType = null;
        }
        #endregion
        #region Validate
        /// <summary>
        /// Validates the Property.
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null) {
                var valid = string.Empty;
                // Each validator in the multicast chain is called in turn, so all of them run.
                // Their messages are joined with newlines, skipping the separator while the text
                // so far is empty. Example: validators returning "", "A", "B" give "A" + newline +
                // "B". A validator returning null or "" adds nothing.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<IProperty, ISession, string>>()) {
                    valid += (string.IsNullOrEmpty(valid) ? "" : Environment.NewLine) + method(this, _session);
                }
                if (!string.IsNullOrEmpty(valid)) {
                    throw new ValidationFailure(valid);
                }
            }
        }
        #endregion
        #region PropertyTypeWhereIAmDefault methods
        /// <summary>
        /// Gets or sets the PropertyTypeWhereIAmDefault.
        /// </summary>
        public virtual IPropertyType PropertyTypeWhereIAmDefault
        {
            get
            {
                var initialize = _propertyTypeWhereIAmDefault as NHibernate.Proxy.INHibernateProxy;
                if (initialize != null) {
                    var imp = initialize.HibernateLazyInitializer;
                    if (imp.IsUninitialized) {
                        imp.Initialize();
                    }
                    return (IPropertyType) imp.GetImplementation();
                }
                return _propertyTypeWhereIAmDefault;
            }
            set
            {
                // After deletion the setter does nothing, so a property type's default can't be
                // re-linked to a deleted property.
                if (!IsEntityDeleted) {
                    if (_propertyTypeWhereIAmDefault != value) {
                        if (Parent != null)
                        {
                            Parent.Touch();
                        }
                        // The old property type drops this property as its default before the new
                        // one takes it. This keeps the link one-to-one in both directions.
                        if (_propertyTypeWhereIAmDefault != null) {
                            _propertyTypeWhereIAmDefault.SetDefaultValue(null);
                        }
                        _propertyTypeWhereIAmDefault = value;
                        if (value != null) {
                            value.SetDefaultValue(this);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Sets the value of PropertyTypeWhereIAmDefault without touching the Property or the PropertyTypeWhereIAmDefault object.
        /// </summary>
        /// <param name="item">The new property value</param>
        protected internal virtual void SetPropertyTypeWhereIAmDefault(IPropertyType item)
        {
            // Passing null only clears this side. The former property type keeps its DefaultValue
            // reference.
            if (item == null) {
                _propertyTypeWhereIAmDefault = null;
            } else {
                if (item != _propertyTypeWhereIAmDefault) {
                    var toDetachDefault = _propertyTypeWhereIAmDefault;
                    _propertyTypeWhereIAmDefault = item;
                    // The old type is released only if its default is still this property. A type
                    // that has already moved to another default is left alone.
                    if (toDetachDefault != null && !toDetachDefault.IsEntityDeleted && Equals(toDetachDefault.DefaultValue)) {
                        toDetachDefault.SetDefaultValue(null);
                    }
                }
            }
        }
        #endregion
        #region Equality operator code
        /// <summary>
        /// Equals method
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj) {
            var item = obj as IProperty;
            if (item == null) {
                return false;
            }
            // Two unsaved entities share Id 0, so they are compared by reference. Otherwise two
            // different new properties would be equal.
            if (IsEntityTransient
                && item.IsEntityTransient)
            {
                return ReferenceEquals(this, item);
            }
            // This compares Id only, so any property with Id 0 is equal to a transient one unless
            // both are transient.
            return Id.Equals(item.Id);
        }
        
        /// <summary>
        /// operator ==
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        public static bool operator ==(IProperty item1, IProperty item2)
        {
            if ((object) item1 != null) {
                return item1.Equals(item2);
            }
            return (object) item2 == null;
        }
        
        /// <summary>
        /// operator !=
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        public static bool operator !=(IProperty item1, IProperty item2) {
            return !(item1 == item2);
        }

        /// <summary>
        /// Get a hash code for <c>this</c> object. The returned hash code is based upon <c>Id</c>
        /// and returned value will change if/when Id changes.
        /// </summary>
        /// <returns>Hash code, calculated using <c>Id</c></returns>
        public override int GetHashCode()
        {
            // The hash changes when Id is assigned on save. An unsaved property put in a hash set
            // or dictionary can't be found there after it is saved.
            var typeName = string.Format("{0}|{1}", "Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty", Id);
            return typeName.GetHashCode();
        }
        #endregion
        #region Custom code
        #region ElementPropertyReferences methods
        /// <summary>
        /// Gets the ElementPropertyReferences.
        /// </summary>
        public virtual ReadOnlyCollection<ElementPropertyReference> ElementPropertyReferences
        {
            get
            {
                // Each call makes a new snapshot list with proxies resolved. Changes made to it
                // don't reach the internal list.
                IList<ElementPropertyReference> retval = new List<ElementPropertyReference>();
                for (var i = 0; i < _elementPropertyReferences.Count; i++) {
                    var item = _elementPropertyReferences[i];
                    var initialize = item as NHibernate.Proxy.INHibernateProxy;
                    if (initialize != null) {
                        // non-initialized, will be replaced with implementation object
                        var imp = initialize.HibernateLazyInitializer;
                        if (imp.IsUninitialized) {
                            imp.Initialize();
                        }
                        item = (ElementPropertyReference) imp.GetImplementation();
                    }
                    retval.Add(item);
                }
                return new ReadOnlyCollection<ElementPropertyReference>(retval);
            }
        }
        /// <summary>
        /// Adds an item to ElementPropertyReferences list.
        /// </summary>
        /// <param name="item">The item to be added</param>
        public virtual void AddItemToElementPropertyReferences(ElementPropertyReference item)
        {
            // The list is filled only by the reference's own Property setter, which is expected to
            // call InternalAddItemToElementPropertyReferences. Setting Property is enough here.
            if (item.Property != this) {
                item.Property = this;
            }
        }
        /// <summary>
        /// Removes an item from ElementPropertyReferences list.
        /// </summary>
        /// <param name="item">The item to be removed</param>
        public virtual void RemoveItemFromElementPropertyReferences(ElementPropertyReference item)
        {
            // Nothing is removed once this property is deleted. A reference that is already
            // deleted is dropped from the list directly, without clearing its Property.
            if (IsEntityDeleted) {
                return;
            }
            if (item.IsEntityDeleted) {
                InternalRemoveItemFromElementPropertyReferences(item);
                return;
            }
            if (item.Property == this) {
                item.Property = null;
            }
        }
        #endregion
        
        /// <summary>
        /// When Property is persistent, this method removes it
        /// </summary>
        public virtual void Remove() {
            // A transient or deleted property is left alone. A persistent one needs a session from
            // a lifecycle callback, or this throws.
            if (IsEntityPersistent) {
                if (_session == null) {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }

        /// <summary>
        /// Gets or sets the ValueAsDateTime.
        /// </summary>
        public virtual System.Nullable<System.DateTime> ValueAsDateTime
        {
            get
            {
                return _valueAsDateTime;
            }
            set
            {
                var doTouchCheck = true;
                
                if (_valueAsDateTime != value && Parent != null && doTouchCheck)
                {
                    Parent.Touch();
                }
                _valueAsDateTime = value;
                InvokeUpdatedMethods("ValueAsDateTime");
            }
        }
        
        
        [ByteArrayFormat("Undefined")]
        public virtual byte[] ValueAsByteArray
        {
            get
            {
                return _valueAsByteArray;
            }
            set
            {
                var doTouchCheck = true;
                
                if (_valueAsByteArray != value && Parent != null && doTouchCheck)
                {
                    Parent.Touch();
                }
                _valueAsByteArray = value;
                InvokeUpdatedMethods("ValueAsByteArray");
            }
        }
        
        /// <summary>
        /// Gets or sets the ValueAsByteArrayName.
        /// </summary>
        public virtual string ValueAsByteArrayName
        {
            get
            {
                return _valueAsByteArrayName;
            }
            set
            {
                var doTouchCheck = true;
                
                if (_valueAsByteArrayName != value && Parent != null && doTouchCheck)
                {
                    Parent.Touch();
                }
                _valueAsByteArrayName = value;
                InvokeUpdatedMethods("ValueAsByteArrayName");
            }
        }
        /// <summary>
        /// Adds a method for Validate to do extensible validation.
        /// </summary>
        /// <param name="validationMethod">The method to be called when Validate is run. The first parameter will always be "this"</param>
        public static void AddValidationMethod(Func<IProperty, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<IProperty, ISession, string>) Delegate.Combine(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Removes a method added with AddValidationMethod.
        /// </summary>
        /// <param name="validationMethod">The method to be removed</param>
        public static void RemoveValidationMethod(Func<IProperty, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<IProperty, ISession, string>) Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// Add an item to collection ElementPropertyReferences. This method MUST NOT be used by the application.
        /// </summary>
        /// <param name="item">The item that is being added</param>
        protected internal virtual void InternalAddItemToElementPropertyReferences(ElementPropertyReference item)
        {
            _elementPropertyReferences.Add(item);
        }
        /// <summary>
        /// Remove an item to collection ElementPropertyReferences. This method MUST NOT be used by the application.
        /// </summary>
        /// <param name="item">The item that is being removed</param>
        protected internal virtual void InternalRemoveItemFromElementPropertyReferences(ElementPropertyReference item)
        {
            if (IsEntityDeleted) {
                return;
            }
            _elementPropertyReferences.Remove(item);
        }

        /// <summary>
        /// Gets the Parent and returns it. This is a convenience method that avoids casting.
        /// </summary>
        /// <typeparam name="T">The type the Object will be cast to using the is/as pattern.</typeparam>
        public virtual T GetParentAs<T>()
        {
            IElement internalResult = _parent;
            object result = internalResult;
            // For a lazy proxy, the parent is loaded through the session by Id and unproxied, so
            // the `is T` test sees the real type and not the proxy type. If there is no session,
            // the proxy is tested as it is.
            if (internalResult is NHibernate.Proxy.INHibernateProxy && _session != null) {
                result = _session.Get<T>(internalResult.Id);
                if (result != null) {
                    result = (T) _session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                }
            }
            // A parent that is not of type T, or a missing one, gives default(T) and never throws.
            if (result is T) {
                return (T) result;
            }
            return default(T);
        }

        /// <summary>
        /// Gets the ValueAsReference and returns it. This is a convenience method that avoids casting.
        /// </summary>
        /// <typeparam name="T">The type the Object will be cast to using the is/as pattern.</typeparam>
        public virtual T GetValueAsReferenceAs<T>()
        {
            IElement internalResult = _valueAsReference;
            object result = internalResult;
            if (internalResult is NHibernate.Proxy.INHibernateProxy && _session != null) {
                result = _session.Get<T>(internalResult.Id);
                if (result != null) {
                    result = (T) _session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                }
            }
            if (result is T) {
                return (T) result;
            }
            return default(T);
        }

        /// <summary>
        /// Gets or sets the DeletedMethod.
        /// </summary>
        public static Action<ISession, IProperty> DeletedMethod {
            get {
                return _deletedMethod;
            }
            private set {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }
        /// <summary>
        /// Adds a method for OnDelete to invoke to do extensible OnDelete.
        /// </summary>
        /// <param name="deletedMethod">The method to be called when OnDelete is run. The second parameter will always be "this"</param>
        public static void AddDeletedMethod(Action<ISession, IProperty> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IProperty>) Delegate.Combine(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Removes a method added with AddDeletedMethod.
        /// </summary>
        /// <param name="deletedMethod">The method to be removed</param>
        public static void RemoveDeletedMethod(Action<ISession, IProperty> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IProperty>) Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Gets or sets the UpdatedMethod.
        /// </summary>
        public static Action<ISession, IProperty, string> UpdatedMethod {
            get {
                return _updatedMethod;
            }
            private set {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        /// <summary>
        /// Adds a method to be invoked whenever a value of the Property is updated.
        /// </summary>
        /// <param name="updatedMethod">The method to be called when a value is updated. The second parameter will always be "this"</param>
        public static void AddUpdatedMethod(Action<ISession, IProperty, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IProperty, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Removes a method added with AddUpdatedMethod.
        /// </summary>
        /// <param name="updatedMethod">The method to be removed</param>
        public static void RemoveUpdatedMethod(Action<ISession, IProperty, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IProperty, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Gets or sets the SavedMethod.
        /// </summary>
        public static Action<ISession, IProperty> SavedMethod {
            get {
                return _savedMethod;
            }
            private set {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        /// <summary>
        /// Adds a method for OnSave to invoke to do extensible OnSave.
        /// </summary>
        /// <param name="savedMethod">The method to be called when OnSave is run. The second parameter will always be "this"</param>
        public static void AddSavedMethod(Action<ISession, IProperty> savedMethod)
        {
            SavedMethod = (Action<ISession, IProperty>) Delegate.Combine(SavedMethod, savedMethod);
        }
        /// <summary>
        /// Removes a method added with AddSavedMethod.
        /// </summary>
        /// <param name="savedMethod">The method to be removed</param>
        public static void RemoveSavedMethod(Action<ISession, IProperty> savedMethod)
        {
            SavedMethod = (Action<ISession, IProperty>) Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Gets or sets the ValueAsDouble.
        /// </summary>
        public virtual System.Nullable<double> ValueAsDouble
        {
            get
            {
                return _valueAsDouble;
            }
            set
            {
                var doTouchCheck = true;
                
                if (_valueAsDouble != value && Parent != null && doTouchCheck)
                {
                    Parent.Touch();
                }
                _valueAsDouble = value;
                InvokeUpdatedMethods("ValueAsDouble");
            }
        }

        /// <summary>
        /// Gets or sets the OriginalValueAsString.
        /// </summary>
        [LargeTextFormat("Undefined")]
        public virtual string OriginalValueAsString
        {
            get
            {
                return _originalValueAsString;
            }
            set
            {
                var doTouchCheck = true;
                
                if (_originalValueAsString != value && Parent != null && doTouchCheck)
                {
                    Parent.Touch();
                }
                _originalValueAsString = value;
                InvokeUpdatedMethods("OriginalValueAsString");
            }
        }

        /// <summary>
        /// Invokes all UpdatedMethod functions
        /// </summary>
        /// <param name="propertyName">The property that was updated</param>
        public virtual void InvokeUpdatedMethods(String propertyName) {
            // Every updated hook gets the name of the member that was set, such as
            // "ValueAsString".
            if (UpdatedMethod != null) {
                UpdatedMethod(_session, this, propertyName);
            }
        }

        /// <summary>
        /// Gets or sets the ValueAsStringAsPlainText.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string ValueAsStringAsPlainText
        {
            get
            {
                return _valueAsStringAsPlainText;
            }
            // This is set only by the ValueAsString setter and by derived classes. It is not set
            // from outside.
            protected set
            {
                _valueAsStringAsPlainText = value;
            }
        }
        #endregion
    }
}
