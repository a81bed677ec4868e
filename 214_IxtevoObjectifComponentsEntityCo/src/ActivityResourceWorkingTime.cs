namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using global::System;
    using global::System.Linq;
    using global::NHibernate;
    using global::NHibernate.Proxy;
    using global::Ixtevo.RiaFramework.RiaEntityAttributes;
    using global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

    [global::Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute("ActivityResourceWorkingTime")]
    public class ActivityResourceWorkingTime : global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement
    {
        private long _offsetFromStart;
        private long _offsetFromFinish;
        private static System.Func<Entities.ActivityResourceWorkingTime, ISession, string> _validationMethod;
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit _plannedWorkingTimeUnit;
        private long _plannedWorkingTime;
        private Activity _activity;
        private static System.Action<ISession, Entities.ActivityResourceWorkingTime> _deletedMethod;
        private static System.Action<ISession, Entities.ActivityResourceWorkingTime, string> _updatedMethod;
        private static System.Action<ISession, Entities.ActivityResourceWorkingTime> _savedMethod;

        public ActivityResourceWorkingTime()
        {
        }

        /// <summary>
        ///     Gets or sets the offset from the start.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual long OffsetFromStart
        {
            get
            {
                return _offsetFromStart;
            }
            set
            {
                _offsetFromStart = value;
            }
        }

        /// <summary>
        ///     Gets or sets the offset from the finish.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual long OffsetFromFinish
        {
            get
            {
                return _offsetFromFinish;
            }
            set
            {
                _offsetFromFinish = value;
            }
        }

        /// <summary>
        ///     Gets or sets the owner of this ActivityResourceWorkingTime.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual Entities.ActivityResource ActivityResource
        {
            get
            {
                // The owner is stored on the base element. A proxy is reloaded by Id through the
                // attached session and unproxied, so the cast to ActivityResource succeeds.
                // Without a session, the stored owner is returned, and the `as` cast gives null
                // for a proxy of another type.
                var owner = InternalGetOwner();
                if (owner is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    // Get returns null when the row no longer exists, and the unproxy step is then
                    // skipped.
                    owner = this._session.Get<ActivityResource>(owner.Id);
                    if (owner != null)
                    {
                        owner = this._session.GetSessionImplementation().PersistenceContext.Unproxy(owner) as ActivityResource;
                    }
                }
                return owner as ActivityResource;
            }
            set
            {
                // Assigning the same owner again is a no-op, so the base Owner setter does not run
                // for an unchanged value.
                if (Owner == null || !(Owner.Equals(value)))
                {
                    Owner = value;
                }
            }
        }

        public static System.Func<Entities.ActivityResourceWorkingTime, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The atomic exchange makes a newly built handler chain visible to other threads
                // as a single reference.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        protected override void OnLoad()
        {
            base.OnLoad();
        }

        protected override void OnSave()
        {
            // Saved handlers run only after the base save logic has finished.
            base.OnSave();

            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Delete handlers run while Activity is still set. Clearing it afterwards through the
        /// setter removes this row from the activity's ActivityResourceWorkingTimes collection.
        /// </summary>
        protected override void OnDelete()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }

            // Using the property rather than the field keeps the activity's working-time
            // collection in step with the deletion.
            this.Activity = null;

            base.OnDelete();
        }

        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null)
            {
                string message = string.Empty;

                // All handlers run and their results are gathered into one message. Any non-empty
                // result makes validation fail with every reported problem, separated by newlines.
                // Null or empty results add nothing while the message is still empty.
                foreach (Func<ActivityResourceWorkingTime, ISession, string> invocation in ValidationMethod.GetInvocationList().Cast<Func<ActivityResourceWorkingTime, ISession, string>>())
                {
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + invocation(this, _session);
                }

                if (!string.IsNullOrEmpty(message))
                {
                    // The exception aborts the NHibernate save or update of this working time.
                    throw new NHibernate.Classic.ValidationFailure(message);
                }
            }
        }

        /// <summary>
        ///     Gets the identifier
        /// </summary>
        public virtual long ID
        {
            get { return Id; }
        }

        /// <summary>
        ///     Adds a Validate handler to the list of validate handlers in the class.
        /// </summary>
        /// <param name="validationMethod">Validate handler to add.</param>
        public static void AddValidationMethod(Func<ActivityResourceWorkingTime, ISession, string> validationMethod)
        {
            // Handlers are appended and run in the order they were added. A duplicate runs once
            // for each time it was added.
            ValidationMethod = ValidationMethod + validationMethod;
        }

        /// <summary>
        ///     Removes a Validate handler from the list of validate handlers in the class.
        /// </summary>
        /// <param name="validationMethod">Validate handler to remove.</param>
        public static void RemoveValidationMethod(Func<ActivityResourceWorkingTime, ISession, string> validationMethod)
        {
            // Removing the last handler sets the chain to null, and Validate then skips custom
            // checks.
            ValidationMethod = ValidationMethod - validationMethod;
        }

        /// <summary>
        /// Gets or sets the unit of the planned working time.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit PlannedWorkingTimeUnit
        {
            get
            {
                return _plannedWorkingTimeUnit;
            }
            set
            {
                _plannedWorkingTimeUnit = value;
            }
        }

        /// <summary>
        /// Gets the computed planned working time value in the specified unit.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.RelatedUnitAttribute("PlannedWorkingTimeUnit")]
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual long PlannedWorkingTime
        {
            get
            {
                return _plannedWorkingTime;
            }
            set
            {
                _plannedWorkingTime = value;
            }
        }

        /// <summary>
        ///     Gets or sets the associated activity for this working time.
        /// </summary>
        public virtual Entities.Activity Activity
        {
            get
            {
                // A lazy proxy is initialized on demand and its real object is returned, so
                // callers always get an Activity instance and never the proxy type. This needs an
                // open session.
                if (_activity is INHibernateProxy)
                {
                    var initializer = ((INHibernateProxy)_activity).HibernateLazyInitializer;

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
                // The old activity's collection drops this entry before the reference changes, and
                // the new activity's collection adds it afterwards. An unchanged value does
                // nothing, which avoids a needless remove and re-add.
                if (_activity != value)
                {
                    if (_activity != null)
                        _activity.InternalRemoveItemFromActivityResourceWorkingTimes(this);

                    _activity = value;

                    if (_activity != null)
                        _activity.InternalAddItemToActivityResourceWorkingTimes(this);
                }
            }
        }

        /// <summary>
        ///     Common handler list for deleted. Handlers with lesser priority that should be executed
        ///     before this common handler must be added with ActivityResourceWorkingTime.AddDeletedMethod.
        /// </summary>
        public static Action<ISession, Entities.ActivityResourceWorkingTime> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        ///     Adds a method to the list of methods that are executed on delete.
        /// </summary>
        /// <param name="deletedMethod">Deleted handler to add.</param>
        public static void AddDeletedMethod(Action<ISession, Entities.ActivityResourceWorkingTime> deletedMethod)
        {
            // Delete handlers run in the order they were added, before the Activity link is
            // cleared.
            DeletedMethod = DeletedMethod + deletedMethod;
        }

        /// <summary>
        ///     Removes a method from the list of methods that are executed on delete.
        /// </summary>
        /// <param name="deletedMethod">Deleted handler to remove.</param>
        public static void RemoveDeletedMethod(Action<ISession, Entities.ActivityResourceWorkingTime> deletedMethod)
        {
            DeletedMethod = DeletedMethod - deletedMethod;
        }

        /// <summary>
        ///     Common handler list for updated. Handlers with lesser priority that should be executed
        ///     before this common handler must be added with ActivityResourceWorkingTime.AddUpdatedMethod.
        /// </summary>
        public static Action<ISession, Entities.ActivityResourceWorkingTime, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        ///     Adds a method to the list of methods that are executed on update.
        /// </summary>
        /// <param name="updatedMethod">Updated handler to add.</param>
        public static void AddUpdatedMethod(Action<ISession, Entities.ActivityResourceWorkingTime, string> updatedMethod)
        {
            UpdatedMethod = UpdatedMethod + updatedMethod;
        }

        /// <summary>
        ///     Removes a method from the list of methods that are executed on update.
        /// </summary>
        /// <param name="updatedMethod">Updated handler to remove.</param>
        public static void RemoveUpdatedMethod(Action<ISession, Entities.ActivityResourceWorkingTime, string> updatedMethod)
        {
            UpdatedMethod = UpdatedMethod - updatedMethod;
        }

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Handlers for this type run before the base class's handlers for the same property
            // name.
            UpdatedMethod?.Invoke(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }

        /// <summary>
        ///     Common handler list for saved. Handlers with lesser priority that should be executed
        ///     before this common handler must be added with ActivityResourceWorkingTime.AddSavedMethod.
        /// </summary>
        public static Action<ISession, Entities.ActivityResourceWorkingTime> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        ///     Adds a method to the list of methods that are executed after save.
        /// </summary>
        /// <param name="savedMethod">Saved handler to add.</param>
        public static void AddSavedMethod(Action<ISession, Entities.ActivityResourceWorkingTime> savedMethod)
        {
            // Saved handlers run in the order they were added, after the base save logic.
            SavedMethod = SavedMethod + savedMethod;
        }

        /// <summary>
        ///     Removes a method from the list of methods that are executed after save.
        /// </summary>
        /// <param name="savedMethod">Saved handler to remove.</param>
        public static void RemoveSavedMethod(Action<ISession, Entities.ActivityResourceWorkingTime> savedMethod)
        {
            SavedMethod = SavedMethod - savedMethod;
        }
    }
}
