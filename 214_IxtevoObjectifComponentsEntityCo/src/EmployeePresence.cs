/*
 * Models an employee presence record as an NHibernate entity that is paired with at most one
 * DatabaseUser and owns a list of EmployeePresenceEntry items. ILifecycle callbacks store the
 * current session and run the protected hooks. Static delegate chains, shared by all instances,
 * supply validation, saved, deleted and updated handlers. The one-to-one DatabaseUser link is kept
 * in step from both ends: the public setter calls DatabaseUser.SetEmployeePresence, while
 * SetDatabaseUser changes only this end. Callers cannot edit the entry list directly: the public
 * add and remove methods go through each entry's EmployeePresence property, and the Internal
 * methods edit the backing list.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Proxy;

    [SemanticEntityName("EmployeePresence")]

    public class EmployeePresence :  
        ILifecycle, IValidatable // generate-entity-statement-auto-implementation-specification
        // end-generate-entity-statement-auto-implementation-specification
    {
        // generate-multi-valued-properties-auto-implementation-specification
        private IList<EmployeePresenceEntry> _employeePresenceEntries = new List<EmployeePresenceEntry>();
        // end-generate-multi-valued-properties-auto-implementation-specification

        private long _id;
        /// <summary>
        /// Stays zero until the record is saved, is positive once persisted, and is set to -1 by
        /// ILifecycle.OnDelete; the IsEntity properties read its sign.
        /// </summary>
        private long _version;
        /// <summary>
        /// Only Touch raises this counter, one step per call.
        /// </summary>
        private int _semanticVersion;
        private Guid _uuid;
        private bool _stub;
        private Guid _ouid;
        /// <summary>
        /// OnSave copies _uuid into this field when it is still empty.
        /// </summary>
        private Guid _cuid;

        /// <summary>
        /// The single DatabaseUser paired with this record. It may hold an NHibernate proxy, which
        /// the getter unwraps.
        /// </summary>
        private DatabaseUser _databaseUser;


        /// <summary>
        /// Every ILifecycle callback rebinds this field. Handlers receive it and Remove deletes
        /// through it, and it stays null until NHibernate loads or saves the instance.
        /// </summary>
        protected ISession _session = null;

        /// <summary>
        /// These chains are static, so registrations apply to all instances, and each chain is null
        /// while empty.
        /// </summary>
        private static Func<EmployeePresence, ISession, string> _validationMethod;
        private static Action<ISession, EmployeePresence> _deletedMethod;
        private static Action<ISession, EmployeePresence> _savedMethod;
        private static Action<ISession, EmployeePresence, string> _updatedMethod;



        public EmployeePresence()
        {
        }

        public virtual long Id
        {
            get { return _id; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Changes only the semantic counter, not _version or the persistence state.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;
        }

		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Uuid
        {
            get { return _uuid; }
            set
            {
                // Assigning the same value is a no-op, and no updated handler runs for identifier
                // changes.
                if (_uuid == value) { return; }
                _uuid = value;
            }
        }

		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set
            {
                if (_ouid == value) { return; }
                _ouid = value;
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Cuid
        {
            get { return _cuid; }
            set
            {
                if (_cuid == value) { return; }
                _cuid = value;
            }
        }


        // generate-multi-valued-properties-auto-implementation-specification
        // RIA-ID -34256ed1-55bd-4c3e-911a-3b2ac60e4e59
        public virtual ReadOnlyCollection<EmployeePresenceEntry> EmployeePresenceEntries
        {
            get
            {
                // Builds a new list on every call, replacing each lazy proxy with its loaded
                // EmployeePresenceEntry, so reading the property forces all uninitialized entries
                // to load. The result is a snapshot: later adds or removes do not appear in it,
                // and it cannot be used to change the backing list.
                var entries = new List<EmployeePresenceEntry>();

                for (var i = 0; i < _employeePresenceEntries.Count; i++)
                {
                    var item = _employeePresenceEntries[i];

                    var proxy = item as INHibernateProxy;
                    
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (EmployeePresenceEntry)initializer.GetImplementation();
                    }

                    entries.Add(item);
                }

                return new ReadOnlyCollection<EmployeePresenceEntry>(entries);
            }
        }
        // end-generate-multi-valued-properties-auto-implementation-specification

        // generate-single-reference-property-auto-implementation-specification
        // RIA-ID -079e28f7-ce8b-463f-a341-06c57e90e773

        public virtual DatabaseUser DatabaseUser
        {
            get
            {
                var proxy = _databaseUser as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    
                    return (DatabaseUser)initializer.GetImplementation();
                }

                return _databaseUser;
            }
            set
            {
                // A deleted record ignores assignment, as does the same value. Otherwise the old
                // user is told to drop its presence before the new one is told to point here.
                // Moving from user A to user B runs A.SetEmployeePresence(null), then
                // B.SetEmployeePresence(this); assigning null runs only the first step.
                if (IsEntityDeleted || _databaseUser == value) { return; }

                if (_databaseUser != null)
                {
                    _databaseUser.SetEmployeePresence(null);
                }
                _databaseUser = value;
                if (value != null)
                {
                    value.SetEmployeePresence(this);
                }
            }
        }
        // end-generate-single-reference-property-auto-implementation-specification
        // generate-entity-statement-auto-implementation-specification
        public override bool Equals(object obj) 
        {
            var item = obj as EmployeePresence;
            if (ReferenceEquals(item, null))
            {
                return false;
            }

            // Unsaved records share Id 0, so two of them are equal only as the same object; in
            // every other case the Ids are compared.
            if (IsEntityTransient && item.IsEntityTransient)
            {
                return ReferenceEquals(this, item);
            }

            return Id == item.Id;
        }

        public static bool operator ==(EmployeePresence item1, EmployeePresence item2)
        {
            // Two nulls are equal, a null never equals an instance, and otherwise Equals decides.
            return ReferenceEquals(item1, null) ? ReferenceEquals(item2, null) : item1.Equals(item2);
        }

		public static bool operator !=(EmployeePresence item1, EmployeePresence item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode() 
		{
			// Combines the class name and Id, such as the text ending in "|7" for Id 7, so it
			// agrees with Equals once saved; every unsaved instance hashes as Id 0.
			return new StringBuilder().Append("Ixtevo.Objectif.Components.EntityComponent.Entities.EmployeePresence|").Append(Id.ToString()).ToString().GetHashCode();
		}

		/// <summary>
		/// Zero means never saved, positive means persisted, and negative means deletion has
		/// started.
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

		void ILifecycle.OnLoad(ISession s, object id) 
		{
			// Rebinding keeps handler calls and Remove on the session NHibernate is using right
			// now.
			if (s != _session) 
			{
				_session = s;
			}
			OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if (s != _session) 
			{
				_session = s;
			}
			OnSave();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			if (s != _session) 
			{
				_session = s;
			}
			OnUpdate();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			if (s != _session) 
			{
				_session = s;
			}
			// Marking the version -1 before OnDelete makes IsEntityDeleted true inside the hooks,
			// which turns the DatabaseUser setter and the entry methods into no-ops. A throwing
			// hook gets the old version back before the exception is rethrown.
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

        public static Func<EmployeePresence, ISession, string> ValidationMethod
        {
        	get { return _validationMethod; }
            // Only the Add and Remove methods assign this, and each new chain is stored in one
            // atomic write.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

		public static void AddValidationMethod(Func<EmployeePresence, ISession, string> validationMethod)
		{
			// Delegate.Combine appends the handler and ignores null; adding the same handler twice
			// makes it run twice.
			ValidationMethod = (Func<EmployeePresence, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<EmployeePresence, ISession, string> validationMethod)
		{
			// Delegate.Remove takes out the last matching occurrence, and the chain becomes null
			// when none are left.
			ValidationMethod = (Func<EmployeePresence, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static Action<ISession, EmployeePresence> DeletedMethod
		{
        	get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<ISession, EmployeePresence> deletedMethod)
		{
			DeletedMethod = (Action<ISession, EmployeePresence>) Delegate.Combine (DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<ISession, EmployeePresence> deletedMethod)
		{
			DeletedMethod = (Action<ISession, EmployeePresence>) Delegate.Remove (DeletedMethod, deletedMethod);
		}

		public static Action<ISession, EmployeePresence> SavedMethod
		{
        	get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<ISession, EmployeePresence> savedMethod)
		{
			SavedMethod = (Action<ISession, EmployeePresence>) Delegate.Combine (SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<ISession, EmployeePresence> savedMethod)
		{
			SavedMethod = (Action<ISession, EmployeePresence>) Delegate.Remove (SavedMethod, savedMethod);
		}

		public static Action<ISession, EmployeePresence, string> UpdatedMethod
		{ 
		      get{return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static void AddUpdatedMethod(Action<ISession, EmployeePresence, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, EmployeePresence, string>) Delegate.Combine (UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<ISession, EmployeePresence, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, EmployeePresence, string>) Delegate.Remove (UpdatedMethod, updatedMethod);
		}

		public virtual void InvokeUpdatedMethods(string propertyName)
		{
            // Handlers get the current session, possibly null, and the name passed in; no setter
            // in this class calls this method.
            if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
		}

		void IValidatable.Validate()
		{
			// The IValidatable entry point forwards to the public Validate, so both routes use the
			// same handlers.
			Validate();
		}

		protected virtual void OnLoad() 
		{		
        }

		protected virtual void OnSave() 
		{
			// The first save assigns a new Uuid when none was set and defaults Cuid to it. The
			// saved handlers run afterwards, so they see both identifiers.
			if (_uuid.Equals(Guid.Empty)) _uuid = Guid.NewGuid();
            if (_cuid.Equals(Guid.Empty)) _cuid = _uuid;
	        if (SavedMethod != null) SavedMethod(_session, this);
		}

		protected virtual void OnUpdate() 
		{
		}

		protected virtual void OnDelete() 
		{
			// Validation comes first, so a failing validator stops the delete before any handler
			// runs or the link changes. The user is only asked to drop its presence when it is not
			// itself being deleted. The field is cleared directly, because the public setter would
			// return early once IsEntityDeleted is true.
			Validate();

			if (DeletedMethod != null) DeletedMethod(_session, this);

            if (_databaseUser != null && !_databaseUser.IsEntityDeleted)
            {
                _databaseUser.SetEmployeePresence(null);
            }

            _databaseUser = null;
		}

		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				var validationErrors = string.Empty;
                // Each handler is called separately, and non-empty results are joined with
                // Environment.NewLine. If "A" and "B" come back, the text is "A", a newline, "B",
                // and any non-empty result throws ValidationFailure.
                foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<EmployeePresence, ISession, string>>())
                {
			        validationErrors += (string.IsNullOrEmpty(validationErrors) ? "" : Environment.NewLine) + validationMethod(this, _session);
                }

				if (!string.IsNullOrEmpty(validationErrors)) 
				{
					throw new ValidationFailure(validationErrors);
				}
			}
		}

        public virtual void Remove()
        {
            // Transient or already deleted records are skipped silently. For a persistent record,
            // the session's Delete leads NHibernate into ILifecycle.OnDelete above.
            if (IsEntityPersistent)
            {
                if (_session == null) { throw new Exception("_session is null."); }
                _session.Delete(this);
            }
        }

        /// <summary>
        /// Changes only this end of the link and, unlike the public setter, has no IsEntityDeleted
        /// check. Null simply clears the field without telling the old user. For a different user,
        /// the field switches first, and the old user is cleared only if it is alive and still
        /// points here. With the record on A, SetDatabaseUser(B) stores B and calls
        /// A.SetEmployeePresence(null) only when A.EmployeePresence equals this record.
        /// </summary>
        protected internal virtual void SetDatabaseUser(DatabaseUser item)
        {
            if (item == null)
            {
                _databaseUser = null;
                return;
            }

            if (item != _databaseUser)
            {
                var foreign = _databaseUser;
                _databaseUser = item;
                if (foreign != null && !foreign.IsEntityDeleted && Equals(foreign.EmployeePresence))
                {
                    // This item still refers to the deleted item.
                    // Since the item has been replaced, it's safe to nullify
                    // the reference.
                    foreign.SetEmployeePresence(null);
                }
            }
        }


        // generate-multi-valued-properties-auto-implementation-specification
        // RIA-ID -185b3e13-380c-42bc-a92e-9926a533d8c1
        public virtual void AddItemToEmployeePresenceEntries(EmployeePresenceEntry item)
		{
            // Adds only by pointing the entry at this record through its EmployeePresence
            // property; this method does not touch the list. An entry already pointing here is
            // left alone, and a null item throws when its property is read.
            if (item.EmployeePresence != this)
            {
                item.EmployeePresence = this;
            }
		}
        // end-generate-multi-valued-properties-auto-implementation-specification

        // generate-multi-valued-properties-auto-implementation-specification
        // RIA-ID -11c7de43-85cf-4813-b316-d4cb6ba39d9f
        protected internal virtual void InternalAddItemToEmployeePresenceEntries(EmployeePresenceEntry item)
        {
            // Appends with no null or duplicate check, so the same entry can appear twice if this
            // is called twice for it.
            _employeePresenceEntries.Add(item);
        }
        // end-generate-multi-valued-properties-auto-implementation-specification

        // generate-multi-valued-properties-auto-implementation-specification
        // RIA-ID -8efea7d8-986a-40bd-9764-4b928e57cad9
        public virtual void RemoveItemFromEmployeePresenceEntries(EmployeePresenceEntry item)
        {
            // A deleted record ignores removals. A deleted entry is taken straight out of the
            // list, skipping its property path. Otherwise the entry's EmployeePresence is cleared
            // only when it still points here, so removing an entry that belongs elsewhere does
            // nothing.
            if (IsEntityDeleted) {
                return;
            }

            if (item.IsEntityDeleted)
            {
                // This is a very special case that usually does not happen unless
                // NHibernate attempts to cascade delete.
                InternalRemoveItemFromEmployeePresenceEntries(item);
                return;
            }

            if (item.EmployeePresence == this)
            {
                item.EmployeePresence = null;
            }
        }
        // end-generate-multi-valued-properties-auto-implementation-specification

        // generate-multi-valued-properties-auto-implementation-specification
        // RIA-ID -947b3a96-1390-427f-8a86-71c2a79eb5d2
        protected internal virtual void InternalRemoveItemFromEmployeePresenceEntries(EmployeePresenceEntry item)
        {
            // Removal is skipped while this record is deleted. Removing an entry that is not in
            // the list changes nothing.
            if (!IsEntityDeleted)
            {
                _employeePresenceEntries.Remove(item);
            }
        }
        // end-generate-multi-valued-properties-auto-implementation-specification
        // end-generate-entity-statement-auto-implementation-specification
    }
}
