/*
 * Defines a persistent code entity that NHibernate drives through ILifecycle callbacks. It holds
 * identity GUIDs, a timestamp, a link to one IElement and two collections: named codes and
 * from-code references. Version encodes state: 0 is transient, positive is persistent and negative
 * is deleted. The delete callback sets Version to -1 before running OnDelete, so the Element
 * setter and the Internal removals treat the code as deleted and skip their work. Each lifecycle
 * callback first records the session it is given, which Validate, the static handler chains and
 * Remove then use. Public Add and Remove methods edit an item's Code back-reference, while the
 * Internal methods edit the lists themselves.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{

    [SemanticEntityName("Code")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public class ICode: ILifecycle, IValidatable
    {
        #region Private fields

        /// <summary>
        /// _id and _version have no setters in this class. Version alone drives IsEntityTransient,
        /// IsEntityPersistent and IsEntityDeleted.
        /// </summary>
        private long _id;
        private long _version;
        /// <summary>
        /// Incremented by Touch and readable only through SemanticVersion; nothing in this class
        /// resets it.
        /// </summary>
        private int _semanticVersion = 0;
        private bool _stub;
        private Guid _uuid;
        private Guid _cuid;
        private Guid _ouid;
        private IElement _element;
        /// <summary>
        /// Captured from each ILifecycle callback and null until one has run, which is why Remove
        /// checks it.
        /// </summary>
        protected ISession _session;
        
        private static Func<ICode, ISession, string> _validationMethod;
        private DateTime _timeStamp;
        private static Action<ISession, ICode> _deletedMethod;
        private static Action<ISession, ICode, string> _updatedMethod;
        private static Action<ISession, ICode> _savedMethod;
        private IList<INamedCode> _namedCodes = new List<INamedCode>();
        private IList<FromCodeReference> _fromCodeReferences = new List<FromCodeReference>();

        #endregion

        #region Public properties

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
        /// Only bumps the in-memory counter; it does not change TimeStamp or call any handler.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;
        }

        public virtual ReadOnlyCollection<INamedCode> NamedCodes
        {
            get
            {
                // Returns a new read-only list on each call, with every NHibernate proxy
                // initialized and replaced by its implementation. FromCodeReferences follows the
                // same pattern.
                IList<INamedCode> namedCodes = new List<INamedCode>();	
                for (int i = 0; i < _namedCodes.Count; i++)
                {
                    INamedCode namedCode = _namedCodes[i];
                    INHibernateProxy proxy = namedCode as INHibernateProxy;		
                    if (proxy != null)
                    {
                        ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;		
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }
                        namedCode = (INamedCode)lazyInitializer.GetImplementation();
                    }
                    namedCodes.Add(namedCode);
                }
                return new ReadOnlyCollection<INamedCode>(namedCodes);
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get
            {
                return _semanticVersion;
            }
        }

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

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Cuid
        {
            get
            {
                return _cuid;
            }
            
            set
            {
                // Assigning the current value returns at once, so an unchanged Cuid is a no-op.
                if (_cuid == value)
                {
                    return;
                }
                
                _cuid = value;
                
                
                
            }
        }

        public virtual ReadOnlyCollection<FromCodeReference> FromCodeReferences
        { 
            get
            {
                IList<FromCodeReference> fromCodeReferences = new List<FromCodeReference>();	
                for (int i = 0; i < _fromCodeReferences.Count; i++)
                {
                    FromCodeReference fromCodeReference = _fromCodeReferences[i];
                    INHibernateProxy proxy = fromCodeReference as INHibernateProxy;		
                    if (proxy != null)
                    {
                        ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;		
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }
                        fromCodeReference = (FromCodeReference)lazyInitializer.GetImplementation();
                    }
                    fromCodeReferences.Add(fromCodeReference);
                }
                return new ReadOnlyCollection<FromCodeReference>(fromCodeReferences);
            }
        }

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
        
        public virtual IElement Element
        {
            get
            {
                // A lazy proxy is initialized if needed and unwrapped, so callers get the
                // implementation object. A non-proxy or null field is returned as is.
                if (_element is INHibernateProxy)
                {
                    ILazyInitializer initializer = ((INHibernateProxy)(_element)).HibernateLazyInitializer;
                    if (initializer.IsUninitialized){
                        initializer.Initialize();
                    }
                    return (IElement)initializer.GetImplementation();
                }
                return _element;
            }
            set
            {
                // Ignored while the code is deleted. Otherwise the old element is detached before
                // the field changes and the new one is linked afterwards. Example: moving from
                // element A to B calls A.SetCode(null), sets _element to B, then calls
                // B.SetCode(this).
                if (IsEntityDeleted == false && _element != value)
                {
                    if (_element != null)
                    {
                        _element.SetCode(null);

                    }
                    _element = value;
                    if (value != null)
                    {
                        value.SetCode(this);

                    }

                }

                
            }
        }

        #endregion

        #region Equals, == and !=, GetHashCode

        public override bool Equals(Object obj)
        {
            ICode item = obj as ICode;
            // Casting to object compares references and avoids the overloaded == below, which
            // would call back into Equals.
            if((object)item == null)
            {
                return false;
            }
            
            // Two unsaved codes are equal only if they are the same object. Every other pairing,
            // including one transient and one persistent code, is compared by Id.
            if (IsEntityTransient && item.IsEntityTransient)
            {
                return object.ReferenceEquals(this, item);
            }

            return Id.Equals(item.Id);
        }
        
        
        public static bool operator ==(ICode item1, ICode item2)
        {
            // Null on both sides is equal and null on the left only is unequal. Otherwise Equals
            // decides, and it also handles a null right side.
            return (object)item1 == null ? (object)item2 == null : item1.Equals(item2);
        }

        public static bool operator !=(ICode item1, ICode item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // The hash depends only on Id behind a fixed type prefix, so codes equal by Id hash
            // alike. Distinct transient codes sharing an Id also hash alike, and Equals then tells
            // them apart by reference.
            return String.Format("Ixtevo.Objectif.Components.EntityComponent.Entities.Code|{0}", Id).GetHashCode();
        }

        #endregion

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
        
        #region ILifecycle

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Every callback rebinds _session to the session NHibernate passes in, so later
            // handler calls, Validate and Remove use that session.
            if (_session != s) {_session = s;}
            OnLoad();
        }
        
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (_session != s) {_session = s;}
            OnSave();
            // This class never vetoes; an exception thrown by OnSave propagates to the caller
            // instead.
            return LifecycleVeto.NoVeto;
        }
        
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (_session != s) {_session = s;}
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }
        
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (_session != s) {_session = s;}
            // Marks the code deleted before OnDelete runs, so the Element setter, SetTimeStamp and
            // the Internal removals see it as deleted during deletion. If OnDelete throws, for
            // example a ValidationFailure from Validate, the previous version is put back and the
            // exception is rethrown.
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

        #region Validation

        /// <summary>
        /// Static and shared by every code. The private setter swaps the chain with
        /// Interlocked.Exchange, and only AddValidationMethod and RemoveValidationMethod change it.
        /// </summary>
        public static Func<ICode, ISession, string> ValidationMethod { get { return _validationMethod; } private set { Interlocked.Exchange(ref _validationMethod, value); } }

        void IValidatable.Validate()
        {
            // Forwards to the public virtual Validate, so subclass overrides also run when called
            // through IValidatable.
            Validate();
        }
        
        #endregion
        
        #endregion
        
        #region OnXXX

        protected virtual void OnLoad()
        {
        }

        protected virtual void OnSave()
        {
            // When _uuid equals Guid.Empty it gets Guid.NewGuid(), and an empty Cuid then copies
            // Uuid. This happens before the saved handlers run, so they see the final identifiers.
            if (_uuid == Guid.Empty) { _uuid = Guid.NewGuid();}
            if (_cuid == Guid.Empty) {_cuid = _uuid;}
            
            

            // The timestamp is set before the saved handlers run, so they see the new value.
            SetTimeStamp();
            
            
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
            
            
        }

        protected virtual void OnUpdate()
        {
            // Each update refreshes TimeStamp; no updated handlers are called from here.
            SetTimeStamp();
            

        }

        protected virtual void OnDelete()
        {
            // Validation runs first, so a failing validator aborts the delete before any handler
            // runs.
            Validate();

            

            
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            
            // The Element getter unwraps a proxy, and the element's timestamp is refreshed as part
            // of this deletion.
            if (Element != null)
            {
                Element.SetTimeStamp();
            }
            
            // The field is cleared directly because the Element setter ignores changes while
            // Version is -1. The element is unlinked only if it is not itself deleted.
            if (_element != null && _element.IsEntityDeleted == false)
            {
                _element.SetCode(null);
            }
            _element = null;
        }
        
        #endregion
        
        #region Validate

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string validationMessage = String.Empty;
                // If one validator returns "A" and a later one returns an empty string, the text
                // becomes "A" plus a newline. It is still non-empty, so Validate throws.
                foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<ICode, ISession, string>>())
                {
                    validationMessage += (string.IsNullOrEmpty(validationMessage) ? "" : Environment.NewLine) + validationMethod(this, _session);
                }
        
                if (!string.IsNullOrEmpty(validationMessage))
                {
                    throw new ValidationFailure(validationMessage);
                }
            }
        }
            
        #endregion

        /// <summary>
        /// Sets only this side of the link. Null clears the field without notifying anyone. A
        /// different item replaces the field, and the old element is unlinked only when it is not
        /// deleted and its Code still equals this code. Unlike the Element setter, this method
        /// never calls SetCode on the new item.
        /// </summary>
        protected internal virtual void SetElement(IElement item)
        {

            if (item == null)
            {
                _element = null;
                return;
            }

            if (item != _element)
            {
                IElement oldElement = _element;
                _element = item;

                if (oldElement != null && !oldElement.IsEntityDeleted && Equals(oldElement.Code))
                {
                    oldElement.SetCode(null);
                }
            }
        }
        
        #region AddItemToNamedCodes, RemoveItemFromNamedCodes
        
        /// <summary>
        /// Only sets the item's Code back-reference; _namedCodes itself changes only through the
        /// Internal methods.
        /// </summary>
        public virtual void AddItemToNamedCodes(INamedCode item)
        {
            if (item.Code != this)
            {
                item.Code = this;
            }
        }
        
        /// <summary>
        /// A deleted code ignores the call. A deleted item is removed from the list directly.
        /// Otherwise the item's Code is cleared only if it still points here.
        /// </summary>
        public virtual void RemoveItemFromNamedCodes(INamedCode item)
        {
            if (IsEntityDeleted)
            {
                return;
            }
            
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromNamedCodes(item);
                return;
            }

            if (item.Code == this)
            {
                item.Code = null;
            }
        }
        
        #endregion
        #region AddItemToFromCodeReferences, RemoveItemFromFromCodeReferences
        
        public virtual void AddItemToFromCodeReferences(FromCodeReference item)
        {
            if (item.Code != this)
            {
                item.Code = this;
            }
        }
        
        /// <summary>
        /// Same ordered checks as RemoveItemFromNamedCodes, applied to from-code references.
        /// </summary>
        public virtual void RemoveItemFromFromCodeReferences(FromCodeReference item)
        {
            if (IsEntityDeleted)
            {
                return;
            }
            
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromFromCodeReferences(item);
                return;
            }

            if (item.Code == this)
            {
                item.Code = null;
            }
        }
        
        #endregion

        
        
        #region Remove

        public virtual void Remove()
        {
            
            // Only persistent codes are deleted through the session, so calling this on a
            // transient or already deleted code does nothing. A persistent code with no session
            // throws.
            if (IsEntityPersistent)
            {
                if(_session == null)
                    throw new Exception("_session is null.");
                _session.Delete(this);
            }
        }
        
        #endregion

        #region TimeStamp
        
        public virtual DateTime TimeStamp
        {
            get
            {
                return _timeStamp;
            }
            set
            {
                _timeStamp = value;
            }
        }
        
        public virtual void SetTimeStamp()
        {
            // Deleted codes keep their last timestamp; new values are in UTC.
            if (!IsEntityDeleted)
                _timeStamp = DateTime.UtcNow;
        }
        
        #endregion
        
        #region AddValidateMethod, RemoveValidateMethod
        
        
        public static void AddValidationMethod(Func<ICode, ISession, string> validationMethod)
        {
            // Delegate.Combine returns a new chain, so a delegate added twice runs twice per
            // Validate.
            ValidationMethod = (Func<ICode, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        
        public static void RemoveValidationMethod(Func<ICode, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<ICode, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        #endregion
        
        #region InternalAdd/RemoveItemTo/FromXXX
        
        
        protected internal virtual void InternalAddItemToNamedCodes(INamedCode item)
        {
            // No duplicate check: the same item added twice is listed twice.
            _namedCodes.Add(item);
        }
        
        protected internal virtual void InternalRemoveItemFromNamedCodes(INamedCode item)
        {
            // The list is frozen once the code is deleted, so removals during deletion leave it
            // intact.
            if (!IsEntityDeleted)
            {
                _namedCodes.Remove(item);
            }
        }
        
        
        protected internal virtual void InternalAddItemToFromCodeReferences(FromCodeReference item)
        {
            _fromCodeReferences.Add(item);
        }
        
        protected internal virtual void InternalRemoveItemFromFromCodeReferences(FromCodeReference item)
        {
            if (!IsEntityDeleted)
            {
                _fromCodeReferences.Remove(item);
            }
        }
        #endregion

        /// <summary>
        /// NHibernate supports generic classes. If this class is proxied by NHibernate, 
        /// this method will not succeed in casting to a T, because the type become 
        /// IEntityProxy. This method fixes this by use the Get() method in the session.
        /// </summary>
        public virtual T GetElementAs<T>()
        {
            // Without a proxy, the field is returned when it is already a T, and default(T)
            // otherwise.
            var item = _element as object;
            
            // A proxy may not be castable to T, so the element is fetched again by Id through the
            // session and unwrapped with the persistence context's Unproxy. Without a session, the
            // proxy itself is tested against T.
            if (_element is INHibernateProxy && _session != null)
            {
                item = _session.Get<T>(_element.Id);
                if (item != null)
                {
                    item = (T)(_session.GetSessionImplementation().PersistenceContext.Unproxy(item));
                }
            }
            
            // default(T) covers a null element, a Get that found nothing and a type mismatch.
            return item is T ? (T)item : default(T);
        }
        #region Deleted Methods

        /// <summary>
        /// Deleted handlers, shared by all codes, run inside OnDelete after validation and before
        /// the element is unlinked.
        /// </summary>
        public static Action<ISession, ICode> DeletedMethod { get { return _deletedMethod; } private set { Interlocked.Exchange(ref _deletedMethod, value); } }

        /// <summary>
        /// Adds the deleted method described by deletedMethod.
        /// Use this method for put things that must be done before delete a Code.
        /// This method can move outgoing relation to other items.
        /// </summary>
        /// <param name="deletedMethod">The deleted method.</param>
        public static void AddDeletedMethod(Action <ISession, ICode> deletedMethod)
        {
            DeletedMethod = (Action <ISession, ICode>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action <ISession, ICode> deletedMethod)
        {
            DeletedMethod = (Action <ISession, ICode>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion

        #region Updated Methods

        /// <summary>
        /// Updated handlers get the session, the code and a property name; they run only through
        /// InvokeUpdatedMethods.
        /// </summary>
        public static Action<ISession, ICode, string> UpdatedMethod { get { return _updatedMethod; } private set { Interlocked.Exchange(ref _updatedMethod, value); } }

        /// <summary>
        /// Adds the updated method described by updatedMethod.
        /// </summary>
        /// <param name="updatedMethod">The updated method.</param>
        public static void AddUpdatedMethod(Action <ISession, ICode, string> updatedMethod)
        {
            UpdatedMethod = (Action <ISession, ICode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action <ISession, ICode, string> updatedMethod)
        {
            UpdatedMethod = (Action <ISession, ICode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #endregion

        #region Saved Methods

        /// <summary>
        /// Saved handlers run at the end of OnSave, after the identifiers and the timestamp are
        /// set.
        /// </summary>
        public static Action<ISession, ICode> SavedMethod { get { return _savedMethod; } private set { Interlocked.Exchange(ref _savedMethod, value); } }

        /// <summary>
        /// Adds the saved method described by savedMethod.
        /// Use this method for put things that must be done after save a Code.
        /// </summary>
        /// <param name="savedMethod">The saved method.</param>

        public static void AddSavedMethod(Action <ISession, ICode> savedMethod)
        {
            SavedMethod = (Action <ISession, ICode>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action <ISession, ICode> savedMethod)
        {
            SavedMethod = (Action <ISession, ICode>)Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion


        public virtual void InvokeUpdatedMethods(string propertyName)
        {

            // Passes the current session and the changed property's name. When no handler is
            // registered, the null-conditional call does nothing.
            UpdatedMethod?.Invoke(_session, this, propertyName);
            
        }
    }
}
