/*
 * Stores a named, numbered product schema with its product name and last-upgrade time as an
 * NHibernate entity whose persistence callbacks feed static hook lists shared by every instance.
 * NHibernate's classic ILifecycle callbacks store the active session in _session and then call the
 * protected virtual OnLoad, OnSave, OnUpdate and OnDelete. OnSave and OnDelete run the registered
 * saved, deleted and validation delegates. The sign of _version gives the entity state that
 * Equals, Remove and the IsEntity properties read. Hooks are registered through the static Add and
 * Remove methods and apply to all instances at once.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
/// <summary>
/// Represents a product database schema.
/// </summary>
    [SemanticEntityName("DatabaseSchema")]
    public class DatabaseSchema: ILifecycle, IValidatable
    {
        /// <summary>
        /// Identity compared by Equals and hashed by GetHashCode; it is exposed read-only and
        /// nothing in this class assigns it.
        /// </summary>
        private long _id = 0L;
        /// <summary>
        /// The sign encodes the state: 0 is transient, positive is persistent and negative is
        /// deleted. The only assignment in this class is the temporary -1 written during OnDelete.
        /// </summary>
        private long _version = 0L;
        
        /// <summary>
        /// Counter raised by Touch. It is kept apart from _version, so touching never changes the
        /// transient, persistent or deleted checks.
        /// </summary>
        private int _semanticVersion = 0;
        
        private string _schemaName;
        private long _schemaNumber = 0L;
        /// <summary>
        /// Session taken from the latest lifecycle callback. It is null until NHibernate calls one
        /// of them, and Remove, Validate and every hook invocation use it.
        /// </summary>
        protected NHibernate.ISession _session;
        /// <summary>
        /// Static, so a validator added once runs for every DatabaseSchema. It holds a multicast
        /// delegate that is null while none is registered.
        /// </summary>
        private static Func<DatabaseSchema, ISession, string> _validationMethod;
        private string _productName;
        private DateTime _lastUpgradedAt;
        private static Action<ISession, DatabaseSchema> _deletedMethod;
        private static Action<ISession, DatabaseSchema, string> _updatedMethod;
        private static Action<ISession, DatabaseSchema> _savedMethod;
        public DatabaseSchema()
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
        
        public virtual  string SchemaName
        {
            get { return _schemaName; }
            set { _schemaName = value; }
        }
        public virtual  long SchemaNumber
        {
            get { return _schemaNumber; }
            set { _schemaNumber = value; }
        }
        public virtual DateTime LastUpgradedAt
        {
            get { return _lastUpgradedAt; }
            set { _lastUpgradedAt = value; }
        }
        public override bool Equals(object obj)
        {
            // The as cast plus null check makes null and objects of other types compare unequal
            // instead of throwing.
            DatabaseSchema o = obj as DatabaseSchema;
            if (o == null)
                return false;
            // Unsaved instances all share the default Id, so comparing Ids would make every new
            // object equal to every other; reference identity keeps them distinct.
            if (this.IsEntityTransient && o.IsEntityTransient)
                return ReferenceEquals(this, o);
            return Id == o.Id;
        }
        public static bool operator == (DatabaseSchema item1, DatabaseSchema item2)
        {
                 // The is test fails for a null item1, so the else branch returns true only when
                 // item2 is also null. The object cast avoids recursing into this operator.
                 if (item1 is DatabaseSchema)
	        	      return item1.Equals(item2);
                 else
	        	      return (object)item2 == null;
        }
        public static bool operator != (DatabaseSchema item1, DatabaseSchema item2)
        {
            return !(item1 == item2);
        }
        public override int GetHashCode()
        {
            // The hash depends only on the type-qualified Id; for example, Id 42 hashes the string
            // ending in "DatabaseSchema|42". Transient instances therefore share one hash, which
            // stays consistent with Equals.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema|" + this.Id.ToString()).GetHashCode();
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
            // Every callback refreshes _session, so a later Remove or hook call uses the session
            // that last handled this entity.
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
            // Setting -1 before OnDelete makes IsEntityDeleted true while validators and deleted
            // hooks run. If either throws, the catch restores the earlier version and rethrows, so
            // the entity keeps its former state and NoVeto is never returned.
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
        public static Func<DatabaseSchema, ISession, string> ValidationMethod 
        {
            get { return _validationMethod; }
            // Interlocked.Exchange publishes the new delegate atomically with a full fence, so
            // other threads read either the old list or the new one.
            private set { System.Threading.Interlocked.Exchange<Func<DatabaseSchema, ISession, string>> (ref _validationMethod, value); }
        }
        public static void AddValidationMethod(Func<DatabaseSchema, ISession, string> validationMethod)
        {
            // Combining with a null current value yields just the new delegate. Adding the same
            // delegate twice makes it run twice.
            DatabaseSchema.ValidationMethod = (Func<DatabaseSchema, ISession, string>)Delegate.Combine(DatabaseSchema.ValidationMethod, validationMethod);
        }
        public static void RemoveValidationMethod(Func<DatabaseSchema, ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching entry and yields null once the list is
            // empty, which the null checks before each invocation expect.
            DatabaseSchema.ValidationMethod = (Func<DatabaseSchema, ISession, string>)Delegate.Remove(DatabaseSchema.ValidationMethod, validationMethod);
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
            // The saved delegates get the session captured in ILifecycle.OnSave just before this
            // call.
            if (DatabaseSchema.SavedMethod != null)
                DatabaseSchema.SavedMethod(this._session, this);
        }
        protected virtual void OnUpdate()
        {
        }
        protected virtual void OnDelete()
        {
             // Validation comes first, so a ValidationFailure stops the deleted hooks and, through
             // ILifecycle.OnDelete, rolls _version back.
             this.Validate();
            if (DatabaseSchema.DeletedMethod != null)
                DatabaseSchema.DeletedMethod(this._session, this);
        }
        public virtual void Validate()
        {
            if (DatabaseSchema.ValidationMethod != null)
            {
                string result = string.Empty;
                // The messages are joined with a line break between them.
                foreach (Func<DatabaseSchema, ISession, string> d in DatabaseSchema.ValidationMethod.GetInvocationList().Cast<Func<DatabaseSchema, ISession, string>>())
                    result = result + (string.IsNullOrEmpty(result) ? string.Empty : Environment.NewLine) + d(this, this._session);
                // When every validator returns null or an empty string, result stays empty and
                // nothing is thrown.
                if (!String.IsNullOrEmpty(result))
			        throw new ValidationFailure(result);
            }
        }
        
        public virtual void Remove()
        {
            // Transient or deleted instances are skipped without error; only persistent ones are
            // passed to the session.
            if (this.IsEntityPersistent)
            {
                if (_session == null)
                    throw new Exception("_session is null.");
                _session.Delete(this);
            }
        }
        public virtual string ProductName
        {
            get { return _productName; }
            set { _productName = value; }
        }
        public static Action<ISession, DatabaseSchema> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<ISession, DatabaseSchema>> (ref _deletedMethod, value); }
        }
        public static void AddDeletedMethod(Action<ISession, DatabaseSchema> deletedMethod)
        {
            DatabaseSchema.DeletedMethod = (Action<ISession, DatabaseSchema>)Delegate.Combine(DatabaseSchema.DeletedMethod, deletedMethod);
        }
        public static void RemoveDeletedMethod(Action<ISession, DatabaseSchema> deletedMethod)
        {
            DatabaseSchema.DeletedMethod = (Action<ISession, DatabaseSchema>)Delegate.Remove(DatabaseSchema.DeletedMethod, deletedMethod);
        }
        public static Action<ISession, DatabaseSchema, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<ISession, DatabaseSchema, string>> (ref _updatedMethod, value); }
        }
        public static void AddUpdatedMethod(Action<ISession, DatabaseSchema, string> updatedMethod)
        {
            DatabaseSchema.UpdatedMethod = (Action<ISession, DatabaseSchema, string>)Delegate.Combine(DatabaseSchema.UpdatedMethod, updatedMethod);
        }
        public static void RemoveUpdatedMethod(Action<ISession, DatabaseSchema, string> updatedMethod)
        {
            DatabaseSchema.UpdatedMethod = (Action<ISession, DatabaseSchema, string>)Delegate.Remove(DatabaseSchema.UpdatedMethod, updatedMethod);
        }
        public static Action<ISession, DatabaseSchema> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<ISession, DatabaseSchema>> (ref _savedMethod, value); }
        }
        public static void AddSavedMethod(Action<ISession, DatabaseSchema> savedMethod)
        {
            DatabaseSchema.SavedMethod = (Action<ISession, DatabaseSchema>)Delegate.Combine(DatabaseSchema.SavedMethod, savedMethod);
        }
        public static void RemoveSavedMethod(Action<ISession, DatabaseSchema> savedMethod)
        {
            DatabaseSchema.SavedMethod = (Action<ISession, DatabaseSchema>)Delegate.Remove(DatabaseSchema.SavedMethod, savedMethod);
        }
                      
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // The registered update hooks receive the caller's property name unchanged, along with
            // the captured session.
            if (DatabaseSchema.UpdatedMethod != null)
                DatabaseSchema.UpdatedMethod(this._session, this, propertyName);
        }
    }
}
