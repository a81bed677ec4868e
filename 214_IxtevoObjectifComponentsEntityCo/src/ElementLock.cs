/*
 * Records a lock on a persisted element as an NHibernate entity: the element's id, the holding
 * user's id and name, a time stamp and three Guids. NHibernate's lifecycle callbacks keep the
 * current session in _session and forward to protected virtual hooks. OnSave fills in missing
 * Guids before the registered saved delegates run, and OnDelete validates before running the
 * deleted delegates. The sign of _version drives the transient, persistent and deleted checks used
 * by Equals and Remove. Every hook and validator list is static, so one registration affects every
 * ElementLock.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
/// <summary>
/// Represents a Lock on a persisted element. 
/// </summary>
    [SemanticEntityName("ElementLock")]
    public class ElementLock: ILifecycle, IValidatable
    {
        private long _id = 0L;
        /// <summary>
        /// Read-only here; its sign marks the state, with 0 transient, positive persistent and
        /// negative deleted. The only write in this class is the -1 set during OnDelete.
        /// </summary>
        private long _version = 0L;
        
        /// <summary>
        /// Raised only by Touch and independent of _version, so it does not affect the entity-state
        /// checks.
        /// </summary>
        private int _semanticVersion = 0;
        
        private bool _stub=false;
        /// <summary>
        /// Stays Guid.Empty until it is set or until OnSave generates a value.
        /// </summary>
        private Guid _uuid;
        /// <summary>
        /// When still empty at save time, it takes the Uuid's value.
        /// </summary>
        private Guid _cuid;
        private long _elementId = 0L;
        private long _userId = 0L;
        private Guid _ouid;
        private string _userName;
        private DateTime _timeStamp;
        /// <summary>
        /// Holds the session from the most recent lifecycle callback. It remains null for an
        /// instance NHibernate has not yet handled, which makes Remove throw.
        /// </summary>
        protected NHibernate.ISession _session;
        /// <summary>
        /// A static multicast validator list shared by all ElementLock instances; it is null while
        /// nothing is registered.
        /// </summary>
        private static Func<ElementLock, ISession, string> _validationMethod;
        private static Action<ISession, ElementLock> _deletedMethod;
        private static Action<ISession, ElementLock, string> _updatedMethod;
        private static Action<ISession, ElementLock> _savedMethod;
        public ElementLock()
        {
        }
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
        public virtual void Touch()
        {
            ++_semanticVersion;
        }
    
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get
            { 
                return _semanticVersion;
            }
        }
        
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Uuid
       {
           get { return _uuid; }
           set { _uuid = value; }
       }
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Cuid
       {
           get { return _cuid; }
           set 
           { 
           // Assigning the value already held returns early and leaves the field untouched.
           if ( _cuid == value)
              return;
           _cuid = value; 
           }
       }
       public virtual long ElementId
       {
           get { return _elementId; }
           set { _elementId = value; }
       }
       public virtual long UserId
       {
           get { return _userId; }
           set { _userId = value; }
       }
       public virtual string UserName
       {
           get { return _userName; }
           set { _userName = value; }
       }
       public virtual Guid Ouid
       {
           get { return _ouid; }
           set { _ouid = value; }
       }
       public virtual DateTime TimeStamp
       {
           get { return _timeStamp; }
           set { _timeStamp = value; }
       }
        public override bool Equals(object obj)
        {
            ElementLock o = obj as ElementLock;
            if (o == null)
                return false;
            // Two unsaved locks have the same default Id, so they are compared by reference; in
            // every other case only the Ids are compared.
            if (this.IsEntityTransient && o.IsEntityTransient)
                return ReferenceEquals(this, o);
            return Id == o.Id;
        }
        public static bool operator == (ElementLock item1, ElementLock item2)
        {
                 // A null item1 fails the is test, so the result is whether item2 is also null.
                 // The object cast keeps this from calling the operator again.
                 if (item1 is ElementLock)
	        	      return item1.Equals(item2);
                 else
	        	      return (object)item2 == null;
        }
        public static bool operator != (ElementLock item1, ElementLock item2)
        {
            return !(item1 == item2);
        }
        public override int GetHashCode()
        {
            // Built from the type name and Id alone, for example "...ElementLock|7" for Id 7, so
            // equal locks always hash alike.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock|" + this.Id.ToString()).GetHashCode();
        }
        
        public virtual bool IsEntityTransient
        {
            get { return Version == 0L; }
        }
         
        public virtual bool IsEntityPersistent
        {
            get { return Version > 0L; }
        }
        
        public virtual bool IsEntityDeleted
        {
            get { return Version < 0L; }
        }
        
        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Keeping the latest session lets Remove and the hooks work on the session that last
            // handled this lock.
            if (!ReferenceEquals(_session, s))
                _session = s;
            this.OnLoad();
        }
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (!ReferenceEquals(_session, s))
                _session = s;
		    this.OnSave();
		    return LifecycleVeto.NoVeto;
        }
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (!ReferenceEquals(_session, s))
                _session = s;
		    this.OnUpdate();
		    return LifecycleVeto.NoVeto;
        }
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (!ReferenceEquals(_session, s))
                _session = s;
            // Marks the lock deleted while validation and deleted hooks run. On any exception the
            // earlier version comes back and the error propagates, so the lock is not left looking
            // deleted.
            long previousVersion = _version;
            _version = -1L;
		    try
		    {
		        this.OnDelete();
		    }
		    catch
		    {
		        _version = previousVersion;
		        throw;
		    }
		    return LifecycleVeto.NoVeto;
        }
        public static Func<ElementLock, ISession, string> ValidationMethod 
        {
            get { return _validationMethod; }
            // The atomic exchange publishes a whole new delegate list to readers on other threads.
            private set { System.Threading.Interlocked.Exchange<Func<ElementLock, ISession, string>> (ref _validationMethod, value); }
        }
        void IValidatable.Validate()
        {
            Validate();
        }
        protected virtual void OnLoad()
        {
        }
       protected virtual void OnSave()
       {
            // A new lock gets a Uuid before the saved hooks see it, and a Uuid set beforehand is
            // kept.
            if(_uuid == Guid.Empty)
                _uuid = Guid.NewGuid();
            // This runs after the Uuid step, so Cuid copies a real value. A new lock with both
            // Guids empty ends with Cuid equal to the freshly generated Uuid.
            if(_cuid == Guid.Empty)
                _cuid = _uuid;
       
            if (ElementLock.SavedMethod != null)
                ElementLock.SavedMethod(this._session, this);
        }
        protected virtual void OnUpdate()
        {
        }
        protected virtual void OnDelete()
        {
             // Validation runs first, so a failing validator prevents the deleted hooks, and the
             // catch in ILifecycle.OnDelete undoes the -1 version.
             this.Validate();
            if (ElementLock.DeletedMethod != null)
                ElementLock.DeletedMethod(this._session, this);
        }
        public virtual void Validate()
        {
            if (ElementLock.ValidationMethod != null)
            {
                string result = string.Empty;
                // The messages are joined with a line break between them.
                foreach (Func<ElementLock, ISession, string> d in ElementLock.ValidationMethod.GetInvocationList().Cast<Func<ElementLock, ISession, string>>())
                    result = result + (string.IsNullOrEmpty(result) ? string.Empty : Environment.NewLine) + d(this, this._session);
                // Only a non-empty combined message raises ValidationFailure; all-empty or
                // all-null results pass.
                if (!String.IsNullOrEmpty(result))
			        throw new ValidationFailure(result);
            }
        }
        
        public virtual void Remove()
        {
            // Only persistent locks reach the session; transient or deleted ones are ignored.
            if (this.IsEntityPersistent)
            {
                if (_session == null)
                    throw new Exception("_session is null.");
                _session.Delete(this);
            }
        }
        public static void AddValidationMethod(Func<ElementLock, ISession, string> validationMethod)
        {
            // With no validators yet, Combine returns the new one alone; registering the same
            // delegate twice runs it twice.
            ElementLock.ValidationMethod = (Func<ElementLock, ISession, string>)Delegate.Combine(ElementLock.ValidationMethod, validationMethod);
        }
        public static void RemoveValidationMethod(Func<ElementLock, ISession, string> validationMethod)
        {
            // Removing the last registered validator leaves null, which Validate checks before
            // iterating.
            ElementLock.ValidationMethod = (Func<ElementLock, ISession, string>)Delegate.Remove(ElementLock.ValidationMethod, validationMethod);
        }
        public static Action<ISession, ElementLock> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<ISession, ElementLock>> (ref _deletedMethod, value); }
        }
        public static void AddDeletedMethod(Action<ISession, ElementLock> deletedMethod)
        {
            // The deleted hooks run after validation in OnDelete, with the session captured in
            // ILifecycle.OnDelete.
            ElementLock.DeletedMethod = (Action<ISession, ElementLock>)Delegate.Combine(ElementLock.DeletedMethod, deletedMethod);
        }
        public static void RemoveDeletedMethod(Action<ISession, ElementLock> deletedMethod)
        {
            ElementLock.DeletedMethod = (Action<ISession, ElementLock>)Delegate.Remove(ElementLock.DeletedMethod, deletedMethod);
        }
        public static Action<ISession, ElementLock, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<ISession, ElementLock, string>> (ref _updatedMethod, value); }
        }
        public static void AddUpdatedMethod(Action<ISession, ElementLock, string> updatedMethod)
        {
            ElementLock.UpdatedMethod = (Action<ISession, ElementLock, string>)Delegate.Combine(ElementLock.UpdatedMethod, updatedMethod);
        }
        public static void RemoveUpdatedMethod(Action<ISession, ElementLock, string> updatedMethod)
        {
            ElementLock.UpdatedMethod = (Action<ISession, ElementLock, string>)Delegate.Remove(ElementLock.UpdatedMethod, updatedMethod);
        }
        public static Action<ISession, ElementLock> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<ISession, ElementLock>> (ref _savedMethod, value); }
        }
        public static void AddSavedMethod(Action<ISession, ElementLock> savedMethod)
        {
            ElementLock.SavedMethod = (Action<ISession, ElementLock>)Delegate.Combine(ElementLock.SavedMethod, savedMethod);
        }
        public static void RemoveSavedMethod(Action<ISession, ElementLock> savedMethod)
        {
            ElementLock.SavedMethod = (Action<ISession, ElementLock>)Delegate.Remove(ElementLock.SavedMethod, savedMethod);
        }
                      
        /// <summary>
        /// Passes the property name through to every registered update hook together with the
        /// stored session.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if (ElementLock.UpdatedMethod != null)
                ElementLock.UpdatedMethod(this._session, this, propertyName);
        }
    }
}
