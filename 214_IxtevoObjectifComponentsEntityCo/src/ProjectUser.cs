namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    using NHibernate;
    using NHibernate.Proxy;

    using RiaFramework.RiaAccessScopes;

    /// <summary>
    /// This entity inherits all attributes and functionality from the base element IElement
    /// and adds attributes and functionality that are common to all user types.
    /// </summary>
    [GuaranteedAcceessKind(AccessKind.Write)]
    [SemanticEntityName("ProjectUser")]
    public class ProjectUser : IElement
    {
        /// <summary>
        /// Field containing the value of property IsDisabled
        /// </summary>
        private System.Boolean _isDisabled;

        /// <summary>
        /// Field containing the value of property Rights
        /// </summary>
        private System.Int64 _rights;

        /// <summary>
        /// Field containing the value of property LastLogin
        /// </summary>
        private System.String _lastLogin;

        /// <summary>
        /// Delegate field holding ValidationMethod 
        /// </summary>
        private static Func<ProjectUser, ISession, string> _validationMethod;

        /// <summary>
        /// Delegate field holding DeletedMethod 
        /// </summary>
        private static Action<ISession, ProjectUser> _deletedMethod;

        /// <summary>
        /// Delegate field holding UpdatedMethod 
        /// </summary>
        private static Action<ISession, ProjectUser, string> _updatedMethod;

        /// <summary>
        /// Delegate field holding SavedMethod 
        /// </summary>
        private static Action<ISession, ProjectUser> _savedMethod; 


        /// <summary>
        /// Field containing the value of property User
        /// </summary>
        private User _user;

        /// <summary>
        /// Field containing the value of property IsActive
        /// </summary>
        private System.Boolean _isActive;

        /// <summary>
        /// Field containing the value of property IsProjectAdministrator
        /// </summary>
        private System.Boolean _isProjectAdministrator;

        /// <summary>
        /// Field containing the value of property RootPath
        /// </summary>
        private System.String _rootPath;

        /// <summary>
        /// Field containing the value of property NoteAsPlainText
        /// </summary>
        private System.String _noteAsPlainText;

        /// <summary>
        /// Field containing the value of property Note
        /// </summary>
        private System.String _note;

        /// <summary>
        /// Field containing the value of property InternalHourlyRateDefault
        /// </summary>
        private HourlyRateDefaultKind _internalHourlyRateDefault;

        /// <summary>
        /// Field containing the value of property ExternalHourlyRateDefault
        /// </summary>
        private HourlyRateDefaultKind _externalHourlyRateDefault;

        /// <summary>
        /// Field containing the value of property ExportImportRights
        /// </summary>
        private ExportImportRights _exportImportRights;

        /// <summary>
        /// Field containing the value of property OverrideExportImportRights
        /// </summary>
        private bool _overrideExportImportRights;
        /// <summary>
        /// Contains all children in the ActivityResources tree.
        /// </summary>
        private IList<ActivityResource> _activityResources = new List<ActivityResource>();

        /// <summary>
        /// Contains all children in the ActivityCosts tree.
        /// </summary>
        private IList<ActivityCost> _activityCosts = new List<ActivityCost>();

        /// <summary>
        /// Contains all children in the ViewGroups tree.
        /// </summary>
        private IList<ViewGroup> _viewGroups = new List<ViewGroup>();

        /// <summary>
        /// Contains all children in the Calendars tree.
        /// </summary>
        private IList<Calendar> _calendars = new List<Calendar>();

        /// <summary>
        /// Contains all children in the InternalActivityWorkingTimes tree.
        /// </summary>
        private IList<ActivityWorkingTime> _internalActivityWorkingTimes = new List<ActivityWorkingTime>();

        /// <summary>
        /// Contains all children in the SettingGroups tree.
        /// </summary>
        private IList<SettingGroup> _settingGroups = new List<SettingGroup>();

        /// <summary>
        /// Contains all children in the ViewGroupUserRelationships tree.
        /// </summary>
        private IList<ViewGroupUserRelationship> _viewGroupUserRelationships = new List<ViewGroupUserRelationship>();

        /// <summary>
        /// Contains all children in the MemberOfGroup tree.
        /// </summary>
        private IList<ProjectGroupMember> _memberOfGroup = new List<ProjectGroupMember>();

        /// <summary>
        /// Contains all children in the AssignedElementHierarchyAccess tree.
        /// </summary>
        private IList<ElementHierarchyAccess> _assignedElementHierarchyAccess = new List<ElementHierarchyAccess>();

        /// <summary>
        /// Contains all children in the HourlyRates tree.
        /// </summary>
        private IList<HourlyRate> _hourlyRates = new List<HourlyRate>();

        /// <summary>
        /// Contains all children in the AssignedStateAccess tree.
        /// </summary>
        private IList<StateAccess> _assignedStateAccess = new List<StateAccess>();

        /// <summary>
        /// Contains all children in the ElementAccessHistory tree.
        /// </summary>
        private IList<ElementAccessHistory> _elementAccessHistory = new List<ElementAccessHistory>();

        /// <summary>
        /// Contains all children in the ProjectUserAccessRights tree.
        /// </summary>
        private IList<ProjectUserAccessRights> _projectUserAccessRights = new List<ProjectUserAccessRights>();

        /// <summary>
        /// Contains all children in the ConfigurableAiAssistantUserPrompts tree.
        /// </summary>
        private IList<ConfigurableAiAssistantUserPrompts> _configurableAiAssistantUserPrompts = new List<ConfigurableAiAssistantUserPrompts>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectUser"/> class.
        /// </summary>
        public ProjectUser()
        {
        }

        /// <summary>
        /// Gets or sets the IsDisabled.
        /// </summary>
        /// <value>The IsDisabled.</value>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Boolean IsDisabled
        {
            get
            {
                return _isDisabled;
            }

            set
            {
                // Unlike IsActive, changing this does not call the update handlers.
                _isDisabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the Rights.
        /// </summary>
        /// <value>The Rights.</value>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Int64 Rights
        {
            get
            {
                return _rights;
            }

            set
            {
                // Rights is stored as a raw 64-bit value and its setter does not fire update
                // handlers.
                _rights = value;
            }
        }

        /// <summary>
        /// Gets or sets the LastLogin.
        /// </summary>
        /// <value>The LastLogin.</value>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.String LastLogin
        {
            get
            {
                return _lastLogin;
            }

            set
            {
                // Stored as text, not as a date, and no handlers fire.
                _lastLogin = value;
            }
        }

        /// <summary>
        /// Gets the child in the ActivityResources tree.
        /// </summary>
        public virtual ReadOnlyCollection<ActivityResource> ActivityResources
        {
            get
            {
                // Builds a fresh list on every read. Callers get a snapshot that does not follow
                // later adds or removes, and changing the underlying list is possible only through
                // the add/remove methods.
                IList<ActivityResource> returnObject = new List<ActivityResource>();

                for (int i = 0; i < _activityResources.Count; i++ )
                {
                    ActivityResource item = _activityResources[i];
                    INHibernateProxy proxy = item as INHibernateProxy;

                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            // Initialize loads a proxy's row, so reading this property can hit the
                            // database once per uninitialized item, and it needs an open session
                            // to do so.
                            initializer.Initialize();
                        }

                        // The real object replaces the proxy so callers can test and cast on the
                        // concrete type.
                        item = initializer.GetImplementation() as ActivityResource;
                    }

                    returnObject.Add(item);
                }

                return new ReadOnlyCollection<ActivityResource>(returnObject);
            }
        }

        /// <summary>
        /// Gets the child in the ActivityCosts tree.
        /// </summary>
        public virtual ReadOnlyCollection<ActivityCost> ActivityCosts
        {
            get
            {
                IList<ActivityCost> returnObject = new List<ActivityCost>();

                for (int i = 0; i < _activityCosts.Count; i++ )
                {
                    ActivityCost item = _activityCosts[i];
                    INHibernateProxy proxy = item as INHibernateProxy;

                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }

                        item = initializer.GetImplementation() as ActivityCost;
                    }

                    returnObject.Add(item);
                }

                return new ReadOnlyCollection<ActivityCost>(returnObject);
            }
        }


        /// <summary>
        /// Gets the child in the ViewGroups tree.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<ViewGroup> ViewGroups
        {
            get
            {
                IList<ViewGroup> returnObject = new List<ViewGroup>();                
                // ViewGroups has no field of its own. It is the ViewGroup part of OwnedElements,
                // and a null OwnedElements gives an empty result.
                if (OwnedElements != null)
                {
                    foreach (IElement item in OwnedElements)
                    {
                        ViewGroup concreteType = item as ViewGroup;
                        if (concreteType != null)
                        {
                            returnObject.Add(concreteType);
                        }
                    }
                }
                
                return new ReadOnlyCollection<ViewGroup>(returnObject);
            }
        }

        /// <summary>
        /// Gets or sets the Validation method
        /// </summary>
        public static Func<ProjectUser, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set
            {
                // Delegates are immutable, so Add/Remove build a new combined delegate and this
                // swaps the reference in one step. Readers see either the old list or the new one,
                // never a partial one.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Method called after the entity has been read from the database.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        /// Method called after the entity has been saved to the database.
        /// Calls the Saved method.
        /// </summary>
        protected override void OnSave()
        {
            // The base save finishes first, so saved handlers see the entity as persisted.
            base.OnSave();

            if (SavedMethod != null)
            {
                // Every registered saved handler is called in registration order, with the session
                // this entity is attached to.
                SavedMethod(_session, this);
            }
        }

        /// <summary>
        /// Method called after the entity has been updated in the database.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Method called before the entity is deleted in the database.
        /// Calls the Deleted method.
        /// </summary>
        protected override void OnDelete()
        {
            // Delete handlers run before the link to User is cleared, so they can still read User
            // and the user's project list.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }

            // Clearing User goes through the setter, which also takes this entry out of the user's
            // ProjectUsers list. Calling base.OnDelete first would leave the user still listing a
            // deleted entry while it runs.
            User = null;

            // The base delete runs last, after handlers and unlinking.
            base.OnDelete();
        }

        /// <summary>
        /// Validates the entity.
        /// If a validation result is received, a validation failure is thrown.
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // Each registered handler is called on its own, not through one multicast call, so
                // every message is kept rather than only the last one's return value. A handler
                // sees this entity and the current session, which may be null.
                foreach (var handler in ValidationMethod.GetInvocationList().Cast<Func<ProjectUser, ISession, String>>())
                {
                    // Results are joined with a line break only after some text has been
                    // collected. Handlers returning "Name missing" and "Rate invalid" give "Name
                    // missing" + NewLine + "Rate invalid".
                    result += (string.IsNullOrEmpty(result)
                                   ? ""
                                   : Environment.NewLine)
                              + handler(this, _session);
                }

                // Any non-empty joined text rejects the entity. The base validation has already
                // run and may have thrown first.
                if (!string.IsNullOrEmpty(result))
                {
                    // NHibernate's ValidationFailure carries the joined messages so all of them
                    // reach the caller together.
                    throw new NHibernate.Classic.ValidationFailure(result);
                }
            }
        }

        /// <summary>
        /// Gets or sets the InternalRights.
        /// The return value is equal to the property Rights.
        /// </summary>
        /// <value>The InternalRights.</value>
        public virtual System.Int64 InternalRights
        {
            // Another name for Rights. Reads and writes go straight to the same value, and neither
            // fires update handlers.
            get
            {
                return Rights;
            }
            set
            {
                Rights = value;
            }
        }


        /// <summary>
        /// Adds item to the collection ActivityResources.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public virtual void AddItemToActivityResources(ActivityResource item)
        {
            // Check if relation is already correct.
            if (item.ProjectUser != this)
            {
                item.ProjectUser = this;
            }
        }

        /// <summary>
        /// Removes item from the collection ActivityResources.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public virtual void RemoveItemFromActivityResources(ActivityResource item)
        {
            // Don't propagate event if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }

            // A deleted item is dropped from the list directly instead of having its reference
            // cleared, because changing a deleted item is not wanted.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromActivityResources(item);
                return;
            }

            // Check if relation is already correct.
            if (item.ProjectUser == this)
            {
                item.ProjectUser = null;
            }
        }

        /// <summary>
        /// Adds item to the collection ActivityCosts.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public virtual void AddItemToActivityCosts(ActivityCost item)
        {
            // Check if relation is already correct.
            if (item.ProjectUser != this)
            {
                item.ProjectUser = this;
            }
        }

        /// <summary>
        /// Removes item from the collection ActivityCosts.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public virtual void RemoveItemFromActivityCosts(ActivityCost item)
        {
            // Don't propagate event if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromActivityCosts(item);
                return;
            }

            // Check if relation is already correct.
            if (item.ProjectUser == this)
            {
                item.ProjectUser = null;
            }
        }

        /// <summary>
        /// Adds a method to the ValidationMethod delegate.
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void AddValidationMethod(Func<ProjectUser, ISession, string> validationMethod)
        {
            // Delegate.Combine treats a null current value as empty, so the first registration
            // simply becomes the delegate. Registering the same method twice makes it run twice.
            ValidationMethod = (Func<ProjectUser, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes a method from the ValidationMethod delegate.
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void RemoveValidationMethod(Func<ProjectUser, ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching registration. Removing the only one leaves
            // null, which Validate treats as "no checks".
            ValidationMethod = (Func<ProjectUser, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }


        /// <summary>
        /// To be used by NHibernate only.
        /// Use AddItemToActivityResources(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being added.</param>
        protected internal virtual void InternalAddItemToActivityResources(ActivityResource item)
        {
            // No duplicate check. Adding the same item twice leaves it listed twice.
            _activityResources.Add(item);
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use RemoveItemFromActivityResources(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being removed.</param>
        protected internal virtual void InternalRemoveItemFromActivityResources(ActivityResource item)
        {
            // Don't remove this if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }
            _activityResources.Remove(item);
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use AddItemToActivityCosts(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being added.</param>
        protected internal virtual void InternalAddItemToActivityCosts(ActivityCost item)
        {
            _activityCosts.Add(item);
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use RemoveItemFromActivityCosts(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being removed.</param>
        protected internal virtual void InternalRemoveItemFromActivityCosts(ActivityCost item)
        {
            // Don't remove this if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }
            _activityCosts.Remove(item);
        }


        /// <summary>
        /// Gets the child in the Calendars tree.
        /// </summary>
        public virtual ReadOnlyCollection<Calendar> Calendars
        {
            get
            {
                IList<Calendar> returnObject = new List<Calendar>();

                for (int i = 0; i < _calendars.Count; i++ )
                {
                    Calendar item = _calendars[i];
                    INHibernateProxy proxy = item as INHibernateProxy;

                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }

                        item = initializer.GetImplementation() as Calendar;
                    }

                    returnObject.Add(item);
                }

                return new ReadOnlyCollection<Calendar>(returnObject);
            }
        }

        /// <summary>
        /// Adds item to the collection Calendars.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public virtual void AddItemToCalendars(Calendar item)
        {
            // Check if relation is already correct.
            if (item.ProjectUser != this)
            {
                item.ProjectUser = this;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use AddItemToCalendars(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being added.</param>
        protected internal virtual void InternalAddItemToCalendars(Calendar item)
        {
            _calendars.Add(item);
        }

        /// <summary>
        /// Removes item from the collection Calendars.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public virtual void RemoveItemFromCalendars(Calendar item)
        {
            // Don't propagate event if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromCalendars(item);
                return;
            }

            // Check if relation is already correct.
            if (item.ProjectUser == this)
            {
                item.ProjectUser = null;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use RemoveItemFromCalendars(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being removed.</param>
        protected internal virtual void InternalRemoveItemFromCalendars(Calendar item)
        {
            // Don't remove this if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }
            _calendars.Remove(item);
        }

        /// <summary>
        /// Gets or sets the User.
        /// </summary>
        public virtual User User
        {
            get
            {
                // A lazily loaded user arrives as a proxy. It is loaded here and the real User is
                // returned, so type checks and casts on the result see the concrete class.
                INHibernateProxy proxy = _user as INHibernateProxy;

                if (proxy != null)
                {
                    ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    // If the implementation is not a User, the "as" cast yields null rather than
                    // throwing.
                    return initializer.GetImplementation() as User;
                }
                return _user;
            }
            set
            {
                // The comparison stops reassigning the same user from removing and re-adding this
                // entry, which would reorder or duplicate it in the user's list.
                if (_user != value)
                {
                    // Remove item from previous side of relation.
                    if (_user != null)
                    {
                        // The old user is unlinked before the field changes, because after the
                        // assignment the old reference is gone.
                        _user.InternalRemoveItemFromProjectUsers(this);
                    }

                    _user = value;

                    // Add item to the other side of the relation.
                    if (_user != null)
                    {
                        // The new user gets this entry through its internal add, which does not
                        // call back into this setter, so there is no loop.
                        _user.InternalAddItemToProjectUsers(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the Project.
        /// This method does a type cast for Owner.
        /// </summary>
        [Subsets(typeof(Entities.IElement), "Owner")]
        public virtual Project Project
        {
            get
            {
                Entities.IElement owner = InternalGetOwner();

                // Is the owner type not set/initialized?
                if (owner is INHibernateProxy && _session != null)
                {
                    // Retrieve live instance
                    owner = _session.Get<Project>(owner.Id);

                    if (owner != null)
                    {
                        // Returns the real underlying implementation, maybe it's a subclass.
                        owner = (Project)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                    }
                }

                // Without a session a proxied owner is returned unchanged through the cast, which
                // yields null if the proxy is not a Project. An owner of another type also gives
                // null.
                return owner as Project;
            }

            set
            {
                // Equals is checked so that setting the same project again does not run the Owner
                // setter and whatever it does on change. A null Owner is always replaced.
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }

        /// <summary>
        /// Gets the child in the InternalActivityWorkingTimes tree.
        /// </summary>
        public virtual ReadOnlyCollection<ActivityWorkingTime> InternalActivityWorkingTimes
        {
            get
            {
                IList<ActivityWorkingTime> returnObject = new List<ActivityWorkingTime>();

                for (int i = 0; i < _internalActivityWorkingTimes.Count; i++ )
                {
                    ActivityWorkingTime item = _internalActivityWorkingTimes[i];
                    INHibernateProxy proxy = item as INHibernateProxy;

                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }

                        item = initializer.GetImplementation() as ActivityWorkingTime;
                    }

                    returnObject.Add(item);
                }

                return new ReadOnlyCollection<ActivityWorkingTime>(returnObject);
            }
        }

        /// <summary>
        /// Adds item to the collection InternalActivityWorkingTimes.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public virtual void AddItemToInternalActivityWorkingTimes(ActivityWorkingTime item)
        {
            // Check if relation is already correct.
            if (item.ProjectUser != this)
            {
                item.ProjectUser = this;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use AddItemToInternalActivityWorkingTimes(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being added.</param>
        protected internal virtual void InternalAddItemToInternalActivityWorkingTimes(ActivityWorkingTime item)
        {
            _internalActivityWorkingTimes.Add(item);
        }

        /// <summary>
        /// Removes item from the collection InternalActivityWorkingTimes.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public virtual void RemoveItemFromInternalActivityWorkingTimes(ActivityWorkingTime item)
        {
            // Don't propagate event if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromInternalActivityWorkingTimes(item);
                return;
            }

            // Check if relation is already correct.
            if (item.ProjectUser == this)
            {
                item.ProjectUser = null;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use RemoveItemFromInternalActivityWorkingTimes(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being removed.</param>
        protected internal virtual void InternalRemoveItemFromInternalActivityWorkingTimes(ActivityWorkingTime item)
        {
            // Don't remove this if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }
            _internalActivityWorkingTimes.Remove(item);
        }

        /// <summary>
        /// Gets the child in the SettingGroups tree.
        /// </summary>
        public virtual ReadOnlyCollection<SettingGroup> SettingGroups
        {
            get
            {
                IList<SettingGroup> returnObject = new List<SettingGroup>();

                for (int i = 0; i < _settingGroups.Count; i++ )
                {
                    SettingGroup item = _settingGroups[i];
                    INHibernateProxy proxy = item as INHibernateProxy;

                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }

                        item = initializer.GetImplementation() as SettingGroup;
                    }

                    returnObject.Add(item);
                }

                return new ReadOnlyCollection<SettingGroup>(returnObject);
            }
        }

        /// <summary>
        /// Adds item to the collection SettingGroups.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public virtual void AddItemToSettingGroups(SettingGroup item)
        {
            // Check if relation is already correct.
            if (item.ParentAsProjectUser != this)
            {
                item.ParentAsProjectUser = this;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use AddItemToSettingGroups(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being added.</param>
        protected internal virtual void InternalAddItemToSettingGroups(SettingGroup item)
        {
            _settingGroups.Add(item);
        }

        /// <summary>
        /// Removes item from the collection SettingGroups.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public virtual void RemoveItemFromSettingGroups(SettingGroup item)
        {
            // Don't propagate event if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromSettingGroups(item);
                return;
            }

            // Check if relation is already correct.
            if (item.ParentAsProjectUser == this)
            {
                item.ParentAsProjectUser = null;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use RemoveItemFromSettingGroups(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being removed.</param>
        protected internal virtual void InternalRemoveItemFromSettingGroups(SettingGroup item)
        {
            // Don't remove this if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }
            _settingGroups.Remove(item);
        }

        /// <summary>
        /// Gets or sets the Deleted method
        /// </summary>
        public static Action<ISession, ProjectUser> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// Adds a method to the DeletedMethod delegate.
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void AddDeletedMethod(Action<ISession, ProjectUser> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ProjectUser>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes a method from the DeletedMethod delegate.
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void RemoveDeletedMethod(Action<ISession, ProjectUser> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ProjectUser>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Gets or sets the Updated method
        /// </summary>
        public static Action<ISession, ProjectUser, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        /// Adds a method to the UpdatedMethod delegate.
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void AddUpdatedMethod(Action<ISession, ProjectUser, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ProjectUser, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes a method from the UpdatedMethod delegate.
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void RemoveUpdatedMethod(Action<ISession, ProjectUser, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ProjectUser, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Gets or sets the Saved method
        /// </summary>
        public static Action<ISession, ProjectUser> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// Gets the child in the ViewGroupUserRelationships tree.
        /// </summary>
        public virtual ReadOnlyCollection<ViewGroupUserRelationship> ViewGroupUserRelationships
        {
            get
            {
                IList<ViewGroupUserRelationship> returnObject = new List<ViewGroupUserRelationship>();

                for (int i = 0; i < _viewGroupUserRelationships.Count; i++ )
                {
                    ViewGroupUserRelationship item = _viewGroupUserRelationships[i];
                    INHibernateProxy proxy = item as INHibernateProxy;

                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }

                        item = initializer.GetImplementation() as ViewGroupUserRelationship;
                    }

                    returnObject.Add(item);
                }

                return new ReadOnlyCollection<ViewGroupUserRelationship>(returnObject);
            }
        }

        /// <summary>
        /// Adds a method to the SavedMethod delegate.
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void AddSavedMethod(Action<ISession, ProjectUser> savedMethod)
        {
            SavedMethod = (Action<ISession, ProjectUser>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes a method from the SavedMethod delegate.
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void RemoveSavedMethod(Action<ISession, ProjectUser> savedMethod)
        {
            SavedMethod = (Action<ISession, ProjectUser>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Adds item to the collection ViewGroupUserRelationships.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public virtual void AddItemToViewGroupUserRelationships(ViewGroupUserRelationship item)
        {
            // Check if relation is already correct.
            if (item.ProjectUser != this)
            {
                item.ProjectUser = this;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use AddItemToViewGroupUserRelationships(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being added.</param>
        protected internal virtual void InternalAddItemToViewGroupUserRelationships(ViewGroupUserRelationship item)
        {
            _viewGroupUserRelationships.Add(item);
        }

        /// <summary>
        /// Removes item from the collection ViewGroupUserRelationships.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public virtual void RemoveItemFromViewGroupUserRelationships(ViewGroupUserRelationship item)
        {
            // Don't propagate event if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromViewGroupUserRelationships(item);
                return;
            }

            // Check if relation is already correct.
            if (item.ProjectUser == this)
            {
                item.ProjectUser = null;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use RemoveItemFromViewGroupUserRelationships(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being removed.</param>
        protected internal virtual void InternalRemoveItemFromViewGroupUserRelationships(ViewGroupUserRelationship item)
        {
            // Don't remove this if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }
            _viewGroupUserRelationships.Remove(item);
        }

        /// <summary>
        /// Gets or sets the IsActive.
        /// </summary>
        /// <value>The IsActive.</value>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Boolean IsActive
        {
            get
            {
                return _isActive;
            }

            set
            {
                _isActive = value;

                // Update handlers fire on every set, even when the value is unchanged, and also
                // when NHibernate fills the property if it maps through this setter.
                InvokeUpdatedMethods("IsActive");
            }
        }

        /// <summary>
        /// Gets or sets the IsProjectAdministrator.
        /// </summary>
        /// <value>The IsProjectAdministrator.</value>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Boolean IsProjectAdministrator
        {
            get
            {
                return _isProjectAdministrator;
            }

            set
            {
                _isProjectAdministrator = value;

                // Fires "IsProjectAdministrator" on every assignment, changed or not.
                InvokeUpdatedMethods("IsProjectAdministrator");
            }
        }

        /// <summary>
        /// Gets or sets the RootPath.
        /// </summary>
        /// <value>The RootPath.</value>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.String RootPath
        {
            get
            {
                return _rootPath;
            }

            set
            {
                _rootPath = value;

                // Fires "RootPath" on every assignment. Null is stored as given.
                InvokeUpdatedMethods("RootPath");
            }
        }

        /// <summary>
        /// Gets the child in the MemberOfGroup tree.
        /// </summary>
        public virtual ReadOnlyCollection<ProjectGroupMember> MemberOfGroup
        {
            get
            {
                IList<ProjectGroupMember> returnObject = new List<ProjectGroupMember>();

                for (int i = 0; i < _memberOfGroup.Count; i++ )
                {
                    ProjectGroupMember item = _memberOfGroup[i];
                    INHibernateProxy proxy = item as INHibernateProxy;

                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }

                        item = initializer.GetImplementation() as ProjectGroupMember;
                    }

                    returnObject.Add(item);
                }

                return new ReadOnlyCollection<ProjectGroupMember>(returnObject);
            }
        }

        /// <summary>
        /// Adds item to the collection MemberOfGroup.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public virtual void AddItemToMemberOfGroup(ProjectGroupMember item)
        {
            // Check if relation is already correct.
            if (item.MemberProjectUser != this)
            {
                item.MemberProjectUser = this;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use AddItemToMemberOfGroup(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being added.</param>
        protected internal virtual void InternalAddItemToMemberOfGroup(ProjectGroupMember item)
        {
            _memberOfGroup.Add(item);
        }

        /// <summary>
        /// Removes item from the collection MemberOfGroup.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public virtual void RemoveItemFromMemberOfGroup(ProjectGroupMember item)
        {
            // Don't propagate event if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromMemberOfGroup(item);
                return;
            }

            // Check if relation is already correct.
            if (item.MemberProjectUser == this)
            {
                item.MemberProjectUser = null;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use RemoveItemFromMemberOfGroup(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being removed.</param>
        protected internal virtual void InternalRemoveItemFromMemberOfGroup(ProjectGroupMember item)
        {
            // Don't remove this if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }
            _memberOfGroup.Remove(item);
        }

        /// <summary>
        /// Gets or sets the NoteAsPlainText.
        /// </summary>
        /// <value>The NoteAsPlainText.</value>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.String NoteAsPlainText
        {
            get
            {
                return _noteAsPlainText;
            }

            protected set
            {
                // Only the Note setter and derived types set this, so it stays tied to Note.
                _noteAsPlainText = value;
            }
        }

        /// <summary>
        /// Gets the child in the ChildProjectUserProfileRshps tree.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<ProjectUserProfileRshp> ChildProjectUserProfileRshps
        {
            get
            {
                IList<ProjectUserProfileRshp> returnObject = new List<ProjectUserProfileRshp>();                
                // Owned elements that are ProjectUserProfileRshp are picked out. Other types are
                // skipped and order follows OwnedElements.
                if (OwnedElements != null)
                {
                    foreach (IElement item in OwnedElements)
                    {
                        ProjectUserProfileRshp concreteType = item as ProjectUserProfileRshp;
                        if (concreteType != null)
                        {
                            returnObject.Add(concreteType);
                        }
                    }
                }
                
                return new ReadOnlyCollection<ProjectUserProfileRshp>(returnObject);
            }
        }

        /// <summary>
        /// Gets the child in the ReviewComments tree.
        /// </summary>
        [Subsets(typeof(IElement), "Clients")]
        public virtual ReadOnlyCollection<ReviewCommentRship> ReviewComments
        {
            get
            {
                IList<ReviewCommentRship> returnObject = new List<ReviewCommentRship>();                
                // Review comments are the ReviewCommentRship entries among Clients. A null Clients
                // gives an empty result.
                if (Clients != null)
                {
                    foreach (IDependsRelationship item in Clients)
                    {
                        ReviewCommentRship concreteType = item as ReviewCommentRship;
                        if (concreteType != null)
                        {
                            returnObject.Add(concreteType);
                        }
                    }
                }
                
                return new ReadOnlyCollection<ReviewCommentRship>(returnObject);
            }
        }

        /// <summary>
        /// Gets the child in the ProjectUserProfileRshps tree.
        /// </summary>
        [Subsets(typeof(IElement), "Servers")]
        public virtual ReadOnlyCollection<ProjectUserProfileRshp> ProjectUserProfileRshps
        {
            get
            {
                IList<ProjectUserProfileRshp> returnObject = new List<ProjectUserProfileRshp>();                
                // Unlike ChildProjectUserProfileRshps, this reads Servers, so the same
                // relationship type is gathered from a different side.
                if (Servers != null)
                {
                    foreach (IDependsRelationship item in Servers)
                    {
                        ProjectUserProfileRshp concreteType = item as ProjectUserProfileRshp;
                        if (concreteType != null)
                        {
                            returnObject.Add(concreteType);
                        }
                    }
                }
                
                return new ReadOnlyCollection<ProjectUserProfileRshp>(returnObject);
            }
        }

        /// <summary>
        /// Gets or sets the Note.
        /// </summary>
        /// <value>The Note.</value>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        [LargeTextFormat("RTF")]
        public virtual System.String Note
        {
            get
            {
                return _note;
            }

            set
            {
                // Note holds RTF text. The plain-text copy is derived here and has no public
                // setter.
                _note = value;
                InvokeUpdatedMethods("Note");
                // NoteAsPlainText is refreshed after the update handlers run, so handlers reacting
                // to "Note" still see the previous plain text.
                NoteAsPlainText = Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
            }
        }

        /// <summary>
        /// Gets the child in the AssignedElementHierarchyAccess tree.
        /// </summary>
        public virtual ReadOnlyCollection<ElementHierarchyAccess> AssignedElementHierarchyAccess
        {
            get
            {
                IList<ElementHierarchyAccess> returnObject = new List<ElementHierarchyAccess>();

                for (int i = 0; i < _assignedElementHierarchyAccess.Count; i++ )
                {
                    ElementHierarchyAccess item = _assignedElementHierarchyAccess[i];
                    INHibernateProxy proxy = item as INHibernateProxy;

                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }

                        item = initializer.GetImplementation() as ElementHierarchyAccess;
                    }

                    returnObject.Add(item);
                }

                return new ReadOnlyCollection<ElementHierarchyAccess>(returnObject);
            }
        }

        /// <summary>
        /// Adds item to the collection AssignedElementHierarchyAccess.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public virtual void AddItemToAssignedElementHierarchyAccess(ElementHierarchyAccess item)
        {
            // Check if relation is already correct.
            if (item.ProjectUser != this)
            {
                item.ProjectUser = this;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use AddItemToAssignedElementHierarchyAccess(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being added.</param>
        protected internal virtual void InternalAddItemToAssignedElementHierarchyAccess(ElementHierarchyAccess item)
        {
            _assignedElementHierarchyAccess.Add(item);
        }

        /// <summary>
        /// Removes item from the collection AssignedElementHierarchyAccess.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public virtual void RemoveItemFromAssignedElementHierarchyAccess(ElementHierarchyAccess item)
        {
            // Don't propagate event if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromAssignedElementHierarchyAccess(item);
                return;
            }

            // Check if relation is already correct.
            if (item.ProjectUser == this)
            {
                item.ProjectUser = null;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use RemoveItemFromAssignedElementHierarchyAccess(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being removed.</param>
        protected internal virtual void InternalRemoveItemFromAssignedElementHierarchyAccess(ElementHierarchyAccess item)
        {
            // Don't remove this if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }
            _assignedElementHierarchyAccess.Remove(item);
        }

        /// <summary>
        /// Gets the child in the HourlyRates tree.
        /// </summary>
        public virtual ReadOnlyCollection<HourlyRate> HourlyRates
        {
            get
            {
                IList<HourlyRate> returnObject = new List<HourlyRate>();

                for (int i = 0; i < _hourlyRates.Count; i++ )
                {
                    HourlyRate item = _hourlyRates[i];
                    INHibernateProxy proxy = item as INHibernateProxy;

                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }

                        item = initializer.GetImplementation() as HourlyRate;
                    }

                    returnObject.Add(item);
                }

                return new ReadOnlyCollection<HourlyRate>(returnObject);
            }
        }

        /// <summary>
        /// Adds item to the collection HourlyRates.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public virtual void AddItemToHourlyRates(HourlyRate item)
        {
            // Check if relation is already correct.
            if (item.ProjectUser != this)
            {
                item.ProjectUser = this;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use AddItemToHourlyRates(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being added.</param>
        protected internal virtual void InternalAddItemToHourlyRates(HourlyRate item)
        {
            _hourlyRates.Add(item);
        }

        /// <summary>
        /// Removes item from the collection HourlyRates.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public virtual void RemoveItemFromHourlyRates(HourlyRate item)
        {
            // Don't propagate event if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromHourlyRates(item);
                return;
            }

            // Check if relation is already correct.
            if (item.ProjectUser == this)
            {
                item.ProjectUser = null;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use RemoveItemFromHourlyRates(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being removed.</param>
        protected internal virtual void InternalRemoveItemFromHourlyRates(HourlyRate item)
        {
            // Don't remove this if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }
            _hourlyRates.Remove(item);
        }

        /// <summary>
        /// Gets or sets the InternalHourlyRateDefault.
        /// </summary>
        /// <value>The InternalHourlyRateDefault.</value>
        public virtual HourlyRateDefaultKind InternalHourlyRateDefault
        {
            get
            {
                return _internalHourlyRateDefault;
            }

            set
            {
                _internalHourlyRateDefault = value;

                // Fires update handlers on every assignment, just like the other tracked
                // properties.
                InvokeUpdatedMethods("InternalHourlyRateDefault");
            }
        }

        /// <summary>
        /// Gets or sets the ExternalHourlyRateDefault.
        /// </summary>
        /// <value>The ExternalHourlyRateDefault.</value>
        public virtual HourlyRateDefaultKind ExternalHourlyRateDefault
        {
            get
            {
                return _externalHourlyRateDefault;
            }

            set
            {
                _externalHourlyRateDefault = value;

                InvokeUpdatedMethods("ExternalHourlyRateDefault");
            }
        }

        /// <summary>
        /// Gets the child in the AssignedStateAccess tree.
        /// </summary>
        public virtual ReadOnlyCollection<StateAccess> AssignedStateAccess
        {
            get
            {
                IList<StateAccess> returnObject = new List<StateAccess>();

                for (int i = 0; i < _assignedStateAccess.Count; i++ )
                {
                    StateAccess item = _assignedStateAccess[i];
                    INHibernateProxy proxy = item as INHibernateProxy;

                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }

                        item = initializer.GetImplementation() as StateAccess;
                    }

                    returnObject.Add(item);
                }

                return new ReadOnlyCollection<StateAccess>(returnObject);
            }
        }

        /// <summary>
        /// Adds item to the collection AssignedStateAccess.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public virtual void AddItemToAssignedStateAccess(StateAccess item)
        {
            // Check if relation is already correct.
            if (item.ProjectUser != this)
            {
                item.ProjectUser = this;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use AddItemToAssignedStateAccess(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being added.</param>
        protected internal virtual void InternalAddItemToAssignedStateAccess(StateAccess item)
        {
            _assignedStateAccess.Add(item);
        }

        /// <summary>
        /// Removes item from the collection AssignedStateAccess.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public virtual void RemoveItemFromAssignedStateAccess(StateAccess item)
        {
            // Don't propagate event if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromAssignedStateAccess(item);
                return;
            }

            // Check if relation is already correct.
            if (item.ProjectUser == this)
            {
                item.ProjectUser = null;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use RemoveItemFromAssignedStateAccess(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being removed.</param>
        protected internal virtual void InternalRemoveItemFromAssignedStateAccess(StateAccess item)
        {
            // Don't remove this if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }
            _assignedStateAccess.Remove(item);
        }

        /// <summary>
        /// Invokes the Updated methods
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This type's handlers run before the base class's handlers for the same property
            // name.
            if ( UpdatedMethod != null )
            {
                // Handlers receive the property name as a plain string, such as "IsActive", and
                // must match it exactly.
                UpdatedMethod(_session, this, propertyName);
            }

            // Invoke Updated methods in parent class
            base.InvokeUpdatedMethods(propertyName);
        }

        /// <summary>
        /// Gets or sets the ElementAccessHistory.
        /// </summary>
        public virtual ElementAccessHistory ElementAccessHistory
        {
            get
            {
                ElementAccessHistory element = null;
                // The one-to-one link is kept in a list that should hold at most one entry, and
                // the first entry is what is returned. An empty list gives null.
                if (_elementAccessHistory.Count > 0)
                {
                    element = _elementAccessHistory[0];
                    INHibernateProxy proxy = element as INHibernateProxy;

                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }

                        element = initializer.GetImplementation() as ElementAccessHistory;
                    }
                }

                return element;
            }

            set
            {
                // Don't propagate event if session is discarding changes.
                if (IsEntityDeleted)
                {
                    return;
                }

                if (value == null)
                {
                    // The list is copied before looping because entries are removed from it inside
                    // the loop.
                    foreach (ElementAccessHistory element in new List<ElementAccessHistory>(_elementAccessHistory))
                    {
                        _elementAccessHistory.Remove(element);
                        // Remove one-to-one connection
                        element.SetProjectUser(null);
                    }
                }
                else
                {
                    // Adding the same value again is skipped, so repeated assignment does not
                    // duplicate it.
                    if (!_elementAccessHistory.Contains(value))
                    {
                        _elementAccessHistory.Add(value);
                        // Create one-to-one connection
                        value.SetProjectUser(this);
                    }

                    // After the new value is added, every other entry is removed and unlinked,
                    // keeping the rule of one entry at most.
                    if (_elementAccessHistory.Count > 1)
                    {
                        foreach (ElementAccessHistory element in new List<ElementAccessHistory>(_elementAccessHistory))
                        {
                            if ( element != value )
                            {
                               _elementAccessHistory.Remove(element);
                                // Remove one-to-one connection
                                element.SetProjectUser(null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use ElementAccessHistory setter to set the one-to-one connection.
        /// </summary>
        /// <param name="item">The element being added.</param>
        protected internal virtual void SetElementAccessHistory(ElementAccessHistory item)
        {
            // The one-sided form used by the other end. It changes only this list and never calls
            // back into the item.
            if (item == null)
            {
                foreach (ElementAccessHistory element in new List<ElementAccessHistory>(_elementAccessHistory))
                {
                    _elementAccessHistory.Remove(element);
                }
            }
            else
            {
                if (!_elementAccessHistory.Contains(item))
                {
                    _elementAccessHistory.Add(item);
                }

                if (_elementAccessHistory.Count > 1)
                {
                    foreach (ElementAccessHistory element in new List<ElementAccessHistory>(_elementAccessHistory))
                    {
                        if (element != item)
                        {
                            // Deleted entries are left in place while their deletion is handled.
                            if (  element.IsEntityDeleted )
                                continue;
                            // An old entry is removed only if it still points at this project
                            // user. Entries already moved to another owner are handled by that
                            // owner.
                            if (this.Equals(element.ProjectUser))
                            _elementAccessHistory.Remove(element);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the ProjectUserAccessRights.
        /// </summary>
        public virtual ProjectUserAccessRights ProjectUserAccessRights
        {
            get
            {
                ProjectUserAccessRights element = null;
                if (_projectUserAccessRights.Count > 0)
                {
                    element = _projectUserAccessRights[0];
                    INHibernateProxy proxy = element as INHibernateProxy;

                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }

                        element = initializer.GetImplementation() as ProjectUserAccessRights;
                    }
                }

                return element;
            }

            set
            {
                // Don't propagate event if session is discarding changes.
                if (IsEntityDeleted)
                {
                    return;
                }

                if (value == null)
                {
                    // Copied before the loop because entries are removed during it.
                    foreach (ProjectUserAccessRights element in new List<ProjectUserAccessRights>(_projectUserAccessRights))
                    {
                        _projectUserAccessRights.Remove(element);
                        // Remove one-to-one connection
                        element.SetProjectUser(null);
                    }
                }
                else
                {
                    if (!_projectUserAccessRights.Contains(value))
                    {
                        _projectUserAccessRights.Add(value);
                        // Create one-to-one connection
                        value.SetProjectUser(this);
                    }

                    // Extra entries left after an add are pruned and unlinked, so only value
                    // remains.
                    if (_projectUserAccessRights.Count > 1)
                    {
                        foreach (ProjectUserAccessRights element in new List<ProjectUserAccessRights>(_projectUserAccessRights))
                        {
                            if ( element != value )
                            {
                               _projectUserAccessRights.Remove(element);
                                // Remove one-to-one connection
                                element.SetProjectUser(null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use ProjectUserAccessRights setter to set the one-to-one connection.
        /// </summary>
        /// <param name="item">The element being added.</param>
        protected internal virtual void SetProjectUserAccessRights(ProjectUserAccessRights item)
        {
            // The one-sided counterpart used by the other end. It changes this list only.
            if (item == null)
            {
                foreach (ProjectUserAccessRights element in new List<ProjectUserAccessRights>(_projectUserAccessRights))
                {
                    _projectUserAccessRights.Remove(element);
                }
            }
            else
            {
                if (!_projectUserAccessRights.Contains(item))
                {
                    _projectUserAccessRights.Add(item);
                }

                if (_projectUserAccessRights.Count > 1)
                {
                    foreach (ProjectUserAccessRights element in new List<ProjectUserAccessRights>(_projectUserAccessRights))
                    {
                        if (element != item)
                        {
                            // Deleted entries are skipped so their removal is left to the session.
                            if (  element.IsEntityDeleted )
                                continue;
                            // Only entries still pointing here are removed.
                            if (this.Equals(element.ProjectUser))
                            _projectUserAccessRights.Remove(element);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the child in the MultiReviewComments tree.
        /// </summary>
        [Subsets(typeof(IElement), "Clients")]
        public virtual ReadOnlyCollection<MultiReviewComment> MultiReviewComments
        {
            get
            {
                IList<MultiReviewComment> returnObject = new List<MultiReviewComment>();                
                // MultiReviewComment entries are filtered from Clients, the same source as
                // ReviewComments.
                if (Clients != null)
                {
                    foreach (IDependsRelationship item in Clients)
                    {
                        MultiReviewComment concreteType = item as MultiReviewComment;
                        if (concreteType != null)
                        {
                            returnObject.Add(concreteType);
                        }
                    }
                }
                
                return new ReadOnlyCollection<MultiReviewComment>(returnObject);
            }
        }


        /// <summary>
        /// Gets or sets the ExportImportRights.
        /// </summary>
        /// <value>The ExportImportRights.</value>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual ExportImportRights ExportImportRights
        {
            get
            {
                return _exportImportRights;
            }

            set
            {
                _exportImportRights = value;

                // The export/import rights change is reported under "ExportImportRights".
                InvokeUpdatedMethods("ExportImportRights");
            }
        }

        /// <summary>
        /// Gets the child in the ConfigurableAiAssistantUserPrompts tree.
        /// </summary>
        public virtual ReadOnlyCollection<ConfigurableAiAssistantUserPrompts> ConfigurableAiAssistantUserPrompts
        {
            get
            {
                IList<ConfigurableAiAssistantUserPrompts> returnObject = new List<ConfigurableAiAssistantUserPrompts>();

                for (int i = 0; i < _configurableAiAssistantUserPrompts.Count; i++ )
                {
                    ConfigurableAiAssistantUserPrompts item = _configurableAiAssistantUserPrompts[i];
                    INHibernateProxy proxy = item as INHibernateProxy;

                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }

                        item = initializer.GetImplementation() as ConfigurableAiAssistantUserPrompts;
                    }

                    returnObject.Add(item);
                }

                return new ReadOnlyCollection<ConfigurableAiAssistantUserPrompts>(returnObject);
            }
        }

        /// <summary>
        /// Adds item to the collection ConfigurableAiAssistantUserPrompts.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public virtual void AddItemToConfigurableAiAssistantUserPrompts(ConfigurableAiAssistantUserPrompts item)
        {
            // Check if relation is already correct.
            if (item.ProjectUser != this)
            {
                // Sets only the prompt's back reference. The list is changed through the internal
                // add.
                item.ProjectUser = this;
            }
        }

        /// <summary>
        /// Gets or sets the OverrideExportImportRights.
        /// </summary>
        /// <value>The OverrideExportImportRights.</value>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool OverrideExportImportRights
        {
            get
            {
                return _overrideExportImportRights;
            }

            set
            {
                _overrideExportImportRights = value;

                // Reported under "OverrideExportImportRights", separately from the rights value
                // itself.
                InvokeUpdatedMethods("OverrideExportImportRights");
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use AddItemToConfigurableAiAssistantUserPrompts(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being added.</param>
        protected internal virtual void InternalAddItemToConfigurableAiAssistantUserPrompts(ConfigurableAiAssistantUserPrompts item)
        {
            _configurableAiAssistantUserPrompts.Add(item);
        }

        /// <summary>
        /// Removes item from the collection ConfigurableAiAssistantUserPrompts.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public virtual void RemoveItemFromConfigurableAiAssistantUserPrompts(ConfigurableAiAssistantUserPrompts item)
        {
            // Don't propagate event if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }

            // A deleted prompt is removed from the list directly without touching it.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromConfigurableAiAssistantUserPrompts(item);
                return;
            }

            // Check if relation is already correct.
            if (item.ProjectUser == this)
            {
                item.ProjectUser = null;
            }
        }

        /// <summary>
        /// To be used by NHibernate only.
        /// Use RemoveItemFromConfigurableAiAssistantUserPrompts(item) to modify the collection.
        /// </summary>
        /// <param name="item">The item being removed.</param>
        protected internal virtual void InternalRemoveItemFromConfigurableAiAssistantUserPrompts(ConfigurableAiAssistantUserPrompts item)
        {
            // Don't remove this if session is discarding changes.
            if (IsEntityDeleted)
            {
                return;
            }
            _configurableAiAssistantUserPrompts.Remove(item);
        }

   
    }
}
