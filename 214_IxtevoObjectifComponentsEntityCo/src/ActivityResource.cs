namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Collections.ObjectModel;
    using global::System.Linq;
    using global::NHibernate;
    using global::NHibernate.Proxy;
    using global::Ixtevo.RiaFramework.RiaEntityAttributes;
    using global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

    [global::Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute("ActivityResource")]
    public class ActivityResource : global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement
    {
        private ProjectGroup _projectGroup;
        private ProjectUser _projectUser;
        private ResourceRequest _resourceRequest;
        private static System.Func<Entities.ActivityResource, ISession, string> _validationMethod;
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit _plannedWorkingTimeUnit;
        private long _plannedWorkingTime;
        private long _totalPlannedWorkingTime;
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit _remainingWorkingTimeUnit;
        private long _remainingWorkingTime;
        private long _plannedWorkingTimeOnFirstDay;
        private long _plannedWorkingTimeOnLastDay;
        private Project _project;
        private static System.Action<ISession, Entities.ActivityResource> _deletedMethod;
        private static System.Action<ISession, Entities.ActivityResource, string> _updatedMethod;
        private static System.Action<ISession, Entities.ActivityResource> _savedMethod;
        private double _totalInternalPersonalPlannedCosts;
        private double _totalExternalPersonalPlannedCosts;

        public ActivityResource()
        {
        }

        /// <summary>
        ///     Gets or sets the associated ProjectGroup.
        /// </summary>
        public virtual Entities.ProjectGroup ProjectGroup
        {
            get
            {
                // A lazy proxy is initialized on first access and its real object is returned
                // instead. Callers therefore never get the proxy type, and type checks or casts on
                // the result work. Initializing needs the proxy's session to still be open.
                if (_projectGroup is INHibernateProxy)
                {
                    var initializer = ((INHibernateProxy)_projectGroup).HibernateLazyInitializer;

                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    return (ProjectGroup)initializer.GetImplementation();
                }

                return _projectGroup;
            }
            set
            {
                // The equality guard makes assigning the same group a no-op. Without it, the entry
                // would be removed from and re-added to the group's collection for nothing.
                if (_projectGroup != value)
                {
                    // The old group drops this entry before the field changes and the new group
                    // adds it after, so both sides of the association stay consistent. Setting
                    // null only detaches.
                    if (_projectGroup != null)
                        _projectGroup.InternalRemoveItemFromActivityResources(this);

                    _projectGroup = value;

                    if (_projectGroup != null)
                        _projectGroup.InternalAddItemToActivityResources(this);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the associated ProjectUser.
        /// </summary>
        public virtual Entities.ProjectUser ProjectUser
        {
            get
            {
                if (_projectUser is INHibernateProxy)
                {
                    var initializer = ((INHibernateProxy)_projectUser).HibernateLazyInitializer;

                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    return (ProjectUser)initializer.GetImplementation();
                }

                return _projectUser;
            }
            set
            {
                // Same rule as the ProjectGroup setter: detach from the old user, then attach to
                // the new one. An unchanged value does nothing.
                if (_projectUser != value)
                {
                    if (_projectUser != null)
                        _projectUser.InternalRemoveItemFromActivityResources(this);
                    _projectUser = value;
                    if (_projectUser != null)
                        _projectUser.InternalAddItemToActivityResources(this);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the associated ResourceRequest.
        /// </summary>
        public virtual Entities.ResourceRequest ResourceRequest
        {
            get
            {
                if (_resourceRequest is INHibernateProxy)
                {
                    var initializer = ((INHibernateProxy)_resourceRequest).HibernateLazyInitializer;

                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    return (ResourceRequest)initializer.GetImplementation();
                }

                return _resourceRequest;
            }
            set
            {
                // Same rule as the ProjectGroup setter, applied to the resource request's
                // ActivityResources collection.
                if (_resourceRequest != value)
                {
                    if (_resourceRequest != null)
                        _resourceRequest.InternalRemoveItemFromActivityResources(this);
                    _resourceRequest = value;
                    if (_resourceRequest != null)
                        _resourceRequest.InternalAddItemToActivityResources(this);
                }
            }
        }

        /// <summary>
        ///     Gets the associated ActivityResourceWorkingTimes.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<Entities.ActivityResourceWorkingTime> ActivityResourceWorkingTimes
        {
            get
            {
                // A new list is built on every read from the owned elements that are working
                // times. Other kinds of owned element are skipped. The result is an empty
                // collection, never null, when nothing is owned. Changes to the returned
                // collection do not affect ownership.
                IList<ActivityResourceWorkingTime> workingTimes = new List<ActivityResourceWorkingTime>();
                if (this.OwnedElements != null)
                {
                    foreach (var element in this.OwnedElements)
                    {
                        var w = element as ActivityResourceWorkingTime;
                        if (w != null)
                        {
                            workingTimes.Add(w);
                        }
                    }
                }

                return new ReadOnlyCollection<ActivityResourceWorkingTime>(workingTimes);
            }
        }

        /// <summary>
        ///     Gets or sets the owner of this ActivityResource.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual Entities.Activity Activity
        {
            get
            {
                // The owner is stored on the base element. When it is still a proxy and a session
                // is attached, it is reloaded by Id and unproxied, so the result can be cast to
                // Activity. Without a session, a proxy is returned as is. If its runtime type does
                // not match, the `as` cast yields null.
                var owner = this.InternalGetOwner();
                if (owner is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    // Get returns null when no Activity with that Id exists, and the unproxy step
                    // is then skipped.
                    owner = this._session.Get<Activity>(owner.Id);
                    if (owner != null)
                    {
                        owner = this._session.GetSessionImplementation().PersistenceContext.Unproxy(owner) as Activity;
                    }
                }
                return owner as Activity;
            }
            set
            {
                // The owner is reassigned only when it actually changes, so any work done by the
                // base Owner setter is not repeated for the same activity.
                if (this.Owner == null || !(this.Owner.Equals(value)))
                {
                    this.Owner = value;
                }
            }
        }

        public static System.Func<Entities.ActivityResource, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The exchange publishes the new delegate chain as one atomic reference write, so
                // a reader never sees a partially built chain.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        protected override void OnLoad()
        {
            base.OnLoad();
        }

        protected override void OnSave()
        {
            base.OnSave();

            // Saved handlers run after the base save logic, so they see the entity as the base
            // class left it.
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // An update of this assignment also touches the owning activity, so the activity is
            // processed as changed too. When there is no owner, nothing is touched.
            this.Activity?.Touch();
        }

        /// <summary>
        /// Handlers run first, while the ProjectGroup, ProjectUser, ResourceRequest and Project
        /// links are still set, so they can still read them. Moving the clearing above this call
        /// would hand the handlers an entity that is already detached.
        /// </summary>
        protected override void OnDelete()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }

            // Clearing through the property setters, not the fields, also removes this entry from
            // each side's ActivityResources collection. That way no in-memory parent keeps listing
            // a deleted row.
            this.ProjectGroup = null;
            this.ProjectUser = null;
            this.ResourceRequest = null;
            // Project has no back-collection to keep in step, so this only drops the reference.
            this.Project = null;

            base.OnDelete();
        }

        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null)
            {
                string message = string.Empty;

                // Every registered handler runs, even after one has reported a problem, so the
                // exception lists all failures together. Each result after the first non-empty one
                // is joined with a newline. A handler that returns null or an empty string adds no
                // text while the message is still empty, so validation fails only when at least
                // one handler returns text.
                foreach (Func<ActivityResource, ISession, string> invocation in ValidationMethod.GetInvocationList().Cast<Func<ActivityResource, ISession, string>>())
                {
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + invocation(this, _session);
                }

                if (!string.IsNullOrEmpty(message))
                {
                    // Throwing here stops NHibernate from persisting the entity, and the combined
                    // handler messages become the failure text.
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
        public static void AddValidationMethod(Func<ActivityResource, ISession, string> validationMethod)
        {
            // Delegate combination appends the handler, so handlers run in the order they were
            // added. Adding the same handler twice makes it run twice.
            ValidationMethod = ValidationMethod + validationMethod;
        }

        /// <summary>
        ///     Removes a Validate handler from the list of validate handlers in the class.
        /// </summary>
        /// <param name="validationMethod">Validate handler to remove.</param>
        public static void RemoveValidationMethod(Func<ActivityResource, ISession, string> validationMethod)
        {
            // Removing a handler that was never added leaves the chain unchanged. Removing the
            // last one sets the chain back to null, which turns validation handling off.
            ValidationMethod = ValidationMethod - validationMethod;
        }

        /// <summary>
        /// Gets or sets the unit of the planned working time that the associated resource is working.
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
        ///     Gets the computed planned working time associated this activity resource.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.RelatedUnitAttribute("PlannedWorkingTimeUnit")]
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly, global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly, global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        public virtual long PlannedWorkingTime
        {
            get
            {
                return _plannedWorkingTime;
            }
            set
            {
                _plannedWorkingTime = value;
                // Changing planned work touches the owning activity, so the activity is treated as
                // modified. When the owner is a lazy proxy, reading Activity may load it from the
                // session.
                this.Activity?.Touch();
            }
        }

        /// <summary>
        ///     Gets the computed total planned working time.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.RelatedUnitAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit))]
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual long TotalPlannedWorkingTime
        {
            get
            {
                return _totalPlannedWorkingTime;
            }
            set
            {
                _totalPlannedWorkingTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the unit of the remaining working time that the associated resource is working.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit RemainingWorkingTimeUnit
        {
            get
            {
                return _remainingWorkingTimeUnit;
            }
            set
            {
                _remainingWorkingTimeUnit = value;
            }
        }

        /// <summary>
        ///     Gets the calculated remaining working time value of this resource.
        /// </summary>
        /// <value>
        ///     The remaining working time.
        /// </value>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.RelatedUnitAttribute("RemainingWorkingTimeUnit")]
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual long RemainingWorkingTime
        {
            get
            {
                return _remainingWorkingTime;
            }
            set
            {
                _remainingWorkingTime = value;
            }
        }

        /// <summary>
        ///     Gets the planned working time on the first day of the activity resource.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual long PlannedWorkingTimeOnFirstDay
        {
            get
            {
                return _plannedWorkingTimeOnFirstDay;
            }
            set
            {
                _plannedWorkingTimeOnFirstDay = value;
            }
        }

        /// <summary>
        ///     Gets the planned working time on the last day of the activity resource.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual long PlannedWorkingTimeOnLastDay
        {
            get
            {
                return _plannedWorkingTimeOnLastDay;
            }
            set
            {
                _plannedWorkingTimeOnLastDay = value;
            }
        }

        /// <summary>
        ///     Gets or sets the attached Project object.
        /// </summary>
        public virtual Entities.Project Project
        {
            get
            {
                if (_project is INHibernateProxy)
                {
                    var initializer = ((INHibernateProxy)_project).HibernateLazyInitializer;

                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    return (Project)initializer.GetImplementation();
                }

                return _project;
            }
            set
            {
                // Unlike the other associations, Project keeps no back-collection, so only the
                // field is set.
                if (_project != value)
                {
                    _project = value;
                }
            }
        }

        /// <summary>
        ///     Common handler list for deleted. Handlers with lesser priority that should be executed
        ///     before this common handler must be added with ActivityResource.AddDeletedMethod.
        /// </summary>
        public static Action<ISession, Entities.ActivityResource> DeletedMethod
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
        public static void AddDeletedMethod(Action<ISession, Entities.ActivityResource> deletedMethod)
        {
            // Delete handlers run before the associations are cleared in OnDelete, in the order
            // they were added.
            DeletedMethod = DeletedMethod + deletedMethod;
        }

        /// <summary>
        ///     Removes a method from the list of methods that are executed on delete.
        /// </summary>
        /// <param name="deletedMethod">Deleted handler to remove.</param>
        public static void RemoveDeletedMethod(Action<ISession, Entities.ActivityResource> deletedMethod)
        {
            DeletedMethod = DeletedMethod - deletedMethod;
        }

        /// <summary>
        ///     Common handler list for updated. Handlers with lesser priority that should be executed
        ///     before this common handler must be added with ActivityResource.AddUpdatedMethod.
        /// </summary>
        public static Action<ISession, Entities.ActivityResource, string> UpdatedMethod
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
        public static void AddUpdatedMethod(Action<ISession, Entities.ActivityResource, string> updatedMethod)
        {
            UpdatedMethod = UpdatedMethod + updatedMethod;
        }

        /// <summary>
        ///     Removes a method from the list of methods that are executed on update.
        /// </summary>
        /// <param name="updatedMethod">Updated handler to remove.</param>
        public static void RemoveUpdatedMethod(Action<ISession, Entities.ActivityResource, string> updatedMethod)
        {
            UpdatedMethod = UpdatedMethod - updatedMethod;
        }

        /// <summary>
        ///     Common handler list for saved. Handlers with lesser priority that should be executed
        ///     before this common handler must be added with ActivityResource.AddSavedMethod.
        /// </summary>
        public static Action<ISession, Entities.ActivityResource> SavedMethod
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
        ///     Gets the computed total internal personal planned costs.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual double TotalInternalPersonalPlannedCosts
        {
            get
            {
                return _totalInternalPersonalPlannedCosts;
            }
            set
            {
                _totalInternalPersonalPlannedCosts = value;
                // The field is written before the handlers are called, so handlers read the new
                // cost value. The property name lets a handler tell which cost changed.
                this.InvokeUpdatedMethods("TotalInternalPersonalPlannedCosts");
            }
        }

        /// <summary>
        ///     Gets the computed total external personal planned costs.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual double TotalExternalPersonalPlannedCosts
        {
            get
            {
                return _totalExternalPersonalPlannedCosts;
            }
            set
            {
                _totalExternalPersonalPlannedCosts = value;
                this.InvokeUpdatedMethods("TotalExternalPersonalPlannedCosts");
            }
        }

        /// <summary>
        ///     Adds a method to the list of methods that are executed after save.
        /// </summary>
        /// <param name="savedMethod">Saved handler to add.</param>
        public static void AddSavedMethod(Action<ISession, Entities.ActivityResource> savedMethod)
        {
            SavedMethod = SavedMethod + savedMethod;
        }

        /// <summary>
        ///     Removes a method from the list of methods that are executed after save.
        /// </summary>
        /// <param name="savedMethod">Saved handler to remove.</param>
        public static void RemoveSavedMethod(Action<ISession, Entities.ActivityResource> savedMethod)
        {
            SavedMethod = SavedMethod - savedMethod;
        }

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Type-specific handlers run before the base class's handlers for the same property
            // change.
            UpdatedMethod?.Invoke(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }
    }
}
