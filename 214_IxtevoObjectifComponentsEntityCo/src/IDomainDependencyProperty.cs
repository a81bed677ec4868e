using NHibernate;
using NHibernate.Proxy;
using NHibernate.Linq;
using NHibernate.Criterion;
using System;
using NHibernate.Classic;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Holds one named value of a domain dependency in typed slots (string, bool, long, double,
    /// date, bytes, RTF, reference). Most setters touch the owning dependency when the value
    /// changes, so a change here also marks the parent as changed.
    /// </summary>
    [SemanticEntityName("DomainDependencyProperty")]
    public class IDomainDependencyProperty: ILifecycle, IValidatable
    {
        private long _id = 0;
        private long _version = 0;
        private int _semanticVersion;
        private bool _stub = false;
        private Guid _uuid = Guid.Empty;
        private IDomainDependency _domainDependency = null;
        private Guid _cuid = Guid.Empty;
        private string _propertyName = null;
        private Guid _ouid = Guid.Empty;
        private string _valueAsString = null;
        private bool? _valueAsBool = null;
        private long? _valueAsLong = null;
        private double? _valueAsDouble = null;

        protected ISession _session;

        //- ==========================================
        // ValidationMethod Delegate
        //- ==========================================
        private static Func<IDomainDependencyProperty, ISession, string> _validationMethod;
        private DateTime? _valueAsDateTime = null;
        private byte[] _valueAsByteArray = null;

        //- ==========================================
        // DeletedMethod Delegate
        //- ==========================================
        private static Action<ISession, IDomainDependencyProperty> _deletedMethod;

        //- ==========================================
        // UpdatedMethod Delegate
        //- ==========================================
        private static Action<ISession, IDomainDependencyProperty, string> _updatedMethod;

        //- ==========================================
        // SavedMethod Delegate
        //- ==========================================
        private static Action<ISession, IDomainDependencyProperty> _savedMethod;
        private string _valueAsRtf = null;
        private string _valueAsRtfAsPlainText = null;

        private IElement _valueAsReference = null;

        /// <summary>
        /// Empty constructor - used by NHibernate.
        /// </summary>
        public IDomainDependencyProperty()
        {
        }


        /// <summary>
        /// Gets the Id.
        /// </summary>
        public virtual long Id
        {
            get
            {
                return _id;
            }
        }


        /// <summary>
        /// Gets the current Version. It is used by NHibernate to support Optimistic Locking.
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
        /// Increments the SemanticVersion and touches the owning DomainDependency.
        /// </summary>
        public virtual void Touch()
        {
            // SemanticVersion counts meaningful changes separately from the NHibernate
            // optimistic-lock Version. The increment is passed up to the owning dependency.
            _semanticVersion = _semanticVersion + 1;
            if(DomainDependency != null)
            {
                DomainDependency.Touch();
            }
        }

        /// <summary>
        /// Gets or sets the DomainDependency this IDomainDependencyProperty belongs to.
        /// </summary>
        public virtual IDomainDependency DomainDependency
        {
            get
            {
                // A proxy is unwrapped so callers get the concrete dependency instance.
                if(_domainDependency is INHibernateProxy)
                {
                    var initializer = ((INHibernateProxy)_domainDependency).HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    return (IDomainDependency) initializer.GetImplementation();
                }

                return _domainDependency;
            }
            set
            {
                // Same-value assignments are ignored. Otherwise the item is moved from the old
                // parent's property collection to the new one's, so it is never listed under two
                // parents.
                if (_domainDependency != value)
                {
                    if (_domainDependency != null) 
                    {
                        _domainDependency.InternalRemoveItemFromDomainDependencyProperties(this);
                    }
                    _domainDependency = value;
                    if (_domainDependency != null)
                    {
                        _domainDependency.InternalAddItemToDomainDependencyProperties(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the SemanticVersion to check it changed.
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
        /// Gets or sets stub value.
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
        /// Gets or sets the Uuid value.
        /// </summary>
        public virtual Guid Uuid
        {
            get
            {
                return _uuid;
            }
            set 
            {
                if(_uuid != value)
                {
                    // If and only if the value changed invoke the touch method
                    var parent = DomainDependency;
                    var doTouch = parent != null;
                    if (doTouch)
                    {
                        parent.Touch();
                    }
                }
                _uuid = value;InvokeUpdatedMethods("Uuid");
            }
        }

        /// <summary>
        /// Gets or sets the Cuid value.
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
                // Cuid changes touch no parent and fire no Updated handlers.
                if(_cuid == value)
                {
                    return;
                }

                _cuid = value; 
            }
        }

        /// <summary>
        /// Gets or sets the PropertyName value.
        /// </summary>
        public virtual string PropertyName
        {
            get
            {
                return _propertyName;
            }
            set 
            {
                if(_propertyName != value)
                {
                    // If and only if the value changed invoke the touch method
                    var parent = DomainDependency;
                    var doTouch = parent != null;
                    if (doTouch)
                    {
                        parent.Touch();
                    }
                }
                _propertyName = value;InvokeUpdatedMethods("PropertyName");
            }
        }

        /// <summary>
        /// Gets or sets the ValueAsString value.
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
                if(_valueAsString != value)
                {
                    // If and only if the value changed invoke the touch method
                    var parent = DomainDependency;
                    var doTouch = parent != null;
                    if (doTouch)
                    {
                        parent.Touch();
                    }
                }
                _valueAsString = value;InvokeUpdatedMethods("ValueAsString");
            }
        }

        /// <summary>
        /// Gets or sets the Ouid value.
        /// </summary>
        public virtual Guid Ouid
        {
            get
            {
                return _ouid;
            }
            set 
            {
                // Ouid is stored without touching the parent and without Updated handlers.
                _ouid = value;
            }
        }

        /// <summary>
        /// Gets or sets the ValueAsBool value.
        /// </summary>
        public virtual bool? ValueAsBool
        {
            get
            {
                return _valueAsBool;
            }
            set 
            {
                if(_valueAsBool != value)
                {
                    // If and only if the value changed invoke the touch method
                    var parent = DomainDependency;
                    var doTouch = parent != null;
                    if (doTouch)
                    {
                        parent.Touch();
                    }
                }
                _valueAsBool = value;InvokeUpdatedMethods("ValueAsBool");
            }
        }

        /// <summary>
        /// Gets or sets the ValueAsLong value.
        /// </summary>
        public virtual long? ValueAsLong
        {
            get
            {
                return _valueAsLong;
            }
            set 
            {
                if(_valueAsLong != value)
                {
                    // If and only if the value changed invoke the touch method
                    var parent = DomainDependency;
                    var doTouch = parent != null;
                    if (doTouch)
                    {
                        parent.Touch();
                    }
                }
                _valueAsLong = value;InvokeUpdatedMethods("ValueAsLong");
            }
        }

        /// <summary>
        /// Gets or sets the ValueAsDouble value.
        /// </summary>
        public virtual double? ValueAsDouble
        {
            get
            {
                return _valueAsDouble;
            }
            set 
            {
                if(_valueAsDouble != value)
                {
                    // If and only if the value changed invoke the touch method
                    var parent = DomainDependency;
                    var doTouch = parent != null;
                    if (doTouch)
                    {
                        parent.Touch();
                    }
                }
                _valueAsDouble = value;InvokeUpdatedMethods("ValueAsDouble");
            }
        }

        /// <summary>
        /// Returns true if this entity has not been inserted into the database yet.
        /// </summary>
        public virtual bool IsEntityTransient
        {
            get
            {
                // Version 0 means never inserted, a positive value means stored, and -1 is set on
                // delete. Exactly one of these three properties is true at any time.
                bool isTransient = (Version == 0);

                return isTransient;
            }
        }

        /// <summary>
        /// Returns true if this entity has been inserted into the database and not deleted.
        /// </summary>
        public virtual bool IsEntityPersistent
        {
            get
            {
                bool isPersistent = (Version > 0);

                return isPersistent;
            }
        }

        /// <summary>
        /// Returns true if this entity has been deleted from the database.
        /// </summary>
        public virtual bool IsEntityDeleted
        {
            get
            {
                bool isDeleted = (Version < 0);

                return isDeleted;
            }
        }

        /// <summary>
        /// Method that is called when the persistent instance is loaded.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            // The session passed with each lifecycle callback is adopted, so later hooks, Remove
            // and GetValueAsReferenceAs all use the session that last handled this entity.
            if(!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnLoad();
        }

        /// <summary>
        /// Method that is called when the persistent instance is saved.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if(!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnSave();

            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Method that is called when the persistent instance is updated.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if(!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnUpdate();

            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Method that is called when the persistent instance is deleted.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if(!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            // Version is set to -1 before the delete hooks run, so IsEntityDeleted is already true
            // inside OnDelete and the Deleted handlers.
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

        //- ==========================================
        // ValidationMethod Delegate
        //- ==========================================
        public static Func<IDomainDependencyProperty, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Method that is called when the persistent instance needs to be validated
        /// </summary>
        void IValidatable.Validate()
        {
            this.Validate();
        }

        /// <summary>
        /// Override for the OnLoad call.
        /// </summary>
        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// Override for the OnSave call.
        /// </summary>
        protected virtual void OnSave()
        {
            // The identifiers are written to the fields directly, so generating them neither
            // touches the parent nor fires Updated handlers.
            if(_uuid == Guid.Empty)
            {
                _uuid = Guid.NewGuid();
            }
            if(_cuid == Guid.Empty)
            {
                // When no Cuid was given, it defaults to the Uuid generated or kept just above. A
                // new entity saved with both empty therefore ends up with Cuid equal to Uuid.
                _cuid = _uuid;
            }

            // Saved handlers run after the identifiers are filled, so they never see an empty Uuid
            // or Cuid.
            SavedMethod?.Invoke(_session, this);
        }

        /// <summary>
        /// Override for the OnUpdate call.
        /// </summary>
        protected virtual void OnUpdate()
        {
        }

        /// <summary>
        /// Override for the OnDelete call.
        /// </summary>
        protected virtual void OnDelete()
        {
            // Validation runs before anything is unlinked. If a validator reports a message, the
            // delete is aborted by the exception before the Deleted handlers or the unlinking
            // happen.
            this.Validate();

            // Deleted handlers still see DomainDependency and ValueAsReference as they were.
            DeletedMethod?.Invoke(_session, this);
            // The parent is cleared first. When ValueAsReference is nulled on the next line there
            // is then no parent left to touch.
            DomainDependency = null;
            ValueAsReference = null;
        }

        /// <summary>
        /// The method that is called for validation. It runs the validation methods
        /// registered in the ValidationMethod delegate.
        /// </summary>
        public virtual void Validate()
        {
            if(ValidationMethod != null)
            {
                String message = string.Empty;
                // Same rule as the edge's validation: every validator runs, and any non-empty
                // result aborts with ValidationFailure.
                foreach(Func<IDomainDependencyProperty, ISession, string> method in ValidationMethod.GetInvocationList().Cast<Func<IDomainDependencyProperty, ISession, string>>())
                {
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + method(this, _session);
                }
                if (!string.IsNullOrEmpty(message))
                {
                    throw new ValidationFailure(message);
                }
            }
        }

        /// <summary>
        /// Override the default Equals from Object class - when the object is persistent.
        /// </summary>
        public override bool Equals(Object obj)
        {
            IDomainDependencyProperty other = obj as IDomainDependencyProperty;

            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // Two unsaved entities are equal only when they are the same instance, because both
            // still have Id 0. In every other case the database Id decides.
            if ((IsEntityTransient == true) &&
                (other.IsEntityTransient == true))
            {
                return ReferenceEquals(this, other);
            }
            else
            {
                return Id == other.Id;
            }
        }

        public static bool operator ==(IDomainDependencyProperty item1, IDomainDependencyProperty item2) 
        {
            // A null on the left is handled here, so `null == x` does not throw. Two nulls compare
            // equal.
            if (!ReferenceEquals(item1, null))
            {
                return item1.Equals(item2);
            }
            else
            {
                return ReferenceEquals(item2, null);
            }
        } 
 
        public static bool operator !=(IDomainDependencyProperty item1, IDomainDependencyProperty item2) 
        {
            return !(item1 == item2); 
        } 

        /// <summary>
        /// Override the GetHashCode from Object class - when the object is persistent.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes from the type name plus the Id. For example, Id 42 hashes the string
            // "...IDomainDependencyProperty|42". Every unsaved instance has Id 0 and so gets the
            // same hash.
            int hashCode = ("Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty|" + Id).GetHashCode();

            return hashCode;
        }

        /// <summary>
        /// Removes this instance from the persistent store. If the entity has been saved earlier the entity will be deleted,
        /// otherwise no action will be performed.
        /// </summary>
        public virtual void Remove()
        {
            // A transient entity is skipped without error. A stored one needs a session, otherwise
            // an exception is thrown.
            if (IsEntityPersistent == true)
            {
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }

        /// <summary>
        /// Gets or sets the ValueAsDateTime value.
        /// </summary>
        public virtual DateTime? ValueAsDateTime
        {
            get
            {
                return _valueAsDateTime;
            }
            set 
            {
                if(_valueAsDateTime != value)
                {
                    // If and only if the value changed invoke the touch method
                    var parent = DomainDependency;
                    var doTouch = parent != null;
                    if (doTouch)
                    {
                        parent.Touch();
                    }
                }
                _valueAsDateTime = value;InvokeUpdatedMethods("ValueAsDateTime");
            }
        }

        /// <summary>
        /// Gets or sets the ValueAsByteArray value.
        /// </summary>
        [ByteArrayFormat("Undefined")]
        public virtual byte[] ValueAsByteArray
        {
            get
            {
                return _valueAsByteArray;
            }
            set 
            {
                // Arrays are compared by reference, so a different array with the same contents
                // still counts as a change and touches the parent.
                if(_valueAsByteArray != value)
                {
                    // If and only if the value changed invoke the touch method
                    var parent = DomainDependency;
                    var doTouch = parent != null;
                    if (doTouch)
                    {
                        parent.Touch();
                    }
                }
                _valueAsByteArray = value;InvokeUpdatedMethods("ValueAsByteArray");
            }
        }

        /// <summary>
        /// Adds a validate event handler to the ValidationMethod Delegate.
        /// </summary>
        public static void AddValidationMethod(Func<IDomainDependencyProperty, ISession, string> validationMethod)
        {
            // Adding the same handler twice makes it run twice. The handlers are static and shared
            // by all instances.
            ValidationMethod = (Func<IDomainDependencyProperty, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes a validate event handler from the ValidationMethod Delegate.
        /// </summary>
        public static void RemoveValidationMethod(Func<IDomainDependencyProperty, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<IDomainDependencyProperty, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        //- ==========================================
        // DeletedMethod Delegate
        //- ==========================================
        public static Action<ISession, IDomainDependencyProperty> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// Adds a deleted event handler to the DeletedMethod Delegate.
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, IDomainDependencyProperty> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IDomainDependencyProperty>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes a deleted event handler from the DeletedMethod Delegate.
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, IDomainDependencyProperty> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IDomainDependencyProperty>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        //- ==========================================
        // UpdatedMethod Delegate
        //- ==========================================
        public static Action<ISession, IDomainDependencyProperty, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        /// Adds a updated event handler to the UpdatedMethod Delegate.
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, IDomainDependencyProperty, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IDomainDependencyProperty, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes a updated event handler from the UpdatedMethod Delegate.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<ISession, IDomainDependencyProperty, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IDomainDependencyProperty, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        //- ==========================================
        // SavedMethod Delegate
        //- ==========================================
        public static Action<ISession, IDomainDependencyProperty> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// Adds a saved event handler to the SavedMethod Delegate.
        /// </summary>
        public static void AddSavedMethod(Action<ISession, IDomainDependencyProperty> savedMethod)
        {
            SavedMethod = (Action<ISession, IDomainDependencyProperty>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes a saved event handler from the SavedMethod Delegate.
        /// </summary>
        public static void RemoveSavedMethod(Action<ISession, IDomainDependencyProperty> savedMethod)
        {
            SavedMethod = (Action<ISession, IDomainDependencyProperty>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Gets or sets the ValueAsRtf value.
        /// </summary>
        [LargeTextFormat("RTF")]
        public virtual string ValueAsRtf
        {
            get
            {
                return _valueAsRtf;
            }
            set 
            {
                if(_valueAsRtf != value)
                {
                    // If and only if the value changed invoke the touch method
                    var parent = DomainDependency;
                    var doTouch = parent != null;
                    if (doTouch)
                    {
                        parent.Touch();
                    }
                }
                // The plain-text copy is refreshed only after the Updated handlers run, so those
                // handlers still read the previous plain text.
                _valueAsRtf = value;InvokeUpdatedMethods("ValueAsRtf");ValueAsRtfAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }

        /// <summary>
        /// Gets or sets the ValueAsRtfAsPlainText value.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string ValueAsRtfAsPlainText
        {
            get
            {
                return _valueAsRtfAsPlainText;
            }
            // The setter is protected so the plain text can only change through ValueAsRtf and
            // always matches the last RTF set.
            protected set 
            {
                _valueAsRtfAsPlainText = value;
            }
        }
        // This method exists to allow it to also be invoked from an external entity.
        public virtual void InvokeUpdatedMethods(string propertyName)
        {

            // Handlers receive the property name as a string, so renaming a property changes what
            // they see.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }

        /// <summary>
        /// Gets or sets the ValueAsReference value.
        /// </summary>
        public virtual IElement ValueAsReference
        {
            get
            {
                // The proxy is initialised and unwrapped, but the getter's result is still only
                // typed as IElement.
                if(_valueAsReference is INHibernateProxy)
                {
                    var initializer = ((INHibernateProxy)_valueAsReference).HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    return (IElement) initializer.GetImplementation();
                }

                return _valueAsReference;
            }
            set 
            {
                // A reference change touches the parent but fires no Updated handlers. Assigning
                // the same element again does nothing.
                if(_valueAsReference != value)
                {
                    // If and only if the value changed invoke the touch method
                    var parent = DomainDependency;
                    var doTouch = parent != null;
                    if (doTouch)
                    {
                        parent.Touch();
                    }
                    _valueAsReference = value;
                }
            }
        }
    /// <summary>
    /// Gets the ValueAsReference value cast as another type. Method that is used in those cases
    /// NHibernate is required to lazy load the other end of the reference and in those cases it
    /// will not automatically perform the casting to be able to support navigation with subclasses.
    /// </summary>

        public virtual T GetValueAsReferenceAs<T>()
      {
         var refVal=_valueAsReference;
         var ret=(object)refVal;

         // A proxy built for the base type fails an `is T` test for a subclass. The element is
         // therefore fetched again by Id as T and unproxied, so a matching subclass instance is
         // returned.
         if((refVal is INHibernateProxy) && _session!=null)
         {
            ret = _session.Get<T>(refVal.Id);
            if(ret!=null)
            {
               ret = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(ret);
            }
         }
         // When the value is null, not a T, or the session is missing while the reference is still
         // a proxy, the result is default(T) instead of a cast exception.
         if(ret is T)
         {
            return (T)ret;
         }
         return default(T);
      }
    }
}
