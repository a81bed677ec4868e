namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
    using System;
    using NHibernate;
    using NHibernate.Classic;
    using System.Linq;
    using NHibernate.Proxy;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
        
    /// <summary>
    /// A total sum of a component cost.
    /// </summary>
    [SemanticEntityName("ActivityCost")]
    public class ActivityCost : IValidatable, ILifecycle {

     /// <summary>
     /// Zero until NHibernate assigns the key, so unsaved instances all share Id 0 and compare by
     /// reference instead.
     /// </summary>
     private long _id;
     /// <summary>
     /// Doubles as the entity state flag: 0 means transient, above 0 persistent, and -1 is written
     /// by OnDelete to mark deletion.
     /// </summary>
     private long _version;
     private int _semanticVersion;
     private Boolean _stub;
     private System.Guid _cuid;
     private System.Guid _uuid;
     private string _name;
     private System.Guid _ouid;
     private double _plannedCosts;
     private double _actualCosts;
     private System.Nullable<DateTime> _registrationDate;
     private ProjectUser _projectUser;
     private Activity _activity;
     /// <summary>
     /// Captured from whichever session last raised a lifecycle callback; stays null for instances
     /// never loaded, saved, updated or deleted, and the hooks then receive a null session.
     /// </summary>
     protected ISession _session;
     /// <summary>
     /// Static, so every hook registered here applies to all ActivityCost instances in the process;
     /// each delegate may hold several targets combined with +=.
     /// </summary>
     private static Func<ActivityCost, ISession, string> _validationMethod;
     private static Action<ISession, ActivityCost> _deletedMethod;
     private static Action<ISession, ActivityCost, string> _updatedMethod;
     private static Action<ISession, ActivityCost> _savedMethod;
        /// <summary>
        /// Hidden constructor.
        /// </summary>
        public ActivityCost() {
            
            
        }

        /// <summary>
        /// Primary key, auogenerated.
        /// </summary>
        public virtual long Id {
            get { return _id; }
        }

        /// <summary>
        /// Used by framework
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual long Version {
            get { return _version; }
        }

        /// <summary>
        /// Incr√©mente la version s√©mantique.
        /// </summary>
        public virtual void Touch ()
        {
            // Only bumps the in-memory counter; no update hook fires, so listeners learn of it
            // only once the entity is persisted.
            ++_semanticVersion;
        }

        /// <summary>
        /// Version s√©mantique.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual bool Stub {
            get { return _stub; }
            set { _stub = value; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid Uuid
        {
            get {
                return _uuid;
            }
            set
            {
                
                _uuid = value;
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid Cuid
        {
            get {
                return _cuid;
            }
            set
            {
                // Assigning the same value returns early; since no hook is raised in either case,
                // this only skips a redundant write.
                if(_cuid == value)
                {
                    return;
                }
                

                _cuid = value;
                
            }
        }

        /// <summary>
        /// Component name.
        /// </summary>
        public virtual string Name
        {
            get {
                return _name;
            }
            set
            {
                
                _name = value;
                
                // Fires after the field changes, so an update hook reads the new value; it runs on
                // every assignment, including one with an unchanged value.
                InvokeUpdatedMethods("Name");
            }
        }

        /// <summary>
        /// Total planned costs based on budget.
        /// </summary>
        [NumberFormat("Currency")]
        public virtual double PlannedCosts
        {
            get {
                return _plannedCosts;
            }
            set
            {
                
                _plannedCosts = value;
                
                InvokeUpdatedMethods("PlannedCosts");
            }
        }

        /// <summary>
        /// OUID from Project21 Link
        /// </summary>
        public virtual System.Guid Ouid
        {
            get {
                return _ouid;
            }
            set
            {
                
                // Unlike Name and the cost fields, Ouid changes raise no update hook.
                _ouid = value;
                
            }
        }

        /// <summary>
        /// Total actual costs for the project so far.
        /// </summary>
        [NumberFormat("Currency")]
        public virtual double ActualCosts
        {
            get {
                return _actualCosts;
            }
            set
            {
                
                _actualCosts = value;
                
                InvokeUpdatedMethods("ActualCosts");
            }
        }

        public virtual System.Nullable<DateTime> RegistrationDate
        {
            get {
                return _registrationDate;
            }
            set
            {
                
                _registrationDate = value;
                
                InvokeUpdatedMethods("RegistrationDate");
            }
        }

    /// <summary>
    /// Assigned user
    /// </summary>
    /// <remarks>
    /// Many to One
    /// </remarks>
    public virtual ProjectUser ProjectUser
    {
        get
        {
            // A lazy proxy is unwrapped so callers get the concrete ProjectUser and type checks or
            // casts on the result behave as on a real entity.
            var o = (_projectUser as INHibernateProxy);

            if (o != null)
            {
                var initializer = o.HibernateLazyInitializer;

                if (initializer.IsUninitialized)
                {
                    // Initializing needs the owning session to still be open; on a detached proxy
                    // NHibernate throws here instead of returning.
                    initializer.Initialize();
                }

                return (ProjectUser)initializer.GetImplementation();
            }
            return _projectUser;
        }

        set
        {	
    		// Goes through the overloaded != operator, which compares by Id for saved entities, so
    		// switching to another instance with the same Id leaves the reference and the inverse
    		// collections untouched.
    		if(_projectUser != value)
            {
                if (_projectUser != null)
                {
                    // The old user drops this cost from its collection before the reference moves,
                    // which keeps both sides of the many-to-one in step.
                    _projectUser.InternalRemoveItemFromActivityCosts(this);
                }
                

                _projectUser = value;

                if (_projectUser != null)
                {
                    // Runs after the field is assigned, so the new owner already sees this cost
                    // pointing back at it.
                    _projectUser.InternalAddItemToActivityCosts(this);
                }
			}
        }
    }

    /// <summary>
    /// Activity
    /// </summary>
    /// <remarks>
    /// Many to One
    /// </remarks>
    public virtual Activity Activity
    {
        get
        {
            var o = (_activity as INHibernateProxy);

            if (o != null)
            {
                var initializer = o.HibernateLazyInitializer;

                if (initializer.IsUninitialized)
                {
                    initializer.Initialize();
                }

                return (Activity)initializer.GetImplementation();
            }
            return _activity;
        }

        set
        {	
    		// Same rule as ProjectUser: equality is by Id once persisted, so an equal-Id instance
    		// is not swapped in.
    		if(_activity != value)
            {
                if (_activity != null)
                {
                    _activity.InternalRemoveItemFromActivityCosts(this);
                }
                

                _activity = value;

                if (_activity != null)
                {
                    _activity.InternalAddItemToActivityCosts(this);
                }
			}
        }
    }

        /// <summary>
        /// Calculates normal equality
        /// </summary>
        public override bool Equals(object obj)
        {
            ActivityCost item = (obj as ActivityCost);

            if ((object)item == null)
            {
                return false;
            }
            // Two unsaved entities both carry Id 0, so they would all match on Id; reference
            // identity keeps them apart. A saved and an unsaved one fall through to the Id check
            // and differ unless the saved one has Id 0.
            if (IsEntityTransient && item.IsEntityTransient)
            {
                return object.ReferenceEquals(this, item);
            }

            return Id == item.Id;
        }

        /// <summary>
        /// Equality operator given nullity checks
        /// </summary>
        public static bool operator ==(ActivityCost item1, ActivityCost item2)
        {
            // Null on the left is equal only to null on the right; otherwise the Equals rules
            // apply.
            return !object.ReferenceEquals(item1, null) ? item1.Equals(item2) : object.ReferenceEquals(item2, null);
        }

        /// <summary>
        /// InEquality operator given nullity checks
        /// </summary>
        public static bool operator !=(ActivityCost item1, ActivityCost item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Default hashcode funciton based on type and id of element
        /// </summary>
        public override int GetHashCode()
        {
            // Derived from Id, so the hash changes when a transient entity is saved; an entity
            // held in a hash set or dictionary key before saving is no longer found there
            // afterwards.
            return ("Ixtevo.Objectif.Components.ISIComponent.IsKernel20.ActivityCost|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// True if entity exists only in memory, not saved to database
        /// </summary>
        public virtual bool IsEntityTransient
        {
            // Relies on NHibernate setting the version above 0 once a row is written.
            get { return Version == 0; }
        }

        /// <summary>
        /// True if theentity is saved to anexisting row in database
        /// </summary>
        public virtual bool IsEntityPersistent
        {
            get { return Version > 0; }
        }

        /// <summary>
        /// True if entity is delted via Remove() method
        /// </summary>
        public virtual bool IsEntityDeleted
        {
            get { return Version < 0; }
        }




        /// <summary>
        /// NHibernate internal lifecycle cycle callback.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id) {

            // Rebinds the cached session so hooks and Remove use the session that loaded the
            // entity.
            if (!ReferenceEquals(_session, s))
                _session = s;

            OnLoad();
        }
        
        /// <summary>
        /// NHibernate internal lifecycle cycle callback. Should not be used programmatically.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s) {

            if (!ReferenceEquals(_session, s))
                _session = s;

            OnSave();

            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// NHibernate internal lifecycle cycle callback. Should not be used programmatically.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s) {

            if (!ReferenceEquals(_session, s))
                _session = s;

            OnUpdate();

            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// NHibernate internal lifecycle cycle callback. Should not be used programmatically.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s) {
            
            if (!ReferenceEquals(_session, s))
                _session = s;

            // Set before the overridable OnDelete so IsEntityDeleted is already true inside it and
            // in every DeletedMethod hook, even when OnDelete is overridden with an empty body.
            long previousVersion = _version;
            _version = -1; // Must be set even if OnDelete is plain empty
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
    /// Holder of methods to be called to validate natural key. Element is passed as parameter.
    /// 
    /// If a validation method depends on an element's related references, they will not be
    /// available if validation method is called by OnSave or OnUpdate. To test to that references
    /// are available, add validation method to Validate version method.
    /// </summary>
    public static Func<ActivityCost, ISession, string> ValidationMethod
    {
        get { return _validationMethod; }
        // Swapped atomically; AddValidationMethod's += is a separate read and write, so two
        // concurrent registrations can still drop one.
        private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
    }

        /// <summary>
        /// NHibernate internal lifecycle cycle callback.
        /// </summary>
        void IValidatable.Validate()
        {
            Validate();
        }




        /// <summary>
        /// NHibernate lifecycle callback.
        /// </summary>
        protected virtual void OnLoad() {

        }

        /// <summary>
        /// NHibernate lifecycle callback.
        /// </summary>
        protected virtual void OnSave() {
            // Identifiers are filled in only when still empty, so values assigned before the first
            // save are kept.
            if (_uuid == System.Guid.Empty)
            {
                _uuid = System.Guid.NewGuid();
            }
            if (_cuid == System.Guid.Empty)
            {
                // Assigned after Uuid so an empty Cuid takes the freshly generated Uuid; a new
                // instance saved with neither set ends with both equal.
                _cuid = _uuid;
            }

            // Runs after the identifiers exist, so save hooks see the final Uuid and Cuid.
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

        /// <summary>
        /// NHibernate lifecycle callback.
        /// </summary>
        protected virtual void OnUpdate() {

        }

        /// <summary>
        /// NHibernate lifecycle callback.
        /// </summary>
        protected virtual void OnDelete() {
            // A failing validation throws ValidationFailure before any delete hook runs or any
            // reference is cleared.
            Validate();

            
            if (DeletedMethod != null)
            {
                // Called before the references are cleared, so delete hooks can still read
                // Activity, ProjectUser and CostCategory.
                DeletedMethod(_session, this);
            }

            // Assigning null through the setters removes this cost from each owner's in-memory
            // collection so the deleted entity stays out of the owners' collections.
            this.Activity = null;
            this.ProjectUser = null;
            
            this.CostCategory = null;
        }

        /// <summary>
        /// Validates validatable poperties. Is called automatically by NHibernate's OnSave and OnUpdate callbacks.
        /// If invalid states are found a <see cref="ValidationFailure"/> let be raised which causes OnSave and OnUpdate
        /// to abort and the transaction to be rolled back.
        /// 
        /// Can be called manually to perform validation of non-primitive types.
        /// </summary>
        /// <exception cref="ValidationFailure"/>
        public virtual void Validate() {

            if(ValidationMethod != null)
            {
                // An empty string from a delegate counts as a pass; any non-empty text marks the
                // entity invalid.
                string validationText = string.Empty;

                // Each delegate is invoked separately so every registered rule contributes a
                // message, not only the last one's return value.
                foreach(Func<ActivityCost, ISession, string> del in ValidationMethod.GetInvocationList().Cast<Func<ActivityCost, ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    validationText += (string.IsNullOrEmpty(validationText) ? "" : System.Environment.NewLine) + del.Invoke(this, _session);
                }

                // All collected messages go into one ValidationFailure, which aborts the save,
                // update or delete in progress.
                if(string.IsNullOrEmpty(validationText) == false)
                    throw new ValidationFailure(validationText);

            }
            
        }

        /// <summary>
        /// Removes this item by calling NHibernate.Delete through surronding NHibernate.Session.
        /// </summary>
        public virtual void Remove()
        {
            // A transient or already deleted instance is left alone without error; only a saved
            // one is deleted.
            if(IsEntityPersistent)
            {
                if(_session == null)
                {
                    // A persistent entity with no session was never seen by a lifecycle callback,
                    // so there is nothing to delete through.
                    throw new System.Exception("_session is null.");
                }

                _session.Delete(this);
            }
            
        }

        /// <summary>
        /// Gets identitfier value for identifying entity in MES Components.
        /// </summary>
        public virtual long ID
        {
            get
            {
                
                return Id;
            }
        }

        /// <summary>
        /// Adds a validation method to be called when element is validated.
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void AddValidationMethod(Func<ActivityCost, ISession, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Removes a validation method from being called when element is validated.
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void RemoveValidationMethod(Func<ActivityCost, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

    private CostCategory _costCategory;

    /// <remarks>
    /// Many to One
    /// </remarks>
    public virtual CostCategory CostCategory
    {
        get
        {
            var o = (_costCategory as INHibernateProxy);

            if (o != null)
            {
                var initializer = o.HibernateLazyInitializer;

                if (initializer.IsUninitialized)
                {
                    initializer.Initialize();
                }

                return (CostCategory)initializer.GetImplementation();
            }
            return _costCategory;
        }

        set
        {	
    		// Same Id-based comparison as the other references: an equal-Id CostCategory is not
    		// swapped in.
    		if(_costCategory != value)
            {
                if (_costCategory != null)
                {
                    _costCategory.InternalRemoveItemFromActivityCosts(this);
                }
                

                _costCategory = value;

                if (_costCategory != null)
                {
                    _costCategory.InternalAddItemToActivityCosts(this);
                }
			}
        }
    }

    /// <summary>
    /// Action to be performed after element has been deleted via API (by NHibernate). Action receives database session and the deleted element as arguments.
    /// 
    /// Can be used to bypass vague default Nhibernate cascade behavior, and to keep database and application in synch.
    /// </summary>
    public static Action<ISession, ActivityCost> DeletedMethod
    {
        get { return _deletedMethod; }
        // Same atomic swap as ValidationMethod; the same read-then-write caveat applies to Add and
        // Remove.
        private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
    }

        /// <summary>
        /// Adds a method to be performed at OnDelete callback and programmatic calls to Remove().
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void AddDeletedMethod(Action<ISession, ActivityCost> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes a method to be performed at OnDelete callback and programmatic calls to Remove().
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void RemoveDeletedMethod(Action<ISession, ActivityCost> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

    /// <summary>
    /// Gets or sets action performed after element has been updated via API (by NHibernate). Action receives database session, the updated element and the name of the updated property as arguments.
    /// 
    /// Can be used to bypass vague default Nhibernate cascade behavior, and to keep database and application in synch.
    /// </summary>
    public static Action<ISession, ActivityCost, string> UpdatedMethod
    {
        get { return _updatedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
    }

        /// <summary>
        /// Adds a method to be performed after element has been updated via API (by NHibernate). Action receives database session, the updated element and the name of the updated property as arguments.
        /// 
        /// Can be used to bypass vague default Nhibernate cascade behavior, and to keep database and application in synch.
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void AddUpdatedMethod(Action<ISession, ActivityCost, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Removes a method to be performed after element has been updated via API (by NHibernate). Action receives database session, the updated element and the name of the updated property as arguments.
        /// 
        /// Can be used to bypass vague default Nhibernate cascade behavior, and to keep database and application in synch.
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void RemoveUpdatedMethod(Action<ISession, ActivityCost, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Action to be performed after element has been saved via API (by NHibernate). Action recieves database session and the saved element as arguments.
        /// 
        /// Can be used to bypass vague default Nhibernate cascade behavior, and to keep database and application in synch.
        /// </summary>
        public static Action<ISession, ActivityCost> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds a method to be performed after element has been saved via API (by NHibernate). Action recieves database session and the saved element as arguments.
        /// 
        /// Can be used to bypass vague default Nhibernate cascade behavior, and to keep database and application in synch.
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void AddSavedMethod(Action<ISession, ActivityCost> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes a method to be performed after element has been saved via API (by NHibernate). Action recieves database session and the saved element as arguments.
        /// 
        /// Can be used to bypass vague default Nhibernate cascade behavior, and to keep database and application in synch.
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void RemoveSavedMethod(Action<ISession, ActivityCost> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

    private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PaymentDueKind _paymentDue;

    /// <summary>
    /// Payment due for this category
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PaymentDueKind PaymentDue
    {
        get
        {
            return _paymentDue;
        }

        set
        {
            _paymentDue = value;
            
            // Like the other mutable fields, raises the update hook on every assignment with the
            // property name as a literal string.
            InvokeUpdatedMethods("PaymentDue");

        }
    }

        /// <summary>
        /// Invoke all updated methods on itself.
        /// </summary>
        /// <param name="propertyName">Name of the property that values was updated</param>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                // Passes the cached session, which is null until a lifecycle callback has run, so
                // hooks fired from property setters on a new entity receive null.
                UpdatedMethod(_session, this, propertyName);
            }
        }
    }
}
