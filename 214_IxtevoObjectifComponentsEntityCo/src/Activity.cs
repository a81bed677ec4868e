/*
 * Defines the persisted Activity entity, which holds scheduling, progress and cost values in plain
 * fields and links to other entities through virtual properties. Most scalar setters write their
 * field only when the value differs and then call InvokeUpdatedMethods with the property name.
 * That call runs the static UpdatedMethod handlers first and then the base implementation.
 * Collection properties never hand out their backing lists: each read builds a new read-only
 * snapshot, either unwrapping NHibernate proxies from a private list or filtering the inherited
 * OwnedElements or Servers by type. Links to other entities are kept in step by public
 * AddItemTo/RemoveItemFrom methods, which change the item's side, and protected internal Internal…
 * methods, which change the list held here. Static Saved, Deleted, Updated and Validation delegate
 * chains are shared by every instance and run from the lifecycle overrides, from Validate and from
 * InvokeUpdatedMethods.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;

    using Ixtevo.RiaFramework.RiaEntityAttributes;

    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

using NHibernate.Proxy;



    /// <summary>
    /// Activities specify work packages of a project plan. Each activity is identified by a unique identifier. 
    /// An activity can be connected to a resource that represents a person, a company or equipment. 
    /// An activity may use several resources.<br/>
    /// Activities can be grouped into sub-activities, thus a hierarchical structure can be created. Cumulated values 
    /// are the accumulations of the sub-activities.<br/>
    /// An activity can reference another activity.
    /// </summary>
    [SemanticEntityName("Activity")]
    [AllowedCopyMoveAction(CopyMoveAction.Link)]
    public class Activity : IElement
    {
        /// <summary>
        /// Fully qualified type name as a constant string, built by hand from the namespace and
        /// class name rather than from typeof, so it has to be edited if either is renamed.
        /// </summary>
        public const string FullName = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
        #region Properties

        #region PercentageDone

        private long _percentageDone = default(long);


        /// <summary>
        /// Gets or sets the _PercentageDone.
        /// </summary>
        public virtual long PercentageDone
        {
            get { return _percentageDone; }
            set
            {
                // Comparing first means that assigning the value already stored raises no
                // notification; the other notifying scalar setters below follow the same pattern.
                if (_percentageDone != value)
                {
                    _percentageDone = value;
                    // UpdatedMethod handlers receive this exact string as their third argument, so
                    // it is kept equal to the property name to let them tell which property
                    // changed.
                    InvokeUpdatedMethods("PercentageDone");
                }
            }
        }


        #endregion PercentageDone

        #region Restriction

        private ActivityRestrictionKind _restriction = default(ActivityRestrictionKind);


        /// <summary>
        /// Gets or sets the _Restriction.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly,
            QueryAccessRestrictionKind.ReadWrite,
            QueryAccessRestrictionKind.ReadWrite)]
        public virtual ActivityRestrictionKind Restriction
        {
            get { return _restriction; }
            set
            {
                if (_restriction != value)
                {
                    _restriction = value;
                    InvokeUpdatedMethods("Restriction");
                }
            }
        }


        #endregion Restriction

        #region WorkloadUnit

        /// <summary>
        /// Backing field for the unit of Workload, which names this property in its RelatedUnit
        /// attribute.
        /// </summary>
        private WorkloadUnit _workloadUnit = default(WorkloadUnit);


        /// <summary>
        /// Gets or sets the _WorkloadUnit.
        /// </summary>
        public virtual WorkloadUnit WorkloadUnit
        {
            get { return _workloadUnit; }
            // Unlike Workload, this setter neither checks for a change nor calls
            // InvokeUpdatedMethods, so UpdatedMethod handlers are not told when only the unit
            // changes.
            set { _workloadUnit = value; }
        }


        #endregion WorkloadUnit

        #region IsStarted

        private bool _isStarted = default(Boolean);


        /// <summary>
        /// Gets or sets the _IsStarted.
        /// </summary>
        public virtual bool IsStarted
        {
            get { return _isStarted; }
            set
            {
                if (_isStarted != value)
                {
                    _isStarted = value;
                    InvokeUpdatedMethods("IsStarted");
                }
            }
        }


        #endregion IsStarted

        #region IsFinished

        private bool _isFinished = default(Boolean);


        /// <summary>
        /// Gets or sets the _IsFinished.
        /// </summary>
        public virtual bool IsFinished
        {
            get { return _isFinished; }
            set
            {
                if (_isFinished != value)
                {
                    _isFinished = value;
                    // Finishing an activity clears RestrictionNotPossible. The field was already
                    // set to true above, so that setter takes its forced-false branch, and its
                    // notification, if any, fires before the IsFinished one. Setting IsFinished
                    // back to false leaves RestrictionNotPossible unchanged.
                    if (_isFinished == true)
                        RestrictionNotPossible = false;
                    InvokeUpdatedMethods("IsFinished");
                }
            }
        }


        #endregion IsFinished

        #region InternalPersonalPlannedCosts

        /// <summary>
        /// Stored without notification: the setter below assigns directly, unlike the notifying
        /// ExternalPersonalPlannedCosts setter, so changes here reach no UpdatedMethod handler.
        /// </summary>
        private double _internalPersonalPlannedCosts = default(double);


        /// <summary>
        /// Gets or sets the _InternalPersonalPlannedCosts.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        [NumberFormat("Currency")]
        public virtual double InternalPersonalPlannedCosts
        {
            get { return _internalPersonalPlannedCosts; }
            // Plain assignment with no change check and no InvokeUpdatedMethods call.
            set { _internalPersonalPlannedCosts = value; }
        }

        #endregion InternalPersonalPlannedCosts

        #region IgnoreChildren

        private bool _ignoreChildren = default(Boolean);


        /// <summary>
        /// Gets or sets the _IgnoreChildren.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool IgnoreChildren
        {
            get { return _ignoreChildren; }
            set { _ignoreChildren = value; }
        }


        #endregion IgnoreChildren

        #region RestrictionNotPossible

        private bool _restrictionNotPossible = default(Boolean);


        /// <summary>
        /// Gets or sets the _RestrictionNotPossible.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual bool RestrictionNotPossible
        {
            // Reads return the stored flag. While IsFinished is true, the setter keeps this flag
            // at false.
            get { return _restrictionNotPossible; }
            set
            {
                // While the activity is not finished the flag behaves like any notifying property.
                // Example: IsFinished false and field false, assigning true stores true and
                // notifies once; assigning true again does nothing.
                if (IsFinished == false)
                {
                    if (_restrictionNotPossible != value)
                    {
                        _restrictionNotPossible = value;
                        InvokeUpdatedMethods("RestrictionNotPossible");
                    }
                }
                else
                {
                    // While the activity is finished the assigned value is ignored altogether; the
                    // only possible change is clearing a stored true. Example: IsFinished true and
                    // field true, assigning true still leaves false and raises one notification.
                    if (_restrictionNotPossible == true)
                    {
                       _restrictionNotPossible = false;
                        InvokeUpdatedMethods("RestrictionNotPossible");
                    }
                }
            }
        }


        #endregion RestrictionNotPossible

        #region InternalPersonalActualCosts

        private double _internalPersonalActualCosts = default(double);


        /// <summary>
        /// Gets or sets the _InternalPersonalActualCosts.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        [NumberFormat("Currency")]
        public virtual double InternalPersonalActualCosts
        {
            get { return _internalPersonalActualCosts; }
            // No change check and no notification; PersonalCostsActual writes through this setter
            // as well.
            set { _internalPersonalActualCosts = value; }
        }

        #endregion InternalPersonalActualCosts

        #region ActualWorkTime

        /// <summary>
        /// The unit is given here as a type, not as the name of a sibling property as for Duration
        /// and Workload.
        /// </summary>
        private long _actualWorkTime = default(long);


        /// <summary>
        /// Gets or sets the _ActualWorkTime.
        /// </summary>
        [RelatedUnit(typeof(TimeUnit))]
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual long ActualWorkTime
        {
            get { return _actualWorkTime; }
            // Plain assignment; UpdatedMethod handlers are not told about changes to the actual
            // work time.
            set { _actualWorkTime = value; }
        }


        #endregion ActualWorkTime

        #region RemainingWorkTime

        private long _remainingWorkTime = default(long);


        /// <summary>
        /// Gets or sets the _RemainingWorkTime.
        /// </summary>
        [RelatedUnit(typeof(TimeUnit))]
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual long RemainingWorkTime
        {
            get { return _remainingWorkTime; }
            // Plain assignment without notification, like ActualWorkTime.
            set { _remainingWorkTime = value; }
        }


        #endregion RemainingWorkTime

        #region Position

        private long _position = default(long);


        /// <summary>
        /// Gets or sets the _Position.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual long Position
        {
            get { return _position; }
            // Plain assignment; nothing in this class reorders children by this value or keeps it
            // unique.
            set { _position = value; }
        }


        #endregion Position

        #region CalculationMode

        private ActivityCalculationMode _calculationMode = default(ActivityCalculationMode);


        /// <summary>
        /// Gets or sets the _CalculationMode.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual ActivityCalculationMode CalculationMode
        {
            get { return _calculationMode; }
            // Plain assignment without notification.
            set { _calculationMode = value; }
        }

        #endregion CalculationMode

        #region IsPublic

        private bool _isPublic = default(Boolean);


        /// <summary>
        /// Gets or sets the _IsPublic.
        /// </summary>
        public virtual bool IsPublic
        {
            get { return _isPublic; }
            // Plain assignment without notification.
            set { _isPublic = value; }
        }


        #endregion IsPublic

        #region ReferringActivities

        /// <summary>
        /// Inverse side of ReferencedActivity: the activities whose ReferencedActivity is this one.
        /// Within this class only InternalAddItemToReferringActivities and
        /// InternalRemoveItemFromReferringActivities change it, and the ReferencedActivity setter
        /// of the referring activity is what calls them.
        /// </summary>
        private IList<Objectif.Components.EntityComponent.Entities.Activity> _referringActivities = new List<Objectif.Components.EntityComponent.Entities.Activity>();


        public virtual ReadOnlyCollection<Objectif.Components.EntityComponent.Entities.Activity> ReferringActivities
        {
            get
            {
                // A fresh list on every read. Callers get a snapshot that later additions or
                // removals do not change, and they cannot alter the relation through the returned
                // collection.
                List<Objectif.Components.EntityComponent.Entities.Activity> list = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.Activity>();
                for (int iter = 0; iter < _referringActivities.Count; ++iter)
                {
                    Objectif.Components.EntityComponent.Entities.Activity wrapTarget = _referringActivities[iter];

                    // An element may be an NHibernate proxy. It is initialized, which loads it
                    // through its session if it is not loaded yet, and then replaced by the real
                    // object, so callers receive concrete Activity instances rather than proxies.
                    INHibernateProxy proxy = wrapTarget as INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer lazy = proxy.HibernateLazyInitializer;
                        if (lazy.IsUninitialized) lazy.Initialize();
                        wrapTarget = lazy.GetImplementation() as Objectif.Components.EntityComponent.Entities.Activity;
                    }

                    list.Add(wrapTarget);
                }
                return new ReadOnlyCollection<Objectif.Components.EntityComponent.Entities.Activity>(list);
            }
        }

        #endregion ReferringActivities

        #region ReferencedActivity

        /// <summary>
        /// Raw field that may hold an NHibernate proxy. The getter unwraps it, but the setter
        /// compares and calls through whatever object is stored.
        /// </summary>
        private Objectif.Components.EntityComponent.Entities.Activity _referencedActivity = default(Objectif.Components.EntityComponent.Entities.Activity);


        public virtual Objectif.Components.EntityComponent.Entities.Activity ReferencedActivity
        {
            get
            {
                // Unwrapping means callers see the concrete Activity, so type tests and reference
                // comparisons against loaded instances behave as expected. Initialize runs first
                // so that GetImplementation has a loaded object to return.
                INHibernateProxy proxy = _referencedActivity as INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer lazy = proxy.HibernateLazyInitializer;
                    if (lazy.IsUninitialized) lazy.Initialize();
                    return lazy.GetImplementation() as Objectif.Components.EntityComponent.Entities.Activity;
                }
                return _referencedActivity;
            }

            set
            {
                // Assigning the activity that is already referenced changes nothing, so this path
                // never adds this activity to the same ReferringActivities list twice.
                if (_referencedActivity != value)
                {
                    // Detach from the old target before switching. The Internal method is used
                    // because the public RemoveItemFromReferringActivities would assign
                    // ReferencedActivity again from inside this setter. If the old target is
                    // itself deleted, it ignores the removal.
                    if (_referencedActivity != null)
                        _referencedActivity.InternalRemoveItemFromReferringActivities(this);
                    // Example: A.ReferencedActivity goes from B to C. B's list loses A, the field
                    // now holds C, and the next step adds A to C's list.
                    _referencedActivity = value;
                    // Assigning null only detaches; no list receives this activity.
                    if (_referencedActivity != null)
                        _referencedActivity.InternalAddItemToReferringActivities(this);
                }
            }
        }

        #endregion ReferencedActivity

        #region ChildActivities

        private IList<Objectif.Components.EntityComponent.Entities.Activity> _childActivities = new List<Objectif.Components.EntityComponent.Entities.Activity>();


        /// <summary>
        /// Children are not kept in a list of their own. Each read filters the inherited
        /// OwnedElements for Activity instances in enumeration order, and a null OwnedElements
        /// yields an empty collection.
        /// </summary>
        [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<Objectif.Components.EntityComponent.Entities.Activity> ChildActivities
        {
            get
            {
                IList<Ixtevo.Objectif.Components.EntityComponent.Entities.Activity> list = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.Activity>();

                if (OwnedElements != null)
                {
                    foreach (Objectif.Components.EntityComponent.Entities.IElement entity in OwnedElements)
                    {
                        // The 'as' cast skips owned elements of other types, such as ports,
                        // resources and flows, which the sibling properties below pick out of the
                        // same OwnedElements.
                        Objectif.Components.EntityComponent.Entities.Activity convertedEntity = entity as Objectif.Components.EntityComponent.Entities.Activity;
                        if ((convertedEntity != null) && true)
                            list.Add(convertedEntity);
                    }
                }
                return new ReadOnlyCollection<Objectif.Components.EntityComponent.Entities.Activity>(list);
            }
        }

        #endregion ChildActivities

        #region ActivityCosts

        /// <summary>
        /// Backing list for ActivityCosts. Within this class only InternalAddItemToActivityCosts
        /// and InternalRemoveItemFromActivityCosts change it.
        /// </summary>
        private IList<ActivityCost> _activityCosts = new List<ActivityCost>();


        public virtual ReadOnlyCollection<ActivityCost> ActivityCosts
        {
            get
            {
                // Snapshot built in the same way as ReferringActivities: proxies are initialized
                // and unwrapped, and the result is a new read-only list on each call.
                List<ActivityCost> list = new List<ActivityCost>();
                for (int iter = 0; iter < _activityCosts.Count; ++iter)
                {
                    ActivityCost wrapTarget = _activityCosts[iter];

                    INHibernateProxy proxy = wrapTarget as INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer lazy = proxy.HibernateLazyInitializer;
                        if (lazy.IsUninitialized) lazy.Initialize();
                        wrapTarget = lazy.GetImplementation() as ActivityCost;
                    }

                    list.Add(wrapTarget);
                }
                return new ReadOnlyCollection<ActivityCost>(list);
            }
        }

        #endregion ActivityCosts

        #region ActivityPorts

        /// <summary>
        /// Same filtering as ChildActivities, but keeping ActivityPort elements of OwnedElements;
        /// the Subsets attribute names the inherited collection that is read.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<ActivityPort> ActivityPorts
        {
            get
            {
                IList<ActivityPort> list = new List<ActivityPort>();

                if (OwnedElements != null)
                {
                    foreach (IElement entity in OwnedElements)
                    {
                        ActivityPort convertedEntity = entity as ActivityPort;
                        if ((convertedEntity != null) && true)
                            list.Add(convertedEntity);
                    }
                }
                return new ReadOnlyCollection<ActivityPort>(list);
            }
        }

        #endregion ActivityPorts

        #region ActivityResources

        private IList<ActivityResource> _activityResources = new List<ActivityResource>();


        /// <summary>
        /// Reads OwnedElements filtered to ActivityResource, in enumeration order; a null
        /// OwnedElements gives an empty result.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<ActivityResource> ActivityResources
        {
            get
            {
                IList<ActivityResource> list = new List<ActivityResource>();

                if (OwnedElements != null)
                {
                    foreach (IElement entity in OwnedElements)
                    {
                        ActivityResource convertedEntity = entity as ActivityResource;
                        if ((convertedEntity != null) && true)
                            list.Add(convertedEntity);
                    }
                }
                return new ReadOnlyCollection<ActivityResource>(list);
            }
        }

        #endregion ActivityResources

        #region ActivityWorkingTimes

        /// <summary>
        /// Backing list for ActivityWorkingTimes, changed only through the
        /// Internal…ActivityWorkingTimes methods.
        /// </summary>
        private IList<ActivityWorkingTime> _activityWorkingTimes = new List<ActivityWorkingTime>();


        public virtual ReadOnlyCollection<ActivityWorkingTime> ActivityWorkingTimes
        {
            get
            {
                // New snapshot per read, with each proxied working time unwrapped to its real
                // object.
                List<ActivityWorkingTime> list = new List<ActivityWorkingTime>();
                for (int iter = 0; iter < _activityWorkingTimes.Count; ++iter)
                {
                    ActivityWorkingTime wrapTarget = _activityWorkingTimes[iter];

                    INHibernateProxy proxy = wrapTarget as INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer lazy = proxy.HibernateLazyInitializer;
                        if (lazy.IsUninitialized) lazy.Initialize();
                        wrapTarget = lazy.GetImplementation() as ActivityWorkingTime;
                    }

                    list.Add(wrapTarget);
                }
                return new ReadOnlyCollection<ActivityWorkingTime>(list);
            }
        }

        #endregion ActivityWorkingTimes

        #region InputControlFlows

        private IList<ControlFlow> _inputControlFlows = new List<ControlFlow>();


        /// <summary>
        /// Input flows are read from OwnedElements filtered to ControlFlow, whereas
        /// OutputControlFlows reads its own backing list that SourceActivity links feed.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<ControlFlow> InputControlFlows
        {
            get
            {
                IList<ControlFlow> list = new List<ControlFlow>();

                if (OwnedElements != null)
                {
                    foreach (IElement entity in OwnedElements)
                    {
                        ControlFlow convertedEntity = entity as ControlFlow;
                        if ((convertedEntity != null) && true)
                            list.Add(convertedEntity);
                    }
                }
                return new ReadOnlyCollection<ControlFlow>(list);
            }
        }

        #endregion InputControlFlows

        #region Parent

        /// <summary>
        /// Returns the owner only when it is an Activity. An owner that is a Project or a Pattern
        /// yields null here and is read through ParentAsProject or ParentAsPattern instead.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Activity Parent
        {
            get
            {
                Objectif.Components.EntityComponent.Entities.IElement entity = InternalGetOwner();
                // A proxied owner is loaded again by its Id through the current session and then
                // unproxied, so the final 'as' cast tests the real type rather than the proxy's
                // type. Without a session the proxy itself is cast.
                if ((entity is INHibernateProxy) && (_session != null))
                {
                    entity = _session.Get<Objectif.Components.EntityComponent.Entities.Activity>(entity.Id);
                    // Get returns null when no row matches the Id, and that null passes straight
                    // through to the result.
                    if (entity != null) entity = _session.GetSessionImplementation().PersistenceContext.Unproxy(entity) as Objectif.Components.EntityComponent.Entities.IElement;
                }
                return entity as Ixtevo.Objectif.Components.EntityComponent.Entities.Activity;
            }
            set
            {
                // Owner is assigned only when it differs from the new value. Example: Owner X and
                // value X, nothing happens; Owner X and value null, Equals(null) is false and
                // Owner becomes null; Owner null, the assignment always happens, even with null.
                if ((Owner == null) || (Owner.Equals(value) == false))
                    Owner = value;
            }
        }

        #endregion Parent

        #endregion Properties

        #region Functions

        #region Constructors

        /// <summary>
        /// Standard constructor
        /// </summary>
        public Activity()
            : base()
        {

        }

        #endregion Constructors

        #region Lifecycle methods

        /// <summary>
        /// Lifecycle method that gets called after the entity has been loaded from database.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }


        /// <summary>
        /// Lifecycle method that gets called after the entity has been saved to database for the first time.
        /// </summary>
        protected override void OnSave()
        {
            // Saved handlers run after base.OnSave and receive the session held by this entity
            // together with this activity; OnUpdate does not call them.
            base.OnSave();
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }


        /// <summary>
        /// Lifecycle method that gets called when updating existing timestamped entity.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }


        /// <summary>
        /// Lifecycle method that gets called before the entity gets deleted.
        /// </summary>
        protected override void OnDelete()
        {
            // Deleted handlers run first, while ReferencedActivity, Project and RemoteProject are
            // still set, so a handler can still read those links before they are cleared below.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            // Clearing through the setter removes this activity from the referenced activity's
            // ReferringActivities list. RemoteProject likewise leaves its remote project's
            // activity list, whereas Project keeps no inverse list here and only drops the field.
            ReferencedActivity = null;
            this.Project = null;
            this.RemoteProject = null;
            // The base deletion step runs last, once the links above are cleared.
            base.OnDelete();
        }


        #endregion Lifecycle methods

        #region Validation methods

        /// <summary>
        /// Manually call the entity's validation methods.
        /// </summary>
        public override void Validate()
        {
            // Base validation runs first. If it throws, none of the registered validation methods
            // are called.
            base.Validate();
            if (ValidationMethod != null)
            {
                string message = string.Empty;
                // Each registered method is called on its own through GetInvocationList, because
                // invoking a multicast Func directly would return only the last method's string.
                // The cast holds because the chain is built only by Combine on this same delegate
                // type.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<Activity, NHibernate.ISession, string>>())
                {
                    // A newline is added only once text has been collected. Results "A", "" and
                    // "B" give "A", then "A" plus NewLine, then that plus NewLine and "B", so an
                    // empty result after a non-empty one leaves a blank line. A null result counts
                    // as empty in the concatenation.
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + method(this, _session);
                }
                // Any non-empty combined text throws NHibernate's ValidationFailure with that
                // text. When all methods return empty or null, validation passes silently.
                if (string.IsNullOrEmpty(message) == false)
                    throw new NHibernate.Classic.ValidationFailure(message);
            }
        }

        /// <summary>
        /// Static, so one chain is shared by every Activity in the process. The setter is private,
        /// so the chain changes only through AddValidationMethod and RemoveValidationMethod.
        /// </summary>
        public static Func<Activity, NHibernate.ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set
            {
                // The new chain replaces the old one in a single atomic exchange, so readers see
                // either the old chain or the new one.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }


        /// <summary>
        /// Add a method to the ValidationMethod delegate used to evaluate whether an entity is valid.
        /// </summary>
        public static void AddValidationMethod(Func<Activity, NHibernate.ISession, string> validationMethod)
        {
            // Combine with a null chain returns the added method itself, so the first registration
            // needs no special case. Adding the same method twice makes it run twice per
            // validation.
            ValidationMethod = (Func<Activity, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }


        /// <summary>
        /// Remove a method from the ValidationMethod delegate used to evaluate whether an entity is valid.
        /// </summary>
        public static void RemoveValidationMethod(Func<Activity, NHibernate.ISession, string> validationMethod)
        {
            // Remove drops the last occurrence of the method and yields null once the chain is
            // empty, which makes Validate skip the handler step. Removing a method that was never
            // added leaves the chain unchanged.
            ValidationMethod = (Func<Activity, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        #endregion Validation methods

        #region Other

        /// <summary>
        /// Delegate handling the validation process
        /// </summary>
        private static Func<Activity, NHibernate.ISession, string> _validationMethod;


        /// <summary>
        /// Gets the technical ID.
        /// </summary>
        public virtual long ID
        {
            // Exposes the inherited Id under another name; it is read-only here.
            get
            {
                return Id;
            }
        }


        #region ActivityCosts

        /// <summary>
        /// Adds an ActivityCost to the list of ActivityCosts
        /// </summary>
        /// <param name="item">The ActivityCost to add</param>
        /// <remarks>
        /// If you're using bidirectional associations, this method takes care of the inverse property. To avoid
        /// recursive calls when setting the opposite end, the property is set using an internal method. If you
        /// have any additional functionality when setting this association you should consider moving it
        /// to the internal method.
        /// </remarks>
        public virtual void AddItemToActivityCosts(ActivityCost item)
        {
            // Only the item's Activity reference is set here. The backing list changes only if the
            // item's Activity setter calls back into InternalAddItemToActivityCosts. An item
            // already pointing at this activity is left alone, and a null item throws on the first
            // read.
            if (item.Activity != this)
            {
                item.Activity = this;
            }
        }


        /// <summary>
        /// Removes an ActivityCost from the list of ActivityCosts
        /// </summary>
        /// <param name="item">The ActivityCost to remove</param>
        /// <remarks>
        /// If you're using bidirectional associations, this method takes care of the inverse property. To avoid
        /// recursive calls when setting the opposite end, the property is set using an internal method. If you
        /// have any additional functionality when setting this association you should consider moving it
        /// to the internal method.
        /// </remarks>
        public virtual void RemoveItemFromActivityCosts(ActivityCost item)
        {
            // Once this activity is deleted its collections are left as they are and the call does
            // nothing.
            if (this.IsEntityDeleted)
            {
                return;
            }
            // A deleted item is taken out of the list directly, without assigning its Activity, so
            // the deleted entity itself is not modified.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromActivityCosts(item);
                return;
            }
            // Otherwise the link is cut from the item's side, and only when the item really
            // belongs to this activity; an item of another activity is left untouched.
            if (item.Activity == this)
            {
                item.Activity = null;
            }
        }

        #endregion ActivityCosts


        #region ActivityWorkingTimes

        /// <summary>
        /// Adds an ActivityWorkingTime to the list of ActivityWorkingTimes
        /// </summary>
        /// <param name="item">The ActivityWorkingTime to add</param>
        /// <remarks>
        /// If you're using bidirectional associations, this method takes care of the inverse property. To avoid
        /// recursive calls when setting the opposite end, the property is set using an internal method. If you
        /// have any additional functionality when setting this association you should consider moving it
        /// to the internal method.
        /// </remarks>
        public virtual void AddItemToActivityWorkingTimes(ActivityWorkingTime item)
        {
            // Like AddItemToActivityCosts: the list here is filled only if the item's Activity
            // setter calls InternalAddItemToActivityWorkingTimes.
            if (item.Activity != this)
            {
                item.Activity = this;
            }
        }


        /// <summary>
        /// Removes an ActivityWorkingTime from the list of ActivityWorkingTimes
        /// </summary>
        /// <param name="item">The ActivityWorkingTime to remove</param>
        /// <remarks>
        /// If you're using bidirectional associations, this method takes care of the inverse property. To avoid
        /// recursive calls when setting the opposite end, the property is set using an internal method. If you
        /// have any additional functionality when setting this association you should consider moving it
        /// to the internal method.
        /// </remarks>
        public virtual void RemoveItemFromActivityWorkingTimes(ActivityWorkingTime item)
        {
            // Same three cases as RemoveItemFromActivityCosts: this activity deleted does nothing,
            // the item deleted is dropped from the list directly, otherwise the item's Activity is
            // cleared only when it points here.
            if (this.IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromActivityWorkingTimes(item);
                return;
            }
            if (item.Activity == this)
            {
                item.Activity = null;
            }
        }

        #endregion ActivityWorkingTimes


        #region ReferringActivities

        /// <summary>
        /// Adds an Activity to the list of ReferringActivities
        /// </summary>
        /// <param name="item">The Activity to add</param>
        /// <remarks>
        /// If you're using bidirectional associations, this method takes care of the inverse property. To avoid
        /// recursive calls when setting the opposite end, the property is set using an internal method. If you
        /// have any additional functionality when setting this association you should consider moving it
        /// to the internal method.
        /// </remarks>
        public virtual void AddItemToReferringActivities(Objectif.Components.EntityComponent.Entities.Activity item)
        {
            // Adding a referring activity means setting its ReferencedActivity to this one. That
            // setter detaches the item from any previous target and then calls
            // InternalAddItemToReferringActivities on this activity.
            if (item.ReferencedActivity != this)
            {
                item.ReferencedActivity = this;
            }
        }


        /// <summary>
        /// Removes an Activity from the list of ReferringActivities
        /// </summary>
        /// <param name="item">The Activity to remove</param>
        /// <remarks>
        /// If you're using bidirectional associations, this method takes care of the inverse property. To avoid
        /// recursive calls when setting the opposite end, the property is set using an internal method. If you
        /// have any additional functionality when setting this association you should consider moving it
        /// to the internal method.
        /// </remarks>
        public virtual void RemoveItemFromReferringActivities(Objectif.Components.EntityComponent.Entities.Activity item)
        {
            if (this.IsEntityDeleted)
            {
                return;
            }
            // A deleted referring activity is dropped from the list here without running its
            // ReferencedActivity setter.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromReferringActivities(item);
                return;
            }
            // Clearing item.ReferencedActivity goes through its setter, which calls
            // InternalRemoveItemFromReferringActivities on this activity.
            if (item.ReferencedActivity == this)
            {
                item.ReferencedActivity = null;
            }
        }

        #endregion ReferringActivities
        #endregion Other

        #region Methods

        #region ActivityCosts

        /// <summary>
        /// Appends without checking for duplicates or for a deleted state, so a second call with
        /// the same item stores it twice; the change checks in the callers are what prevent that.
        /// </summary>
        protected internal virtual void InternalAddItemToActivityCosts(ActivityCost item)
        {
            _activityCosts.Add(item);
        }


        /// <summary>
        /// Unlike the add, removal is refused while this activity is deleted. List.Remove takes out
        /// only the first equal entry and does nothing when the item is absent.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromActivityCosts(ActivityCost item)
        {
            if (this.IsEntityDeleted)
            {
                return;
            }
            _activityCosts.Remove(item);
        }
        #endregion ActivityCosts


        #region ActivityWorkingTimes

        protected internal virtual void InternalAddItemToActivityWorkingTimes(ActivityWorkingTime item)
        {
            // Appends without a duplicate check, like the other Internal add methods.
            _activityWorkingTimes.Add(item);
        }


        protected internal virtual void InternalRemoveItemFromActivityWorkingTimes(ActivityWorkingTime item)
        {
            // While this activity is deleted its working-time list is kept unchanged.
            if (this.IsEntityDeleted)
            {
                return;
            }
            _activityWorkingTimes.Remove(item);
        }
        #endregion ActivityWorkingTimes


        #region ReferringActivities

        /// <summary>
        /// Called from the ReferencedActivity setter of the item once it points here; that setter's
        /// change check keeps a single entry per referring activity.
        /// </summary>
        protected internal virtual void InternalAddItemToReferringActivities(Objectif.Components.EntityComponent.Entities.Activity item)
        {
            _referringActivities.Add(item);
        }


        /// <summary>
        /// Called from the referring activity's ReferencedActivity setter, and from
        /// RemoveItemFromReferringActivities for deleted items. A deleted target keeps its list as
        /// it is.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromReferringActivities(Objectif.Components.EntityComponent.Entities.Activity item)
        {
            if (this.IsEntityDeleted)
            {
                return;
            }
            _referringActivities.Remove(item);
        }
        #endregion ReferringActivities
        #endregion Methods

        /// <summary>
        /// Holds DateTime.MinValue until it is assigned or loaded.
        /// </summary>
        private DateTime _startDate;

        private DateTime _endDate;


        /// <summary>
        /// Gets or sets the start date of the activity.
        /// </summary>
        [RiaFramework.RiaEntityAttributes.QueryAccessRestriction(RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly,
    RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite,
  RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        public virtual DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                // DateTime equality compares ticks only. Assigning the same instant with a
                // different DateTimeKind therefore counts as no change, raises nothing, and keeps
                // the Kind already stored.
                if (_startDate != value)
                {
                    _startDate = value;
                    InvokeUpdatedMethods("StartDate");
                }
            }
        }


        /// <summary>
        /// Gets or sets the end date of the activity.
        /// </summary>
        [RiaFramework.RiaEntityAttributes.QueryAccessRestriction(RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly,
    RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite,
  RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        
        public virtual DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                // Same tick-only comparison as StartDate; nothing here checks that EndDate lies
                // after StartDate.
                if (_endDate != value)
                {
                    _endDate = value;
                    InvokeUpdatedMethods("EndDate");
                }
            }
        }

        #region DurationUnit

        /// <summary>
        /// Unit for Duration, which names this property in its RelatedUnit attribute.
        /// </summary>
        private TimeUnit _durationUnit = default(TimeUnit);


        /// <summary>
        /// Gets or sets the _DurationUnit.
        /// </summary>
        public virtual TimeUnit DurationUnit
        {
            get { return _durationUnit; }
            // No change check or notification, so switching only the unit is not reported to
            // UpdatedMethod handlers.
            set { _durationUnit = value; }
        }


        #endregion DurationUnit

        #region Duration

        /// <summary>
        /// Value expressed in the unit held by DurationUnit.
        /// </summary>
        private long _duration = default(long);


        /// <summary>
        /// Gets or sets the _Duration.
        /// </summary>
        [RelatedUnit("DurationUnit")]
        [RiaFramework.RiaEntityAttributes.QueryAccessRestriction(RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly,
    RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite,
  RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        public virtual long Duration
        {
            get { return _duration; }
            set
            {
                if (_duration != value)
                {
                    _duration = value;
                    InvokeUpdatedMethods("Duration");
                }
            }
        }


        #endregion Duration

        #region RestrictionDate

        /// <summary>
        /// Nullable date. The lifted comparison below treats null and a value as different and two
        /// nulls as equal, so clearing an already empty date raises nothing.
        /// </summary>
        private DateTime? _restrictionDate = null;


        /// <summary>
        /// Gets or sets the _RestrictionDate.
        /// </summary>
        [RiaFramework.RiaEntityAttributes.QueryAccessRestriction(RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly,
    RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite,
  RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        public virtual DateTime? RestrictionDate
        {
            get { return _restrictionDate; }
            set
            {
                if (_restrictionDate != value)
                {
                    _restrictionDate = value;
                    InvokeUpdatedMethods("RestrictionDate");
                }
            }
        }


        #endregion RestrictionDate

        #region Workload

        /// <summary>
        /// Value expressed in the unit held by WorkloadUnit, which the RelatedUnit attribute below
        /// names as a string.
        /// </summary>
        private long _workload = default(long);


        /// <summary>
        /// Gets or sets the _Workload.
        /// </summary>
        [RelatedUnit("WorkloadUnit")]
        [RiaFramework.RiaEntityAttributes.QueryAccessRestriction(RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly,
    RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite,
  RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        public virtual long Workload
        {
            get { return _workload; }
            set
            {
                if (_workload != value)
                {
                    _workload = value;
                    InvokeUpdatedMethods("Workload");
                }
            }
        }


        #endregion Workload

        #region OutputControlFlows

        /// <summary>
        /// Flows whose SourceActivity is this activity. Within this class only the
        /// Internal…OutputControlFlows methods change it.
        /// </summary>
        private IList<ControlFlow> _outputControlFlows = new List<ControlFlow>();


        public virtual ReadOnlyCollection<ControlFlow> OutputControlFlows
        {
            get
            {
                // New snapshot per read, with proxied flows initialized and unwrapped, as for the
                // other backing lists.
                List<ControlFlow> list = new List<ControlFlow>();
                for (int iter = 0; iter < _outputControlFlows.Count; ++iter)
                {
                    ControlFlow wrapTarget = _outputControlFlows[iter];

                    INHibernateProxy proxy = wrapTarget as INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer lazy = proxy.HibernateLazyInitializer;
                        if (lazy.IsUninitialized) lazy.Initialize();
                        wrapTarget = lazy.GetImplementation() as ControlFlow;
                    }

                    list.Add(wrapTarget);
                }
                return new ReadOnlyCollection<ControlFlow>(list);
            }
        }

        #endregion OutputControlFlows

        #region ActivityResourceWorkingTimes

        /// <summary>
        /// Backing list for ActivityResourceWorkingTimes, changed only through its Internal add and
        /// remove methods.
        /// </summary>
        private IList<ActivityResourceWorkingTime> _activityResourceWorkingTimes = new List<ActivityResourceWorkingTime>();


        public virtual ReadOnlyCollection<ActivityResourceWorkingTime> ActivityResourceWorkingTimes
        {
            get
            {
                List<ActivityResourceWorkingTime> list = new List<ActivityResourceWorkingTime>();
                for (int iter = 0; iter < _activityResourceWorkingTimes.Count; ++iter)
                {
                    ActivityResourceWorkingTime wrapTarget = _activityResourceWorkingTimes[iter];

                    INHibernateProxy proxy = wrapTarget as INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer lazy = proxy.HibernateLazyInitializer;
                        if (lazy.IsUninitialized) lazy.Initialize();
                        wrapTarget = lazy.GetImplementation() as ActivityResourceWorkingTime;
                    }

                    list.Add(wrapTarget);
                }
                return new ReadOnlyCollection<ActivityResourceWorkingTime>(list);
            }
        }

        #endregion ActivityResourceWorkingTimes

        #region Project

        /// <summary>
        /// Unlike RemoteProject and ReferencedActivity, this reference has no inverse list kept in
        /// sync by this class.
        /// </summary>
        private Project _project = default(Project);


        public virtual Project Project
        {
            get
            {
                // Same proxy unwrapping as ReferencedActivity, so callers receive a loaded Project
                // rather than a proxy.
                INHibernateProxy proxy = _project as INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer lazy = proxy.HibernateLazyInitializer;
                    if (lazy.IsUninitialized) lazy.Initialize();
                    return lazy.GetImplementation() as Project;
                }
                return _project;
            }

            set
            {
                // Only the field changes; no project-side collection is told about the new or old
                // project.
                if (_project != value)
                {
                    _project = value;
                }
            }
        }

        #endregion Project

        #region ParentAsProject

        /// <summary>
        /// Same owner lookup as Parent, but loads the proxied owner as a Project and returns null
        /// when the owner is of another type.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Project ParentAsProject
        {
            get
            {
                Objectif.Components.EntityComponent.Entities.IElement entity = InternalGetOwner();
                if ((entity is INHibernateProxy) && (_session != null))
                {
                    entity = _session.Get<Objectif.Components.EntityComponent.Entities.Project>(entity.Id);
                    if (entity != null) entity = _session.GetSessionImplementation().PersistenceContext.Unproxy(entity) as Objectif.Components.EntityComponent.Entities.IElement;
                }
                return entity as Ixtevo.Objectif.Components.EntityComponent.Entities.Project;
            }
            set
            {
                // Same comparison as in Parent: the shared Owner is assigned whenever it is null
                // or differs, so this setter, Parent and ParentAsPattern all write the same owner.
                if ((Owner == null) || (Owner.Equals(value) == false))
                    Owner = value;
            }
        }

        #endregion ParentAsProject

        #region Methods

        #region OutputControlFlows

        /// <summary>
        /// Output flows are tied to this activity through the flow's SourceActivity; the list here
        /// grows only if that setter calls InternalAddItemToOutputControlFlows.
        /// </summary>
        public virtual void AddItemToOutputControlFlows(Ixtevo.Objectif.Components.EntityComponent.Entities.ControlFlow item)
        {
            if (item.SourceActivity != this)
            {
                item.SourceActivity = this;
            }
        }


        protected internal virtual void InternalAddItemToOutputControlFlows(Ixtevo.Objectif.Components.EntityComponent.Entities.ControlFlow item)
        {
            _outputControlFlows.Add(item);
        }


        public virtual void RemoveItemFromOutputControlFlows(Ixtevo.Objectif.Components.EntityComponent.Entities.ControlFlow item)
        {
            // A deleted activity keeps its output flows untouched.
            if (this.IsEntityDeleted)
            {
                return;
            }
            // A deleted flow is removed from the list directly, leaving its SourceActivity as it
            // is.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromOutputControlFlows(item);
                return;
            }
            // A flow whose source is another activity is not changed by this call.
            if (item.SourceActivity == this)
            {
                item.SourceActivity = null;
            }
        }


        protected internal virtual void InternalRemoveItemFromOutputControlFlows(Ixtevo.Objectif.Components.EntityComponent.Entities.ControlFlow item)
        {
            // Removal is refused while this activity is deleted, matching the public remove
            // method.
            if (this.IsEntityDeleted)
            {
                return;
            }
            _outputControlFlows.Remove(item);
        }
        #endregion OutputControlFlows


        #region ActivityResourceWorkingTimes

        public virtual void AddItemToActivityResourceWorkingTimes(ActivityResourceWorkingTime item)
        {
            // The item's Activity reference is the link; an item already attached here is not
            // reassigned.
            if (item.Activity != this)
            {
                item.Activity = this;
            }
        }


        protected internal virtual void InternalAddItemToActivityResourceWorkingTimes(ActivityResourceWorkingTime item)
        {
            _activityResourceWorkingTimes.Add(item);
        }


        /// <summary>
        /// Same guard order as the other remove methods: this activity deleted, then the item
        /// deleted, then the ownership check.
        /// </summary>
        public virtual void RemoveItemFromActivityResourceWorkingTimes(ActivityResourceWorkingTime item)
        {
            if (this.IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromActivityResourceWorkingTimes(item);
                return;
            }
            if (item.Activity == this)
            {
                item.Activity = null;
            }
        }


        protected internal virtual void InternalRemoveItemFromActivityResourceWorkingTimes(ActivityResourceWorkingTime item)
        {
            if (this.IsEntityDeleted)
            {
                return;
            }
            // Removes the first equal entry only; nothing happens when the item is absent.
            _activityResourceWorkingTimes.Remove(item);
        }
        #endregion ActivityResourceWorkingTimes

        #endregion Methods

        #region TargetActivityPorts

        /// <summary>
        /// Filters the inherited Servers collection, whose elements are typed IDependsRelationship,
        /// keeping ActivityPort instances; a null Servers gives an empty result.
        /// </summary>
        [Subsets(typeof(IElement), "Servers")]
        public virtual ReadOnlyCollection<ActivityPort> TargetActivityPorts
        {
            get
            {
                IList<ActivityPort> list = new List<ActivityPort>();

                if (Servers != null)
                {
                    foreach (IDependsRelationship entity in Servers)
                    {
                        ActivityPort convertedEntity = entity as ActivityPort;
                        if ((convertedEntity != null) && true)
                            list.Add(convertedEntity);
                    }
                }
                return new ReadOnlyCollection<ActivityPort>(list);
            }
        }

        #endregion TargetActivityPorts

        #region ParentAsPattern

        /// <summary>
        /// Owner read as a Pattern, loaded and unproxied through the session as in Parent; any
        /// other owner type yields null.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern ParentAsPattern
        {
            get
            {
                Objectif.Components.EntityComponent.Entities.IElement entity = InternalGetOwner();
                if ((entity is INHibernateProxy) && (_session != null))
                {
                    entity = _session.Get<Objectif.Components.EntityComponent.Entities.Pattern>(entity.Id);
                    if (entity != null) entity = _session.GetSessionImplementation().PersistenceContext.Unproxy(entity) as Objectif.Components.EntityComponent.Entities.IElement;
                }
                return entity as Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern;
            }
            set
            {
                // Writes the same inherited Owner as Parent and ParentAsProject, skipping the
                // write when the owner is already equal to the value.
                if ((Owner == null) || (Owner.Equals(value) == false))
                    Owner = value;
            }
        }

        #endregion ParentAsPattern

        #region DeletedMethod

        /// <summary>
        /// Delegate handling the DeletedMethod.
        /// </summary>
        private static Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity> _deletedMethod;

        /// <summary>
        /// Add a method to the DeletedMethod delegate that is called before an entity gets deleted.
        /// </summary>
        public static void AddDeletedMethod(Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity> deletedMethod)
        {
            // Combine appends the method to the shared chain that OnDelete runs before the links
            // are cleared; a null chain simply becomes the added method.
            DeletedMethod = (Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity>)Delegate.Combine(DeletedMethod, deletedMethod);
        }


        /// <summary>
        /// Remove a method from the DeletedMethod delegate that is called before an entity gets deleted.
        /// </summary>
        public static void RemoveDeletedMethod(Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity> deletedMethod)
        {
            // Remove yields null once the last method is gone, and OnDelete then skips the handler
            // call.
            DeletedMethod = (Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Static and shared by every Activity; the private setter limits changes to
        /// AddDeletedMethod and RemoveDeletedMethod.
        /// </summary>
        public static Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        #endregion DeletedMethod

        #region UpdatedMethod

        /// <summary>
        /// Delegate for handling the updated method.
        /// </summary>
        private static Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity, string> _updatedMethod;

        /// <summary>
        /// Add a method to the UpdatedMethod delegate that is called when a property of an entity has been updated.
        /// </summary>
        public static void AddUpdatedMethod(Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity, string> updatedMethod)
        {
            // Handlers added here run for every property change reported through
            // InvokeUpdatedMethods, on every Activity instance.
            UpdatedMethod = (Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }


        /// <summary>
        /// Remove a method from the UpdatedMethod delegate that is called when a property of an entity has been updated.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity, string> updatedMethod)
        {
            // Removing the last handler leaves the chain null, so InvokeUpdatedMethods goes
            // straight to the base implementation.
            UpdatedMethod = (Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Static chain read by InvokeUpdatedMethods on every notifying set; the private setter
        /// stores each new chain with an atomic exchange.
        /// </summary>
        public static Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        #endregion UpdatedMethod

        #region SavedMethod

        /// <summary>
        /// Delegate for handling the SavedMethod.
        /// </summary>
        private static Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity> _savedMethod;

        /// <summary>
        /// Add a method to the SavedMethod delegate that is called after an entity has been saved for the first time.
        /// </summary>
        public static void AddSavedMethod(Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity> savedMethod)
        {
            // Handlers added here run from OnSave, after the base save step.
            SavedMethod = (Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity>)Delegate.Combine(SavedMethod, savedMethod); ;
        }


        /// <summary>
        /// Remove a method from the SavedMethod delegate that is called after an entity has been saved for the first time.
        /// </summary>
        public static void RemoveSavedMethod(Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity> savedMethod)
        {
            // Once the chain is empty the property is null and OnSave calls no handler.
            SavedMethod = (Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity>)Delegate.Remove(SavedMethod, savedMethod); ;
        }

        /// <summary>
        /// Static chain shared by all instances; changed only through AddSavedMethod and
        /// RemoveSavedMethod.
        /// </summary>
        public static Action<NHibernate.ISession, Objectif.Components.EntityComponent.Entities.Activity> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        #endregion SavedMethod

        #region NoteAsPlainText

        /// <summary>
        /// Derived copy of Note. Its setter is protected, so within this class only the Note setter
        /// writes it.
        /// </summary>
        private string _noteAsPlainText;


        /// <summary>
        /// Gets or sets the _NoteAsPlainText.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string NoteAsPlainText
        {
            get { return _noteAsPlainText; }
            protected set { _noteAsPlainText = value; }
        }

        #endregion NoteAsPlainText

        #region Identifier

        private string _identifier;


        /// <summary>
        /// Gets or sets the _Identifier.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string Identifier
        {
            get { return _identifier; }
            // Unlike the other notifying setters there is no change check: every assignment, even
            // of the same string, raises an Identifier notification.
            set { _identifier = value; InvokeUpdatedMethods("Identifier"); }
        }

        #endregion Identifier

        #region FixedPlannedWorkload

        /// <summary>
        /// Unit given as the WorkloadUnit type in the attribute below rather than by a property
        /// name.
        /// </summary>
        private long _fixedPlannedWorkload;


        /// <summary>
        /// Gets or sets the _FixedPlannedWorkload.
        /// </summary>
        [RelatedUnit(typeof(WorkloadUnit))]
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual long FixedPlannedWorkload
        {
            get { return _fixedPlannedWorkload; }
            set
            {
                if (_fixedPlannedWorkload != value)
                {
                    _fixedPlannedWorkload = value;
                    InvokeUpdatedMethods("FixedPlannedWorkload");
                }
            }
        }

        #endregion FixedPlannedWorkload

        #region SchedulingKind

        /// <summary>
        /// Notifies on change; its attribute lists a different combination of access kinds from
        /// Restriction.
        /// </summary>
        private ActivitySchedulingKind _schedulingKind = default(ActivitySchedulingKind);


        /// <summary>
        /// Gets or sets the _SchedulingKind.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly, 
            QueryAccessRestrictionKind.ReadOnly, QueryAccessRestrictionKind.ReadWrite)]
        public virtual ActivitySchedulingKind SchedulingKind
        {
            get { return _schedulingKind; }
            set {
                if (_schedulingKind != value)
                {
                    _schedulingKind = value;
                    InvokeUpdatedMethods("SchedulingKind");
                }
            }
        }

        #endregion SchedulingKind

        #region Note

        private string _note;


        /// <summary>
        /// Gets or sets the note. If the RTF text is modified, the <see cref="NoteAsPlainText"/> attribute is updated accordingly.
        /// </summary>
        [LargeTextFormat("RTF")]
        public virtual string Note
        {
            get { return _note; }
            set
            {
                // String inequality compares contents, so assigning an equal string raises no Note
                // notification.
                if (_note != value)
                {
                    _note = value; 
                    InvokeUpdatedMethods("Note");
                }
                // The plain-text copy is recomputed on every assignment, outside the change check,
                // so it is refreshed even when Note is set to its current value. It is written
                // after the Note notification, so UpdatedMethod handlers running for Note still
                // see the previous plain text.
                NoteAsPlainText =Entities.RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
            }
        }


        #endregion Note

        #region WorkloadFromRequirements

        private long _workloadFromRequirements = default(long);


        /// <summary>
        /// Gets or sets the _WorkloadFromRequirements.
        /// </summary>
        [RiaFramework.RiaEntityAttributes.QueryAccessRestriction(RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual long WorkloadFromRequirements
        {
            // Notifies on change like the other workload values, although the attribute hides this
            // property from queries.
            get { return _workloadFromRequirements; }
            set
            {
                if (_workloadFromRequirements != value)
                {
                    _workloadFromRequirements = value;
                    InvokeUpdatedMethods("WorkloadFromRequirements");
                }
            }
        }


        #endregion WorkloadFromRequirements

        #region EarnedValueCalculationKind

        private EarnedValueActivityCalculationKind _earnedValueCalculationKind = default(EarnedValueActivityCalculationKind);


        /// <summary>
        /// Gets or sets the _EarnedValueCalculationKind.
        /// </summary>
        public virtual EarnedValueActivityCalculationKind EarnedValueCalculationKind
        {
            // Enum compared by value; a change raises an EarnedValueCalculationKind notification.
            get { return _earnedValueCalculationKind; }
            set {
                if (_earnedValueCalculationKind != value)
                {
                    _earnedValueCalculationKind = value;
                    InvokeUpdatedMethods("EarnedValueCalculationKind");
                }
            }
        }

        #endregion EarnedValueCalculationKind

        #region KeyPerformanceIndicators

        /// <summary>
        /// Backing list for KeyPerformanceIndicators. Unlike the other collections, its getter and
        /// its add and remove methods are protected internal, so only this assembly and subclasses
        /// can read or change it.
        /// </summary>
        private IList<KeyPerformanceIndicator> _keyPerformanceIndicators = new List<KeyPerformanceIndicator>();


        protected internal virtual ReadOnlyCollection<KeyPerformanceIndicator> KeyPerformanceIndicators
        {
            get
            {
                // New snapshot per read, with each proxied indicator initialized and unwrapped.
                List<KeyPerformanceIndicator> list = new List<KeyPerformanceIndicator>();
                for (int iter = 0; iter < _keyPerformanceIndicators.Count; ++iter)
                {
                    KeyPerformanceIndicator wrapTarget = _keyPerformanceIndicators[iter];

                    INHibernateProxy proxy = wrapTarget as INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer lazy = proxy.HibernateLazyInitializer;
                        if (lazy.IsUninitialized) lazy.Initialize();
                        wrapTarget = lazy.GetImplementation() as KeyPerformanceIndicator;
                    }

                    list.Add(wrapTarget);
                }
                return new ReadOnlyCollection<KeyPerformanceIndicator>(list);
            }
        }
        #region Methods

        protected internal virtual void AddItemToKeyPerformanceIndicators(KeyPerformanceIndicator item)
        {
            // Linked through the indicator's Activity property; the list here changes only if that
            // setter calls InternalAddItemToKeyPerformanceIndicators.
            if (item.Activity != this)
            {
                item.Activity = this;
            }
        }


        protected internal virtual void InternalAddItemToKeyPerformanceIndicators(KeyPerformanceIndicator item)
        {
            _keyPerformanceIndicators.Add(item);
        }


        protected internal virtual void RemoveItemFromKeyPerformanceIndicators(KeyPerformanceIndicator item)
        {
            if (this.IsEntityDeleted)
            {
                return;
            }
            // A deleted indicator is dropped from the list directly, without touching its
            // Activity.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromKeyPerformanceIndicators(item);
                return;
            }
            if (item.Activity == this)
            {
                item.Activity = null;
            }
        }


        protected internal virtual void InternalRemoveItemFromKeyPerformanceIndicators(KeyPerformanceIndicator item)
        {
            if (this.IsEntityDeleted)
            {
                return;
            }
            _keyPerformanceIndicators.Remove(item);
        }
        #endregion Methods
        #endregion KeyPerformanceIndicators

        #region EarnedValueProgressCalculationKind

        private EarnedValueCalculationMode _earnedValueProgressCalculationKind = default(EarnedValueCalculationMode);


        /// <summary>
        /// Gets or sets the _EarnedValueProgressCalculationKind.
        /// </summary>
        public virtual EarnedValueCalculationMode EarnedValueProgressCalculationKind
        {
            // Enum compared by value; notifies under the name EarnedValueProgressCalculationKind.
            get { return _earnedValueProgressCalculationKind; }
            set {
                if (_earnedValueProgressCalculationKind != value)
                {
                    _earnedValueProgressCalculationKind = value;
                    InvokeUpdatedMethods("EarnedValueProgressCalculationKind");
                }
            }
        }

        #endregion EarnedValueProgressCalculationKind

        #region ChildActivityRealizePackageRships

        /// <summary>
        /// Realize relationships owned by this activity, taken from OwnedElements;
        /// ActivityRealizePackageRships below reads the same type from Servers instead.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<ActivityRealizePackageRship> ChildActivityRealizePackageRships
        {
            get
            {
                IList<ActivityRealizePackageRship> list = new List<ActivityRealizePackageRship>();

                if (OwnedElements != null)
                {
                    foreach (IElement entity in OwnedElements)
                    {
                        ActivityRealizePackageRship convertedEntity = entity as ActivityRealizePackageRship;
                        if ((convertedEntity != null) && true)
                            list.Add(convertedEntity);
                    }
                }
                return new ReadOnlyCollection<ActivityRealizePackageRship>(list);
            }
        }

        #endregion ChildActivityRealizePackageRships

        #region ChildActivityRealizeUseCaseRships

        /// <summary>
        /// Filters OwnedElements to ActivityRealizeUseCaseRship in enumeration order; a null
        /// OwnedElements gives an empty result.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<ActivityRealizeUseCaseRship> ChildActivityRealizeUseCaseRships
        {
            get
            {
                IList<ActivityRealizeUseCaseRship> list = new List<ActivityRealizeUseCaseRship>();

                if (OwnedElements != null)
                {
                    foreach (IElement entity in OwnedElements)
                    {
                        ActivityRealizeUseCaseRship convertedEntity = entity as ActivityRealizeUseCaseRship;
                        if ((convertedEntity != null) && true)
                            list.Add(convertedEntity);
                    }
                }
                return new ReadOnlyCollection<ActivityRealizeUseCaseRship>(list);
            }
        }

        #endregion ChildActivityRealizeUseCaseRships

        #region ActivityRealizePackageRships

        /// <summary>
        /// Same element type as ChildActivityRealizePackageRships, but drawn from the Servers
        /// relationships rather than from the owned elements.
        /// </summary>
        [Subsets(typeof(IElement), "Servers")]
        public virtual ReadOnlyCollection<ActivityRealizePackageRship> ActivityRealizePackageRships
        {
            get
            {
                IList<ActivityRealizePackageRship> list = new List<ActivityRealizePackageRship>();

                if (Servers != null)
                {
                    foreach (IDependsRelationship entity in Servers)
                    {
                        ActivityRealizePackageRship convertedEntity = entity as ActivityRealizePackageRship;
                        if ((convertedEntity != null) && true)
                            list.Add(convertedEntity);
                    }
                }
                return new ReadOnlyCollection<ActivityRealizePackageRship>(list);
            }
        }

        #endregion ActivityRealizePackageRships

        #region RemoteActivityUuid

        /// <summary>
        /// Nullable Guid. Two nulls compare equal, so clearing an unset value raises no
        /// notification.
        /// </summary>
        private Nullable<Guid> _remoteActivityUuid = null;


        /// <summary>
        /// Gets or sets the _RemoteActivityUuid.
        /// </summary>
        public virtual Nullable<Guid> RemoteActivityUuid
        {
            get { return _remoteActivityUuid; }
            set
            {
                if (_remoteActivityUuid != value)
                {
                    _remoteActivityUuid = value;
                    InvokeUpdatedMethods("RemoteActivityUuid");
                }
            }
        }

        #endregion RemoteActivityUuid

        #region ActivityRealizeUseCaseRships

        /// <summary>
        /// Servers filtered to ActivityRealizeUseCaseRship; an empty or null Servers gives an empty
        /// collection.
        /// </summary>
        [Subsets(typeof(IElement), "Servers")]
        public virtual ReadOnlyCollection<ActivityRealizeUseCaseRship> ActivityRealizeUseCaseRships
        {
            get
            {
                IList<ActivityRealizeUseCaseRship> list = new List<ActivityRealizeUseCaseRship>();

                if (Servers != null)
                {
                    foreach (IDependsRelationship entity in Servers)
                    {
                        ActivityRealizeUseCaseRship convertedEntity = entity as ActivityRealizeUseCaseRship;
                        if ((convertedEntity != null) && true)
                            list.Add(convertedEntity);
                    }
                }
                return new ReadOnlyCollection<ActivityRealizeUseCaseRship>(list);
            }
        }

        #endregion ActivityRealizeUseCaseRships

        #region ActivityKind

        private ActivityKind _activityKind = default(ActivityKind);


        /// <summary>
        /// Gets or sets the _ActivityKind.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual ActivityKind ActivityKind
        {
            // Enum compared by value; notifies as ActivityKind on change.
            get { return _activityKind; }
            set
            {
                if (_activityKind != value)
                {
                    _activityKind = value;
                    InvokeUpdatedMethods("ActivityKind");
                }
            }
        }

        #endregion ActivityKind

        #region RemoteProject

        /// <summary>
        /// Raw field that may hold a proxy; the getter unwraps it, while the setter keeps the
        /// remote project's activity list in sync.
        /// </summary>
        private RemoteProject _remoteProject = default(RemoteProject);


        public virtual RemoteProject RemoteProject
        {
            get
            {
                INHibernateProxy proxy = _remoteProject as INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer lazy = proxy.HibernateLazyInitializer;
                    if (lazy.IsUninitialized) lazy.Initialize();
                    return lazy.GetImplementation() as RemoteProject;
                }
                return _remoteProject;
            }

            set
            {
                // Mirrors the ReferencedActivity setter: leave the old remote project's list
                // through its Internal remove method, then join the new one. Assigning null only
                // detaches, and OnDelete relies on this to leave the list.
                if (_remoteProject != value)
                {
                    if (_remoteProject != null)
                        _remoteProject.InternalRemoveItemFromActivities(this);
                    _remoteProject = value;
                    if (_remoteProject != null)
                        _remoteProject.InternalAddItemToActivities(this);
                }
            }
        }

        #endregion RemoteProject

        #region CustomColor

        /// <summary>
        /// Nullable number; two nulls compare equal and raise nothing.
        /// </summary>
        private Nullable<long> _customColor = null;


        /// <summary>
        /// Gets or sets the _CustomColor.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Nullable<long> CustomColor
        {
            get { return _customColor; }
            set
            {
                if (_customColor != value)
                {
                    _customColor = value;
                    InvokeUpdatedMethods("CustomColor");
                }
            }
        }

        #endregion CustomColor

        #region IsCriticalPath

        private bool _isCriticalPath = default(Boolean);


        /// <summary>
        /// Gets or sets the _IsCriticalPath.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual bool IsCriticalPath
        {
            // Stored flag that notifies on change; nothing in this class computes it.
            get { return _isCriticalPath; }
            set
            {
                if (_isCriticalPath != value)
                {
                    _isCriticalPath = value;
                    InvokeUpdatedMethods("IsCriticalPath");
                }
            }
        }

        #endregion IsCriticalPath

        #region FreeBuffer

        private long _freeBuffer = default(long);


        /// <summary>
        /// Gets or sets the _FreeBuffer.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual long FreeBuffer
        {
            // Stored value that notifies on change; this class does not derive it from other
            // dates.
            get { return _freeBuffer; }
            set
            {
                if (_freeBuffer != value)
                {
                    _freeBuffer = value;
                    InvokeUpdatedMethods("FreeBuffer");
                }
            }
        }

        #endregion FreeBuffer

        #region InternalPersonalPlannedCumulatedCosts

        /// <summary>
        /// Cumulated values have their own stored fields with notifying setters. Nothing in this
        /// class sums child activities into them; they hold whatever is assigned.
        /// </summary>
        private double _internalPersonalPlannedCumulatedCosts = default(double);


        /// <summary>
        /// Gets or sets the _InternalPersonalPlannedCumulatedCosts.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        [NumberFormat("Currency")]
        public virtual double InternalPersonalPlannedCumulatedCosts
        {
            get { return _internalPersonalPlannedCumulatedCosts; }
            set
            {
                // Double comparison is exact, so a recomputed value that differs only in the last
                // bit still counts as a change and notifies.
                if (_internalPersonalPlannedCumulatedCosts != value)
                {
                    _internalPersonalPlannedCumulatedCosts = value;
                    InvokeUpdatedMethods("InternalPersonalPlannedCumulatedCosts");
                }
            }
        }

        #endregion InternalPersonalPlannedCumulatedCosts

        #region ExternalPersonalPlannedCumulatedCosts

        private double _externalPersonalPlannedCumulatedCosts = default(double);


        /// <summary>
        /// Gets or sets the _ExternalPersonalPlannedCumulatedCosts.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        [NumberFormat("Currency")]
        public virtual double ExternalPersonalPlannedCumulatedCosts
        {
            get { return _externalPersonalPlannedCumulatedCosts; }
            set
            {
                if (_externalPersonalPlannedCumulatedCosts != value)
                {
                    _externalPersonalPlannedCumulatedCosts = value;
                    InvokeUpdatedMethods("ExternalPersonalPlannedCumulatedCosts");
                }
            }
        }

        #endregion ExternalPersonalPlannedCumulatedCosts

        #region ExternalPersonalActualCosts

        private double _externalPersonalActualCosts = default(double);


        /// <summary>
        /// Gets or sets the _ExternalPersonalActualCosts.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        [NumberFormat("Currency")]
        public virtual double ExternalPersonalActualCosts
        {
            // Unlike InternalPersonalActualCosts, this cost setter checks for a change and
            // notifies.
            get { return _externalPersonalActualCosts; }
            set
            {
                if (_externalPersonalActualCosts != value)
                {
                    _externalPersonalActualCosts = value;
                    InvokeUpdatedMethods("ExternalPersonalActualCosts");
                }
            }
        }

        #endregion ExternalPersonalActualCosts

        #region ExternalPersonalPlannedCosts

        private double _externalPersonalPlannedCosts = default(double);


        /// <summary>
        /// Gets or sets the _ExternalPersonalPlannedCosts.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        [NumberFormat("Currency")]
        public virtual double ExternalPersonalPlannedCosts
        {
            get { return _externalPersonalPlannedCosts; }
            set
            {
                if (_externalPersonalPlannedCosts != value)
                {
                    _externalPersonalPlannedCosts = value;
                    InvokeUpdatedMethods("ExternalPersonalPlannedCosts");
                }
            }
        }

        #endregion ExternalPersonalPlannedCosts

        #region AdditionalPlannedCosts

        private double _additionalPlannedCosts = default(double);


        /// <summary>
        /// Gets or sets the _AdditionalPlannedCosts.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        [NumberFormat("Currency")]
        public virtual double AdditionalPlannedCosts
        {
            // Stored as assigned and notified on change, like the other additional cost values
            // below.
            get { return _additionalPlannedCosts; }
            set
            {
                if (_additionalPlannedCosts != value)
                {
                    _additionalPlannedCosts = value;
                    InvokeUpdatedMethods("AdditionalPlannedCosts");
                }
            }
        }

        #endregion AdditionalPlannedCosts

        #region AdditionalPlannedCumulatedCosts

        private double _additionalPlannedCumulatedCosts = default(double);


        /// <summary>
        /// Gets or sets the _AdditionalPlannedCumulatedCosts.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        [NumberFormat("Currency")]
        public virtual double AdditionalPlannedCumulatedCosts
        {
            get { return _additionalPlannedCumulatedCosts; }
            set
            {
                if (_additionalPlannedCumulatedCosts != value)
                {
                    _additionalPlannedCumulatedCosts = value;
                    InvokeUpdatedMethods("AdditionalPlannedCumulatedCosts");
                }
            }
        }

        #endregion AdditionalPlannedCumulatedCosts

        #region AdditionalActualCosts

        private double _additionalActualCosts = default(double);


        /// <summary>
        /// Gets or sets the _AdditionalActualCosts.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        [NumberFormat("Currency")]
        public virtual double AdditionalActualCosts
        {
            get { return _additionalActualCosts; }
            set
            {
                if (_additionalActualCosts != value)
                {
                    _additionalActualCosts = value;
                    InvokeUpdatedMethods("AdditionalActualCosts");
                }
            }
        }

        #endregion AdditionalActualCosts

        #region AdditionalActualCumulatedCosts

        private double _additionalActualCumulatedCosts = default(double);


        /// <summary>
        /// Gets or sets the _AdditionalActualCumulatedCosts.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        [NumberFormat("Currency")]
        public virtual double AdditionalActualCumulatedCosts
        {
            get { return _additionalActualCumulatedCosts; }
            set
            {
                if (_additionalActualCumulatedCosts != value)
                {
                    _additionalActualCumulatedCosts = value;
                    InvokeUpdatedMethods("AdditionalActualCumulatedCosts");
                }
            }
        }

        #endregion AdditionalActualCumulatedCosts

        #region InternalPersonalActualCumulatedCosts

        private double _internalPersonalActualCumulatedCosts = default(double);


        /// <summary>
        /// Gets or sets the _InternalPersonalActualCumulatedCosts.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        [NumberFormat("Currency")]
        public virtual double InternalPersonalActualCumulatedCosts
        {
            get { return _internalPersonalActualCumulatedCosts; }
            set
            {
                if (_internalPersonalActualCumulatedCosts != value)
                {
                    _internalPersonalActualCumulatedCosts = value;
                    InvokeUpdatedMethods("InternalPersonalActualCumulatedCosts");
                }
            }
        }

        #endregion InternalPersonalActualCumulatedCosts

        #region ExternalPersonalActualCumulatedCosts

        private double _externalPersonalActualCumulatedCosts = default(double);


        /// <summary>
        /// Gets or sets the _ExternalPersonalActualCumulatedCosts.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        [NumberFormat("Currency")]
        public virtual double ExternalPersonalActualCumulatedCosts
        {
            get { return _externalPersonalActualCumulatedCosts; }
            set
            {
                if (_externalPersonalActualCumulatedCosts != value)
                {
                    _externalPersonalActualCumulatedCosts = value;
                    InvokeUpdatedMethods("ExternalPersonalActualCumulatedCosts");
                }
            }
        }

        #endregion ExternalPersonalActualCumulatedCosts

        #region Budgets

        /// <summary>
        /// Backing list for Budgets, changed only through InternalAddItemToBudgets and
        /// InternalRemoveItemFromBudgets.
        /// </summary>
        private IList<ActivityBudget> _budgets = new List<ActivityBudget>();


        public virtual ReadOnlyCollection<ActivityBudget> Budgets
        {
            get
            {
                // New snapshot per read, with each proxied budget initialized and unwrapped.
                List<ActivityBudget> list = new List<ActivityBudget>();
                for (int iter = 0; iter < _budgets.Count; ++iter)
                {
                    ActivityBudget wrapTarget = _budgets[iter];

                    INHibernateProxy proxy = wrapTarget as INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer lazy = proxy.HibernateLazyInitializer;
                        if (lazy.IsUninitialized) lazy.Initialize();
                        wrapTarget = lazy.GetImplementation() as ActivityBudget;
                    }

                    list.Add(wrapTarget);
                }
                return new ReadOnlyCollection<ActivityBudget>(list);
            }
        }

        #endregion Budgets

        #region PersonalCostsActual

        /// <summary>
        /// Shadow property allowing to read and edit the actual own personal costs at the same time. This is used during specific
        /// import and export procedures.
        /// </summary>
        [NumberFormat("Currency")]
        public virtual double PersonalCostsActual
        {
            // Reads and writes InternalPersonalActualCosts directly. Because that setter neither
            // checks nor notifies, writes here raise no update notification either.
            get { return InternalPersonalActualCosts; }
            set { InternalPersonalActualCosts = value; }
        }

        #endregion PersonalCostsActual

        #region Methods

        #region Budgets

        public virtual void AddItemToBudgets(ActivityBudget item)
        {
            // Linked through the budget's Activity property; a budget already attached here is not
            // reassigned.
            if (item.Activity != this)
            {
                item.Activity = this;
            }
        }


        protected internal virtual void InternalAddItemToBudgets(ActivityBudget item)
        {
            _budgets.Add(item);
        }


        public virtual void RemoveItemFromBudgets(ActivityBudget item)
        {
            if (this.IsEntityDeleted)
            {
                return;
            }
            // A deleted budget is removed from the list directly, without touching the budget
            // itself.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromBudgets(item);
                return;
            }
            // Only a budget that belongs to this activity is detached; a budget of another
            // activity is ignored.
            if (item.Activity == this)
            {
                item.Activity = null;
            }
        }


        protected internal virtual void InternalRemoveItemFromBudgets(ActivityBudget item)
        {
            // While this activity is deleted its budget list is kept as it is.
            if (this.IsEntityDeleted)
            {
                return;
            }
            _budgets.Remove(item);
        }
        #endregion Budgets
        #endregion Methods

        #region CumulatedBudget

        private double _cumulatedBudget = default(double);


        /// <summary>
        /// Gets or sets the _CumulatedBudget.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        [NumberFormat("Currency")]
        public virtual double CumulatedBudget
        {
            // Stored value with a change check and notification; nothing in this class computes it
            // from Budgets.
            get { return _cumulatedBudget; }
            set
            {
                if (_cumulatedBudget != value)
                {
                    _cumulatedBudget = value;
                    InvokeUpdatedMethods("CumulatedBudget");
                }
            }
        }

        #endregion CumulatedBudget

        #region ExchangeAppointmentIds

        private string _exchangeAppointmentIds;


        /// <summary>
        /// Gets or sets the _ExchangeAppointmentIds, holds the list of last used exchange appointment ids that
        /// were imported from this activity
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        [LargeTextFormat("Undefined")]
        public virtual string ExchangeAppointmentIds
        {
            get { return _exchangeAppointmentIds; }
            set
            {
                // String contents are compared, so assigning an equal list of ids raises nothing.
                if (_exchangeAppointmentIds != value)
                {
                    _exchangeAppointmentIds = value;
                    InvokeUpdatedMethods("ExchangeAppointmentIds");
                }
            }
        }

        #endregion ExchangeAppointmentIds

        #region Methods

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Static UpdatedMethod handlers run before the base implementation, each receiving the
            // session, this activity and the property name. Every notifying setter has already
            // written its field, so if a handler throws, the new value stays but the base step is
            // skipped.
            if (UpdatedMethod != null) UpdatedMethod(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }

        #endregion Methods

        #endregion Functions
    }
}
