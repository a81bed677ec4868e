/*
 * Holds one project as a persistent NHibernate entity in the element hierarchy, together with its
 * project-wide settings and its links to many child and related entities. Scalar settings are
 * plain fields. Many of the later setters call InvokeUpdatedMethods, which runs the static
 * UpdatedMethod handlers and then the base class with the property name. Child collections come in
 * two forms: private lists, whose getters copy and unproxy each item, and typed views filtered out
 * of the inherited OwnedElements, Clients or Servers. The public AddItemTo/RemoveItemFrom methods
 * change a link by setting the child's back reference, while the protected internal Internal* and
 * Set* methods edit the private lists directly. Static delegate lists for validation, save, update
 * and delete are shared by every Project and are called from Validate, OnSave,
 * InvokeUpdatedMethods and OnDelete.
 */
using System.Linq;
using System.Collections.ObjectModel;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate.Proxy;
using System;
using System.Collections.Generic;
using NHibernate;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using System.Data;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Defines the core type of the whole Objectif PM model, everything for a project is located below it. Besides the hierarchical containment it must be referenceable from every other 
	/// part of the model. 
	/// </summary>
	[SemanticEntityName("Project")]
	[AllowedCopyMoveAction(CopyMoveAction.Move)]
	public class Project : Entities.IElement
	{

		/// <summary>
		/// Parameterless constructor, which NHibernate needs to create the entity and its proxies;
		/// every private list starts empty through its field initializer.
		/// </summary>
		public Project() : base() {}

		#region Property CurrencyUnit

		/// <summary>
		/// Default currency unit for projects.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual string CurrencyUnit
		{
			get { return _currencyUnit; }
			// Plain assignment with no change notification, so no UpdatedMethod handler hears of a
			// new currency unit.
			set { _currencyUnit = value; }
		}
		private string _currencyUnit;

		#endregion

		#region Property DefaultActivityCalculationMode

		/// <summary>
		/// Default cost/time calculation mode of a project
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual ActivityCalculationMode DefaultActivityCalculationMode
		{
			get { return _defaultActivityCalculationMode; }
			// Stored without notification; InvokeUpdatedMethods is not called for this default
			// mode.
			set { _defaultActivityCalculationMode = value; }
		}
		private ActivityCalculationMode _defaultActivityCalculationMode;

		#endregion

		#region Property DefaultActivityRestrictionType

		/// <summary>
		/// Default harness value of a project
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual ActivityRestrictionKind DefaultActivityRestrictionType
		{
			get { return _defaultActivityRestrictionType; }
			// Stored without notification, like the other early defaults in this file.
			set { _defaultActivityRestrictionType = value; }
		}
		private ActivityRestrictionKind _defaultActivityRestrictionType;

		#endregion

		#region Property SetIgnoreChildrenForActivities

		/// <summary>
		/// Sets whether or not existing children are ignored whenever an activity is created.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual bool SetIgnoreChildrenForActivities
		{
			get { return _setIgnoreChildrenForActivities; }
			// Plain flag setter; nothing in this file reads the value, it is only kept and
			// persisted with the project.
			set { _setIgnoreChildrenForActivities = value; }
		}
		private bool _setIgnoreChildrenForActivities;

		#endregion

		#region Property ProcessName

		/// <summary>
		/// This is the projects derived process name. In the process will be determined what kind of process this project is linked to.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual string ProcessName
		{
			get { return _processName; }
			// Stored as given, including null, with no validation or notification.
			set { _processName = value; }
		}
		private string _processName;

		#endregion

		#region Property DisableTimeManager

		/// <summary>
		/// With this attribute the time manager can be configured on project level
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual bool DisableTimeManager
		{
			get { return _disableTimeManager; }
			// Stored without notification; unlike IsPublic further down, changing it does not
			// reach UpdatedMethod handlers.
			set { _disableTimeManager = value; }
		}
		private bool _disableTimeManager;

		#endregion

		#region Property CostCategories

    /// <summary>
    /// Defines the cost types for a project.
    /// </summary>
		public virtual ReadOnlyCollection<Entities.CostCategory> CostCategories
		{
			get
			{
		    // Builds a snapshot: the backing list is first copied into an array of the same
		    // length, so the loop below works on a fixed set even if the list changes while
		    // proxies are being loaded.
		    Entities.CostCategory[] copy = new Entities.CostCategory[_costCategories.Count];
        // CopyTo fills the array from index 0; with an empty list the array has length 0 and the
        // getter returns an empty read-only collection.
        _costCategories.CopyTo(copy, 0);
		    List<Entities.CostCategory> initializedCopy = new List<Entities.CostCategory>(copy.Length);
        foreach (Entities.CostCategory costCategory in copy) {
          Entities.CostCategory senderToCast = costCategory as Entities.CostCategory;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          // A non-proxy element falls straight through and is added as it is.
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            // Initialize loads the row through the NHibernate session, so an uninitialized proxy
            // can cause a database read here and needs the session still open.
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            // GetImplementation returns the loaded object behind the proxy; the cast is to the
            // element type of this collection.
            senderToCast = (Entities.CostCategory) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        // The new list is not kept anywhere else, so the ReadOnlyCollection is a fixed snapshot:
        // later adds or removes on the project do not show up in a collection already returned.
        return new ReadOnlyCollection<Entities.CostCategory>(initializedCopy);
			}
		}

		/// <summary>
		/// Backing list for cost categories; in this file it grows only through
		/// InternalAddItemToCostCategories and shrinks only through
		/// InternalRemoveItemFromCostCategories.
		/// </summary>
		private IList<Entities.CostCategory> _costCategories = new List<Entities.CostCategory>();

		#endregion

		#region Property ResourceRequests

		/// <summary>
		/// Lists the resource requests defined in a project.
		/// </summary>
		[Subsets(typeof(Entities.IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<Entities.ResourceRequest> ResourceRequests
		{
			get
			{
            // With no OwnedElements collection, the property returns an empty collection rather
            // than null, so callers can enumerate without a null check.
            if (OwnedElements == null)
            {
                return new ReadOnlyCollection<Entities.ResourceRequest>(new List<Entities.ResourceRequest>());
            }
            // OfType keeps every owned element that is a ResourceRequest, subclasses included, and
            // ToList copies the matches, so the result does not follow later changes to
            // OwnedElements.
            return new ReadOnlyCollection<Entities.ResourceRequest>(OwnedElements.OfType<Entities.ResourceRequest>().ToList());
			}
		}

		private IList<Entities.ResourceRequest> _resourceRequests = new List<Entities.ResourceRequest>();

		#endregion

		#region Property ViewGroups

		/// <summary>
		/// Lists the view groups defined in a project.
		/// </summary>
		[Subsets(typeof(Entities.IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<Entities.ViewGroup> ViewGroups
		{
			get
			{
            // Same null rule as the other OwnedElements views: a missing collection yields an
            // empty result.
            if (OwnedElements == null)
            {
                return new ReadOnlyCollection<Entities.ViewGroup>(new List<Entities.ViewGroup>());
            }
            // View groups are not stored separately; they are the owned elements of type
            // ViewGroup, copied into a new list at the moment of the call.
            return new ReadOnlyCollection<Entities.ViewGroup>(OwnedElements.OfType<Entities.ViewGroup>().ToList());
			}
		}

		private IList<Entities.ViewGroup> _viewGroups = new List<Entities.ViewGroup>();

		#endregion

		#region Class methods

		#region Method ValidationMethod

		/// <summary>
		/// Method that is executed during Validate()
		/// </summary>
		public static Func<Entities.Project, ISession, string> ValidationMethod
		{
			get
			{
				// Returns the combined delegate, or null when no validator has been registered or
				// all have been removed again.
				return _validationMethod;
			}
			private set
			{
				// Interlocked.Exchange writes the new delegate reference atomically;
				// AddValidationMethod and RemoveValidationMethod build that new delegate from the
				// value read just before.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		/// <summary>
		/// Static, so one validator list serves every Project instance in the process;
		/// Delegate.Combine and Delegate.Remove replace the whole delegate rather than editing it.
		/// </summary>
		private static Func<Entities.Project, ISession, string> _validationMethod;

		#endregion

		#endregion
		
		protected override void OnLoad()
		{
			// Only forwards to the base class; no project-specific work happens when an instance
			// is loaded.
			base.OnLoad();
		}

		protected override void OnSave()
		{
			// Base work runs first, so the SavedMethod handlers below see the entity after the
			// base class has processed the save.
			base.OnSave();
			UpdateHierarchicalOwnerId();
			// SavedMethod is null until a handler is registered; with several handlers, Invoke
			// calls them in registration order and an exception from one stops the ones after it.
			if(SavedMethod != null)
			{
				// Each handler gets the entity's current _session and this project.
				SavedMethod.Invoke(_session, this);
			}
		}

		protected override void OnUpdate()
		{
			// Updates run the base logic and the hierarchy step but not UpdatedMethod; those
			// handlers are raised per property from the setters instead.
			base.OnUpdate();
			UpdateHierarchicalOwnerId();
		}

		protected override void OnDelete()
		{                        
			// Delete handlers run first, while budgets, resource pools, region and value streams
			// are still linked, so a handler can still read them.
			if(DeletedMethod != null)
			{
				DeletedMethod.Invoke(_session, this);
			}

		    // Budgets returns a fresh snapshot, so clearing each budget's Project cannot disturb
		    // this loop even if that setter changes _budgets.
		    foreach (Entities.ProjectBudget item in Budgets)
		    {
		        item.Project = null;
		    }
		    // Same pattern for resource pools: the AssignedResourcePools getter copies the list,
		    // so clearing AssignedProject inside the loop is fine.
		    foreach (Entities.AssignedResourcePool item in AssignedResourcePools)
		    {
		        item.AssignedProject = null;
		    }
		    // Setting the region to null goes through the property setter, which removes this
		    // project from the old region's project list.
		    this.GeographicalRegion = null;
            // Guarded against a null list before each value stream is detached.
            if(_containedInValueStream != null)
            {
                foreach (var item in _containedInValueStream)
                {
                    // Value streams already marked deleted are skipped, so only live ones are told
                    // to drop their link to this project.
                    if (!item.IsEntityDeleted)
                    {
                        item.SetValueStreamProject(null);
                    }
                }
                // The list is emptied afterwards whether or not any item was skipped, so no value
                // stream stays in it after delete.
                _containedInValueStream.Clear();
            }

			// Base delete runs last, after every link above has been cut.
			base.OnDelete();
		}

		public override void Validate()
		{
			// Base validation runs first; if it throws, the registered validators are never
			// called.
			base.Validate();
			if(ValidationMethod != null)
			{
				// Collects the messages of all validators; it stays empty when every validator
				// returns null or an empty string.
				string result = string.Empty;
				// GetInvocationList is needed because invoking a multicast Func directly would
				// return only the last handler's string; this way each handler's message is kept.
				foreach(Func<Project, ISession, string> func in ValidationMethod.GetInvocationList().Cast<Func<Project, ISession, string>>())
				{
                    // Each validator gets this project and the current _session; a thrown
                    // exception leaves the loop and skips the rest.
                    string message = func(this, _session);
                    if (!string.IsNullOrEmpty(message))
                    {
                        // A newline is put only between messages: for results "Name missing", ""
                        // and "Dates reversed" the text becomes "Name missing" + NewLine + "Dates
                        // reversed".
                        result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + message;
                    }
				}
				if (!string.IsNullOrEmpty(result))
				{
					// All messages are reported together in one ValidationFailure instead of
					// stopping at the first failing validator.
					throw new ValidationFailure(result);
				}
			}
		}

		/// <summary>
		/// Add Method for CostCategories.
		/// </summary>
		virtual public void AddItemToCostCategories(Entities.CostCategory item)
		{
			// Only the back reference on the category is set; nothing here adds to
			// _costCategories, and when item.Project is already this project the call changes
			// nothing.
			if(item.Project != this)
			{
				item.Project = this;
			}
		}

		/// <summary>
		/// Remove method for CostCategories.
		/// </summary>
		virtual public void RemoveItemFromCostCategories(Entities.CostCategory item)
		{
            // Once the project is marked deleted, removal requests are ignored and the lists stay
            // as they are.
            if (IsEntityDeleted)
            {
                return;
            }
            // A deleted category has its back reference left alone and is only dropped from the
            // local list.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromCostCategories(item);
                return;
            }
			// The category's Project is cleared only when it still points at this project, so a
			// category that already moved to another project is not detached from it.
			if(item.Project == this)
			{
				item.Project = null;
			}
		}

    #region Property DeletePending

    /// <summary>
    /// Indicates whether this project is being deleted, this is needed to avoid call stack overflow scenarios.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual bool DeletePending
    {
      get { return _deletePending; }
      set { _deletePending = value; }
    }
    private bool _deletePending;

    #endregion

		#region Class methods

		#region Method AddValidationMethod

		/// <summary>
		/// Adds a given function in the Validation Method queue.
		/// </summary>
		/// <param name="validationMethod">Method to add as a ValidationMethod</param>
		public static void AddValidationMethod(Func<Entities.Project, ISession, string> validationMethod)
		{
			// Add the given method to this events invocation list
			ValidationMethod = (Func<Entities.Project, ISession, string>) Delegate.Combine(ValidationMethod, validationMethod);
		}

		#endregion
		
		#region Method RemoveValidationMethod
		
		/// <summary>
		/// Removes the given method from the ValidationMethod
		/// </summary>
		/// <param name="validationMethod">Method to remove from the ValidationMethod</param>
		public static void RemoveValidationMethod(Func<Entities.Project, ISession, string> validationMethod)
		{
			// Remove the given method from this classes  invocation list
			ValidationMethod = (Func<Entities.Project, ISession, string>) Delegate.Remove(ValidationMethod, validationMethod);
		}

		#endregion
		
		#endregion

		#region InternalRelations

    protected internal virtual void InternalAddItemToCostCategories(Entities.CostCategory item)
		{
			// Appends without a duplicate check, so a second call with the same category stores it
			// twice.
			_costCategories.Add(item);
		}

    protected internal virtual void InternalRemoveItemFromCostCategories(Entities.CostCategory item)
		{
			// While the project is marked deleted the list is kept unchanged; List.Remove takes
			// out only the first matching entry and does nothing if the item is absent.
			if (!IsEntityDeleted)
			{
				_costCategories.Remove(item);
			}
		}
		#endregion

		#region Property DefaultWorkingDayStartTime

		/// <summary>
		/// Start time of a default working day.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual DateTime DefaultWorkingDayStartTime
		{
			get { return _defaultWorkingDayStartTime; }
			// Stored as a full DateTime with no check against DefaultWorkingDayEndTime.
			set { _defaultWorkingDayStartTime = value; }
		}
		private DateTime _defaultWorkingDayStartTime;

		#endregion

		#region Property DefaultWorkingDayEndTime

		/// <summary>
		/// End time of a default working day.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual DateTime DefaultWorkingDayEndTime
		{
			get { return _defaultWorkingDayEndTime; }
			// No ordering rule against the start time is enforced in this setter.
			set { _defaultWorkingDayEndTime = value; }
		}
		private DateTime _defaultWorkingDayEndTime;

		#endregion

		#region Property SchedulingPrecision

		/// <summary>
		/// Attribute indicating the precision to use in scheduling operations.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual SchedulingPrecision SchedulingPrecision
		{
			get { return _schedulingPrecision; }
			// Property and enum share the name SchedulingPrecision; the value is stored without
			// notification.
			set { _schedulingPrecision = value; }
		}
		private SchedulingPrecision _schedulingPrecision;

		#endregion

		#region Property DefaultWorkingTimeUnit

		/// <summary>
		/// Time unit of a default working day.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual TimeUnit DefaultWorkingTimeUnit
		{
			get { return _defaultWorkingTimeUnit; }
			// Plain setter; the unit is stored separately from DefaultWorkingTimePerDay and
			// neither setter converts the other.
			set { _defaultWorkingTimeUnit = value; }
		}
		private TimeUnit _defaultWorkingTimeUnit;

		#endregion

		#region Property DefaultWorkingTimePerDay

		/// <summary>
		/// Working time for a default working day.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual long DefaultWorkingTimePerDay
		{
			get { return _defaultWorkingTimePerDay; }
			// Stored as a raw long; this setter does not check its range or unit.
			set { _defaultWorkingTimePerDay = value; }
		}
		private long _defaultWorkingTimePerDay;

		#endregion

		#region Property SchedulingDirection

		/// <summary>
		/// Attribute indicating the direction algorithm to use in scheduling operations.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual SchedulingDirection SchedulingDirection
		{
			get { return _schedulingDirection; }
			// Plain setter with no notification, like the other scheduling defaults.
			set { _schedulingDirection = value; }
		}
		private SchedulingDirection _schedulingDirection;

		#endregion

		#region Property ProjectUsers

		/// <summary>
		/// Lists the project users that are to be shown for the selected project.
		/// </summary>
		[Subsets(typeof(Entities.IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<Entities.ProjectUser> ProjectUsers
		{
			get
			{
            // Returns an empty collection instead of null when OwnedElements is missing.
            if (OwnedElements == null)
            {
                return new ReadOnlyCollection<Entities.ProjectUser>(new List<Entities.ProjectUser>());
            }
            // Project users are the owned elements of type ProjectUser, copied at the moment of
            // the call.
            return new ReadOnlyCollection<Entities.ProjectUser>(OwnedElements.OfType<Entities.ProjectUser>().ToList());
			}
		}

		private IList<Entities.ProjectUser> _projectUsers = new List<Entities.ProjectUser>();

		#endregion

		#region Property ProjectGroups

		/// <summary>
		/// Gets the project groups.
		/// </summary>
		/// <value>
		/// The project groups.
		/// </value>
		[Subsets(typeof(Entities.IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<Entities.ProjectGroup> ProjectGroups
		{
			get
			{
            // Same empty-result rule as the other OwnedElements views.
            if (OwnedElements == null)
            {
                return new ReadOnlyCollection<Entities.ProjectGroup>(new List<Entities.ProjectGroup>());
            }
            // Project groups are derived from OwnedElements by type rather than read from a list
            // of their own.
            return new ReadOnlyCollection<Entities.ProjectGroup>(OwnedElements.OfType<Entities.ProjectGroup>().ToList());
			}
		}

		private IList<Entities.ProjectGroup> _projectGroups = new List<Entities.ProjectGroup>();
		#endregion

		private void UpdateHierarchicalOwnerId()
		{
		}

		#region Property Calendars

    /// <summary>
    /// Selects the calendars of a project.
    /// </summary>
		public virtual ReadOnlyCollection<Entities.Calendar> Calendars
		{
			get
			{
		    // Snapshot of the calendars: the list is copied to an array, each proxy is loaded and
		    // unwrapped, and the result is wrapped read-only.
		    Entities.Calendar[] copy = new Entities.Calendar[_calendars.Count];
        _calendars.CopyTo(copy, 0);
		    // Capacity is set to the copied count, so the list does not need to grow while it is
		    // being filled.
		    List<Entities.Calendar> initializedCopy = new List<Entities.Calendar>(copy.Length);
        foreach (Entities.Calendar calendar in copy) {
          Entities.Calendar senderToCast = calendar as Entities.Calendar;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            // After Initialize, GetImplementation hands back the real Calendar, which replaces the
            // proxy in the returned list.
            senderToCast = (Entities.Calendar) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        return new ReadOnlyCollection<Entities.Calendar>(initializedCopy);
			}
		}

		/// <summary>
		/// Backing list for calendars; changed in this file only by InternalAddItemToCalendars and
		/// InternalRemoveItemFromCalendars.
		/// </summary>
		private IList<Entities.Calendar> _calendars = new List<Entities.Calendar>();

		#endregion

		#region Property WorkingDays

    /// <summary>
    /// Selects the working days of a project.
    /// </summary>
		public virtual ReadOnlyCollection<Entities.WorkingDay> WorkingDays
		{
			get
			{
		    // Builds the working-day snapshot in the same copy-then-unproxy way as Calendars.
		    Entities.WorkingDay[] copy = new Entities.WorkingDay[_workingDays.Count];
        _workingDays.CopyTo(copy, 0);
		    List<Entities.WorkingDay> initializedCopy = new List<Entities.WorkingDay>(copy.Length);
        foreach (Entities.WorkingDay workingDay in copy) {
          Entities.WorkingDay senderToCast = workingDay as Entities.WorkingDay;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              // Loading an uninitialized working-day proxy goes through the NHibernate session.
              lazyInitializer.Initialize();
            }
            senderToCast = (Entities.WorkingDay) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        // The returned collection is read-only and does not follow later changes to _workingDays.
        return new ReadOnlyCollection<Entities.WorkingDay>(initializedCopy);
			}
		}

		private IList<Entities.WorkingDay> _workingDays = new List<Entities.WorkingDay>();

		#endregion

		#region Property ParentOrganization

    /// <summary>
    /// Gets or sets the parent organization.
    /// </summary>
    [Subsets(typeof (Entities.IElement), "Owner")]
    public virtual Entities.Organization ParentOrganization
    {
      get
      {
        // The owner is read through the base class and may be any element type or an NHibernate
        // proxy.
        Entities.IElement casted = base.InternalGetOwner();
        // A proxy is resolved only when a session is present; without a session the owner is
        // returned as it is and is still passed through the type check below.
        if ((casted is NHibernate.Proxy.INHibernateProxy) && (_session != null))
        {
          // Get by Id returns the Organization for that key, or null if there is none, in which
          // case the getter returns null.
          casted = _session.Get<Entities.Organization>(casted.Id);
          if (casted != null)
          {
            // Unproxy through the persistence context makes sure the caller gets the concrete
            // Organization rather than a proxy.
            casted = (Entities.Organization) _session.GetSessionImplementation().PersistenceContext.Unproxy(casted);
          }
        }
        // The as-cast yields null when the owner is not an Organization, for example when the
        // project sits under another kind of element.
        return casted as Entities.Organization;
      }
      set
      {
        // Owner is reassigned only when it is null or differs from value, so setting the same
        // organization again does not go through the Owner setter.
        if ((Owner == null) ||
            (!Owner.Equals(value)))
        {
          // Parenting is kept in the shared Owner relation; there is no separate organization
          // field.
          Owner = value;
        }
      }
    }
		#endregion

		#region Method AddItemToCalendars

		/// <summary>
		/// Add method for Calendars.
		/// </summary>
		virtual public void AddItemToCalendars(Entities.Calendar item)
		{
            // Only sets the back reference on the calendar; this method does not touch _calendars.
            if (item.Project != this)
			{
				item.Project = this;
			}
		}

    protected internal virtual void InternalAddItemToCalendars(Entities.Calendar item)
		{
			// Appends without checking for duplicates.
			_calendars.Add(item);
		}

		#endregion

		#region Method RemoveItemFromCalendars

		/// <summary>
		/// Remove method for Calendars.
		/// </summary>
		virtual public void RemoveItemFromCalendars(Entities.Calendar item)
		{
            // Removal is ignored once the project itself is marked deleted.
            if (IsEntityDeleted)
            {
                return;
            }
            // A deleted calendar is only taken out of the local list; its own Project reference is
            // not changed.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromCalendars(item);
                return;
            }
            // The back reference is cleared only when it still names this project.
            if (item.Project == this)
			{
				item.Project = null;
			}
		}

		#endregion

		#region Method InternalRemoveItemFromCalendars

    protected internal virtual void InternalRemoveItemFromCalendars(Entities.Calendar item)
		{
            // While the project is deleted the calendars list is left intact.
            if (!IsEntityDeleted)
            {
                _calendars.Remove(item);
            }
		}
		#endregion

		#region Method AddItemToWorkingDays

		/// <summary>
		/// Add method for WorkingDays.
		/// </summary>
		virtual public void AddItemToWorkingDays(Entities.WorkingDay item)
		{
            // Sets the working day's Project only when it points elsewhere, so repeating the call
            // changes nothing.
            if (item.Project != this)
			{
				item.Project = this;
			}
		}

    protected internal virtual void InternalAddItemToWorkingDays(Entities.WorkingDay item)
		{
			// Adds without a duplicate check; the same working day added twice appears twice in
			// WorkingDays.
			_workingDays.Add(item);
		}

		#endregion

		#region Method RemoveItemFromWorkingDays

		/// <summary>
		/// Remove method for WorkingDays.
		/// </summary>
		virtual public void RemoveItemFromWorkingDays(Entities.WorkingDay item)
		{
            // Does nothing once the project is marked deleted.
            if (IsEntityDeleted)
            {
                return;
            }
            // For a deleted working day only the local list entry is removed.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromWorkingDays(item);
                return;
            }
            // The link is cleared only if the working day still belongs to this project.
            if (item.Project == this)
			{
				item.Project = null;
			}
		}

		#endregion

		#region Method InternalRemoveItemFromWorkingDays

    protected internal virtual void InternalRemoveItemFromWorkingDays(Entities.WorkingDay item)
		{
            // Skipped while the project is deleted, so the list keeps its contents.
            if (!IsEntityDeleted)
            {
                _workingDays.Remove(item);
            }
		}
		#endregion

		#region Property EarnedValueCalculationMode

    /// <summary>
    /// Defines the calculation methodology for earned value calculations.
    /// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual EarnedValueCalculationMode EarnedValueCalculationMode
		{
			get { return _earnedValueCalculationMode; }
			// Plain setter; changing the calculation mode does not notify UpdatedMethod handlers.
			set { _earnedValueCalculationMode = value; }
		}
		private EarnedValueCalculationMode _earnedValueCalculationMode;

		#endregion

		#region Property PlanningRevisionPoint

    /// <summary>
    /// The revision point ID of the revision point that currently represents
    /// the project plan.
    /// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual long? PlanningRevisionPoint
		{
			get { return _planningRevisionPoint; }
			// Nullable id of a revision point, stored as given; no existence check is made.
			set { _planningRevisionPoint = value; }
		}
		private long? _planningRevisionPoint;

		#endregion

		#region Property GeographicalRegion

		/// <summary>
		/// Refers to the geographical region to which the project belongs.
		/// </summary>
		public virtual Entities.GeographicalRegion GeographicalRegion
		{
			get
			{
				// The field may hold an NHibernate proxy; the getter always returns the real
				// region.
				INHibernateProxy dynProxy = _geographicalRegion as INHibernateProxy;
				if (dynProxy != null)
				{
					ILazyInitializer iinit = dynProxy.HibernateLazyInitializer;
					if (iinit.IsUninitialized)
					{
						// Loads the region through the session when it has not been loaded yet.
						iinit.Initialize();
					}
					return (Entities.GeographicalRegion) iinit.GetImplementation();
				}
				else
				{
					// A non-proxy value, including null, is returned unchanged.
					return _geographicalRegion;
				}

			}
			set
			{
				// Nothing happens when the same region is set again, so no remove/add cycle runs
				// on the regions' project lists.
				if (_geographicalRegion != value)
				{
					if (_geographicalRegion != null)
					{
            // The old region drops this project from its own list before the field changes.
            _geographicalRegion.InternalRemoveItemFromProjects(this);
					}
					// The field is set before the new region is told, so the region sees the
					// updated link when it adds this project.
					_geographicalRegion = value;
					if (_geographicalRegion != null)
					{
            // Setting null only removes the old link; no region receives this project.
            _geographicalRegion.InternalAddItemToProjects(this);
					}

				}
			}
		}

		private Entities.GeographicalRegion _geographicalRegion;

		#endregion

		#region Property SettingGroups

    /// <summary>
    /// Contains setting group instances.
    /// </summary>
		public virtual ReadOnlyCollection<Entities.SettingGroup> SettingGroups
		{
			get
			{
		    // Same copy-and-unproxy snapshot as the other child lists, here for setting groups.
		    Entities.SettingGroup[] copy = new Entities.SettingGroup[_settingGroups.Count];
        _settingGroups.CopyTo(copy, 0);
		    List<Entities.SettingGroup> initializedCopy = new List<Entities.SettingGroup>(copy.Length);
        foreach (Entities.SettingGroup settingGroup in copy) {
          Entities.SettingGroup senderToCast = settingGroup as Entities.SettingGroup;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            senderToCast = (Entities.SettingGroup) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        // Returned as a new read-only list each call.
        return new ReadOnlyCollection<Entities.SettingGroup>(initializedCopy);
			}
		}

		private IList<Entities.SettingGroup> _settingGroups = new List<Entities.SettingGroup>();

		#endregion

		#region Method AddItemToSettingGroups

		/// <summary>
		/// Add method for SettingGroups.
		/// </summary>
		virtual public void AddItemToSettingGroups(Entities.SettingGroup item)
		{
            // Setting groups link back through ParentAsProject instead of a Project property; only
            // that back reference is set here.
            if (item.ParentAsProject != this)
			{
				item.ParentAsProject = this;
			}
		}

    protected internal virtual void InternalAddItemToSettingGroups(Entities.SettingGroup item)
		{
			// Adds without a duplicate check.
			_settingGroups.Add(item);
		}

		#endregion

		#region Method RemoveItemFromSettingGroups
		
		/// <summary>
		/// Remove method for SettingGroups.
		/// </summary>
		virtual public void RemoveItemFromSettingGroups(Entities.SettingGroup item)
		{
            // No removal once the project is marked deleted.
            if (IsEntityDeleted)
            {
                return;
            }
            // A deleted setting group is only dropped from the local list.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromSettingGroups(item);
                return;
            }
            // ParentAsProject is cleared only while it still points at this project.
            if (item.ParentAsProject == this)
			{
				item.ParentAsProject = null;
			}
		}

		#endregion

		#region Property RootActivities

    /// <summary>
    /// Selects the root activities of a given project.
    /// </summary>
		[Subsets(typeof(Entities.IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<Entities.Activity> RootActivities
		{
			get
			{
            // An empty collection is returned when OwnedElements is null.
            if (OwnedElements == null)
            {
                return new ReadOnlyCollection<Entities.Activity>(new List<Entities.Activity>());
            }
            // Only direct owned elements are considered, so activities nested under other
            // activities are not part of this result.
            return new ReadOnlyCollection<Entities.Activity>(OwnedElements.OfType<Entities.Activity>().ToList());
			}
		}

		#endregion

    #region Method InternalRemoveItemFromSettingGroups

    protected internal virtual void InternalRemoveItemFromSettingGroups(Entities.SettingGroup item)
    {
      // While the project is deleted the setting group list is left unchanged.
      if (!IsEntityDeleted)
      {
        _settingGroups.Remove(item);
      }
    }
    #endregion

		#region Class methods

		#region Method DeletedMethod

		/// <summary>
		/// Method that is executed after the Project is deleted.
		/// </summary>
		public static Action<ISession, Entities.Project> DeletedMethod {
			// Returns null when no delete handler is registered; OnDelete checks for that before
			// invoking.
			get { return _deletedMethod; }
			// Written through Interlocked.Exchange like the other static handler lists.
			private set {Interlocked.Exchange(ref _deletedMethod, value);}
		}
		private static Action<ISession, Entities.Project> _deletedMethod;

		#endregion

		#region Method AddDeletedMethod

		/// <summary>
		/// Adds a given function in the Deleted Method queue.
		/// </summary>
		/// <param name="deletedMethod">Method to add as a DeletedMethod</param>
		public static void AddDeletedMethod(Action<ISession, Entities.Project> deletedMethod)
		{
			// Add the given method to this events invocation list
			DeletedMethod = (Action<ISession, Entities.Project>) Delegate.Combine(DeletedMethod, deletedMethod);
		}

		#endregion
		
		#region Method RemoveDeletedMethod
		
		/// <summary>
		/// Removes the given method from the DeletedMethod
		/// </summary>
		/// <param name="deletedMethod">Method to remove from the DeletedMethod</param>
		public static void RemoveDeletedMethod(Action<ISession, Entities.Project> deletedMethod)
		{
			// Remove the given method from this classes  invocation list
			DeletedMethod = (Action<ISession, Entities.Project>) Delegate.Remove(DeletedMethod, deletedMethod);
		}

		#endregion

		#region Method UpdatedMethod

		/// <summary>
		/// Method that is executed after the Project is updated.
		/// </summary>
		public static Action<ISession, Entities.Project, string> UpdatedMethod {
			// The combined update handler, or null when none is registered; InvokeUpdatedMethods
			// reads it on every notifying property change.
			get { return _updatedMethod; }
			// Replaced as a whole through Interlocked.Exchange by AddUpdatedMethod and
			// RemoveUpdatedMethod.
			private set {Interlocked.Exchange(ref _updatedMethod, value);}
		}
		private static Action<ISession, Entities.Project, string> _updatedMethod;

		#endregion

		#region Method AddUpdatedMethod

		/// <summary>
		/// Adds a given function in the Updated Method queue.
		/// </summary>
		/// <param name="updatedMethod">Method to add as a UpdatedMethod</param>
		public static void AddUpdatedMethod(Action<ISession, Entities.Project, string> updatedMethod)
		{
			// Add the given method to this events invocation list
			UpdatedMethod = (Action<ISession, Entities.Project, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		#endregion
		
		#region Method RemoveUpdatedMethod
		
		/// <summary>
		/// Removes the given method from the UpdatedMethod
		/// </summary>
		/// <param name="updatedMethod">Method to remove from the UpdatedMethod</param>
		public static void RemoveUpdatedMethod(Action<ISession, Entities.Project, string> updatedMethod)
		{
			// Remove the given method from this classes  invocation list
			UpdatedMethod = (Action<ISession, Entities.Project, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		#endregion

		#region Method SavedMethod

		/// <summary>
		/// Method that is executed after the Project is saved.
		/// </summary>
		public static Action<ISession, Entities.Project> SavedMethod {
			// The combined save handler, or null when none is registered; OnSave reads it after
			// the base save work.
			get { return _savedMethod; }
			// Replaced atomically, as with the other handler lists.
			private set {Interlocked.Exchange(ref _savedMethod, value);}
		}
		private static Action<ISession, Entities.Project> _savedMethod;

		#endregion

		#region Method AddSavedMethod

		/// <summary>
		/// Adds a given function in the Saved Method queue.
		/// </summary>
		/// <param name="savedMethod">Method to add as a SavedMethod</param>
		public static void AddSavedMethod(Action<ISession, Entities.Project> savedMethod)
		{
			// Add the given method to this events invocation list
			SavedMethod = (Action<ISession, Entities.Project>) Delegate.Combine(SavedMethod, savedMethod);
		}

		#endregion
		
		#region Method RemoveSavedMethod
		
		/// <summary>
		/// Removes the given method from the SavedMethod
		/// </summary>
		/// <param name="savedMethod">Method to remove from the SavedMethod</param>
		public static void RemoveSavedMethod(Action<ISession, Entities.Project> savedMethod)
		{
			// Remove the given method from this classes  invocation list
			SavedMethod = (Action<ISession, Entities.Project>) Delegate.Remove(SavedMethod, savedMethod);
		}

		#endregion
		
		#endregion

		#region Property Glossary

		/// <summary>
		/// Glossary containing the project terms.
		/// </summary>
		/// <value>
		/// The project glossary.
		/// </value>
		[Subsets(typeof(Entities.IElement), "OwnedElements")]
		public virtual Entities.Glossary Glossary
		{
			get
			{
        // With no owned elements there is no glossary, so null is returned.
        if (OwnedElements == null)
        {
          return null;
        }
        // The glossary is the first owned element of type Glossary; if several exist, later ones
        // are not returned by this property.
        return OwnedElements.OfType<Entities.Glossary>().FirstOrDefault();
			}
			set
			{
				// The getter is evaluated on each use here, so each comparison scans OwnedElements
				// again.
				if (value != Glossary)
				{
					// The current glossary is removed before the new one is attached.
					if (Glossary != null)
					{
						// Remove is called on the old glossary object itself; the call is made
						// only when a glossary exists.
						Glossary.Remove();
					}
					if (value != null)
					{
						// Attaching happens by making the project the new glossary's Owner, which
						// is what puts it into OwnedElements; setting null only removes the old
						// glossary.
						value.Owner = this;
					}
				}
			}
		}

		#endregion

		#region Property ProjectKind

    /// <summary>
    /// Defines wether project is an ordinary project, experiment, idea, distinguishing characteristics, etc.
    /// </summary>
		public virtual ProjectKind ProjectKind{
			get { return _projectKind ;}
			set {
				 // The value is stored before notifying, so handlers read the new kind.
				 _projectKind = value;	
				// Notifies even when the new value equals the old one, because the setter does not
				// compare.
				InvokeUpdatedMethods("ProjectKind");
			}
		}
		private ProjectKind _projectKind;
		#endregion

		#region Property IsDeleted

		/// <summary>
		/// Property telling whether or not the project is soft deleted.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual bool IsDeleted{
			get { return _isDeleted ;}
			set {
				 // Only the soft-delete flag is stored here; the relation methods in this class
				 // check IsEntityDeleted, not this flag.
				 _isDeleted = value;	
				// Handlers are called with the name "IsDeleted" after the value is stored.
				InvokeUpdatedMethods("IsDeleted");
			}
		}
		private bool _isDeleted;
		#endregion

		#region Property ShortName

		/// <summary>
		/// Gets or sets the short name.
		/// </summary>
		/// <value>
		/// The short name.
		/// </value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual string ShortName{
			get { return _shortName ;}
			set {
				 // Stored as given, including null or empty, and always followed by a
				 // notification.
				 _shortName = value;	
				InvokeUpdatedMethods("ShortName");
			}
		}
		private string _shortName;

		#endregion

		#region Property Note

		/// <summary>
		/// Note containing full textual description in RTF format
		/// </summary>
		/// <value> Note </value>
		[LargeTextFormat("RTF")]
		public virtual string Note{
			get { return _note ;}
			set {
				 // The RTF text is stored first, so handlers called next see the new Note.
				 _note = value;	
				// Handlers run before NoteAsPlainText is recomputed, so during the "Note"
				// notification NoteAsPlainText still holds the text derived from the previous
				// note.
				InvokeUpdatedMethods("Note");
				// The plain-text copy is rebuilt on every assignment through RtfConverter; this is
				// the only place in this file that sets NoteAsPlainText.
				NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);

			}
		}
		private string _note;

		#endregion

		#region Property Profiles

    /// <summary>
    /// Contains Organization or User Profile instances.
    /// </summary>
		public virtual ReadOnlyCollection<Entities.Profile> Profiles
		{
			get
			{
        // Profiles are returned as an unproxied, read-only snapshot of _profiles.
        Entities.Profile[] copy = new Entities.Profile[_profiles.Count];
        _profiles.CopyTo(copy, 0);
        List<Entities.Profile> initializedCopy = new List<Entities.Profile>(copy.Length);
        foreach (Entities.Profile profile in copy) {
          Entities.Profile senderToCast = profile as Entities.Profile;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            // Each proxy is replaced by its loaded Profile.
            senderToCast = (Entities.Profile) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        return new ReadOnlyCollection<Entities.Profile>(initializedCopy);
			}
		}

		private IList<Entities.Profile> _profiles = new List<Entities.Profile>();

		#endregion

    #region Property ContextStereoTypes

    /// <summary>
    /// Contains sterotypes defined within a project
    /// </summary>
    public virtual ReadOnlyCollection<Entities.IStereoType> ContextStereoTypes
    {
      get
      {
        // Same snapshot logic for stereotypes, typed by the IStereoType interface.
        Entities.IStereoType[] copy = new Entities.IStereoType[_contextStereoTypes.Count];
        _contextStereoTypes.CopyTo(copy, 0);
        List<Entities.IStereoType> initializedCopy = new List<Entities.IStereoType>(copy.Length);
        foreach (Entities.IStereoType contextStereoType in copy) {
          Entities.IStereoType senderToCast = contextStereoType as Entities.IStereoType;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            // GetImplementation is cast to the interface, so any implementing class fits.
            senderToCast = (Entities.IStereoType) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        return new ReadOnlyCollection<Entities.IStereoType>(initializedCopy);
      }
    }

    private IList<Entities.IStereoType> _contextStereoTypes = new List<Entities.IStereoType>();

    #endregion

		#region Method AddItemToContextStereoTypes

		/// <summary>
		/// Add method for ContextStereoTypes.
		/// </summary>
		virtual public void AddItemToContextStereoTypes(Entities.IStereoType item)
		{
			// Stereotypes link back through ParentAsProject; only that reference is set here.
			if(item.ParentAsProject != this)
			{
				item.ParentAsProject = this;
			}
		}

    protected internal virtual void InternalAddItemToContextStereoTypes(Entities.IStereoType item)
		{
			// Appends without a duplicate check.
			_contextStereoTypes.Add(item);
		}

		#endregion

		#region Method RemoveItemFromContextStereoTypes

		/// <summary>
		/// Remove method for ContextStereoTypes.
		/// </summary>
		virtual public void RemoveItemFromContextStereoTypes(Entities.IStereoType item)
		{
      // Ignored once the project is marked deleted.
      if (IsEntityDeleted)
      {
        return;
      }
      // A deleted stereotype is only removed from the local list.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromContextStereoTypes(item);
        return;
      }
			// Cleared only when the stereotype still names this project.
			if(item.ParentAsProject == this)
			{
				item.ParentAsProject = null;
			}
		}

		#endregion

    protected internal virtual void InternalRemoveItemFromContextStereoTypes(Entities.IStereoType item)
    {
      // Left untouched while the project is deleted.
      if (!IsEntityDeleted)
      {
        _contextStereoTypes.Remove(item);
      }
    }


		#region Method AddItemToProfiles

		/// <summary>
		/// Add method for Profiles.
		/// </summary>
		virtual public void AddItemToProfiles(Entities.Profile item)
		{
            // Sets the profile's Project only when it points elsewhere.
            if (item.Project != this)
			{
				item.Project = this;
			}
		}

    protected internal virtual void InternalAddItemToProfiles(Entities.Profile item)
		{
			// Appends without a duplicate check.
			_profiles.Add(item);
		}

		#endregion

		#region Method RemoveItemFromProfiles

		/// <summary>
		/// Remove method for Profiles.
		/// </summary>
		virtual public void RemoveItemFromProfiles(Entities.Profile item)
		{
            // Removal stops here once the project is marked deleted.
            if (IsEntityDeleted)
            {
                return;
            }
            // For a deleted profile only the local entry goes.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromProfiles(item);
                return;
            }
            // The back reference is cleared only when it still points at this project.
            if (item.Project == this)
			{
				item.Project = null;
			}
		}

		#endregion

    protected internal virtual void InternalRemoveItemFromProfiles(Entities.Profile item)
    {
      // Kept as is while the project is deleted.
      if (!IsEntityDeleted)
      {
        _profiles.Remove(item);
      }
    }

    #region Property UniqueIdSettings

    /// <summary>
    /// Contains the settings needed for UniqueId's
    /// </summary>
    public virtual ReadOnlyCollection<Entities.UniqueIdSettings> UniqueIdSettings
    {
      get
      {
        // Snapshot of the unique-id settings with every proxy unwrapped.
        Entities.UniqueIdSettings[] copy = new Entities.UniqueIdSettings[_uniqueIdSettings.Count];
        _uniqueIdSettings.CopyTo(copy, 0);
        List<Entities.UniqueIdSettings> initializedCopy = new List<Entities.UniqueIdSettings>(copy.Length);
        foreach (Entities.UniqueIdSettings uniqueIdSettings in copy) {
          Entities.UniqueIdSettings senderToCast = uniqueIdSettings as Entities.UniqueIdSettings;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            senderToCast = (Entities.UniqueIdSettings) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        return new ReadOnlyCollection<Entities.UniqueIdSettings>(initializedCopy);
      }
    }

    private IList<Entities.UniqueIdSettings> _uniqueIdSettings = new List<Entities.UniqueIdSettings>();

    #endregion

    #region Property UniqueIds

    /// <summary>
    /// Contains all previously generated UniqueIds
    /// </summary>
    public virtual ReadOnlyCollection<Entities.UniqueId> UniqueIds
    {
      get
      {
        // Snapshot of the stored unique ids; every uninitialized proxy among them is loaded here,
        // so a long list means as many loads.
        Entities.UniqueId[] copy = new Entities.UniqueId[_uniqueIds.Count];
        _uniqueIds.CopyTo(copy, 0);
        List<Entities.UniqueId> initializedCopy = new List<Entities.UniqueId>(copy.Length);
        foreach (Entities.UniqueId uniqueId in copy) {
          Entities.UniqueId senderToCast = uniqueId as Entities.UniqueId;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            senderToCast = (Entities.UniqueId) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        return new ReadOnlyCollection<Entities.UniqueId>(initializedCopy);
      }
    }

    private IList<Entities.UniqueId> _uniqueIds = new List<Entities.UniqueId>();

    #endregion

    #region Property NoteAsPlainText

    /// <summary>
    /// Gets or sets the note as plain text.
    /// This is a copy of Note, but in plain text format. This is for when FTS is needed.
    /// The only way for the client to edit this property is via the Note property.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual string NoteAsPlainText
    {
      get { return _noteAsPlainText; }
      // Protected setter: outside code cannot write the plain text, which changes only through the
      // Note setter (or a subclass).
      protected set { _noteAsPlainText = value; }
    }
    private string _noteAsPlainText;

    #endregion

		#region Method AddItemToUniqueIdSettings

		/// <summary>
		/// Add method for UniqueIdSettings.
		/// </summary>
		virtual public void AddItemToUniqueIdSettings(Entities.UniqueIdSettings item)
		{
            // Only the ParentAsProject back reference of the settings item is set here.
            if (item.ParentAsProject != this)
			{
        item.ParentAsProject = this;
			}
		}
		#endregion

    #region Property Packages
    /// <summary>
    /// List of packages for the organization
    /// </summary>
    [Subsets(typeof(Entities.IElement), "OwnedElements")]
    public virtual ReadOnlyCollection<Entities.IPackage> Packages
    {
      get
      {
        // Empty collection when there are no owned elements.
        if (OwnedElements == null)
        {
          return new ReadOnlyCollection<Entities.IPackage>(new List<Entities.IPackage>());
        }
        // Filters by the IPackage interface, so every owned element implementing it is included,
        // whatever its class.
        return new ReadOnlyCollection<Entities.IPackage>(OwnedElements.OfType<Entities.IPackage>().ToList());
      }
    }
    #endregion
    
    #region Method InternalAddItemToUniqueIdSettings

    protected internal virtual void InternalAddItemToUniqueIdSettings(Entities.UniqueIdSettings item)
    {
      // Appends without a duplicate check.
      _uniqueIdSettings.Add(item);
    }

    #endregion
    
    #region Method RemoveItemFromUniqueIdSettings

    /// <summary>
    /// Remove method for UniqueIdSettings.
    /// </summary>
    virtual public void RemoveItemFromUniqueIdSettings(Entities.UniqueIdSettings item)
    {
      // No effect once the project is marked deleted.
      if (IsEntityDeleted)
      {
        return;
      }
      // A deleted settings item is only removed from the local list.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromUniqueIdSettings(item);
        return;
      }
      // ParentAsProject is cleared only if it still names this project.
      if (item.ParentAsProject == this)
      {
        item.ParentAsProject = null;
      }
    }

    #endregion

    #region Property DefaultActivitySchedulingKind

    /// <summary>
    /// Default mode of scheduling for activities in this project.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual ActivitySchedulingKind DefaultActivitySchedulingKind
    {
      get { return _defaultActivitySchedulingKind; }
      set
      {
        // Stored before notification, so handlers read the new scheduling kind.
        _defaultActivitySchedulingKind = value;
        // Called on every assignment, even an unchanged one.
        InvokeUpdatedMethods("DefaultActivitySchedulingKind");
      }
    }
    private ActivitySchedulingKind _defaultActivitySchedulingKind;

    #endregion

    protected internal virtual void InternalRemoveItemFromUniqueIdSettings(Entities.UniqueIdSettings item)
    {
      // Skipped while the project is deleted.
      if (!IsEntityDeleted)
      {
        _uniqueIdSettings.Remove(item);
      }
    }

    #region Property ProjectWizardConfiguration

    /// <summary>
    /// XML-written configuration for the Project Wizard.
    /// </summary>

    [LargeTextFormat("XML")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual string ProjectWizardConfiguration
    {
      get { return _projectWizardConfiguration; }
      set
      {
        // The XML text is stored as given; the setter does not parse or check it.
        _projectWizardConfiguration = value;
        InvokeUpdatedMethods("ProjectWizardConfiguration");
      }
    }
    private string _projectWizardConfiguration;

    #endregion

    #region Method AddItemToUniqueIds

    /// <summary>
    /// Add method for UniqueIds.
    /// </summary>
    virtual public void AddItemToUniqueIds(Entities.UniqueId item)
    {
      // Sets ParentAsProject only when it points elsewhere.
      if (item.ParentAsProject != this)
      {
        item.ParentAsProject = this;
      }
    }

    #endregion
    
    #region Method InternalAddItemToUniqueIds

    protected internal virtual void InternalAddItemToUniqueIds(Entities.UniqueId item)
    {
      // Appends without a duplicate check.
      _uniqueIds.Add(item);
    }

    #endregion
    
    #region Method RemoveItemFromUniqueIds

    /// <summary>
    /// Remove method for UniqueIds.
    /// </summary>
    virtual public void RemoveItemFromUniqueIds(Entities.UniqueId item)
    {
      // Ignored once the project is marked deleted.
      if (IsEntityDeleted)
      {
        return;
      }
      // A deleted unique id is only taken out of the local list.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromUniqueIds(item);
        return;
      }
      // The link is cleared only when it still points at this project.
      if (item.ParentAsProject == this)
      {
        item.ParentAsProject = null;
      }
    }

    #endregion
    
    #region Method InternalRemoveItemFromUniqueIds

    protected internal virtual void InternalRemoveItemFromUniqueIds(Entities.UniqueId item)
    {
      // The list is kept unchanged while the project is deleted.
      if (!IsEntityDeleted)
      {
        _uniqueIds.Remove(item);
      }
    }
    #endregion

    #region Property ObjectifTaskConfigurations

    /// <summary>
    /// Objectif task configuration contains setup that affects which tasks a resource might receive, when and how much work is needed and how the work is registrated
    /// </summary>
    public virtual ReadOnlyCollection<Entities.ObjectifTaskConfiguration> ObjectifTaskConfigurations
    {
      get
      {
        // Snapshot of the task configurations, unproxied and read-only.
        Entities.ObjectifTaskConfiguration[] copy = new Entities.ObjectifTaskConfiguration[_objectifTaskConfigurations.Count];
        _objectifTaskConfigurations.CopyTo(copy, 0);
        List<Entities.ObjectifTaskConfiguration> initializedCopy = new List<Entities.ObjectifTaskConfiguration>(copy.Length);
        foreach (Entities.ObjectifTaskConfiguration objectifTaskConfigurations in copy) {
          Entities.ObjectifTaskConfiguration senderToCast = objectifTaskConfigurations as Entities.ObjectifTaskConfiguration;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            // The proxy is swapped for its loaded ObjectifTaskConfiguration.
            senderToCast = (Entities.ObjectifTaskConfiguration) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        return new ReadOnlyCollection<Entities.ObjectifTaskConfiguration>(initializedCopy);
      }
    }

    private IList<Entities.ObjectifTaskConfiguration> _objectifTaskConfigurations = new List<Entities.ObjectifTaskConfiguration>();

    #endregion

    #region Method AddItemToObjectifTaskConfigurations

    /// <summary>
    /// Add method for ObjectifTaskConfigurations.
    /// </summary>
    virtual public void AddItemToObjectifTaskConfigurations(Entities.ObjectifTaskConfiguration item)
    {
      // Only the configuration's Project is set; this method does not change the list.
      if (item.Project != this)
      {
        item.Project = this;
      }
    }

    protected internal virtual void InternalAddItemToObjectifTaskConfigurations(Entities.ObjectifTaskConfiguration item)
    {
      // Appends without a duplicate check.
      _objectifTaskConfigurations.Add(item);
    }

    #endregion

    #region Method RemoveItemFromObjectifTaskConfigurations

    /// <summary>
    /// Remove method for ObjectifTaskConfigurations.
    /// </summary>
    virtual public void RemoveItemFromObjectifTaskConfigurations(Entities.ObjectifTaskConfiguration item)
    {
      // No removal once the project is marked deleted.
      if (IsEntityDeleted)
      {
        return;
      }
      // For a deleted configuration only the local list entry is removed.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromObjectifTaskConfigurations(item);
        return;
      }
      // Cleared only when the configuration still belongs here.
      if (item.Project == this)
      {
        item.Project = null;
      }
    }

    #endregion

    protected internal virtual void InternalRemoveItemFromObjectifTaskConfigurations(Entities.ObjectifTaskConfiguration item)
    {
      // Left as is while the project is deleted.
      if (!IsEntityDeleted)
      {
        _objectifTaskConfigurations.Remove(item);
      }
    }

    #region Property MailboxConfiguration

    /// <summary>
    /// XML-written configuration for the project's mailbox. Defines incoming mailbox incoming etc.
    /// </summary>

    [LargeTextFormat("XML")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual string MailboxConfiguration
    {
      get { return _mailboxConfiguration; }
      set
      {
        // Stored unparsed, then reported as "MailboxConfiguration".
        _mailboxConfiguration = value;
        InvokeUpdatedMethods("MailboxConfiguration");
      }
    }
    private string _mailboxConfiguration;

    #endregion

    #region Property MailAttachmentInbox

    public virtual Entities.DirectoryProduct MailAttachmentInbox
    {
      get
      {
        // A single-valued link kept in a list: the getter reads element 0 and returns null for an
        // empty list.
        Entities.DirectoryProduct retVal = null;
        if (_mailAttachmentInbox.Count > 0)
        {
          retVal = _mailAttachmentInbox[0];
          INHibernateProxy dynProxy = retVal as INHibernateProxy;
          if (dynProxy != null)
          {
            ILazyInitializer iinit = dynProxy.HibernateLazyInitializer;
            if (iinit.IsUninitialized)
            {
              // Loads the directory product if only its proxy is present.
              iinit.Initialize();
            }
            retVal = (Entities.DirectoryProduct) iinit.GetImplementation();
          }
        }
        return retVal;
      }
      set
      {
        // While the project is marked deleted the setter does nothing, so the link cannot be
        // changed during deletion.
        if (!IsEntityDeleted)
        {
          if (value == null)
          {
            // Null clears the link: the loop runs over a copy because it removes from the list it
            // would otherwise be enumerating.
            foreach (Entities.DirectoryProduct oldPart in new List<Entities.DirectoryProduct>(_mailAttachmentInbox))
            {
              _mailAttachmentInbox.Remove(oldPart);
              // Each removed product is also told to forget this project, so both sides agree.
              oldPart.SetMailAttachmentInboxProject(null);
            }
          }
          else
          {
            // A product already in the list is neither added nor notified again, so setting the
            // same value twice causes no calls.
            if (!_mailAttachmentInbox.Contains(value))
            {
              _mailAttachmentInbox.Add(value);
              // The new product is told about this project right after it is added.
              value.SetMailAttachmentInboxProject(this);
            }
            // Keeps at most one entry: with list [A] and value B, B is added to give [A, B]; the
            // count of 2 triggers the loop, which removes A, leaving [B].
            if (_mailAttachmentInbox.Count > 1)
            {
              // Iterates a copy so that removals inside the loop are allowed.
              foreach (Entities.DirectoryProduct oldPart in new List<Entities.DirectoryProduct>(_mailAttachmentInbox))
              {
                if (oldPart != value)
                {
                  _mailAttachmentInbox.Remove(oldPart);
                  // The displaced product has its back link cleared as well.
                  oldPart.SetMailAttachmentInboxProject(null);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Holds at most one DirectoryProduct after every setter call, even though it is a list.
    /// </summary>
    private IList<Entities.DirectoryProduct> _mailAttachmentInbox = new List<Entities.DirectoryProduct>();

    #endregion

    #region Property IsPublic

    /// <summary>
    /// Whether or not the project is freely accessible.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual bool IsPublic
    {
      get { return _isPublic; }
      set
      {
        // Stored, then reported as "IsPublic" to update handlers.
        _isPublic = value;
        InvokeUpdatedMethods("IsPublic");
      }
    }
    private bool _isPublic;

    #endregion

    #region Property Mailbox

    /// <summary>
    /// The owned mailbox
    /// </summary>
    [Subsets(typeof(Entities.IElement), "OwnedElements")]
    public virtual Entities.Mailbox Mailbox
    {
      get
      {
        // Null when there are no owned elements.
        if (OwnedElements == null)
        {
          return null;
        }
        // The mailbox is the first owned element of type Mailbox.
        return OwnedElements.OfType<Entities.Mailbox>().FirstOrDefault();
      }
      set
      {
        // The getter is re-evaluated on each use, so each comparison scans OwnedElements again.
        if (value != Mailbox)
        {
          if (Mailbox != null)
          {
            // The old mailbox is removed through its own Remove call before a new one is attached.
            Mailbox.Remove();
          }
          if (value != null)
          {
            // Assigning Owner is what attaches the mailbox; null only detaches the old one.
            value.Owner = this;
          }
        }
      }
    }
    #endregion

    #region Method SetMailAttachmentInbox

    /// <summary>
    /// Counterpart of the MailAttachmentInbox setter for use by the other side of the link: it
    /// edits only this list and never calls back into the product, so the two sides do not call
    /// each other in a loop.
    /// </summary>
    protected internal virtual void SetMailAttachmentInbox(Entities.DirectoryProduct item)
    {
      if (item == null)
      {
        // Null empties the list through a copy, without notifying any product.
        foreach (Entities.DirectoryProduct oldPart in new List<Entities.DirectoryProduct>(_mailAttachmentInbox))
        {
          _mailAttachmentInbox.Remove(oldPart);
        }
      }
      else
      {
        // The item is added only if not already present.
        if (!_mailAttachmentInbox.Contains(item))
        {
          _mailAttachmentInbox.Add(item);
        }
        if (_mailAttachmentInbox.Count > 1)
        {
          foreach (Entities.DirectoryProduct oldPart in new List<Entities.DirectoryProduct>(_mailAttachmentInbox))
          {
            // Equals here is this project's own Equals, so an old entry is dropped only when it is
            // not the new item, not deleted, and still names this project; entries that fail any
            // of these tests stay in the list.
            if (oldPart != item &&
                !oldPart.IsEntityDeleted &&
                Equals(oldPart.MailAttachmentInboxProject))
            {
              _mailAttachmentInbox.Remove(oldPart);
            }
          }
        }
      }
    }
    #endregion

    #region Property ChildProjectReferences

    /// <summary>
    /// Project references owned by this project.
    /// </summary>
    [Subsets(typeof(Entities.IElement), "OwnedElements")]
    public virtual ReadOnlyCollection<Entities.ProjectReference> ChildProjectReferences
    {
      get
      {
        // Empty result when OwnedElements is null.
        if (OwnedElements == null)
        {
          return new ReadOnlyCollection<Entities.ProjectReference>(new List<Entities.ProjectReference>());
        }
        // Project references this project owns, taken from OwnedElements by type.
        return new ReadOnlyCollection<Entities.ProjectReference>(OwnedElements.OfType<Entities.ProjectReference>().ToList());
      }
    }
    #endregion

    #region Property ReferringProjects

    /// <summary>
    /// Project references where this project is the referred one.
    /// </summary>
    [Subsets(typeof(Entities.IElement), "Clients")]
    public virtual ReadOnlyCollection<Entities.ProjectReference> ReferringProjects
    {
      get
      {
        // With no Clients collection an empty result is returned.
        if (Clients == null)
        {
          return new ReadOnlyCollection<Entities.ProjectReference>(new List<Entities.ProjectReference>());
        }
        // References that point at this project are read from Clients, the inverse side of the
        // reference.
        return new ReadOnlyCollection<Entities.ProjectReference>(Clients.OfType<Entities.ProjectReference>().ToList());
      }
    }
    #endregion

    #region Property ProjectReferences

    /// <summary>
    /// Project references where referred project is pointed.
    /// </summary>
    [Subsets(typeof(Entities.IElement), "Servers")]
    public virtual ReadOnlyCollection<Entities.ProjectReference> ProjectReferences
    {
      get
      {
        // Empty result when Servers is null.
        if (Servers == null)
        {
          return new ReadOnlyCollection<Entities.ProjectReference>(new List<Entities.ProjectReference>());
        }
        // References this project points at are read from Servers and filtered to
        // ProjectReference.
        return new ReadOnlyCollection<Entities.ProjectReference>(Servers.OfType<Entities.ProjectReference>().ToList());
      }
    }
    #endregion

    #region Property RemoteProjectReferences

    public virtual ReadOnlyCollection<Entities.RemoteProject> RemoteProjectReferences
    {
      get
      {
        // Snapshot of the remote project references with proxies unwrapped.
        Entities.RemoteProject[] copy = new Entities.RemoteProject[_remoteProjectReferences.Count];
        _remoteProjectReferences.CopyTo(copy, 0);
        List<Entities.RemoteProject> initializedCopy = new List<Entities.RemoteProject>(copy.Length);
        foreach (Entities.RemoteProject remoteProjectReferences in copy) {
          Entities.RemoteProject senderToCast = remoteProjectReferences as Entities.RemoteProject;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            // Each proxy is replaced by the loaded RemoteProject.
            senderToCast = (Entities.RemoteProject) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        return new ReadOnlyCollection<Entities.RemoteProject>(initializedCopy);
      }
    }

    private IList<Entities.RemoteProject> _remoteProjectReferences = new List<Entities.RemoteProject>();

    #endregion

    #region Method AddItemToRemoteProjectReferences

    /// <summary>
    /// Add method for RemoteProjectReferences.
    /// </summary>
    virtual public void AddItemToRemoteProjectReferences(Entities.RemoteProject item)
    {
      // Only item.Project is set; nothing is added to the list here.
      if (item.Project != this)
      {
        item.Project = this;
      }
    }

    protected internal virtual void InternalAddItemToRemoteProjectReferences(Entities.RemoteProject item)
    {
      // Appends without a duplicate check.
      _remoteProjectReferences.Add(item);
    }

    #endregion

    #region Method RemoveItemFromRemoteProjectReferences

    /// <summary>
    /// Remove method for RemoteProjectReferences.
    /// </summary>
    virtual public void RemoveItemFromRemoteProjectReferences(Entities.RemoteProject item)
    {
      // Does nothing once the project is marked deleted.
      if (IsEntityDeleted)
      {
        return;
      }
      // For a deleted remote project only the local entry is removed.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromRemoteProjectReferences(item);
        return;
      }
      // Cleared only when the remote project still points here.
      if (item.Project == this)
      {
        item.Project = null;
      }
    }

    #endregion

    protected internal virtual void InternalRemoveItemFromRemoteProjectReferences(Entities.RemoteProject item)
    {
      // Kept unchanged while the project is deleted.
      if (!IsEntityDeleted)
      {
        _remoteProjectReferences.Remove(item);
      }
    }

    #region Property RemoteServiceAuthentications

    public virtual ReadOnlyCollection<Entities.RemoteServiceAuthentication> RemoteServiceAuthentications
    {
      get
      {
        // Snapshot of the remote service authentications, unproxied.
        Entities.RemoteServiceAuthentication[] copy = new Entities.RemoteServiceAuthentication[_remoteServiceAuthentications.Count];
        _remoteServiceAuthentications.CopyTo(copy, 0);
        List<Entities.RemoteServiceAuthentication> initializedCopy = new List<Entities.RemoteServiceAuthentication>(copy.Length);
        foreach (Entities.RemoteServiceAuthentication remoteServiceAuthentications in copy) {
          Entities.RemoteServiceAuthentication senderToCast = remoteServiceAuthentications as Entities.RemoteServiceAuthentication;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            // Each proxy is replaced by its loaded RemoteServiceAuthentication.
            senderToCast = (Entities.RemoteServiceAuthentication) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        return new ReadOnlyCollection<Entities.RemoteServiceAuthentication>(initializedCopy);
      }
    }

    private IList<Entities.RemoteServiceAuthentication> _remoteServiceAuthentications = new List<Entities.RemoteServiceAuthentication>();

    #endregion

    #region Method AddItemToRemoteServiceAuthentications

    /// <summary>
    /// Add method for RemoteServiceAuthentications.
    /// </summary>
    virtual public void AddItemToRemoteServiceAuthentications(Entities.RemoteServiceAuthentication item)
    {
      // Sets item.Project only when it differs from this project.
      if (item.Project != this)
      {
        item.Project = this;
      }
    }

    protected internal virtual void InternalAddItemToRemoteServiceAuthentications(Entities.RemoteServiceAuthentication item)
    {
      // Appends without a duplicate check.
      _remoteServiceAuthentications.Add(item);
    }

    #endregion

    #region Method RemoveItemFromRemoteServiceAuthentications

    /// <summary>
    /// Remove method for RemoteServiceAuthentications.
    /// </summary>
    virtual public void RemoveItemFromRemoteServiceAuthentications(Entities.RemoteServiceAuthentication item)
    {
      // No effect once the project is marked deleted.
      if (IsEntityDeleted)
      {
        return;
      }
      // A deleted authentication is only taken out of the local list.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromRemoteServiceAuthentications(item);
        return;
      }
      // Cleared only while it still belongs to this project.
      if (item.Project == this)
      {
        item.Project = null;
      }
    }

    #endregion

    protected internal virtual void InternalRemoveItemFromRemoteServiceAuthentications(Entities.RemoteServiceAuthentication item)
    {
      // Skipped while the project is deleted.
      if (!IsEntityDeleted)
      {
        _remoteServiceAuthentications.Remove(item);
      }
    }

    #region Property StereotypeSettings

    /// <summary>
    /// List of Stereotype Settings linked to this project. This is where display names for views are configured. The key for the array index is the stereotype name of the context element instance the view is shown on.
    /// ContextElementInstance.StereoType = Key in Array
    /// </summary>
    public virtual ReadOnlyCollection<Entities.StereotypeSettings> StereotypeSettings
    {
      get
      {
        // Snapshot of the stereotype settings, each loaded if still a proxy.
        Entities.StereotypeSettings[] copy = new Entities.StereotypeSettings[_stereotypeSettings.Count];
        _stereotypeSettings.CopyTo(copy, 0);
        List<Entities.StereotypeSettings> initializedCopy = new List<Entities.StereotypeSettings>(copy.Length);
        foreach (Entities.StereotypeSettings stereotypeSettings in copy) {
          Entities.StereotypeSettings senderToCast = stereotypeSettings as Entities.StereotypeSettings;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            senderToCast = (Entities.StereotypeSettings) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        // Returned as a new read-only list; the list order is that of _stereotypeSettings.
        return new ReadOnlyCollection<Entities.StereotypeSettings>(initializedCopy);
      }
    }

    private IList<Entities.StereotypeSettings> _stereotypeSettings = new List<Entities.StereotypeSettings>();

    #endregion

    #region Method AddItemToStereotypeSettings

    /// <summary>
    /// Add method for StereotypeSettings.
    /// </summary>
    virtual public void AddItemToStereotypeSettings(Entities.StereotypeSettings item)
    {
      // Only the settings item's Project is set here.
      if (item.Project != this)
      {
        item.Project = this;
      }
    }

    protected internal virtual void InternalAddItemToStereotypeSettings(Entities.StereotypeSettings item)
    {
      // Appends without a duplicate check.
      _stereotypeSettings.Add(item);
    }

    #endregion

    #region Method RemoveItemFromStereotypeSettings

    /// <summary>
    /// Remove method for StereotypeSettings.
    /// </summary>
    virtual public void RemoveItemFromStereotypeSettings(Entities.StereotypeSettings item)
    {
      // Ignored once the project is marked deleted.
      if (IsEntityDeleted)
      {
        return;
      }
      // For a deleted settings item only the local entry goes.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromStereotypeSettings(item);
        return;
      }
      // Cleared only if it still names this project.
      if (item.Project == this)
      {
        item.Project = null;
      }
    }

    #endregion
    #region Method InternalRemoveItemFromStereotypeSettings

    protected internal virtual void InternalRemoveItemFromStereotypeSettings(Entities.StereotypeSettings item)
    {
      // Left alone while the project is deleted.
      if (!IsEntityDeleted)
      {
        _stereotypeSettings.Remove(item);
      }
    }
    #endregion

    #region Property ExtensionCommands

    /// <summary>
    /// Contains extension commands defined in the project
    /// </summary>
    public virtual ReadOnlyCollection<Entities.ExtensionCommand> ExtensionCommands
    {
      get
      {
        // Snapshot of the extension commands with proxies unwrapped.
        Entities.ExtensionCommand[] copy = new Entities.ExtensionCommand[_extensionCommands.Count];
        _extensionCommands.CopyTo(copy, 0);
        List<Entities.ExtensionCommand> initializedCopy = new List<Entities.ExtensionCommand>(copy.Length);
        foreach (Entities.ExtensionCommand extensionCommands in copy) {
          Entities.ExtensionCommand senderToCast = extensionCommands as Entities.ExtensionCommand;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            senderToCast = (Entities.ExtensionCommand) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        return new ReadOnlyCollection<Entities.ExtensionCommand>(initializedCopy);
      }
    }

    private IList<Entities.ExtensionCommand> _extensionCommands = new List<Entities.ExtensionCommand>();

    #endregion

    #region Method AddItemToExtensionCommands

    /// <summary>
    /// Add method for ExtensionCommands.
    /// </summary>
    virtual public void AddItemToExtensionCommands(Entities.ExtensionCommand item)
    {
      // Sets the command's Project only when it points elsewhere.
      if (item.Project != this)
      {
        item.Project = this;
      }
    }

    protected internal virtual void InternalAddItemToExtensionCommands(Entities.ExtensionCommand item)
    {
      // Appends without a duplicate check.
      _extensionCommands.Add(item);
    }

    #endregion

    #region Method RemoveItemFromExtensionCommands

    /// <summary>
    /// Remove method for ExtensionCommands.
    /// </summary>
    virtual public void RemoveItemFromExtensionCommands(Entities.ExtensionCommand item)
    {
      // No removal once the project is marked deleted.
      if (IsEntityDeleted)
      {
        return;
      }
      // A deleted command is only removed from the local list.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromExtensionCommands(item);
        return;
      }
      // The back reference is cleared only when it is still this project.
      if (item.Project == this)
      {
        item.Project = null;
      }
    }

    #endregion
    
    #region Method InternalRemoveItemFromExtensionCommands

    protected internal virtual void InternalRemoveItemFromExtensionCommands(Entities.ExtensionCommand item)
    {
      // Unchanged while the project is deleted.
      if (!IsEntityDeleted)
      {
        _extensionCommands.Remove(item);
      }
    }
    #endregion

    #region Property HourlyRates

    /// <summary>
    /// Hourly rate used for calculating the costs of activities in instances of this project
    /// </summary>
    public virtual ReadOnlyCollection<Entities.HourlyRate> HourlyRates
    {
      get
      {
        // Snapshot of the hourly rates; every uninitialized proxy among them is loaded.
        Entities.HourlyRate[] copy = new Entities.HourlyRate[_hourlyRates.Count];
        _hourlyRates.CopyTo(copy, 0);
        List<Entities.HourlyRate> initializedCopy = new List<Entities.HourlyRate>(copy.Length);
        foreach (Entities.HourlyRate hourlyRates in copy) {
          Entities.HourlyRate senderToCast = hourlyRates as Entities.HourlyRate;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            senderToCast = (Entities.HourlyRate) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        return new ReadOnlyCollection<Entities.HourlyRate>(initializedCopy);
      }
    }

    private IList<Entities.HourlyRate> _hourlyRates = new List<Entities.HourlyRate>();

    #endregion

    #region Method AddItemToHourlyRates

    /// <summary>
    /// Add method for HourlyRates.
    /// </summary>
    virtual public void AddItemToHourlyRates(Entities.HourlyRate item)
    {
      // Only item.Project is set; this method does not touch _hourlyRates.
      if (item.Project != this)
      {
        item.Project = this;
      }
    }

    protected internal virtual void InternalAddItemToHourlyRates(Entities.HourlyRate item)
    {
      // Appends without a duplicate check.
      _hourlyRates.Add(item);
    }

    #endregion

    #region Method RemoveItemFromHourlyRates

    /// <summary>
    /// Remove method for HourlyRates.
    /// </summary>
    virtual public void RemoveItemFromHourlyRates(Entities.HourlyRate item)
    {
      // Ignored once the project is marked deleted.
      if (IsEntityDeleted)
      {
        return;
      }
      // For a deleted rate only the local entry is removed.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromHourlyRates(item);
        return;
      }
      // Cleared only when the rate still belongs to this project.
      if (item.Project == this)
      {
        item.Project = null;
      }
    }

    #endregion

    protected internal virtual void InternalRemoveItemFromHourlyRates(Entities.HourlyRate item)
    {
      // Kept intact while the project is deleted.
      if (!IsEntityDeleted)
      {
        _hourlyRates.Remove(item);
      }
    }

    #region Property ProjectStatus

    /// <summary>
    /// Business state of a project.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    public virtual ProjectStatusKind ProjectStatus
    {
      get { return _projectStatus; }
      set
      {
        // Stored, then reported as "ProjectStatus" even if the status did not change.
        _projectStatus = value;
        InvokeUpdatedMethods("ProjectStatus");
      }
    }
    private ProjectStatusKind _projectStatus;

    #endregion

    #region Property ShowEventsInDynamicChangeStateCommands

    /// <summary>
    /// Tells whether the dynamyc change state commands created for any BusinessState should generate also a general event item. Defaulted to False.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual bool ShowEventsInDynamicChangeStateCommands
    {
      get { return _showEventsInDynamicChangeStateCommands; }
      set
      {
        // Notifies under the property's own name after storing the flag.
        _showEventsInDynamicChangeStateCommands = value;
        InvokeUpdatedMethods("ShowEventsInDynamicChangeStateCommands");
      }
    }
    private bool _showEventsInDynamicChangeStateCommands;

    #endregion

    #region Property ContainedInValueStream

    /// <summary>
    /// The project and phases can be part of the Value Stream
    /// </summary>
    public virtual ValueStream ContainedInValueStream
    {
      get
      {
        // Same single-valued list pattern as MailAttachmentInbox: element 0 or null.
        ValueStream retVal = null;
        if (_containedInValueStream.Count > 0)
        {
          retVal = _containedInValueStream[0];
          INHibernateProxy dynProxy = retVal as INHibernateProxy;
          if (dynProxy != null)
          {
            ILazyInitializer iinit = dynProxy.HibernateLazyInitializer;
            if (iinit.IsUninitialized)
            {
              iinit.Initialize();
            }
            // A proxy is replaced by the loaded ValueStream.
            retVal = (ValueStream) iinit.GetImplementation();
          }
        }
        return retVal;
      }
      set
      {
        // No change is allowed while the project is marked deleted.
        if (!IsEntityDeleted)
        {
          if (value == null)
          {
            // Null detaches every value stream, looping over a copy and clearing each stream's
            // project link.
            foreach (ValueStream oldPart in new List<ValueStream>(_containedInValueStream))
            {
              _containedInValueStream.Remove(oldPart);
              oldPart.SetValueStreamProject(null);
            }
          }
          else
          {
            // A stream already present is neither added again nor notified.
            if (!_containedInValueStream.Contains(value))
            {
              _containedInValueStream.Add(value);
              value.SetValueStreamProject(this);
            }
            // Reduces the list back to one entry: with [S1] and value S2 the list becomes [S1,
            // S2], then S1 is removed and told to drop this project.
            if (_containedInValueStream.Count > 1)
            {
              foreach (ValueStream oldPart in new List<ValueStream>(_containedInValueStream))
              {
                if (oldPart != value)
                {
                  _containedInValueStream.Remove(oldPart);
                  // Each displaced stream also loses its reference to this project.
                  oldPart.SetValueStreamProject(null);
                }
              }
            }
          }
        }
      }
    }

    #endregion

    #region Property Budgets

    public virtual ReadOnlyCollection<Entities.ProjectBudget> Budgets
    {
      get
      {
        // Snapshot of the budgets; OnDelete relies on this copy when it clears each budget's
        // Project.
        Entities.ProjectBudget[] copy = new Entities.ProjectBudget[_budgets.Count];
        _budgets.CopyTo(copy, 0);
        List<Entities.ProjectBudget> initializedCopy = new List<Entities.ProjectBudget>(copy.Length);
        foreach (Entities.ProjectBudget budgets in copy) {
          Entities.ProjectBudget senderToCast = budgets as Entities.ProjectBudget;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            senderToCast = (Entities.ProjectBudget) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        return new ReadOnlyCollection<Entities.ProjectBudget>(initializedCopy);
      }
    }

    private IList<Entities.ProjectBudget> _budgets = new List<Entities.ProjectBudget>();

    #endregion

    #region Method AddItemToBudgets

    /// <summary>
    /// Add method for Budgets.
    /// </summary>
    virtual public void AddItemToBudgets(Entities.ProjectBudget item)
    {
      // Only the budget's Project is set here.
      if (item.Project != this)
      {
        item.Project = this;
      }
    }

    protected internal virtual void InternalAddItemToBudgets(Entities.ProjectBudget item)
    {
      // Appends without a duplicate check.
      _budgets.Add(item);
    }

    #endregion

    #region Method RemoveItemFromBudgets

    /// <summary>
    /// Remove method for Budgets.
    /// </summary>
    virtual public void RemoveItemFromBudgets(Entities.ProjectBudget item)
    {
      // Does nothing once the project is marked deleted.
      if (IsEntityDeleted)
      {
        return;
      }
      // A deleted budget is only removed from the local list.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromBudgets(item);
        return;
      }
      // Cleared only when the budget still points at this project.
      if (item.Project == this)
      {
        item.Project = null;
      }
    }

    #endregion

    protected internal virtual void InternalRemoveItemFromBudgets(Entities.ProjectBudget item)
    {
      // Left unchanged while the project is deleted.
      if (!IsEntityDeleted)
      {
        _budgets.Remove(item);
      }
    }

    #region Property ContainedValueStreams

    /// <summary>
    /// Element ValueStream aggregated by the composite Project.
    /// </summary>
    [Subsets(typeof (Entities.IElement), "OwnedElements")]
    public virtual ReadOnlyCollection<Entities.ValueStream> ContainedValueStreams
    {
      get
      {
        // Empty result when OwnedElements is null.
        if (OwnedElements == null)
        {
          return new ReadOnlyCollection<Entities.ValueStream>(new List<Entities.ValueStream>());
        }
        // Value streams the project owns, distinct from ContainedInValueStream, which is the one
        // stream this project belongs to.
        return new ReadOnlyCollection<Entities.ValueStream>(OwnedElements.OfType<Entities.ValueStream>().ToList());
      }
    }

    #endregion

    #region Method AddItemToAssignedResourcePools

    /// <summary>
    /// Add method for AssignedResourcePools.
    /// </summary>
    virtual public void AddItemToAssignedResourcePools(Entities.AssignedResourcePool item)
    {
      // Resource pools link back through AssignedProject; only that reference is set here.
      if (item.AssignedProject != this)
      {
        item.AssignedProject = this;
      }
    }

    #endregion

    #region Property UploadFileSizeLimit

    /// <summary>
    /// Represents upload file size limit level. Maximum File Size is used when level is set to 'Custom'.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual UploadFileSizeLimit UploadFileSizeLimit
    {
      get { return _uploadFileSizeLimit; }
      set {
        // Stored and then reported; MaxFileSize is not changed when the limit level changes.
        _uploadFileSizeLimit = value;
        InvokeUpdatedMethods("UploadFileSizeLimit");
      }
    }
    private UploadFileSizeLimit _uploadFileSizeLimit;

    #endregion

    #region Property MaxFileSize

    /// <summary>
    /// Represents upload file limit in bytes. It is used only when UploadFileSizeLimit property is set to 'Custom'.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual double? MaxFileSize
    {
      get { return _maxFileSize; }
      set {
        // Stored as given, including null, with no range check.
        _maxFileSize = value;
        InvokeUpdatedMethods("MaxFileSize");
      }
    }
    private double? _maxFileSize;

    #endregion

    #region Method InternalAddItemToAssignedResourcePools

    protected internal virtual void InternalAddItemToAssignedResourcePools(Entities.AssignedResourcePool item)
    {
      // Appends without a duplicate check.
      _assignedResourcePools.Add(item);
    }

    #endregion

    #region Method RemoveItemFromAssignedResourcePools

    /// <summary>
    /// Remove method for AssignedResourcePools.
    /// </summary>
    virtual public void RemoveItemFromAssignedResourcePools(Entities.AssignedResourcePool item)
    {
      // Ignored once the project is marked deleted.
      if (IsEntityDeleted)
      {
        return;
      }
      // A deleted pool is only removed from the local list.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromAssignedResourcePools(item);
        return;
      }
      // AssignedProject is cleared only if it still names this project.
      if (item.AssignedProject == this)
      {
        item.AssignedProject = null;
      }
    }

    protected internal virtual void InternalRemoveItemFromAssignedResourcePools(Entities.AssignedResourcePool item)
    {
      // Kept unchanged while the project is deleted.
      if (!IsEntityDeleted)
      {
        _assignedResourcePools.Remove(item);
      }
    }

    #endregion  
    #region Property AssignedResourcePools

    /// <summary>
    /// A set of parts to be assigned to activities in this project.
    /// </summary>
    public virtual ReadOnlyCollection<Entities.AssignedResourcePool> AssignedResourcePools
    {
      get
      {
        // Snapshot of the assigned resource pools; OnDelete iterates this copy while clearing
        // AssignedProject.
        Entities.AssignedResourcePool[] copy = new Entities.AssignedResourcePool[_assignedResourcePools.Count];
        _assignedResourcePools.CopyTo(copy, 0);
        List<Entities.AssignedResourcePool> initializedCopy = new List<Entities.AssignedResourcePool>(copy.Length);
        foreach (Entities.AssignedResourcePool assignedResourcePools in copy) {
          Entities.AssignedResourcePool senderToCast = assignedResourcePools as Entities.AssignedResourcePool;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            // Each proxy is replaced by its loaded AssignedResourcePool.
            senderToCast = (Entities.AssignedResourcePool) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        return new ReadOnlyCollection<Entities.AssignedResourcePool>(initializedCopy);
      }
    }

    private IList<Entities.AssignedResourcePool> _assignedResourcePools = new List<Entities.AssignedResourcePool>();

    #endregion

    #region Method SetContainedInValueStream

    /// <summary>
    /// Counterpart of the ContainedInValueStream setter for the stream's side: it edits only the
    /// local list and never calls the stream back.
    /// </summary>
    protected internal virtual void SetContainedInValueStream(ValueStream item)
    {
      if (item == null)
      {
        // Null empties the list through a copy, without notifying any stream.
        foreach (ValueStream oldPart in new List<ValueStream>(_containedInValueStream))
        {
          _containedInValueStream.Remove(oldPart);
        }
      }
      else
      {
        if (!_containedInValueStream.Contains(item))
        {
          _containedInValueStream.Add(item);
        }
        if (_containedInValueStream.Count > 1)
        {
          foreach (ValueStream oldPart in new List<ValueStream>(_containedInValueStream))
          {
            // An old stream is removed only when it is not the new one, not deleted, and still
            // names this project as its ValueStreamProject; others stay in the list.
            if (oldPart != item &&
                !oldPart.IsEntityDeleted &&
                Equals(oldPart.ValueStreamProject))
            {
              _containedInValueStream.Remove(oldPart);
            }
          }
        }
      }
    }

    #endregion

    #region Property ContainedInValueStream

    /// <summary>
    /// Backing list for the single containing value stream; the setters keep it at one entry where
    /// the conditions above allow.
    /// </summary>
    private IList<ValueStream> _containedInValueStream = new List<ValueStream>();

    #endregion

    #region Property SourceTemplateRevisionPointId

    /// <summary>
    /// Reference to source project template revision point id. Only applicable when this project is created from project template.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual long? SourceTemplateRevisionPointId
    {
      get { return _sourceTemplateRevisionPointId; }
      set
      {
        // Stored as given; no check ties it to SourceTemplateUuid.
        _sourceTemplateRevisionPointId = value;
        InvokeUpdatedMethods("SourceTemplateRevisionPointId");
      }
    }
    private long? _sourceTemplateRevisionPointId;

    #endregion

    #region Property SourceTemplateUuid

    /// <summary>
    /// Reference to the source project template object
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual Guid? SourceTemplateUuid
    {
      get { return _sourceTemplateUuid; }
      set
      {
        // Nullable Guid stored and reported under "SourceTemplateUuid".
        _sourceTemplateUuid = value;
        InvokeUpdatedMethods("SourceTemplateUuid");
      }
    }
    private Guid? _sourceTemplateUuid;

    #endregion

    #region Property CustomColor

    /// <summary>
    /// BGR color value to present project. Used as an alternative to icon.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual long? CustomColor
    {
      get { return _customColor; }
      set
      {
        // The number is stored and reported as it is; the setter does not validate or convert it.
        _customColor = value;
        InvokeUpdatedMethods("CustomColor");
      }
    }
    private long? _customColor;

    #endregion

    #region Property Icon

    /// <summary>
    /// Icon IMAGE
    /// </summary>
    [ByteArrayFormat("Icon")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual byte[] Icon
    {
      get { return _icon; }
      set
      {
        // Stores the array reference, so later changes made through the caller's array change the
        // icon without any notification.
        _icon = value;
        InvokeUpdatedMethods("Icon");
      }
    }
    private byte[] _icon;

    #endregion

    #region Method InvokeUpdatedMethods

    /// <summary>
    /// Runs the static UpdatedMethod handlers first and then the base class, for every notifying
    /// setter in this class.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      // Skipped when no update handler is registered.
      if(UpdatedMethod != null)
      {
        // Each handler gets the session, this project and the property name, for example
        // "ProjectKind" from that setter.
        UpdatedMethod.Invoke(_session, this, propertyName);
      }

      // The base notification always runs after the handlers, unless a handler throws.
      base.InvokeUpdatedMethods(propertyName);
    }
    #endregion
    #region Property ParentActivityProgressCalculation

    /// <summary>
    /// Decides whether to count a parent activity's progress as a sum of the progress of its child activities or on the basis of fixed set of weight settings
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual ParentActivityProgressCalculationKind ParentActivityProgressCalculation
    {
      get { return _parentActivityProgressCalculation; }
      set
      {
        // Stored before the notification, so handlers read the new calculation kind.
        _parentActivityProgressCalculation = value;
        InvokeUpdatedMethods("ParentActivityProgressCalculation");
      }
    }
    private ParentActivityProgressCalculationKind _parentActivityProgressCalculation;

    #endregion

    #region Property CheckInOfficeDocumentsOnDocumentClose

    /// <summary>
    /// Set whether documents that are checked out should be checked in during the close event or not.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual bool CheckInOfficeDocumentsOnDocumentClose
    {
      get { return _checkInOfficeDocumentsOnDocumentClose; }
      set
      {
        // Flag stored, then reported by name.
        _checkInOfficeDocumentsOnDocumentClose = value;
        InvokeUpdatedMethods("CheckInOfficeDocumentsOnDocumentClose");
      }
    }
    private bool _checkInOfficeDocumentsOnDocumentClose;

    #endregion

    #region Property DefaultFontName

    /// <summary>
    /// Default font name for text fields in a project
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual string DefaultFontName
    {
      get { return _defaultFontName; }
      set
      {
        // Stored as given; no check that the font exists.
        _defaultFontName = value;
        InvokeUpdatedMethods("DefaultFontName");
      }
    }
    private string _defaultFontName;

    #endregion

    #region Property DefaultFontSize

    /// <summary>
    /// Default font size for text fields in a project
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual double? DefaultFontSize
    {
      get { return _defaultFontSize; }
      set
      {
        // Nullable size stored without a range check.
        _defaultFontSize = value;
        InvokeUpdatedMethods("DefaultFontSize");
      }
    }
    private double? _defaultFontSize;

    #endregion

    #region Property EntityDuplicationSettings

    /// <summary>
    /// Contains settings for entity duplication options for template creation (replacements).
    /// </summary>
    public virtual ReadOnlyCollection<Entities.EntityDuplicationSettings> EntityDuplicationSettings
    {
      get
      {
        // Snapshot of the duplication settings with every proxy unwrapped.
        Entities.EntityDuplicationSettings[] copy = new Entities.EntityDuplicationSettings[_entityDuplicationSettings.Count];
        _entityDuplicationSettings.CopyTo(copy, 0);
        List<Entities.EntityDuplicationSettings> initializedCopy = new List<Entities.EntityDuplicationSettings>(copy.Length);
        foreach (Entities.EntityDuplicationSettings entityDuplicationSettings in copy) {
          Entities.EntityDuplicationSettings senderToCast = entityDuplicationSettings as Entities.EntityDuplicationSettings;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            // Each proxy is replaced by its loaded EntityDuplicationSettings.
            senderToCast = (Entities.EntityDuplicationSettings) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        return new ReadOnlyCollection<Entities.EntityDuplicationSettings>(initializedCopy);
      }
    }

    private IList<Entities.EntityDuplicationSettings> _entityDuplicationSettings = new List<Entities.EntityDuplicationSettings>();

    #endregion

    #region Method AddItemToEntityDuplicationSettings

    /// <summary>
    /// Add method for EntityDuplicationSettings.
    /// </summary>
    virtual public void AddItemToEntityDuplicationSettings(Entities.EntityDuplicationSettings item)
    {
      // Sets item.Project only when it differs from this project.
      if (item.Project != this)
      {
        item.Project = this;
      }
    }

    protected internal virtual void InternalAddItemToEntityDuplicationSettings(Entities.EntityDuplicationSettings item)
    {
      // Appends without a duplicate check.
      _entityDuplicationSettings.Add(item);
    }

    #endregion

    #region Method RemoveItemFromEntityDuplicationSettings

    /// <summary>
    /// Remove method for EntityDuplicationSettings.
    /// </summary>
    virtual public void RemoveItemFromEntityDuplicationSettings(Entities.EntityDuplicationSettings item)
    {
      // No removal once the project is marked deleted.
      if (IsEntityDeleted)
      {
        return;
      }
      // A deleted settings item is only removed from the local list.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromEntityDuplicationSettings(item);
        return;
      }
      // Cleared only when the item still points here.
      if (item.Project == this)
      {
        item.Project = null;
      }
    }

    #endregion

    protected internal virtual void InternalRemoveItemFromEntityDuplicationSettings(Entities.EntityDuplicationSettings item)
    {
      // Left intact while the project is deleted.
      if (!IsEntityDeleted)
      {
        _entityDuplicationSettings.Remove(item);
      }
    }
    #region Property DeleteProtectionDisabled

    /// <summary>
    /// This lets the administrator disable the delete protection for this project only
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual bool DeleteProtectionDisabled
    {
      get { return _deleteProtectionDisabled; }
      set
      {
        // Stored, then reported as "DeleteProtectionDisabled".
        _deleteProtectionDisabled = value;
        InvokeUpdatedMethods("DeleteProtectionDisabled");
      }
    }
    private bool _deleteProtectionDisabled;

    #endregion

    #region Property ProjectConfiguration
    public virtual ContextElementConfiguration ProjectConfiguration
    {
      get
      {
        // Single-valued link kept in a list: element 0 or null.
        ContextElementConfiguration retVal = null;
        if (_projectConfiguration.Count > 0)
        {
          retVal = _projectConfiguration[0];
          INHibernateProxy dynProxy = retVal as INHibernateProxy;
          if (dynProxy != null)
          {
            ILazyInitializer iinit = dynProxy.HibernateLazyInitializer;
            if (iinit.IsUninitialized)
            {
              iinit.Initialize();
            }
            // A proxy is replaced by the loaded ContextElementConfiguration.
            retVal = (ContextElementConfiguration)iinit.GetImplementation();
          }
        }
        return retVal;
      }
      set
      {
        // While the project is marked deleted the setter has no effect.
        if (!IsEntityDeleted)
        {
          if (value == null)
          {
            // Null removes every configuration through a copy of the list.
            foreach (ContextElementConfiguration oldPart in new List<ContextElementConfiguration>(_projectConfiguration))
            {
              _projectConfiguration.Remove(oldPart);
              // Each removed configuration is told to drop its project link.
              oldPart.SetProject(null);
            }
          }
          else
          {
            // An existing entry is neither added again nor notified.
            if (!_projectConfiguration.Contains(value))
            {
              _projectConfiguration.Add(value);
              value.SetProject(this);
            }
            // Keeps one entry: with [C1] and value C2 the list becomes [C1, C2], then C1 is
            // removed and unlinked.
            if (_projectConfiguration.Count > 1)
            {
              foreach (ContextElementConfiguration oldPart in new List<ContextElementConfiguration>(_projectConfiguration))
              {
                if (oldPart != value)
                {
                  _projectConfiguration.Remove(oldPart);
                  oldPart.SetProject(null);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Backing list for the single project configuration.
    /// </summary>
    private IList<ContextElementConfiguration> _projectConfiguration = new List<ContextElementConfiguration>();
    #endregion
    #region Property GridPagingIsEnabled

    /// <summary>
    /// If the project is paging grid enabled
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual bool? GridPagingIsEnabled
    {
      get { return _gridPagingIsEnabled; }
      set
      {
        // Nullable flag stored and reported by name.
        _gridPagingIsEnabled = value;
        InvokeUpdatedMethods("GridPagingIsEnabled");
      }
    }
    private bool? _gridPagingIsEnabled;

    #endregion

    /// <summary>
    /// Counterpart of the ProjectConfiguration setter for the configuration's side: it edits only
    /// this list and does not call SetProject.
    /// </summary>
    protected internal virtual void SetProjectConfiguration(ContextElementConfiguration item)
    {
      if (item == null)
      {
        // Null empties the list without notifying any configuration.
        foreach (ContextElementConfiguration oldPart in new List<ContextElementConfiguration>(_projectConfiguration))
        {
          _projectConfiguration.Remove(oldPart);
        }
      }
      else
      {
        if (!_projectConfiguration.Contains(item))
        {
          _projectConfiguration.Add(item);
        }
        if (_projectConfiguration.Count > 1)
        {
          foreach (ContextElementConfiguration oldPart in new List<ContextElementConfiguration>(_projectConfiguration))
          {
            // An old configuration is removed only when it is not the new item, not deleted, and
            // still names this project.
            if (oldPart != item &&
                !oldPart.IsEntityDeleted &&
                Equals(oldPart.Project))
            {
              _projectConfiguration.Remove(oldPart);
            }
          }
        }
      }
    }

    #region Property GridPagingDefaultSize

    /// <summary>
    /// The number of activities that is displayed per page.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual long? GridPagingDefaultSize
    {
      get { return _gridPagingDefaultSize; }
      set
      {
        // Nullable page size stored without a range check.
        _gridPagingDefaultSize = value;
        InvokeUpdatedMethods("GridPagingDefaultSize");
      }
    }
    private long? _gridPagingDefaultSize;

    #endregion

    #region Property ConfigurableAiAssistantCommands

    /// <summary>
    /// Defines the settings for configurable AI Assistant commands
    /// </summary>
    public virtual ReadOnlyCollection<Entities.ConfigurableAiAssistantCommand> ConfigurableAiAssistantCommands
    {
      get
      {
        // Snapshot of the AI assistant commands, unproxied and read-only.
        Entities.ConfigurableAiAssistantCommand[] copy = new Entities.ConfigurableAiAssistantCommand[_configurableAiAssistantCommands.Count];
        _configurableAiAssistantCommands.CopyTo(copy, 0);
        List<Entities.ConfigurableAiAssistantCommand> initializedCopy = new List<Entities.ConfigurableAiAssistantCommand>(copy.Length);
        foreach (Entities.ConfigurableAiAssistantCommand configurableAiAssistantCommands in copy) {
          Entities.ConfigurableAiAssistantCommand senderToCast = configurableAiAssistantCommands as Entities.ConfigurableAiAssistantCommand;
          INHibernateProxy dynProxy = senderToCast as INHibernateProxy;
          if (dynProxy != null) {
            ILazyInitializer lazyInitializer = dynProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized) {
              lazyInitializer.Initialize();
            }
            // Each proxy is replaced by the loaded ConfigurableAiAssistantCommand.
            senderToCast = (Entities.ConfigurableAiAssistantCommand) lazyInitializer.GetImplementation();
          }
          initializedCopy.Add(senderToCast);
        }
        return new ReadOnlyCollection<Entities.ConfigurableAiAssistantCommand>(initializedCopy);
      }
    }

    private IList<Entities.ConfigurableAiAssistantCommand> _configurableAiAssistantCommands = new List<Entities.ConfigurableAiAssistantCommand>();

    #endregion

    #region Method AddItemToConfigurableAiAssistantCommands

    /// <summary>
    /// Add method for ConfigurableAiAssistantCommands.
    /// </summary>
    virtual public void AddItemToConfigurableAiAssistantCommands(Entities.ConfigurableAiAssistantCommand item)
    {
      // Only item.Project is set; the list is not changed here.
      if (item.Project != this)
      {
        item.Project = this;
      }
    }

    protected internal virtual void InternalAddItemToConfigurableAiAssistantCommands(Entities.ConfigurableAiAssistantCommand item)
    {
      // Appends without a duplicate check.
      _configurableAiAssistantCommands.Add(item);
    }

    #endregion

    #region Method RemoveItemFromConfigurableAiAssistantCommands

    /// <summary>
    /// Remove method for ConfigurableAiAssistantCommands.
    /// </summary>
    virtual public void RemoveItemFromConfigurableAiAssistantCommands(Entities.ConfigurableAiAssistantCommand item)
    {
      // Ignored once the project is marked deleted.
      if (IsEntityDeleted)
      {
        return;
      }
      // A deleted command is only removed from the local list.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromConfigurableAiAssistantCommands(item);
        return;
      }
      // Cleared only while the command still belongs to this project.
      if (item.Project == this)
      {
        item.Project = null;
      }
    }

    #endregion

    protected internal virtual void InternalRemoveItemFromConfigurableAiAssistantCommands(Entities.ConfigurableAiAssistantCommand item)
    {
      // Left unchanged while the project is deleted.
      if (!IsEntityDeleted)
      {
        _configurableAiAssistantCommands.Remove(item);
      }
    }

    #region Property IsMigratedFromOtherSystem
    
    /// <summary>
    /// Indicates whether the object was initially migrated from a system other than MSProject or not.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual bool IsMigratedFromOtherSystem {
      get { return _isMigratedFromOtherSystem; }
      set {
        // Flag stored, then reported as "IsMigratedFromOtherSystem".
        _isMigratedFromOtherSystem = value;
        InvokeUpdatedMethods("IsMigratedFromOtherSystem");
      }
    }
    private bool _isMigratedFromOtherSystem;
    
    #endregion

    #region Property MigrationGuid
    
    /// <summary>
    /// Value of this property is used to reference a Product in this person (external migration process)
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual Guid MigrationGuid {
      get { return _migrationGuid; }
      set {
        // Stored and reported even when the value is an empty Guid; the setter does not check it.
        _migrationGuid = value;
        InvokeUpdatedMethods("MigrationGuid");
      }
    }
    private Guid _migrationGuid;

    #endregion
  }
}
