/*
 * Maps one year's holiday calendar, held as iCal text, to a geographical region as an NHibernate
 * entity. NHibernate's classic lifecycle interface calls the explicit
 * OnLoad/OnSave/OnUpdate/OnDelete members, which capture the session and forward to protected
 * virtual hooks. On save the hooks assign missing identifiers and run saved handlers; on delete
 * they validate, run deleted handlers and detach the item from its region. Static multicast
 * delegates for validation, saved, deleted and updated events are shared by all instances and are
 * swapped with Interlocked. The sign of the version tells transient, persistent and deleted apart,
 * and equality switches from reference identity to Id once the entity is no longer transient.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    
    
    /// <summary>
    /// Per year holiday events for a geographical region, stored as an iCal calendar.
    /// </summary>
    [SemanticEntityName("YearlyHolidays")]
    public class YearlyHolidays : NHibernate.Classic.ILifecycle, NHibernate.Classic.IValidatable
    {
        /// <summary>
        /// No member here assigns this; Equals and GetHashCode compare on it.
        /// </summary>
        private long _id;
        
        /// <summary>
        /// A value of 0 means transient, above 0 persistent and below 0 deleted; OnDelete sets it
        /// to -1.
        /// </summary>
        private long _version;
        
        /// <summary>
        /// Counter raised only by Touch and kept apart from _version, so bumping it never changes
        /// the transient or persistent state.
        /// </summary>
        private int _semanticVersion;
        
        /// <summary>
        /// If still Guid.Empty when the entity is first saved, OnSave fills it with a new Guid.
        /// </summary>
        private System.Guid _uuid;
        
        private bool _stub;
        
        /// <summary>
        /// If still Guid.Empty at save time, OnSave copies the Uuid into it.
        /// </summary>
        private System.Guid _cuid;
        
        private long _year;
        
        private string _holidaysAsICal;
        
        private System.Guid _ouid;
        
        private GeographicalRegion _geographicalRegion;
        
        /// <summary>
        /// Holds the last session handed to any lifecycle callback; Remove, Validate and the
        /// handler delegates all use it, so it stays null until NHibernate has called one of them.
        /// </summary>
        protected NHibernate.ISession _session;
        
        public YearlyHolidays()
        {
        }
        
        public virtual long Id
        {
            get
            {
                return this._id;
            }
        }
        
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual long Version
        {
            get
            {
                return this._version;
            }
        }
        
        /// <summary>
        /// Raises only the semantic counter, leaving _version and the entity's lifecycle state
        /// unchanged.
        /// </summary>
        public virtual void Touch()
        {
            this._semanticVersion++;
        }
        
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        protected internal virtual int SemanticVersion
        {
            get
            {
                return this._semanticVersion;
            }
        }
        
        public virtual long Year
        {
            get
            {
                return this._year;
            }
            set
            {
                this._year = value;
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual bool Stub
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

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid Cuid
        {
            get
            {
                return this._cuid;
            }
            set
            {
                if ((this._cuid == value))
                {
                    return;
                }
                this._cuid = value;
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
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
        
        [LargeTextFormat("Undefined")]
        public virtual string HolidaysAsICal
        {
            get
            {
                return this._holidaysAsICal;
            }
            set
            {
                this._holidaysAsICal = value;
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
        
        public virtual GeographicalRegion GeographicalRegion
        {
            get
            {
                // If the field holds an NHibernate lazy proxy, this loads it when needed and
                // returns the real object, so callers never get the proxy itself.
                if ((this._geographicalRegion is NHibernate.Proxy.INHibernateProxy proxy))
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return ((GeographicalRegion)(initializer.GetImplementation()));
                }
                return this._geographicalRegion;
            }
            set
            {
                // Acts only when the new region differs from the current one, so assigning the
                // same region does not remove and re-add this item.
                if ((this._geographicalRegion == value) == false)
                {
                    if ((this._geographicalRegion != null))
                    {
                        // Takes this item out of the old region's collection first so it is never
                        // listed under two regions; for example, a move from A to B runs A's
                        // remove, sets the field, then runs B's add.
                        this._geographicalRegion.InternalRemoveItemFromYearlyHolidays(this);
                    }
                    this._geographicalRegion = value;
                    // Assigning null stops after the removal, leaving the item attached to no
                    // region.
                    if ((this._geographicalRegion != null))
                    {
                        this._geographicalRegion.InternalAddItemToYearlyHolidays(this);
                    }
                }
            }
        }
        
        /// <summary>
        /// Determines whether the specified object is equal to the current
        /// object using persistent identity if self is persisted or
        /// reference identity if self is transient
        /// </summary>
        /// <param name="obj">The <see cref="object"/> instance to compare with the current object.</param>
        /// <returns>True if the specified object is equal to the current object; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // Two unsaved instances are equal only if they are the same object; if either one is
            // persisted, the Ids are compared instead, so a transient and a persisted instance are
            // equal only when their Ids match.
            YearlyHolidays other = (obj as YearlyHolidays);
            if ((object.ReferenceEquals(null, other) == true))
            {
                return false;
            }
            if ((this.IsEntityTransient && other.IsEntityTransient))
            {
                return object.ReferenceEquals(this, other);
            }
            else
            {
                return ((this.Id == other.Id));
            }
        }
        
        public static bool operator ==(YearlyHolidays item1, YearlyHolidays item2)
        {
            // A null left side is handled here because Equals cannot be called on it; null == null
            // gives true.
            if ((object.ReferenceEquals(null, item1) == false))
            {
                return item1.Equals(item2);
            }
            else
            {
                return object.ReferenceEquals(null, item2);
            }
        }
        
        public static bool operator !=(YearlyHolidays item1, YearlyHolidays item2)
        {
            return (item1 == item2 != true);
        }
        
        public override int GetHashCode()
        {
            // Prefixing the type name keeps the hash apart from other entities' hashes built the
            // same way; it reads Id at call time.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.YearlyHolidays|" + this.Id).GetHashCode();
        }
        
        public virtual bool IsEntityTransient
        {
            get
            {
                return (this.Version == 0);
            }
        }
        
        public virtual bool IsEntityPersistent
        {
            get
            {
                return (0 < this.Version);
            }
        }
        
        public virtual bool IsEntityDeleted
        {
            get
            {
                return (this.Version < 0);
            }
        }
        
        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            // Keeps the newest session so later Remove and handler calls run against the session
            // NHibernate is using now.
            if ((object.ReferenceEquals(this._session, s) == false))
            {
                this._session = s;
            }
            this.OnLoad();
        }
        
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            if ((object.ReferenceEquals(this._session, s) == false))
            {
                this._session = s;
            }
            this.OnSave();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
        
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            if ((object.ReferenceEquals(this._session, s) == false))
            {
                this._session = s;
            }
            this.OnUpdate();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
        
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
        {
            if ((object.ReferenceEquals(this._session, s) == false))
            {
                this._session = s;
            }
            // The version is set to -1 before the hook runs, so IsEntityDeleted is already true
            // inside OnDelete and the deleted handlers.
            long previousVersion = this._version;
            this._version = -1;
            try
            {
                this.OnDelete();
            }
            catch
            {
                // If validation or a handler throws, the old version comes back before the
                // exception is rethrown, so the entity does not look deleted after a failed
                // delete.
                this._version = previousVersion;
                throw;
            }
            // Deletion is never vetoed here; any objection has to come as an exception, such as
            // ValidationFailure from Validate.
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
        
        /// <summary>
        /// Static, so one validation chain applies to every YearlyHolidays instance.
        /// </summary>
        private static System.Func<YearlyHolidays, NHibernate.ISession, string> _validationMethod;
        
        public static System.Func<YearlyHolidays, NHibernate.ISession, string> ValidationMethod
        {
            get
            {
                // Volatile.Read makes each reader see the delegate most recently published by the
                // setter.
                return System.Threading.Volatile.Read(ref _validationMethod);
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        public static void AddValidationMethod(System.Func<YearlyHolidays, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Combine appends to the existing invocation list; when no method is
            // registered yet, the result is just the new delegate.
            ValidationMethod = ((System.Func<YearlyHolidays, NHibernate.ISession, string>)(System.Delegate.Combine(ValidationMethod, validationMethod)));
        }
        
        public static void RemoveValidationMethod(System.Func<YearlyHolidays, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence, leaves the chain as it is when
            // nothing matches, and yields null when the last method goes.
            ValidationMethod = ((System.Func<YearlyHolidays, NHibernate.ISession, string>)(System.Delegate.Remove(ValidationMethod, validationMethod)));
        }
        
        void NHibernate.Classic.IValidatable.Validate()
        {
            // Forwards to the virtual Validate so that overrides also run when NHibernate
            // validates the entity.
            this.Validate();
        }
        
        /// <summary>
        /// Called when an entity has been loaded.
        /// </summary>
        protected virtual void OnLoad()
        {
        }
        
        /// <summary>
        /// Called when the entity is about to be saved.
        /// </summary>
        protected virtual void OnSave()
        {
            // The Uuid has to be set before the Cuid check below, because an empty Cuid is filled
            // from the Uuid; in the other order it would copy Guid.Empty.
            if ((this._uuid == System.Guid.Empty))
            {
                this._uuid = System.Guid.NewGuid();
            }
            if ((this._cuid == System.Guid.Empty))
            {
                this._cuid = this._uuid;
            }
            // Saved handlers receive the session captured by ILifecycle.OnSave just before this
            // hook ran.
            if ((_savedMethod != null))
            {
                _savedMethod(this._session, this);
            }
        }
        
        /// <summary>
        /// Called when the entity is about to be updated.
        /// </summary>
        protected virtual void OnUpdate()
        {
        }
        
        /// <summary>
        /// Called when the entity is about to be deleted.
        /// </summary>
        protected virtual void OnDelete()
        {
            // Validation runs before the deleted handlers, so a ValidationFailure stops the delete
            // before any handler or region change happens.
            this.Validate();
            if ((_deletedMethod != null))
            {
                _deletedMethod(this._session, this);
            }
            // Going through the property setter also removes this item from the region's
            // YearlyHolidays collection.
            this.GeographicalRegion = null;
        }
        
        /// <summary>
        /// Performs validation of the entity's state.
        /// </summary>
        public virtual void Validate()
        {
            if ((ValidationMethod != null))
            {
                string validationResult = string.Empty;
                // Each delegate is called on its own so that every handler's message is kept;
                // calling the multicast delegate directly would return only the last one.
                foreach (System.Func<YearlyHolidays, NHibernate.ISession, string> item in ValidationMethod.GetInvocationList().Cast<System.Func<YearlyHolidays, NHibernate.ISession, string>>())
			    {
                    // Messages are joined with a newline only after the text so far is non-empty;
                    // handler results "A", "" and "B" give "A", then "A" plus a newline, then "A",
                    // two newlines and "B". If every handler returns null or an empty string, the
                    // result stays empty.
                    validationResult = (validationResult + ((string.IsNullOrEmpty(validationResult) ? "" : System.Environment.NewLine) + item(this, this._session)));
			    }
                if ((string.IsNullOrEmpty(validationResult) == false))
                {
                    // Any non-empty combined text aborts the operation with a ValidationFailure
                    // that carries all messages.
                    throw new NHibernate.Classic.ValidationFailure(validationResult);
                }
            }
        }
        
        /// <summary>
        /// Removes this entity permanently.
        /// </summary>
        public virtual void Remove()
        {
            // Transient and deleted entities are ignored without an error; only a persisted one is
            // handed to the session.
            if (this.IsEntityPersistent)
            {
                if ((this._session == null))
                {
                    // The session is set only by a lifecycle callback, so a persisted instance
                    // that never went through one cannot be removed this way.
                    throw new System.Exception("_session is null.");
                }
                // Deleting through the session leads NHibernate to the ILifecycle.OnDelete path
                // above, which validates and runs the deleted handlers.
                this._session.Delete(this);
            }
        }

        /// <summary>
        /// Static chain run from OnDelete with the current session and the entity being deleted.
        /// </summary>
        private static System.Action<NHibernate.ISession, YearlyHolidays> _deletedMethod;
        
        public static System.Action<NHibernate.ISession, YearlyHolidays> DeletedMethod
        {
            get
            {
                return System.Threading.Volatile.Read(ref _deletedMethod);
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }
        
        public static void AddDeletedMethod(System.Action<NHibernate.ISession, YearlyHolidays> deletedMethod)
        {
            DeletedMethod = ((System.Action<NHibernate.ISession, YearlyHolidays>)(System.Delegate.Combine(DeletedMethod, deletedMethod)));
        }
        
        public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, YearlyHolidays> deletedMethod)
        {
            DeletedMethod = ((System.Action<NHibernate.ISession, YearlyHolidays>)(System.Delegate.Remove(DeletedMethod, deletedMethod)));
        }

        /// <summary>
        /// Run only through InvokeUpdatedMethods; ILifecycle.OnUpdate does not call it.
        /// </summary>
        private static System.Action<NHibernate.ISession, YearlyHolidays, string> _updatedMethod;
        
        public static System.Action<NHibernate.ISession, YearlyHolidays, string> UpdatedMethod
        {
            get
            {
                return System.Threading.Volatile.Read(ref _updatedMethod);
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        
        public static void AddUpdatedMethod(System.Action<NHibernate.ISession, YearlyHolidays, string> updatedMethod)
        {
            UpdatedMethod = ((System.Action<NHibernate.ISession, YearlyHolidays, string>)(System.Delegate.Combine(UpdatedMethod, updatedMethod)));
        }
        
        public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, YearlyHolidays, string> updatedMethod)
        {
            UpdatedMethod = ((System.Action<NHibernate.ISession, YearlyHolidays, string>)(System.Delegate.Remove(UpdatedMethod, updatedMethod)));
        }

        /// <summary>
        /// Static chain run from OnSave after the identifiers have been filled in.
        /// </summary>
        private static System.Action<NHibernate.ISession, YearlyHolidays> _savedMethod;
        
        public static System.Action<NHibernate.ISession, YearlyHolidays> SavedMethod
        {
            get
            {
                return System.Threading.Volatile.Read(ref _savedMethod);
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        
        public static void AddSavedMethod(System.Action<NHibernate.ISession, YearlyHolidays> savedMethod)
        {
            SavedMethod = ((System.Action<NHibernate.ISession, YearlyHolidays>)(System.Delegate.Combine(SavedMethod, savedMethod)));
        }
        
        public static void RemoveSavedMethod(System.Action<NHibernate.ISession, YearlyHolidays> savedMethod)
        {
            SavedMethod = ((System.Action<NHibernate.ISession, YearlyHolidays>)(System.Delegate.Remove(SavedMethod, savedMethod)));
        }
        
        /// <summary>Helper method to trigger memberchanged notifications.</summary>
        /// <param name="propertyName">The names of the property which caused the update of the source object.</param>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Does nothing when no handler is registered; the session passed along is null if no
            // lifecycle callback has run yet.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }
    }
}
