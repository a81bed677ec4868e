/*
 * Presents one activity as a node in a project tree. It mirrors an ActivityProjectUserTreeViewData
 * into change-notifying properties and holds three child lists: nested activities, activity
 * resources and extra rows. CopyFromViewData is the entry point for data. It assigns every scalar
 * through the property setters, copies the three child lists from the view data, swaps in the
 * additional values and then orders nested activities by Position. Each setter raises its own
 * property name and also "Item[]", so bindings made through the string indexer refresh along with
 * direct bindings. AddChild routes children into the read-only lists by property name, while
 * GetChildren, GetTreeGridChildRows and SubElements each give a different view over the same
 * lists.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ViewData = Ixtevo.RiaFramework.RiaViewData.ViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

// ReSharper disable once CheckNamespace


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Ties this view model to ActivityProjectUserTreeViewData, the type CopyFromViewData casts its
    /// input to. The command settings combine the Dynamic and Generic flags with a bitwise OR, so
    /// both kinds are declared at once.
    /// </summary>
    [ViewModel(typeof (ActivityProjectUserTreeViewData)), ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public class ActivityProjectUserTreeViewModel : ViewModel
    {
        #region private fields and methods

        /// <summary>
        /// Composite of ActivityResources followed by ChildActivities, built once in the
        /// constructor. AdditionalChildRows is not part of it, so views built on SubElements never
        /// show those rows.
        /// </summary>
        private ObservableCompositeList _subElements;
        /// <summary>
        /// Backing value for SubElementsSortCriteria; nothing in this class reads it to reorder any
        /// list.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria;
        /// <summary>
        /// Extra named values taken from the view data. The indexer checks this dictionary before
        /// any named property. It may be null, and then the indexer skips it.
        /// </summary>
        private Dictionary<string, object> _additionalValues;
        private string _name;
        /// <summary>
        /// DateTime setters compare with !=, which looks only at ticks. A value that differs only
        /// in Kind (Utc versus Local) therefore counts as unchanged and is not stored.
        /// </summary>
        private System.DateTime _startDate;
        private System.DateTime _endDate;
        private long _position;
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit _workloadUnit;
        private long _workload;
        private string _stereoTypeName;
        /// <summary>
        /// Held by reference; its setter decides whether a change happened with EqualsIgnoreVersion
        /// rather than with plain equality.
        /// </summary>
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        private long _fixedPlannedWorkload;
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind _schedulingKind;
        private long _workloadFromRequirements;
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityKind _activityKind;
        private System.DateTime _timeStamp;
        /// <summary>
        /// Cost and budget values are doubles compared with !=. Because NaN never equals NaN,
        /// assigning NaN over NaN counts as a change and raises both notifications again every
        /// time.
        /// </summary>
        private System.Double _internalPersonalPlannedCosts;
        private System.Double _internalPersonalActualCosts;
        private System.Double _internalPersonalPlannedCumulatedCosts;
        private System.Double _externalPersonalPlannedCumulatedCosts;
        private System.Double _externalPersonalActualCosts;
        private System.Double _externalPersonalPlannedCosts;
        private System.Double _additionalPlannedCosts;
        private System.Double _additionalPlannedCumulatedCosts;
        private System.Double _additionalActualCosts;
        private System.Double _additionalActualCumulatedCosts;
        private System.Double _internalPersonalActualCumulatedCosts;
        private System.Double _externalPersonalActualCumulatedCosts;
        private System.Double _cumulatedBudget;
        private System.Double _distributedBudget;
        private System.Double _freeBudget;
        private System.Double _remainingInternalPersonalPlannedCosts;
        private System.Double _remainingExternalPersonalPlannedCosts;
        private System.Double _remainingAdditionalPlannedCosts;
        private System.Double _remainingInternalPersonalCosts;
        private System.Double _remainingExternalPersonalCosts;
        private System.Double _remainingAdditionalPlannedCumulatedCosts;
        private System.Double _additionalPlannedRemainingCosts;


        /// <summary>
        /// Only InitSubElements assigns the backing field, and only the constructor calls it, so
        /// consumers can keep this instance for the lifetime of the node.
        /// </summary>
        public ObservableCompositeList SubElements {
            get { return _subElements; }
        }

        public override bool RefreshViewOnManualChildRefresh => true;

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                // Raises only its own name on a real change, not "Item[]", because the indexer
                // does not expose the sort criteria.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        /// <summary>
        /// Order matters here: resources are added before child activities, so in the composite all
        /// resources of a node come ahead of its nested activities. It must run after
        /// ActivityResources and ChildActivities are assigned, because it adds those wrapper
        /// instances.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(ActivityResources);
            _subElements.AddList(ChildActivities);
        }

        /// <summary>
        /// Walks the subtree depth-first. Every resource of this activity fills its per-day working
        /// times for the interval, then each child activity does the same for its own subtree.
        /// Additional child rows are not visited. The interval bounds reach every node unchanged.
        /// </summary>
        public void FillActivityWorkingTimesPerDayViewModelsRecursive(System.DateTime intervalStart, System.DateTime intervalEnd)
        {
            foreach (var activityResource in ActivityResources)
            {
                activityResource.FillActivityWorkingTimesPerDayViewModels(intervalStart, intervalEnd);
            }
            foreach (var child in ChildActivities)
            {
                // Recursion depth equals the depth of the activity tree. For a root with one child
                // that has one grandchild, resources are filled for the root first, then for the
                // child, then for the grandchild.
                child.FillActivityWorkingTimesPerDayViewModelsRecursive(intervalStart, intervalEnd);
            }
        }

        #endregion

        /// <summary>
        /// Rows of any ViewModel type shown under this activity besides activities and resources.
        /// AddChild and CopyFromViewData fill it.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

        /// <summary>
        /// Mutable backing lists. Outside code sees them only through read-only wrappers, so in
        /// this class only AddChild, CopyFromViewData and its Position sort change their contents.
        /// </summary>
        private readonly ViewModelCollection<ActivityProjectUserTreeViewModel> _childActivities = new ViewModelCollection<ActivityProjectUserTreeViewModel>();
        private readonly ViewModelCollection<ActivityResourceProjectUserTreeViewModel> _activityResources = new ViewModelCollection<ActivityResourceProjectUserTreeViewModel>();

        /// <summary>
        /// The wrappers are created once over the backing lists, so they show later adds and the
        /// Position sort without being replaced.
        /// </summary>
        public ActivityProjectUserTreeViewModel()
        {
            ChildActivities = new ReadOnlyObservableCollection<ActivityProjectUserTreeViewModel>(_childActivities);
            ActivityResources = new ReadOnlyObservableCollection<ActivityResourceProjectUserTreeViewModel>(_activityResources);
            // Must follow the two assignments above; if it ran earlier, InitSubElements would pass
            // null instead of the wrappers to AddList.
            InitSubElements();
        }
        /// <summary>
        /// Private setter, assigned only in the constructor.
        /// </summary>
        public ReadOnlyObservableCollection<ActivityResourceProjectUserTreeViewModel> ActivityResources { get; private set; }

        /// <summary>
        /// Set from the view data in CopyFromViewData. A change is judged by reference, so passing
        /// the same dictionary instance again after editing its contents raises no notification.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get => _additionalValues;
            private set
            {
                if (!ReferenceEquals(_additionalValues, value))
                {
                    _additionalValues = value;
                    FirePropertyChanged("AdditionalValues");
                    // Raised because the indexer reads this dictionary first. "Item[]" is the
                    // conventional name for an indexer change in XAML data binding.
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        /// <summary>
        /// Resolves a column name to a value. A key present in AdditionalValues wins, so an
        /// additional value stored under "Name" hides the Name property. Otherwise the key is
        /// matched ordinally and case-sensitively against the property names below. "name" or any
        /// unknown key returns null. A null key returns null when AdditionalValues is null, but the
        /// dictionary's ContainsKey throws ArgumentNullException when it is not.
        /// </summary>
        public object this[string index]
        {
            get {
                if (_additionalValues != null && _additionalValues.ContainsKey(index)) return _additionalValues[index];
                // Value-type properties come back boxed: for example Position is returned as a
                // boxed long and StartDate as a boxed DateTime.
                if (index == "Name") return Name;
                if (index == "StartDate") return StartDate;
                if (index == "EndDate") return EndDate;
                if (index == "Position") return Position;
                if (index == "WorkloadUnit") return WorkloadUnit;
                if (index == "Workload") return Workload;
                if (index == "StereoTypeName") return StereoTypeName;
                if (index == "StereoTypeId") return StereoTypeId;
                if (index == "StereoTypeHierarchy") return StereoTypeHierarchy;
                if (index == "FixedPlannedWorkload") return FixedPlannedWorkload;
                if (index == "SchedulingKind") return SchedulingKind;
                if (index == "WorkloadFromRequirements") return WorkloadFromRequirements;
                if (index == "ActivityKind") return ActivityKind;
                if (index == "TimeStamp") return TimeStamp;
                if (index == "InternalPersonalPlannedCosts") return InternalPersonalPlannedCosts;
                if (index == "InternalPersonalActualCosts") return InternalPersonalActualCosts;
                if (index == "InternalPersonalPlannedCumulatedCosts") return InternalPersonalPlannedCumulatedCosts;
                if (index == "ExternalPersonalPlannedCumulatedCosts") return ExternalPersonalPlannedCumulatedCosts;
                if (index == "ExternalPersonalActualCosts") return ExternalPersonalActualCosts;
                if (index == "ExternalPersonalPlannedCosts") return ExternalPersonalPlannedCosts;
                if (index == "AdditionalPlannedCosts") return AdditionalPlannedCosts;
                if (index == "AdditionalPlannedCumulatedCosts") return AdditionalPlannedCumulatedCosts;
                if (index == "AdditionalActualCosts") return AdditionalActualCosts;
                if (index == "AdditionalActualCumulatedCosts") return AdditionalActualCumulatedCosts;
                if (index == "InternalPersonalActualCumulatedCosts") return InternalPersonalActualCumulatedCosts;
                if (index == "ExternalPersonalActualCumulatedCosts") return ExternalPersonalActualCumulatedCosts;
                if (index == "CumulatedBudget") return CumulatedBudget;
                if (index == "DistributedBudget") return DistributedBudget;
                if (index == "FreeBudget") return FreeBudget;
                if (index == "RemainingInternalPersonalPlannedCosts") return RemainingInternalPersonalPlannedCosts;
                if (index == "RemainingExternalPersonalPlannedCosts") return RemainingExternalPersonalPlannedCosts;
                if (index == "RemainingAdditionalPlannedCosts") return RemainingAdditionalPlannedCosts;
                if (index == "RemainingInternalPersonalCosts") return RemainingInternalPersonalCosts;
                if (index == "RemainingExternalPersonalCosts") return RemainingExternalPersonalCosts;
                if (index == "RemainingAdditionalPlannedCumulatedCosts") return RemainingAdditionalPlannedCumulatedCosts;
                if (index == "AdditionalPlannedRemainingCosts") return AdditionalPlannedRemainingCosts;
                // An unknown key produces null, which a caller cannot tell apart from a known key
                // whose value is null.
                return null;
            }
        }

        /// <summary>
        /// Builds a new read-only wrapper on every read, over the same backing list. The contents
        /// stay in sync, but two reads never return the same instance.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); }
        }

        public string Name
        {
            get { return _name; }
            internal set
            {
                // String != compares values ordinally, so assigning an equal string raises
                // nothing.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Extends the base child list with the three collections in a fixed order: activities,
        /// then resources, then additional rows. The base entries stay first.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_childActivities.Cast<ViewModel>());
            children.AddRange(_activityResources.Cast<ViewModel>());
            children.AddRange(_additionalChildRows.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child by the exact name of the property it belongs to. For the first two names,
        /// a child of the wrong type fails the cast with InvalidCastException before anything is
        /// added. Any other name goes to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ChildActivities")
            {
                _childActivities.Add((ActivityProjectUserTreeViewModel)childViewModel);
            }
            else if (propertyName == "ActivityResources")
            {
                _activityResources.Add((ActivityResourceProjectUserTreeViewModel)childViewModel);
            }
            else if (propertyName == "AdditionalChildRows")
            {
                _additionalChildRows.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every routed child, including those passed to base.AddChild.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Refreshes this node from its view data. Scalars go through the setters, so only values
        /// that really changed raise notifications. The three child lists are copied after that,
        /// then AdditionalValues is swapped in, and child activities are sorted last.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException if the view data is not an
            // ActivityProjectUserTreeViewData.
            var activityProjectUserTreeViewData = (ActivityProjectUserTreeViewData)viewData;
            Name = activityProjectUserTreeViewData.Name;
            StartDate = activityProjectUserTreeViewData.StartDate;
            EndDate = activityProjectUserTreeViewData.EndDate;
            Position = activityProjectUserTreeViewData.Position;
            WorkloadUnit = activityProjectUserTreeViewData.WorkloadUnit;
            Workload = activityProjectUserTreeViewData.Workload;
            StereoTypeName = activityProjectUserTreeViewData.StereoTypeName;
            StereoTypeId = activityProjectUserTreeViewData.StereoTypeId;
            StereoTypeHierarchy = activityProjectUserTreeViewData.StereoTypeHierarchy;
            FixedPlannedWorkload = activityProjectUserTreeViewData.FixedPlannedWorkload;
            SchedulingKind = activityProjectUserTreeViewData.SchedulingKind;
            WorkloadFromRequirements = activityProjectUserTreeViewData.WorkloadFromRequirements;
            ActivityKind = activityProjectUserTreeViewData.ActivityKind;
            TimeStamp = activityProjectUserTreeViewData.TimeStamp;
            InternalPersonalPlannedCosts = activityProjectUserTreeViewData.InternalPersonalPlannedCosts;
            InternalPersonalActualCosts = activityProjectUserTreeViewData.InternalPersonalActualCosts;
            InternalPersonalPlannedCumulatedCosts = activityProjectUserTreeViewData.InternalPersonalPlannedCumulatedCosts;
            ExternalPersonalPlannedCumulatedCosts = activityProjectUserTreeViewData.ExternalPersonalPlannedCumulatedCosts;
            ExternalPersonalActualCosts = activityProjectUserTreeViewData.ExternalPersonalActualCosts;
            ExternalPersonalPlannedCosts = activityProjectUserTreeViewData.ExternalPersonalPlannedCosts;
            AdditionalPlannedCosts = activityProjectUserTreeViewData.AdditionalPlannedCosts;
            AdditionalPlannedCumulatedCosts = activityProjectUserTreeViewData.AdditionalPlannedCumulatedCosts;
            AdditionalActualCosts = activityProjectUserTreeViewData.AdditionalActualCosts;
            AdditionalActualCumulatedCosts = activityProjectUserTreeViewData.AdditionalActualCumulatedCosts;
            InternalPersonalActualCumulatedCosts = activityProjectUserTreeViewData.InternalPersonalActualCumulatedCosts;
            ExternalPersonalActualCumulatedCosts = activityProjectUserTreeViewData.ExternalPersonalActualCumulatedCosts;
            // Budget and remaining-cost values are copied exactly as given; none is derived from
            // another in this method.
            CumulatedBudget =activityProjectUserTreeViewData.CumulatedBudget;
            DistributedBudget =activityProjectUserTreeViewData.DistributedBudget;
            FreeBudget =activityProjectUserTreeViewData.FreeBudget;
            RemainingInternalPersonalPlannedCosts =activityProjectUserTreeViewData.RemainingInternalPersonalPlannedCosts;
            RemainingExternalPersonalPlannedCosts =activityProjectUserTreeViewData.RemainingExternalPersonalPlannedCosts;
            RemainingAdditionalPlannedCosts =activityProjectUserTreeViewData.RemainingAdditionalPlannedCosts;
            RemainingInternalPersonalCosts =activityProjectUserTreeViewData.RemainingInternalPersonalCosts;
            RemainingExternalPersonalCosts =activityProjectUserTreeViewData.RemainingExternalPersonalCosts;
            RemainingAdditionalPlannedCumulatedCosts =activityProjectUserTreeViewData.RemainingAdditionalPlannedCumulatedCosts;
            AdditionalPlannedRemainingCosts =activityProjectUserTreeViewData.AdditionalPlannedRemainingCosts;
            // Child lists are copied after the scalars, each one with this node passed along as
            // its owner.
            _childActivities.CopyFromViewDataCollection(this, activityProjectUserTreeViewData.ChildActivities);
            _activityResources.CopyFromViewDataCollection(this, activityProjectUserTreeViewData.ActivityResources);
            _additionalChildRows.CopyFromViewDataCollection(this, activityProjectUserTreeViewData.AdditionalChildRows);
            // Assigned after the scalars. While the earlier setters raise their notifications, the
            // indexer still reads the previous dictionary.
            AdditionalValues = activityProjectUserTreeViewData.AdditionalValues;
            // Sorts ascending by Position, so children at positions 3, 1 and 2 end up ordered 1,
            // 2, 3. It runs after the child copy so that newly added children and their freshly
            // copied positions are included.
            _childActivities.Sort(delegate (ActivityProjectUserTreeViewModel x, ActivityProjectUserTreeViewModel y)
            {
                return x.Position.CompareTo(y.Position);
            });
        }

        /// <summary>
        /// Lazily yields this node's own EntityId, then StereoTypeId, skipping each one that is
        /// null. With both null the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        /// <summary>
        /// Private setter, assigned only in the constructor.
        /// </summary>
        public ReadOnlyObservableCollection<ActivityProjectUserTreeViewModel> ChildActivities { get; private set; }

    
        /// <summary>
        /// StartDate and EndDate are stored independently of each other. Each takes whatever
        /// CopyFromViewData supplies.
        /// </summary>
        public System.DateTime StartDate
        {
            get { return _startDate; }
            internal set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    FirePropertyChanged("StartDate");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.DateTime EndDate
        {
            get { return _endDate; }
            internal set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    FirePropertyChanged("EndDate");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Returns the same three lists as GetChildren, but without the base children, in a new
        /// list on each call. Changing the returned list does not change this node.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var children = new List<ViewModel>();
            children.AddRange(_childActivities.Cast<ViewModel>());
            children.AddRange(_activityResources.Cast<ViewModel>());
            children.AddRange(_additionalChildRows.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Sort key for ChildActivities. The parent sorts on it only inside its own
        /// CopyFromViewData, so changing it through this setter alone does not reorder siblings.
        /// </summary>
        public long Position
        {
            get { return _position; }
            internal set
            {
                if (_position != value)
                {
                    _position = value;
                    FirePropertyChanged("Position");
                    FirePropertyChanged("Item[]");
                }
            }
        }

      
        /// <summary>
        /// Enum values compare by their underlying number, so only a different member counts as a
        /// change.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit WorkloadUnit
        {
            get { return _workloadUnit; }
            internal set
            {
                if (_workloadUnit != value)
                {
                    _workloadUnit = value;
                    FirePropertyChanged("WorkloadUnit");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        /// <summary>
        /// The number is stored as given, alongside WorkloadUnit; this class does no conversion
        /// between units.
        /// </summary>
        public long Workload
        {
            get { return _workload; }
            internal set
            {
                if (_workload != value)
                {
                    _workload = value;
                    FirePropertyChanged("Workload");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        /// <summary>
        /// Always stores the new id, but raises "StereoTypeId" only when the id changes without
        /// regard to version: null to an id, or an id to one that EqualsIgnoreVersion rejects. A
        /// new version of the same id is stored without that notification, while "Item[]" fires on
        /// every assignment, whether or not anything changed.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
               
                // Null to null fails both branches, so only "Item[]" is raised. The value also
                // feeds GetObservedEntityIds, which reads the stored id directly.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
                FirePropertyChanged("Item[]");
            }
        }
    
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Plain auto-property: it raises no change notification and CopyFromViewData does not set
        /// it, so it keeps its value across refreshes.
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Adds the EntityId of each resource to the observed set. The query runs over the live
        /// ActivityResources wrapper each time it is enumerated, so resources added later are
        /// included. Unlike GetObservedEntityIds, it does not filter out null ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetAdditionalObservedEntityIds()
        {
            return ActivityResources.Select(resource => resource.EntityId);
        }

        /// <summary>
        /// The indexer key and both notification names for each property are string literals rather
        /// than nameof. Renaming a property means updating the indexer branch and the
        /// FirePropertyChanged calls by hand.
        /// </summary>
        public long FixedPlannedWorkload
        {
            get { return _fixedPlannedWorkload; }
            internal set
            {
                if (_fixedPlannedWorkload != value)
                {
                    _fixedPlannedWorkload = value;
                    FirePropertyChanged("FixedPlannedWorkload");
                    FirePropertyChanged("Item[]");
                }
            }
        }
       
        /// <summary>
        /// Copied from the view data like the other values; no logic in this class branches on it.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind SchedulingKind
        {
            get { return _schedulingKind; }
            internal set
            {
                if (_schedulingKind != value)
                {
                    _schedulingKind = value;
                    FirePropertyChanged("SchedulingKind");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        /// <summary>
        /// Kept in its own field, separate from Workload and FixedPlannedWorkload. Each of the
        /// three is copied and exposed on its own.
        /// </summary>
        public long WorkloadFromRequirements
        {
            get { return _workloadFromRequirements; }
            internal set
            {
                if (_workloadFromRequirements != value)
                {
                    _workloadFromRequirements = value;
                    FirePropertyChanged("WorkloadFromRequirements");
                    FirePropertyChanged("Item[]");
                }
            }
        }
       
        /// <summary>
        /// Like SchedulingKind, this value is stored and exposed only; nothing here interprets it.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityKind ActivityKind
        {
            get { return _activityKind; }
            internal set
            {
                if (_activityKind != value)
                {
                    _activityKind = value;
                    FirePropertyChanged("ActivityKind");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        /// <summary>
        /// Copied from the view data; no logic in this class reads it, and the indexer exposes it
        /// under "TimeStamp".
        /// </summary>
        public System.DateTime TimeStamp
        {
            get { return _timeStamp; }
            internal set
            {
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged("TimeStamp");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        /// <summary>
        /// Cost and budget setters notify under their own literal name plus "Item[]". A typo in the
        /// first literal would leave direct bindings stale while bindings through the indexer still
        /// refresh.
        /// </summary>
        public System.Double InternalPersonalPlannedCosts
        {
            get { return _internalPersonalPlannedCosts; }
            internal set
            {
                if (_internalPersonalPlannedCosts != value)
                {
                    _internalPersonalPlannedCosts = value;
                    FirePropertyChanged("InternalPersonalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double InternalPersonalActualCosts
        {
            get { return _internalPersonalActualCosts; }
            internal set
            {
                if (_internalPersonalActualCosts != value)
                {
                    _internalPersonalActualCosts = value;
                    FirePropertyChanged("InternalPersonalActualCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        /// <summary>
        /// The cumulated variants have their own fields. They are not summed from child activities
        /// in this class; the view data supplies them.
        /// </summary>
        public System.Double InternalPersonalPlannedCumulatedCosts
        {
            get { return _internalPersonalPlannedCumulatedCosts; }
            internal set
            {
                if (_internalPersonalPlannedCumulatedCosts != value)
                {
                    _internalPersonalPlannedCumulatedCosts = value;
                    FirePropertyChanged("InternalPersonalPlannedCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double ExternalPersonalPlannedCumulatedCosts
        {
            get { return _externalPersonalPlannedCumulatedCosts; }
            internal set
            {
                if (_externalPersonalPlannedCumulatedCosts != value)
                {
                    _externalPersonalPlannedCumulatedCosts = value;
                    FirePropertyChanged("ExternalPersonalPlannedCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double ExternalPersonalActualCosts
        {
            get { return _externalPersonalActualCosts; }
            internal set
            {
                if (_externalPersonalActualCosts != value)
                {
                    _externalPersonalActualCosts = value;
                    FirePropertyChanged("ExternalPersonalActualCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double ExternalPersonalPlannedCosts
        {
            get { return _externalPersonalPlannedCosts; }
            internal set
            {
                if (_externalPersonalPlannedCosts != value)
                {
                    _externalPersonalPlannedCosts = value;
                    FirePropertyChanged("ExternalPersonalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double AdditionalPlannedCosts
        {
            get { return _additionalPlannedCosts; }
            internal set
            {
                if (_additionalPlannedCosts != value)
                {
                    _additionalPlannedCosts = value;
                    FirePropertyChanged("AdditionalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double AdditionalPlannedCumulatedCosts
        {
            get { return _additionalPlannedCumulatedCosts; }
            internal set
            {
                if (_additionalPlannedCumulatedCosts != value)
                {
                    _additionalPlannedCumulatedCosts = value;
                    FirePropertyChanged("AdditionalPlannedCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double AdditionalActualCosts
        {
            get { return _additionalActualCosts; }
            internal set
            {
                if (_additionalActualCosts != value)
                {
                    _additionalActualCosts = value;
                    FirePropertyChanged("AdditionalActualCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double AdditionalActualCumulatedCosts
        {
            get { return _additionalActualCumulatedCosts; }
            internal set
            {
                if (_additionalActualCumulatedCosts != value)
                {
                    _additionalActualCumulatedCosts = value;
                    FirePropertyChanged("AdditionalActualCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double InternalPersonalActualCumulatedCosts
        {
            get { return _internalPersonalActualCumulatedCosts; }
            internal set
            {
                if (_internalPersonalActualCumulatedCosts != value)
                {
                    _internalPersonalActualCumulatedCosts = value;
                    FirePropertyChanged("InternalPersonalActualCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double ExternalPersonalActualCumulatedCosts
        {
            get { return _externalPersonalActualCumulatedCosts; }
            internal set
            {
                if (_externalPersonalActualCumulatedCosts != value)
                {
                    _externalPersonalActualCumulatedCosts = value;
                    FirePropertyChanged("ExternalPersonalActualCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        /// <summary>
        /// Taken as given from the view data; this class does no arithmetic on any budget value.
        /// </summary>
        public System.Double CumulatedBudget
        {
            get { return _cumulatedBudget; }
            internal set
            {
                if (_cumulatedBudget != value)
                {
                    _cumulatedBudget = value;
                    FirePropertyChanged("CumulatedBudget");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double DistributedBudget
        {
            get { return _distributedBudget; }
            internal set
            {
                if (_distributedBudget != value)
                {
                    _distributedBudget = value;
                    FirePropertyChanged("DistributedBudget");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        /// <summary>
        /// Not computed from CumulatedBudget and DistributedBudget here. It holds whatever the view
        /// data supplies.
        /// </summary>
        public System.Double FreeBudget
        {
            get { return _freeBudget; }
            internal set
            {
                if (_freeBudget != value)
                {
                    _freeBudget = value;
                    FirePropertyChanged("FreeBudget");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        /// <summary>
        /// Remaining values are independent fields. Nothing in this class derives them from the
        /// planned or actual costs above.
        /// </summary>
        public System.Double RemainingInternalPersonalPlannedCosts
        {
            get { return _remainingInternalPersonalPlannedCosts; }
            internal set
            {
                if (_remainingInternalPersonalPlannedCosts != value)
                {
                    _remainingInternalPersonalPlannedCosts = value;
                    FirePropertyChanged("RemainingInternalPersonalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double RemainingExternalPersonalPlannedCosts
        {
            get { return _remainingExternalPersonalPlannedCosts; }
            internal set
            {
                if (_remainingExternalPersonalPlannedCosts != value)
                {
                    _remainingExternalPersonalPlannedCosts = value;
                    FirePropertyChanged("RemainingExternalPersonalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double RemainingAdditionalPlannedCosts
        {
            get { return _remainingAdditionalPlannedCosts; }
            internal set
            {
                if (_remainingAdditionalPlannedCosts != value)
                {
                    _remainingAdditionalPlannedCosts = value;
                    FirePropertyChanged("RemainingAdditionalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double RemainingInternalPersonalCosts
        {
            get { return _remainingInternalPersonalCosts; }
            internal set
            {
                if (_remainingInternalPersonalCosts != value)
                {
                    _remainingInternalPersonalCosts = value;
                    FirePropertyChanged("RemainingInternalPersonalCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double RemainingExternalPersonalCosts
        {
            get { return _remainingExternalPersonalCosts; }
            internal set
            {
                if (_remainingExternalPersonalCosts != value)
                {
                    _remainingExternalPersonalCosts = value;
                    FirePropertyChanged("RemainingExternalPersonalCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        public System.Double RemainingAdditionalPlannedCumulatedCosts
        {
            get { return _remainingAdditionalPlannedCumulatedCosts; }
            internal set
            {
                if (_remainingAdditionalPlannedCumulatedCosts != value)
                {
                    _remainingAdditionalPlannedCumulatedCosts = value;
                    FirePropertyChanged("RemainingAdditionalPlannedCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    
        /// <summary>
        /// Distinct from RemainingAdditionalPlannedCosts: each has its own field, indexer key and
        /// view data source, and they are copied independently.
        /// </summary>
        public System.Double AdditionalPlannedRemainingCosts
        {
            get { return _additionalPlannedRemainingCosts; }
            internal set
            {
                if (_additionalPlannedRemainingCosts != value)
                {
                    _additionalPlannedRemainingCosts = value;
                    FirePropertyChanged("AdditionalPlannedRemainingCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    }
}
