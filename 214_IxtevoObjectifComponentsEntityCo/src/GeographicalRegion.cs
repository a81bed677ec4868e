/*
 * Holds one persisted geographical region: its identifiers, version counters, a name, a culture
 * and a default web service access URL, plus the organizations, projects, yearly holidays and
 * users that point to it. Persistence lifecycle and validation go through NHibernate's classic
 * ILifecycle and IValidatable callbacks, which capture the session and drive id generation on save
 * and validation on delete. Optional behaviour is plugged in through static delegates shared by
 * every instance: validators, and save, delete and update handlers. Child lists change only
 * through the protected internal InternalAdd/InternalRemove methods; the public add and remove
 * methods only reassign the child's GeographicalRegion property.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{    [SemanticEntityNameAttribute("GeographicalRegion")]
    public class GeographicalRegion : NHibernate.Classic.ILifecycle, NHibernate.Classic.IValidatable
    {
        //Fields
        /// <summary>
        /// Id of this entity.
        /// </summary>
        private long _id;

        /// <summary>
        /// Optimistic locking version number of this entity.
        /// </summary>
        private long _version;

        /// <summary>
        /// Version number of the semantic part of this entity.
        /// Entities indicating the same version number can be considered to be copies of one object, projected into different databases.
        /// </summary>
        private int _semanticVersion;

        /// <summary>
        /// Cuid of this entity.
        /// </summary>
        private System.Guid _cuid;

        /// <summary>
        /// Uuid of this entity.
        /// </summary>
        private System.Guid _uuid;

        /// <summary>
        /// Stub flag of this entity.
        /// </summary>
        private bool _stub;

        /// <summary>
        /// AlternativeId of this entity.
        /// </summary>
        private System.Guid _ouid;

        /// <summary>
        /// Name of this entity.
        /// </summary>
        private String _name;

        /// <summary>
        /// Culture of this entity.
        /// </summary>
        private String _culture;

        /// <summary>
        /// Backing field of the one property in this class whose setter reports the change through
        /// InvokeUpdatedMethods.
        /// </summary>
        private String _defaultWebserviceAccessUrl;

        /// <summary>
        /// Starts as an empty list, so a new region and its read-only getter never deal with null;
        /// in this class it changes only through InternalAddItemToOrganizations and
        /// InternalRemoveItemFromOrganizations.
        /// </summary>
        private IList<Organization> _organizations = new List<Organization>();

        private IList<Project> _projects = new List<Project>();

        private IList<YearlyHolidays> _yearlyHolidays = new List<YearlyHolidays>();

        /// <summary>
        /// Null until NHibernate calls one of the ILifecycle methods; Remove, Validate and the
        /// plugged-in handlers all read it, so on a region never loaded or saved they get or reject
        /// a null session.
        /// </summary>
        protected NHibernate.ISession _session;

        //Constructors
        public GeographicalRegion()
        {
        }

        #region Id and Version
        /// <summary>
        /// Id of this entity.
        /// </summary>
        public virtual long Id
        {
            // No member of this class writes _id, so a newly constructed region reports 0 here.
            get { return _id; }
        }

        /// <summary>
        /// Optimistic locking version number of this entity.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            // The sign of this value encodes the entity state read by IsEntityTransient,
            // IsEntityPersistent and IsEntityDeleted: 0, above 0 and below 0 respectively.
            get { return _version; }
        }

        /// <summary>
        /// Increments the version number of the semantic part of this entity.
        /// </summary>
        public virtual void Touch()
        {
            // Plain int increment with no range check; it only moves the semantic counter and
            // leaves the optimistic locking Version alone.
            ++_semanticVersion;
        }

        /// <summary>
        /// Semantic version of this entity.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual Int32 SemanticVersion
		{
			get { return _semanticVersion; }
		}
        #endregion

        #region Cuid

        /// <summary>
        /// Cuid property of this entity. 
	    /// Use cuid to identify various versions of the same entity in concurrent databases.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Cuid
        {
            get { return _cuid; }
            set
            {
                // Setting the same value again returns without any write.
                if (_cuid == value)
                    return;

                _cuid = value;
            }
        }

        #endregion

        #region Stub, Uuid, Ouid
        /// <summary>
        /// This entity is a stub. The properties of this entity is not known.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Boolean Stub
        {
            get { return _stub; }
            set
            {
                _stub = value;
            }
        }

        /// <summary>
        /// Unique id of this entity. Readonly. Generated on save.
	    /// This value is unique for ALL entities, ever.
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
        /// Unique id across objects of the same type. Set optionally by the user.
        /// </summary>
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set
            {
                _ouid = value;
            }
        }
        #endregion        

        public virtual String Name
        {
            get { return _name; }
            set
            {
                _name = value;
            }
        }

        public virtual String Culture
        {
            get { return _culture; }
            set
            {
                _culture = value;
            }
        }

        public virtual System.Collections.ObjectModel.ReadOnlyCollection<Organization> Organizations
        {
            get
            {
                // Builds a fresh list on every call, so callers get a snapshot that later adds or
                // removes do not change.
                IList<Organization> newList = new List<Organization>();
                for (int i=0; i<_organizations.Count; i++)
                {
					Organization elem = _organizations[i];
                    // Lazy-loaded elements come back as NHibernate proxies; each is initialized,
                    // which may load it through its session, and replaced by the real object so
                    // callers never see a proxy.
                    NHibernate.Proxy.INHibernateProxy proxy = elem as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        elem = (Organization)initializer.GetImplementation();
                    }
					newList.Add(elem);
                }
                // Wrapping the copy keeps callers from changing the backing list; only the
                // Internal methods may do that.
                return new System.Collections.ObjectModel.ReadOnlyCollection<Organization>(newList);
            }
        }

        public virtual System.Collections.ObjectModel.ReadOnlyCollection<Project> Projects
        {
            get
            {
                IList<Project> newList = new List<Project>();
                for (int i=0; i<_projects.Count; i++)
                {
					Project elem = _projects[i];
                    NHibernate.Proxy.INHibernateProxy proxy = elem as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        elem = (Project)initializer.GetImplementation();
                    }
					newList.Add(elem);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<Project>(newList);
            }
        }

        public virtual System.Collections.ObjectModel.ReadOnlyCollection<YearlyHolidays> YearlyHolidays
        {
            get
            {
                IList<YearlyHolidays> newList = new List<YearlyHolidays>();
                for (int i=0; i<_yearlyHolidays.Count; i++)
                {
					YearlyHolidays elem = _yearlyHolidays[i];
                    NHibernate.Proxy.INHibernateProxy proxy = elem as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        elem = (YearlyHolidays)initializer.GetImplementation();
                    }
					newList.Add(elem);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<YearlyHolidays>(newList);
            }
        }

        public override Boolean Equals(Object obj)
        {
            GeographicalRegion converted = obj as GeographicalRegion;
            if (converted == null)
            {
                return false;
            }
            // Two unsaved regions have no usable Id, so they are equal only when they are the same
            // object.
            if (IsEntityTransient && converted.IsEntityTransient)
            {
                return (object)this == obj;
            }
            else
            {
                // In every other case, including one saved and one unsaved region, equality rests
                // on Id alone; two instances loaded separately with Id 42 compare equal.
                return (Id == converted.Id);
            }
        }

        /// <summary>
        /// Casting to object avoids calling this operator recursively; a null left side equals only
        /// a null right side, otherwise Equals decides.
        /// </summary>
        public static bool operator == (GeographicalRegion item1, GeographicalRegion item2)
        {
            if( (object)item1 != null )
            {
                return item1.Equals(item2);
            }
            else
            {
                return ((object)item2 == null);
            }
        }

        public static bool operator != (GeographicalRegion item1, GeographicalRegion item2)
        {
			return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // The hash depends only on Id: Id 42 hashes the text of the full type name followed by
            // "|42", so regions equal by Id always hash alike.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.GeographicalRegion|" + Id).GetHashCode();
        }

        public virtual Boolean IsEntityTransient
        {
            // Version 0 means never persisted; the value is read through the Version property.
            get { return Version == 0; }
        }

        public virtual Boolean IsEntityPersistent
        {
            get { return Version > 0; }
        }

        public virtual Boolean IsEntityDeleted
        {
            get { return Version < 0; }
        }

        /// <summary>
        /// Each lifecycle callback first stores the session it receives, so the protected hook and
        /// any handler it calls see the current session.
        /// </summary>
        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, Object id)
        {
            if (_session != s)
                _session = s;

            OnLoad();
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            if (_session != s)
                _session = s;

            OnSave();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            if (_session != s)
                _session = s;

            OnUpdate();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
        {
            if (_session != s)
                _session = s;

            // The version is forced to -1 before the hook runs, so IsEntityDeleted is already true
            // for validators and delete handlers, and the RemoveItemFrom methods return early
            // during deletion.
            long previousVersion = _version;
            _version = -1;

            try
            {
                OnDelete();
            }
            catch
            {
                // If validation or a delete handler throws, the old version is put back so the
                // region is not left marked deleted, and the exception still reaches NHibernate.
                _version = previousVersion;
                throw;
            }
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }


				///<summary>
        /// The method that is called to validate.
		/// Use Func so we can combine methods.
	    /// Format is: Method(GeographicalRegion this_, NHibernate.ISession session) {...} Returns: String containing errors.
        ///</summary>
        public static Func<GeographicalRegion, NHibernate.ISession, String> ValidationMethod
        {
            get { return _validationMethod; }
            // The new delegate is published with an atomic exchange; the static field is shared by
            // every GeographicalRegion instance.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        static Func<GeographicalRegion, NHibernate.ISession, String> _validationMethod;

        /// <summary>
        /// Add the specified validation method.
        /// </summary>
        public static void AddValidationMethod(Func<GeographicalRegion, NHibernate.ISession, String> validationMethod)
        {
            // Delegate.Combine appends to the current chain and returns the new delegate alone
            // when the chain was null; adding the same method twice makes it run twice.
            ValidationMethod = (Func<GeographicalRegion, NHibernate.ISession, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Remove the specified validation method.
        /// </summary>
        public static void RemoveValidationMethod(Func<GeographicalRegion, NHibernate.ISession, String> validationMethod)
        {
            // Delegate.Remove drops the last matching entry and yields null once the chain is
            // empty, which Validate treats as nothing to check.
            ValidationMethod = (Func<GeographicalRegion, NHibernate.ISession, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }			
			
        /// <summary>
        /// NHibernate calls this explicit implementation; it forwards to the public virtual
        /// Validate so subclasses and callers share one path.
        /// </summary>
        void NHibernate.Classic.IValidatable.Validate() { Validate(); }

        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// Called from the ILifecycle save callback after the session is stored; an existing Uuid
        /// or Cuid is kept, only empty ones are filled.
        /// </summary>
        protected virtual void OnSave()
                {
			//Update Uuid and Cuid            
            if (_uuid == System.Guid.Empty)
            {
                _uuid = Guid.NewGuid();
            }

            if (_cuid == System.Guid.Empty)
            {
                // A region saved with no Cuid takes its new Uuid as Cuid, so the first copy of an
                // object gets matching ids.
                _cuid = _uuid;
            }


            //Call onsave methods that have been plugged in (by ATG)
            if (SavedMethod != null)
            {
                // Runs after both ids are set, so save handlers can rely on Uuid and Cuid being
                // non-empty.
                SavedMethod(_session, this);
            }
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDelete()
        {
            // Validation runs first with the version already at -1; a failure throws before any
            // delete handler runs.
            Validate();

            //Call ondelete methods that have been plugged in by (by ATG)
            if (DeletedMethod != null)
            {
                // Delete handlers receive the session stored by the delete callback and this
                // region.
                DeletedMethod(_session, this);
            }
        }

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                String validationResult = String.Empty;
                // Calling the combined Func directly would return only the last validator's text,
                // so each validator in the chain is called one by one and every result is kept.
                List<Func<GeographicalRegion, NHibernate.ISession, String>> invocationList = ValidationMethod.GetInvocationList().Cast<Func<GeographicalRegion, NHibernate.ISession, String>>().ToList();
                foreach (Func<GeographicalRegion, NHibernate.ISession, String> validationMethod in invocationList)
                {
                    // A separator is added only after text already exists: results "", "Name
                    // missing" give "Name missing", while "Name missing", "" give "Name missing"
                    // plus a trailing newline, still non-empty. A null result adds nothing.
                    validationResult+=(String.IsNullOrEmpty(validationResult)?"":Environment.NewLine)+validationMethod(this, _session);
                }
                if(!String.IsNullOrEmpty(validationResult))
                {
                    // Any non-empty combined text aborts the operation with NHibernate's
                    // ValidationFailure carrying all messages.
                    throw new NHibernate.Classic.ValidationFailure(validationResult);
                }
            }
		}

        /// <summary>
        /// Explicitly removes the entity from the database.
        /// </summary>
        public virtual void Remove()
        {
            // Unsaved or already deleted regions are ignored, so calling Remove on them does
            // nothing.
            if(this.IsEntityPersistent)
		    {
			    // A persistent region still needs a session captured by a lifecycle callback
			    // before it can be deleted.
			    if (_session == null) throw new Exception("_session is null.");
			    _session.Delete(this);
            }
        }

        
        public virtual void AddItemToYearlyHolidays(YearlyHolidays item)
        {
			// The comparison uses this class's == operator, so a different instance with the same
			// Id counts as already assigned; a null item throws here. The list itself is not
			// touched in this method.
			if(item.GeographicalRegion != this)
			{
				item.GeographicalRegion = this;
			}
        }

        protected internal virtual void InternalAddItemToYearlyHolidays(YearlyHolidays item)
        {
            // Appends without a duplicate check, so calling this twice for one item lists it
            // twice.
            _yearlyHolidays.Add(item);
        }

		
		public virtual void RemoveItemFromYearlyHolidays(YearlyHolidays item)
		{
			// A region being deleted keeps its lists as they are, so removals started by children
			// during deletion change nothing.
			if( this.IsEntityDeleted )
			{
				return;
			}
			else if( item.IsEntityDeleted )
			{
				// A deleted child is dropped from the list directly, and its own
				// GeographicalRegion property is left unchanged.
				InternalRemoveItemFromYearlyHolidays(item);
			}
			else
			{
				// A live child is detached only when it points to this region; this method does
				// not edit _yearlyHolidays itself.
				if(item.GeographicalRegion == this)
				{
					item.GeographicalRegion = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromYearlyHolidays(YearlyHolidays item)
		{
		    // Same guard as the public remove: while this region is deleted the list is not
		    // touched; List.Remove also ignores an item it does not hold.
		    if (!this.IsEntityDeleted)
            {
            _yearlyHolidays.Remove(item);
            }
		}
        /// <summary>
        /// Same scheme as the yearly holidays: only the organization's GeographicalRegion is
        /// assigned here, and the list changes only through InternalAddItemToOrganizations.
        /// </summary>
        public virtual void AddItemToOrganizations(Organization item)
        {
			if(item.GeographicalRegion != this)
			{
				item.GeographicalRegion = this;
			}
        }

        protected internal virtual void InternalAddItemToOrganizations(Organization item)
        {
            _organizations.Add(item);
        }

		
		/// <summary>
		/// Order of checks matters: a deleted region returns first, a deleted organization is
		/// removed from the list directly, and a live one is detached only if it points here.
		/// </summary>
		public virtual void RemoveItemFromOrganizations(Organization item)
		{
			if( this.IsEntityDeleted )
			{
				return;
			}
			else if( item.IsEntityDeleted )
			{
				InternalRemoveItemFromOrganizations(item);
			}
			else
			{
				if(item.GeographicalRegion == this)
				{
					item.GeographicalRegion = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromOrganizations(Organization item)
		{
		    if (!this.IsEntityDeleted)
            {
            _organizations.Remove(item);
            }
		}
        /// <summary>
        /// Assigns the project's GeographicalRegion when it does not already equal this region by
        /// the overloaded comparison; the list is left to InternalAddItemToProjects.
        /// </summary>
        public virtual void AddItemToProjects(Project item)
        {
			if(item.GeographicalRegion != this)
			{
				item.GeographicalRegion = this;
			}
        }

        protected internal virtual void InternalAddItemToProjects(Project item)
        {
            _projects.Add(item);
        }

		
		/// <summary>
		/// Same three-way rule as the other remove methods, applied to projects.
		/// </summary>
		public virtual void RemoveItemFromProjects(Project item)
		{
			if( this.IsEntityDeleted )
			{
				return;
			}
			else if( item.IsEntityDeleted )
			{
				InternalRemoveItemFromProjects(item);
			}
			else
			{
				if(item.GeographicalRegion == this)
				{
					item.GeographicalRegion = null;
				}
			}
		}

		protected internal virtual void InternalRemoveItemFromProjects(Project item)
		{
		    if (!this.IsEntityDeleted)
            {
            _projects.Remove(item);
            }
		}
        
		
		///<summary>
        /// The method that is called when this entity is deleted from the database.
		/// Use Action so we can combine methods.
	    /// Format is: Method(NHibernate.ISession session, GeographicalRegion this_) {...}
		/// Typically used for auxilliary tables.
        ///</summary>
        public static Action<NHibernate.ISession, GeographicalRegion> DeletedMethod
        {
            // Static, so one delete handler chain serves all regions; OnDelete reads it and skips
            // the call when null.
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }
        static Action<NHibernate.ISession, GeographicalRegion> _deletedMethod;

        /// <summary>
        /// Add the specified deleted method.
        /// </summary>
        public static void AddDeletedMethod(Action<NHibernate.ISession, GeographicalRegion> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, GeographicalRegion>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Remove the specified deleted method.
        /// </summary>
        public static void RemoveDeletedMethod(Action<NHibernate.ISession, GeographicalRegion> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, GeographicalRegion>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
			
		
		///<summary>
        /// The method that is called when this entity is updated.
		/// Use Action so we can combine methods.
	    /// Format is: Method(NHibernate.ISession session, GeographicalRegion this_,  String propertyName) {...}
		/// Typically used for auxilliary tables.
        ///</summary>
        public static Action<NHibernate.ISession, GeographicalRegion, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            // Update handlers are called only by InvokeUpdatedMethods, which in this class only
            // the DefaultWebserviceAccessUrl setter triggers.
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }
        static Action<NHibernate.ISession, GeographicalRegion, String> _updatedMethod;

        /// <summary>
        /// Add the specified updated method.
        /// </summary>
        public static void AddUpdatedMethod(Action<NHibernate.ISession, GeographicalRegion, String> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, GeographicalRegion, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Remove the specified updated method.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, GeographicalRegion, String> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, GeographicalRegion, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
		
        ///<summary>
        /// The method that is called when this entity is saved.
		/// Use Action so we can combine methods.
	    /// Format is: Method(NHibernate.ISession session, GeographicalRegion this_) {...}
		/// Typically used for auxilliary tables.
        ///</summary>
        public static Action<NHibernate.ISession, GeographicalRegion> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }
        static Action<NHibernate.ISession, GeographicalRegion> _savedMethod;

        /// <summary>
        /// Add the specified saved method.
        /// </summary>
        public static void AddSavedMethod(Action<NHibernate.ISession, GeographicalRegion> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, GeographicalRegion>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Remove the specified saved method.
        /// </summary>
        public static void RemoveSavedMethod(Action<NHibernate.ISession, GeographicalRegion> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, GeographicalRegion>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Initialized empty like the other child lists; in this class it changes only through
        /// InternalAddItemToUsers and InternalRemoveItemFromUsers.
        /// </summary>
        private IList<User> _users = new List<User>();

        /// <summary>
        /// Returns a proxy-free snapshot of the users, built the same way as the other collection
        /// getters.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<User> Users
        {
            get
            {
                IList<User> newList = new List<User>();
                for (int i=0; i<_users.Count; i++)
                {
					User elem = _users[i];
                    NHibernate.Proxy.INHibernateProxy proxy = elem as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        elem = (User)initializer.GetImplementation();
                    }
					newList.Add(elem);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<User>(newList);
            }
        }

        /// <summary>
        /// Passes the stored session, which may be null on a region not yet seen by NHibernate,
        /// along with the changed property name.
        /// </summary>
        public virtual void InvokeUpdatedMethods(String propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
        }

            public virtual String DefaultWebserviceAccessUrl
        {
            get { return _defaultWebserviceAccessUrl; }
            set
            {
                // The field is written before handlers run, so they read the new URL; the event
                // fires even when the value is unchanged.
                _defaultWebserviceAccessUrl = value;
                InvokeUpdatedMethods("DefaultWebserviceAccessUrl");
            }
        }

        
        /// <summary>
        /// Assigns the user's GeographicalRegion when it differs by the overloaded comparison;
        /// _users is changed only by InternalAddItemToUsers.
        /// </summary>
        public virtual void AddItemToUsers(User item)
        {
			if(item.GeographicalRegion != this)
			{
				item.GeographicalRegion = this;
			}
        }

        protected internal virtual void InternalAddItemToUsers(User item)
        {
            _users.Add(item);
        }

		
		/// <summary>
		/// A deleted region ignores the call, a deleted user is dropped from _users directly, and a
		/// live user pointing here is detached.
		/// </summary>
		public virtual void RemoveItemFromUsers(User item)
		{
			if( this.IsEntityDeleted )
			{
				return;
			}
			else if( item.IsEntityDeleted )
			{
				InternalRemoveItemFromUsers(item);
			}
			else
			{
				if(item.GeographicalRegion == this)
				{
					item.GeographicalRegion = null;
				}
			}
		}

		/// <summary>
		/// Skipped while this region is deleted; otherwise removes the first matching user.
		/// </summary>
		protected internal virtual void InternalRemoveItemFromUsers(User item)
		{
		    if (!this.IsEntityDeleted)
            {
            _users.Remove(item);
            }
		}
            
                    }
}
