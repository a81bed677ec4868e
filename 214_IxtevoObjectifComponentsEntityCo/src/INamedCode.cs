/*
 * Persists a named, ordered text entry that belongs to a code object, using the same NHibernate
 * lifecycle, version-state and static handler scheme as FromCodeReference. On top of that it keeps
 * a UTC timestamp, refreshed by every real change to Name, String, Index or IsHidden and by every
 * save or update, except while the entity is being deleted. String is stored with bare "\n" line
 * breaks and read back with the platform newline. Validation adds one fixed rule after the
 * registered validators: an entry that is not deleted and has a negative Index must be hidden.
 * Deleting also stamps the owning code before detaching from it.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Proxy;
    using System;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityName("NamedCode")]
    public class INamedCode : ILifecycle, IValidatable
    {
        private Int64 _id;
        
        /// <summary>
        /// LAZY => INIT<br />
        /// TargetClassKey => NamedCodes<br />
        /// TargetClassNameSingular[EN] => code<br />
        /// TargetClassNamePlural[EN] => codes<br />
        /// Autocomplete => False
        /// </summary>
        private Ixtevo.Objectif.Components.EntityComponent.Entities.ICode _code;
        /// <summary>
        /// 0 means transient, above 0 persistent, below 0 deleted. OnDelete sets -1 for the length
        /// of the delete, which also stops SetTimeStamp from changing _timeStamp.
        /// </summary>
        private Int64 _version;
        
        /// <summary>
        /// SMALLDATETIME
        /// </summary>
        private DateTime _timeStamp;
        /// <summary>
        /// Raised only by Touch.
        /// </summary>
        private Int32 _semanticVersion;
        private Boolean _stub;
        private System.Guid _uuid;
        private string _name;
        private System.Guid _cuid;
        /// <summary>
        /// Holds the text with every line break stored as a single "\n"; the String property does
        /// the conversions.
        /// </summary>
        private string _string;
        private System.Guid _ouid;
        private Int64 _index;
        private Boolean _isHidden;
        /// <summary>
        /// Set by the most recent lifecycle callback and null before any. Remove needs it, and
        /// validators and handlers receive it.
        /// </summary>
        protected ISession _session;
        
        public INamedCode()
        {
        }
        
        /// <summary>
        /// NOEDIT<br />
        /// TIGHTINT
        /// </summary>
        public virtual Int64 Id
        {
            get
            {
                return this._id;
            }
        }
        
        /// <summary>
        /// TIGHTINT
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Int64 Version
        {
            get
            {
                return this._version;
            }
        }
        
        /// <summary>
        /// Changes only the semantic counter, not Version or TimeStamp.
        /// </summary>
        public virtual void Touch()
        {
            this._semanticVersion = (this._semanticVersion + 1);
        }
        
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual Int32 SemanticVersion
        {
            get
            {
                return this._semanticVersion;
            }
        }
        
        public virtual System.Guid Uuid
        {
            get
            {
                return this._uuid;
            }
            set
            {
                this._uuid = value;
            }
        }
        
        /// <summary>
        /// NOEDIT
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Boolean Stub
        {
            get
            {
                return this._stub;
            }
            set
            {
                this._stub = value;
            }
        }
        
        public virtual string Name
        {
            get
            {
                return this._name;
            }
            // Only a real change stamps the time; assigning the same name leaves TimeStamp alone.
            set
            {
                if ((_name != value))
                {
                    _name = value;
                    this.SetTimeStamp();
                }
            }
        }
        
        /// <summary>
        /// NOUPDATE
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Cuid
        {
            get
            {
                return this._cuid;
            }
            // Assigning the current value returns early. OnSave copies Uuid here when no Cuid has
            // been set.
            set
            {
                if ((_cuid == value))
                {
                    return;
                }
                _cuid = value;
            }
        }
        
        /// <summary>
        /// LARGETEXTFORMAT => Undefined
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormat("Undefined")]
        public virtual string String
        {
            // Turns each stored "\n" into Environment.NewLine. The lookbehind skips a "\n" that
            // already follows "\r", so text that still holds CRLF does not become "\r\r\n". On
            // Windows, stored "a\nb" reads as "a\r\nb".
            get
            {
                if ((_string == null))
                {
                    return null;
                }
                return Regex.Replace(_string, "(?<!\r)\n", Environment.NewLine);
            }
            set
            {
                string temp = null;
                if ((value != null))
                {
                    temp = Regex.Replace(value, "\r\n?|\u0085|\u2028|\u2029", "\n");
                }
                if ((_string != temp))
                {
                    _string = temp;
                    this.SetTimeStamp();
                }
            }
        }
        
        public virtual System.Guid Ouid
        {
            get
            {
                return this._ouid;
            }
            set
            {
                this._ouid = value;
            }
        }
        
        public virtual Int64 Index
        {
            get
            {
                return this._index;
            }
            // A negative value is only valid on a hidden entry, and Validate enforces this at
            // delete time or whenever it is called.
            set
            {
                if ((_index != value))
                {
                    _index = value;
                    this.SetTimeStamp();
                }
            }
        }
        
        public virtual Boolean IsHidden
        {
            get
            {
                return this._isHidden;
            }
            // Hiding or unhiding stamps the time; un-hiding an entry with a negative Index makes
            // Validate fail.
            set
            {
                if ((_isHidden != value))
                {
                    _isHidden = value;
                    this.SetTimeStamp();
                }
            }
        }
        
        /// <summary>
        /// Two unsaved entries are equal only when they are the same object; in every other case Id
        /// decides.
        /// </summary>
        public override Boolean Equals(object obj)
        {
            INamedCode item = obj as INamedCode;
            if ((item is null))
            {
                return false;
            }
            if ((this.IsEntityTransient && item.IsEntityTransient))
            {
                // The cast to object gives reference equality instead of recursing into operator
                // == and Equals.
                return (this == (object)item);
            }
            return (this.Id == item.Id);
        }
        
        public static bool operator ==(INamedCode item1, INamedCode item2)
        {
            if ((item1 is null))
            {
                return (item2 is null);
            }
            return item1.Equals(item2);
        }
        
        public static bool operator !=(INamedCode item1, INamedCode item2)
        {
            return !(item1 == item2);
        }
        
        /// <summary>
        /// Combines the semantic entity name with Id, so only Id affects the hash, which matches
        /// Equals for persisted entries.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return String.Concat("Ixtevo.Objectif.Components.EntityComponent.Entities.NamedCode|", this.Id.ToString()).GetHashCode();
        }
        
        public virtual bool IsEntityTransient
        {
            get
            {
                return (Version == 0);
            }
        }
        
        public virtual bool IsEntityPersistent
        {
            get
            {
                return (Version > 0);
            }
        }
        
        public virtual bool IsEntityDeleted
        {
            get
            {
                return (Version < 0);
            }
        }
        
        /// <summary>
        /// Each callback records the acting session before the protected hook runs, so
        /// SetTimeStamp, handlers and validators work against it.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if ((_session != s))
            {
                _session = s;
            }
            this.OnLoad();
        }
        
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if ((_session != s))
            {
                _session = s;
            }
            this.OnSave();
            return LifecycleVeto.NoVeto;
        }
        
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if ((_session != s))
            {
                _session = s;
            }
            this.OnUpdate();
            return LifecycleVeto.NoVeto;
        }
        
        /// <summary>
        /// Version is -1 while OnDelete runs, so IsEntityDeleted is true and SetTimeStamp is inert.
        /// If a hook throws, the previous version is restored and the exception propagates.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if ((_session != s))
            {
                _session = s;
            }
            Int64 previousVersion = _version;
            _version = -1;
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
        
        /// <summary>
        /// Multicast list of validators; a null or empty return means no objection.
        /// </summary>
        private static Func<INamedCode, ISession, string> _validationMethod;
        
        public static Func<INamedCode, ISession, string> ValidationMethod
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
        
        void IValidatable.Validate()
        {
            this.Validate();
        }
        
        protected virtual void OnLoad()
        {
        }
        
        /// <summary>
        /// Fills Uuid and Cuid as FromCodeReference does, then stamps the time before the saved
        /// handlers run, so they see the new TimeStamp.
        /// </summary>
        protected virtual void OnSave()
        {
            if ((_uuid == System.Guid.Empty))
            {
                _uuid = System.Guid.NewGuid();
            }
            if ((_cuid == System.Guid.Empty))
            {
                _cuid = _uuid;
            }
            this.SetTimeStamp();
            if ((SavedMethod != null))
            {
                SavedMethod(_session, this);
            }
        }
        
        /// <summary>
        /// Stamps on every NHibernate update callback, even when no setter changed a tracked
        /// property.
        /// </summary>
        protected virtual void OnUpdate()
        {
            this.SetTimeStamp();
        }
        
        /// <summary>
        /// Validate runs with Version already at -1, so the Index rule is skipped. After the
        /// deleted handlers, the owning code's timestamp is refreshed through the Code getter,
        /// which loads a lazy proxy first. Clearing Code then removes this entry from the code's
        /// NamedCodes collection.
        /// </summary>
        protected virtual void OnDelete()
        {
            this.Validate();
            if ((DeletedMethod != null))
            {
                DeletedMethod(_session, this);
            }
            if ((Code != null))
            {
                Code.SetTimeStamp();
            }
            Code = null;
        }
        
        /// <summary>
        /// Validators are called one by one through the invocation list, because invoking the
        /// multicast Func directly would return only the last message.
        /// </summary>
        public virtual void Validate()
        {
            if ((ValidationMethod != null))
            {
                string validationFailureMessage = string.Empty;
                foreach (Func <INamedCode, ISession, string> validation in ValidationMethod.GetInvocationList())
                {
                    // Messages are appended in registration order. A newline follows a message
                    // whenever earlier text exists, and a null message adds nothing.
                    validationFailureMessage = (validationFailureMessage + (validation(this, _session) + ((string.IsNullOrEmpty(validationFailureMessage) ? "" : Environment.NewLine))));
                }
                if ((string.IsNullOrEmpty(validationFailureMessage) == false))
                {
                    throw new ValidationFailure(validationFailureMessage);
                }
            }
            // This fixed rule runs only after every registered validator has passed. Index -1 with
            // IsHidden false throws; Index -1 hidden, or Index 0 either way, passes; deleted
            // entries are exempt.
            if ((((this.IsEntityDeleted == false) 
                        && ((this.Index < 0) && (this.IsHidden == false)))))
            {
                throw new ValidationFailure("NamedCode must be hidden if index is less than 0.");
            }
        }
        
        /// <summary>
        /// LAZY => INIT<br />
        /// TargetClassKey => NamedCodes<br />
        /// TargetClassNameSingular[EN] => code<br />
        /// TargetClassNamePlural[EN] => codes<br />
        /// Autocomplete => False
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ICode Code
        {
            // Returns the real code instead of an NHibernate proxy, initializing it first, which
            // needs an open session.
            get
            {
                INHibernateProxy proxy = (_code as INHibernateProxy);
                if ((proxy != null))
                {
                    ILazyInitializer lazyLoader = proxy.HibernateLazyInitializer;
                    if (lazyLoader.IsUninitialized)
                    {
                        lazyLoader.Initialize();
                    }
                    return (Ixtevo.Objectif.Components.EntityComponent.Entities.ICode)lazyLoader.GetImplementation();
                }
                return _code;
            }
            // Keeps the two-way link: the old code drops this entry from its NamedCodes before the
            // new code adds it. Assigning the same code does nothing, and null only detaches.
            set
            {
                if ((_code != value))
                {
                    if ((_code != null))
                    {
                        _code.InternalRemoveItemFromNamedCodes(this);
                    }
                    _code = value;
                    if ((_code != null))
                    {
                        _code.InternalAddItemToNamedCodes(this);
                    }
                }
            }
        }
        
        /// <summary>
        /// Deletes through the recorded session only when persisted. New or already-deleted entries
        /// are ignored, and a persisted entry without a session throws.
        /// </summary>
        public virtual void Remove()
        {
            if (this.IsEntityPersistent)
            {
                if ((_session == null))
                {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }
        
        /// <summary>
        /// SMALLDATETIME
        /// </summary>
        public virtual DateTime TimeStamp
        {
            get
            {
                return this._timeStamp;
            }
            // Writes directly, without the deleted check that SetTimeStamp makes.
            set
            {
                this._timeStamp = value;
            }
        }
        
        /// <summary>
        /// Stamps with the current UTC time. A deleted entity (Version below 0) keeps its last
        /// stamp. Setters, OnSave, OnUpdate and the owning side's delete path all call this.
        /// </summary>
        public virtual void SetTimeStamp()
        {
            if ((this.IsEntityDeleted == false))
            {
                _timeStamp = DateTime.UtcNow;
            }
        }
        
        /// <summary>
        /// Adds to the list shared by all instances. Registering the same delegate twice runs it
        /// twice, and RemoveValidationMethod takes out its last occurrence; removing the only one
        /// leaves null.
        /// </summary>
        public static void AddValidationMethod(Func<INamedCode, ISession, string> validationMethod)
        {
            ValidationMethod = ((Func<INamedCode, ISession, string>)(Delegate.Combine(ValidationMethod, validationMethod)));
        }
        
        public static void RemoveValidationMethod(Func<INamedCode, ISession, string> validationMethod)
        {
            ValidationMethod = ((Func<INamedCode, ISession, string>)(Delegate.Remove(ValidationMethod, validationMethod)));
        }
        
        /// <summary>
        /// Handlers called from OnDelete after validation passes, while Code is still set.
        /// </summary>
        private static Action<ISession, INamedCode> _deletedMethod;
        
        public static Action<ISession, INamedCode> DeletedMethod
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
        
        public static void AddDeletedMethod(Action<ISession, INamedCode> deletedMethod)
        {
            DeletedMethod = ((Action<ISession, INamedCode>)(Delegate.Combine(DeletedMethod, deletedMethod)));
        }
        
        public static void RemoveDeletedMethod(Action<ISession, INamedCode> deletedMethod)
        {
            DeletedMethod = ((Action<ISession, INamedCode>)(Delegate.Remove(DeletedMethod, deletedMethod)));
        }
        
        /// <summary>
        /// Handlers reached only through InvokeUpdatedMethods with the changed property name; the
        /// setters here stamp the time but do not call them.
        /// </summary>
        private static Action<ISession, INamedCode, string> _updatedMethod;
        
        public static Action<ISession, INamedCode, string> UpdatedMethod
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
        
        public static void AddUpdatedMethod(Action<ISession, INamedCode, string> updatedMethod)
        {
            UpdatedMethod = ((Action<ISession, INamedCode, string>)(Delegate.Combine(UpdatedMethod, updatedMethod)));
        }
        
        public static void RemoveUpdatedMethod(Action<ISession, INamedCode, string> updatedMethod)
        {
            UpdatedMethod = ((Action<ISession, INamedCode, string>)(Delegate.Remove(UpdatedMethod, updatedMethod)));
        }
        
        /// <summary>
        /// Handlers called at the end of OnSave, after identifiers and TimeStamp are set.
        /// </summary>
        private static Action<ISession, INamedCode> _savedMethod;
        
        public static Action<ISession, INamedCode> SavedMethod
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
        
        public static void AddSavedMethod(Action<ISession, INamedCode> savedMethod)
        {
            SavedMethod = ((Action<ISession, INamedCode>)(Delegate.Combine(SavedMethod, savedMethod)));
        }
        
        public static void RemoveSavedMethod(Action<ISession, INamedCode> savedMethod)
        {
            SavedMethod = ((Action<ISession, INamedCode>)(Delegate.Remove(SavedMethod, savedMethod)));
        }
        
        /// <summary>
        /// Lets callers announce a change to one property by name; nothing happens when no handler
        /// is registered.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if ((UpdatedMethod != null))
            {
                UpdatedMethod(_session, this, propertyName);
            }
        }
    }
}
